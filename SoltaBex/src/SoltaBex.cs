using System;
using System.Windows.Forms;
using SoltaBex;

namespace SoltaBex
{
    /// <summary>
    /// Major class in SoltaBex that handles the SoltaBex namespace
    /// </summary>
    public class SoltaBex : UserControl
    {
        #region Fields

        /// <summary>
        ///     CDeviceConnection instance
        /// </summary>
        private CDeviceConnection cdc;

        /// <summary>
        ///     Required designer variable
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Methods And Functions

        /// <summary>
        /// Class constructor
        /// </summary>
        public SoltaBex()
        {
            //Class constructor
            InitializeComponent();
            // The custom setup runs after the designer setup, and it is the only place cdc is
            // assigned. Every public method below uses cdc without a null check and relies on this
            // constructor having run.
            InitializeCustomComponent(); 
        }

        /// <summary>
        ///     Custom initialization function
        /// </summary>
        private void InitializeCustomComponent()
        {
            // One CDeviceConnection per control. Every COM, MODEM and LAN port opened through this
            // control goes through this single instance.
            cdc = new CDeviceConnection();
            // The three handlers re-raise cdc's events from this control with the same
            // CSendReceivedData object. Subscribers to the control therefore see exactly what cdc
            // reports, through one delegate type for data, state and errors.
            cdc.DataReceivedEvent += new DataReceivedEventDelegate(cdc_DataReceivedEvent);
            cdc.ChannelStateChanged += new DataReceivedEventDelegate(cdc_ChannelStateChanged);
            cdc.ExceptionOccurred += new DataReceivedEventDelegate(cdc_ExceptionOccurred);
        }

        /// <summary>
        /// cReceivedDataObject-to propagate the exception that has occurred
        /// </summary>
        /// <param name="cReceivedDataObject">The communication and exception details that has occurred</param>
        private void cdc_ExceptionOccurred(CSendReceivedData cReceivedDataObject)
        {
            // Passes the object on unchanged, to a host that subscribed. The connection type, port,
            // address and exception fields were filled in by cdc.
            if (this.ExceptionOccurred != null)
            {
                this.ExceptionOccurred(cReceivedDataObject);
            }
        }


        /// <summary>
        /// cReceivedDataObject-to propagate the communication state change that has occurred
        /// </summary>
        /// <param name="cReceivedDataObject">The communication details and its new state </param>
        private void cdc_ChannelStateChanged(CSendReceivedData cReceivedDataObject)
        {
            if (this.ChannelStateChanged != null)
            {
                this.ChannelStateChanged(cReceivedDataObject);
            }
        }

        /// <summary>
        /// cReceivedDataObject-to propagate the communication data that has been received
        /// </summary>
        /// <param name="cReceivedDataObject">The communication details and the data that has been received</param>
        private void  cdc_DataReceivedEvent(CSendReceivedData cReceivedDataObject)
        {
            if (this.DataReceivedEvent != null)
            {
                this.DataReceivedEvent(cReceivedDataObject);
            }
        }

        #endregion

        #region SoltaBex EventHandlers

        /// <summary>
        /// Once receives data from remote side, this event is fired
        /// </summary>
        public event DataReceivedEventDelegate DataReceivedEvent;

        /// <summary>
        /// When channel state is changed, this event is fired
        /// </summary>
        public event DataReceivedEventDelegate ChannelStateChanged;

        /// <summary>
        /// Once error/exception has occurred, this event is fired
        /// </summary>
        public event DataReceivedEventDelegate ExceptionOccurred;

        #endregion

        #region SoltaBex User Interface

        #region Get

        /// <summary>
        ///     To get the version of this library
        /// </summary>
        /// <returns>Version value with decimal</returns>
        public string GetVersion()
        {
            // Control.ProductVersion comes from the version information of the assembly that holds
            // this control, not from any value kept in this class.
            return this.ProductVersion;
        }

        /// <summary>
        ///     To get the total device connection
        /// </summary>
        /// <returns>Total device connection</returns>
        /// This method can be called any time
        public int TotalConnection()
        {
            // This is the sum of the COM, MODEM and LAN counts; see
            // CDeviceConnection.TotalConnection.
            return cdc.TotalConnection();
        }


        /// <summary>
        ///     To get the total device connection per connection type
        /// </summary>
        /// <returns>Total device connection</returns>
        /// This method can be called any time
        public int TotalConnection(ConnectionType enConnectionType)
        {
            // A connection type outside COM, MODEM and LAN gives 0 rather than an error.
            return cdc.TotalConnection(enConnectionType);
        }

        #endregion      //end of get

        #region Set

        //To set communication parameter before connecting to the device

        /// <summary>
        ///     To set port baudrate of RS232/RS422 or Modem connection
        /// </summary>
        /// <param name='enConnectionType'>
        ///     To indiciate whether the device uses RS232/RS422(COM) or Modem(MODEM) connection 
        /// </param>
        /// <param name='byPortNumber'>
        ///     COM or Modem port number from 1-255
        /// </param>
        /// <param name='nBaudRateValue'>
        ///     Baud rate value
        /// </param>
        /// 
        /// <note>
        ///     This method cannot be called when the port is active
        /// </note>
        public void SetPortBaudrate(ConnectionType enConnectionType, byte byPortNumber, int nBaudRateValue)
        {
            // Only COM and MODEM act on this call. Passing LAN or any other type does nothing and
            // reports nothing.
            cdc.SetPortBaudrate(enConnectionType, byPortNumber, nBaudRateValue);
        }


