/*
 * Keeps a connection to a port on the local host going from a background thread and forwards the
 * bytes that arrive through DataReceived. StartMonitoring clears the shared events and starts
 * Connect. Connect makes a request whenever the last reported state is not one in progress, then
 * waits up to 10 s. The state callback stores each new state and signals CurrentStateChangedEvent,
 * which cuts that wait short. StopMonitoring sets the exit event, after which Connect disconnects
 * and ends.
 */
using System.Windows.Forms;
using System.Threading;
using System.Net;
using CalroVia;

namespace RaldeRio
{
    public delegate void DataReceivedDelegate(byte[] byData);

    public class CServiceMonitoring
    {

        #region " Variables & Properties "

        public event DataReceivedDelegate DataReceived;

        private ushort usServerPort;
        public ushort ServiceStatusMonitoringPort 
        { 
            get { return usServerPort; }
            set { usServerPort = value; }

        }

        CRequestConnection cRequestConnection;
        CommunicationCurrentState enCurrentState;
        CSyncEvents _syncEvents;
        EventWaitHandle _eventAck;
        EventWaitHandle _eventNack;
        WaitHandle[] _eventArray;
        int nWaitForConnecting;

        #endregion

        #region " Functionality "

        public CServiceMonitoring(ushort usServiceStatusMonitoringPort)
        {
            usServerPort = usServiceStatusMonitoringPort;
            // Keeps DataReceived non-null, so cRequestConnection_DataReceivedEvent never invokes a
            // null delegate.
            DataReceived += new DataReceivedDelegate(CServiceMonitoring_DataReceived);
            enCurrentState = CommunicationCurrentState.Unspecified;
            cRequestConnection = new CRequestConnection();
            cRequestConnection.ChannelStateChanged += new NetworkConnectionChannelStateChangedEventDelegate(cRequestConnection_ChannelStateChanged);
            cRequestConnection.DataReceivedEvent += new NetworkConnectionDataReceivedEventDelegate(cRequestConnection_DataReceivedEvent);
            _eventAck = new AutoResetEvent(false);
            _eventNack = new AutoResetEvent(false);
            // This order fixes what WaitAny returns in Connect: 0 for ack, 1 for nack, 2 for exit
            // and 3 for a state change.
            _eventArray = new WaitHandle[4];
            _eventArray[0] = _eventAck;
            _eventArray[1] = _eventNack;
            _syncEvents = new CSyncEvents();
            _eventArray[2] = _syncEvents.ExitThreadEvent;
            _eventArray[3] = _syncEvents.CurrentStateChangedEvent;

            // Milliseconds between attempts when nothing is signalled. A state change, such as a
            // Failed report, wakes Connect sooner, and the next request goes out at once.
            nWaitForConnecting = 10000;
        }


        void CServiceMonitoring_DataReceived(byte[] byData)
        {
        }


        public void StartMonitoring()
        {
            Thread cThreadConnect;
            try
            {                
                // Cleared first so a leftover exit or state signal does not end or wake the new
                // worker.
                _syncEvents.ExitThreadEvent.Reset();
                _syncEvents.CurrentStateChangedEvent.Reset();
                cThreadConnect = new Thread(Connect);
                cThreadConnect.Start();
            }
            catch
            {
            }
        }


        public void StopMonitoring()
        {
            try
            {
                // Connect sees this at its next wait, then disconnects and returns; this method
                // does not wait for the thread to finish.
                _syncEvents.ExitThreadEvent.Set();
                Application.DoEvents();
            }
            catch
            {
            }

        }


        void cRequestConnection_DataReceivedEvent(ushort usPortNumber, string sIP, byte[] byData)
        {
            DataReceived(byData);
        }


        void cRequestConnection_ChannelStateChanged(ushort usPortNumber, string sIP, CommunicationCurrentState enNewState)
        {
            enCurrentState = enNewState;

            _syncEvents.CurrentStateChangedEvent.Set();
        }


        private void Connect()
        {
            bool blnExit;

            blnExit = false;

            do
            {
                // Connecting, Connected, Disconnecting and Dialing skip the request, so none
                // overlaps one already underway. Unspecified, Disconnected, Timeout and Failed
                // fall through to a new request.
                switch (enCurrentState)
                {
                    case CommunicationCurrentState.Connecting:
                    case CommunicationCurrentState.Connected:
                    case CommunicationCurrentState.Disconnecting:
                    case CommunicationCurrentState.Dialing:
                        break;
                    default:
                        // A failed name lookup is tried again after the wait below.
                        try
                        {
                            IPHostEntry ipHostInfo = Dns.GetHostEntry(Dns.GetHostName());
                            // An empty address list throws here and is swallowed like a failed
                            // lookup.
                            cRequestConnection.NetworkConnectionRequest(usServerPort, ipHostInfo.AddressList[0].ToString());
                        }
                        catch
                        {
                        }
                        break;
                }


                // After 10 s WaitAny returns WaitHandle.WaitTimeout, which no case matches, so the
                // loop goes round again.
                switch (WaitHandle.WaitAny(_eventArray, nWaitForConnecting, true))
                {
                    case 2:
                        blnExit = true;
                        try
                        {
                            IPHostEntry ipHostInfo2 = Dns.GetHostEntry(Dns.GetHostName());
                            // Repeats the lookup to name the same endpoint the request used.
                            cRequestConnection.Disconnect(usServerPort, ipHostInfo2.AddressList[0].ToString());
                        }
                        catch
                        {
                        }
                        break;
                    case 0:
                        break;
                    case 1:
                        break;
                    case 3:
                        break;
                }

            } while (!blnExit);
        }

        #endregion

    }
}
