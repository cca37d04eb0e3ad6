/*
 * Connects a KNmSubcc to the application server named by the first two arguments and logs in as
 * the third argument, or as an empty user if there is none. If the login answers 1, the run ends
 * there. Otherwise it sends a data packet, lists the providers, reads the records back, asks for
 * the server's date and runs a SQL call, printing each answer. A COMException from any call is
 * printed instead, and the server object is disposed in every case.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using KNmSubccBD;
using Midas;

namespace Example
{
    /// <summary>
    /// Plays the Delphi client: Example.exe host:port serviceName user
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            KNmSubcc server = new KNmSubcc();
            // The same object is used through two interfaces: IAppServer for the provider calls,
            // IAppServerBridge for the rest.
            IAppServer appServer = server;
            IAppServerBridge bridge = server;
            try
            {
                // This connection has to be made before any other call; its arguments are
                // host:port and the service name.
                bridge.Set_Appserver(args[0], args[1]);
                object dataOut;
                string txtError;
                int login = bridge.ProgramLogin(new object[] { args.Length > 2 ? args[2] : "" }, out dataOut, out txtError);
                Console.WriteLine("ProgramLogin: " + login + " " + Show(dataOut) + " " + txtError);
                // A failed login gives 1, as the tests expect, so nothing more is tried.
                if (login == 1)
                {
                    return;
                }

                int errorCount;
                object ownerData = null;
                // The delta is the UTF-8 bytes of "packet of " plus the user, and MaxErrors is -1.
                object result = appServer.AS_ApplyUpdates("clientes", Encoding.UTF8.GetBytes("packet of " + args[2]), -1,
                    out errorCount, ref ownerData);
                Console.WriteLine("AS_ApplyUpdates: " + Show(result) + ", errors " + errorCount);
                Console.WriteLine("AS_GetProviderNames: " + appServer.AS_GetProviderNames());

                int recsOut;
                // The tests expect DBNull parameters to reach the server as an array holding one
                // empty string.
                object prms = DBNull.Value;
                result = appServer.AS_GetRecords("clientes", -1, out recsOut, 0, null, ref prms, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + recsOut + " record(s), " + Show(result));
                Console.WriteLine("BuscarFechaServidor: " + bridge.BuscarFechaServidor());

                string sqlError;
                int rows = bridge.EjecutarSQL(new object[] { "SELECT 1", 42 }, out dataOut, out sqlError);
                Console.WriteLine("EjecutarSQL: " + rows + " " + Show(dataOut) + " " + sqlError);
            }
            catch (COMException e)
            {
                Console.WriteLine("COMException: " + e.Message);
            }
            finally
            {
                server.Dispose();
            }
        }

        /// <summary>
        /// Turns an answer into text: a byte array is decoded as UTF-8 and quoted, so the bytes of
        /// ab give "ab". An object array is listed as [a, 1], DBNull is named, and anything else
        /// goes through Convert.ToString.
        /// </summary>
        private static string Show(object value)
        {
            if (value is byte[])
            {
                return "\"" + Encoding.UTF8.GetString((byte[])value) + "\"";
            }
            if (value is object[])
            {
                return "[" + string.Join(", ", (object[])value) + "]";
            }
            return value is DBNull ? "DBNull" : Convert.ToString(value);
        }
    }
}