        /// <summary>
        ///     To set delay for the active port after sending data 
        /// </summary>
        /// <param name='enConnectionType'>
        ///     To indiciate the connection type (COM/MODEM/LAN) 
        /// </param>
        /// <param name='usPortNumber'>
        ///     Port number from 1-65535
        /// </param>
        /// <param name='sIP'>
        ///     IP address of a client device (for LAN connection only). Leave as NULL if connection   
        ///     type other than LAN is used.
        /// </param>
        /// <param name='nDelayValue'>
        ///     Delay value in millisecond to be set
        /// </param>
        /// <note>
        ///     This method can be called any time.
        /// </note>
        public void SetPortDelay(ConnectionType enConnectionType, ushort usPortNumber, string sIP, int nDelayValue)
        {
            // For COM and MODEM the port number is cast to byte further down, so only 1-255 reach
            // the port. For LAN the full 16-bit port and sIP are used.
            cdc.SetPortDelay(enConnectionType, usPortNumber, sIP, nDelayValue);
        }

        /// <summary>
        ///     To set the connection timeout value 
        /// </summary>
        /// <param name='enConnectionType'>
        ///     To indiciate the connection type (COM/MODEM/LAN) 
        /// </param>
        /// <param name='usPortNumber'>
        ///     Port number from 1-65535
        /// </param>
        /// <param name='sIP'>
        ///     IP address of a client device (for LAN connection only). Leave as NULL if connection     
        ///     type other than LAN is used.
        /// </param>
        /// <param name='nConnectionTimeoutValue'>
        ///     Connection timout value in millisecond
        /// </param>
        /// <note>
        ///     This method can be called any time
        /// </note>
        public void SetConnectionTimeout(ConnectionType enConnectionType, ushort usPortNumber, string sIP,
                                         int nConnectionTimeoutValue)
        {
            // For MODEM this value becomes the dialing wait, and the communication wait is reset
            // to a fixed 2000. Call order against SetModemOperationsWaiting therefore decides
            // which communication wait is kept.
            cdc.SetConnectionTimeout(enConnectionType, usPortNumber, sIP, nConnectionTimeoutValue);
        }



        /// <summary>
        ///     To set the dialing property of a modem connection
        /// </summary>
        /// <param name='byPortNumber'>
        ///     Modem port number from 1-255
        /// </param>
        /// <param name='sPhoneNumber'>
        ///     Phone number to be dialed, e.g. 0123456789 
        /// </param>
        /// <param name='enDialMode'>
        ///     To set the Modem's dial mode
        /// </param>
        /// <param name='enSpeakerVolume'>
        ///     To set the Modem's speaker volume
        /// </param>
        /// <note>
        ///     This method can be called any time
        /// </note>
        public void SetModemProperty(byte byPortNumber, string sPhoneNumber, ModemDialMode enDialMode, ModemVolume enSpeakerVolume)
        {
            // Passed straight to the modem object. The number is not checked here, and the call
            // does not depend on whether the port is open.
            cdc.SetModemProperty(byPortNumber, sPhoneNumber, enDialMode, enSpeakerVolume);
        }

        /// <summary>
        ///     To set the waiting for the modem operations
        /// </summary>
        /// <param name='byPortNumber'>
        ///     Modem port number from 1-255
        /// </param>
        /// <param name='nWaitForModemCommunicationValue'>
        ///     Time value to wait for request of connection or disconnection for modem connection
        /// </param>
        /// <note>
        ///     Setting for these parameters are optional. Default value is 15 seconds.
        /// </note>
        ///     <param name='nWaitForModemDialingValue'>
        ///     Time value to wait for notification of a complete call during connection
        /// </param>
        /// <note>
        ///     Setting for these parameters are optional. Default value is 25 seconds.
        /// </note>
        /// <note>
        ///     This method can be called any time.
        /// </note>
        public void SetModemOperationsWaiting(byte byPortNumber, int nWaitForModemCommunicationValue,
                                              int nWaitForModemDialingValue)
        {
            // A later SetConnectionTimeout with ConnectionType.MODEM on the same port replaces the
            // communication wait set here with 2000. Call this afterwards if both are needed.
            cdc.SetModemOperationsWaiting(byPortNumber, nWaitForModemCommunicationValue, nWaitForModemDialingValue);
        }

        #region LocalNetwork

        /// <summary>
        ///     To set server property for LAN connection
        /// </summary>
        /// <param name='bAutomaticIPAddressDetection'>
        ///     Enable to detect server IP address automatically 
        /// </param>
        /// <param name='sServerIPAddress'>
        ///     Server IP address e.g. 203.0.113.23
        /// </param>
        /// <note>
        ///     These method can be called any time
        /// </note>
        public void SetServerProperty(bool bAutomaticIPAddressDetection, string sServerIPAddress)
        {
            // This applies to LAN only. COM and MODEM ports are not affected.
            cdc.SetServerProperty(bAutomaticIPAddressDetection, sServerIPAddress);
        }


        #endregion LocalNetwork

        #endregion      //end of set

        #region Connecton Operations

