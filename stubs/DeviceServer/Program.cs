// Stand-in for the device server (see CDeviceServer.cs). Usage:
//   DeviceServer.exe [list file]
// It listens on 127.0.0.1 at the port of the network settings beside it
// (CNetworkConnectionProperties.usServerPortForClient, 10000 by default). Each line of its
// standard input is a packet in hex, as a device sends it, passed to every client; "quit" ends it,
// and without an input it runs until it is killed.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalroVia;

namespace DeviceServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            string sListFile = args.Length > 0 ? args[0] : Path.Combine(Application.StartupPath, "DeviceServerList.txt");
            CNetworkConnectionProperties cNetwork = new CNetworkConnectionProperties();
            object oMessage = null;
            new CServiceCommon().ReadNetworkConnectionPropertyFile(Application.StartupPath, cNetwork, ref oMessage);

            CDeviceServer cServer = new CDeviceServer();
            cServer.Report += sLine => Console.WriteLine(sLine);
            cServer.ReadList(sListFile);
            cServer.Start(cNetwork.usServerPortForClient);
            Console.WriteLine("device server listening on 127.0.0.1:" + cNetwork.usServerPortForClient + " with " + cServer.DeviceCount + " devices and " + cServer.CameraCount + " cameras");

            string sLine2;
            while ((sLine2 = Console.ReadLine()) != null && sLine2.Trim() != "quit")
            {
                string sHex = new string(sLine2.Where(Uri.IsHexDigit).ToArray());
                if (sHex.Length >= 4 && sHex.Length % 2 == 0)
                {
                    byte[] byPacket = Enumerable.Range(0, sHex.Length / 2).Select(i => Convert.ToByte(sHex.Substring(i * 2, 2), 16)).ToArray();
                    cServer.Inject(byPacket);
                    Console.WriteLine("injected " + BitConverter.ToString(byPacket));
                }
            }
            if (sLine2 == null)
            {
                // Without an input to read, it serves until it is killed.
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
            cServer.Stop();
            return 0;
        }
    }
}
