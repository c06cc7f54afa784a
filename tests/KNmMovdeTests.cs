/*
 * Runs KNmMovde against the WCF server from KNmMovdeWCF.Programa, hosted inside the test process,
 * and checks what each call returns or the line the server logs for it. ServidorDePrueba hosts
 * that server, connects a client, logs it in and captures console output so that logged calls can
 * be matched. KNmMovdeTests shares one host per class through an xUnit fixture, while each test
 * gets its own freshly logged-in KNmMovde. ReconexionTests instead restarts a host on its own port
 * to see how a client behaves once its session is lost.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmMovdeBD;
using KNmMovdeWCF;
using Xunit;

namespace KNmMovdeBD.Tests
{
    /// <summary>
    /// Hospeda el servidor de sustitución (stubs/KNmMovdeWCF) en el proceso de pruebas y guarda lo
    /// que escribe en la consola: una línea por llamada recibida
    /// </summary>
    public static class ServidorDePrueba
    {
        /// <summary>
        /// Every server log line ends up here and nothing clears it, so log checks use Contains
        /// with values unique to their test.
        /// </summary>
        public static readonly StringWriter Consola = new StringWriter();

        static ServidorDePrueba()
        {
            // This runs before the first use of ServidorDePrueba, so output is captured before any
            // host starts. The synchronized wrapper is there because the server writes from
            // threads other than the test's.
            Console.SetOut(TextWriter.Synchronized(Consola));
        }

        public static ServiceHost Hospedar(int puerto, String clave)
        {
            // AS_GetProviderNames is expected to return these two names joined by a comma.
            return Programa.Hospedar(puerto, clave, new[] { "NMMOVIMIENTOS", "NMEMPLEADOS" });
        }

        public static KNmMovde Conectar(int puerto)
        {
            KNmMovde movde = new KNmMovde();
            // The service path must match the path that the server endpoint listens on.
            movde.Set_Appserver("localhost:" + puerto, "KNmMovdeWCF");
            return movde;
        }

        public static int Ingresar(KNmMovde movde, String clave, out Object autorizacion, out String txtError)
        {
            // The server compares index 0 with its password and, on success, returns indices 3 and
            // 1, so this array yields the authorization { "USUARIO", "001" }.
            return movde.ProgramLogin(new object[] { clave, "001", "9", "USUARIO" }, out autorizacion, out txtError);
        }
    }

    /// <summary>
    /// xUnit builds a new instance for every test, so each test opens its own KNmMovde and server
    /// session on the shared host and closes it in Dispose.
    /// </summary>
    public class KNmMovdeTests : IClassFixture<KNmMovdeTests.Anfitrion>, IDisposable
    {
        /// <summary>
        /// This differs from the ReconexionTests port, so the two classes, which xUnit may run in
        /// parallel, never bind the same port.
        /// </summary>
        private const int Puerto = 18731;

        public class Anfitrion : IDisposable
        {
            /// <summary>
            /// The host is opened once before the first test of the class and closed after the
            /// last, so the GenerarRMT counter and the console log carry over between tests.
            /// </summary>
            private readonly ServiceHost g_host = ServidorDePrueba.Hospedar(Puerto, "secreto");

            public void Dispose()
            {
                g_host.Close();
            }
        }

        private readonly KNmMovde g_movde = ServidorDePrueba.Conectar(Puerto);
        /// <summary>
        /// Several calls pass this by ref; each test starts it at null, which the server logs as
        /// null.
        /// </summary>
        private Object g_ownerData = null;

        /// <summary>
        /// Taking the fixture makes xUnit create the host before this instance, so the host is
        /// listening when the field initializer connects and this login runs. The login result is
        /// not checked, so a refused login would only show up as faults in later calls.
        /// </summary>
        public KNmMovdeTests(Anfitrion anfitrion)
        {
            Object autorizacion;
            String txtError;
            ServidorDePrueba.Ingresar(g_movde, "secreto", out autorizacion, out txtError);
        }

        public void Dispose()
        {
            g_movde.Dispose();
        }

        [Fact]
        public void DisposeAntesDeSetAppserverNoHaceNada()
        {
            // Dispose is expected to do nothing when Set_Appserver was never called.
            new KNmMovde().Dispose();
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            KNmMovde movde = ServidorDePrueba.Conectar(Puerto);
            movde.Dispose();
            // After Dispose, any call is expected to fail with a COMException.
            Assert.Throws<COMException>(() => movde.BuscarFechaServidor());
        }

        [Fact]
        public void ProgramLoginAceptaLaClaveYRechazaOtra()
        {
            Object autorizacion;
            String txtError;
            Assert.Equal(0, ServidorDePrueba.Ingresar(g_movde, "secreto", out autorizacion, out txtError));
            Assert.Equal(new object[] { "USUARIO", "001" }, autorizacion);
            Assert.Equal("", txtError);

            // A second login on the same session with a wrong password gives 1, a null
            // authorization and the server's refusal text.
            Assert.Equal(1, ServidorDePrueba.Ingresar(g_movde, "otra", out autorizacion, out txtError));
            Assert.Null(autorizacion);
            Assert.Equal("Contraseña incorrecta: ingreso rechazado", txtError);
        }

        [Fact]
        public void SinIngresarLaLlamadaFallaConElTextoDelServicio()
        {
            // A fresh client opens a new server session that has not logged in, so the server's
            // first check faults. The test expects the fault text, unchanged, as the COMException
            // message.
            KNmMovde movde = ServidorDePrueba.Conectar(Puerto);
            COMException ex = Assert.Throws<COMException>(() => movde.GenerarRMT(new object[] { 1 }));
            Assert.Equal("Debe ingresar con ProgramLogin antes de llamar GenerarRMT", ex.Message);
            movde.Dispose();
        }

        [Fact]
        public void Generic()
        {
            Object salida;
            Assert.Equal(0, g_movde.Generic(new object[] { "cadena", "Metodo" }, out salida));
            Assert.Equal(new object[] { "cadena", "Metodo" }, salida);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            // The server returns its own DateTime.Now; the one-minute window allows for the round
            // trip.
            Assert.InRange(g_movde.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas()
        {
            g_movde.ActualizarSalidas("P97");
            // ActualizarSalidas returns nothing, so the check is on the server's log line, where
            // strings appear quoted.
            Assert.Contains("ActualizarSalidas(\"P97\")", ServidorDePrueba.Consola.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            Object salida;
            g_movde.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "", "9", "USUARIO", out salida);
            Assert.Equal(new object[] { "NM001", "NM002" }, salida);

            // A string where an array is expected fails. The test expects the InvalidCastException
            // to reach the caller wrapped in a COMException whose message names it.
            COMException ex = Assert.Throws<COMException>(() => g_movde.BuscarPathProgramaArreglo("NM001", "", "9", "USUARIO", out salida));
            Assert.Contains("InvalidCastException", ex.Message);
        }

        [Fact]
        public void GenerarRMTDaUnIdPorLlamada()
        {
            int primero = g_movde.GenerarRMT(new object[] { "EMP", 100 });
            // The server increments one counter shared by every session of the host, so
            // consecutive calls differ by one only while nothing else calls GenerarRMT in between.
            // Tests within one class run one at a time.
            Assert.Equal(primero + 1, g_movde.GenerarRMT(new object[] { "EMP", 101 }));
        }

        [Fact]
        public void AsignaEmpresa()
        {
            g_movde.AsignaEmpresa(new object[] { "EMP01", "USUARIO" });
            // The log format comes from Texto in the server, which quotes strings and brackets any
            // IEnumerable.
            Assert.Contains("AsignaEmpresa([\"EMP01\", \"USUARIO\"])", ServidorDePrueba.Consola.ToString());
        }

        [Fact]
        public void EjecutarSQL()
        {
            Object salida;
            String stError;
            Assert.Equal(0, g_movde.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out stError));
            Assert.Equal(new object[] { "SELECT 1" }, salida);
            Assert.Equal("", stError);
        }

        [Fact]
        public void AS_ApplyUpdatesDevuelveDBNullEnLugarDeNull()
        {
            int errores;
            // The client is expected to turn the server's null result into DBNull.Value, while
            // ErrorCount comes back as the server's 0.
            Assert.Equal(DBNull.Value, g_movde.AS_ApplyUpdates("NMMOVIMIENTOS", new byte[] { 1, 2 }, -1, out errores, ref g_ownerData));
            Assert.Equal(0, errores);
        }

        [Fact]
        public void AS_GetRecords()
        {
            int recsOut;
            Object parametros = new object[] { "A", 1 };
            // The server returns its own log line, so the expected text shows exactly what
            // arrived: Count -1, Options 0, the text, the params array and a null OwnerData.
            // RecsOut is the length of the params, 2.
            Assert.Equal("AS_GetRecords(\"NMMOVIMIENTOS\", -1, 0, \"SELECT\", [\"A\", 1], null)", g_movde.AS_GetRecords("NMMOVIMIENTOS", -1, out recsOut, 0, "SELECT", ref parametros, ref g_ownerData));
            Assert.Equal(2, recsOut);
        }

        [Fact]
        public void AS_GetRecordsEnvuelveLosParametrosYLosDejaVacios()
        {
            int recsOut;
            Object parametros = DBNull.Value;
            // DBNull.Value params arrive as the one-element array [""] and a null CommandText
            // arrives as "". Afterwards the caller's params variable holds "".
            Assert.Equal("AS_GetRecords(\"NMMOVIMIENTOS\", -1, 0, \"\", [\"\"], null)", g_movde.AS_GetRecords("NMMOVIMIENTOS", -1, out recsOut, 0, null, ref parametros, ref g_ownerData));
            Assert.Equal("", parametros);

            parametros = 5;
            // A single non-array value is sent wrapped, as [5], and the caller's variable is again
            // left as "".
            Assert.Equal("AS_GetRecords(\"NMMOVIMIENTOS\", -1, 0, \"\", [5], null)", g_movde.AS_GetRecords("NMMOVIMIENTOS", -1, out recsOut, 0, "", ref parametros, ref g_ownerData));
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_DataRequest()
        {
            Assert.Equal("AS_DataRequest(\"NMMOVIMIENTOS\", [\"Metodo\", 3])", g_movde.AS_DataRequest("NMMOVIMIENTOS", new object[] { "Metodo", 3 }));
            // DBNull.Value arrives as [""], as with the AS_GetRecords params.
            Assert.Equal("AS_DataRequest(\"NMMOVIMIENTOS\", [\"\"])", g_movde.AS_DataRequest("NMMOVIMIENTOS", DBNull.Value));
            // Unlike BuscarPathProgramaArreglo, a non-array here is expected to raise a bare
            // InvalidCastException, not a COMException.
            Assert.Throws<InvalidCastException>(() => g_movde.AS_DataRequest("NMMOVIMIENTOS", "Metodo"));
        }

        [Fact]
        public void AS_GetProviderNames()
        {
            Assert.Equal("NMMOVIMIENTOS,NMEMPLEADOS", g_movde.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams()
        {
            Object ownerData = 7;
            Assert.Equal("AS_GetParams(\"NMMOVIMIENTOS\", 7)", g_movde.AS_GetParams("NMMOVIMIENTOS", ref ownerData));
        }

        [Fact]
        public void AS_RowRequest()
        {
            // A byte array is IEnumerable, so the server logs it as [1, 2].
            Assert.Equal("AS_RowRequest(\"NMMOVIMIENTOS\", [1, 2], 1, null)", g_movde.AS_RowRequest("NMMOVIMIENTOS", new byte[] { 1, 2 }, 1, ref g_ownerData));
        }

        [Fact]
        public void AS_Execute()
        {
            Object parametros = "P1";
            // A string params value is sent as it is, not wrapped in an array as AS_GetRecords
            // does with 5.
            g_movde.AS_Execute("NMMOVIMIENTOS", "UPDATE", ref parametros, ref g_ownerData);
            Assert.Contains("AS_Execute(\"NMMOVIMIENTOS\", \"UPDATE\", \"P1\", null)", ServidorDePrueba.Consola.ToString());
        }
    }

    /// <summary>
    /// El servidor se cierra y se abre de nuevo en el mismo puerto; cada prueba parte de un
    /// KNmMovde nuevo. En Mono la primera llamada tras el reinicio falla con TimeoutException
    /// </summary>
    public class ReconexionTests
    {
        private const int Puerto = 18732;

        /// <summary>
        /// Logs a client in on a first host, then closes that host so the client's session is lost.
        /// It opens a new host on the same port with claveNueva and runs llamada. The finally
        /// closes the second host even when an assertion throws, which frees the port for the next
        /// test.
        /// </summary>
        private static void Reiniciar(String claveNueva, Action<KNmMovde> llamada)
        {
            ServiceHost host = ServidorDePrueba.Hospedar(Puerto, "secreto");
            KNmMovde movde = ServidorDePrueba.Conectar(Puerto);
            Object autorizacion;
            String txtError;
            ServidorDePrueba.Ingresar(movde, "secreto", out autorizacion, out txtError);
            host.Close();
            host = ServidorDePrueba.Hospedar(Puerto, claveNueva);
            try
            {
                llamada(movde);
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void EjecutarSQLReconectaYRepiteElIngresoSinReenviarTrasUnTiempoAgotado()
        {
            Reiniciar("secreto", movde =>
            {
                Object salida;
                String stError;
                // The first call after the restart is expected to fail with the inactivity message
                // instead of being sent again.
                COMException ex = Assert.Throws<COMException>(() => movde.EjecutarSQL(new object[] { "INSERT" }, out salida, out stError));
                Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
                // The next call is expected to succeed. That needs a new session logged in with
                // the same password, because the restarted server knows of no earlier login.
                Assert.Equal(0, movde.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out stError));
                Assert.Equal(new object[] { "SELECT 1" }, salida);
            });
        }

        [Fact]
        public void AS_ApplyUpdatesNoReenviaElDeltaTrasUnTiempoAgotado()
        {
            Reiniciar("secreto", movde =>
            {
                int errores;
                Object ownerData = null;
                Assert.Throws<COMException>(() => movde.AS_ApplyUpdates("NMMOVIMIENTOS", new byte[] { 1 }, -1, out errores, ref ownerData));
                // The failed Delta is not resent. A second call succeeds and gives DBNull.Value
                // for the server's null.
                Assert.Equal(DBNull.Value, movde.AS_ApplyUpdates("NMMOVIMIENTOS", new byte[] { 2 }, -1, out errores, ref ownerData));
            });
        }

        [Fact]
        public void GenericNoReintentaYAvisaLaInactividad()
        {
            Reiniciar("secreto", movde =>
            {
                Object salida;
                // Generic is also expected to fail with the inactivity message; nothing is checked
                // after it.
                COMException ex = Assert.Throws<COMException>(() => movde.Generic(new object[] { "cadena" }, out salida));
                Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
            });
        }

        [Fact]
        public void EjecutarSQLFallaSiElIngresoRepetidoEsRechazado()
        {
            // The new host has another password, so the repeated login with the old one is
            // refused. The test expects the server's refusal text as the COMException message.
            Reiniciar("otra", movde =>
            {
                Object salida;
                String stError;
                COMException ex = Assert.Throws<COMException>(() => movde.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out stError));
                Assert.Equal("Contraseña incorrecta: ingreso rechazado", ex.Message);
            });
        }
    }
}
