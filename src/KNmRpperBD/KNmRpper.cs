/*
 * Exposes to COM a proxy that forwards every IAppServer and IKNmRpper call to a sessionful WCF
 * client channel built by Set_Appserver. Set_Appserver must run first: until then com is null, and
 * each call fails inside its try with a COMException naming NullReferenceException. Each method
 * reshapes variant arguments, such as DBNull or a single value, into the object[] the contract
 * expects, and turns failures into COMException. For some methods, a CommunicationException or
 * TimeoutException makes InicializaServer rebuild the channel and replay the last login, and then
 * the call is retried once. Dispose closes or aborts the channel.
 */
using System;
using KNmRpperBD.ServiceReference;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using Midas;

namespace KNmRpperBD
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("ECE74A3B-4181-439F-A45F-3D4904E49A1D")]
    [ProgId("KNmRpperBD.KNmRpper")]
    public class KNmRpper : IAppServer, IKNmRpper, IDisposable
    {

        /// <summary>
        /// Client channel to the service. It is null until Set_Appserver runs and is replaced on
        /// every reconnect.
        /// </summary>
        IKNmRpperWCF com;
        /// <summary>
        /// Input of the most recent ProgramLogin call, replayed by InicializaServer after a
        /// reconnect.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output and error text of a replayed login. Only g_Txterror is read, as the
        /// message of the COMException raised when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint values from the last Set_Appserver call, reused when the channel is rebuilt.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        /// <summary>
        /// Creates an unconnected instance. No service call works until Set_Appserver has been
        /// called.
        /// </summary>
        public KNmRpper()
        {
        }

        /// <summary>
        /// Builds a new channel from the stored endpoint values and repeats the last ProgramLogin
        /// on it. A result of 1 stops the retry with the server's error text. When the connection
        /// is lost again, ProgramLogin returns 0 instead of throwing, so the caller's retry still
        /// goes ahead.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Keeps the endpoint values so that InicializaServer can rebuild the channel later. Then
        /// it opens a new channel through ServiceWrapper, which replaces com.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            var wrapper = new ServiceWrapper<IKNmRpperWCF>(valueA, valueB);
            com = wrapper.Channel;
        }

        /// <summary>
        /// Text appended to the exception type name when a communication failure or timeout is
        /// reported without a retry.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                var res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so COM callers receive a Null variant
                // instead of an Empty one.
                return res == null ? DBNull.Value : res;
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // above the reconnect clause. Faults raised by the service pass through with their
                // own message and are never retried.
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                //Reiniciamos el wcf
                InicializaServer();
                // A single retry on the new channel. It sits outside the try, so an exception from
                // it reaches the caller without conversion.
                var res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return res == null ? DBNull.Value : res;
            }
            catch (TimeoutException)
            {
                //Reiniciamos el wcf
                InicializaServer();
                var res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return res == null ? DBNull.Value : res;
            }
            catch (Exception e)
            {

                // Any other failure becomes a COMException whose text is the exception type name
                // followed directly by its message, with no separator.
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as "". A DBNull Params becomes "", which the next step
            // wraps, so the service receives the one-element array {""}.
            if (CommandText == null) { CommandText = ""; }
            if (Params is DBNull) { Params = ""; }

            object[] item;

            // An object[] is passed as it is. Any other value is wrapped, so Params = 5 is sent as
            // {5}.
            if (Params is object[])
            {
                item = (object[])Params;
            }
            else
            {
                item = new object[1];
                item[0] = Params;
            }

            try
            {

                var res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref item, ref OwnerData);
                // Params is reset to "" after the call. Any values the service writes back into
                // item are therefore not returned to the caller.
                Params = "";
                return res;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                //Reiniciamos el wcf
                InicializaServer();
                var res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref item, ref OwnerData);
                Params = "";

                return res;
            }
            catch (TimeoutException)
            {
                //Reiniciamos el wcf
                InicializaServer();
                var res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref item, ref OwnerData);
                Params = "";

                return res;
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] item;
            // The cast runs before the try. A Data value that is neither DBNull nor an object[]
            // therefore raises InvalidCastException directly, not a COMException.
            if (!(Data is DBNull))
            {
                item = (object[])Data;
            }
            else
            {
                item = new object[1];
                item[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, item);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                //Reiniciamos el wcf
                InicializaServer();
                // Only a lost connection is retried here. A timeout is reported with Message.
                return com.AS_DataRequest(ProviderName, item);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                //Reiniciamos el wcf
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                //Reiniciamos el wcf
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                //Reiniciamos el wcf
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Unlike the other provider calls, no failure is retried here. A lost connection surfaces
        /// as a COMException with the exception's own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the call, even if the call then fails, so that a
                // later reconnect replays this login.
                g_data_in = p_data_in;
                object[] item = (object[])p_data_in;
                object[] item2;
                var res = com.ProgramLogin(item, out item2, out p_txtError);
                p_data_out = item2;
                return res;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                //Retorna mensaje cuando pierden la conexion
                p_data_out = 0;
                p_txtError = e.Message;
                // A lost connection or timeout is reported rather than thrown. p_data_out becomes
                // a boxed 0, p_txtError carries the exception text, and the result is 0.
                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {

                throw new COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {

            object[] item;

            // DBNull is sent as {""}. Any other value is cast before the try, so a value that is
            // not an array raises InvalidCastException unconverted.
            if (pDataIN is DBNull)
            {
                item = new object[1];
                item[0] = "";
            }
            else
            {
                item = (object[])pDataIN;
            }

            try
            {
                object[] item2;
                var res = com.Generic(item, out item2);
                pDataOUT = item2;
                return res;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // No retry here. For example, a lost connection gives
                // "System.ServiceModel.CommunicationException" followed directly by Message.
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // From this method on, the type name and the text are separated by two spaces.
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a value that is not an array arrives as a
                // COMException naming InvalidCastException.
                object[] item = (object[])pArrPrograma;
                object[] item2;
                com.BuscarPathProgramaArreglo(item, pStParams, pStTipUsua, pStCodUsua, out item2);
                pDataOUT = item2;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] item = (object[])pDataIN;
                return com.GenerarRMT(item);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] item = (object[])pDataIN;
                com.AsignaEmpresa(item);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] item = (object[])pDataIN;
                object[] item2;
                var res = com.EjecutarSQL(item, out item2, out pStError);
                pDataOUT = item2;
                return res;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Both a lost connection and a timeout reconnect and retry. The input is cast
                // again because item from the try block is out of scope here.
                InicializaServer();
                object[] item = (object[])pDataIN;
                object[] item2;
                var res = com.EjecutarSQL(item, out item2, out pStError);
                pDataOUT = item2;
                return res;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] item = (object[])pDataIN;
                object[] item2;
                var res = com.EjecutarSQL(item, out item2, out pStError);
                pDataOUT = item2;
                return res;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void Dispose()
        {
            if (com != null)
            {

                // A faulted channel is aborted, because calling Close on it throws. Otherwise it
                // is closed normally.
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
