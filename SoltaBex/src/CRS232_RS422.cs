/*
 * Drives serial ports COM1 to COM255 through parallel arrays indexed by port number, holding the
 * port object, settings, state and a busy flag. Each Connect, Disconnect or SendData call builds a
 * short-lived SerialPortJobClass from the port's stored SerialPort and state, wires its events
 * back to private handlers that write the arrays, and runs the job on the caller's thread. Once a
 * port opens, comm_DataReceived forwards incoming bytes through DataReceivedEvent. State changes
 * go out through ChannelStateChanged and failures through ExceptionOccurred. Application.DoEvents
 * is pumped after most updates, so handlers and further calls can run re-entrantly inside these
 * methods.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.Text;

namespace SoltaBex
{
    public class CRS232_RS422 
    {

        /// <summary>
        /// The arrays are indexed directly by COM number. A byte index spans 0 to 255, so it always
        /// fits the 256 slots. Slot 0 is never set by the constructor and keeps the array defaults.
        /// </summary>
        private SerialPort[] cSerialPort = new SerialPort[256];
        private int[] nBaudRate = new int[256];
        private int[] nDelay = new int[256];
        private Parity[] enParity = new Parity[256];
        private CommunicationCurrentState[] enCurrentState = new CommunicationCurrentState[256];

        /// <summary>
        /// Milliseconds that a failed connect sleeps before reporting Failed. With the default of
        /// 10000, a failed Connect blocks its caller for about ten seconds.
        /// </summary>
        private int[] nConnectionTimeout = new int[256];

        // 0: free , 1: busy //
        private bool[] bBusyState = new bool[256];

        /// <summary>
        /// Initializes slots 1 to 255 with these defaults: 600 baud, 50 ms between bytes, no
        /// parity, Unspecified state, a 10000 ms timeout and not busy.
        /// </summary>
        public CRS232_RS422()
        {
            int i;

            // 초기화 //
            for (i = 1; i < 256; ++i)
            {
                cSerialPort[i] = null;
                nBaudRate[i] = 600;
                nDelay[i] = 50;
                enParity[i] = Parity.None;
                enCurrentState[i] = CommunicationCurrentState.Unspecified;
                nConnectionTimeout[i] = 10000;
                bBusyState[i] = false;
            }

            // 다른 DLL에 연결된 Event //
            this.ChannelStateChanged += new SerialPortChannelStateChangedEventDelegate(CRS232_RS422_ChannelStateChanged);
            // The empty handlers subscribed here keep all three events non-null, because the class
            // raises them without checking for null subscribers.
            this.DataReceivedEvent += new SerialPortDataReceivedEventDelegate(CRS232_RS422_DataReceivedEvent);
            this.ExceptionOccurred += new SerialPortExceptionEventDelegate(CRS232_RS422_ExceptionOccurred);
    }

        private void CRS232_RS422_ExceptionOccurred(ushort usPortNumber, ExceptionType enException, string sMessage)
        {
        }

        private void CRS232_RS422_DataReceivedEvent(ushort usPortNumber, byte[] byData)
        {
        }

        private void CRS232_RS422_ChannelStateChanged(ushort usPortNumber, CommunicationCurrentState enNewState)
        {
        }

        /// <summary>
        /// Stored only. The value is read by the next Connect for this port, so an already open
        /// port keeps its old rate.
        /// </summary>
        public void SetPortBaudrate(byte byPortNumber, int nBaudRateValue)
        {
            nBaudRate[byPortNumber] = nBaudRateValue;
        }

        /// <summary>
        /// Milliseconds slept after every single byte that Send writes. It is read when each
        /// SendData call builds its job.
        /// </summary>
        public void SetPortDelay(byte byPortNumber, int nDelayValue)
        {
            nDelay[byPortNumber] = nDelayValue;
        }


        public CommunicationCurrentState GetPortState(byte byPortNumber)
        {
            return (enCurrentState[byPortNumber]);
        }

        /// <summary>
        /// Returns the internal array itself, not a copy. It is indexed by port number, and slot 0
        /// is unused.
        /// </summary>
        public CommunicationCurrentState[] GetAllPortState()
        {
            return (enCurrentState);
        }

        public void SetConnectionTimeout(byte byPortNumber, int nConnectionTimeoutValue)
        {
            nConnectionTimeout[byPortNumber] = nConnectionTimeoutValue;
        }

        /// <summary>
        /// Counts slots 1 to 255 that hold a SerialPort. AcceptNewConnectionEvent fills a slot
        /// after a successful open, and CloseExistConnectionEvent clears it.
        /// </summary>
        public int ConnectionCount
        {
            get
            {
                int i;
                int nConnectionCount = 0;

                for(i=1;i<256;++i)
                {
                    if (cSerialPort[i] != null)
                    {
                        nConnectionCount += 1;
                    }
                }

                return (nConnectionCount);
            }
        }

        #region SerialPortCommunicationEvent

        public event SerialPortDataReceivedEventDelegate DataReceivedEvent;
        public event SerialPortChannelStateChangedEventDelegate ChannelStateChanged;
        public event SerialPortExceptionEventDelegate ExceptionOccurred;

        /// <summary>
        /// The string argument is ignored. In the default unchecked context the cast keeps only the
        /// low byte, so port 300 becomes 44.
        /// </summary>
        public void SendData(ushort usPortNumber, string sDummy, byte[] byData)
        {
            SendData((byte)usPortNumber, byData);
        }
        

        /// <summary>
        /// Blocks until any earlier send on the same port has cleared the busy flag, then marks the
        /// port busy and writes the bytes synchronously. The job clears the flag again through
        /// BusyStateChangedEvent.
        /// </summary>
        public void SendData(byte byPortNumber, byte[] byData)
        {
            try
            {
                // The job gets the port's current SerialPort and a copy of its state. All changes
                // come back only through the events wired below.
                SerialPortJobClass clsSerialPortJob =
                    new SerialPortJobClass(this.cSerialPort[byPortNumber], this.enCurrentState[byPortNumber]);

                clsSerialPortJob.byPortNumber = byPortNumber;
                clsSerialPortJob.byData = byData;
                clsSerialPortJob.nDelayBetweenBytes = nDelay[byPortNumber];
                clsSerialPortJob.CurrentStateChangedEvent += this.CurrentStateChangedEvent;
                clsSerialPortJob.AcceptNewConnectionEvent += this.AcceptNewConnectionEvent;
                clsSerialPortJob.CloseExistConnectionEvent += this.CloseExistConnectionEvent;
                clsSerialPortJob.BusyStateChangedEvent += this.BusyStateChangedEvent;

                // 이전 Data가 전송될 때까지 기다린다. //
                do Application.DoEvents(); while (bBusyState[byPortNumber]);

                // Claiming the port right after the wait ends keeps a re-entrant SendData, started
                // through DoEvents, spinning until this Send finishes.
                bBusyState[byPortNumber] = true;
                clsSerialPortJob.Send();
            }
            catch (Exception ex)
            {
                // Job 생성 또는 시작에 실패시 Event 날림 //
                this.ExceptionOccurred(byPortNumber, ExceptionType.StartingSendThreadFailed, ex.ToString());
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// The string and bool arguments are ignored. The port number is cast to byte as in the
        /// SendData overload.
        /// </summary>
        public void Connect(ushort usPortNumber, string sDummy, bool bDummy)
        {
            Connect((byte)usPortNumber);
        }

        /// <summary>
        /// Opens the port on the calling thread. If the port already has a SerialPort, or its state
        /// is Connecting, the job does nothing and raises no event.
        /// </summary>
        public void Connect(byte byPortNumber)
        {
            try
            {
                SerialPortJobClass clsSerialPortJob =
                    new SerialPortJobClass(this.cSerialPort[byPortNumber], this.enCurrentState[byPortNumber]);

                clsSerialPortJob.byPortNumber = byPortNumber;

                clsSerialPortJob.nBaudRate = nBaudRate[byPortNumber];
                clsSerialPortJob.enParity = enParity[byPortNumber];
                // DTR and RTS are always off and are not configurable per port, unlike baud rate
                // and parity.
                clsSerialPortJob.bDtrEnable = false;
                clsSerialPortJob.bRtsEnable = false;
                clsSerialPortJob.nWaitForCOMConnecting = nConnectionTimeout[byPortNumber];
                clsSerialPortJob.CurrentStateChangedEvent += this.CurrentStateChangedEvent;
                clsSerialPortJob.AcceptNewConnectionEvent += this.AcceptNewConnectionEvent;
                clsSerialPortJob.CloseExistConnectionEvent += this.CloseExistConnectionEvent;

                clsSerialPortJob.Connect();
            }
            catch (Exception ex)
            {
                // Job 생성 또는 시작에 실패시 Event 날림 //
                this.ExceptionOccurred(byPortNumber, ExceptionType.StartingConnectThreadFailed, ex.ToString());
                System.Windows.Forms.Application.DoEvents();

            }
        }

        public void Disconnect(ushort usPortNumber, string sDummy, bool bDummy)
        {
            Disconnect((byte)usPortNumber);
        }
        
        /// <summary>
        /// Closes the port on the calling thread. The job does nothing when the slot holds no
        /// SerialPort or the state is already Disconnecting.
        /// </summary>
        public void Disconnect(byte byPortNumber)
        {
            try
            {
                SerialPortJobClass clsSerialPortJob =
                    new SerialPortJobClass(this.cSerialPort[byPortNumber], this.enCurrentState[byPortNumber]);

                clsSerialPortJob.byPortNumber = byPortNumber;
                clsSerialPortJob.nWaitForCOMConnecting = nConnectionTimeout[byPortNumber];
                clsSerialPortJob.CurrentStateChangedEvent += this.CurrentStateChangedEvent;
                clsSerialPortJob.AcceptNewConnectionEvent += this.AcceptNewConnectionEvent;
                clsSerialPortJob.CloseExistConnectionEvent += this.CloseExistConnectionEvent;

                clsSerialPortJob.Disconnect();
            }
            catch (Exception ex)
            {
                // Job 생성 또는 시작에 실패시 Event 날림 //
                this.ExceptionOccurred(byPortNumber, ExceptionType.StartingDisconnectThreadFailed, ex.ToString());
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Runs for a disconnect. It closes the port and empties the slot, so ConnectionCount drops
        /// and a later Connect can create a new port.
        /// </summary>
        private void CloseExistConnectionEvent(ushort usPortNumber, SerialPort cSerialPortValue)
        {
            cSerialPortValue.Close();
            cSerialPort[usPortNumber] = null;
            Application.DoEvents();
        }

        /// <summary>
        /// Runs for a connect. The handlers attached here stay on the SerialPort for as long as it
        /// lives. Storing the port in its slot is what later SendData and Disconnect calls pick up.
        /// </summary>
        private void AcceptNewConnectionEvent(ushort usPortNumber, SerialPort cSerialPortValue)
        {
            cSerialPortValue.DataReceived += new SerialDataReceivedEventHandler(comm_DataReceived); 
            cSerialPortValue.PinChanged += new SerialPinChangedEventHandler(comm_PinChanged);
            cSerialPortValue.ErrorReceived += new SerialErrorReceivedEventHandler(comm_ErrorReceived);
            cSerialPort[usPortNumber] = cSerialPortValue;
            Application.DoEvents();
        }

        /// <summary>
        /// The array is written before ChannelStateChanged is raised, so a subscriber that calls
        /// GetPortState sees the new state.
        /// </summary>
        private void CurrentStateChangedEvent(ushort usPortNumber, CommunicationCurrentState enNewState)
        {
            enCurrentState[usPortNumber] = enNewState;
            ChannelStateChanged(usPortNumber, enNewState);
            Application.DoEvents();
        }

        /// <summary>
        /// Writes the flag that SendData spins on. This is the only place a send clears it.
        /// </summary>
        private void BusyStateChangedEvent(ushort usPortNumber, bool bBusy)
        {
            bBusyState[usPortNumber] = bBusy;
            Application.DoEvents();
        }

        /// <summary>
        /// Runs on the SerialPort's event thread, not the UI thread, so DataReceivedEvent
        /// subscribers run there too. The port number is parsed from the name after "COM", so
        /// "COM7" gives 7. If parsing fails, ExceptionOccurred is raised with port 0.
        /// </summary>
        private void comm_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            byte byPortNumber = 0;

            try
            {
                switch (e.EventType)
                {
                    case SerialData.Chars:
                        // There are Data in a buffer now.
                        SerialPort comPort = (SerialPort)sender;
                        // The buffer is sized to the bytes waiting when the event fires. With the
                        // threshold set to 1, this can be as little as one byte per event.
                        byte[] buffer = new byte[comPort.BytesToRead];
                        comPort.Read(buffer, 0, buffer.GetLength(0));
                        
                        // From Port Information
                        byPortNumber = Byte.Parse(comPort.PortName.Substring(3).Trim());

                        // Bytes are read but dropped while the port is Dialing or Connecting. The
                        // slot only becomes Connected after the connect job's final state
                        // notification, so data arriving right after Open is discarded.
                        switch (enCurrentState[byPortNumber])
                        {
                            case CommunicationCurrentState.Dialing:
                            case CommunicationCurrentState.Connecting:
                                break;

                            default:
                                DataReceivedEvent(byPortNumber, buffer);
                                break;
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Data 송신 중 문제가 생길시 //
                this.ExceptionOccurred(byPortNumber, ExceptionType.SerialPortDataReceivedFailed, ex.ToString());
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Every listed error type only breaks, so serial errors are consumed without raising any
        /// event.
        /// </summary>
        private void comm_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            try
            {
                switch (e.EventType)
                {
                    case SerialError.RXOver:
                        // Occurs when there is an overflow of the input buffer, either because the input queue is full 
                        // or an an attempt was made to insert a character past the end of the input queue. This also 
                        // happens if you are sending in an AT command and PWR is off so the RTS line will not be 
                        // toggling on the RTS.
                        break;

                    case SerialError.Overrun:
                        // Occurs when a character buffer overrun has occured. The next character is lost. 

                        break;

                    case SerialError.RXParity:
                        // Occurs when the parity of the incoming data does not match the port's expected parity.This 
                        // is different from the hardware parity as the DTE and DCE can have selected different parity 
                        // and therefore different expectations.
                        break;

                    case SerialError.Frame:
                        // Occurs when there is a framing error detected in the incoming data.This indicates a bad cable 
                        // or bad external hardware. This happens especially if there is no ground connection to the 
                        // serial port.
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Every pin change type only breaks, so no event reaches subscribers.
        /// </summary>
        private void comm_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            try
            {
                switch (e.EventType)
                {
                    case SerialPinChange.CDChanged:
                        break;
                    case SerialPinChange.Break:
                        break;
                    case SerialPinChange.CtsChanged:
                        break;
                    case SerialPinChange.DsrChanged:
                        break;
                }
            }
            catch { }
        }

        #endregion SerialPortCommunicationEvent

        #region SerialPortClass
        /// <summary>
        /// The same signature serves both the accept and close notifications, passing the port
        /// number and the SerialPort involved.
        /// </summary>
        private delegate void SerialPortAcceptNewConnectionEventDelegate(ushort usPortNumber, SerialPort cSerialPort);

        /// <summary>
        /// A single-use worker. It carries one operation's settings and reports every outcome back
        /// to CRS232_RS422 through its events, without touching the outer arrays directly.
        /// </summary>
        private class SerialPortJobClass
        {
            private SerialPort cSerialPort;
            /// <summary>
            /// A value copy of the port's state. Updating it changes nothing outside the job until
            /// CurrentStateChanged raises the event.
            /// </summary>
            private CommunicationCurrentState enCurrentState;

            public byte byPortNumber;
            public byte[] byData;
            public int nDelayBetweenBytes;
            public int nWaitForCOMConnecting;
            public int nBaudRate;
            public Parity enParity;
            public bool bDtrEnable;
            public bool bRtsEnable;

            private EventWaitHandle _eventAck = null;
            private EventWaitHandle _eventNack = null;

            private WaitHandle[] _eventArray = null;

            #region SerialPortJobModuleEvents
            public event SerialPortChannelStateChangedEventDelegate CurrentStateChangedEvent;
            public event SerialPortAcceptNewConnectionEventDelegate AcceptNewConnectionEvent;
            public event SerialPortAcceptNewConnectionEventDelegate CloseExistConnectionEvent;

            public event SerialPortBusyStateChangedDelegate BusyStateChangedEvent;
            #endregion SerialPortJobModuleEvents

            /// <summary>
            /// These defaults apply only to fields that the calling method does not set. For
            /// example, Disconnect leaves the baud rate at 600, but that value is unused there.
            /// </summary>
            public SerialPortJobClass(SerialPort cSerialPortValue, CommunicationCurrentState enCurrentStateValue)
            {
                cSerialPort = cSerialPortValue;
                enCurrentState = enCurrentStateValue;

                byPortNumber = 0;
                byData = null;
                nDelayBetweenBytes = 0;
                nWaitForCOMConnecting = 10000;
                nBaudRate = 600;
                enParity = Parity.None;
                bDtrEnable = false;
                bRtsEnable = false;

                _eventAck = new AutoResetEvent(false);
                _eventNack = new AutoResetEvent(false);
                _eventArray = new WaitHandle[2] { _eventAck, _eventNack };
            }

            /// <summary>
            /// If the port is null, nothing is written, but finally still clears the busy flag. Any
            /// exception during the writes triggers a Disconnect of this port.
            /// </summary>
            public void Send()
            {
                try
                {
                    if (cSerialPort != null)
                    {
                        // Writes one byte at a time, each followed by the delay. Three bytes with
                        // a 50 ms delay block for about 150 ms.
                        for (int i = byData.GetLowerBound(0); i <= byData.GetUpperBound(0); ++i)
                        {
                            this.cSerialPort.Write(byData, i, 1);
                            Thread.Sleep(nDelayBetweenBytes);
                        }
                    }
                }
                catch { BusyStateChangedEvent(byPortNumber, false); this.Disconnect(); } // The port is free before the disconnect pumps messages.
                finally { BusyStateChangedEvent(byPortNumber, false); } // 종료후 Busy 상태를 풀어준다. //
            }

            /// <summary>
            /// Reports Connecting, opens a new port, hands it to the owner and then reports
            /// Connected. If anything throws, it closes the port, waits the timeout and reports
            /// Failed.
            /// </summary>
            public void Connect()
            {
                try
                {
                    // Uses the state copied when the job was built, so a connect already running
                    // further up the stack (reached through DoEvents) shows as Connecting and
                    // blocks a second attempt.
                    if ((cSerialPort == null) && (enCurrentState != CommunicationCurrentState.Connecting))
                    {
                        // 연결이 되지 않거나, 현재 연결되었고 실행되어지는 Thread 가 Connecting 이 아니라면 시도하라.
                        // 연결을 시도하고 있음을 알림.
                        this.enCurrentState = CommunicationCurrentState.Connecting;
                        this.CurrentStateChanged();

                        // 포트를 생성한다.
                        this.cSerialPort = new SerialPort();

                        // The name is rebuilt from the number, such as "COM12". comm_DataReceived
                        // relies on this format when parsing the number back.
                        this.cSerialPort.PortName = "COM" + byPortNumber.ToString().Trim();
                        
                        if (!this.cSerialPort.IsOpen)
                        {
                            this.cSerialPort.BaudRate = this.nBaudRate;
                            this.cSerialPort.DataBits = 8;
                            this.cSerialPort.DiscardNull = false;
                            this.cSerialPort.DtrEnable = this.bDtrEnable;
                            this.cSerialPort.RtsEnable = this.bRtsEnable;
                            this.cSerialPort.StopBits = StopBits.One;
                            
                            // A threshold of 1 makes DataReceived fire as soon as any byte
                            // arrives.
                            this.cSerialPort.ReceivedBytesThreshold = 1;
                            this.cSerialPort.Encoding = Encoding.ASCII;
                            this.cSerialPort.Handshake = Handshake.None;
                            this.cSerialPort.Parity = this.enParity;

                            // If Open throws, for example because the port is missing or in use,
                            // the catch block below reports Failed.
                            this.cSerialPort.Open();

                            this.cSerialPort.DataReceived +=
                                new SerialDataReceivedEventHandler(spCOM_DataReceived);
                            this.cSerialPort.PinChanged +=
                                new SerialPinChangedEventHandler(spCOM_PinChanged);
                            this.cSerialPort.ErrorReceived +=
                                new SerialErrorReceivedEventHandler(spCOM_ErrorReceived);

                            // 성공하면 Module에 Event를 올린다.
                            AcceptNewConnectionEvent(byPortNumber, this.cSerialPort);

                            // 연결됨을 알림.
                            this.enCurrentState = CommunicationCurrentState.Connected;

                            // Removing the handlers with new delegate instances works because
                            // delegates compare by target and method. The job's own handlers are
                            // detached, and only the owner's comm_* handlers stay.
                            this.cSerialPort.DataReceived -=
                                new SerialDataReceivedEventHandler(spCOM_DataReceived);
                            this.cSerialPort.PinChanged -=
                                new SerialPinChangedEventHandler(spCOM_PinChanged);
                            this.cSerialPort.ErrorReceived -=
                                new SerialErrorReceivedEventHandler(spCOM_ErrorReceived);

                            // Only this notification moves the owner's slot from Connecting to
                            // Connected, which enables forwarding of received data.
                            this.CurrentStateChanged();
                        }
                        else
                        {
                            if (this.cSerialPort != null)
                            {
                                this.cSerialPort.Close();
                                Application.DoEvents();
                            }

                            Thread.Sleep(this.nWaitForCOMConnecting);

                            // 연결 실패했음을 알림.
                            enCurrentState = CommunicationCurrentState.Failed;
                            this.CurrentStateChanged();
                        }
                    }
                }
                catch
                {
                    // The port never reached its slot here, so it is only closed. ConnectionCount
                    // does not change.
                    if (this.cSerialPort != null)
                    {
                        this.cSerialPort.Close();
                        Application.DoEvents();
                    }

                    // Blocks the caller for nWaitForCOMConnecting milliseconds before reporting
                    // Failed.
                    Thread.Sleep(this.nWaitForCOMConnecting);

                    // 연결 실패했음을 알림.
                    enCurrentState = CommunicationCurrentState.Failed;
                    this.CurrentStateChanged();
                }
            }

            /// <summary>
            /// Reports Disconnecting, closes the port, lets the owner empty its slot and reports
            /// Disconnected.
            /// </summary>
            public void Disconnect()
            {
                try
                {
                    // The Disconnecting check uses the state copied at job creation, so a
                    // disconnect already running further up the stack is not repeated.
                    if ((this.cSerialPort != null) && (enCurrentState != CommunicationCurrentState.Disconnecting))
                    {
                        // 연결 종료를 시도하고 있음을 알림.
                        this.enCurrentState = CommunicationCurrentState.Disconnecting;
                        this.CurrentStateChanged();

                        if (this.cSerialPort.IsOpen)
                            this.cSerialPort.Close();

                        // Empties the owner's slot, so ConnectionCount drops and a later Connect
                        // can create a new port.
                        this.CloseExistConnectionEvent(byPortNumber, this.cSerialPort);

                        // 연결이 종료됨을 알림.
                        this.enCurrentState = CommunicationCurrentState.Disconnected;
                        this.CurrentStateChanged();
                    }
                }
                catch
                {
                    // On failure the owner is still told to close the port and empty its slot. No
                    // Disconnected state is reported.
                    this.CloseExistConnectionEvent(byPortNumber, this.cSerialPort);
                }
            }

            /// <summary>
            /// Raises the event with no null check. SendData, Connect and Disconnect all subscribe
            /// to it before running a job.
            /// </summary>
            private void CurrentStateChanged()
            {
                this.CurrentStateChangedEvent(byPortNumber, this.enCurrentState);
            }

            #region SerialPortEvent
            /// <summary>
            /// Reads and discards waiting bytes. It is attached only between Open and the detach
            /// step in Connect.
            /// </summary>
            private void spCOM_DataReceived(object sender, SerialDataReceivedEventArgs e)
            {
                try
                {
                    switch (e.EventType)
                    {
                        case SerialData.Chars:
                            // There are Data in a buffer now.
                            SerialPort comPort = (SerialPort)sender;
                            byte[] buffer = new byte[comPort.BytesToRead];
                            comPort.Read(buffer, 0, buffer.GetLength(0));

                            switch (this.enCurrentState)
                            {
                                default:
                                    break;
                            }

                            break;
                        case SerialData.Eof:
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Every error case only breaks, and the catch swallows any exception.
            /// </summary>
            private void spCOM_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
            {
                try
                {
                    switch (e.EventType)
                    {
                        case SerialError.RXOver:
                            // Occurs when there is an overflow of the input buffer, either because the input queue is full 
                            // or an an attempt was made to insert a character past the end of the input queue. This also 
                            // happens if you are sending in an AT command and PWR is off so the RTS line will not be 
                            // toggling on the RTS.
                            break;

                        case SerialError.Overrun:
                            // Occurs when a character buffer overrun has occured. The next character is lost. 

                            break;

                        case SerialError.RXParity:
                            // Occurs when the parity of the incoming data does not match the port's expected parity.This 
                            // is different from the hardware parity as the DTE and DCE can have selected different parity 
                            // and therefore different expectations.
                            break;

                        case SerialError.Frame:
                            // Occurs when there is a framing error detected in the incoming data.This indicates a bad cable 
                            // or bad external hardware. This happens especially if there is no ground connection to the 
                            // serial port.
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Every pin change case only breaks, so nothing is reported.
            /// </summary>
            private void spCOM_PinChanged(object sender, SerialPinChangedEventArgs e)
            {
                try
                {
                    switch (e.EventType)
                    {
                        case SerialPinChange.CDChanged:
                            break;
                        case SerialPinChange.Break:
                            break;
                        case SerialPinChange.CtsChanged:
                            break;
                        case SerialPinChange.DsrChanged:
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }
            #endregion
        }
        #endregion SerialPortClass
    }
}
