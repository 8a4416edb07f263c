/*
 * Runs PADeviceClient against a CDeviceServer on a loopback port. The constructor builds both
 * afresh for each test: it writes a device and camera list, starts the server and points the
 * client at it. Received packets collect in aReceived under a lock, since the event fires off the
 * test thread. Tests wait on transmitter IDs there through WaitForPacket and WaitConnected, and
 * one test replaces the server with a raw TcpListener to control how bytes are split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CalroVia;
using DeviceServer;
using Xunit;

namespace Tests.DeviceClient
{
    /// <summary>PADeviceClient against the device server stand-in, on 127.0.0.1.</summary>
    public class PADeviceClientTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own port, server and
        /// client.
        /// </summary>
        private readonly ushort usPort = TestSupport.FreePort();
        private readonly CDeviceServer cServer = new CDeviceServer();
        private readonly PADeviceClient.PADeviceClient cClient = new PADeviceClient.PADeviceClient();
        private readonly List<CCalviTroPacket> aReceived = new List<CCalviTroPacket>();

        public PADeviceClientTests()
        {
            string sList = System.IO.Path.Combine(TestSupport.TempFolder(), "list.txt");
            // Three pipe-separated entries, two devices and a camera; 1100 is the receiver the
            // first test sends to and the transmitter the injected packet carries.
            System.IO.File.WriteAllLines(sList, new[] { "device|1100|InOutControl|TCP|Gate 1", "device|1400|Jeton|TransparentTypeA|Box", "camera|7|Camera 7|http://127.0.0.1:1/snap.jpg|dom|user|secret" });
            cServer.ReadList(sList);
            cServer.Start(usPort);
            cClient.ServerIP = "127.000.000.001";
            cClient.ServerPort = usPort;
            cClient.ReconnectingTimeout = 200;
            cClient.ResolveConnectionMigraine = true;
            cClient.PacketReceivedEvent += cPacket => { lock (aReceived) aReceived.Add(cPacket); };
        }

        public void Dispose()
        {
            cClient.Running = false;
            cServer.Stop();
        }

        private CCalviTroPacket WaitForPacket(ushort usTransmitterID)
        {
            CCalviTroPacket cFound = null;
            // Returns the first match, or null if none arrives within WaitFor's ten seconds; an
            // older packet with the same ID hides newer ones, which is why the restart test clears
            // the list first.
            TestSupport.WaitFor(() => { lock (aReceived) cFound = aReceived.FirstOrDefault(c => c.usTransmitterID == usTransmitterID); return cFound != null; });
            return cFound;
        }

        private void WaitConnected()
        {
            Assert.True(TestSupport.WaitFor(() =>
            {
                // The request is repeated every round, so one sent before the link is up does not
                // leave the wait stuck; WaitFor also runs this once more after it succeeds.
                cClient.GetClientID();
                Thread.Sleep(100);
                lock (aReceived) return aReceived.Any(c => c.usTransmitterID == 1023);
            }));
        }

        [Fact]
        public void The_client_gets_both_lists_and_its_id_and_its_packets_reach_the_server()
        {
            List<CCalviTroPacket> aToDevice = new List<CCalviTroPacket>();
            cServer.PacketToDevice += cPacket => { lock (aToDevice) aToDevice.Add(cPacket); };
            cClient.Running = true;
            WaitConnected();

            cClient.GetDeviceIDList();
            cClient.GetCameraIDList();
            Assert.NotEmpty(WaitForPacket(1021).byData);
            Assert.NotEmpty(WaitForPacket(1020).byData);
            Assert.NotEmpty(WaitForPacket(1023).byData);

            CCalviTroPacket cReply = new CCalviTroPacket();
            // A packet addressed to device 1100 with a 1500-byte payload whose bytes run from 0 to
            // 255 and wrap, so a large frame must pass through intact.
            cReply.usTransmitterID = 0xFFFF;
            cReply.usReceiverID = 1100;
            cReply.enCommandID = CCalviTroPacket.CalviTroCommand.UPLOAD_INOUT_CONTROL_DATA;
            cReply.enResponseID = CCalviTroPacket.CalviTroResponse.NAK;
            cReply.byData = Enumerable.Range(0, 1500).Select(i => (byte)i).ToArray();
            Assert.True(cReply.CompositePacket());
            cClient.SendCommand(cReply);
            Assert.True(TestSupport.WaitFor(() => { lock (aToDevice) return aToDevice.Count == 1; }));
            // The server must hand the device exactly the bytes that CompositePacket built,
            // compared as whole byte arrays.
            Assert.Equal(cReply.byPacket.ReadAllToByte(), aToDevice[0].byPacket.ReadAllToByte());
        }

        [Fact]
        public void An_injected_device_packet_arrives_and_the_client_connects_again_after_a_server_restart()
        {
            cClient.Running = true;
            WaitConnected();
            // The test checks only what the client parses from these bytes: transmitter 1100, the
            // command and the two data bytes.
            cServer.Inject(new byte[] { 0x4C, 0x04, 0xFF, 0xFF, 0, 0x64, 0, 0x10, 0x12, 0x34 });
            CCalviTroPacket cPacket = WaitForPacket(1100);
            Assert.Equal(CCalviTroPacket.CalviTroCommand.UPLOAD_INOUT_CONTROL_DATA, cPacket.enCommandID);
            Assert.Equal(new byte[] { 0x12, 0x34 }, cPacket.byData);

            cServer.Stop();
            Assert.NotNull(WaitForPacket(1));
            // Cleared so that the old 1023 packet cannot satisfy the reconnect check.
            lock (aReceived) aReceived.Clear();
            cServer.Start(usPort);
            WaitConnected();
        }

        [Fact]
        public void Without_a_server_a_request_is_answered_with_no_connection()
        {
            cServer.Stop();
            cClient.ResolveConnectionMigraine = false;
            cClient.Running = true;
            cClient.GetDeviceIDList();
            Assert.NotNull(WaitForPacket(1));
            // Checked right after the transmitter-1 packet, so this excludes only a list answer
            // that arrived before it.
            lock (aReceived) Assert.Null(aReceived.FirstOrDefault(c => c.usTransmitterID == 1021));
        }

        [Fact]
        public void A_packet_split_across_reads_arrives_whole()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            cClient.ServerPort = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            cClient.Running = true;
            using (TcpClient peer = listener.AcceptTcpClient())
            {
                byte[] byFrame = { 6, 0, 0xFF, 0x03, 9, 8, 7, 6 };
                // Written in pieces of 1, 4 and 3 bytes with pauses between them, so the client
                // meets partial frames and must join them before it raises the packet.
                peer.GetStream().Write(byFrame, 0, 1);
                Thread.Sleep(150);
                peer.GetStream().Write(byFrame, 1, 4);
                Thread.Sleep(150);
                peer.GetStream().Write(byFrame, 5, 3);
                Assert.Equal(new byte[] { 9, 8, 7, 6 }, WaitForPacket(1023).byData);
            }
            listener.Stop();
        }
    }
}
