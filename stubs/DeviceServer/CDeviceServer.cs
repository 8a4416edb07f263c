// Stand-in for the device server: the server that commands the devices and that the data center
// and the client reach through PADeviceClient. It speaks that client's protocol (length-led
// CCalviTroPacket frames), answers the device list, camera list and client ID requests from a
// list file, passes packets that a run injects to its clients as if they came from a device, and
// reports every packet a client sends to a device. It commands no device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CalroVia;
using SoltaBex;

namespace DeviceServer
{
    public class CDeviceServer
    {
        private class CClient
        {
            public ushort usClientID;
            public TcpClient cTcpClient;
        }

        private readonly List<byte> aDeviceList = new List<byte>();
        private readonly List<byte> aCameraList = new List<byte>();
        private readonly List<CClient> aClients = new List<CClient>();
        private TcpListener cListener;
        private ushort usNextClientID = 100;

        /// <summary>Every line the stand-in reports: clients, and packets sent to devices.</summary>
        public event Action<string> Report = delegate { };

        /// <summary>Every packet a client sends to a device.</summary>
        public event Action<CCalviTroPacket> PacketToDevice = delegate { };

        public int DeviceCount { get; private set; }
        public int CameraCount { get; private set; }

        public void ReadList(string sFileName)
        {
            foreach (string sLine in File.ReadAllLines(sFileName))
            {
                string[] sFields = sLine.Split('|');
                if (sFields[0].Trim() == "device" && sFields.Length >= 5)
                {
                    AddWord(aDeviceList, ushort.Parse(sFields[1]));
                    AddWord(aDeviceList, (ushort)(DeviceType)Enum.Parse(typeof(DeviceType), sFields[2].Trim()));
                    aDeviceList.Add((byte)(CommunicationProtocol)Enum.Parse(typeof(CommunicationProtocol), sFields[3].Trim()));
                    AddText(aDeviceList, sFields[4], false);
                    DeviceCount++;
                }
                else if (sFields[0].Trim() == "camera" && sFields.Length >= 4)
                {
                    AddWord(aCameraList, ushort.Parse(sFields[1]));
                    AddText(aCameraList, sFields[2], false);
                    AddText(aCameraList, sFields.Length > 4 ? sFields[4] : "", false);
                    AddText(aCameraList, sFields.Length > 5 ? sFields[5] : "", false);
                    AddText(aCameraList, sFields.Length > 6 ? sFields[6] : "", false);
                    aCameraList.Add(0);
                    aCameraList.Add(0);
                    AddText(aCameraList, "", false);
                    AddText(aCameraList, "", true);
                    AddText(aCameraList, sFields[3], true);
                    CameraCount++;
                }
            }
        }

        private static void AddWord(List<byte> aList, ushort usValue)
        {
            aList.Add((byte)(usValue % 0x100));
            aList.Add((byte)(usValue / 0x100));
        }

        /// <summary>A text is its length in characters (one byte, or two), then UTF-16 code units, low byte first.</summary>
        private static void AddText(List<byte> aList, string sText, bool bWordLength)
        {
            if (bWordLength)
            {
                AddWord(aList, (ushort)sText.Length);
            }
            else
            {
                aList.Add((byte)sText.Length);
            }
            aList.AddRange(Encoding.Unicode.GetBytes(sText));
        }

        public void Start(ushort usPort)
        {
            cListener = new TcpListener(IPAddress.Loopback, usPort);
            cListener.Start();
            new Thread(AcceptClients) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            cListener.Stop();
            lock (aClients)
            {
                foreach (CClient cClient in aClients)
                {
                    cClient.cTcpClient.Close();
                }
                aClients.Clear();
            }
        }

        /// <summary>Passes a packet, as a device would send it, to every client.</summary>
        public void Inject(byte[] byPacket)
        {
            lock (aClients)
            {
                foreach (CClient cClient in aClients)
                {
                    Send(cClient, byPacket);
                }
            }
        }

        private void AcceptClients()
        {
            try
            {
                while (true)
                {
                    CClient cClient = new CClient();
                    cClient.cTcpClient = cListener.AcceptTcpClient();
                    lock (aClients)
                    {
                        cClient.usClientID = usNextClientID++;
                        aClients.Add(cClient);
                    }
                    Report("client " + cClient.usClientID + " connected");
                    new Thread(() => ServeClient(cClient)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (InvalidOperationException)
            {
                // Stopped.
            }
        }

        private void ServeClient(CClient cClient)
        {
            try
            {
                NetworkStream cStream = cClient.cTcpClient.GetStream();
                byte[] byLength = new byte[2];
                while (ReadFull(cStream, byLength))
                {
                    byte[] byPacket = new byte[byLength[1] * 0x100 + byLength[0]];
                    if (!ReadFull(cStream, byPacket))
                    {
                        break;
                    }
                    Receive(cClient, byPacket);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            lock (aClients)
            {
                aClients.Remove(cClient);
            }
            cClient.cTcpClient.Close();
            Report("client " + cClient.usClientID + " disconnected");
        }

        private void Receive(CClient cClient, byte[] byPacket)
        {
            CCalviTroPacket cPacket = new CCalviTroPacket();
            cPacket.byPacket = new CARRAYLIST(byPacket);
            if (!cPacket.ExtractPacket())
            {
                Report("client " + cClient.usClientID + " sent a packet that does not extract: " + BitConverter.ToString(byPacket));
                return;
            }
            switch (cPacket.usTransmitterID)
            {
                case 1021:
                    Reply(cClient, 1021, aDeviceList.ToArray());
                    break;
                case 1020:
                    Reply(cClient, 1020, aCameraList.ToArray());
                    break;
                case 1023:
                    Reply(cClient, 1023, new byte[] { (byte)(cClient.usClientID % 0x100), (byte)(cClient.usClientID / 0x100) });
                    break;
                default:
                    Report("packet to device " + cPacket.usReceiverID + " from client " + cClient.usClientID + ": " + BitConverter.ToString(byPacket));
                    PacketToDevice(cPacket);
                    break;
            }
        }

        private void Reply(CClient cClient, ushort usTransmitterID, byte[] byData)
        {
            CCalviTroPacket cPacket = new CCalviTroPacket();
            cPacket.usTransmitterID = usTransmitterID;
            cPacket.byData = byData.Length > 0 ? byData : null;
            cPacket.CompositePacket();
            Send(cClient, cPacket.byPacket.ReadAllToByte());
        }

        private static void Send(CClient cClient, byte[] byPacket)
        {
            byte[] byFrame = new byte[byPacket.Length + 2];
            byFrame[0] = (byte)(byPacket.Length % 0x100);
            byFrame[1] = (byte)(byPacket.Length / 0x100);
            byPacket.CopyTo(byFrame, 2);
            try
            {
                lock (cClient)
                {
                    cClient.cTcpClient.GetStream().Write(byFrame, 0, byFrame.Length);
                }
            }
            catch (IOException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        private static bool ReadFull(Stream cStream, byte[] byBuffer)
        {
            int nRead = 0;
            while (nRead < byBuffer.Length)
            {
                int n = cStream.Read(byBuffer, nRead, byBuffer.Length - nRead);
                if (n <= 0)
                {
                    return false;
                }
                nRead += n;
            }
            return true;
        }
    }
}
