using System;
using System.Text;
using System.Threading;
using SoltaBex;

namespace SoltaBexExample
{
    /// <summary>
    /// Opens a LAN link to a peer, as client or as server, sends the text given, prints each state
    /// change and what comes back, and closes.
    /// Usage: SoltaBexExample client|server PORT IP TEXT
    /// </summary>
    static class Program
    {
        private static readonly ManualResetEvent evReceived = new ManualResetEvent(false);

        static int Main(string[] args)
        {
            if (args.Length < 4 || (args[0] != "client" && args[0] != "server"))
            {
                Console.WriteLine("Usage: SoltaBexExample client|server PORT IP TEXT");
                return 2;
            }
            bool bConnectAsClient = args[0] == "client";
            ushort usPortNumber = ushort.Parse(args[1]);
            string sIP = args[2];
            byte[] byData = Encoding.ASCII.GetBytes(args[3]);

            global::SoltaBex.SoltaBex cSoltaBex = new global::SoltaBex.SoltaBex();
            cSoltaBex.ChannelStateChanged += delegate(CSendReceivedData cData)
            {
                Console.WriteLine("state " + cData.enConnectionType + " " + cData.usPortNumber + ": " + cData.enCurrentState);
            };
            cSoltaBex.DataReceivedEvent += delegate(CSendReceivedData cData)
            {
                Console.WriteLine("received from " + cData.sIP + " on " + cData.usPortNumber + ": " + BitConverter.ToString(cData.byData) + " \"" + Encoding.ASCII.GetString(cData.byData) + "\"");
                evReceived.Set();
            };
            cSoltaBex.ExceptionOccurred += delegate(CSendReceivedData cData)
            {
                Console.WriteLine("exception " + cData.enExceptionType + ": " + cData.sExceptionMessage);
            };

            Console.WriteLine("SoltaBex " + cSoltaBex.GetVersion());
            // A server waits up to 30 s for its client; it listens on the address given.
            cSoltaBex.SetServerProperty(false, sIP);
            cSoltaBex.SetConnectionTimeout(ConnectionType.LAN, usPortNumber, sIP, 30000);
            cSoltaBex.OpenConnection(ConnectionType.LAN, usPortNumber, sIP, bConnectAsClient);
            if (cSoltaBex.GetPortState(ConnectionType.LAN, usPortNumber, sIP) != CommunicationCurrentState.Connected)
            {
                return 1;
            }

            cSoltaBex.SendData(ConnectionType.LAN, usPortNumber, sIP, byData);
            Console.WriteLine("sent " + BitConverter.ToString(byData));
            bool bReceived = evReceived.WaitOne(10000);
            // Let the peer read the last bytes before the link closes.
            Thread.Sleep(500);

            cSoltaBex.CloseConnection(ConnectionType.LAN, usPortNumber, sIP, bConnectAsClient);
            return bReceived ? 0 : 1;
        }
    }
}
