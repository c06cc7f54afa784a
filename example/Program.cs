// Does what a COM caller does with KNmMovde.
// Arguments: address (host:port), password, provider, SQL text.
using System;
using KNmMovdeBD;

namespace Ejemplo
{
    public static class Programa
    {
        public static void Main(string[] args)
        {
            KNmMovde movde = new KNmMovde();
            // Every later call goes through the channel opened here, so this comes first; the
            // second argument is the service path on the server.
            movde.Set_Appserver(args[0], "KNmMovdeWCF");

            Object autorizacion;
            String txtError;
            // The password goes at index 0. A result of 1 means refused; txtError then holds the
            // reason and autorizacion is null.
            int login = movde.ProgramLogin(new object[] { args[1], "001", "9", "USUARIO" }, out autorizacion, out txtError);
            Console.WriteLine("ProgramLogin: " + login);
            if (login == 1)
            {
                Console.WriteLine("Ingreso rechazado: " + txtError);
                movde.Dispose();
                return;
            }
            Console.WriteLine("Autorización: " + String.Join(", ", (object[])autorizacion));

            Console.WriteLine("BuscarFechaServidor: " + movde.BuscarFechaServidor());

            Object salida;
            String stError;
            int sql = movde.EjecutarSQL(new object[] { args[3] }, out salida, out stError);
            Console.WriteLine("EjecutarSQL: " + sql + " [" + String.Join(", ", (object[])salida) + "]");

            int recsOut;
            // DBNull.Value params are sent as the array [""] and come back as ""; Count -1 is
            // passed through.
            Object parametros = DBNull.Value;
            Object ownerData = null;
            Console.WriteLine("AS_GetRecords: " + movde.AS_GetRecords(args[2], -1, out recsOut, 0, null, ref parametros, ref ownerData));

            // This closes the channel; calls made after it fail.
            movde.Dispose();
        }
    }
}
