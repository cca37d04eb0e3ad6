// Stand-in for the real application server, which cannot be had here: it hosts IKNmSubccWCF over
// net.tcp and answers from what it is sent, keeping data in memory. No database, no SQL engine and
// none of the real server's own logic.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmSubccBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerStandIn : IKNmSubccWCF
    {
        /// <summary>
        /// Shared by all sessions, so that data outlives a reconnect: the providers' data packets,
        /// and what the other calls were sent, by call and provider.
        /// </summary>
        public static readonly ConcurrentDictionary<string, object> Providers = new ConcurrentDictionary<string, object>();
        public static readonly ConcurrentDictionary<string, object> Received = new ConcurrentDictionary<string, object>();

        private string user;

        public static void Main(string[] args)
        {
            ServiceHost host = Open(int.Parse(args[0]), args[1]);
            Console.WriteLine("Listening at " + host.Description.Endpoints[0].Address + " until stopped");
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Open(int port, string name)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerStandIn));
            host.AddServiceEndpoint(typeof(IKNmSubccWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/" + name);
            host.Open();
            return host;
        }

        private void LoggedIn()
        {
            if (user == null)
            {
                throw new FaultException("ProgramLogin must succeed before the other calls");
            }
        }

        private static object Kept(string ProviderName)
        {
            object data;
            if (!Providers.TryGetValue(ProviderName, out data))
            {
                throw new FaultException("Unknown provider " + ProviderName);
            }
            return data;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string login = pDataIN == null || pDataIN.Length == 0 ? "" : Convert.ToString(pDataIN[0]);
            pDataOUT = null;
            pStError = "";
            if (login == "")
            {
                pStError = "No user was given";
                return 1;
            }
            user = login;
            pDataOUT = new object[] { user };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            LoggedIn();
            Providers[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            LoggedIn();
            object data = Kept(ProviderName);
            Received["AS_GetRecords " + ProviderName] = new object[] { CommandText, Params };
            RecsOut = 1;
            return data;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            LoggedIn();
            return ProviderName + ":" + string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            LoggedIn();
            return string.Join(",", Providers.Keys.OrderBy(k => k));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            LoggedIn();
            OwnerData = ProviderName;
            return Kept(ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            LoggedIn();
            OwnerData = RequestType;
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            LoggedIn();
            if (string.IsNullOrEmpty(CommandText))
            {
                throw new FaultException("Empty command text");
            }
            Received["AS_Execute " + ProviderName] = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            LoggedIn();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            LoggedIn();
            Received["ActualizarSalidas " + user] = pStCodProg;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            LoggedIn();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            LoggedIn();
            Received["AsignaEmpresa " + user] = pDataIN;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            LoggedIn();
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }
}
