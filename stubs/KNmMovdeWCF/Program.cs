// Plain stand-in for the application server (the WCF service IKNmMovdeWCF), so that every call of
// KNmMovde can run here. It is not the real server: each answer is computed from what the call
// received, as the README describes.
using System;
using System.Collections;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmMovdeBD.ServiceReference;

namespace KNmMovdeWCF
{
    /// <summary>
    /// Servidor de la sesión: guarda la contraseña, los proveedores y el contador de registros RMT
    /// </summary>
    public class Servidor : ServiceHost
    {
        public readonly String Clave;
        public readonly String[] Proveedores;
        public int UltimoRMT;

        public Servidor(int puerto, String clave, String[] proveedores)
            : base(typeof(ServicioMovimientos))
        {
            Clave = clave;
            Proveedores = proveedores;
            AddServiceEndpoint(typeof(IMovementService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/KNmMovdeWCF");
        }
    }

    public static class Programa
    {
        /// <summary>
        /// Argumentos: puerto, contraseña, proveedores (DataModules)
        /// </summary>
        public static void Main(string[] args)
        {
            ServiceHost host = Hospedar(int.Parse(args[0]), args[1], args.Skip(2).ToArray());
            Console.WriteLine("Escuchando en net.tcp://localhost:" + args[0] + "/KNmMovdeWCF (Enter para terminar)");
            Console.ReadLine();
            host.Close();
        }

        public static ServiceHost Hospedar(int puerto, String clave, String[] proveedores)
        {
            ServiceHost host = new Servidor(puerto, clave, proveedores);
            host.Open();
            return host;
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServicioMovimientos : IMovementService
    {
        private bool g_logueado;

        private Servidor Host
        {
            get { return (Servidor)OperationContext.Current.Host; }
        }

        /// <summary>
        /// Escribe la operación y los valores recibidos; exige el login salvo en ProgramLogin
        /// </summary>
        private String Registrar(String operacion, params object[] valores)
        {
            String linea = operacion + "(" + String.Join(", ", valores.Select(Texto)) + ")";
            Console.WriteLine(linea);
            if (!g_logueado && operacion != "ProgramLogin")
            {
                throw new FaultException("Debe ingresar con ProgramLogin antes de llamar " + operacion);
            }
            return linea;
        }

        private static String Texto(object valor)
        {
            if (valor == null)
            {
                return "null";
            }
            if (valor is String)
            {
                return "\"" + valor + "\"";
            }
            if (valor is IEnumerable)
            {
                return "[" + String.Join(", ", ((IEnumerable)valor).Cast<object>().Select(Texto)) + "]";
            }
            return valor.ToString();
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", (object)pDataIN);
            g_logueado = Host.Clave.Equals(pDataIN[0]);
            pDataOUT = g_logueado ? new object[] { pDataIN[3], pDataIN[1] } : null;
            pStError = g_logueado ? "" : "Contraseña incorrecta: ingreso rechazado";
            return g_logueado ? 0 : 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", (object)pDataIN);
            return Interlocked.Increment(ref Host.UltimoRMT);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            String linea = Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params == null ? 0 : Params.Length;
            return linea;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Registrar("AS_DataRequest", ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            return String.Join(",", Host.Proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Registrar("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Registrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }
    }
}
