/*
 * Exposes a COM-visible object that passes each call from COM clients on to a session-based WCF
 * service channel and turns the results and errors into forms COM can use. Set_Appserver must run
 * first because it builds the channel that every other method calls through. ProgramLogin records
 * the login input that reconnection replays. Most methods turn variant arguments into object
 * arrays, call the channel and wrap failures in COMException. Several of them handle a
 * communication or timeout error by rebuilding the channel through InicializaServer, logging in
 * again and repeating the call once, and Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using KNmPlpraBD.ServiceReference;
using System.ServiceModel;
using Midas;
using KactusDiscovery;

namespace KNmPlpraBD
{
    /// <summary>
    /// AutoDual makes the public members reachable both through IDispatch and a dual class
    /// interface, and the ProgId lets late-bound clients create the object by name.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ProgId("KNmPlpraBD.KNmPlpra")]
    [Guid("074197F6-D524-47F4-9F23-A384192136D8")]
    public class KNmPlpra : IKNmPlpra, IAppServer, IDisposable
    {
        /// <summary>
        /// WCF channel to the service. It is null until Set_Appserver runs and is replaced on every
        /// reconnection, so every forwarding method depends on that call having happened.
        /// </summary>
        private IKNmPlpraWCF com;
        /// <summary>
        /// Input of the latest ProgramLogin call, kept so InicializaServer can log in again with
        /// the same data after rebuilding the channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Output of the re-login done inside InicializaServer; no caller reads it back.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text from that re-login, which becomes the COMException message when the login
        /// returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Server and port saved by Set_Appserver so a reconnection targets the same endpoint.
        /// </summary>
        private string g_servidor;
        private string g_puerto;
        /// <summary>
        /// Fixed text joined to the exception type name when a timeout or communication error is
        /// reported instead of retried.
        /// </summary>
        private const string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        #region IAppServer Members

        /// <summary>
        /// On a communication or timeout error this reconnects and retries once. The retry runs
        /// inside the catch block, so an exception from it leaves unwrapped. A FaultException
        /// passes on only its message, while other exceptions get their full type name prefixed.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors,
                out int ErrorCount, ref object OwnerData)
        {
            try
            {
                var result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value so the COM caller receives a database null
                // rather than a null reference.
                return result == null ? DBNull.Value : result;
            }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException) { InicializaServer(); var result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData); return result == null ? DBNull.Value : result; }
            catch (TimeoutException) { InicializaServer(); var result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData); return result == null ? DBNull.Value : result; }
            catch (Exception M) { throw new COMException(M.GetType().FullName + M.Message); }
        }

        /// <summary>
        /// A null CommandText becomes "" and a DBNull Params becomes "". Any Params that is not
        /// already an array is wrapped in a one-element array, so Params = 5 is sent as {5}.
        /// Communication and timeout errors reconnect and retry once.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options,
            string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] m_parametros = Params is object[] ? (object[])Params : new object[1] { Params };
            try
            {
                var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref m_parametros, ref OwnerData);
                // Params is reset to "" for the caller after each call, so values the service
                // writes back into m_parametros are not returned through it.
                Params = "";
                return result;
            }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException) { InicializaServer(); var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref m_parametros, ref OwnerData); Params = ""; return result; }
            catch (TimeoutException) { InicializaServer(); var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref m_parametros, ref OwnerData); Params = ""; return result; }
            catch (Exception M) { throw new COMException(M.GetType().FullName + M.Message); }
        }
        /// <summary>
        /// A DBNull Data is sent as {""}, and any other value must already be an object array. The
        /// cast runs before the try, so a wrong type throws InvalidCastException rather than
        /// COMException. Only a communication error is retried; a timeout is reported with the
        /// fixed message.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] _data = !(Data is DBNull) ? (object[])Data : new object[1] { "" };
            try { return com.AS_DataRequest(ProviderName, _data); }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException) { InicializaServer(); return com.AS_DataRequest(ProviderName, _data); }
            catch (TimeoutException M) { throw new COMException(M.GetType().FullName + Message); }
            catch (Exception M) { throw new COMException(M.GetType().FullName + M.Message); }
        }

        /// <summary>
        /// Reconnects and retries once on a communication error and reports a timeout with the
        /// fixed message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try { return com.AS_GetProviderNames(); }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException) { InicializaServer(); return com.AS_GetProviderNames(); }
            catch (TimeoutException M) { throw new COMException(M.GetType().FullName + Message); }
            catch (Exception M) { throw new COMException(M.GetType().FullName + M.Message); }
        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames; OwnerData travels to the service and back by
        /// reference.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try { return com.AS_GetParams(ProviderName, ref OwnerData); }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException) { InicializaServer(); return com.AS_GetParams(ProviderName, ref OwnerData); }
            catch (TimeoutException M) { throw new COMException(M.GetType().FullName + Message); }
            catch (Exception M) { throw new COMException(M.GetType().FullName + M.Message); }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try { return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException) { InicializaServer(); return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); }
            catch (TimeoutException M) { throw new COMException(M.GetType().FullName + Message); }
            catch (Exception M) { throw new COMException(M.GetType().FullName + M.Message); }
        }

        /// <summary>
        /// Unlike the other AS_ methods, nothing is retried here. A communication error keeps its
        /// own message, and a timeout gets the fixed message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try { com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData); }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException M) { throw new COMException(M.Message); }
            catch (TimeoutException M) { throw new COMException(M.GetType().FullName + Message); }
            catch (Exception M) { throw new COMException(M.GetType().FullName + M.Message); }
        }

        #endregion

        #region IKNmPlpra Members
        /// <summary>
        /// Stores the raw input in g_data_in before the call so later reconnections can repeat this
        /// login. Communication and timeout failures are not thrown: they return 1, set p_data_out
        /// to 0 and put the message in p_txtError, which InicializaServer checks. Because nothing
        /// here reconnects, a failed re-login cannot loop back into InicializaServer.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try { g_data_in = p_data_in; object[] m_datain = (object[])p_data_in; object[] m_dataout; var result = com.ProgramLogin(m_datain, out m_dataout, out p_txtError); p_data_out = m_dataout; return result; }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException M) { p_data_out = 0; p_txtError = M.Message; return 1; }
            catch (TimeoutException M) { p_data_out = 0; p_txtError = M.Message; return 1; }
            catch (Exception M) { throw new COMException(M.Message); }
        }

        /// <summary>
        /// A DBNull input is sent as {""}, and other values must be object arrays cast before the
        /// try. There is no retry: communication and timeout errors both become COMException with
        /// the type name and the fixed message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] parametros = pDataIN is DBNull ? new object[1] { "" } : (object[])pDataIN;
            try { object[] datos; int cont = com.Generic(parametros, out datos); pDataOUT = datos; return cont; }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException M) { throw new COMException(M.GetType().FullName + Message); }
            catch (TimeoutException M) { throw new COMException(M.GetType().FullName + Message); }
            catch (Exception M) { throw new COMException(M.GetType().FullName + M.Message); }
        }

        /// <summary>
        /// No retry here or in the next few methods. The type name and message are joined with two
        /// spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try { return com.BuscarFechaServidor(); }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException M) { throw new COMException(M.GetType().FullName + "  " + Message); }
            catch (TimeoutException M) { throw new COMException(M.GetType().FullName + "  " + Message); }
            catch (Exception M) { throw new COMException(M.GetType().FullName + "  " + M.Message); }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try { com.ActualizarSalidas(pStCodProg); }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException M) { throw new COMException(M.GetType().FullName + "  " + Message); }
            catch (TimeoutException M) { throw new COMException(M.GetType().FullName + "  " + Message); }
            catch (Exception M) { throw new COMException(M.GetType().FullName + "  " + M.Message); }
        }

        /// <summary>
        /// The program array is cast inside the try, so a wrong type ends as COMException, and the
        /// service's output array is handed back as pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try { object[] m_pArrPrograma = (object[])pArrPrograma; object[] datos; com.BuscarPathProgramaArreglo(m_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out datos); pDataOUT = datos; }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException M) { throw new COMException(M.GetType().FullName + "  " + Message); }
            catch (TimeoutException M) { throw new COMException(M.GetType().FullName + "  " + Message); }
            catch (Exception M) { throw new COMException(M.GetType().FullName + "  " + M.Message); }
        }

        public int GenerarRMT(object pDataIN)
        {
            try { object[] m_datain = (object[])pDataIN; return com.GenerarRMT(m_datain); }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException M) { throw new COMException(M.GetType().FullName + "  " + Message); }
            catch (TimeoutException M) { throw new COMException(M.GetType().FullName + "  " + Message); }
            catch (Exception M) { throw new COMException(M.GetType().FullName + "  " + M.Message); }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try { object[] m_datain = (object[])pDataIN; com.AsignaEmpresa(m_datain); }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException M) { throw new COMException(M.GetType().FullName + "  " + Message); }
            catch (TimeoutException M) { throw new COMException(M.GetType().FullName + "  " + Message); }
            catch (Exception M) { throw new COMException(M.GetType().FullName + "  " + M.Message); }
        }

        /// <summary>
        /// A communication or timeout error reconnects and reruns the call with the input cast
        /// again. If the re-login inside InicializaServer returns 1, its COMException ends the call
        /// instead.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] m_datain = (object[])pDataIN;
                object[] datos;
                var result = com.EjecutarSQL(m_datain, out datos, out pStError);
                pDataOUT = datos;
                return result;
            }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException) { InicializaServer(); object[] m_datain = (object[])pDataIN; object[] datos; var result = com.EjecutarSQL(m_datain, out datos, out pStError); pDataOUT = datos; return result; }
            catch (TimeoutException) { InicializaServer(); object[] m_datain = (object[])pDataIN; object[] datos; var result = com.EjecutarSQL(m_datain, out datos, out pStError); pDataOUT = datos; return result; }
            catch (Exception M) { throw new COMException(M.GetType().FullName + "  " + M.Message); }
        }

        /// <summary>
        /// No retry: both communication and timeout errors are reported with the fixed message.
        /// </summary>
        public int Procesar(object pDataIN, out object pDataOUT, out string pStError)
        {
            try { object[] m_datain = (object[])pDataIN; object[] datos; var result = com.Procesar(m_datain, out datos, out pStError); pDataOUT = datos; return result; }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException M) { throw new COMException(M.GetType().FullName + "  " + Message); }
            catch (TimeoutException M) { throw new COMException(M.GetType().FullName + "  " + Message); }
            catch (Exception M) { throw new COMException(M.GetType().FullName + "  " + M.Message); }
        }

        /// <summary>
        /// Reconnects and retries once exactly as EjecutarSQL does, returning the service's count,
        /// data and error text.
        /// </summary>
        public int Progreso(object pDataIN, out object pDataOUT, out string pStError)
        {
            try 
            {
                object[] m_datain = (object[])pDataIN;
                object[] datos;
                var result = com.Progreso(m_datain, out datos, out pStError);
                pDataOUT = datos;
                return result; 
            }
            catch (FaultException M) { throw new COMException(M.Message); }
            catch (CommunicationException) { InicializaServer(); object[] m_datain = (object[])pDataIN; object[] datos; var result = com.Progreso(m_datain, out datos, out pStError); pDataOUT = datos; return result; }
            catch (TimeoutException) { InicializaServer(); object[] m_datain = (object[])pDataIN; object[] datos; var result = com.Progreso(m_datain, out datos, out pStError); pDataOUT = datos; return result; }
            catch (Exception M) { throw new COMException(M.GetType().FullName + "  " + M.Message); }
        }

        #endregion

        /// <summary>
        /// Leaves the channel unset, so clients call Set_Appserver before anything else.
        /// </summary>
        public KNmPlpra()
        {
        }

        /// <summary>
        /// Builds a new channel to the saved endpoint and then replays the most recent ProgramLogin
        /// input. A login result of 1 aborts the caller's retry with the login error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Each call builds a fresh channel through ServiceWrapper and saves the endpoint for later
        /// reconnections.
        /// </summary>
        public void Set_Appserver(string servidor, string puerto)
        {
            g_servidor = servidor;
            g_puerto = puerto;
            com = new ServiceWrapper<IKNmPlpraWCF>(servidor, puerto).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Close on a faulted WCF channel throws, so a faulted channel is aborted and any other is
        /// closed. Nothing happens if Set_Appserver never ran.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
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