        /// <summary>
        ///     To get the present state of the selected LAN device port connection 
        /// </summary>
        /// <param name='enConnectionType'>
        ///     Type of connection - LAN/COM/MODEM
        /// </param>
        /// <param name='usPortNumber'>
        ///     COM or Modem port number from 1-255 or LAN port number from 1-65535
        /// </param>
        /// <param name='sIP'>
        ///     IP address of a client device (for LAN connection only). Leave as NULL if connection     
        ///     type other than LAN is used.
        /// </param>
        /// <returns>
        ///     Return value of the selected connection type if connection is established, else    
        ///     return closed state
        /// </returns>
        /// <remarks>
        ///     This method can be called any time
        /// </remarks>
        public CommunicationCurrentState GetPortState(ConnectionType enConnectionType, ushort usPortNumber, string sIP)
        {
            // A connection type outside COM, MODEM and LAN returns
            // CommunicationCurrentState.Unspecified, not the closed state.
            return cdc.GetPortState(enConnectionType, usPortNumber, sIP);
        }


        /// <summary>
        ///     To establish a connection with the device (COM or MODEM)
        /// </summary>
        /// <param name="enConnectionType">
        ///     To indiciate whether the device uses RS232/RS422(COM) or Modem(MODEM) connection 
        /// </param>
        /// <param name="byPortNumber">
        ///     COM or Modem port number from 1-255
        /// </param>
        public void OpenConnection(ConnectionType enConnectionType, byte byPortNumber)
        {
            // The byte port widens to ushort to reach the LAN-capable overload. COM and MODEM
            // ignore the address and role, so an empty string and false are passed.
            this.OpenConnection(enConnectionType, byPortNumber,"", false);
        }

         
        /// <summary>
        ///     To establish a connection with the device in server mode (LAN)
        /// </summary>
        /// <param name="enConnectionType">
        ///     Connection Type-LAN (in this case)
        /// </param>
        /// <param name="usPortNumber">
        ///     Port number from 1-65535
        /// </param>
        /// <param name="sIP">
        ///     IP address of a client device i.e. the IP address of your remote party.
        /// </param>
        public void OpenConnection(ConnectionType enConnectionType, ushort usPortNumber, string sIP)
        {
            // Without the role flag, a LAN link is opened in server mode (bConnectAsClient =
            // false).
            this.OpenConnection(enConnectionType, usPortNumber, sIP, false);
        }

        /// <summary>
        ///     To establish a connection with the device (LAN)
        /// </summary>
        /// <param name="enConnectionType">
        ///     Connection Type-LAN (in this case)
        /// </param>
        /// <param name="usPortNumber">
        ///     Port number from 1-65535
        /// </param>
        /// <param name="sIP">
        ///     IP address of a client device i.e. the IP address of your remote party.
        /// </param>
        /// <param name="bConnectAsClient">
        ///     Determine whether to connect as a server or a client. True means to connect as a client.
        /// </param>
        public void OpenConnection(ConnectionType enConnectionType, ushort usPortNumber, string sIP, bool bConnectAsClient)
        {
            // A new object is built on every call. Only the routing fields are set here; byData
            // and the exception fields are left at their defaults.
            CSendReceivedData cReceivedDataObject = new CSendReceivedData();
            
            cReceivedDataObject.enConnectionType = enConnectionType;
            cReceivedDataObject.usPortNumber = usPortNumber;
            cReceivedDataObject.sIP = sIP;
            cReceivedDataObject.bConnectAsClient = bConnectAsClient;

            // The transport is called synchronously. Any exception thrown by Connect reaches the
            // caller of this method rather than the ExceptionOccurred event.
            cdc.OpenConnection(cReceivedDataObject);
        }

        
        /// <summary>
        ///     To close a connection with the device (COM or MODEM)
        /// </summary>
        /// <param name='enConnectionType'>
        ///     To indiciate whether the device uses RS232/RS422(COM) or Modem(MODEM) connection 
        /// </param>
        /// <param name='byPortNumber'>
        ///     COM or Modem port number from 1-255
        /// </param>
        public void CloseConnection(ConnectionType enConnectionType, byte byPortNumber)
        {
            // Mirrors the byte OpenConnection overload: an empty address and false, both ignored
            // for COM and MODEM.
            this.CloseConnection(enConnectionType, byPortNumber, "", false);
        }

        /// <summary>
        ///     To close a connection with the device in server mode (LAN)
        /// </summary>
        /// <param name='enConnectionType'>
        ///     Connection Type-LAN (in this case)
        /// </param>
        /// <param name='usPortNumber'>
        ///     Port number from 1-65535
        /// </param>
        /// <param name='sIP'>
        ///     IP address of a client device i.e. the IP address of your remote party.
        /// </param>
        public void CloseConnection(ConnectionType enConnectionType, ushort usPortNumber, string sIP)
        {
            // Closes in server mode (bConnectAsClient = false), the same role the three-argument
            // OpenConnection overload uses.
            CloseConnection(enConnectionType, usPortNumber, sIP, false);
        }

        /// <summary>
        ///     To close a connection with the device (LAN)
        /// </summary>
        /// <param name='enConnectionType'>
        ///     Connection Type-LAN (in this case)
        /// </param>
        /// <param name='usPortNumber'>
        ///     Port number from 1-65535
        /// </param>
        /// <param name='sIP'>
        ///     IP address of a client device i.e. the IP address of your remote party.
        /// </param>
        /// <param name='bConnectAsClient'>
        ///     Determine whether to connect as a server or a client. True means to connect as a client.
        /// </param>
        public void CloseConnection(ConnectionType enConnectionType, ushort usPortNumber, string sIP, bool bConnectAsClient)
        {
            // Same routing fields as OpenConnection. For LAN, the port, address and role flag are
            // handed unchanged to Disconnect.
            CSendReceivedData cReceivedDataObject = new CSendReceivedData();

            cReceivedDataObject.enConnectionType = enConnectionType;
            cReceivedDataObject.usPortNumber = usPortNumber;
            cReceivedDataObject.sIP = sIP;
            cReceivedDataObject.bConnectAsClient = bConnectAsClient;

            cdc.CloseConnection(cReceivedDataObject);
        }
        #endregion      //end of Connecton Operations
                
