using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KNmMovdeBD
{
    /// <summary>
    /// Esta partial class implementa las funciones exactamente igual como se realizaba
    /// comparado con los modelos dataflex, esto con el fin de mantener la estructura del
    /// operador y, asi poder realizar la invocación del método sin importar si es local o remoto
    /// </summary>
    public partial class KNmMovde : IKNmMovde
    {
        /// <summary>
        /// Validar la cuenta de usuario con los parámetros recibidos
        /// </summary>
        /// <param name="p_data_in">contraseña, codigo del programa (3 últimos dígitos), tipo de usuario (9 o 3), código de usuario</param>
        /// <param name="p_data_out">autorización</param>
        /// <param name="p_txtError">Texto con el resultado</param>
        /// <returns></returns>
        [ComVisible(true)]
        public int ProgramLogin(object p_data_in, out object p_data_out, out String p_txtError)
        {
            try
            {
                // Stored before the cast so InicializaServer can replay this login after a
                // reconnect. A payload that is not object[] is still stored and will fail again on
                // replay.
                g_data_in = p_data_in;
                Object[] g_params;
                Object[] g_salida;

                g_params = (object[])p_data_in;

                int retorno = com.ProgramLogin(g_params, out g_salida, out p_txtError);

                p_data_out = g_salida;

                return retorno;
            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException c)
            {
                p_data_out = 0;
                p_txtError = c.Message;

                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;

                return 0;
            }
            catch (Exception c)
            {
                // Unlike the other methods, only the message is kept here, without the exception
                // type name.
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
        }

        /// <summary>
        /// Función generíca para mantener la comunicación con los objetos dataflex, esto por 
        /// el proceso gradual que implica remover la lógica lado servidor. 
        /// La función recibe dos parámetros como un arreglo de tamaño variable. 
        /// El parámetro 1: Usualmente la cadena de conexión de base de datos o parámetros de 
        /// identificación del usuario. Parámetro 2: Puede ser la cadena ODBC o el nombre del
        /// método a ejecutar
        /// </summary>
        /// <param name="pDataIN">Vector de parámetros de enrada</param>
        /// <param name="pDataOUT">Vector de parámetros de salida</param>
        /// <returns>Resultado de la función. Por lo general 0 si concluyo satisfactoriamente</returns>
        [ComVisible(true)]
        public int Generic(Object pDataIN, out Object pDataOUT)
        {

            Object[] g_params;

            // DBNull is sent as [""] because the contract requires an object[]. Any other value
            // must already be an object[], or the cast throws outside the try.
            if (pDataIN is DBNull)
            {
                g_params = new object[1];
                g_params[0] = "";
            }
            else
            {
                g_params = (object[])pDataIN;
            }

            try
            {
                Object[] g_data;
                int retorno = com.Generic(g_params, out g_data);

                pDataOUT = g_data;
                return retorno;
            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + g_MensajeInactividad);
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
        /// Busca la fecha del servidor conectado para obtener la fecha actual
        /// </summary>
        /// <returns>La fecha de referencia</returns>
        [ComVisible(true)]
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + g_MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + g_MensajeInactividad);
            }
            catch (Exception c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + c.Message);
            }
        }

        /// <summary>
        /// Le avisa al nuevo programa que debe actualizar los datos que el llama
        /// </summary>
        /// <param name="pStCodProg"></param>
        [ComVisible(true)]
        public void ActualizarSalidas(String pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + g_MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + g_MensajeInactividad);
            }
            catch (Exception c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + c.Message);
            }
        }

        /// <summary>
        /// Busca la ruta (path) del programa que se pasa como parámetro
        /// </summary>
        /// <param name="pArrPrograma"></param>
        /// <param name="pStParams"></param>
        /// <param name="pStTipUsua"></param>
        /// <param name="pStCodUsua"></param>
        /// <param name="pDataOUT"></param>
        [ComVisible(true)]
        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT)
        {
            try
            {
                Object[] g_params;
                // The cast is inside the try, so a value that is not an array is reported as a
                // COMException with type name InvalidCastException.
                g_params = (object[])pArrPrograma;

                Object[] g_data;
                com.BuscarPathProgramaArreglo(g_params, pStParams, pStTipUsua, pStCodUsua, out g_data);

                pDataOUT = g_data;
            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + g_MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + g_MensajeInactividad);
            }
            catch (Exception c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + c.Message);
            }
        }

        /// <summary>
        /// Función para generar registros en la tabla NMTX_MOVIMIENTOS_RMT 
        /// </summary>
        /// <param name="pDataIN">Registro a procesar</param>
        /// <returns>El id del registro afectado para efectos de reproceso y depuración del registro con error</returns>
        [ComVisible(true)]
        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                Object[] g_params;
                // Must be an object[]. The return value is whatever id the service assigns.
                g_params = (object[])pDataIN;

                return com.GenerarRMT(g_params);
            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + g_MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + g_MensajeInactividad);
            }
            catch (Exception c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + c.Message);
            }
        }

        /// <summary>
        /// Asigna una empresa valida al gestor ADO
        /// </summary>
        /// <param name="pDataIN">Empresa y usuario</param>
        [ComVisible(true)]
        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                Object[] g_params;
                g_params = (object[])pDataIN;

                com.AsignaEmpresa(g_params);

            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + g_MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + g_MensajeInactividad);
            }
            catch (Exception c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + c.Message);
            }
        }

        /// <summary>
        /// Ejecuta un comando o procedimiento almacenado en SQL Server y obtiene un resultado
        /// </summary>
        /// <param name="pDataIN"></param>
        /// <param name="pDataOUT"></param>
        /// <param name="pStError"></param>
        /// <returns></returns>
        [ComVisible(true)]
        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
        {
            try
            {
                Object[] g_params;
                Object[] g_salida;

                g_params = (object[])pDataIN;

                int retorno = com.EjecutarSQL(g_params, out g_salida, out pStError);

                pDataOUT = g_salida;

                return retorno;
            }
            catch (FaultException c)
            {
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                Object[] g_params;
                Object[] g_salida;

                g_params = (object[])pDataIN;

                // Second attempt only. An exception here is thrown from inside this catch block
                // and is not turned into a COMException.
                int retorno = com.EjecutarSQL(g_params, out g_salida, out pStError);

                pDataOUT = g_salida;

                return retorno;
            }
            catch (TimeoutException e)
            {

                // Timeouts get the same reconnect as dropped connections, but the command is not
                // sent again: the server may already have run it.
                InicializaServer();

                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + g_MensajeInactividad);
            }
            catch (Exception c)
            {
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + c.Message);
            }
        }
    }
}
