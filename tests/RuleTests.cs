using System;
using System.Runtime.InteropServices;
using System.Text;
using AppServer;
using Xunit;

namespace KNmSubccBD.Tests
{
    /// <summary>The rules and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// The tests look for this text inside the message, not as the whole message.
        /// </summary>
        private const string Inactividad = "El tiempo de inactividad ha sido superado";

        [Fact]
        public void InputShaping_WrapsScalarsAndDBNullAsTheContractNeeds()
        {
            using (Connection c = new Connection())
            {
                string provider = Guid.NewGuid().ToString("N");
                c.Apply(provider, new byte[] { 1 });
                object prms = DBNull.Value;
                c.GetRecords(provider, null, ref prms);
                // A null command text and DBNull parameters are expected to arrive as "" and as an
                // array holding one "".
                Assert.Equal(new object[] { "", new object[] { "" } }, AppServerStandIn.Received["AS_GetRecords " + provider]);
                prms = 5;
                c.GetRecords(provider, "select", ref prms);
                // A single value is expected to arrive wrapped in a one-item array.
                Assert.Equal(new object[] { "select", new object[] { 5 } }, AppServerStandIn.Received["AS_GetRecords " + provider]);
                // The test expects the caller's prms to come back as an empty string, not as the
                // array that was sent.
                Assert.Equal("", prms);

                // DBNull data arrives as an empty array, and joining it gives nothing after the
                // colon.
                Assert.Equal("p:", c.Client.AS_DataRequest("p", DBNull.Value));
                object dataOut;
                Assert.Equal(1, c.Client.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new object[] { "" }, dataOut);
            }
        }

        [Fact]
        public void Faults_BecomeCOMExceptions()
        {
            using (Connection c = new Connection())
            {
                object prms = "";
                COMException e = Assert.Throws<COMException>(() => c.GetRecords("nadie", "", ref prms));
                // The fault's text becomes the COMException message unchanged.
                Assert.Equal("Unknown provider nadie", e.Message);

                object dataOut;
                string txtError;
                // A failed login does not throw; it answers 1 and fills in the error text.
                Assert.Equal(1, c.Client.ProgramLogin(new object[] { "" }, out dataOut, out txtError));
                Assert.Equal("No user was given", txtError);
            }
            // A KNmSubcc that was never connected also fails with a COMException.
            Assert.Throws<COMException>(() => new KNmSubcc().AS_GetProviderNames());
        }

        [Fact]
        public void AS_DataRequest_ReportsDataThatIsNotAnArray()
        {
            using (Connection c = new Connection())
            {
                COMException e = Assert.Throws<COMException>(() => c.Client.AS_DataRequest("p", "x"));
                // The test expects the message to start with the name of InvalidCastException.
                Assert.StartsWith("System.InvalidCastException", e.Message);
            }
        }

        [Fact]
        public void Reconnect_LogsInAgainAndRetries()
        {
            using (Connection c = new Connection())
            {
                string provider = Guid.NewGuid().ToString("N");
                byte[] packet = Encoding.UTF8.GetBytes(provider);
                // The host restarts on the same port with a fresh session that has no user, so a
                // call is only accepted once the client has logged in again.
                c.Drop();
                Assert.Equal(DBNull.Value, c.Apply(provider, packet));
                c.Drop();
                object prms = "";
                // The packet applied before this drop is still there, because Providers is static.
                Assert.Equal(packet, c.GetRecords(provider, "", ref prms));
                c.Drop();
                object dataOut;
                string error;
                Assert.Equal(1, c.Client.EjecutarSQL(new object[] { provider }, out dataOut, out error));
                Assert.Equal(new object[] { provider }, dataOut);
            }
        }

        [Fact]
        public void Reconnect_ReportsAFailedLogin()
        {
            using (Connection c = new Connection())
            {
                object dataOut;
                string txtError;
                // This empty-user login fails, and the test shows that the login made on
                // reconnecting gets the same answer, whose error text becomes the exception
                // message.
                c.Client.ProgramLogin(new object[] { "" }, out dataOut, out txtError);
                c.Drop();
                object prms = "";
                COMException e = Assert.Throws<COMException>(() => c.GetRecords("p", "", ref prms));
                Assert.Equal("No user was given", e.Message);
            }
        }

        [Fact]
        public void NoReconnect_ReportsInactivity()
        {
            // Each of these calls is expected to fail after a drop with the inactivity text rather
            // than reconnect.
            Action<KNmSubcc>[] calls =
            {
                k => k.AS_DataRequest("p", new object[] { "a" }),
                k => k.AS_GetProviderNames(),
                k => { object o = null; k.AS_GetParams("p", ref o); },
                k => { object o = null; k.AS_RowRequest("p", "r", 1, ref o); },
                k => { object p = null, o = null; k.AS_Execute("p", "update", ref p, ref o); },
                k => { object o; k.Generic(new object[] { "a" }, out o); },
            };
            foreach (Action<KNmSubcc> call in calls)
            {
                // A new Connection is opened for each call, so every call meets a channel that has
                // just been made dead.
                using (Connection c = new Connection())
                {
                    c.Drop();
                    Assert.Contains(Inactividad, Assert.Throws<COMException>(() => call(c.Client)).Message);
                }
            }
            using (Connection c = new Connection())
            {
                c.Drop();
                object dataOut;
                string txtError;
                // ProgramLogin after a drop also does not reconnect: it answers 1 and sets an
                // error text instead of throwing.
                Assert.Equal(1, c.Client.ProgramLogin(new object[] { "ana" }, out dataOut, out txtError));
                Assert.NotEmpty(txtError);
            }
        }
    }
}
