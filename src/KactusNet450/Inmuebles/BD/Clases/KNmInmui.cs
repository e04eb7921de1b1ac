/*
 * Exposes a COM-registered object whose service methods pass each call on to a remote WCF channel
 * held in com, converting COM variants to and from object arrays on the way. Set_Appserver must
 * run first to build the channel, and ProgramLogin then records the login data that
 * InicializaServer replays to reconnect. Some methods recover from a lost connection or a timeout
 * by rebuilding the channel, logging in again and repeating the call once; the others turn every
 * failure into a COMException. Dispose closes the channel, or aborts it when it is faulted.
 */
using System;
using System.Runtime.InteropServices;
using Midas;
using KactusDiscovery;
using KNmInmuiBD.ServiceReference;
using System.ServiceModel;

namespace KNmInmuiBD
{
    /// <summary>
    /// Registered for COM with an AutoDual class interface, so COM clients can reach the public
    /// methods both by early and by late binding.
    /// </summary>
    [ProgId("KNmInmuiBD.KNmInmui")]
    [ComVisible(true)]
    [Guid("D9DA23D4-56AB-4557-9790-0971343CFF83")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmInmui : IKNmInmui, IAppServer, IDisposable
    {
        /// <summary>
        /// Fixed text put after the exception type name in the timeout and communication paths that
        /// do not retry, in place of the exception's own message.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// com is replaced on each Set_Appserver call; g_Servidor and g_Servicio keep its arguments
        /// and g_data_in keeps the last login input, so that InicializaServer can rebuild the
        /// session; g_data_out and g_Txterror only receive the output of that replayed login.
        /// </summary>
        private IKactusWcfService com; object g_data_in, g_data_out; string g_Txterror, g_Servidor, g_Servicio;

        /// <summary>
        /// Creates no channel, so until Set_Appserver runs, any service call finds com null and its
        /// NullReferenceException ends up in the general catch as a COMException.
        /// </summary>
        public KNmInmui()
        {
        }
        /// <summary>
        /// Reconnects by building a new channel from the stored server and service names and
        /// replaying ProgramLogin with the stored input, so it needs both to have been called once
        /// before. A login result of 1 throws the returned error text; ProgramLogin returns 0 on a
        /// communication failure or timeout, so in that case no exception is thrown here and the
        /// caller's retry still runs.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(g_Servidor, g_Servicio);
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }
        public void Set_Appserver(String pStServidor, String pStServicio)
        {
            g_Servidor = pStServidor;
            g_Servicio = pStServicio;

            // Each call replaces the previous channel without closing it; the old one is simply no
            // longer referenced here.
            com = new ServiceWrapper<IKactusWcfService>(pStServidor, pStServicio).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Sends a delta to the server. A null result is returned as DBNull.Value, so COM callers
        /// get a database null instead of an empty reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return result;
                }

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The retry runs outside any try block, so if the second call fails its exception
                // reaches the caller as it is, not as a COMException.
                InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                // The message is the full type name with the original text attached and no
                // separator, for example "System.InvalidCastException" followed directly by the
                // message.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Normalizes the COM arguments before the call: a null CommandText becomes "", and Params
        /// becomes an object array. An array is passed through as it is, DBNull becomes {""}, and
        /// any other value is wrapped alone, so Params = 5 is sent as {5}.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }

            object[] parametros;

            if (Params is object[])
            {
                parametros = (object[])Params;
            }
            else
            {
                parametros = new object[1];
                parametros[0] = Params;
            }

            try
            {
                // Whatever the server sends back through the parametros ref argument stays local;
                // the caller's Params is reset to "" after each successful call, including the
                // retry paths.
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }
        /// <summary>
        /// A non-DBNull Data must already be an object array. The cast runs before the try block,
        /// so any other value throws InvalidCastException unwrapped, and DBNull is sent as {""}.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            object[] parametros;

            if (!(Data is DBNull))
            {
                parametros = (object[])Data;
            }
            else
            {
                parametros = new object[1];
                parametros[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, parametros);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Only a lost connection is retried here; a timeout is reported with the fixed
                // Message text instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, parametros);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Reconnects once after a communication failure; a timeout is reported with the fixed
        /// Message text.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData travels by reference to the service and back; a communication failure
        /// reconnects and repeats the call once.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as AS_GetParams: retries once after a lost connection and does
        /// not retry after a timeout.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never reconnects. A communication failure is reported with its own message and a timeout
        /// with the fixed Message text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        /// <summary>
        /// Stores the input before calling, so even a failed login replaces the data that
        /// InicializaServer replays later. p_data_in must be an object array; anything else fails
        /// the cast and is rethrown as a COMException carrying only the message.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] pDataOut;
                int result = com.ProgramLogin((object[])p_data_in, out pDataOut, out p_txtError);
                p_data_out = pDataOut;

                return result;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }

        }

