/*
 * Runs a TCP listener that keeps one accepted socket as the current monitoring channel and pushes
 * byte arrays to it asynchronously. Connect blocks in a loop, re-arming BeginAccept whenever
 * AcceptCallback signals the ack or nack event, until the shared exit event is set. SendData and
 * Disconnect act on whatever socket AcceptCallback stored last, and their callbacks finish the
 * work and clear the channel. The bExiting flag is set by Disconnect and cleared only by Connect,
 * so sends and accepts stay refused between a disconnect and the next Connect call. Failures are
 * written as Error entries to the Windows Application event log.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Diagnostics;

namespace PADataCenter
{
    public class CServiceStatusMonitoring
    {
        public delegate void ServiceStatusMonitoringAcceptNewConnectionEventDelegate();
        /// <summary>
        /// Raised from AcceptCallback on the accept thread after the new socket has become the
        /// channel.
        /// </summary>
        public event ServiceStatusMonitoringAcceptNewConnectionEventDelegate AcceptNewConnectionEvent;

        private CalroVia.CSyncEvents _syncEvents;

        public CServiceStatusMonitoring(CalroVia.CSyncEvents e)
        {
            _syncEvents = e;
            // The empty handler keeps the event non-null, so AcceptCallback can invoke it with no
            // subscribers.
            AcceptNewConnectionEvent += new ServiceStatusMonitoringAcceptNewConnectionEventDelegate(CServiceStatusMonitoring_AcceptNewConnectionEvent);

            tcpMonitoringChannel = null;
            usPortNumber = 12345;
            bExiting = false;
            // Timeout in milliseconds for each WaitAny in Connect's loop.
            nWaitForLANConnecting = 1000;

            _eventAck = new AutoResetEvent(false);
            _eventNack = new AutoResetEvent(false);
            _eventArray = new System.Threading.WaitHandle[3];
            _eventArray[0] = _eventAck;
            _eventArray[1] = _eventNack;
            // Reset so that an exit signal left from an earlier run does not end the next Connect
            // loop at once.
            e.ExitThreadEvent.Reset();
            // The array order fixes the index values WaitAny returns: 0 is ack, 1 is nack and 2 is
            // exit.
            _eventArray[2] = e.ExitThreadEvent;
        }

        void CServiceStatusMonitoring_AcceptNewConnectionEvent()
        {
        }

        public void Dispose()
        {
            Disconnect();
            Application.DoEvents();
            // Setting the exit event makes a running Connect loop take case 2, where its own
            // Disconnect call returns early because bExiting is already true.
            _syncEvents.ExitThreadEvent.Set();
            Application.DoEvents();
        }

        public void Connect()
        {
            bExiting = false;
            bCloseConnection = false;
            CalroVia.StateObject state = new CalroVia.StateObject();
            Socket listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            IPHostEntry ipHostInfo = Dns.GetHostEntry(Dns.GetHostName());
            // Falls back to the first address when the host has no IPv4 entry.
            IPAddress localAddress = ipHostInfo.AddressList[0];
            foreach (IPAddress address in ipHostInfo.AddressList)
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    localAddress = address;
                    break;
                }
            }
            IPEndPoint endpoint = new IPEndPoint(localAddress, usPortNumber);
            listener.NoDelay = true;
            listener.ExclusiveAddressUse = false;
            listener.Bind(endpoint);
            // Allows a backlog of up to 100 pending connections.
            listener.Listen(100);
            listener.BeginAccept(new AsyncCallback(AcceptCallback), listener);
            do
            {
                // A timeout returns WaitHandle.WaitTimeout, which falls to default, so the loop
                // just pumps messages and waits again.
                switch (System.Threading.WaitHandle.WaitAny(_eventArray, nWaitForLANConnecting, true))
                {
                    case 0:
                    case 1:
                        // Only one accept is outstanding at a time, because a new one starts only
                        // after the previous callback has signalled.
                        listener.BeginAccept(new AsyncCallback(AcceptCallback), listener);
                        break;
                    case 2:
                        {
                            Disconnect();
                            Application.DoEvents();
                            bCloseConnection = true;
                        }
                        break;
                    default:
                        break;
                }
                Application.DoEvents();
            } while (!bCloseConnection);
            if (listener.Connected == true)
            {
                listener.Shutdown(SocketShutdown.Both);
            }
            listener.Close();
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the stored socket and the ack or nack signal are how
        /// the result reaches Connect's thread.
        /// </summary>
        private void AcceptCallback(IAsyncResult _IAsyncResult)
        {
            // After Disconnect, pending accepts are dropped without EndAccept and no signal is
            // set, until Connect clears bExiting.
            if (bExiting == true)
            {
                return;
            }
            try
            {
                Socket listener = (Socket)_IAsyncResult.AsyncState;

                if (bCloseConnection == true)
                {
                    listener.Close();
                }
                else
                {
                    Socket handler = listener.EndAccept(_IAsyncResult);

                    // A later connection replaces the channel, so SendData always targets the most
                    // recently accepted client.
                    tcpMonitoringChannel = handler;

                    _eventAck.Set();
                    AcceptNewConnectionEvent();
                    Application.DoEvents();
                }
            }
            catch (SocketException)
            {
                // Nack also re-arms the accept in Connect, so a failed accept does not stop
                // listening.
                _eventNack.Set();
            }
            catch
            {
                _eventNack.Set();
            }
        }

        private void LogError(String sMessage)
        {
            EventLog eventLog = new EventLog("Application", ".", "PADataCenter.ServiceStatusMonitoring");
            // Logged with event id 1 and the message trimmed of surrounding whitespace.
            eventLog.WriteEntry(sMessage.Trim(), EventLogEntryType.Error, 1);
            eventLog.Dispose();
        }

        /// <summary>
        /// Returns true once the send has started, not when it has finished; errors during sending
        /// are only logged by SendCallback.
        /// </summary>
        public bool SendData(byte[] byData)
        {
            if (bExiting == true)
            {
                return false;
            }
            bool bOK = true;
            try
            {
                if (tcpMonitoringChannel != null)
                {
                    if (tcpMonitoringChannel.Connected == true)
                    {
                        tcpMonitoringChannel.BeginSend(byData, 0, byData.Length, SocketFlags.None, new AsyncCallback(SendCallback), tcpMonitoringChannel);
                    }
                    else
                    {
                        bOK = false;
                    }
                }
                else
                {
                    bOK = false;
                }
            }
            catch (System.Exception exception)
            {
                bOK = false;
                LogError(exception.ToString());
                Application.DoEvents();
            }
            return bOK;
        }

        private void Disconnect()
        {
            if (bExiting == true)
            {
                return;
            }
            try
            {
                if (tcpMonitoringChannel != null)
                {
                    if (tcpMonitoringChannel.Connected == true)
                    {
                        // bExiting is set only if a connected channel existed; with no channel the
                        // call has no effect.
                        bExiting = true;
                        tcpMonitoringChannel.Shutdown(SocketShutdown.Both);
                        // Passing true requests that the socket can be reused after the
                        // disconnect.
                        tcpMonitoringChannel.BeginDisconnect(true, new AsyncCallback(DisconnectCallback), tcpMonitoringChannel);
                    }
                }
            }
            catch (System.Exception exception)
            {
                LogError(exception.ToString());
                Application.DoEvents();
            }
        }

        private void SendCallback(IAsyncResult _IAsyncResult)
        {
            try
            {
                Socket client = (Socket)_IAsyncResult.AsyncState;
                client.EndSend(_IAsyncResult);
            }
            catch (SocketException exception)
            {
                LogError(exception.ToString());
                Application.DoEvents();
            }
            catch (ObjectDisposedException)
            {
                // DisconnectCallback closed the channel while this send was under way.
            }
        }

        private void DisconnectCallback(IAsyncResult _IAsyncResult)
        {
            try
            {
                Socket handler = (Socket)_IAsyncResult.AsyncState;
                handler.EndDisconnect(_IAsyncResult);
                if (handler != null)
                {
                    handler.Close();
                    // Clearing the channel makes SendData return false until another client is
                    // accepted.
                    tcpMonitoringChannel = null;
                }
            }
            catch (SocketException exception)
            {
                // A disconnect that fails still closes the channel and clears it.
                ((Socket)_IAsyncResult.AsyncState).Close();
                tcpMonitoringChannel = null;
                LogError(exception.ToString());
                Application.DoEvents();
            }
        }

        private volatile Socket tcpMonitoringChannel;
        public UInt16 usPortNumber;
        public int nWaitForLANConnecting;
        /// <summary>
        /// Written from callbacks on other threads without synchronization; it is not volatile,
        /// unlike the channel.
        /// </summary>
        private bool bExiting;

        private System.Threading.EventWaitHandle _eventAck;
        private System.Threading.EventWaitHandle _eventNack;
        private System.Threading.WaitHandle[] _eventArray;

        /// <summary>
        /// Ends Connect's loop and makes a late AcceptCallback close the listener rather than
        /// accept.
        /// </summary>
        private bool bCloseConnection;
    }
}
