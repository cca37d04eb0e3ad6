using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using AppServer;
using KNmSubccBD;

namespace KNmSubccBD.Tests
{
    /// <summary>
    /// A KNmSubcc connected and logged in, as the COM client does it, to the stand-in server opened on
    /// a free loopback port of its own.
    /// </summary>
    public sealed class Connection : IDisposable
    {
        public readonly KNmSubcc Client = new KNmSubcc();
        private readonly int port;
        private ServiceHost host;

        public Connection(string user = "ana")
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            host = AppServerStandIn.Open(port, "KNmSubcc");
            Client.Set_Appserver("localhost:" + port, "KNmSubcc");
            object dataOut;
            string txtError;
            Client.ProgramLogin(new object[] { user }, out dataOut, out txtError);
        }

        /// <summary>The server goes away and comes back: the client's channel is left dead.</summary>
        public void Drop()
        {
            host.Abort();
            host = AppServerStandIn.Open(port, "KNmSubcc");
        }

        public object Apply(string provider, byte[] packet)
        {
            int errorCount;
            object ownerData = null;
            return Client.AS_ApplyUpdates(provider, packet, -1, out errorCount, ref ownerData);
        }

        public object GetRecords(string provider, string commandText, ref object prms)
        {
            int recsOut;
            object ownerData = null;
            return Client.AS_GetRecords(provider, -1, out recsOut, 0, commandText, ref prms, ref ownerData);
        }

        public void Dispose()
        {
            host.Abort();
        }
    }
}
