using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using AppServer;
using Xunit;

namespace KNmSubccBD.Tests
{
    /// <summary>One test for each call: it goes through KNmSubcc to the stand-in server and back.</summary>
    public class JobTests
    {
        /// <summary>
        /// xUnit's Assert.Equal compares byte arrays by content, so this one packet can be matched
        /// against what comes back.
        /// </summary>
        private static readonly byte[] Packet = Encoding.UTF8.GetBytes("packet");
        /// <summary>
        /// The "N" format gives 32 hex digits and no hyphens.
        /// </summary>
        private static string Unique() { return Guid.NewGuid().ToString("N"); }

        [Fact]
        public void ProgramLogin_ConnectsAndLogsIn()
        {
            using (Connection c = new Connection())
            {
                object dataOut;
                string txtError;
                Assert.Equal(0, c.Client.ProgramLogin(new object[] { "luis" }, out dataOut, out txtError));
                Assert.Equal(new object[] { "luis" }, dataOut);
            }
        }

        [Fact]
        public void AS_ApplyUpdates_KeepsTheDeltaAndHandsNullOnAsDBNull()
        {
            using (Connection c = new Connection())
            {
                string provider = Unique();
                int errorCount;
                object ownerData = null;
                Assert.Equal(DBNull.Value, c.Client.AS_ApplyUpdates(provider, Packet, -1, out errorCount, ref ownerData));
                Assert.Equal(0, errorCount);
                // The delta is stored under the provider name in the shared Providers dictionary.
                Assert.Equal(Packet, AppServerStandIn.Providers[provider]);
            }
        }

        [Fact]
        public void AS_GetRecords_ReturnsTheProvidersData()
        {
            using (Connection c = new Connection())
            {
                string provider = Unique();
                c.Apply(provider, Packet);
                int recsOut;
                object prms = new object[] { "a" }, ownerData = null;
                Assert.Equal(Packet, c.Client.AS_GetRecords(provider, -1, out recsOut, 0, "select", ref prms, ref ownerData));
                Assert.Equal(1, recsOut);
                // Received holds the command text and the parameters that arrived, and the nested
                // arrays are compared item by item.
                Assert.Equal(new object[] { "select", new object[] { "a" } }, AppServerStandIn.Received["AS_GetRecords " + provider]);
            }
        }

        [Fact]
        public void AS_DataRequest_SendsTheData()
        {
            using (Connection c = new Connection())
            {
                Assert.Equal("p:a,1", c.Client.AS_DataRequest("p", new object[] { "a", 1 }));
            }
        }

        [Fact]
        public void AS_GetProviderNames_ListsTheKeptProviders()
        {
            using (Connection c = new Connection())
            {
                string provider = Unique();
                c.Apply(provider, Packet);
                // Contains is used rather than an exact list, because Providers also holds
                // providers from other tests.
                Assert.Contains(provider, ((string)c.Client.AS_GetProviderNames()).Split(','));
            }
        }

        [Fact]
        public void AS_GetParams_AnswersForTheProvider()
        {
            using (Connection c = new Connection())
            {
                string provider = Unique();
                c.Apply(provider, Packet);
                object ownerData = null;
                Assert.Equal(Packet, c.Client.AS_GetParams(provider, ref ownerData));
                Assert.Equal(provider, ownerData);
            }
        }

        [Fact]
        public void AS_RowRequest_AnswersFromTheRow()
        {
            using (Connection c = new Connection())
            {
                object ownerData = null;
                Assert.Equal(Packet, c.Client.AS_RowRequest("p", Packet, 3, ref ownerData));
                // The row comes back unchanged, and OwnerData carries the request type.
                Assert.Equal(3, ownerData);
            }
        }

        [Fact]
        public void AS_Execute_SendsTheCommand()
        {
            using (Connection c = new Connection())
            {
                string provider = Unique();
                object prms = null, ownerData = null;
                c.Client.AS_Execute(provider, "update", ref prms, ref ownerData);
                Assert.Equal("update", AppServerStandIn.Received["AS_Execute " + provider]);
            }
        }

        [Fact]
        public void Generic_ReturnsTheServersAnswer()
        {
            using (Connection c = new Connection())
            {
                object dataOut;
                Assert.Equal(2, c.Client.Generic(new object[] { "a", 1 }, out dataOut));
                Assert.Equal(new object[] { "a", 1 }, dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServersClock()
        {
            using (Connection c = new Connection())
            {
                Assert.InRange(c.Client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void ActualizarSalidas_ReachesTheServer()
        {
            // Received is keyed by user for this call, so the user name is made unique.
            string user = Unique();
            using (Connection c = new Connection(user))
            {
                c.Client.ActualizarSalidas("PRG01");
                Assert.Equal("PRG01", AppServerStandIn.Received["ActualizarSalidas " + user]);
            }
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsTheServersAnswer()
        {
            using (Connection c = new Connection())
            {
                object dataOut;
                c.Client.BuscarPathProgramaArreglo(new object[] { "PRG01" }, "x", "A", "ana", out dataOut);
                Assert.Equal(new object[] { "PRG01", "x", "A", "ana" }, dataOut);
            }
        }

        [Fact]
        public void GenerarRMT_ReturnsTheServersCount()
        {
            using (Connection c = new Connection())
            {
                Assert.Equal(3, c.Client.GenerarRMT(new object[] { 1, 2, 3 }));
            }
        }

        [Fact]
        public void AsignaEmpresa_ReachesTheServer()
        {
            string user = Unique();
            using (Connection c = new Connection(user))
            {
                c.Client.AsignaEmpresa(new object[] { "E01" });
                // The stored value is the array as the client sent it.
                Assert.Equal(new object[] { "E01" }, AppServerStandIn.Received["AsignaEmpresa " + user]);
            }
        }

        [Fact]
        public void EjecutarSQL_ReturnsTheServersAnswer()
        {
            using (Connection c = new Connection())
            {
                object dataOut;
                string error;
                Assert.Equal(2, c.Client.EjecutarSQL(new object[] { "select", 1 }, out dataOut, out error));
                Assert.Equal(new object[] { "select", 1 }, dataOut);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            using (Connection c = new Connection())
            {
                c.Client.Dispose();
                // After Dispose, the test expects a call to fail with a COMException whose message
                // starts with the name of ObjectDisposedException. Connection.Dispose still closes
                // the host afterwards.
                COMException e = Assert.Throws<COMException>(() => c.Client.GenerarRMT(new object[] { 1 }));
                Assert.StartsWith("System.ObjectDisposedException", e.Message);
            }
        }
    }
}
