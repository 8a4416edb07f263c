using System;
using System.Collections;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace SoltaBex
{
   #region Modem class
   /// <summary>
   /// Keeps one serial port and its settings per port number, where the port number is the byte
   /// after "COM" in the port name. Index 0 is never set up.
   /// </summary>
   public class CModem
   {
      private struct ModemProperty
      {
         public string sPhoneNumber;
         public ModemDialMode enDialMode;
         public ModemVolume enSpeakerVolume;
         public bool bDtrEnable;
         public bool bRtsEnable;
      }

      /// <summary>
      /// Used by a job to hand an opened port back to this class, or to take a closed one out of
      /// the table.
      /// </summary>
      private delegate void SerialPortAcceptNewConnectionEventDelegate(ushort usPortNumber, SerialPort cSerialPort);

      #region Class variables
      /// <summary>
      /// A slot is non-null only between AcceptNewConnectionEvent and CloseExistConnectionEvent.
      /// ConnectionCount counts these slots.
      /// </summary>
      private SerialPort[] cSerialPort;
      private int[] nBaudRate;
      private int[] nDelay;
      private Parity[] enParity;
      private CommunicationCurrentState[] enCurrentState;
      private int[] nWaitForModemCommunication;
      private int[] nWaitForModemDialing;
      private bool[] bBusyState;
      private ModemProperty[] stModemProperty;
      #endregion

      #region Public functions
      /// <summary>
      /// Every table has 256 slots so that any byte port number is a valid index. Slot 0 keeps the
      /// language defaults and not the defaults set below.
      /// </summary>
      public CModem()
      {
         int i;

         cSerialPort = new SerialPort[256];
         nBaudRate = new int[256];
         nDelay = new int[256];
         enParity = new Parity[256];
         enCurrentState = new CommunicationCurrentState[256];
         nWaitForModemCommunication = new int[256];
         nWaitForModemDialing = new int[256];
         bBusyState = new bool[256];

         // The empty handlers keep each event non-null, so calls such as ChannelStateChanged(...)
         // never find the event null, even when no caller has subscribed.
         ChannelStateChanged += new SerialPortChannelStateChangedEventDelegate(CModem_ChannelStateChanged);

         DataReceivedEvent += new SerialPortDataReceivedEventDelegate(CModem_DataReceivedEvent);

         ExceptionOccurred += new SerialPortExceptionEventDelegate(CModem_ExceptionOccurred);

         stModemProperty = new ModemProperty[256];

         // Starts at 1 because "COM0" is never used. The defaults are 600 baud, 50 ms between
         // bytes, a 2 s command wait and a 90 s dial wait.
         for (i = 1; i < 256; i++)
         {
            cSerialPort[i] = null;
            nBaudRate[i] = 600;
            nDelay[i] = 50;
            enParity[i] = Parity.None;
            enCurrentState[i] = CommunicationCurrentState.Unspecified;
            nWaitForModemCommunication[i] = 2000;
            nWaitForModemDialing[i] = 90000;
            bBusyState[i] = false;
            stModemProperty[i].sPhoneNumber = "";
            stModemProperty[i].enSpeakerVolume = ModemVolume.Low;
            stModemProperty[i].enDialMode = ModemDialMode.Tone;
            stModemProperty[i].bDtrEnable = true;
            stModemProperty[i].bRtsEnable = true;
         }
      }

      private void CModem_ExceptionOccurred(ushort usPortNumber, ExceptionType enException, string sMessage)
      {
      }

      private void CModem_DataReceivedEvent(ushort usPortNumber, byte[] byData)
      {
      }

      private void CModem_ChannelStateChanged(ushort usPortNumber, CommunicationCurrentState enNewState)
      {
      }

      public void SetPortBaudrate(byte byPortNumber, int nBaudRateValue)
      {
         nBaudRate[byPortNumber] = nBaudRateValue;
      }

      public void SetPortDelay(byte byPortNumber, int nDelayValue)
      {
         nDelay[byPortNumber] = nDelayValue;
      }

      public CommunicationCurrentState GetPortState(byte byPortNumber)
      {
         return enCurrentState[byPortNumber];
      }

      /// <summary>
      /// Returns the live array, so a caller sees later changes and can also overwrite states.
      /// </summary>
      public CommunicationCurrentState[] GetAllPortState()
      {
         return enCurrentState;
      }

      public void SetModemOperationsWaiting(byte byPortNumber, int nWaitForModemCommunicationValue, int nWaitForModemDialingValue)
      {
         nWaitForModemCommunication[byPortNumber] = nWaitForModemCommunicationValue;
         nWaitForModemDialing[byPortNumber] = nWaitForModemDialingValue;
      }

      /// <summary>
      /// DTR and RTS are always set back to true here. No public member can turn them off.
      /// </summary>
      public void SetModemProperty(byte byPortNumber, string sPhoneNumber, ModemDialMode enDialMode, ModemVolume enSpeakerVolume)
      {
         stModemProperty[byPortNumber].sPhoneNumber = sPhoneNumber;
         stModemProperty[byPortNumber].enSpeakerVolume = enSpeakerVolume;
         stModemProperty[byPortNumber].enDialMode = enDialMode;
         stModemProperty[byPortNumber].bDtrEnable = true;
         stModemProperty[byPortNumber].bRtsEnable = true;

      }

      /// <summary>
      /// Gets count of current Modem connections.
      /// </summary>
      public int ConnectionCount
      {
         get
         {
            int nConnectionCount = 0;

            for (int i = 1; i < 256; i++)
            {
               if (cSerialPort[i] != null)
               {
                  nConnectionCount++;
               }
            }

            return nConnectionCount;
         }
      }
      #endregion

      #region EventHandlers
      /// <summary>
      /// Modem data receiving event.
      /// </summary>
      public event SerialPortDataReceivedEventDelegate DataReceivedEvent;

      /// <summary>
      /// Modem state changed event.
      /// </summary>
      public event SerialPortChannelStateChangedEventDelegate ChannelStateChanged;

      /// <summary>
      /// Modem exception event.
      /// </summary>
      public event SerialPortExceptionEventDelegate ExceptionOccurred;
      #endregion

      #region Outbound functions
      /// <summary>
      /// The port number is cast to byte, so 256 becomes 0 and 257 becomes 1.
      /// </summary>
      public void SendData(ushort usPortNumber, string sDummy, byte[] byData)
      {
         SendData((byte)usPortNumber, byData);
      }

      /// <summary>
      /// Waits for any earlier send on the same port and then sends on the calling thread, so the
      /// call returns only after all bytes have been written.
      /// </summary>
      public void SendData(byte byPortNumber, byte[] byData)
      {
         try
         {
            // I prepare the job for start. I am providing the received event handler to the SerialPortJobClass class
            // so the SerialPortJobClass class can trigger this event any time it deems appropriate.
            SerialPortJobClass cSerialPortJob = new SerialPortJobClass(cSerialPort[byPortNumber], enCurrentState[byPortNumber]);
            cSerialPortJob.byPortNumber = byPortNumber;
            cSerialPortJob.byData = byData;
            cSerialPortJob.nDelayBetweenBytes = nDelay[byPortNumber];
            cSerialPortJob.CurrentStateChangedEvent += new SerialPortChannelStateChangedEventDelegate(CurrentStateChangedEvent);
            cSerialPortJob.AcceptNewConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(AcceptNewConnectionEvent);
            cSerialPortJob.CloseExistConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(CloseExistConnectionEvent);
            cSerialPortJob.BusyStateChangedEvent += new SerialPortBusyStateChangedDelegate(BusyStateChangedEvent);

            // Waiting for job ends
            do { Application.DoEvents(); } while (bBusyState[byPortNumber]);

            // Set before Send. The finally block in Send always clears it, even when the write
            // fails.
            bBusyState[byPortNumber] = true;

            cSerialPortJob.Send();
         }
         catch (Exception ex)
         {
            ExceptionOccurred(byPortNumber, ExceptionType.StartingSendThreadFailed, ex.ToString());
            Application.DoEvents();
         }
      }

      public void Connect(ushort usPortNumber, string sDummy, bool bDummy)
      {
         Connect((byte)usPortNumber);
      }

      /// <summary>
      /// Runs the whole setup and dial sequence on the calling thread. With the default waits this
      /// can block for up to about 6 × 2 s + 90 s.
      /// </summary>
      public void Connect(byte byPortNumber)
      {
         try
         {
            // I prepare the job for start. I am providing the received event handler to the SerialPortJobClass class
            // so the SerialPortJobClass class can trigger this event any time it deems appropriate.
            SerialPortJobClass cSerialPortJob = new SerialPortJobClass(cSerialPort[byPortNumber], enCurrentState[byPortNumber]);
            cSerialPortJob.byPortNumber = byPortNumber;
            cSerialPortJob.nBaudRate = nBaudRate[byPortNumber];
            cSerialPortJob.enParity = enParity[byPortNumber];
            cSerialPortJob.bDtrEnable = stModemProperty[byPortNumber].bDtrEnable;
            cSerialPortJob.bRtsEnable = stModemProperty[byPortNumber].bRtsEnable;
            cSerialPortJob.sPhoneNumber = stModemProperty[byPortNumber].sPhoneNumber;
            cSerialPortJob.enDialMode = stModemProperty[byPortNumber].enDialMode;
            cSerialPortJob.enSpeakerVolume = stModemProperty[byPortNumber].enSpeakerVolume;
            cSerialPortJob.nWaitForModemCommunication = nWaitForModemCommunication[byPortNumber];
            cSerialPortJob.nWaitForModemDialing = nWaitForModemDialing[byPortNumber];
            cSerialPortJob.CurrentStateChangedEvent += new SerialPortChannelStateChangedEventDelegate(CurrentStateChangedEvent);
            cSerialPortJob.AcceptNewConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(AcceptNewConnectionEvent);
            cSerialPortJob.CloseExistConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(CloseExistConnectionEvent);

            cSerialPortJob.Connect();
         }
         catch (Exception ex)
         {
            ExceptionOccurred(byPortNumber, ExceptionType.StartingConnectThreadFailed, ex.ToString());
            Application.DoEvents();
         }
      }

      public void Disconnect(ushort usPortNumber, string sDummy, bool bDummy)
      {
         Disconnect((byte)usPortNumber);
      }

      public void Disconnect(byte byPortNumber)
      {
         try
         {
            // I prepare the job for start. I am providing the received event handler to the SerialPortJobClass class
            // so the SerialPortJobClass class can trigger this event any time it deems appropriate.
            SerialPortJobClass cSerialPortJob = new SerialPortJobClass(cSerialPort[byPortNumber], enCurrentState[byPortNumber]);
            cSerialPortJob.byPortNumber = byPortNumber;
            cSerialPortJob.CurrentStateChangedEvent += new SerialPortChannelStateChangedEventDelegate(CurrentStateChangedEvent);
            cSerialPortJob.AcceptNewConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(AcceptNewConnectionEvent);
            cSerialPortJob.CloseExistConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(CloseExistConnectionEvent);

            cSerialPortJob.Disconnect();
         }
         catch (Exception ex)
         {
            ExceptionOccurred(byPortNumber, ExceptionType.StartingDisconnectThreadFailed, ex.ToString());
            Application.DoEvents();
         }
      }
      #endregion

      #region event handlers of local serial ports

      /// <summary>
      /// Takes the port out of the table. The SerialPort object is closed but not disposed, and its
      /// handlers stay attached.
      /// </summary>
      private void CloseExistConnectionEvent(ushort usPortNumber, SerialPort cSerialPortValue)
      {
         cSerialPortValue.Close();
         cSerialPort[usPortNumber] = null;

         Application.DoEvents();
      }

      /// <summary>
      /// The modem_* handlers are attached here while the job's spCOM_* handlers are still
      /// attached. During connecting and dialing, both sets see the same DataReceived event.
      /// </summary>
      private void AcceptNewConnectionEvent(ushort usPortNumber, SerialPort cSerialPortValue)
      {
         // I assign the receive, error and pin events handler
         cSerialPortValue.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(modem_DataReceived);
         cSerialPortValue.PinChanged += new System.IO.Ports.SerialPinChangedEventHandler(modem_PinChanged);
         cSerialPortValue.ErrorReceived += new System.IO.Ports.SerialErrorReceivedEventHandler(modem_ErrorReceived);
         cSerialPort[usPortNumber] = cSerialPortValue;

         Application.DoEvents();
      }

      /// <summary>
      /// The stored state is updated before the event is raised, so a handler that calls
      /// GetPortState sees the new value.
      /// </summary>
      private void CurrentStateChangedEvent(ushort usPortNumber, CommunicationCurrentState enNewState)
      {
         enCurrentState[usPortNumber] = enNewState;

         ChannelStateChanged((byte)usPortNumber, enNewState);

         Application.DoEvents();
      }

      private void BusyStateChangedEvent(ushort usPortNumber, bool bBusy)
      {
         bBusyState[usPortNumber] = bBusy;
         Application.DoEvents();
      }

      /// <summary>
      /// On data received, check to see what the communication 
      /// state is.  If the communication state is normal (Connected),
      /// then process the messages as normal.  Fire the DataReceivedEvent
      /// to notify the delegates.
      /// 
      /// If communicationState is not in normal (Connected) state do not
      /// process the received data.
      /// </summary>
      /// <param name="sender">.NET defined device object representing
      /// the .NET serial port object</param>
      /// <param name="e">.NET defined Event arguments object</param>
      private void modem_DataReceived(object sender, SerialDataReceivedEventArgs e)
      {
         // Stays 0 if the failure happens before the port name is parsed, so the error is then
         // reported for port 0.
         byte byPortNumber = 0;

         try
         {
            SerialPort cSerialPort = (SerialPort)sender;

            // I implemented only for receiving a characters.
            switch (e.EventType)
            {
               case System.IO.Ports.SerialData.Chars:
                  // Derives the index from the port name, for example "COM12" gives 12. Names that
                  // do not start with three letters and a number from 0 to 255 throw here.
                  byPortNumber = byte.Parse(cSerialPort.PortName.Substring(3).Trim());

                  // Modem replies during setup go only to the job's own handler and are not passed
                  // on to subscribers.
                  switch (enCurrentState[byPortNumber])
                  {
                     case CommunicationCurrentState.Connecting:
                     case CommunicationCurrentState.Dialing:
                        // It is waiting for Ack or Nack: the reply is left unread for the job's
                        // handler, which reads it.
                        break;
                     default:
                        // BytesToRead may be 0 when the event fires, and the array is then empty.
                        // The read and the handler call still run.
                        byte[] byData = new byte[cSerialPort.BytesToRead];
                        cSerialPort.Read(byData, 0, byData.GetLength(0));

                        // Runs on the serial port's event thread, not the UI thread.
                        DataReceivedEvent(byPortNumber, byData);
                        break;
                  }

                  break;

               case System.IO.Ports.SerialData.Eof:
                  break;
            }
         }
         catch (Exception ex)
         {
            ExceptionOccurred(byPortNumber, ExceptionType.SerialPortDataReceivedFailed, ex.ToString());
            Application.DoEvents();
         }
      }

      /// <summary>
      /// I don't need to implement this function.
      /// Say i am only looking at data and state change events here
      /// but many more events are available - communication error,
      /// receive error, pin changed, etc
      /// </summary>
      /// <param name="sender">.NET defined device object representing
      /// the .NET serial port object</param>
      /// <param name="e">.NET defined Event arguments object</param>
      private void modem_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
      {
         try
         {
            switch (e.EventType)
            {
               case System.IO.Ports.SerialError.RXOver:
                  break;

               case System.IO.Ports.SerialError.Overrun:
                  break;

               case System.IO.Ports.SerialError.RXParity:
                  break;

               case System.IO.Ports.SerialError.Frame:
                  break;
            }
         }
         catch
         {
         }
      }

      /// <summary>
      /// I don't need to implement this function.
      /// Say i am only looking at data and state change events here
      /// but many more events are available - communication error,
      /// receive error, pin changed, etc
      /// </summary>
      /// <param name="sender">.NET defined device object representing
      /// the .NET serial port object</param>
      /// <param name="e">.NET defined Event arguments object</param>
      private void modem_PinChanged(object sender, SerialPinChangedEventArgs e)
      {
         try
         {
            switch (e.EventType)
            {
               case System.IO.Ports.SerialPinChange.CtsChanged:
                  break;

               case System.IO.Ports.SerialPinChange.DsrChanged:
                  break;

               case System.IO.Ports.SerialPinChange.CDChanged:
                  break;

               case System.IO.Ports.SerialPinChange.Break:
                  break;
            }
         }
         catch
         {
         }
      }
      #endregion

      #region SerialPortJobClass
      /// <summary>
      /// One instance per Connect, Disconnect or SendData call. It copies the port reference and
      /// state at creation, so its view of the port is a snapshot.
      /// </summary>
      private class SerialPortJobClass
      {
         private enum ModemResponse : byte
         {
            Unspecified = 0,
            Wait = 1,
            Ack = 2,
            Nack = 3,
            Timeout = 4,
            Canceled = 5,
         }

         private enum ConnectingState : byte
         {
            Unspecified = 0,
            SetCommandEchoOff = 1,
            SetModemResultCodesOn = 2,
            SetModemResultCodesToNumeric = 3,
            SetModemControlUntilConnect = 4,
            SetModemVolume = 5,
            SetModemReportsTypeAll = 6,
            Dialing = 7,
         }

         private ConnectingState _ConnectingState;

         #region Class members
         private SerialPort cSerialPort;
         private CommunicationCurrentState enCurrentState;
         /// <summary>
         /// Counts the reply stages in CheckModemReceivedData. After a successful ack the three
         /// flags are cleared together.
         /// </summary>
         private bool[] bComplete = new bool[3];

         public byte byPortNumber;
         public byte[] byData;
         public int nDelayBetweenBytes;
         public int nBaudRate;
         public Parity enParity;
         public bool bDtrEnable;
         public bool bRtsEnable;
         public string sPhoneNumber;
         public ModemDialMode enDialMode;
         public ModemVolume enSpeakerVolume;
         public int nWaitForModemCommunication;
         public int nWaitForModemDialing;

         private System.Threading.EventWaitHandle _eventAck;
         private System.Threading.EventWaitHandle _eventNack;
         /// <summary>
         /// Index 0 is Ack and index 1 is Nack. WaitAny returns that index, or
         /// WaitHandle.WaitTimeout on timeout. The "case 2" branches never match this two-handle
         /// array.
         /// </summary>
         private WaitHandle[] _eventArray;
         #endregion

         /// <summary>
         /// This event handler about the serial port status.
         /// SerialPortJobClass classs triggers this event handler and lets the user cope with it any way he/she wants.
         /// </summary>
         public event SerialPortChannelStateChangedEventDelegate CurrentStateChangedEvent;

         public event SerialPortAcceptNewConnectionEventDelegate AcceptNewConnectionEvent;

         public event SerialPortAcceptNewConnectionEventDelegate CloseExistConnectionEvent;

         public event SerialPortBusyStateChangedDelegate BusyStateChangedEvent;

         public SerialPortJobClass(SerialPort cSerialPortValue, CommunicationCurrentState enCurrentStateValue)
         {
            // The Serial port passed from upper module. This serial port has not been opened yet.
            cSerialPort = cSerialPortValue;
            enCurrentState = enCurrentStateValue;
            _ConnectingState = ConnectingState.Unspecified;

            byPortNumber = 0;
            byData = null;
            nDelayBetweenBytes = 0;
            nBaudRate = 600;
            enParity = Parity.None;
            bDtrEnable = true;
            bRtsEnable = true;
            sPhoneNumber = "";
            enDialMode = ModemDialMode.Tone;
            enSpeakerVolume = ModemVolume.Low;
            nWaitForModemCommunication = 2000;
            nWaitForModemDialing = 90000;

            // These are auto-reset events, so each signal releases one WaitAny and is then used
            // up.
            _eventAck = new AutoResetEvent(false);
            _eventNack = new AutoResetEvent(false);
            _eventArray = new WaitHandle[2];
            _eventArray[0] = _eventAck;
            _eventArray[1] = _eventNack;
         }

         /// <summary>
         /// Send task function
         /// </summary>
         public void Send()
         {
            try
            {
               if (cSerialPort != null)
               {
                  // I send the data one by one
                  for (int i = byData.GetLowerBound(0); i <= byData.GetUpperBound(0); i++)
                  {
                     cSerialPort.Write(byData, i, 1);

                     Thread.Sleep(nDelayBetweenBytes);
                  }
               }
            }
            catch
            {
               // The port is free again before the disconnect pumps messages. This runs on its own
               // copy of the port, so Disconnect closes and removes the port through
               // CloseExistConnectionEvent.
               BusyStateChangedEvent(byPortNumber, false);
               Disconnect();
            }
            finally
            {
               // This always runs, so SendData on the same port does not stay locked after a
               // failure.
               BusyStateChangedEvent(byPortNumber, false);
            }
         }

         public void Connect()
         {
            try
            {
               // Check if the port is already opened. Sometimes, it may be left open when error occurs.
               if (cSerialPort == null &&
                   enCurrentState != CommunicationCurrentState.Connecting &&
                   enCurrentState != CommunicationCurrentState.Dialing)
               {
                  _ConnectingState = ConnectingState.Unspecified;
                  enCurrentState = CommunicationCurrentState.Connecting;
                  CurrentStateChanged();

                  // Create the SerialPort
                  cSerialPort = new SerialPort();
                  // Set the port paremeters.
                  cSerialPort.PortName = "COM" + byPortNumber.ToString().Trim();

                  if (!cSerialPort.IsOpen)
                  {
                     cSerialPort.BaudRate = nBaudRate;
                     cSerialPort.DataBits = 8;
                     cSerialPort.DiscardNull = false;
                     cSerialPort.DtrEnable = bDtrEnable;
                     cSerialPort.RtsEnable = bRtsEnable;
                     cSerialPort.StopBits = StopBits.One;
                     // A threshold of 1 raises DataReceived for every byte that arrives, so
                     // replies can come in over several events.
                     cSerialPort.ReceivedBytesThreshold = 1;
                     cSerialPort.Encoding = Encoding.ASCII;
                     cSerialPort.Handshake = Handshake.None;
                     cSerialPort.Parity = enParity;
                     cSerialPort.Open();

                     // I assign the receive, error and pin events handler
                     cSerialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(spCOM_DataReceived);
                     cSerialPort.PinChanged += new System.IO.Ports.SerialPinChangedEventHandler(spCOM_PinChanged);
                     cSerialPort.ErrorReceived += new System.IO.Ports.SerialErrorReceivedEventHandler(spCOM_ErrorReceived);
                     AcceptNewConnectionEvent(byPortNumber, cSerialPort);

                     int nResult;
                     // Set to Ack at the start so that the first command block runs. Each later
                     // block runs only if the one before it got Ack.
                     ModemResponse enModemResponse = ModemResponse.Ack;
                     ArrayList alCommand = new ArrayList();
                     byte[] byNumberToDial;
                     int i;

//*************************************************************************************************

                     if (enModemResponse == ModemResponse.Ack)
                     {
                        // Command Echo Off
                        _ConnectingState = ConnectingState.SetCommandEchoOff;

                        alCommand.Clear();
                        alCommand.Add((byte)65); // <A>
                        alCommand.Add((byte)84); // <T>
                        alCommand.Add((byte)69); // <E>
                        alCommand.Add((byte)48); // <0>
                        alCommand.Add((byte)13); // <CR>
                        alCommand.Add((byte)10); // <LF>

                        cSerialPort.Write((byte[])alCommand.ToArray(typeof(byte)), 0, alCommand.Count);
                        Application.DoEvents();

                        nResult = WaitHandle.WaitAny(_eventArray, nWaitForModemCommunication, true);

                        switch (nResult)
                        {
                           case 0:
                              enModemResponse = ModemResponse.Ack;
                              break;
                           case 1:
                              enModemResponse = ModemResponse.Nack;
                              break;
                           case 2:
                              enModemResponse = ModemResponse.Canceled;
                              break;
                           default:
                              enModemResponse = ModemResponse.Timeout;
                              break;
                        }
                     }

//*************************************************************************************************

                     if (enModemResponse == ModemResponse.Ack)
                     {
                        // Modem Result Codes On
                        _ConnectingState = ConnectingState.SetModemResultCodesOn;

                        alCommand.Clear();
                        alCommand.Add((byte)65); // <A>
                        alCommand.Add((byte)84); // <T>
                        alCommand.Add((byte)81); // <Q>
                        alCommand.Add((byte)48); // <0>
                        alCommand.Add((byte)13); // <CR>
                        alCommand.Add((byte)10); // <LF>

                        cSerialPort.Write((byte[])alCommand.ToArray(typeof(byte)), 0, alCommand.Count);
                        Application.DoEvents();

                        nResult = WaitHandle.WaitAny(_eventArray, nWaitForModemCommunication, true);

                        switch (nResult)
                        {
                           case 0:
                              enModemResponse = ModemResponse.Ack;
                              break;
                           case 1:
                              enModemResponse = ModemResponse.Nack;
                              break;
                           case 2:
                              enModemResponse = ModemResponse.Canceled;
                              break;
                           default:
                              enModemResponse = ModemResponse.Timeout;
                              break;
                        }
                     }

//*************************************************************************************************

                     if (enModemResponse == ModemResponse.Ack)
                     {
                        // Modem Result Codes To Numeric
                        _ConnectingState = ConnectingState.SetModemResultCodesToNumeric;

                        alCommand.Clear();
                        alCommand.Add((byte)65); // <A>
                        alCommand.Add((byte)84); // <T>
                        alCommand.Add((byte)86); // <V>
                        alCommand.Add((byte)48); // <0>
                        alCommand.Add((byte)13); // <CR>
                        alCommand.Add((byte)10); // <LF>

                        cSerialPort.Write((byte[])alCommand.ToArray(typeof(byte)), 0, alCommand.Count);
                        Application.DoEvents();

                        nResult = WaitHandle.WaitAny(_eventArray, nWaitForModemCommunication, true);

                        switch (nResult)
                        {
                           case 0:
                              enModemResponse = ModemResponse.Ack;
                              break;
                           case 1:
                              enModemResponse = ModemResponse.Nack;
                              break;
                           case 2:
                              enModemResponse = ModemResponse.Canceled;
                              break;
                           default:
                              enModemResponse = ModemResponse.Timeout;
                              break;
                        }
                     }

//*************************************************************************************************

                     if (enModemResponse == ModemResponse.Ack)
                     {
                        // Modem Control Until Connect
                        _ConnectingState = ConnectingState.SetModemControlUntilConnect;

                        alCommand.Clear();
                        alCommand.Add((byte)65); // <A>
                        alCommand.Add((byte)84); // <T>
                        alCommand.Add((byte)77); // <M>
                        alCommand.Add((byte)49); // <1>
                        alCommand.Add((byte)13); // <CR>
                        alCommand.Add((byte)10); // <LF>

                        cSerialPort.Write((byte[])alCommand.ToArray(typeof(byte)), 0, alCommand.Count);
                        Application.DoEvents();

                        nResult = WaitHandle.WaitAny(_eventArray, nWaitForModemCommunication, true);

                        switch (nResult)
                        {
                           case 0:
                              enModemResponse = ModemResponse.Ack;
                              break;
                           case 1:
                              enModemResponse = ModemResponse.Nack;
                              break;
                           case 2:
                              enModemResponse = ModemResponse.Canceled;
                              break;
                           default:
                              enModemResponse = ModemResponse.Timeout;
                              break;
                        }
                     }

//*************************************************************************************************

                     if (enModemResponse == ModemResponse.Ack)
                     {
                        // Modem Volume
                        _ConnectingState = ConnectingState.SetModemVolume;

                        alCommand.Clear();
                        alCommand.Add((byte)65); // <A>
                        alCommand.Add((byte)84); // <T>
                        alCommand.Add((byte)76); // <L>
                        // Adds the raw enum value as the character after "ATL". The ModemVolume
                        // values must therefore be ASCII character codes.
                        alCommand.Add((byte)enSpeakerVolume);
                        alCommand.Add((byte)13); // <CR>
                        alCommand.Add((byte)10); // <LF>

                        cSerialPort.Write((byte[])alCommand.ToArray(typeof(byte)), 0, alCommand.Count);
                        Application.DoEvents();

                        nResult = WaitHandle.WaitAny(_eventArray, nWaitForModemCommunication, true);

                        switch (nResult)
                        {
                           case 0:
                              enModemResponse = ModemResponse.Ack;
                              break;
                           case 1:
                              enModemResponse = ModemResponse.Nack;
                              break;
                           case 2:
                              enModemResponse = ModemResponse.Canceled;
                              break;
                           default:
                              enModemResponse = ModemResponse.Timeout;
                              break;
                        }
                     }

//*************************************************************************************************

                     if (enModemResponse == ModemResponse.Ack)
                     {
                        // Modem reports type All
                        _ConnectingState = ConnectingState.SetModemReportsTypeAll;

                        alCommand.Clear();
                        alCommand.Add((byte)65); // <A>
                        alCommand.Add((byte)84); // <T>
                        alCommand.Add((byte)88); // <X>
                        alCommand.Add((byte)52); // <4>
                        alCommand.Add((byte)13); // <CR>
                        alCommand.Add((byte)10); // <LF>

                        cSerialPort.Write((byte[])alCommand.ToArray(typeof(byte)), 0, alCommand.Count);
                        Application.DoEvents();

                        nResult = WaitHandle.WaitAny(_eventArray, nWaitForModemCommunication, true);

                        switch (nResult)
                        {
                           case 0:
                              enModemResponse = ModemResponse.Ack;
                              break;
                           case 1:
                              enModemResponse = ModemResponse.Nack;
                              break;
                           case 2:
                              enModemResponse = ModemResponse.Canceled;
                              break;
                           default:
                              enModemResponse = ModemResponse.Timeout;
                              break;
                        }
                     }

//*************************************************************************************************

                     if (enModemResponse == ModemResponse.Ack)
                     {
                        // Dialing
                        _ConnectingState = ConnectingState.Dialing;

                        alCommand.Clear();
                        // The state changes to Dialing before the number is sent. From then on,
                        // the outer handler ignores received data.
                        enCurrentState = CommunicationCurrentState.Dialing;
                        CurrentStateChanged();

                        // Convert number to byte[]
                        byNumberToDial = new byte[sPhoneNumber.Length];
                        for (i = 0; i < sPhoneNumber.Length; i++)
                        {
                           // Each char is cut to its low byte. This only gives the right result
                           // for ASCII digits and dial symbols.
                           byNumberToDial[i] = (byte)sPhoneNumber[i];
                           Application.DoEvents();
                        }

                        alCommand.Add((byte)65); // <A>
                        alCommand.Add((byte)84); // <T>
                        alCommand.Add((byte)68); // <D>
                        // Adds the raw enum value as the character after "ATD". The ModemDialMode
                        // values must therefore be ASCII character codes.
                        alCommand.Add((byte)enDialMode); // Dial mode
                        foreach (byte by in byNumberToDial)
                        {
                           alCommand.Add(by);
                           Application.DoEvents();
                        }
                        alCommand.Add((byte)13); // <CR>
                        alCommand.Add((byte)10); // <LF>

                        // Send Dial Command
                        cSerialPort.Write((byte[])alCommand.ToArray(typeof(byte)), 0, alCommand.Count);
                        Application.DoEvents();

                        // Uses the longer dial wait, because the connect result code comes only
                        // after the call is answered.
                        nResult = WaitHandle.WaitAny(_eventArray, nWaitForModemDialing, true);

                        switch (nResult)
                        {
                           case 0:
                              enModemResponse = ModemResponse.Ack;
                              break;
                           case 1:
                              enModemResponse = ModemResponse.Nack;
                              break;
                           case 2:
                              enModemResponse = ModemResponse.Canceled;
                              break;
                           default:
                              enModemResponse = ModemResponse.Timeout;
                              break;
                        }
                     }

                     // Reset Connection State
                     _ConnectingState = ConnectingState.Unspecified;

                     // On Ack the job's parsing handlers are removed, so later data reaches
                     // callers only through modem_DataReceived.
                     if (enModemResponse == ModemResponse.Ack)
                     {
                        enCurrentState = CommunicationCurrentState.Connected;
                        cSerialPort.DataReceived -= new System.IO.Ports.SerialDataReceivedEventHandler(spCOM_DataReceived);
                        cSerialPort.PinChanged -= new System.IO.Ports.SerialPinChangedEventHandler(spCOM_PinChanged);
                        cSerialPort.ErrorReceived -= new System.IO.Ports.SerialErrorReceivedEventHandler(spCOM_ErrorReceived);
                        CurrentStateChanged();
                     }
                     else
                     {
                        // Canceled sends no state event. Only Nack and Timeout report Failed and
                        // Timeout.
                        if (cSerialPort.IsOpen)
                        {
                           cSerialPort.Close();
                        }

                        CloseExistConnectionEvent(byPortNumber, cSerialPort);

                        if (enModemResponse == ModemResponse.Nack)
                        {
                           enCurrentState = CommunicationCurrentState.Failed;
                           CurrentStateChanged();
                        }
                        else if (enModemResponse == ModemResponse.Timeout)
                        {
                           enCurrentState = CommunicationCurrentState.Timeout;
                           CurrentStateChanged();
                        }
                     }
                  }
                  else if (enCurrentState != CommunicationCurrentState.Connected)
                  {
                     // A port left open by an error is closed and taken out of the table. A
                     // connected port is left as it is. Failed is reported even if a connect is
                     // already in progress.
                     if (cSerialPort != null)
                     {
                        CloseExistConnectionEvent(byPortNumber, cSerialPort);
                        Application.DoEvents();
                     }
                     enCurrentState = CommunicationCurrentState.Failed;
                     CurrentStateChanged();
                  }
               }
            }
            catch
            {
               // A port that fails during the connect is closed here and taken out of the owner's
               // table.
               if (cSerialPort != null)
               {
                  CloseExistConnectionEvent(byPortNumber, cSerialPort);
                  Application.DoEvents();
               }
               enCurrentState = CommunicationCurrentState.Failed;
               CurrentStateChanged();
            }
         }

         public void Disconnect()
         {
            try
            {
               // Check if the port is already closed. Sometimes, it may be left closed when error occurs.
               if (cSerialPort != null && enCurrentState != CommunicationCurrentState.Disconnecting)
               {
                  enCurrentState = CommunicationCurrentState.Disconnecting;
                  CurrentStateChanged();

                  if (cSerialPort.IsOpen)
                  {
                     cSerialPort.Close();
                  }

                  CloseExistConnectionEvent(byPortNumber, cSerialPort);

                  enCurrentState = CommunicationCurrentState.Disconnected;
                  CurrentStateChanged();
               }
            }
            catch
            {
               // Force close the port
               CloseExistConnectionEvent(byPortNumber, cSerialPort);
            }
         }

         /// <summary>
         /// Throw a ChannelStateChanged event.
         /// </summary>
         private void CurrentStateChanged()
         {
            CurrentStateChangedEvent(byPortNumber, enCurrentState);
         }

         /// <summary>
         /// During the six setup commands, any received byte counts as success. While dialing, the
         /// first two bytes count and then a CR completes the reply. In numeric mode, "1" CR fits
         /// this pattern.
         /// </summary>
         private void CheckModemReceivedData(byte[] byData)
         {
            foreach (byte by in byData)
            {
               switch (_ConnectingState)
               {
                  case ConnectingState.Unspecified:
                     break;

                  case ConnectingState.SetCommandEchoOff:
                     bComplete[0] = true;
                     bComplete[1] = true;
                     bComplete[2] = true;
                     break;

                  case ConnectingState.SetModemResultCodesOn:
                     bComplete[0] = true;
                     bComplete[1] = true;
                     bComplete[2] = true;
                     break;

                  case ConnectingState.SetModemResultCodesToNumeric:
                     bComplete[0] = true;
                     bComplete[1] = true;
                     bComplete[2] = true;
                     break;

                  case ConnectingState.SetModemControlUntilConnect:
                     bComplete[0] = true;
                     bComplete[1] = true;
                     bComplete[2] = true;
                     break;

                  case ConnectingState.SetModemVolume:
                     bComplete[0] = true;
                     bComplete[1] = true;
                     bComplete[2] = true;
                     break;

                  case ConnectingState.SetModemReportsTypeAll:
                     bComplete[0] = true;
                     bComplete[1] = true;
                     bComplete[2] = true;
                     break;

                  case ConnectingState.Dialing:
                     if (!bComplete[0])
                     {
                        bComplete[0] = true;
                     }
                     else if (!bComplete[1])
                     {
                        bComplete[1] = true;
                     }
                     else if (!bComplete[2] && by == 13)
                     {
                        bComplete[2] = true;
                     }
                     break;
               }
            }

            // A finished reply signals Ack once: the rest of its bytes count for no command. A
            // chunk that does not finish the reply waits for the next one, unless its CR ends the
            // reply unfinished, which signals Nack.
            if (bComplete[0] && bComplete[1] && bComplete[2])
            {
               bComplete[0] = false;
               bComplete[1] = false;
               bComplete[2] = false;
               _eventAck.Set();
               _ConnectingState = ConnectingState.Unspecified;
            }
            else if (_ConnectingState != ConnectingState.Unspecified && Array.IndexOf(byData, (byte)13) >= 0)
            {
               _eventNack.Set();
            }
         }
         #region event handlers of local serial port

         /// <summary>
         /// On data received, check to see what the communication 
         /// state is.  While the modem is connecting or dialing,
         /// the received data is checked for the modem responses.
         /// </summary>
         /// <param name="sender">.NET defined device object representing
         /// the .NET serial port object</param>
         /// <param name="e">.NET defined Event arguments object</param>
         private void spCOM_DataReceived(object sender, SerialDataReceivedEventArgs e)
         {
            try
            {
               SerialPort cSerialPort = (SerialPort)sender;

               // I implemented only for receiving a characters.
               switch (e.EventType)
               {
                  case System.IO.Ports.SerialData.Chars:
                     byte[] byData = new byte[cSerialPort.BytesToRead];
                     cSerialPort.Read(byData, 0, byData.GetLength(0));

                     // Uses the state held by this job, which Connect sets itself, not the owner's
                     // table.
                     switch (enCurrentState)
                     {
                        case CommunicationCurrentState.Connecting:
                        case CommunicationCurrentState.Dialing:
                           CheckModemReceivedData(byData);
                           break;
                     }
                     break;

                  case System.IO.Ports.SerialData.Eof:
                     break;
               }
            }
            catch { }
         }

         /// <summary>
         /// I don't need to implement this function.
         /// Say i am only looking at data and state change events here
         /// but many more events are available - communication error,
         /// receive error, pin changed, etc
         /// </summary>
         /// <param name="sender">.NET defined device object representing
         /// the .NET serial port object</param>
         /// <param name="e">.NET defined Event arguments object</param>
         private void spCOM_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
         {
            try
            {
               switch (e.EventType)
               {
                  case System.IO.Ports.SerialError.RXOver:
                     break;

                  case System.IO.Ports.SerialError.Overrun:
                     break;

                  case System.IO.Ports.SerialError.RXParity:
                     break;

                  case System.IO.Ports.SerialError.Frame:
                     break;
               }
            }
            catch { }
         }

         /// <summary>
         /// I don't need to implement this function.
         /// Say i am only looking at data and state change events here
         /// but many more events are available - communication error,
         /// receive error, pin changed, etc
         /// </summary>
         /// <param name="sender">.NET defined device object representing
         /// the .NET serial port object</param>
         /// <param name="e">.NET defined Event arguments object</param>
         private void spCOM_PinChanged(object sender, SerialPinChangedEventArgs e)
         {
            try
            {
               switch (e.EventType)
               {
                  case System.IO.Ports.SerialPinChange.CtsChanged:
                     break;

                  case System.IO.Ports.SerialPinChange.DsrChanged:
                     break;

                  case System.IO.Ports.SerialPinChange.CDChanged:
                     break;

                  case System.IO.Ports.SerialPinChange.Break:
                     break;
               }
            }
            catch { }
         }
         #endregion
      }
      #endregion
   }
   #endregion
}
