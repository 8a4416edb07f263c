/*
 * Connects the data center to a device server, keeps its device and camera lists, and passes
 * device packets to a worker thread. It also reports the link state to status clients, sends
 * synchronization requests to devices, and stores parking data and camera snapshots in the
 * dbDataCenter database. Start reads the settings, starts the PacketReceived thread with a fresh
 * CParameters, opens the client, and starts a timer that asks for the device and camera lists
 * until a device list arrives. Server messages replace aDeviceProperty and aCameraProperty as
 * whole lists, and readers copy the reference into a local first. Each state change goes through
 * SetServiceState, which raises ServiceStatusEvent and sends the new state to any status
 * monitoring client.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using CalroVia;
using DatabaseManager;
using PADataCenterCommon;
using SoltaBex;

namespace PADataCenter
{
    /// <summary>
    /// The state and life of the device service: its link to the device server, the queue of
    /// device packets that PacketReceived handles, the lists of devices and cameras, the
    /// settings it reads, the status monitoring, and the synchronization it sends to devices.
    /// </summary>
    public partial class CDeviceServiceConnection
    {
        #region Events

        /// <summary>
        /// Raised by RaiseDevicesResponse to hand a device reply, with the device's name, type and
        /// command, to the service.
        /// </summary>
        public event DDevicesResponse DevicesResponseEvent;
        /// <summary>
        /// Raised with the new state on each change made by SetServiceState, and on request by
        /// GetServiceStatus.
        /// </summary>
        public event DServiceStatus ServiceStatusEvent;

        #endregion

        #region Members

        /// <summary>
        /// Holds the two signals of one run of the PacketReceived thread; Start makes a new one
        /// each time and Stop sets its exit signal and drops it.
        /// </summary>
        private class CParameters
        {
            /// <summary>
            /// Auto-reset, so each Set wakes a single wait and then clears by itself.
            /// </summary>
            public EventWaitHandle _exitThreadEvent = new AutoResetEvent(false);
            /// <summary>
            /// Set after each packet is put in qPacket, so the worker thread knows there is data to
            /// take.
            /// </summary>
            public EventWaitHandle _recordReceivedEvent = new AutoResetEvent(false);
        }

        /// <summary>Milliseconds between two attempts to reach the device server.</summary>
        private const int nReconnectingTimeout = 5000;

        /// <summary>
        /// Device packets that paDeviceClient_PacketReceivedEvent accepts, waiting for the
        /// PacketReceived thread.
        /// </summary>
        private CQUEUE qPacket;
        /// <summary>
        /// Replaced as a whole by each device list from the server, never changed in place, so a
        /// reader that copies the reference loops over one consistent list.
        /// </summary>
        private CARRAYLIST aDeviceProperty;
        private CARRAYLIST aCameraProperty;
        /// <summary>
        /// Filled from the link properties file by RefreshDevicesCamerasLinkProperties, and cleared
        /// when that file does not exist.
        /// </summary>
        private CARRAYLIST _DevicesCamerasLinkProperties;
        private CARRAYLIST aImageData_InOutControl;
        private CARRAYLIST aImageData_ElectronicPurse;
        /// <summary>
        /// Image buffers of parking cards: each entry collects the pieces of one card's image until
        /// RestoreParkingCapturedImageToDatabase has them all.
        /// </summary>
        private CARRAYLIST aImageData_Parking;
        private CSynchronizationProperties _CSynchronizationProperties;
        /// <summary>
        /// Set by CalculateConnectionString; RunProcedure points it at dbDataCenter before each
        /// call.
        /// </summary>
        private string sConnectionString;

        private PADeviceClient.PADeviceClient paDeviceClient;
        /// <summary>
        /// Volatile because the timer callback and the client's packet handler read it from other
        /// threads while Start and Stop change it.
        /// </summary>
        private volatile bool bStarted;
        private CParameters cParameters;
        private System.Threading.Timer tmrDeviceList;
        /// <summary>
        /// Limit on devices taken from a device list; a negative value means no limit, and 0 lets
        /// no device through.
        /// </summary>
        private int nMaxDevices;
        /// <summary>
        /// Volatile for the same reason as bStarted; changed only through SetServiceState so that
        /// every change is also reported.
        /// </summary>
        private volatile CommunicationCurrentState enServiceState;
        private CServiceStatusMonitoring cServiceStatusMonitoring;
        private Thread thServiceStatusMonitoring;

        #endregion

        /// <summary>
        /// Creates empty lists so that lookups work before the first device list arrives, and
        /// starts in the Disconnected state.
        /// </summary>
        public CDeviceServiceConnection()
        {
            qPacket = new CQUEUE();
            aDeviceProperty = new CARRAYLIST();
            aCameraProperty = new CARRAYLIST();
            _DevicesCamerasLinkProperties = new CARRAYLIST();
            aImageData_InOutControl = new CARRAYLIST();
            aImageData_ElectronicPurse = new CARRAYLIST();
            aImageData_Parking = new CARRAYLIST();
            _CSynchronizationProperties = new CSynchronizationProperties();
            enServiceState = CommunicationCurrentState.Disconnected;

            // The empty handlers keep both events from ever being null, so RaiseDevicesResponse,
            // GetServiceStatus and SetServiceState can raise them without checking.
            DevicesResponseEvent += new DDevicesResponse(CDeviceServiceConnection_DevicesResponseEvent);
            ServiceStatusEvent += new DServiceStatus(CDeviceServiceConnection_ServiceStatusEvent);
        }

        private void CDeviceServiceConnection_DevicesResponseEvent(string sDeviceName, DeviceType enDeviceType, CCalviTroPacket.CalviTroCommand enCommand, string sResponse)
        {
        }

        private void CDeviceServiceConnection_ServiceStatusEvent(CommunicationCurrentState enNewState)
        {
        }

        #region Start / Stop

        /// <summary>
        /// Links to the device server that the network settings name and handles the packets of
        /// its devices; nMaxDevices limits the devices served (-1: no limit).
        /// </summary>
        public void Start(int nMaxDevices)
        {
            // A second Start while running does nothing, so it cannot create a second worker
            // thread, client or timer.
            if (bStarted)
            {
                return;
            }
            bStarted = true;
            this.nMaxDevices = nMaxDevices;
            // Settings are read before anything connects, so the database link, synchronization
            // options and device-camera links are ready for the first packet.
            CalculateConnectionString();
            RefreshSynchronizationOptions();
            RefreshDevicesCamerasLinkProperties();

            CNetworkConnectionProperties cNetwork = new CNetworkConnectionProperties();
            object oMessage = null;
            new CServiceCommon().ReadNetworkConnectionPropertyFile(Application.StartupPath, cNetwork, ref oMessage);

            // The worker thread starts before the client runs, so a packet that arrives at once
            // already has a thread to take it.
            cParameters = new CParameters();
            Thread thPacketReceived = new Thread(new ParameterizedThreadStart(PacketReceived));
            thPacketReceived.IsBackground = true;
            thPacketReceived.Start(cParameters);

            paDeviceClient = new PADeviceClient.PADeviceClient();
            // Automatic detection means the device server runs on this machine.
            paDeviceClient.ServerIP = cNetwork.bAutomaticIPAddressDetectionForClient ? "127.0.0.1" : cNetwork.sServerIPForClient;
            paDeviceClient.ServerPort = cNetwork.usServerPortForClient;
            paDeviceClient.ReconnectingTimeout = nReconnectingTimeout;
            // Set as the client's option of that name before Running, like the other link
            // settings.
            paDeviceClient.ResolveConnectionMigraine = true;
            paDeviceClient.PacketReceivedEvent += new PacketTransceiverEventDelegate(paDeviceClient_PacketReceivedEvent);
            // Connecting is set before Running; a device list later moves the state to Connected,
            // and a no-connection message moves it to Disconnected.
            SetServiceState(CommunicationCurrentState.Connecting);
            paDeviceClient.Running = true;

            // The device list answers also tell that the link is up: it is asked for until it comes.
            tmrDeviceList = new System.Threading.Timer(RequestDeviceList, null, 0, nReconnectingTimeout);
        }

        /// <summary>Safe on a service never started.</summary>
        public void Stop()
        {
            // The timer is disposed even on a service that is not started, so a timer left from an
            // earlier run stops asking.
            if (tmrDeviceList != null)
            {
                tmrDeviceList.Dispose();
                tmrDeviceList = null;
            }
            if (!bStarted)
            {
                return;
            }
            bStarted = false;
            // The client stops first, so no new packet is queued while the worker thread is told
            // to exit.
            paDeviceClient.Running = false;
            if (cParameters != null)
            {
                // The worker is only signalled, not waited for; nulling cParameters makes the
                // packet handler drop packets that come in later.
                cParameters._exitThreadEvent.Set();
                cParameters = null;
            }
            SetServiceState(CommunicationCurrentState.Disconnected);
        }

        /// <summary>
        /// Stops the link first and then closes the status monitoring listener, waiting up to three
        /// seconds for its thread.
        /// </summary>
        public void Dispose()
        {
            Stop();
            StopServiceStatusMonitoring();
        }

        /// <summary>
        /// Timer callback: it fires at once and then every 5000 ms, but asks only while the link is
        /// not Connected. After a no-connection message it asks again, because the timer keeps
        /// running.
        /// </summary>
        private void RequestDeviceList(object oState)
        {
            if (bStarted && enServiceState != CommunicationCurrentState.Connected)
            {
                paDeviceClient.GetDeviceIDList();
                paDeviceClient.GetCameraIDList();
            }
        }

        /// <summary>
        /// Server messages (transmitter IDs below 1024) update the lists and the link state; a
        /// device packet is queued for PacketReceived.
        /// </summary>
        private void paDeviceClient_PacketReceivedEvent(CCalviTroPacket cCalviTroPacket)
        {
            // IDs below 1024 are messages of the server itself and never reach the device queue;
            // they always return after the switch.
            if (cCalviTroPacket.usTransmitterID < 1024)
            {
                switch (cCalviTroPacket.usTransmitterID)
                {
                    case 508:
                    case PADeviceClient.PADeviceClient.usDeviceList:
                        // A device list both replaces the devices and shows that the link is up,
                        // which ends the timer's asking.
                        aDeviceProperty = ReadDeviceList(cCalviTroPacket.byData);
                        SetServiceState(CommunicationCurrentState.Connected);
                        break;
                    case PADeviceClient.PADeviceClient.usCameraList:
                        aCameraProperty = ReadCameraList(cCalviTroPacket.byData);
                        break;
                    case 507:
                        // This message is answered with a new camera list request.
                        paDeviceClient.GetCameraIDList();
                        break;
                    case PADeviceClient.PADeviceClient.usNoConnection:
                        SetServiceState(CommunicationCurrentState.Disconnected);
                        break;
                }
                return;
            }

            // With a limit set, only devices kept in the truncated device list get through. For
            // example, with nMaxDevices 2 and three devices on the server, packets of the third
            // are dropped here.
            if (nMaxDevices >= 0 && !IsServedDevice(cCalviTroPacket.usTransmitterID))
            {
                return;
            }
            // Copied to a local so that Stop setting cParameters to null between the check and the
            // Set cannot cause a null reference.
            CParameters cCurrent = cParameters;
            if (cCurrent != null)
            {
                qPacket.Data = cCalviTroPacket;
                cCurrent._recordReceivedEvent.Set();
            }
        }

        /// <summary>
        /// Linear search of the current device list by ID.
        /// </summary>
        private bool IsServedDevice(ushort usDeviceID)
        {
            CARRAYLIST aDevices = aDeviceProperty;
            for (int i = 0; i < aDevices.Count; i++)
            {
                if (((SDeviceProperty)aDevices[i]).usDeviceID == usDeviceID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Records of the device server: ID and type (two bytes each, low byte first), protocol,
        /// and the name (its length in characters, then UTF-16 code units).
        /// </summary>
        private CARRAYLIST ReadDeviceList(byte[] byData)
        {
            // Each record is six bytes plus two for each name character, with the name length in
            // the sixth byte. For example, ID 0x0102 as 02 01, type, protocol, and length 3
            // followed by six bytes of name makes a 12-byte record.
            CARRAYLIST aDevices = new CARRAYLIST();
            int i = 0;
            // The loop ends at the first record that does not fit whole in the data, or once the
            // limit is reached. It returns an empty list for null data or when nMaxDevices is 0.
            while (byData != null && i + 6 <= byData.Length && i + 6 + byData[i + 5] * 2 <= byData.Length && (nMaxDevices < 0 || aDevices.Count < nMaxDevices))
            {
                SDeviceProperty sDeviceProperty = new SDeviceProperty();
                sDeviceProperty.usDeviceID = (ushort)(byData[i + 1] * 256 + byData[i]);
                sDeviceProperty.enDeviceType = (DeviceType)(ushort)(byData[i + 3] * 256 + byData[i + 2]);
                sDeviceProperty.enCommunicationProtocol = (CommunicationProtocol)byData[i + 4];
                // Skips the five fixed bytes so that ReadText starts at the length byte of the
                // name.
                i += 5;
                sDeviceProperty.sDeviceName = ReadText(byData, ref i, false);
                aDevices.Add(sDeviceProperty);
            }
            return aDevices;
        }

        /// <summary>
        /// Records of the device server: ID, name, domain, user, password, proxy use, bypass on
        /// local, proxy, bypass list (two-byte length) and URI (two-byte length).
        /// </summary>
        private CARRAYLIST ReadCameraList(byte[] byData)
        {
            CARRAYLIST aCameras = new CARRAYLIST();
            int i = 0;
            try
            {
                // A record needs more than its two ID bytes before it is read; a record that runs
                // past the end is stopped by IndexOutOfRangeException, either from ReadText or
                // from the flag bytes.
                while (byData != null && i + 2 < byData.Length)
                {
                    SCameraProperty sCameraProperty = new SCameraProperty();
                    sCameraProperty.usCameraID = (ushort)(byData[i + 1] * 256 + byData[i]);
                    i += 2;
                    sCameraProperty.sCameraName = ReadText(byData, ref i, false);
                    sCameraProperty.sDomain = ReadText(byData, ref i, false);
                    sCameraProperty.sUserName = ReadText(byData, ref i, false);
                    sCameraProperty.sPassword = ReadText(byData, ref i, false);
                    // A flag is true only when its byte is exactly 1; any other value reads as
                    // false.
                    sCameraProperty.bUseProxy = byData[i++] == 1;
                    sCameraProperty.bBypassOnLocal = byData[i++] == 1;
                    sCameraProperty.sProxyAddress = ReadText(byData, ref i, false);
                    // The last two texts have a two-byte length, so they can be longer than 255
                    // characters.
                    sCameraProperty.sBypassList = ReadText(byData, ref i, true);
                    sCameraProperty.sURI = ReadText(byData, ref i, true);
                    aCameras.Add(sCameraProperty);
                }
            }
            catch (IndexOutOfRangeException)
            {
                // A record cut short ends the list; the records before it stay.
            }
            return aCameras;
        }

        private static string ReadText(byte[] byData, ref int i, bool bWordLength)
        {
            // The length counts characters, and each takes two bytes. A two-byte length is low
            // byte first: 04 01 is 260 characters, which is 520 bytes.
            int nLength = bWordLength ? byData[i + 1] * 256 + byData[i] : byData[i];
            i += bWordLength ? 2 : 1;
            // Throws before decoding when the text runs past the data, so callers stop at a record
            // cut short instead of reading a partial string.
            if (i + nLength * 2 > byData.Length)
            {
                throw new IndexOutOfRangeException();
            }
            // Encoding.Unicode is UTF-16 little-endian.
            string sText = System.Text.Encoding.Unicode.GetString(byData, i, nLength * 2);
            // Leaves i on the first byte after the text, where the next field starts.
            i += nLength * 2;
            return sText;
        }

        #endregion

        #region Service status

        /// <summary>
        /// Status monitoring listens at the port of the service options; each client that
        /// connects is sent the state of the device service as one byte, and again on each change.
        /// </summary>
        public void StartServiceStatusMonitoring()
        {
            // Only one listener at a time; a second call does nothing until
            // StopServiceStatusMonitoring clears the field.
            if (cServiceStatusMonitoring != null)
            {
                return;
            }
            CServiceOptions cServiceOptions = new CServiceOptions();
            object oMessage = null;
            new CServiceCommon().ReadServiceOptionsFile(Application.StartupPath, cServiceOptions, ref oMessage);

            // Each new client is sent the current state right away through SendServiceState.
            CServiceStatusMonitoring cMonitoring = new CServiceStatusMonitoring(new CSyncEvents());
            cMonitoring.usPortNumber = cServiceOptions.usServiceStatusMonitoringPort;
            cMonitoring.AcceptNewConnectionEvent += new CServiceStatusMonitoring.ServiceStatusMonitoringAcceptNewConnectionEventDelegate(SendServiceState);
            // Assigned before the thread starts, so SetServiceState can already send to it while
            // Connect runs.
            cServiceStatusMonitoring = cMonitoring;
            thServiceStatusMonitoring = new Thread(new ParameterizedThreadStart(ConnectServiceStatusMonitoring));
            thServiceStatusMonitoring.IsBackground = true;
            thServiceStatusMonitoring.Start(cMonitoring);
        }

        /// <summary>
        /// Runs on its own background thread; a failed Connect is written to the SQL console and
        /// the thread ends without retrying.
        /// </summary>
        private void ConnectServiceStatusMonitoring(object oMonitoring)
        {
            try
            {
                ((CServiceStatusMonitoring)oMonitoring).Connect();
            }
            catch (Exception ex)
            {
                new CSQLConsole().Write("", "StartServiceStatusMonitoring", ex.Message);
            }
        }

        public void StopServiceStatusMonitoring()
        {
            if (cServiceStatusMonitoring != null)
            {
                // The field is cleared right after Dispose, so SendServiceState stops sending and
                // a later Start can open a new listener.
                cServiceStatusMonitoring.Dispose();
                cServiceStatusMonitoring = null;
                // The listener is closed before the service goes on: a socket still open when the
                // process ends keeps Mono from ending it.
                thServiceStatusMonitoring.Join(3000);
            }
        }

        /// <summary>
        /// Reports the current state through the event even when it has not changed.
        /// </summary>
        public void GetServiceStatus()
        {
            ServiceStatusEvent(enServiceState);
        }

        private void SetServiceState(CommunicationCurrentState enNewState)
        {
            // Repeated states are ignored, so listeners and status clients hear each state only
            // once per change.
            if (enServiceState == enNewState)
            {
                return;
            }
            enServiceState = enNewState;
            ServiceStatusEvent(enNewState);
            SendServiceState();
        }

        /// <summary>Sent on each change, and to each client as it connects.</summary>
        private void SendServiceState()
        {
            CServiceStatusMonitoring cMonitoring = cServiceStatusMonitoring;
            if (cMonitoring != null)
            {
                // The state goes out as the single byte of its enum value.
                cMonitoring.SendData(new byte[] { (byte)enServiceState });
            }
        }

        #endregion

        #region Synchronization

        /// <summary>Asks the item's target devices to synchronize, with the item's data.</summary>
        public void SynchronizeDevices(string sItemName, byte[] byData, ETargetType enTargetType, string sTargets, DeviceType enDeviceType, bool bLogMessage, string sFileName)
        {
            // The data is sent unchanged as the data of each request.
            SendToTargets(sItemName, CCalviTroPacket.CalviTroCommand.P_CMD_SYNCHRONIZE, byData, enTargetType, sTargets, enDeviceType, bLogMessage, sFileName);
        }

        /// <summary>Asks the item's target devices for the total of their records.</summary>
        public void SynchronizeTotal(string sItemName, ETargetType enTargetType, string sTargets, DeviceType enDeviceType, bool bLogMessage, string sFileName)
        {
            // No data: the request only asks each target for the total of its records.
            SendToTargets(sItemName, CCalviTroPacket.CalviTroCommand.P_CMD_RECORD_RESTORE_DATA_4M, null, enTargetType, sTargets, enDeviceType, bLogMessage, sFileName);
        }

        /// <summary>
        /// One request a target, from the data center (transmitter 0xFFFF) to the device: all
        /// devices, those of a type, the static IDs or the device names listed (", " between).
        /// </summary>
        private void SendToTargets(string sItemName, CCalviTroPacket.CalviTroCommand enCommand, byte[] byData, ETargetType enTargetType, string sTargets, DeviceType enDeviceType, bool bLogMessage, string sFileName)
        {
            // Nothing is sent or logged while the service is stopped.
            if (!bStarted)
            {
                return;
            }
            System.Collections.Generic.List<string> aSent = new System.Collections.Generic.List<string>();
            // A null target list is read as empty; each comma piece is trimmed where it is used,
            // so both "3,7" and "3, 7" give the two entries 3 and 7.
            string[] sListed = (sTargets ?? "").Split(',');
            CARRAYLIST aDevices = aDeviceProperty;
            System.Collections.Generic.List<ushort> aTargets = new System.Collections.Generic.List<ushort>();
            // Static IDs do not have to be in the device list. Pieces that are not numbers from 0
            // to 65535 are skipped, and a repeated ID is sent to twice.
            if (enTargetType == ETargetType.StaticID)
            {
                foreach (string sID in sListed)
                {
                    ushort usID;
                    if (ushort.TryParse(sID.Trim(), out usID))
                    {
                        aTargets.Add(usID);
                    }
                }
            }
            else
            {
                // For the other target types every known device is checked, so a device is sent to
                // at most once. A name not in the device list is sent to nothing.
                for (int i = 0; i < aDevices.Count; i++)
                {
                    SDeviceProperty sDeviceProperty = (SDeviceProperty)aDevices[i];
                    bool bListed = false;
                    for (int j = 0; j < sListed.Length; j++)
                    {
                        // Names match after trimming on both sides and are case-sensitive.
                        bListed |= sListed[j].Trim() == sDeviceProperty.sDeviceName.Trim();
                    }
                    if (enTargetType == ETargetType.All
                        || (enTargetType == ETargetType.DeviceType && sDeviceProperty.enDeviceType == enDeviceType)
                        || (enTargetType == ETargetType.DeviceName && bListed))
                    {
                        aTargets.Add(sDeviceProperty.usDeviceID);
                    }
                }
            }

            foreach (ushort usTarget in aTargets)
            {
                CCalviTroPacket cPacket = new CCalviTroPacket();
                cPacket.usTransmitterID = 0xFFFF;
                cPacket.usReceiverID = usTarget;
                cPacket.enCommandID = enCommand;
                cPacket.enResponseID = CCalviTroPacket.CalviTroResponse.ACK;
                cPacket.byData = byData;
                // A packet that CompositePacket turns down is not sent and not counted in the log.
                if (cPacket.CompositePacket())
                {
                    paDeviceClient.SendCommand(cPacket);
                    // Shown as name (ID); a static ID not in the device list is logged as Unknown.
                    aSent.Add(DeviceName(usTarget) + " (" + usTarget + ")");
                }
            }

            if (bLogMessage)
            {
                try
                {
                    // One line for each call. For example, a synchronization that reaches two
                    // devices logs their names and IDs after "synchronization sent to 2
                    // device(s):"; every other command is logged as status. A failed write is
                    // ignored and the requests stay sent.
                    File.AppendAllText(sFileName, "Synchronization Item Name: " + sItemName + ", " + (enCommand == CCalviTroPacket.CalviTroCommand.P_CMD_SYNCHRONIZE ? "synchronization" : "status")
                        + " sent to " + aSent.Count + " device(s): " + string.Join(", ", aSent.ToArray()) + Environment.NewLine);
                }
                catch
                {
                }
            }
        }

        #endregion

        #region Settings

        /// <summary>The connection string of the database settings, as DatabaseManager builds it.</summary>
        public void CalculateConnectionString()
        {
            // Starts empty, so a failed GetConnectionString leaves an empty string, and
            // RunProcedure then skips every procedure.
            string sNewConnectionString = "";
            new frmDatabaseConnection().GetConnectionString(frmDatabaseConnection.ReadDatabaseSettings(Application.StartupPath), ref sNewConnectionString);
            sConnectionString = sNewConnectionString;
        }

        private void RefreshSynchronizationOptions()
        {
            object oMessage = null;
            CSynchronizationProperty cSynchronizationProperty = new CSynchronizationProperty();
            // With no options file the options keep the values they already hold.
            if (cSynchronizationProperty.CheckSynchronizationPropertiesFileExist(Application.StartupPath, ref oMessage))
            {
                cSynchronizationProperty.ReadSynchronizationPropertiesFile(Application.StartupPath, _CSynchronizationProperties, ref oMessage);
            }
        }

        /// <summary>Reads the links that the client's link editor writes.</summary>
        private void RefreshDevicesCamerasLinkProperties()
        {
            object oMessage = null;
            CDevicesCamerasLink cDevicesCamerasLink = new CDevicesCamerasLink();
            if (cDevicesCamerasLink.CheckDevicesCamerasLinkPropertiesFileExist(Application.StartupPath, ref oMessage))
            {
                cDevicesCamerasLink.ReadDevicesCamerasLinkPropertiesFile(Application.StartupPath, _DevicesCamerasLinkProperties, ref oMessage);
            }
            else
            {
                // Without the file no links remain, even if an earlier read loaded some.
                _DevicesCamerasLinkProperties.Clear();
            }
        }

        #endregion

        #region Devices response and camera snapshots

        /// <summary>Hands a device reply to the service.</summary>
        private void RaiseDevicesResponse(string sDeviceName, DeviceType enDeviceType, CCalviTroPacket.CalviTroCommand enCommand, string sResponse)
        {
            // Raised from whatever thread handles the reply, since no thread switch happens here.
            DevicesResponseEvent(sDeviceName, enDeviceType, enCommand, sResponse);
        }

        /// <summary>Stores a camera's snapshot with the transaction that took it, by the kind of device.</summary>
        private void _CCaptureIPCamera_CaptureIPCameraDataReceivedEvent(long lCardID, byte byYear, byte byMonth, byte byDay, byte byHour, byte byMinute, byte bySecond,
            DeviceType enDeviceType, bool bReplaceCapturedImage, string sCameraName, MemoryStream streamData, object[] parameters)
        {
            bool bRecordExist = false;
            // The transaction type comes from the first extra parameter, which must then be a
            // boxed byte; without parameters it is 0. Only purse snapshots use it.
            byte byTransactionType = (parameters != null && parameters.Length > 0) ? (byte)parameters[0] : (byte)0;
            switch (enDeviceType)
            {
                case DeviceType.ElectronicPurse:
                    RestoreElectronicPurseCapturedImageFromIPCameraToDatabase(byTransactionType, lCardID, byYear, byMonth, byDay, byHour, byMinute, bySecond, bReplaceCapturedImage, sCameraName, streamData, ref bRecordExist);
                    break;
                case DeviceType.Parking:
                    RestoreParkingCapturedImageFromIPCameraToDatabase(lCardID, byYear, byMonth, byDay, byHour, byMinute, bySecond, bReplaceCapturedImage, sCameraName, streamData);
                    break;
                // Any device type other than purse or parking is stored as an in-out control
                // snapshot.
                default:
                    RestoreInOutControlCapturedImageFromIPCameraToDatabase(lCardID, byYear, byMonth, byDay, byHour, byMinute, bySecond, bReplaceCapturedImage, sCameraName, streamData, ref bRecordExist);
                    break;
            }
        }

        /// <summary>The other half of the camera capture: what it holds for its transaction.</summary>
        private partial class CCaptureIPCamera
        {
            private DCaptureIPCameraDataReceived dlgCaptureIPCameraDataReceived;
            private long lCardID;
            private byte byYear;
            private byte byMonth;
            private byte byDay;
            private byte byHour;
            private byte byMinute;
            private byte bySecond;
            private DeviceType enDeviceType;
            private bool bReplaceCapturedImage;
            private byte byTransactionType;
            private CCamerasProperties cCamerasProperties;
            private CIPBasedCameraSupport cIPBasedCameraSupport;

            /// <summary>
            /// Write-only; the camera support object must already exist, because the value is
            /// passed on to it too.
            /// </summary>
            public CCamerasProperties CamerasProperties
            {
                set
                {
                    cCamerasProperties = value;
                    cIPBasedCameraSupport.CamerasProperties = value;
                }
            }

            public byte TransactionType
            {
                set { byTransactionType = value; }
            }
        }

        #endregion

        #region Parking database

        private static SqlParameter Parameter(string sName, SqlDbType enType, object oValue)
        {
            SqlParameter sparParameter = new SqlParameter(sName, enType);
            sparParameter.Value = oValue;
            return sparParameter;
        }

        /// <summary>
        /// A size of 0 or less creates the parameter without a size, as used for fixed-size types
        /// like TinyInt, Bit and SmallInt.
        /// </summary>
        private static SqlParameter Output(string sName, SqlDbType enType, int nSize)
        {
            SqlParameter sparParameter = nSize > 0 ? new SqlParameter(sName, enType, nSize) : new SqlParameter(sName, enType);
            sparParameter.Direction = ParameterDirection.Output;
            return sparParameter;
        }

        /// <summary>
        /// The time of a transaction as six TinyInt parameters, in the order the procedures here
        /// put them after the card or user code.
        /// </summary>
        private static SqlParameter[] DateParameters(byte byYear, byte byMonth, byte byDay, byte byHour, byte byMinute, byte bySecond)
        {
            return new SqlParameter[] { Parameter("@Year", SqlDbType.TinyInt, byYear), Parameter("@Month", SqlDbType.TinyInt, byMonth), Parameter("@Day", SqlDbType.TinyInt, byDay),
                Parameter("@Hour", SqlDbType.TinyInt, byHour), Parameter("@Minute", SqlDbType.TinyInt, byMinute), Parameter("@Second", SqlDbType.TinyInt, bySecond) };
        }

        /// <summary>The 16-bit password goes big-endian into the last two bytes of 50, as the purse check sends it.</summary>
        private static SqlParameter PasswordParameter(ushort usPassword)
        {
            // The other 48 bytes stay zero. For example, password 0x1234 gives 0x12 in byte 48 and
            // 0x34 in byte 49.
            byte[] aPassword = new byte[50];
            aPassword[48] = (byte)(usPassword >> 0x08);
            aPassword[49] = (byte)usPassword;
            SqlParameter sparPassword = new SqlParameter("@Password", SqlDbType.Binary, 50);
            sparPassword.Value = aPassword;
            return sparPassword;
        }

        /// <summary>
        /// Flattens single parameters and parameter arrays into one array in the given order; any
        /// other kind of argument throws InvalidCastException.
        /// </summary>
        private static SqlParameter[] Join(params object[] oParameters)
        {
            System.Collections.Generic.List<SqlParameter> aParameters = new System.Collections.Generic.List<SqlParameter>();
            foreach (object oParameter in oParameters)
            {
                if (oParameter is SqlParameter[])
                    aParameters.AddRange((SqlParameter[])oParameter);
                else
                    aParameters.Add((SqlParameter)oParameter);
            }
            return aParameters.ToArray();
        }

        /// <summary>Runs a procedure of dbDataCenter; false, with the failure written to the SQL console, when it fails.</summary>
        private bool RunProcedure(string sMethod, string sProcedure, SqlParameter[] sParameters)
        {
            // Without a connection string no procedure runs and the caller gets false, as on a
            // failure.
            if (sConnectionString == null || sConnectionString.Length == 0)
            {
                return false;
            }
            // Every occurrence of "master" in the connection string becomes "dbDataCenter", so the
            // procedures run in that database.
            string sConnectionString_Cloned = sConnectionString.Replace("master", "dbDataCenter");
            try
            {
                SqlHelper.ExecuteNonQuery(sConnectionString_Cloned, CommandType.StoredProcedure, sProcedure, sParameters);
                return true;
            }
            catch (Exception ee)
            {
                // A failure is reported by the return value only; output parameters keep no values
                // the caller can use.
                new CSQLConsole().Write(sConnectionString_Cloned, sMethod, ee.Message);
                return false;
            }
        }

        /// <summary>
        /// Gives "Unknown" for a device not in the current list, and that text is then stored and
        /// logged like a name.
        /// </summary>
        private string DeviceName(ushort usTransmitterID)
        {
            CARRAYLIST aDevices = aDeviceProperty;
            for (int i = 0; i < aDevices.Count; i++)
            {
                SDeviceProperty sDeviceProperty = (SDeviceProperty)aDevices[i];
                if (sDeviceProperty.usDeviceID == usTransmitterID)
                {
                    return sDeviceProperty.sDeviceName;
                }
            }
            return "Unknown";
        }

        /// <summary>A user of a lot device logs in with its code's password; the login is stored when valid.</summary>
        private bool IsParkigUserCodePasswordValid(ushort usTransmitterID, ushort usSequenceNumber, byte byYear, byte byMonth, byte byDay, byte byHour, byte byMinute, byte bySecond,
            string sPassword, ref string sName, ref byte byResponse)
        {
            // Returns false only when the procedure cannot run. The procedure's own verdict comes
            // back in byResponse, and the name is trimmed of the padding of its NChar(50) output.
            SqlParameter sparUserName = Output("@UserName", SqlDbType.NChar, 50);
            SqlParameter sparResponse = Output("@Response", SqlDbType.TinyInt, 0);
            // The sequence number of the packet is passed as the user code.
            if (!RunProcedure("IsParkigUserCodePasswordValid", "sp_InsertParkingUserLogin;1", Join(Parameter("@UserCode", SqlDbType.Int, (int)usSequenceNumber),
                DateParameters(byYear, byMonth, byDay, byHour, byMinute, bySecond), Parameter("@Password", SqlDbType.NChar, sPassword),
                Parameter("@DeviceName", SqlDbType.NChar, DeviceName(usTransmitterID)), sparUserName, sparResponse)))
            {
                return false;
            }
            sName = sparUserName.Value.ToString().Trim();
            // The output values are read only after a successful call; a NULL output would make
            // these casts throw.
            byResponse = (byte)sparResponse.Value;
            return true;
        }

        private bool IsParkingPasswordOrFingerPrintNeeded(long lCardID, ushort usPassword, ref bool bPasswordNeeded, ref bool bFingerPrintNeeded, ref byte byResponse)
        {
            SqlParameter sparPasswordNeeded = Output("@PasswordNeeded", SqlDbType.Bit, 0);
            SqlParameter sparFingerPrintNeeded = Output("@FingerPrintNeeded", SqlDbType.Bit, 0);
            SqlParameter sparResponse = Output("@Response", SqlDbType.TinyInt, 0);
            // The card's password is checked in the 50-byte binary form that PasswordParameter
            // builds.
            if (!RunProcedure("IsParkingPasswordOrFingerPrintNeeded", "sp_SelectParkingCardData;2", Join(Parameter("@CardID", SqlDbType.BigInt, lCardID), PasswordParameter(usPassword),
                sparPasswordNeeded, sparFingerPrintNeeded, sparResponse)))
            {
                return false;
            }
            // The Bit outputs come back as bool and are cast directly.
            bPasswordNeeded = (bool)sparPasswordNeeded.Value;
            bFingerPrintNeeded = (bool)sparFingerPrintNeeded.Value;
            byResponse = (byte)sparResponse.Value;
            return true;
        }

        private bool RequestParkingCardInformation(long lCardID, ref string sFirstName, ref string sLastName, ref byte byResponse)
        {
            // The names are NChar(16) outputs, trimmed of their padding.
            SqlParameter sparFirstName = Output("@FirstName", SqlDbType.NChar, 16);
            SqlParameter sparLastName = Output("@LastName", SqlDbType.NChar, 16);
            SqlParameter sparResponse = Output("@Response", SqlDbType.TinyInt, 0);
            if (!RunProcedure("RequestParkingCardInformation", "sp_SelectParkingCardInformation;1", Join(Parameter("@CardID", SqlDbType.BigInt, lCardID), sparFirstName, sparLastName, sparResponse)))
            {
                return false;
            }
            sFirstName = sparFirstName.Value.ToString().Trim();
            sLastName = sparLastName.Value.ToString().Trim();
            byResponse = (byte)sparResponse.Value;
            return true;
        }

        private bool GetParkingCapacity(ref string sLotName, ref short siTotalCapacity, ref short siGraceTimeLimit, ref short siRebateTime, ref short siRebateAmount, ref byte byResponse)
        {
            SqlParameter sparLotName = Output("@LotName", SqlDbType.NChar, 64);
            SqlParameter sparTotalCapacity = Output("@TotalCapacity", SqlDbType.SmallInt, 0);
            SqlParameter sparGraceTimeLimit = Output("@GraceTimeLimit", SqlDbType.SmallInt, 0);
            SqlParameter sparRebateTime = Output("@RebateTime", SqlDbType.SmallInt, 0);
            SqlParameter sparRebateAmount = Output("@RebateAmount", SqlDbType.SmallInt, 0);
            SqlParameter sparResponse = Output("@Response", SqlDbType.TinyInt, 0);
            if (!RunProcedure("GetParkingCapacity", "sp_SelectParkingSettings;1", Join(sparLotName, sparTotalCapacity, sparGraceTimeLimit, sparRebateTime, sparRebateAmount, sparResponse)))
            {
                return false;
            }
            // True means only that the procedure ran. The lot settings are copied only when the
            // response is 0; otherwise the caller's values are left as they were and byResponse
            // tells why.
            byResponse = (byte)sparResponse.Value;
            if (byResponse == 0)
            {
                sLotName = sparLotName.Value.ToString().Trim();
                siTotalCapacity = (short)sparTotalCapacity.Value;
                siGraceTimeLimit = (short)sparGraceTimeLimit.Value;
                siRebateTime = (short)sparRebateTime.Value;
                siRebateAmount = (short)sparRebateAmount.Value;
            }
            return true;
        }

        /// <summary>
        /// Puts together an image that a lot device sends in pieces, in the card's buffer that its
        /// entry opened, and stores it with the stay once every piece is there.
        /// </summary>
        private bool RestoreParkingCapturedImageToDatabase(byte byTransactionType, long lCardID, byte byYear, byte byMonth, byte byDay, byte byHour, byte byMinute, byte bySecond,
            byte byCapturedImageTotal, byte byCapturedImageCounter, CARRAYLIST aCapturedImage)
        {
            CARRAYLIST aImage = null;
            // Only the first buffer of the card is used; the loop ends once the image is joined.
            for (int i = 0; i < aImageData_Parking.Count && aImage == null; i++)
            {
                SImageRecord sImageRecord = (SImageRecord)aImageData_Parking[i];
                if (sImageRecord.lCardID == lCardID)
                {
                    // Each piece keeps its counter, so pieces are told apart by index.
                    SImageData sData;
                    sData.bProcceed = false;
                    sData.byIndex = byCapturedImageCounter;
                    sData.byImage = aCapturedImage.ReadAllToByte();
                    sImageRecord.AddPiece(sData);
                    // Returns false while pieces are missing. With a total of 3, the first two
                    // pieces return here and the third one joins the image.
                    if (sImageRecord.aImage.Count < byCapturedImageTotal)
                    {
                        return false;
                    }
                    aImage = new CARRAYLIST();
                    // Pieces are joined in the order of the record's list.
                    for (int j = 0; j < sImageRecord.aImage.Count; j++)
                    {
                        aImage.AddRange(((SImageData)sImageRecord.aImage[j]).byImage);
                    }
                    // The buffer is removed once the image is whole, so later pieces for the card
                    // find no buffer and are dropped.
                    aImageData_Parking.Remove(sImageRecord);
                }
            }
            // A piece for a card with no open buffer is not stored.
            if (aImage == null)
            {
                return false;
            }
            SqlParameter sparResult = new SqlParameter("@Result", SqlDbType.Int);
            sparResult.Direction = ParameterDirection.ReturnValue;
            // Success needs both a run without error and a procedure return value of 1.
            return RunProcedure("RestoreParkingCapturedImageToDatabase", "sp_InsertParkingCardData3", Join(Parameter("@CardID", SqlDbType.BigInt, lCardID),
                DateParameters(byYear, byMonth, byDay, byHour, byMinute, bySecond), Parameter("@CapturedImage", SqlDbType.Image, aImage.ReadAllToByte()), sparResult))
                && (int)sparResult.Value == 1;
        }

        /// <summary>
        /// A camera's snapshot of a parking login, entry or exit: the stay's own image when it
        /// replaces the captured one, else a camera image of that transaction.
        /// </summary>
        private bool RestoreParkingCapturedImageFromIPCameraToDatabase(long lCardID, byte byYear, byte byMonth, byte byDay, byte byHour, byte byMinute, byte bySecond,
            bool bReplaceCapturedImage, string sCameraName, MemoryStream streamData)
        {
            // The return value of either procedure is read from this parameter; only 1 counts as
            // stored.
            SqlParameter sparResult = new SqlParameter("@Result", SqlDbType.Int);
            sparResult.Direction = ParameterDirection.ReturnValue;
            SqlParameter[] sDate = DateParameters(byYear, byMonth, byDay, byHour, byMinute, bySecond);
            // The whole stream is stored, whatever its current position.
            SqlParameter sparImage = Parameter("@CapturedImage", SqlDbType.Image, streamData.ToArray());
            // Replacing stores the snapshot as the stay's own image without a camera name;
            // otherwise the camera name is trimmed and stored with the image, so it must not be
            // null.
            bool bStored = bReplaceCapturedImage
                ? RunProcedure("RestoreParkingCapturedImageFromIPCameraToDatabase", "sp_InsertParkingCardData3", Join(Parameter("@CardID", SqlDbType.BigInt, lCardID), sDate, sparImage, sparResult))
                : RunProcedure("RestoreParkingCapturedImageFromIPCameraToDatabase", "sp_InsertParkingCardImage;1", Join(Parameter("@CardID", SqlDbType.BigInt, lCardID), sDate,
                    Parameter("@CameraName", SqlDbType.NChar, sCameraName.Trim()), sparImage, sparResult));
            return bStored && (int)sparResult.Value == 1;
        }

        #endregion
    }
}
