/*
 * Exposes a COM class that forwards each IAppServer and IAppServerBridge call to a WCF channel
 * typed as IKNmSubccWCF. It converts service failures into COMException for the COM caller. A
 * client calls Set_Appserver first to create the channel, then ProgramLogin; both record their
 * inputs in fields. InicializaServer later reuses those fields to rebuild the channel and log in
 * again. Some methods use it to retry once after a communication failure or timeout, while others
 * report a fixed inactivity message instead. Dispose closes or aborts the channel it holds.
 */
using Midas;
using System;
using System.ServiceModel;
using KNmSubccBD.ServiceReference;
using System.Runtime.InteropServices;

using KactusDiscovery;
namespace KNmSubccBD
{
    /// <summary>
    /// AutoDual exposes the class's public methods for both early- and late-bound COM clients, and
    /// the ProgId lets scripts create it by name.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("5A57EFBD-858A-43F7-887A-8043DC49ADA0")]
    [ProgId("KNmSubccBD.KNmSubcc")]
    public class KNmSubcc : IAppServerBridge, IAppServer, IDisposable
    {
        /// <summary>
        /// Stays null until Set_Appserver runs. A forwarding call made earlier throws
        /// NullReferenceException inside its try, and the general handler turns it into a
        /// COMException.
        /// </summary>
        IKNmSubccWCF com;

        /// <summary>
        /// Login input kept by ProgramLogin so InicializaServer can repeat the same login after
        /// reconnecting; the next two fields receive that repeated login's outputs.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Endpoint values from the last Set_Appserver call, reused by InicializaServer to build a
        /// fresh channel.
        /// </summary>
        private string g_address;
        private string g_serviceName;
        /// <summary>
        /// User-facing Spanish text placed after the exception's type name when a call is given up
        /// because of timeout or lost communication.
        /// </summary>
        private String InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        #region IAppServer Members

        /// <summary>
        /// Forwards the update delta. A null result is replaced by DBNull.Value, which COM interop
        /// passes as a null variant rather than an empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount,
            ref object OwnerData)
        {
            object Result;

            try
            {
                Result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (Result == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return Result;
                }
            }
            catch (System.ServiceModel.FaultException ep)
            {
                // FaultException derives from CommunicationException, so this handler must stay
                // before the CommunicationException one. Service-side faults are reported with
                // their message only and are not retried.
                throw new COMException(ep.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel and logs in again, then repeats the call once. An exception
                // from this second call is not caught by these handlers and reaches the caller as
                // is.
                InicializaServer();
                Result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (Result == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return Result;
                }
            }
            catch (TimeoutException)
            {
                // A timeout gets the same single reconnect-and-retry as a communication failure.
                InicializaServer();
                Result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (Result == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return Result;
                }
            }
            catch (Exception ex)
            {
                // The COM message is the full type name directly followed by the message with no
                // separator, for example "System.InvalidCastException" then the cast text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM arguments before forwarding, because the contract takes a non-null
        /// command and an object[] of parameters.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText,
            ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }

            // Example traces: Params = DBNull becomes "" and then is wrapped as {""}; Params = 5
            // becomes {5}; an object[] is passed through unchanged.
            if (Params is DBNull)
            {
                Params = "";
            }

            object[] p;
            if (Params is object[])
            {
                p = (object[])Params;
            }
            else
            {
                p = new object[1];
                p[0] = Params;
            }
            try
            {
                object Result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p,
                                                  ref OwnerData);
                // The array the service returns by ref in p is discarded, so the caller always
                // gets "" back in Params after a successful call.
                Params = "";
                return Result;
            }
            catch (System.ServiceModel.FaultException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object Result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p,
                                  ref OwnerData);
                Params = "";
                return Result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object Result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p,
                                  ref OwnerData);
                Params = "";
                return Result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
 
