/*
 * Keeps a list of TCP client links, one entry per remote port, and runs each connect, send or
 * disconnect request on a new thread through a short-lived job object. Each job is given the
 * entry's shared sync events, socket and state. It does its socket work and reports back through
 * four events. The outer handlers use these to store the socket, update the entry's state, remove
 * the entry and raise ChannelStateChanged. Once a connect succeeds, ReadCallback keeps a receive
 * pending on the socket and raises DataReceivedEvent for each chunk read, until a zero-byte read
 * or an error ends the link.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

using CalroVia;

namespace RaldeRio
{
    //============================================
    public class CRequestConnection
    {
        //============================================
        private class CLanProperty
        {
            /// <summary>
            /// Local port of the connection, copied from each state change a job reports; it stays
            /// zero until a connect has read it from the socket.
            /// </summary>
            public ushort usServerPortNumber;
            /// <summary>
            /// Remote port, and the only key every lookup in this class compares; the IP is never
            /// compared, so two addresses on the same port share one entry.
            /// </summary>
            public ushort usClientPortNumber;
            public string sClientIP;
            /// <summary>
            /// Last state a job reported for this entry; it is handed to the next job, whose
            /// Connect and Disconnect use it to ignore a repeated request.
            /// </summary>
            public CommunicationCurrentState enCurrentState;
            //
            public CSyncEvents syncEvents;
            /// <summary>
            /// Set only by ConnectingCompletedEvent, and closed and cleared when the entry is
            /// removed after an error or a disconnect; null while no connect has completed.
            /// </summary>
            public Socket cSocket;
            //
            public CLanProperty()
            {
                usServerPortNumber = 0;
                usClientPortNumber = 0;
                sClientIP = "";
                enCurrentState = CommunicationCurrentState.Unspecified;
                //
                syncEvents = null;
                cSocket = null;
            }
        }
        //============================================
        private volatile CARRAYLIST lanProperty;
        //
        public CRequestConnection()
        {
            lanProperty = new CARRAYLIST();
            //
            ChannelStateChanged += new NetworkConnectionChannelStateChangedEventDelegate(CNetworkConnection_ChannelStateChanged);
            DataReceivedEvent += new NetworkConnectionDataReceivedEventDelegate(CNetworkConnection_DataReceivedEvent);
        }
        //
        public void NetworkConnectionRequest(ushort usPortNumber, string sIP)
        {
            // Connect only queues a worker thread and returns; completion arrives later through
            // ChannelStateChanged. This runs on the monitoring thread, so it pumps no messages.
            Connect(usPortNumber, sIP);
        }
        private void CNetworkConnection_DataReceivedEvent(ushort usPortNumber, string sIP, byte[] byData)
        {
        }
        private void CNetworkConnection_ChannelStateChanged(ushort usPortNumber, string sIP, CommunicationCurrentState enNewState)
        {
        }
        //============================================
        public event NetworkConnectionDataReceivedEventDelegate DataReceivedEvent;
        public event NetworkConnectionChannelStateChangedEventDelegate ChannelStateChanged;
        //
        public void SendData(ushort usPortNumber, string sIP, byte[] byData)
        {
            // Any exception while setting up the job is swallowed, and a port with no entry does
            // nothing, so neither case reports anything back.
            try
            {
                bool bFound = false;
                CLanProperty cLanPropertyValue = new CLanProperty();
                for (int i = 0; i < lanProperty.Count; i++)
                {
                    CLanProperty cLanProperty = (CLanProperty)lanProperty[i];
                    if (cLanProperty.usClientPortNumber == usPortNumber)
                    {
                        cLanPropertyValue = cLanProperty;
                        bFound = true;
                        break;
                    }
                }
                if (bFound)
                {
                    // The job gets the entry's current socket; if no connect has completed it is
                    // null, and Send then reports an error, which removes the entry.
                    LocalNetworkJobClass cNetworkJob = new LocalNetworkJobClass(
                        cLanPropertyValue.syncEvents, 
                        cLanPropertyValue.cSocket, 
                        cLanPropertyValue.enCurrentState);
                    //
                    cNetworkJob.usServerPortNumber = cLanPropertyValue.usServerPortNumber;
                    cNetworkJob.usClientPortNumber = cLanPropertyValue.usClientPortNumber;
                    cNetworkJob.sClientIP = cLanPropertyValue.sClientIP;
                    //
                    cNetworkJob.byData = byData;
                    //
                    cNetworkJob.CurrentStateChangedEvent += new NetworkConnectionChannelStateChangedExtendedEventDelegate(CurrentStateChangedEvent);
                    cNetworkJob.ConnectingCompletedEvent += new NetworkConnectionStatusEventDelegate(ConnectingCompletedEvent);
                    cNetworkJob.DisconnectingCompletedEvent += new NetworkConnectionStatusEventDelegate(DisconnectingCompletedEvent);
                    cNetworkJob.ErrorConditionEvent += new NetworkConnectionErrorEventDelegate(ErrorConditionEvent);
                    //
                    Thread cThread = new Thread(cNetworkJob.Send);
                    cThread.Start();
                }
                else
                {
                }
            }
            catch
            {
            }
        }
        //
        public void Connect(ushort usPortNumber, string sIP)
        {
            try
            {
                bool bFound = false;
                CLanProperty cLanPropertyValue = new CLanProperty();
                for (int i = 0; i < lanProperty.Count; i++)
                {
                    CLanProperty cLanProperty = (CLanProperty)lanProperty[i];
                    if (cLanProperty.usClientPortNumber == usPortNumber)
                    {
                        cLanPropertyValue = cLanProperty;
                        bFound = true;
                        break;
                    }
                }
                //
                if (bFound == false)
                {
                    // A first request for this port creates the entry with its own sync events; a
                    // repeat request reuses the existing entry and its stored IP, so sIP is not
                    // used then.
                    cLanPropertyValue.usClientPortNumber = usPortNumber;
                    cLanPropertyValue.sClientIP = sIP;
                    cLanPropertyValue.syncEvents = new CSyncEvents();
                    //
                    lanProperty.Add(cLanPropertyValue);
                }

                //
                LocalNetworkJobClass cNetworkJob = new LocalNetworkJobClass(
                    cLanPropertyValue.syncEvents, 
                    cLanPropertyValue.cSocket, 
                    cLanPropertyValue.enCurrentState);
                //
                cNetworkJob.usServerPortNumber = cLanPropertyValue.usServerPortNumber;
                // For an entry that already holds a socket, the job's Connect leaves a Connected
                // link alone and tears any other one down; an entry still in the Connecting state
                // is ignored.
                cNetworkJob.usClientPortNumber = cLanPropertyValue.usClientPortNumber;
                cNetworkJob.sClientIP = cLanPropertyValue.sClientIP;
                //
                cNetworkJob.CurrentStateChangedEvent += new NetworkConnectionChannelStateChangedExtendedEventDelegate(CurrentStateChangedEvent);
                cNetworkJob.ConnectingCompletedEvent += new NetworkConnectionStatusEventDelegate(ConnectingCompletedEvent);
                cNetworkJob.DisconnectingCompletedEvent += new NetworkConnectionStatusEventDelegate(DisconnectingCompletedEvent);
                cNetworkJob.ErrorConditionEvent += new NetworkConnectionErrorEventDelegate(ErrorConditionEvent);
                //
                Thread cThread = new Thread(cNetworkJob.Connect);
                cThread.Start();
            }
            catch
            {
            }
        }
        //
        public void Disconnect(ushort usPortNumber, string sIP)
        {
            try
            {
                bool bFound = false;
                CLanProperty cLanPropertyValue = new CLanProperty();
                for (int i = 0; i < lanProperty.Count; i++)
                {
                    CLanProperty cLanProperty = (CLanProperty)lanProperty[i];
                    if (cLanProperty.usClientPortNumber == usPortNumber)
                    {
                        cLanPropertyValue = cLanProperty;
                        bFound = true;
                        break;
                    }
                }
                // Only a known port is acted on; the job shuts the socket down and waits for the
                // disconnect, or, when the entry has no socket, reports an error that removes the
                // entry.
                if (bFound)
                {
                    LocalNetworkJobClass cNetworkJob = new LocalNetworkJobClass(
                        cLanPropertyValue.syncEvents, 
                        cLanPropertyValue.cSocket, 
                        cLanPropertyValue.enCurrentState);
                    //
                    cNetworkJob.usServerPortNumber = cLanPropertyValue.usServerPortNumber;
                    cNetworkJob.usClientPortNumber = cLanPropertyValue.usClientPortNumber;
                    cNetworkJob.sClientIP = cLanPropertyValue.sClientIP;
                    //
                    cNetworkJob.CurrentStateChangedEvent += new NetworkConnectionChannelStateChangedExtendedEventDelegate(CurrentStateChangedEvent);
                    cNetworkJob.ConnectingCompletedEvent += new NetworkConnectionStatusEventDelegate(ConnectingCompletedEvent);
                    cNetworkJob.DisconnectingCompletedEvent += new NetworkConnectionStatusEventDelegate(DisconnectingCompletedEvent);
                    cNetworkJob.ErrorConditionEvent += new NetworkConnectionErrorEventDelegate(ErrorConditionEvent);
                    //
                    Thread cThread = new Thread(cNetworkJob.Disconnect);
                    cThread.Start();
                }
                else
                {
                }
            }
            catch
            {
            }
        }
        //
        private void ErrorConditionEvent(ushort usServerPortNumber, ushort usClientPortNumber, string sClientIP)
        {
            // Raised by a job on a failure or cancel, and by ReadCallback when a receive throws:
            // it closes the entry's socket, drops the entry and reports Disconnected even for a
            // port with no entry.
            bool bFound = false;
            CLanProperty cLanPropertyValue = new CLanProperty();
            for (int i = 0; i < lanProperty.Count; i++)
            {
                CLanProperty cLanProperty = (CLanProperty)lanProperty[i];
                if (cLanProperty.usClientPortNumber == usClientPortNumber)
                {
                    cLanPropertyValue = cLanProperty;
                    bFound = true;
                    break;
                }
            }
            if (bFound)
            {
                if (cLanPropertyValue.cSocket != null)
                {
                    cLanPropertyValue.cSocket.Close();
                    cLanPropertyValue.cSocket = null;
                }
                //
                lanProperty.Remove(cLanPropertyValue);
            }

            // Raised whether or not an entry was found, so a ReadCallback failure before the
            // endpoints were read reports port 0 and an empty IP.
            ChannelStateChanged(usClientPortNumber, sClientIP, CommunicationCurrentState.Disconnected);
        }
        //
        private void DisconnectingCompletedEvent(ushort usServerPortNumber, ushort usClientPortNumber, string sClientIP, CommunicationCurrentState enNewState, Socket cSocket)
        {
            // Called by a job when a disconnect finishes or fails, and when a connect fails; it
            // drops the entry but raises nothing itself, leaving the report to the job's next
            // state change.
            bool bFound = false;
            CLanProperty cLanPropertyValue = new CLanProperty();
            for (int i = 0; i < lanProperty.Count; i++)
            {
                CLanProperty cLanProperty = (CLanProperty)lanProperty[i];
                if (cLanProperty.usClientPortNumber == usClientPortNumber)
                {
                    cLanPropertyValue = cLanProperty;
                    bFound = true;
                    break;
                }
            }
            if (bFound)
            {
                if (cLanPropertyValue.cSocket != null)
                {
                    cLanPropertyValue.cSocket.Close();
                    cLanPropertyValue.cSocket = null;
                }
                //
                lanProperty.Remove(cLanPropertyValue);
            }
            // A failed connect hands over a socket that was never stored: it is closed here too.
            if (cSocket != null)
            {
                cSocket.Close();
            }
        }
        //
        private void ConnectingCompletedEvent(ushort usServerPortNumber, ushort usClientPortNumber, string sClientIP, CommunicationCurrentState enNewState, Socket cSocket)
        {
            // Runs on the connect callback thread before the job's wait is released, so the socket
            // is stored and a receive is pending before the Connected state is reported.
            bool bFound = false;
            CLanProperty cLanPropertyValue = new CLanProperty();
            for (int i = 0; i < lanProperty.Count; i++)
            {
                CLanProperty cLanProperty = (CLanProperty)lanProperty[i];
                if (cLanProperty.usClientPortNumber == usClientPortNumber)
                {
                    cLanPropertyValue = cLanProperty;
                    bFound = true;
                    break;
                }
            }
            if (bFound)
            {
                cLanPropertyValue.cSocket = cSocket;
                if(cLanPropertyValue.cSocket != null)
                {
                    StateObject so = new StateObject();
                    so.WorkSocket = cLanPropertyValue.cSocket;
                    // Reads up to 1024 bytes into the state object's buffer; ReadCallback posts
                    // the next receive with the same state object, so one receive at a time is
                    // pending on this socket.
                    cLanPropertyValue.cSocket.BeginReceive(so.byBuffer, 0, 1024, SocketFlags.None, new AsyncCallback(ReadCallback), so);
                }
            }
        }
        //
        private void CurrentStateChangedEvent(ushort usServerPortNumber, ushort usClientPortNumber, string sClientIP, CommunicationCurrentState enNewState)
        {
            // Records the job's local port and new state on the entry and passes the state on; a
            // port with no entry, such as one removed after a failed connect, goes out as
            // Disconnected instead.
            bool bFound = false;
            CLanProperty cLanPropertyValue = new CLanProperty();
            for (int i = 0; i < lanProperty.Count; i++)
            {
                CLanProperty cLanProperty = (CLanProperty)lanProperty[i];
                if (cLanProperty.usClientPortNumber == usClientPortNumber)
                {
                    cLanPropertyValue = cLanProperty;
                    bFound = true;
                    break;
                }
            }
            if (bFound)
            {
                cLanPropertyValue.usServerPortNumber = usServerPortNumber;
                cLanPropertyValue.enCurrentState = enNewState;
                //
                ChannelStateChanged(usClientPortNumber, sClientIP, enNewState);
                return;
            }

            // Example: a refused connect makes ConnectCallback remove the entry through
            // DisconnectingCompletedEvent, then the job reports Failed, which arrives here without
            // an entry and is raised as Disconnected.
            ChannelStateChanged(usClientPortNumber, sClientIP, CommunicationCurrentState.Disconnected);
        }
        //============================================
        public void ReadCallback(IAsyncResult _IAsyncResult)
        {
            // These start as zero and empty so the catch block can still report if the failure
            // comes before the endpoints are read.
            ushort eServerPortNumberValue = 0;
            ushort eClientPortNumberValue = 0;
            string sClientIPValue = "";
            Socket cWorkSocketValue = null;
            //
            try
            {
                StateObject cStateObject = (StateObject)_IAsyncResult.AsyncState;
                //
                cWorkSocketValue = cStateObject.WorkSocket;
                // A socket that is no longer connected ends the receive loop quietly: no
                // EndReceive is called and no further receive is posted.
                if (cWorkSocketValue.Connected)
                {
                    eServerPortNumberValue = (ushort)((IPEndPoint)cWorkSocketValue.LocalEndPoint).Port;
                    // The remote port is the entry key, because Connect dials usClientPortNumber,
                    // so the events and the Disconnect below find the same entry.
                    eClientPortNumberValue = (ushort)((IPEndPoint)cWorkSocketValue.RemoteEndPoint).Port;
                    sClientIPValue = ((IPEndPoint)cWorkSocketValue.RemoteEndPoint).Address.ToString().Trim();
                    //
                    int BytesRead = cWorkSocketValue.EndReceive(_IAsyncResult);
                    // DataReceivedEvent handlers run on this callback thread, and the next receive
                    // is posted only after they return.
                    if (BytesRead > 0)
                    {
                        // The bytes are copied out because byBuffer is reused by the next receive;
                        // for 300 bytes read, a 300-byte array is raised.
                        byte[] byResult = new byte[BytesRead];
                        Array.Copy(cStateObject.byBuffer, byResult, BytesRead);
                        //
                        DataReceivedEvent(eClientPortNumberValue, sClientIPValue, byResult);
                        //
                        cWorkSocketValue.BeginReceive(cStateObject.byBuffer, 0, 1024, SocketFlags.None, new AsyncCallback(ReadCallback), cStateObject);
                    }
                    else
                    {
                        // A zero-byte read means the peer closed its side; the disconnect goes
                        // through the usual job, keyed by the remote port.
                        Disconnect(eClientPortNumberValue, sClientIPValue);
                    }
                }
                else
                {
                }
            }
            catch
            {
                // Any exception, including a failed EndReceive, tears the connection down through
                // the same path a job error uses.
                ErrorConditionEvent(eServerPortNumberValue, eClientPortNumberValue, sClientIPValue);
            }
        }
        //============================================
        private class LocalNetworkJobClass
        {
            //============================================
            private enum LocalNetworkResponse : byte
            {
                /// <summary>
                /// Ack, Nack, Canceled and Timeout are the outcomes mapped from the index WaitAny
                /// returns.
                /// </summary>
                Unspecified = 0,
                Wait = 1,
                Ack = 2,
                Nack = 3,
                Timeout = 4,
                Canceled = 5,
            }
            //============================================
            private CSyncEvents _syncEvents;
            //
            private Socket skLan;
            //
            private CommunicationCurrentState enCurrentState;
            /// <summary>
            /// Local port; zero until ConnectCallback or SendCallback reads it from the socket, and
            /// passed with every event so the outer handlers can record it.
            /// </summary>
            public ushort usServerPortNumber;
            /// <summary>
            /// Remote port, which Connect dials and every outer handler uses as the entry key.
            /// </summary>
            public ushort usClientPortNumber;
            public string sClientIP;
            public byte[] byData;
            /// <summary>
            /// Milliseconds WaitAny waits for a connect or disconnect outcome before the job
            /// reports Timeout; both default to 5000.
            /// </summary>
            public int nWaitForLANConnecting;
            public int nWaitForLANDisconnecting;
            private EventWaitHandle _eventAck;
            private EventWaitHandle _eventNack;
            private WaitHandle[] _eventArray;
            //
            public LocalNetworkJobClass(
                CSyncEvents e,
                Socket skLanValue,
                CommunicationCurrentState enCurrentStateValue)
            {
                _syncEvents = e;
                //
                skLan = skLanValue;
                //
                enCurrentState = enCurrentStateValue;
                usServerPortNumber = 0;
                usClientPortNumber = 0;
                sClientIP = "";
                byData = null;
                nWaitForLANConnecting = 5000;
                nWaitForLANDisconnecting = 5000;
                // Per-job auto-reset events, set only by this job's callbacks, so a signal cannot
                // reach another job.
                _eventAck = new AutoResetEvent(false);
                _eventNack = new AutoResetEvent(false);
                // The order fixes the meaning of WaitAny's index: 0 ack, 1 nack, 2 cancel; if
                // several are set, the lowest index is returned.
                _eventArray = new WaitHandle[3];
                _eventArray[0] = _eventAck;
                _eventArray[1] = _eventNack;
                //
                e.ExitThreadEvent.Reset();
                // The shared exit event is reset before it is added, so a cancel signaled for an
                // earlier job does not end this one; setting it while this job waits yields
                // Canceled.
                _eventArray[2] = e.ExitThreadEvent;
            }
            //============================================
            public event NetworkConnectionChannelStateChangedExtendedEventDelegate CurrentStateChangedEvent;
            public event NetworkConnectionStatusEventDelegate ConnectingCompletedEvent;
            public event NetworkConnectionStatusEventDelegate DisconnectingCompletedEvent;
            public event NetworkConnectionErrorEventDelegate ErrorConditionEvent;
            //
            public void Send()
            {
                // Only starts the send; a missing socket, or a null byData that throws on Length,
                // reports an error, which removes the entry.
                try
                {
                    if (skLan != null)
                    {
                        skLan.BeginSend(byData, 0, byData.Length, SocketFlags.None, new AsyncCallback(SendCallback), skLan);
                    }
                    else
                    {
                        ErrorOccured();
                    }
                }
                catch
                {
                    ErrorOccured();
                }
            }
            //
            public void Connect()
            {
                try
                {
                    if (skLan == null)
                    {
                        // Skipping while the state is Connecting keeps a repeated request from
                        // opening a second socket during a connect in progress.
                        if (enCurrentState != CommunicationCurrentState.Connecting)
                        {
                            enCurrentState = CommunicationCurrentState.Connecting;
                            // Reported before the socket is created, so a request made after this
                            // point gets a job that sees Connecting.
                            CurrentStateChanged();
                            //
                            skLan = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                            if (skLan.Connected == false)
                            {
                                // The target is the address given to Connect at the given port;
                                // an IPv6 address, which this IPv4 socket cannot connect to, is
                                // reported as an error.
                                IPEndPoint ipLocalEndPoint = new IPEndPoint(IPAddress.Parse(sClientIP), usClientPortNumber);
                                skLan.BeginConnect(ipLocalEndPoint, new AsyncCallback(ConnectCallback), skLan);
                                // WaitAny blocks this thread for up to nWaitForLANConnecting ms; a
                                // WaitHandle.WaitTimeout result falls to the default case and
                                // becomes Timeout.
                                LocalNetworkResponse eResponse = LocalNetworkResponse.Ack;
                                //

                                switch (WaitHandle.WaitAny(_eventArray, nWaitForLANConnecting, true))
                                {
                                    case 0: eResponse = LocalNetworkResponse.Ack; break;
                                    case 1: eResponse = LocalNetworkResponse.Nack; break;
                                    case 2: eResponse = LocalNetworkResponse.Canceled; break;
                                    default: eResponse = LocalNetworkResponse.Timeout; break;
                                }
                                //
                                if (eResponse == LocalNetworkResponse.Ack)
                                {
                                    // By now ConnectingCompletedEvent has stored the socket, since
                                    // ConnectCallback raises it before setting the ack event.
                                    enCurrentState = CommunicationCurrentState.Connected;
                                    CurrentStateChanged();
                                }
                                else if (eResponse == LocalNetworkResponse.Nack)
                                {
                                    // ConnectCallback has already removed the entry, so this state
                                    // reaches callers as Disconnected.
                                    enCurrentState = CommunicationCurrentState.Failed;
                                    CurrentStateChanged();
                                }
                                else if (eResponse == LocalNetworkResponse.Timeout)
                                {
                                    // The socket of a connect that never completed is closed.
                                    skLan.Close();
                                    enCurrentState = CommunicationCurrentState.Timeout;
                                    CurrentStateChanged();
                                }
                                else
                                {
                                    // A cancel through ExitThreadEvent is handled as an error: the
                                    // entry's socket is closed and the entry removed.
                                    ErrorOccured();
                                }
                            }
                            else
                            {
                                ErrorOccured();
                            }
                        }
                        else
                        {
                        }
                    }
                    else if (enCurrentState != CommunicationCurrentState.Connected)
                    {
                        // A stored socket that is not connected is torn down; a connected link
                        // is left as it is.
                        ErrorOccured();
                    }
                }
                catch
                {
                    ErrorOccured();
                }
            }
            //
            public void Disconnect()
            {
                try
                {
                    if (skLan != null)
                    {
                        // A repeated request while the state is Disconnecting is ignored.
                        if (enCurrentState != CommunicationCurrentState.Disconnecting)
                        {
                            enCurrentState = CommunicationCurrentState.Disconnecting;
                            CurrentStateChanged();
                            //
                            if (skLan.Connected)
                            {
                                // After Shutdown, BeginDisconnect with reuse set completes through
                                // DisconnectCallback, which removes the entry before the ack
                                // releases this wait.
                                skLan.Shutdown(SocketShutdown.Both);
                                skLan.BeginDisconnect(true, new AsyncCallback(DisconnectCallback), skLan);
                                LocalNetworkResponse eResponse = LocalNetworkResponse.Ack;
                                //

                                switch (WaitHandle.WaitAny(_eventArray, nWaitForLANDisconnecting, true))
                                {
                                    case 0: eResponse = LocalNetworkResponse.Ack; break;
                                    case 1: eResponse = LocalNetworkResponse.Nack; break;
                                    case 2: eResponse = LocalNetworkResponse.Canceled; break;
                                    default: eResponse = LocalNetworkResponse.Timeout; break;
                                }
                                //
                                if (eResponse == LocalNetworkResponse.Ack)
                                {
                                    // The entry is gone by now, so the outer handler raises
                                    // Disconnected from its not-found branch.
                                    enCurrentState = CommunicationCurrentState.Disconnected;
                                    CurrentStateChanged();
                                }
                                else if (eResponse == LocalNetworkResponse.Nack)
                                {
                                    enCurrentState = CommunicationCurrentState.Failed;
                                    CurrentStateChanged();
                                }
                                else if (eResponse == LocalNetworkResponse.Timeout)
                                {
                                    // On timeout the callback has not run, so the entry keeps its
                                    // socket and now holds the Timeout state.
                                    enCurrentState = CommunicationCurrentState.Timeout;
                                    CurrentStateChanged();
                                }
                                else
                                {
                                    ErrorOccured();
                                }
                            }
                            else
                            {
                                // A socket that is stored but no longer connected is torn down as
                                // an error.
                                ErrorOccured();
                            }
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        // No socket means no connect has completed for this entry; the error
                        // removes it.
                        ErrorOccured();
                    }
                }
                catch
                {
                    ErrorOccured();
                }
            }
            //
            private void CurrentStateChanged()
            {
                // These helpers raise the job events without a null check; each of SendData,
                // Connect and Disconnect subscribes all four before starting the thread.
                CurrentStateChangedEvent(usServerPortNumber, usClientPortNumber, sClientIP, enCurrentState);
            }
            //
            private void ConnectingCompleted(Socket skLanValue)
            {
                ConnectingCompletedEvent(usServerPortNumber, usClientPortNumber, sClientIP, enCurrentState, skLanValue);
            }
            //
            private void DisconnectingCompleted(Socket skLanValue)
            {
                DisconnectingCompletedEvent(usServerPortNumber, usClientPortNumber, sClientIP, enCurrentState, skLanValue);
            }
            //
            private void ErrorOccured()
            {
                ErrorConditionEvent(usServerPortNumber, usClientPortNumber, sClientIP);
            }
            //
            private void ConnectCallback(IAsyncResult _IAsyncResult)
            {
                Socket newSocket = null;
                try
                {
                    newSocket = (Socket)_IAsyncResult.AsyncState;
                    newSocket.EndConnect(_IAsyncResult);
                    //
                    usServerPortNumber = (ushort)((IPEndPoint)newSocket.LocalEndPoint).Port;
                    // The local port is set before ConnectingCompleted so the Connected report
                    // that follows carries it to the entry.
                    ConnectingCompleted(newSocket);
                    //
                    _eventAck.Set();
                }
                catch (SocketException)
                {
                    // A failed connect hands its socket to DisconnectingCompletedEvent, which
                    // closes it and removes the entry before the nack releases the wait.
                    DisconnectingCompleted(newSocket);
                    //
                    _eventNack.Set();
                }
                catch (ObjectDisposedException)
                {
                    // The connect timed out and its socket was closed.
                }
            }
            //
            private void SendCallback(IAsyncResult _IAsyncResult)
            {
                try
                {
                    // An exception from the cast, the endpoint read or EndSend reports an error,
                    // which closes the link and removes the entry.
                    Socket newSocket = (Socket)_IAsyncResult.AsyncState;
                    //
                    usServerPortNumber = (ushort)((IPEndPoint)newSocket.LocalEndPoint).Port;
                    //
                    newSocket.EndSend(_IAsyncResult);
                }
                catch
                {
                    ErrorOccured();
                }
            }
            //
            private void DisconnectCallback(IAsyncResult _IAsyncResult)
            {
                Socket newSocket = null;
                try
                {
                    newSocket = (Socket)_IAsyncResult.AsyncState;
                    // On success the entry is removed and its socket closed before the ack lets
                    // Disconnect report Disconnected.
                    newSocket.EndDisconnect(_IAsyncResult);
                    //
                    DisconnectingCompleted(newSocket);
                    //
                    _eventAck.Set();
                }
                catch (SocketException)
                {
                    DisconnectingCompleted(newSocket);
                    //
                    _eventNack.Set();
                }
                catch (ObjectDisposedException)
                {
                    // The receive that ended on the shutdown has closed the socket already.
                    DisconnectingCompleted(newSocket);
                    //
                    _eventAck.Set();
                }
            }
        }
    }
}
