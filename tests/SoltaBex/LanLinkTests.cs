/*
 * Drives CDeviceConnection, and in one test the SoltaBex control, over TCP on loopback. A pair of
 * Link objects serves as server and client, or a single Link faces a raw TcpListener or TcpClient
 * peer. Each Link records the states and data its connection reports, and owns one
 * CSendReceivedData that names the endpoint for open, send and close. A listening link's
 * OpenConnection blocks until a client arrives, so tests open it on its own thread, connect the
 * client, then join. Assertions check exact state sequences, connection counts and data round
 * trips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SoltaBex;
using Xunit;

namespace Tests.SoltaBexLinks
{
    /// <summary>LAN links through CDeviceConnection, a server and a client on 127.0.0.1.</summary>
    public class LanLinkTests
    {
        /// <summary>
        /// One connection with its event records and the endpoint description that is passed to
        /// every call on it.
        /// </summary>
        class Link
        {
            public readonly CDeviceConnection cConnection = new CDeviceConnection();
            public readonly List<CommunicationCurrentState> aStates = new List<CommunicationCurrentState>();
            public readonly List<CSendReceivedData> aReceived = new List<CSendReceivedData>();
            public readonly CSendReceivedData cEndPoint = new CSendReceivedData();

            public Link(ushort usPort, bool bConnectAsClient)
            {
                // Handlers run on the connection's threads, so the lists are locked here and
                // wherever tests read them while the link may still report.
                cConnection.ChannelStateChanged += cData => { lock (aStates) aStates.Add(cData.enCurrentState); };
                cConnection.DataReceivedEvent += cData => { lock (aReceived) aReceived.Add(cData); };
                cConnection.ExceptionOccurred += cData => { };
                cConnection.SetServerProperty(false, "127.0.0.1");
                cEndPoint.enConnectionType = ConnectionType.LAN;
                cEndPoint.usPortNumber = usPort;
                cEndPoint.sIP = "127.0.0.1";
                // True makes this end connect out to the port; false makes it listen there.
                cEndPoint.bConnectAsClient = bConnectAsClient;
            }

            public void Send(string sText)
            {
                // The shared endpoint carries the data, so each send overwrites the previous
                // payload.
                cEndPoint.byData = System.Text.Encoding.ASCII.GetBytes(sText);
                cConnection.SendData(cEndPoint);
            }

            public string ReceivedText()
            {
                // Joins every chunk in arrival order, since TCP may deliver one send as several
                // reads or several sends as one.
                lock (aReceived) return string.Concat(aReceived.Select(c => System.Text.Encoding.ASCII.GetString(c.byData)));
            }
        }

        [Fact]
        public void A_server_and_a_client_connect_carry_data_both_ways_and_close()
        {
            ushort usPort = TestSupport.FreePort();
            Link server = new Link(usPort, false);
            Link client = new Link(usPort, true);

            // Runs on its own thread because a listening link's open returns only once a client
            // has connected.
            Thread serverOpen = new Thread(() => server.cConnection.OpenConnection(server.cEndPoint));
            serverOpen.Start();
            Thread.Sleep(300);
            client.cConnection.OpenConnection(client.cEndPoint);
            serverOpen.Join();

            // Exactly two states on each side, with no repeated Connecting or Connected.
            Assert.Equal(new[] { CommunicationCurrentState.Connecting, CommunicationCurrentState.Connected }, client.aStates.ToArray());
            Assert.Equal(new[] { CommunicationCurrentState.Connecting, CommunicationCurrentState.Connected }, server.aStates.ToArray());
            Assert.Equal(1, client.cConnection.TotalConnection(ConnectionType.LAN));
            Assert.Equal(0, client.cConnection.TotalConnection(ConnectionType.COM));
            Assert.Equal(0, client.cConnection.TotalConnection(ConnectionType.MODEM));
            Assert.Equal(1, server.cConnection.TotalConnection());

            client.Send("from client");
            server.Send("from server");
            // Polls until both texts are whole, because data may arrive in pieces on the event
            // threads.
            Assert.True(TestSupport.WaitFor(() => server.ReceivedText() == "from client" && client.ReceivedText() == "from server"));
            // Both ends report the data under the link's own port number.
            Assert.Equal(usPort, server.aReceived[0].usPortNumber);
            Assert.Equal(usPort, client.aReceived[0].usPortNumber);
            Assert.Equal("127.0.0.1", server.aReceived[0].sIP);

            client.cConnection.CloseConnection(client.cEndPoint);
            Assert.True(CommunicationCurrentState.Disconnected == client.aStates.Last(), string.Join(",", client.aStates));
            Assert.Equal(CommunicationCurrentState.Disconnected, client.cConnection.GetPortState(ConnectionType.LAN, usPort, "127.0.0.1"));
            Assert.Equal(0, client.cConnection.TotalConnection());
            server.cConnection.CloseConnection(server.cEndPoint);
            // Polled rather than checked once, so the server's count may reach zero after the call
            // returns.
            Assert.True(TestSupport.WaitFor(() => server.cConnection.TotalConnection() == 0));
        }

        [Fact]
        public void A_link_whose_peer_leaves_as_it_closes_reports_one_disconnect_and_returns_with_the_link_down()
        {
            // The peer's leaving starts the receive callback's disconnect at the moment of this
            // side's own; the two meet in only some runs.
            for (int nRun = 0; nRun < 20; nRun++)
            {
                ushort usPort = TestSupport.FreePort();
                TcpListener cPeer = new TcpListener(IPAddress.Loopback, usPort);
                cPeer.Start();
                Link client = new Link(usPort, true);
                client.cConnection.OpenConnection(client.cEndPoint);
                // The peer accepts and closes at once, so its leaving can reach the client just as
                // the client closes on its own.
                cPeer.AcceptTcpClient().Close();
                cPeer.Stop();
                client.cConnection.CloseConnection(client.cEndPoint);
                lock (client.aStates)
                {
                    // Exactly one Disconnecting and one Disconnected, whichever side's disconnect
                    // ran first.
                    Assert.Equal("Connecting,Connected,Disconnecting,Disconnected", string.Join(",", client.aStates));
                }
                Assert.Equal(0, client.cConnection.TotalConnection());
            }
        }

        /// <summary>
        /// Opens a listening Link and connects a bare TcpClient to it. Optionally sends the given
        /// number of bytes from the server, then closes the peer and returns the server link
        /// without waiting.
        /// </summary>
        private static Link ServerLeftByItsPeer(int nBytesSentFirst)
        {
            ushort usPort = TestSupport.FreePort();
            Link server = new Link(usPort, false);
            Thread serverOpen = new Thread(() => server.cConnection.OpenConnection(server.cEndPoint));
            serverOpen.Start();
            Thread.Sleep(300);
            // This constructor connects at once, which lets the server's blocked open return for
            // the join below.
            TcpClient peer = new TcpClient("127.0.0.1", usPort);
            serverOpen.Join();
            if (nBytesSentFirst > 0)
            {
                // ASCII gives one byte per character; with 8 << 20 that is 8,388,608 bytes, which
                // the peer never reads before it closes.
                server.Send(new string('x', nBytesSentFirst));
            }
            peer.Close();
            return server;
        }

        [Fact]
        public void A_link_whose_peer_left_is_reported_disconnected_and_a_send_under_way_does_no_harm()
        {
            Link server = ServerLeftByItsPeer(0);
            Assert.True(TestSupport.WaitFor(() => server.cConnection.GetPortState(ConnectionType.LAN, server.cEndPoint.usPortNumber, "127.0.0.1") == CommunicationCurrentState.Disconnected));
            Assert.Equal(0, server.cConnection.TotalConnection());

            // The peer leaves with a send to it still under way, which then fails on the thread
            // pool; an exception there would end the whole process.
            server = ServerLeftByItsPeer(8 << 20);
            // The test passes if the process survives and the link count falls to zero.
            Assert.True(TestSupport.WaitFor(() => server.cConnection.TotalConnection() == 0));
        }

        [Fact]
        public void A_host_of_the_control_that_handles_only_some_of_its_events_is_served()
        {
            ushort usPort = TestSupport.FreePort();
            TcpListener cPeer = new TcpListener(IPAddress.Loopback, usPort);
            cPeer.Start();
            // A host of data alone: the link's state changes find no handler.
            global::SoltaBex.SoltaBex cDataOnly = new global::SoltaBex.SoltaBex();
            List<byte> aData = new List<byte>();
            // Only data is handled; the control must still run without state handlers.
            cDataOnly.DataReceivedEvent += cData => { lock (aData) aData.AddRange(cData.byData); };
            // Connects out to cPeer, which stays listening for the second host below.
            cDataOnly.OpenConnection(ConnectionType.LAN, usPort, "127.0.0.1", true);
            using (TcpClient cLink = cPeer.AcceptTcpClient())
            {
                cLink.GetStream().Write(new byte[] { 1, 2, 3 }, 0, 3);
                Assert.True(TestSupport.WaitFor(() => { lock (aData) return aData.Count == 3; }));
                // Bytes sent with a delay between them arrive whole and in order.
                byte[] bySent = Enumerable.Range(0, 200).Select(i => (byte)i).ToArray();
                // A delay of 1 on this port; the loop below checks that all 200 bytes still arrive
                // in order.
                cDataOnly.SetPortDelay(ConnectionType.LAN, usPort, "127.0.0.1", 1);
                cDataOnly.SendData(ConnectionType.LAN, usPort, "127.0.0.1", bySent);
                byte[] byRead = new byte[bySent.Length];
                // Makes a read fail with an exception after 5000 ms instead of hanging if bytes go
                // missing.
                cLink.ReceiveTimeout = 5000;
                for (int nRead = 0; nRead < byRead.Length; )
                {
                    // Read may return fewer bytes than asked, so the loop advances the offset
                    // until the buffer is full.
                    nRead += cLink.GetStream().Read(byRead, nRead, byRead.Length - nRead);
                }
                Assert.Equal(bySent, byRead);
            }
            cDataOnly.CloseConnection(ConnectionType.LAN, usPort, "127.0.0.1", true);

            // A host of states alone: data finds no handler, and the link still sees its peer leave.
            global::SoltaBex.SoltaBex cStatesOnly = new global::SoltaBex.SoltaBex();
            List<CommunicationCurrentState> aStates = new List<CommunicationCurrentState>();
            cStatesOnly.ChannelStateChanged += cData => { lock (aStates) aStates.Add(cData.enCurrentState); };
            cStatesOnly.OpenConnection(ConnectionType.LAN, usPort, "127.0.0.1", true);
            using (TcpClient cLink = cPeer.AcceptTcpClient())
            {
                // A byte arrives with no data handler, then leaving the using block closes the
                // peer.
                cLink.GetStream().Write(new byte[] { 1 }, 0, 1);
                Thread.Sleep(300);
            }
            Assert.True(TestSupport.WaitFor(() => { lock (aStates) return aStates.Last() == CommunicationCurrentState.Disconnected; }));
            cPeer.Stop();
        }

        [Fact]
        public void A_client_with_no_server_fails_and_one_with_a_bad_address_times_out()
        {
            ushort usPort = TestSupport.FreePort();
            Link client = new Link(usPort, true);
            // No listener holds the freed port, so the open ends in Failed and leaves no
            // connection counted.
            client.cConnection.OpenConnection(client.cEndPoint);
            Assert.Equal(CommunicationCurrentState.Failed, client.cConnection.GetPortState(ConnectionType.LAN, usPort, "127.0.0.1"));
            Assert.Equal(0, client.cConnection.TotalConnection());

            Link badAddress = new Link(usPort, true);
            badAddress.cEndPoint.sIP = "127.0.1";
            // The timeout is keyed by the same type, port and address string as the endpoint.
            badAddress.cConnection.SetConnectionTimeout(ConnectionType.LAN, usPort, "127.0.1", 300);
            badAddress.cConnection.OpenConnection(badAddress.cEndPoint);
            Assert.Equal(new[] { CommunicationCurrentState.Connecting, CommunicationCurrentState.Timeout }, badAddress.aStates.ToArray());
        }
    }
}
