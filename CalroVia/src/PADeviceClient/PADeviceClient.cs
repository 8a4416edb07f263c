using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CalroVia;

namespace PADeviceClient
{
    /// <summary>
    /// TCP client of the device server. Packets travel as CCalviTroPacket frames, each one led by
    /// its length in two bytes, low byte first, since the packet itself carries no length.
    /// Transmitter IDs below 1024 are the server's own messages: the requests below are sent with
    /// the ID of the reply they ask for (1021 device list, 1020 camera list, 1023 client ID), and
    /// a request made while no link exists is answered here with ID 1, no connection.
    /// </summary>
    public class PADeviceClient
    {
        #region " General Variable Declarations "

        public const ushort usNoConnection = 1;
        public const ushort usCameraList = 1020;
        public const ushort usDeviceList = 1021;
        public const ushort usClientID = 1023;

        private string sServerIP;
        private ushort usServerPort;
        private int nReconnectingTimeout;
        private bool bResolveConnectionMigraine;

        private volatile TcpClient cTcpClient;
        private volatile bool bRunning;
        private Thread thConnection;
        private readonly object oSendLock = new object();
        private readonly AutoResetEvent _exitThreadEvent = new AutoResetEvent(false);

        #endregion

        #region " Properties "

        public string ServerIP { set { sServerIP = value; } }
        public ushort ServerPort { set { usServerPort = value; } }

        /// <summary>
        /// Milliseconds between two connection attempts.
        /// </summary>
        public int ReconnectingTimeout { set { nReconnectingTimeout = value; } }

        /// <summary>
        /// When set, a link that fails or drops is made again after ReconnectingTimeout; otherwise
        /// Running makes one attempt.
        /// </summary>
        public bool ResolveConnectionMigraine { set { bResolveConnectionMigraine = value; } }

        /// <summary>
        /// True connects and keeps the link; false closes it.
        /// </summary>
        public bool Running
        {
            set
            {
                if (value && !bRunning)
                {
                    bRunning = true;
                    _exitThreadEvent.Reset();
                    thConnection = new Thread(new ThreadStart(KeepConnection));
                    thConnection.IsBackground = true;
                    thConnection.Start();
                }
                else if (!value && bRunning)
                {
                    bRunning = false;
                    _exitThreadEvent.Set();
                    CloseLink();
                    if (Thread.CurrentThread != thConnection)
                    {
                        thConnection.Join();
                    }
                }
            }
        }

        public event PacketTransceiverEventDelegate PacketReceivedEvent;

        #endregion

        public PADeviceClient()
        {
            sServerIP = "127.0.0.1";
            usServerPort = 10000;
            nReconnectingTimeout = 5000;
            bResolveConnectionMigraine = true;
            PacketReceivedEvent += new PacketTransceiverEventDelegate(PADeviceClient_PacketReceivedEvent);
        }

        private void PADeviceClient_PacketReceivedEvent(CCalviTroPacket cCalviTroPacket)
        {
        }

        #region " Requests "

        public void GetDeviceIDList()
        {
            SendRequest(usDeviceList);
        }

        public void GetCameraIDList()
        {
            SendRequest(usCameraList);
        }

        public void GetClientID()
        {
            SendRequest(usClientID);
        }

        private void SendRequest(ushort usRequest)
        {
            CCalviTroPacket cCalviTroPacket = new CCalviTroPacket();
            cCalviTroPacket.usTransmitterID = usRequest;
            if (cCalviTroPacket.CompositePacket())
            {
                SendCommand(cCalviTroPacket);
            }
        }

        /// <summary>
        /// Sends a packet whose byPacket the caller has composed.
        /// </summary>
        public void SendCommand(CCalviTroPacket cCalviTroPacket)
        {
            byte[] byPacket = cCalviTroPacket.byPacket.ReadAllToByte();
            byte[] byFrame = new byte[byPacket.Length + 2];
            byFrame[0] = (byte)(byPacket.Length % 0x100);
            byFrame[1] = (byte)(byPacket.Length / 0x100);
            byPacket.CopyTo(byFrame, 2);

            try
            {
                lock (oSendLock)
                {
                    cTcpClient.GetStream().Write(byFrame, 0, byFrame.Length);
                }
            }
            catch
            {
                // No link, or it broke while sending: the caller is told there is no connection.
                CloseLink();
                RaiseNoConnection();
            }
        }

        #endregion

        #region " Link "

        private void KeepConnection()
        {
            do
            {
                try
                {
                    TcpClient cNewClient = new TcpClient(AddressFamily.InterNetwork);
                    cNewClient.NoDelay = true;
                    cNewClient.Connect(ParseAddress(sServerIP), usServerPort);
                    cTcpClient = cNewClient;
                    ReadPackets(cNewClient.GetStream());
                }
                catch
                {
                }
                CloseLink();
                if (bRunning)
                {
                    RaiseNoConnection();
                }
            }
            while (bRunning && bResolveConnectionMigraine && !_exitThreadEvent.WaitOne(nReconnectingTimeout));
            bRunning = false;
        }

        /// <summary>
        /// Reads frames until the server closes the link; a frame split over several reads is put
        /// together before its packet is raised.
        /// </summary>
        private void ReadPackets(NetworkStream cStream)
        {
            byte[] byLength = new byte[2];
            while (ReadFull(cStream, byLength))
            {
                byte[] byPacket = new byte[byLength[1] * 0x100 + byLength[0]];
                if (!ReadFull(cStream, byPacket))
                {
                    return;
                }
                CCalviTroPacket cCalviTroPacket = new CCalviTroPacket();
                cCalviTroPacket.byPacket = new CARRAYLIST(byPacket);
                if (cCalviTroPacket.ExtractPacket())
                {
                    PacketReceivedEvent(cCalviTroPacket);
                }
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

        /// <summary>
        /// Each part of the address is read as a decimal number, so the settings' zero padded
        /// "127.000.000.001" is 127.0.0.1.
        /// </summary>
        private static IPAddress ParseAddress(string sIP)
        {
            string[] sArray = sIP.Split('.');
            return IPAddress.Parse(byte.Parse(sArray[0]) + "." + byte.Parse(sArray[1]) + "." + byte.Parse(sArray[2]) + "." + byte.Parse(sArray[3]));
        }

        private void CloseLink()
        {
            TcpClient cOldClient = cTcpClient;
            cTcpClient = null;
            if (cOldClient != null)
            {
                cOldClient.Close();
            }
        }

        private void RaiseNoConnection()
        {
            CCalviTroPacket cCalviTroPacket = new CCalviTroPacket();
            cCalviTroPacket.usTransmitterID = usNoConnection;
            PacketReceivedEvent(cCalviTroPacket);
        }

        #endregion
    }
}
