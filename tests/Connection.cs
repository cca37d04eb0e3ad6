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

        public void Dispose()
        {
            host.Abort();
        }
    }
}
