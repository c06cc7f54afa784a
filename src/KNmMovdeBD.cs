using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KNmMovdeBD
{
    [ComVisible(true)]
    [Guid("C150CF68-717F-4FA8-A93B-04E381AF85FE")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmMovdeBD.KNmMovde")]
    public partial class KNmMovde : IKNmMovde, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Created by Set_Appserver. Every call goes through this channel, and InicializaServer
        /// replaces it after a communication failure.
        /// </summary>
        private ServiceReference.IMovementService com;
        /// <summary>
        /// The last login payload passed to ProgramLogin. InicializaServer sends it again so the
        /// new session is authenticated with the same credentials.
        /// </summary>
        private Object g_data_in;
        private Object g_data_out;
        private String g_Txterror;
        private String g_valueA;
        private String g_valueB;

        /// <summary>
        /// Sent to the COM caller instead of the WCF text when a call fails from timeout or lost
        /// connection and is not retried, telling the user to log in again.
        /// </summary>
        private String g_MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public KNmMovde()
        {
        }

        /// <summary>
        /// Initializes the appserver properties when a call failed (probably
        /// because the connection timedout)
        /// </summary>
        private void InicializaServer()
        {
            // Needs Set_Appserver and ProgramLogin to have run at least once, because both stored
            // values and the login payload are reused here. The old channel is aborted and a new
            // one is built.
            ((IClientChannel)com).Abort();
            Set_Appserver(g_valueA, g_valueB);

            // Only a return of 1 counts as a login failure. ProgramLogin returns 0 on
            // communication or timeout errors, so those pass through, and the retried call that
            // follows will surface the problem.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Crea el canal de comunicación con el servidor de aplicaciones
        /// </summary>
        /// <param name="valueA"></param>
        /// <param name="valueB"></param>
        public void Set_Appserver(string valueA, string valueB)
        {
            // Kept so InicializaServer can rebuild the same channel without the caller passing the
            // values again.
            g_valueA = valueA;
            g_valueB = valueB;

            com = new ServiceWrapper<ServiceReference.IMovementService>(valueA, valueB).Channel;
        }

        /// <summary>
        /// Cierra el canal de comunicación, o lo aborta si está en falla
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;

                // Close on a faulted channel throws, so a faulted channel is aborted instead.
                // Calling Dispose before Set_Appserver does nothing.
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                    return;
                }

                // A Close that fails leaves the channel open, so it is aborted before the error
                // goes on.
                try
                {
                    channel.Close();
                }
                catch (CommunicationException)
                {
                    channel.Abort();
                    throw;
                }
                catch (TimeoutException)
                {
                    channel.Abort();
                    throw;
                }
            }
        }

        /// <summary>
        /// Metodo encargado de enviar información al objeto GP97Mda2 y procesar transacciones que se llevan a cabo de forma desconectada
        /// </summary>
        /// <param name="ProviderName"></param>
        /// <param name="Delta"></param>
        /// <param name="MaxErrors"></param>
        /// <param name="ErrorCount"></param>
        /// <param name="OwnerData"></param>
        /// <returns></returns>
        [ComVisible(true)]
        public object AS_ApplyUpdates(String ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            object g_data;
            try
            {
                g_data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // COM clients get DBNull in place of a null result, so the caller always receives
                // a variant it can test.
                return (g_data == null ? DBNull.Value : g_data);
            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException)
            {
                // Reconnect, log in again, and retry only once. An exception thrown inside this
                // catch block is not caught by the catches below it, so a second failure reaches
                // the caller as the raw WCF exception.
                InicializaServer();
                g_data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (g_data == null ? DBNull.Value : g_data);
            }
            catch (TimeoutException e)
            {
                // The server may already have applied the delta, so it is not sent again.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + g_MensajeInactividad);
            }
            catch (Exception c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + c.Message);
            }
        }

        /// <summary>
        /// Metodo encargado de llamar al objeto GP97Mda2.AS_GetRecords qu de vuelta
        /// retorna el recordset.
        /// </summary>
        /// <param name="ProviderName">Nombre Mda</param>
        /// <param name="Count"> Número de filas retornadas</param>
        /// <param name="RecsOut"></param>
        /// <param name="Options"></param>
        /// <param name="CommandText">Comando Qry que se desea ejecutar</param>
        /// <param name="Params">Parametros </param>
        /// <param name="OwnerData"></param>
        /// <returns></returns>
        [ComVisible(true)]
        public object AS_GetRecords(String ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref Object Params, ref Object OwnerData)
        {
            // A null command is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }


            // DBNull cannot be sent through the object[] contract. It becomes "" and is then
            // wrapped below, so the service receives [""].
            if (Params is DBNull)
            {
                Params = "";
            }

            // Declared outside the try so the retry branches send the same wrapped parameters.
            object[] g_params;

            // An array is passed as is. Any other single value, such as a string or number, is
            // wrapped as a one-element array. Example: 5 becomes [5].
            if (Params is Object[])
            {
                g_params = (object[])Params;
            }
            else
            {
                g_params = new object[1];
                g_params[0] = Params;
            }




            try
            {
                object g_data;

                g_data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref g_params, ref OwnerData);
                // The caller's Params is always reset to "" after a successful call. Values the
                // service writes back into g_params are not returned to the caller.
                Params = ""; // le setea a vacio el parametro Params

                return g_data;
            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object g_data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref g_params, ref OwnerData);
                Params = ""; // le setea a vacio el parametro Params

                return g_data;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object g_data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref g_params, ref OwnerData);
                Params = ""; // le setea a vacio el parametro Params

                return g_data;
            }
            catch (Exception c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + c.Message);
            }
        }

        /// <summary>
        /// Metodo encargado de ejecutar un parametro personalizado dentro de algun DataModule.
        /// </summary>
        /// <param name="ProviderName"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        [ComVisible(true)]
        public object AS_DataRequest(String ProviderName, object Data)
        {
            object[] g_params;

            // Any value that is not DBNull must be an object[]. Anything else throws
            // InvalidCastException here, outside the try, so it reaches COM unwrapped.
            if (!(Data is DBNull))
            {
                g_params = (object[])Data;
            }
            else
            {
                g_params = new object[1];
                g_params[0] = "";
            }



            try
            {
                return com.AS_DataRequest(ProviderName, g_params);
            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, g_params);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + g_MensajeInactividad);
            }
            catch (Exception c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + c.Message);
            }
        }

        /// <summary>
        /// Metodo encargado de consultar los DataModules disponibles.
        /// </summary>
        /// <returns>todos los DataModules compilados</returns>
        [ComVisible(true)]
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + g_MensajeInactividad);
            }
            catch (Exception c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + c.Message);
            }
        }

        /// <summary>
        /// Metodo que devuelve el parametro determinado dentro de algun DataModule
        /// </summary>
        /// <param name="ProviderName"></param>
        /// <param name="OwnerData"></param>
        /// <returns>Objeto con el parametro deseado</returns>
        [ComVisible(true)]
        public object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {

                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + g_MensajeInactividad);
            }
            catch (Exception c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + c.Message);
            }
        }

        /// <summary>
        /// Metodo encargado de apopiar filas de la base de datos dentro de los DataModules
        /// </summary>
        /// <param name="ProviderName"></param>
        /// <param name="Row"></param>
        /// <param name="RequestType"></param>
        /// <param name="OwnerData"></param>
        /// <returns></returns>
        [ComVisible(true)]
        public object AS_RowRequest(String ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + g_MensajeInactividad);
            }
            catch (Exception c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + c.Message);
            }
        }

        /// <summary>
        /// Metodo que ejecuta el comando o cadena de los DataModule que viene como parametro.
        /// </summary>
        /// <param name="ProviderName"></param>
        /// <param name="CommandText">Cadena con el comando Qry </param>
        /// <param name="Params"></param>
        /// <param name="OwnerData"></param>
        [ComVisible(true)]
        public void AS_Execute(String ProviderName, String CommandText, ref object Params, ref Object OwnerData)
        {
            // There is no reconnect or retry here. Every failure is reported to the caller as a
            // COMException.
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + g_MensajeInactividad);
            }
            catch (Exception c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + c.Message);
            }
        }
    }
}