        /// <summary>
        /// DBNull becomes the one-element array {""}. Any other value must already be an object[];
        /// otherwise the cast throws InvalidCastException, which the last handler converts.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] p = null;
            try
            {
                if (!(Data is DBNull))
                {
                    p = (object[])Data;
                }
                else
                {
                    p = new object[1];
                    p[0] = "";
                }
                return com.AS_DataRequest(ProviderName, p);
            }
            catch (System.ServiceModel.FaultException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (CommunicationException)
            {
                // Only communication failures are retried here; a timeout is reported with the
                // inactivity message instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, p);
            }
            catch (TimeoutException ep)
            {
                throw new COMException(ep.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same error handling as AS_DataRequest: one reconnect-and-retry on communication failure,
        /// and the inactivity message on timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ep)
            {
                throw new COMException(ep.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ep)
            {
                throw new COMException(ep.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ep)
            {
                throw new COMException(ep.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never retries. A communication failure passes its own message through, unlike the other
        /// AS_ methods, which reconnect.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (CommunicationException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (TimeoutException ep)
            {
                throw new COMException(ep.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Leaves the channel unset, so a COM client that creates the object through its ProgId
        /// must call Set_Appserver before anything else.
        /// </summary>
        public KNmSubcc()
        {
        }



        /// <summary>
        /// Uses the stored endpoint and login input, so it only works after Set_Appserver and
        /// ProgramLogin have each run once. A login result of 1 raises COMException with the login
        /// error text, which ends the caller's retry before the call is repeated.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_address, g_serviceName);
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        //----------------------------------------
        //	METODOS HEREDADOS (IAppServerBridge)
        //-----------------------------------------

        public void Set_Appserver(string address, string serviceName)
        {
            g_address = address;
            g_serviceName = serviceName;

            // Any earlier channel is aborted before it is replaced, which releases its connection.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            // The new channel replaces the old one for every later call, including calls made by
            // InicializaServer during a retry.
            com = new ServiceWrapper<IKNmSubccWCF>(address, serviceName).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Stores the input before calling the service, so a reconnect can reuse it even when this
        /// first login fails. p_data_in must be an object[]; the cast runs inside the try, so a
        /// wrong type becomes a COMException holding only the message.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] _data_out;
                // InicializaServer treats a return value of 1 as a failed login; other values
                // count as success.
                int i = com.ProgramLogin((object[])p_data_in, out _data_out, out p_txtError);
                p_data_out = _data_out;
                return i;
            }
            catch (System.ServiceModel.FaultException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (CommunicationException ep)
            {
                // A connection fault or timeout during login returns 1, a failed login, with the
                // message in p_txtError, not an exception. InicializaServer raises it.
                p_data_out = 0;
                p_txtError = ep.Message;
                return 1;
            }
            catch (TimeoutException ep)
            {
                p_data_out = 0;
                p_txtError = ep.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }


        /// <summary>
        /// DBNull becomes {""}, and any other input is cast to object[]. That cast runs before the
        /// try, so an InvalidCastException reaches the caller unconverted.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p;
            if (pDataIN is DBNull)
            {
                p = new object[1];
                p[0] = "";
            }
            else
            {
                p = (object[])pDataIN;
            }
            try
            {
                object[] _data_out;
                int i = com.Generic(p, out _data_out);
                pDataOUT = _data_out;
                return i;
            }
            catch (System.ServiceModel.FaultException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (CommunicationException ep)
            {
                // Communication failures and timeouts are not retried here; both are reported as
                // inactivity.
                throw new COMException(ep.GetType().FullName + InactivityMessage);
            }
            catch (TimeoutException ep)
            {
                throw new COMException(ep.GetType().FullName + InactivityMessage);
            }
            catch (Exception ep)
            {
                throw new COMException(ep.GetType().FullName + ep.Message);
            }
        }

        /// <summary>
        /// Reports errors as in the methods below: the type name, two spaces, then the inactivity
        /// text or the exception message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (CommunicationException ep)
            {
                throw new COMException(ep.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ep)
            {
                throw new COMException(ep.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (CommunicationException ep)
            {
                throw new COMException(ep.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ep)
            {
                throw new COMException(ep.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]. The array the service returns is handed back to COM as
        /// a plain object.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] _pDataOUT;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out _pDataOUT);
                pDataOUT = _pDataOUT;
            }
            catch (System.ServiceModel.FaultException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (CommunicationException ep)
            {
                throw new COMException(ep.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ep)
            {
                throw new COMException(ep.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer unchanged. pDataIN must be an object[], since a failed
        /// cast becomes a COMException through the last handler.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (CommunicationException ep)
            {
                throw new COMException(ep.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ep)
            {
                throw new COMException(ep.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pDataIN must be an object[]. Nothing is returned, so only a COMException tells the
        /// caller the call failed.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (CommunicationException ep)
            {
                throw new COMException(ep.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ep)
            {
                throw new COMException(ep.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// PROCESO QUE EJECUTA SQL
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] _pDataOUT;
                // pStError is filled by the service call; the returned number and output array go
                // back unchanged.
                int lNuRetorno = com.EjecutarSQL((object[])pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return lNuRetorno;
            }
            catch (System.ServiceModel.FaultException ep)
            {
                throw new COMException(ep.Message);
            }
            catch (CommunicationException)
            {
                // Like AS_ApplyUpdates, a communication failure or timeout triggers one reconnect,
                // re-login and repeat of the same SQL request.
                InicializaServer();
                object[] _pDataOUT;
                int lNuRetorno = com.EjecutarSQL((object[])pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return lNuRetorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] _pDataOUT;
                int lNuRetorno = com.EjecutarSQL((object[])pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return lNuRetorno;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// A faulted WCF channel cannot be closed gracefully, because Close would throw, so it is
        /// aborted; a channel in any other state is closed normally.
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
        #endregion
    }
}
