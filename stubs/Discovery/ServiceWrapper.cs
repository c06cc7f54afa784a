// Stand-in for the discovery library that KNmMovde.Set_Appserver calls: only ServiceWrapper<T>,
// which opens a WCF channel of contract T to the application server over net.tcp.
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Canal de sesión hacia net.tcp://{valueA}/{valueB}
        /// </summary>
        public T Channel { get; }

        /// <param name="valueA">host:puerto del servidor de aplicaciones</param>
        /// <param name="valueB">ruta del servicio</param>
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}