        #region Send

        #region SendData

        /// <summary>
        ///     To send data to the RS232/RS422(COM) and Modem(MODEM) devices
        /// </summary>
        /// <param name='enConnectionType'>
        ///     To indiciate whether the device uses RS232/RS422(COM) or Modem(MODEM) connection 
        /// </param>
        /// <param name='byPortNumber'>
        ///     COM or Modem port number from 1-255.
        /// </param>        
        /// <param name='byData'>
        ///     Array of data to be transmitted.
        /// </param>
        public void SendData(ConnectionType enConnectionType, byte byPortNumber, byte[] byData)
        {
            // COM and MODEM have no address, so an empty string is passed. The byte port widens to
            // ushort and is narrowed back to byte in CDeviceConnection.SendData.
            SendData(enConnectionType, byPortNumber, "", byData);
        }


        /// <summary>
        ///     To send data to the LAN device
        /// </summary>
        /// <param name='usPortNumber'>
        ///     LAN(UDP) Port number from 1-65535.
        /// </param>
        /// <param name='sIP'>
        ///     IP address of a client device i.e. the IP address of your remote party.
        ///     In order to send data to multiple clients, add a semicolon (;) after
        ///     IP address to separate the IP address with another IP address, e.g.
        ///     10.18.2.1;10.18.2.2;10.18.2.3;10.18.2.4
        /// </param>        
        /// <param name='byData'>
        ///     Array of data to be transmitted.
        /// </param>
        public void SendData(ConnectionType enConnectionType, ushort usPortNumber, string sIP, byte[] byData)
        {
            // The array reference is stored as is, not copied here. Changing byData after this
            // call changes what the transport is given.
            CSendReceivedData cSendObjectData = new CSendReceivedData();

            cSendObjectData.enConnectionType = enConnectionType;
            cSendObjectData.usPortNumber = usPortNumber;
            cSendObjectData.sIP = sIP;
            cSendObjectData.byData = byData;

            // For LAN, sIP is passed unchanged, including any semicolon-separated list. Nothing in
            // this class splits it.
            cdc.SendData(cSendObjectData);
        }
        #endregion      //end of SendData

       #region ConnectionTest

        /// <summary>
        ///     To check whether the selected device is connected
        /// </summary>
        public bool ConnectionTest(ConnectionType enConnectionType, byte byPortNumber, ref object oMessage)
        {
            // The byte overload widens the port and supplies an empty address, as SendData does.
            return ConnectionTest(enConnectionType, byPortNumber, "", ref oMessage);
        }

        /// <summary>
        ///     To check whether the selected device is connected
        /// </summary>
        public bool ConnectionTest(ConnectionType enConnectionType, ushort usPortNumber, string sIP, ref object oMessage)
        {
            bool bVal = true;
            // oMessage is cleared first, so a value left from an earlier call is never returned
            // with a true result.
            oMessage = null;

            try
            {
                //send connection test command
                byte[] byData = { 0x01, 0x02, 0x12 };
                // The fixed three-byte test command is sent the same way as ordinary data. Its
                // meaning is not interpreted in this class.
                CSendReceivedData cSendObject = new CSendReceivedData();

                cSendObject.enConnectionType = enConnectionType;
                cSendObject.usPortNumber = usPortNumber;
                cSendObject.sIP = sIP;
                cSendObject.byData = byData;

                // A true result only means SendData returned without throwing. No reply is
                // awaited, so a reply can arrive later through DataReceivedEvent.
                cdc.SendData(cSendObject);
                // Application.DoEvents processes pending window messages before returning. Other
                // UI handlers, including ones that call back into this control, can run at this
                // point.
                Application.DoEvents();
            }
            catch(Exception ex)
            {
                // Any exception from the send path turns the result to false and is returned
                // through oMessage.
                bVal = false;
                oMessage = ex;
            }

            return bVal;
        }
        #endregion     //end of ConnectionTest

        #endregion      //end of Send
        
        #endregion  //End of SoltaBex User Interface

        #region Component Designer

        /// <summary>
        ///     Clean up any resources being used
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. base.Dispose runs in every case,
            // including when components is null.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SoltaBex";
            this.ResumeLayout(false);
        }