        /// <summary>
        /// DBNull input is sent as {""}; any other value must be an object array, and the cast runs
        /// outside the try block. No failure is retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] parametros;
            if (pDataIN is DBNull)
            {
                parametros = new object[1];
                parametros[0] = "";

            }
            else
            {
                parametros = (object[])pDataIN;
            }

            try
            {
                object[] pOUT;
                int result = com.Generic(parametros, out pOUT);
                pDataOUT = pOUT;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Returns the server's date and time. Every failure becomes a COMException; communication
        /// and timeout errors show the type name, two spaces and the fixed Message text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Passes a single string through; it reports errors like BuscarFechaServidor and never
        /// reconnects.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object array; the cast runs inside the try block, so any other
        /// value surfaces as a COMException naming InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pOUT;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pOUT);
                pDataOUT = pOUT;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result unchanged; the input must be an object array.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the object array and returns nothing; no failure is retried.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Besides AS_ApplyUpdates and AS_GetRecords, the only method here that reconnects and
        /// retries once after both a lost connection and a timeout; the retry itself is not
        /// guarded. pStError comes straight from the service.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {

            try
            {
                object[] pOUT;
                int result = com.EjecutarSQL((object[])pDataIN, out pOUT, out pStError);
                pDataOUT = pOUT;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] pOUT;
                int result = com.EjecutarSQL((object[])pDataIN, out pOUT, out pStError);
                pDataOUT = pOUT;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pOUT;
                int result = com.EjecutarSQL((object[])pDataIN, out pOUT, out pStError);
                pDataOUT = pOUT;
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pDataIN is converted to a local array for the call; what the service returns through
        /// that ref argument is not copied back, so the caller's pDataIN stays as it was.
        /// </summary>
        public object GenerarIngreso(ref object pDataIN, out object pDataOUT)
        {
            try
            {
                object[] parametros = (object[])pDataIN;
                object[] pOUT;
                object result = com.GenerarIngreso(ref parametros, out pOUT);
                pDataOUT = pOUT;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Same conversion as GenerarIngreso: the server's changes to the input array never reach
        /// the caller, and no failure is retried.
        /// </summary>
        public object GenerarRetiro(ref object pDataIN, out object pDataOUT)
        {
            try
            {
                object[] parametros = (object[])pDataIN;
                object[] pOUT;
                object result = com.GenerarRetiro(ref parametros, out pOUT);
                pDataOUT = pOUT;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Same pattern as GenerarIngreso, with the same treatment of the input array and no retry.
        /// </summary>
        public object GenerarCambioUbicacion(ref object pDataIN, out object pDataOUT)
        {
            try
            {
                object[] parametros = (object[])pDataIN;
                object[] pOUT;
                object result = com.GenerarCambioUbicacion(ref parametros, out pOUT);
                pDataOUT = pOUT;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Same pattern as GenerarIngreso, with the same treatment of the input array and no retry.
        /// </summary>
        public object GenerarCambioEstado(ref object pDataIN, out object pDataOUT)
        {
            try
            {
                object[] parametros = (object[])pDataIN;
                object[] pOUT;
                object result = com.GenerarCambioEstado(ref parametros, out pOUT);
                pDataOUT = pOUT;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Releases only the current channel; channels replaced earlier by Set_Appserver are not
        /// touched here.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // A WCF channel in the Faulted state throws if it is closed, so it is aborted
                // instead; any other state gets an orderly Close.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }

    }
}
