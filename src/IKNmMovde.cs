using System;
using System.Runtime.InteropServices;

namespace KNmMovdeBD
{
    /// <summary>
    /// Define la interfaz de comunicación de los métodos and remove the base Midas.IAppServer methods
    /// </summary>
    [ComVisible(true)]
    [Guid("92101E63-73A9-4800-AB67-4004FBD72452")]
    public interface IKNmMovde
    {

        /// <summary>
        /// Must be called before any other member. It builds the channel that every other method
        /// and the reconnect logic rely on.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);

        /// <summary>
        /// The login payload is kept and replayed automatically after a reconnect. A return of 1
        /// means the login was refused.
        /// </summary>
        int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);

        /// <summary>
        /// Función generíca para mantener la comunicación con los objetos dataflex, esto por 
        /// el proceso gradual que implica remover la lógica lado servidor. 
        /// La función recibe dos parámetros como un arreglo de tamaño variable. El parámetro 1:
        /// Usualmente la cadena de conexión de base de datos o parámetros de identificación
        /// del usuario. Parámetro 2: Puede ser la cadena ODBC o el nombre del método a ejecutar
        /// </summary>
        /// <param name="pDataIN">Vector de parámetros de enrada</param>
        /// <param name="pDataOUT">Vector de parámetros de salida</param>
        /// <returns>Resultado de la función. Por lo general 0 si concluyo satisfactoriamente</returns>
        int Generic(Object pDataIN, out Object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(String pStCodProg);

        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);

        int GenerarRMT(Object pDataIN);

        void AsignaEmpresa(Object pDataIN);

        /// <summary>
        /// Reconnects and retries once on timeout or lost connection. The other members declared
        /// here do not.
        /// </summary>
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);

    }
}