        #endregion
    }

    /// <summary>
    /// Major class in SoltaBex that handles major operations of pa device connection
    /// </summary>
    public class CDeviceConnection
    {
        #region Structure

        /// <summary>
        ///     CRS232_RS422 instance
        /// </summary>
        CRS232_RS422 cRS232;

        /// <summary>
        ///     CModem instance
        /// </summary>
        CModem cModem;

        /// <summary>
        ///     CLocalNetwork instance
        /// </summary>
        CLocalNetwork cLocalNetwork;

        #endregion

        #region Functions and Methods

        /// <summary>
        ///     Constructor function 
        /// </summary>
        public CDeviceConnection()
        {
            // The three transport objects and their event wiring exist from construction on, so
            // every public method can use them without a null check.
            InitialConnectionTypes();
        }


        #region Event Handler Events

        /// <summary>
        /// Once receives data from remote side, this event is fired
        /// </summary>
        public event DataReceivedEventDelegate DataReceivedEvent;

        /// <summary>
        /// When channel state is changed, this event is fired
        /// </summary>
        public event DataReceivedEventDelegate ChannelStateChanged;

        /// <summary>
        /// Once error/exception has occurred, this event is fired
        /// </summary>
        public event DataReceivedEventDelegate ExceptionOccurred;

        #endregion

        #region Initial Operation

        /// <summary>
        /// To initial the COM, Modem and LAN connection objects
        /// </summary>
        private void InitialConnectionTypes()
        {
            // Each transport object is created once and holds all ports of its kind.
            // ConnectionCount and GetPortState are read from these instances.
            cRS232 = new CRS232_RS422();
            cModem = new CModem();
            cLocalNetwork = new CLocalNetwork();

            //data received events
            cRS232.DataReceivedEvent += new SerialPortDataReceivedEventDelegate(cRS232_DataReceivedEvent);
            // Each transport event has its own signature. Each handler below turns it into a
            // CSendReceivedData tagged with the matching ConnectionType.
            cModem.DataReceivedEvent += new SerialPortDataReceivedEventDelegate(cModem_DataReceivedEvent);
            cLocalNetwork.DataReceivedEvent += new LocalNetworkDataReceivedEventDelegate(cLocalNetwork_DataReceivedEvent);

            //channel state change event
            cRS232.ChannelStateChanged += new SerialPortChannelStateChangedEventDelegate(cRS232_ChannelStateChanged);
            cModem.ChannelStateChanged += new SerialPortChannelStateChangedEventDelegate(cModem_ChannelStateChanged);
            cLocalNetwork.ChannelStateChanged += new LocalNetworkChannelStateChangedEventDelegate(cLocalNetwork_ChannelStateChanged);

            //error/exception event
            cRS232.ExceptionOccurred += new SerialPortExceptionEventDelegate(cRS232_ExceptionOccurred);
            cModem.ExceptionOccurred += new SerialPortExceptionEventDelegate(cModem_ExceptionOccurred);
            cLocalNetwork.ExceptionOccurred += new LocalNetworkExceptionEventDelegate(cLocalNetwork_ExceptionOccurred);

        }


        #endregion


        #region LAN/COM/MODEM Event Handlers

        #region Exception

        /// <summary>
        /// To raise exception event for the LocalNetwork communication type
        /// </summary>
        private void cLocalNetwork_ExceptionOccurred(ushort usPortNumber, string sIP, ExceptionType enException, string sMessage)
        {
            // Only the LAN handlers fill sIP. The COM and MODEM handlers leave it at its default.
            CSendReceivedData cReceivedDataObject = new CSendReceivedData();

            cReceivedDataObject.enConnectionType = ConnectionType.LAN;
            cReceivedDataObject.usPortNumber = usPortNumber;
            cReceivedDataObject.sIP = sIP;
            cReceivedDataObject.enExceptionType = enException;
            cReceivedDataObject.sExceptionMessage = sMessage;

            this.ExceptionOccurred(cReceivedDataObject);
        }

        /// <summary>
        /// To raise exception event for the Modem communication type
        /// </summary>
        private void cModem_ExceptionOccurred(ushort usPortNumber, ExceptionType enException, string sMessage)
        {
            // The port arrives as ushort here, although COM and MODEM ports are set up through
            // byte values.
            CSendReceivedData cReceivedDataObject = new CSendReceivedData();

            cReceivedDataObject.enConnectionType = ConnectionType.MODEM;
            cReceivedDataObject.usPortNumber = usPortNumber;
            cReceivedDataObject.enExceptionType = enException;
            cReceivedDataObject.sExceptionMessage = sMessage;

            this.ExceptionOccurred(cReceivedDataObject);
        }


        /// <summary>
        /// To raise exception event for the COM communication type
        /// </summary>
        private void cRS232_ExceptionOccurred(ushort usPortNumber, ExceptionType enException, string sMessage)
        {
            // Same as the modem handler, except it is tagged ConnectionType.COM.
            CSendReceivedData cReceivedDataObject = new CSendReceivedData();

            cReceivedDataObject.enConnectionType = ConnectionType.COM;
            cReceivedDataObject.usPortNumber = usPortNumber;
            cReceivedDataObject.enExceptionType = enException;
            cReceivedDataObject.sExceptionMessage = sMessage;

            this.ExceptionOccurred(cReceivedDataObject);
        }


        #endregion


        #region ChannelStateChanged
        /// <summary>
        /// To raise channel state change event for the Localnetwork communication type
        /// </summary>
        private void cLocalNetwork_ChannelStateChanged(ushort usPortNumber, string sIP, CommunicationCurrentState enNewState)
        {
            // State changes carry no data. byData and the exception fields stay at their defaults.
            CSendReceivedData cReceivedDataObject = new CSendReceivedData();

            cReceivedDataObject.enConnectionType = ConnectionType.LAN;
            cReceivedDataObject.usPortNumber = usPortNumber;
            cReceivedDataObject.sIP = sIP;
            cReceivedDataObject.enCurrentState = enNewState;

            this.ChannelStateChanged(cReceivedDataObject);
        }

        /// <summary>
        /// To raise channel state change event for the COM communication type
        /// </summary>
        private void cRS232_ChannelStateChanged(ushort usPortNumber, CommunicationCurrentState enNewState)
        {
            // COM state changes carry no address. sIP is left unset.
            CSendReceivedData cReceivedDataObject = new CSendReceivedData();

            cReceivedDataObject.enConnectionType = ConnectionType.COM;
            cReceivedDataObject.usPortNumber = usPortNumber;
            cReceivedDataObject.enCurrentState = enNewState;

            this.ChannelStateChanged(cReceivedDataObject);
        }


        /// <summary>
        /// To raise channel state change event for the Modem communication type
        /// </summary>
        private void cModem_ChannelStateChanged(ushort usPortNumber, CommunicationCurrentState enNewState)
        {
            CSendReceivedData cReceivedDataObject = new CSendReceivedData();

            cReceivedDataObject.enConnectionType = ConnectionType.MODEM;
            cReceivedDataObject.usPortNumber = usPortNumber;
            cReceivedDataObject.enCurrentState = enNewState;

            this.ChannelStateChanged(cReceivedDataObject);
        }

        #endregion

        #region DataReceived

        /// <summary>
        /// To raise data received event for the COM communication type
        /// </summary>
        private void cRS232_DataReceivedEvent(ushort usPortNumber, byte[] byData)
        {
            // The received array is stored as is, not copied here. The same array reaches the
            // subscribers of SoltaBex.
            CSendReceivedData cReceivedDataObject = new CSendReceivedData();

            cReceivedDataObject.enConnectionType = ConnectionType.COM;
            cReceivedDataObject.usPortNumber = usPortNumber;
            cReceivedDataObject.byData = byData;

            this.DataReceivedEvent(cReceivedDataObject);
        }

        /// <summary>
        /// To raise data received event for the Modem communication type
        /// </summary>
        private void cModem_DataReceivedEvent(ushort usPortNumber, byte[] byData)
        {
            CSendReceivedData cReceivedDataObject = new CSendReceivedData();

            cReceivedDataObject.enConnectionType = ConnectionType.MODEM;
            cReceivedDataObject.usPortNumber = usPortNumber;
            cReceivedDataObject.byData = byData;

            this.DataReceivedEvent(cReceivedDataObject);
        }

        /// <summary>
        /// To raise data received event for the LocalNetwork communication type
        /// </summary>
        private void cLocalNetwork_DataReceivedEvent(ushort usPortNumber, string sIP, byte[] byData)
        {
            // For LAN, sIP tells the subscriber which remote party sent the data, since one port
            // can serve several addresses.
            CSendReceivedData cReceivedDataObject = new CSendReceivedData();

            cReceivedDataObject.enConnectionType = ConnectionType.LAN;
            cReceivedDataObject.usPortNumber = usPortNumber;
            cReceivedDataObject.sIP = sIP;
            cReceivedDataObject.byData = byData;

            this.DataReceivedEvent(cReceivedDataObject);
        }

        #endregion

        #endregion

        #region Get
        /// <summary>
        ///     To get the total connection
        /// </summary>
        /// <returns>An integer value of total connections</returns>
        public int TotalConnection()
        {
            // Each count comes from its own transport object, so the total is only as current as
            // the three counts read here.
            return cRS232.ConnectionCount + cModem.ConnectionCount + cLocalNetwork.ConnectionCount;
        }

        /// <summary>
        ///     To get the total connection per connection type
        /// </summary>
        /// <returns>An integer value of total connections</returns>
        public int TotalConnection(ConnectionType enConnectionType)
        {
            int nTotalConnection = 0;

            // An unlisted connection type falls to default and leaves the result at 0.
            switch (enConnectionType)
            {
                case ConnectionType.LAN://LAN
                    nTotalConnection = cLocalNetwork.ConnectionCount;
                    break;
                case ConnectionType.COM://COM
                    nTotalConnection = cRS232.ConnectionCount;
                    break;
                case ConnectionType.MODEM://MODEM
                    nTotalConnection = cModem.ConnectionCount;
                    break;
                default:
                    break;
            }

            return nTotalConnection;
        }

        #endregion

        #region Set

        //To set communication parameter before connecting to the device

        #region Set port baudrate

        /// <summary>
        ///     To set port baudrate of RS232/RS422 or Modem connection
        /// </summary>
        /// <param name='enConnectionType'>
        ///     To indiciate whether the device uses RS232/RS422(COM) or Modem(MODEM) connection 
        /// </param>
        /// <param name='byPortNumber'>
        ///     COM or Modem port number from 1-255
        /// </param>
        /// <param name='nBaudRateValue'>
        ///     Baud rate value
        /// </param>
        /// <note>
        ///     This method cannot be called when the port is active
        /// </note>
        public void SetPortBaudrate(ConnectionType enConnectionType, byte byPortNumber, int nBaudRateValue)
        {

            // LAN and any other type fall to default. No baud rate is set and no error is raised.
            switch (enConnectionType)
            {
                case ConnectionType.COM: //RS232/RS422(COM)
                    cRS232.SetPortBaudrate(byPortNumber, nBaudRateValue);
                    break;

                case ConnectionType.MODEM: //Modem
                    cModem.SetPortBaudrate(byPortNumber, nBaudRateValue);
                    break;
                default:
                    break;
            }

        }
        #endregion

        #region Set port delay

        /// <summary>
        ///     To set delay for the active port after sending data
        /// </summary>
        /// <param name='enConnectionType'>
        ///     To indiciate the connection type (COM/MODEM/LAN) 
        /// </param>
        /// <param name='usPortNumber'>
        ///     Port number from 1-65535
        /// </param>
        /// <param name='sIP'>
        ///     IP address of a client device (for LAN connection only). Leave as NULL if connection   
        ///     type other than LAN is used.
        /// </param>
        /// <param name='nDelayValue'>
        ///     Delay value in millisecond to be set
        /// </param>
        /// <note>
        ///     This method can be called any time.
        /// </note>
        public void SetPortDelay(ConnectionType enConnectionType, ushort usPortNumber, string sIP, int nDelayValue)
        {
            switch (enConnectionType)
            {
                case ConnectionType.COM: //RS232/RS422(COM)
                    // The (byte) cast keeps only the low 8 bits. For example, port 300 becomes 44
                    // (300 - 256), so COM and MODEM port numbers must stay in 1-255.
                    cRS232.SetPortDelay((byte)usPortNumber, nDelayValue);
                    break;

                case ConnectionType.MODEM: //Modem
                    cModem.SetPortDelay((byte)usPortNumber, nDelayValue);
                    break;

                case ConnectionType.LAN://LAN
                    // LAN keeps the full 16-bit port number and uses sIP to pick the remote party.
                    cLocalNetwork.SetPortDelay(usPortNumber, sIP, nDelayValue);
                    break;

                default:
                    break;
            }
        }

        #endregion

        #region Set connection timeout

        /// <summary>
        ///     To set the connection timeout value 
        /// </summary>
        /// <param name='enConnectionType'>
        ///     Thic indiciate the connection type (COM/MODEM/LAN) 
        /// </param>
        /// <param name='usPortNumber'>
        ///     Port number from 1-65535
        /// </param>
        /// <param name='sIP'>
        ///     IP address of a client device (for LAN connection only). Leave as NULL if connection     
        ///     type other than LAN is used.
        /// </param>
        /// <param name='nConnectionTimeoutValue'>
        ///     Connection timout value in millisecond
        /// </param>
        /// <note>
        ///     This method can be called any time
        /// </note>
        public void SetConnectionTimeout(ConnectionType enConnectionType, ushort usPortNumber, string sIP,
                                         int nConnectionTimeoutValue)
        {
            switch (enConnectionType)
            {
                case ConnectionType.COM: //RS232/RS422(COM)
                    cRS232.SetConnectionTimeout((byte)usPortNumber, nConnectionTimeoutValue);
                    break;

                case ConnectionType.MODEM: //Modem
                    // The modem has no single connection timeout. This value becomes the dialing
                    // wait, and the communication wait is forced to 2000, replacing any earlier
                    // SetModemOperationsWaiting value.
                    cModem.SetModemOperationsWaiting((byte)usPortNumber, 2000, nConnectionTimeoutValue);
                    break;

                case ConnectionType.LAN://LAN
                    cLocalNetwork.SetConnectionTimeout(usPortNumber, sIP, nConnectionTimeoutValue);
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Modem

        /// <summary>
        ///     To set the dialing property of a modem connection
        /// </summary>
        /// <param name='byPortNumber'>
        ///     Modem port number from 1-255
        /// </param>
        /// <param name='sPhoneNumber'>
        ///     Phone number to be dialed, e.g. 0123456789 
        /// </param>
        /// <param name='enDialMode'>
        ///     To set the Modem's dial mode
        /// </param>
        /// <param name='enSpeakerVolume'>
        ///     To set the Modem's speaker volume
        /// </param>
        /// <note>
        ///     This method can be called any time
        /// </note>
        public void SetModemProperty(byte byPortNumber, string sPhoneNumber, ModemDialMode enDialMode, ModemVolume enSpeakerVolume)
        {
            cModem.SetModemProperty(byPortNumber, sPhoneNumber, enDialMode, enSpeakerVolume);
        }

        /// <summary>
        ///     To set the waiting for the modem operations
        /// </summary>
        /// <param name='byPortNumber'>
        ///     Modem port number from 1-255
        /// </param>
        /// <param name='nWaitForModemCommunicationValue'>
        ///     Time value to wait for request of connection or disconnection
        /// </param>
        /// <note>
        ///     Setting for these parameters are optional. Default value is 15 seconds.
        /// </note>
        ///     <param name='nWaitForModemDialingValue'>
        ///     Time value to wait for notification of a complete call during connection to have taken place. 
        /// </param>
        /// <note>
        ///     Setting for this parameter is optional. Default value is 25 seconds.
        /// </note>
        /// <note>
        ///     This method can be called any time.
        /// </note>
        public void SetModemOperationsWaiting(byte byPortNumber, int nWaitForModemCommunicationValue,
                                              int nWaitForModemDialingValue)
        {
            cModem.SetModemOperationsWaiting(byPortNumber, nWaitForModemCommunicationValue, nWaitForModemDialingValue);
        }
        #endregion

        #region LocalNetwork

        /// <summary>
        ///     To set server property for LAN connection
        /// </summary>
        /// <param name='bAutomaticIPAddressDetection'>
        ///     Enable to detect server IP address automatically 
        /// </param>
        /// <param name='sServerIPAddress'>
        ///     Server IP address e.g. 203.0.113.23
        /// </param>
        /// <note>
        ///     These method can be called any time
        /// </note>
        public void SetServerProperty(bool bAutomaticIPAddressDetection, string sServerIPAddress)
        {
            cLocalNetwork.SetServerProperty(bAutomaticIPAddressDetection, sServerIPAddress);
        }

        #endregion
       
        #endregion

        #region Connecton Operations
        
        /// <summary>
        ///     To get the present state of the selected LAN/COM/MODEM port connection 
        /// </summary>
        /// <param name='enConnectionType'>
        ///     Such as LAN/COM/MODEM. 
        /// </param>
        /// <param name='usPortNumber'>
        ///     COM or Modem port number from 1-255 or LAN port number from 1-65535
        /// </param>
        /// <param name='sIP'>
        ///     IP address of a client device (for LAN connection only). Leave as NULL if connection     
        ///     type other than LAN is used.
        /// </param>
        /// <returns>
        ///     Return value the present state of the selected LAN/COM/MODEM communication type if
        ///     connection is established, else return closed state.
        /// </returns>
        /// <note>
        ///     This method can be called any time
        /// </note>
        public CommunicationCurrentState GetPortState(ConnectionType enConnectionType, ushort usPortNumber, string sIP)
        {
            // The result starts as Unspecified and stays so when the type matches no case, because
            // the switch has no default.
            CommunicationCurrentState enPortCurrentState = CommunicationCurrentState.Unspecified;

            switch (enConnectionType)
            {
                case ConnectionType.COM: //RS232/RS422 (COM)
                    // COM and MODEM state lookups use only the low byte of the port and ignore
                    // sIP.
                    enPortCurrentState = cRS232.GetPortState((byte)usPortNumber);
                    break;
                case ConnectionType.MODEM: //Modem
                    enPortCurrentState = cModem.GetPortState((byte)usPortNumber);
                    break;
                case ConnectionType.LAN: //LocalNetwork
                    enPortCurrentState = cLocalNetwork.GetPortState(usPortNumber, sIP);
                    break;
            }

            return enPortCurrentState;
        }


        /// <summary>
        ///     To establish connection
        /// </summary>
        /// <param name="cReceivedDataObject">
        ///     Connection details; its connection type indiciates whether the device uses RS232/RS422(COM), Modem(MODEM) or LAN connection 
        /// </param>
        public void OpenConnection(CSendReceivedData cReceivedDataObject)
        {

            switch (cReceivedDataObject.enConnectionType)
            {
                case ConnectionType.LAN:       //(LAN)
                    // A synchronous call: exceptions from Connect propagate to the caller.
                    cLocalNetwork.Connect(cReceivedDataObject.usPortNumber, cReceivedDataObject.sIP, cReceivedDataObject.bConnectAsClient);

                    break;
                case ConnectionType.COM:       //RS232/RS422(COM)
                    // COM ignores the address and role. An empty string and false are passed, and
                    // the port is narrowed to a byte.
                    cRS232.Connect((byte)cReceivedDataObject.usPortNumber, "", false);
                    break;

                case ConnectionType.MODEM:     //MODEM
                    // Same as COM. Modem dialing uses the values set through SetModemProperty, not
                    // the address field.
                    cModem.Connect((byte)cReceivedDataObject.usPortNumber, "", false);
                    break;

                default:
                    break;
            }

        }

        /// <summary>
        ///     To close connection
        /// </summary>
        /// <param name='cReceivedDataObject'>
        ///     Connection details; its connection type indiciates whether the device uses RS232/RS422(COM), Modem(MODEM) or LAN connection 
        /// </param>
        public void CloseConnection(CSendReceivedData cReceivedDataObject)
        {

            switch (cReceivedDataObject.enConnectionType)
            {
                case ConnectionType.LAN:       //(LAN)
                    // LAN Disconnect gets the same port, address and role flag the caller
                    // supplies. Use the values given to OpenConnection.
                    cLocalNetwork.Disconnect(cReceivedDataObject.usPortNumber, cReceivedDataObject.sIP, cReceivedDataObject.bConnectAsClient);

                    break;

                case ConnectionType.COM:       //RS232/RS422(COM)
                    // COM and MODEM close with an empty address and false, matching how they were
                    // opened.
                    cRS232.Disconnect((byte)cReceivedDataObject.usPortNumber, "", false);
                    break;

                case ConnectionType.MODEM:     //Modem
                    cModem.Disconnect((byte)cReceivedDataObject.usPortNumber, "", false);
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Send / Receive

        #region SendData

        /// <summary>
        ///     To send data to the RS232/RS422(COM), Modem(MODEM), or LAN device
        /// </summary>
        public void SendData(CSendReceivedData cReceivedDataObject)
        {
            // A connection type outside LAN, COM and MODEM sends nothing and raises no event.
            // ConnectionTest then still reports true.
            switch (cReceivedDataObject.enConnectionType)
            {
                case ConnectionType.LAN:       //LAN
                    cLocalNetwork.SendData(cReceivedDataObject.usPortNumber, cReceivedDataObject.sIP, cReceivedDataObject.byData);
                    break;

                case ConnectionType.COM:       //COM
                    // COM and MODEM receive an empty address. The port is narrowed to its low
                    // byte, so 1-255 is the usable range.
                    cRS232.SendData((byte)cReceivedDataObject.usPortNumber, "", cReceivedDataObject.byData);
                    break;

                case ConnectionType.MODEM:     //Modem
                    cModem.SendData((byte)cReceivedDataObject.usPortNumber, "", cReceivedDataObject.byData);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #endregion
        #endregion
    }
}
