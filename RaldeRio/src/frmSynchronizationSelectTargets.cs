/*
 * Shows a dialog where the user picks target devices from a list that a PADeviceClient fetches
 * from a server, and returns their names as one comma-separated string. Packets from the client
 * and menu actions do not touch controls directly. They build status messages and put them on a
 * queue. A thread-pool wait polls that queue every millisecond and passes each message through a
 * BackgroundWorker, whose completion marshals it to the UI thread. There, DisplayStatusBarMessage
 * sets the status label and, for device-list replies, rebuilds both the grid and the
 * aDeviceProperty list that btnSelect_Click later matches against. Callers set the connection
 * properties before showing the form, because Load copies them into the client and starts it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Resources;
using System.Reflection;
using CalroVia;
using SoltaBex;

namespace RaldeRio
{
    public partial class frmSynchronizationSelectTargets : Form
    {
        #region _____STRUCTURES_____
        /// <summary>
        /// Message passed from packet handlers and menu clicks through the queue to
        /// DisplayStatusBarMessage. The flags choose what it does: bShowMessage shows sMessage
        /// as-is, bShowMessageLink looks sMessageLink up as a resource key, bAddParameters1 appends
        /// oParameters1, and bDeviceListReceived makes it replace the grid with aDeviceProperty.
        /// </summary>
        internal class CDisplayStatusbarMessage
        {
            internal bool bShowMessage;
            internal string sMessage;
            internal bool bShowMessageLink;
            internal string sMessageLink;
            internal bool bAddParameters1;
            internal object oParameters1;
            internal bool bDeviceListReceived;
            internal CARRAYLIST aDeviceProperty;

            /// <summary>
            /// The defaults set every flag to false, so a new message shows nothing and leaves the
            /// grid alone until a flag is set.
            /// </summary>
            internal CDisplayStatusbarMessage()
            {
                bShowMessage = false;
                sMessage = "";
                bShowMessageLink = false;
                sMessageLink = "";
                bAddParameters1 = false;
                oParameters1 = null;
                bDeviceListReceived = false;
                aDeviceProperty = null;
            }
        }

        /// <summary>
        /// One device record decoded from a device-list packet. Only TCP records are stored. The
        /// grid shows sDeviceName and enDeviceType, and btnSelect_Click matches rows back to
        /// records by sDeviceName.
        /// </summary>
        internal struct SDeviceProperty
        {
            internal ushort usDeviceID;
            internal string sDeviceName;
            internal DeviceType enDeviceType;
            internal CommunicationProtocol enCommunicationProtocol;
            internal CARRAYLIST aReceivedData;
        }
        #endregion

        #region ---------- FIELDS ----------
        #region _____PUBLIC_____
        #endregion
        #region _____PRIVATE_____
        /// <summary>
        /// These four settings are written through the properties below and copied into the client
        /// in Load, so they must be set before the form is shown.
        /// </summary>
        private string sServerIP;
        private ushort usServerPort;
        private int nReconnectingTimeout;
        private bool bResolveConnectionMigraine;
        /// <summary>
        /// Result string read through Targets; it stays null until Select is clicked, and Select
        /// resets it to "" before building it.
        /// </summary>
        private string sTargets;

        private PADeviceClient.PADeviceClient _PADeviceClient;
        /// <summary>
        /// Device records behind the grid's current rows. DisplayStatusBarMessage replaces it with
        /// each received list and the Clear menu empties it.
        /// </summary>
        private CARRAYLIST aDeviceProperty;
        /// <summary>
        /// Hand-off between the threads that raise packet events or handle clicks and the display
        /// path; DumpDisplayStatusBarMessage reads entries out one at a time.
        /// </summary>
        private CQUEUE qDisplayStatusBarMessage;
        private AutoResetEvent eventDumpDisplayStatusBarMessage;
        private RegisteredWaitHandle waitDumpDisplayStatusBarMessage;
        /// <summary>
        /// Its DoWork only passes the message through; it exists so that RunWorkerCompleted
        /// delivers each message, one run at a time.
        /// </summary>
        private BackgroundWorker bgwUpdateDeviceListTreeView;
        #endregion
        #endregion

        #region ---------- PROPERTIES ----------
        #region _____PUBLIC_____
        /// <summary>
        /// Write-only settings; Load reads them, so values set after the form has loaded do not
        /// reach the client.
        /// </summary>
        public string ServerIP { set { sServerIP = value; } }
        public ushort ServerPort { set { usServerPort = value; } }
        public int ReconnectingTimeout { set { nReconnectingTimeout = value; } }
        public bool ResolveConnectionMigraine { set { bResolveConnectionMigraine = value; } }
        /// <summary>
        /// For example, with rows "A" and "B" checked this holds "A, B" after Select. It holds null
        /// if Select was never clicked.
        /// </summary>
        public string Targets { get { return sTargets; } }
        #endregion
        #endregion

        public frmSynchronizationSelectTargets()
        {
            InitializeComponent();

            // Mirrors the layout for cultures whose text runs right to left.
            if (Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft == true)
                this.RightToLeft = RightToLeft.Yes;

            Application.DoEvents();
            UpdateLayoutResource();
            UpdateDataViewStructure();
            // Creates the field list, queue, worker and polling wait before the client exists, so
            // that packet events raised after Load always find the queue in place.
            UpdateDeviceListTreeView();

            _PADeviceClient = new PADeviceClient.PADeviceClient();
            // The handler only decodes packets and queues messages, so whatever thread the client
            // raises this event on never touches controls.
            _PADeviceClient.PacketReceivedEvent += new PacketTransceiverEventDelegate(_PADeviceClient_PacketReceivedEvent);
        }

        private void frmSynchronizationSelectTargets_Load(object sender, EventArgs e)
        {
            _PADeviceClient.ServerIP = sServerIP;
            _PADeviceClient.ServerPort = usServerPort;
            _PADeviceClient.ReconnectingTimeout = nReconnectingTimeout;
            _PADeviceClient.ResolveConnectionMigraine = bResolveConnectionMigraine;
            // Starts the client with the settings copied above; replies begin to arrive through
            // PacketReceivedEvent from here on.
            _PADeviceClient.Running = true;
            Application.DoEvents();
        }

        private void frmSynchronizationSelectTargets_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the client before the form goes away, so no further packets are queued for a
            // closed form.
            _PADeviceClient.Running = false;
            Application.DoEvents();
        }

        private void frmSynchronizationSelectTargets_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops the 1 ms polling callbacks registered in UpdateDeviceListTreeView; without
            // this they keep firing after the form has closed.
            waitDumpDisplayStatusBarMessage.Unregister(null);
        }

        /// <summary>
        /// Replaces designer texts with strings from the RaldeRio resources, keyed by each
        /// control's Name. A missing key makes GetObject return null and ToString throw. The catch
        /// then skips the rest of that group, and those controls keep their designer text. For
        /// example, a missing key for cmnDeviceListClientLoopTest leaves all five menu items
        /// untranslated.
        /// </summary>
        private void UpdateLayoutResource()
        {
            ResourceManager _ResourceManager = new ResourceManager(
                "RaldeRio.Properties.RaldeRio",
                Assembly.GetExecutingAssembly()
            );
            _ResourceManager.IgnoreCase = false;

            try { this.Text = _ResourceManager.GetObject(this.Name).ToString(); }
            catch { }
            try
            {
                btnSelect.Text = _ResourceManager.GetObject(btnSelect.Name).ToString();
                btnClose.Text = _ResourceManager.GetObject(btnClose.Name).ToString();
            }
            catch { }
            try
            {
                cmnDeviceListClientLoopTest.Text = _ResourceManager.GetObject(cmnDeviceListClientLoopTest.Name).ToString();
                cmnDeviceListClear.Text = _ResourceManager.GetObject(cmnDeviceListClear.Name).ToString();
                cmnDeviceListDeselectAll.Text = _ResourceManager.GetObject(cmnDeviceListDeselectAll.Name).ToString();
                cmnDeviceListRefresh.Text = _ResourceManager.GetObject(cmnDeviceListRefresh.Name).ToString();
                cmnDeviceListSelectAll.Text = _ResourceManager.GetObject(cmnDeviceListSelectAll.Name).ToString();
            }
            catch { }
        }

        /// <summary>
        /// Builds the grid's columns by hand instead of binding them. Rows are later added as plain
        /// object arrays, so the column order here (check box, name, type) must match the arrays
        /// built in AddNewItemToDeviceListTable.
        /// </summary>
        private void UpdateDataViewStructure()
        {
            grdDeviceList.AllowUserToAddRows = false;
            grdDeviceList.AllowUserToDeleteRows = false;
            grdDeviceList.AllowUserToOrderColumns = true;
            grdDeviceList.AllowUserToResizeColumns = true;
            grdDeviceList.AllowUserToResizeRows = true;
            grdDeviceList.AutoGenerateColumns = false;
            grdDeviceList.MultiSelect = false;
            grdDeviceList.RowHeadersVisible = true;
            grdDeviceList.RowHeadersWidth = 30;
            grdDeviceList.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            grdDeviceList.SelectionMode = DataGridViewSelectionMode.CellSelect;

            ResourceManager _ResourceManager = new ResourceManager(
                "RaldeRio.Properties.RaldeRio",
                Assembly.GetExecutingAssembly()
            );
            _ResourceManager.IgnoreCase = false;

            DataGridViewCheckBoxColumn colSelection = new DataGridViewCheckBoxColumn();
            // The names "Selection" and "DeviceName" are the keys that btnSelect_Click and the
            // Select All and Deselect All handlers use to index cells.
            colSelection.Name = "Selection";
            colSelection.DataPropertyName = "Selection";
            colSelection.HeaderText = "";
            colSelection.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colSelection.ReadOnly = false;

            DataGridViewTextBoxColumn colDeviceName = new DataGridViewTextBoxColumn();
            colDeviceName.Name = "DeviceName";
            colDeviceName.DataPropertyName = "DeviceName";
            // This lookup, unlike those in UpdateLayoutResource, has no try block, so a missing
            // "colDeviceName" or "colDeviceType" key throws from the constructor.
            colDeviceName.HeaderText = _ResourceManager.GetObject("colDeviceName").ToString();
            colDeviceName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colDeviceName.ReadOnly = true;

            DataGridViewTextBoxColumn colDeviceType = new DataGridViewTextBoxColumn();
            colDeviceType.Name = "DeviceType";
            colDeviceType.DataPropertyName = "DeviceType";
            colDeviceType.HeaderText = _ResourceManager.GetObject("colDeviceType").ToString();
            colDeviceType.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colDeviceType.ReadOnly = true;

            grdDeviceList.Columns.Add(colSelection);
            grdDeviceList.Columns.Add(colDeviceName);
            grdDeviceList.Columns.Add(colDeviceType);
        }

        #region Button Event Function
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Cancel tells the caller that Targets was not built by this close.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Walks the grid rows and, for each checked row, scans aDeviceProperty for records whose
        /// name equals the row's name text. Each match is appended, with ", " written before every
        /// name except the first. If a name appears in two records, it is appended twice. With no
        /// match, the dialog stays open and shows a warning instead of closing.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            bool bSelectedDeviceFound = false;
            sTargets = "";

            SDeviceProperty _SDeviceProperty;
            foreach (DataGridViewRow dataRecord in grdDeviceList.Rows)
            {
                // The check-box cell is created with false in AddNewItemToDeviceListTable, so rows
                // added by this form always hold a bool here.
                if ((bool)dataRecord.Cells["Selection"].Value == true)
                {
                    for (int i = 0; i < aDeviceProperty.Count; i++)
                    {
                        _SDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                        if (_SDeviceProperty.sDeviceName.Equals(dataRecord.Cells["DeviceName"].Value.ToString()) == true)
                        {
                            if (bSelectedDeviceFound == true)
                                sTargets += ", ";
                            sTargets += _SDeviceProperty.sDeviceName.Trim();
                            if (bSelectedDeviceFound == false)
                                bSelectedDeviceFound = true;
                        }
                    }
                }
                Application.DoEvents();
            }
            // OK is returned only when at least one name was written, so a caller seeing OK gets a
            // non-empty Targets.
            if (bSelectedDeviceFound == true)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                ResourceManager _ResourceManager = new ResourceManager(
                    "RaldeRio.Properties.RaldeRio",
                    Assembly.GetExecutingAssembly()
                );
                _ResourceManager.IgnoreCase = false;

                MessageBox.Show(
                    _ResourceManager.GetObject("message_no_device_name_selected").ToString(),
                    this.Text,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning
                );
            }
        }
        #endregion

        #region PADeviceClient Event Functions
        /// <summary>
        /// Dispatches on the packet's transmitter ID. Below 1024, IDs 508 and 1021 carry a device
        /// list, 1023 carries a client ID, 1 gives a no-connection message, and any other ID not
        /// listed gives a loop-test-OK message. The listed IDs with empty branches are caught here
        /// so that they do not fall through to that last case. IDs of 1024 and above update
        /// nothing.
        /// </summary>
        private void _PADeviceClient_PacketReceivedEvent(CCalviTroPacket cCalviTroPacket)
        {
            if (cCalviTroPacket.usTransmitterID < 1024)
            {
                if (cCalviTroPacket.usTransmitterID == 507)
                {
                }
                else if (cCalviTroPacket.usTransmitterID == 508)
                {
                    // Each record is: 2-byte device ID, 2-byte type, 1-byte protocol, 1-byte name
                    // length N, then N two-byte characters, all little-endian. For example, 05 00
                    // | 01 00 | p | 02 | 41 00 42 00 gives ID 5, type 1, protocol p and name "AB":
                    // 6 + 2·2 = 10 bytes.
                    ushort usDeviceID = 0;
                    DeviceType enDeviceType = 0;
                    CommunicationProtocol enCommunicationProtocol = 0;
                    string sNameBuffer = "";

                    int nNameLength = 0;
                    int nDataIndex = 0;
                    int nPayloadLength = 0;
                    bool bFinish = false;
                    // This local list shadows the field of the same name. Each packet builds a
                    // fresh list, and the field is replaced only later, on the UI thread, in
                    // DisplayStatusBarMessage.
                    CARRAYLIST aDeviceProperty = new CARRAYLIST();
                    char Letter = ' ';

                    if (cCalviTroPacket.byData != null)
                    {
                        nPayloadLength = cCalviTroPacket.byData.Length;
                        do
                        {
                            // Five bytes are needed for the ID, type and protocol. With fewer
                            // left, parsing stops and the records already read are kept.
                            if (nDataIndex + 5 <= nPayloadLength)
                            {
                                usDeviceID = (ushort)(cCalviTroPacket.byData[nDataIndex + 1] * 256 + cCalviTroPacket.byData[nDataIndex + 0]);
                                nDataIndex += 2;

                                enDeviceType = (DeviceType)(ushort)(cCalviTroPacket.byData[nDataIndex + 1] * 256 + cCalviTroPacket.byData[nDataIndex + 0]);
                                nDataIndex += 2;

                                enCommunicationProtocol = (CommunicationProtocol)cCalviTroPacket.byData[nDataIndex + 0];
                                nDataIndex += 1;

                                // Checks that the length byte exists and that all N characters
                                // after it fit. If a name is cut off, parsing stops before reading
                                // it, so the partial record is dropped.
                                if ((nDataIndex + 1 <= nPayloadLength) &&
                                (nDataIndex + 1 + cCalviTroPacket.byData[nDataIndex + 0] * 2 <= nPayloadLength))
                                {
                                    nNameLength = cCalviTroPacket.byData[nDataIndex + 0];
                                    nDataIndex += 1;

                                    sNameBuffer = "";
                                    for (int i = 0; i < nNameLength * 2; i += 2)
                                    {
                                        // The low byte comes first: bytes 41 00 give (0·256 +
                                        // 0x41) = 'A'.
                                        Letter = (char)(cCalviTroPacket.byData[nDataIndex + 1] * 256 + cCalviTroPacket.byData[nDataIndex + 0]);
                                        sNameBuffer += Letter.ToString();
                                        nDataIndex += 2;
                                    }

                                    // Records with any other protocol are read past but not kept,
                                    // and parsing goes on with the next record.
                                    if (enCommunicationProtocol == CommunicationProtocol.TCP)
                                    {
                                        SDeviceProperty _SDeviceProperty = new SDeviceProperty();
                                        _SDeviceProperty.sDeviceName = sNameBuffer;
                                        _SDeviceProperty.usDeviceID = usDeviceID;
                                        _SDeviceProperty.enDeviceType = enDeviceType;
                                        _SDeviceProperty.enCommunicationProtocol = enCommunicationProtocol;
                                        _SDeviceProperty.aReceivedData = new CARRAYLIST();
                                        aDeviceProperty.Add(
                                        _SDeviceProperty
                                        );
                                    }
                                }
                                else
                                {
                                    bFinish = true;
                                }
                            }
                            else
                            {
                                bFinish = true;
                            }
                        } while (bFinish == false);
                    }

                    CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();

                    _CDisplayStatusbarMessage.bShowMessageLink = true;
                    // An empty list also results from a null payload or one shorter than five
                    // bytes. It still sets bDeviceListReceived, so the grid is cleared and the
                    // failure text is shown.
                    if (aDeviceProperty.Count <= 0)
                    {
                        _CDisplayStatusbarMessage.sMessageLink = "message_getting_device_list_failed";
                        _CDisplayStatusbarMessage.bDeviceListReceived = true;
                        _CDisplayStatusbarMessage.aDeviceProperty = null;
                    }
                    else
                    {
                        _CDisplayStatusbarMessage.sMessageLink = "message_getting_device_list_succeed";
                        _CDisplayStatusbarMessage.bDeviceListReceived = true;
                        _CDisplayStatusbarMessage.aDeviceProperty = aDeviceProperty;
                    }

                    // Queued rather than displayed here, because this handler may run off the UI
                    // thread.
                    qDisplayStatusBarMessage.Data = _CDisplayStatusbarMessage;
                }
                else if (cCalviTroPacket.usTransmitterID == 509)
                {
                }
                else if (cCalviTroPacket.usTransmitterID == 510)
                {
                }
                else if (cCalviTroPacket.usTransmitterID == 511)
                {
                }
                else if (cCalviTroPacket.usTransmitterID == 1020)
                {
                }
                else if (cCalviTroPacket.usTransmitterID == 1021)
                {
                    // Same record layout and handling as for transmitter ID 508; a change to
                    // either block has to be made in both.
                    ushort usDeviceID = 0;
                    DeviceType enDeviceType = 0;
                    CommunicationProtocol enCommunicationProtocol = 0;
                    string sNameBuffer = "";

                    int nNameLength = 0;
                    int nDataIndex = 0;
                    int nPayloadLength = 0;
                    bool bFinish = false;
                    CARRAYLIST aDeviceProperty = new CARRAYLIST();
                    char Letter = ' ';

                    if (cCalviTroPacket.byData != null)
                    {
                        nPayloadLength = cCalviTroPacket.byData.Length;
                        do
                        {
                            if (nDataIndex + 5 <= nPayloadLength)
                            {
                                usDeviceID = (ushort)(cCalviTroPacket.byData[nDataIndex + 1] * 256 + cCalviTroPacket.byData[nDataIndex + 0]);
                                nDataIndex += 2;

                                enDeviceType = (DeviceType)(ushort)(cCalviTroPacket.byData[nDataIndex + 1] * 256 + cCalviTroPacket.byData[nDataIndex + 0]);
                                nDataIndex += 2;

                                enCommunicationProtocol = (CommunicationProtocol)cCalviTroPacket.byData[nDataIndex + 0];
                                nDataIndex += 1;

                                if ((nDataIndex + 1 <= nPayloadLength) &&
                                (nDataIndex + 1 + cCalviTroPacket.byData[nDataIndex + 0] * 2 <= nPayloadLength))
                                {
                                    nNameLength = cCalviTroPacket.byData[nDataIndex + 0];
                                    nDataIndex += 1;

                                    sNameBuffer = "";
                                    for (int i = 0; i < nNameLength * 2; i += 2)
                                    {
                                        Letter = (char)(cCalviTroPacket.byData[nDataIndex + 1] * 256 + cCalviTroPacket.byData[nDataIndex + 0]);
                                        sNameBuffer += Letter.ToString();
                                        nDataIndex += 2;
                                    }

                                    if (enCommunicationProtocol == CommunicationProtocol.TCP)
                                    {
                                        SDeviceProperty _SDeviceProperty = new SDeviceProperty();
                                        _SDeviceProperty.sDeviceName = sNameBuffer;
                                        _SDeviceProperty.usDeviceID = usDeviceID;
                                        _SDeviceProperty.enDeviceType = enDeviceType;
                                        _SDeviceProperty.enCommunicationProtocol = enCommunicationProtocol;
                                        _SDeviceProperty.aReceivedData = new CARRAYLIST();
                                        aDeviceProperty.Add(
                                        _SDeviceProperty
                                        );
                                    }
                                }
                                else
                                {
                                    bFinish = true;
                                }
                            }
                            else
                            {
                                bFinish = true;
                            }
                        } while (bFinish == false);
                    }

                    CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();

                    _CDisplayStatusbarMessage.bShowMessageLink = true;
                    if (aDeviceProperty.Count <= 0)
                    {
                        _CDisplayStatusbarMessage.sMessageLink = "message_getting_device_list_failed";
                        _CDisplayStatusbarMessage.bDeviceListReceived = true;
                        _CDisplayStatusbarMessage.aDeviceProperty = null;
                    }
                    else
                    {
                        _CDisplayStatusbarMessage.sMessageLink = "message_getting_device_list_succeed";
                        _CDisplayStatusbarMessage.bDeviceListReceived = true;
                        _CDisplayStatusbarMessage.aDeviceProperty = aDeviceProperty;
                    }

                    qDisplayStatusBarMessage.Data = _CDisplayStatusbarMessage;
                }
                else if (cCalviTroPacket.usTransmitterID == 1022)
                {
                }
                else if (cCalviTroPacket.usTransmitterID == 1023)
                {
                    ushort usClientID = 0;
                    CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();

                    _CDisplayStatusbarMessage.bShowMessageLink = true;
                    // Only an exact 2-byte payload is accepted; for example, bytes 2A 00 give
                    // client ID 42, which DisplayStatusBarMessage appends to the
                    // "message_client_id_is" text.
                    if ((cCalviTroPacket.byData != null) && (cCalviTroPacket.byData.Length == 2))
                    {
                        usClientID = (ushort)(cCalviTroPacket.byData[1] * 256 + cCalviTroPacket.byData[0]);
                        _CDisplayStatusbarMessage.sMessageLink = "message_client_id_is";
                        _CDisplayStatusbarMessage.bAddParameters1 = true;
                        _CDisplayStatusbarMessage.oParameters1 = usClientID;
                    }
                    else
                    {
                        _CDisplayStatusbarMessage.sMessageLink = "message_getting_client_id_failed";
                    }

                    qDisplayStatusBarMessage.Data = _CDisplayStatusbarMessage;
                }
                else
                {
                    // Every other ID below 1024 without its own branch ends here: ID 1 reports no
                    // connection, and all the rest report the loop test as OK.
                    if (cCalviTroPacket.usTransmitterID == 1)
                    {
                        CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();

                        _CDisplayStatusbarMessage.bShowMessageLink = true;
                        _CDisplayStatusbarMessage.sMessageLink = "message_no_connection_exist";

                        qDisplayStatusBarMessage.Data = _CDisplayStatusbarMessage;
                    }
                    else
                    {
                        CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();

                        _CDisplayStatusbarMessage.bShowMessageLink = true;
                        _CDisplayStatusbarMessage.sMessageLink = "message_loop_test_ok";

                        qDisplayStatusBarMessage.Data = _CDisplayStatusbarMessage;
                    }
                }
            }
            else
            {
                // For IDs of 1024 and above, this return is reached for receiver 65533, but since
                // it is also the end of the method, no receiver ID leads to any update.
                if (cCalviTroPacket.usReceiverID != 65535)
                {
                    if (cCalviTroPacket.usReceiverID == 65533)
                    {
                        return;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Sets up the display pipeline: the field list, the worker that turns queued messages into
        /// completion events, the queue itself, and a thread-pool wait that polls the queue. The
        /// constructor calls it once; calling it again would create a second queue and polling
        /// registration, replacing the fields.
        /// </summary>
        private void UpdateDeviceListTreeView()
        {
            aDeviceProperty = new CARRAYLIST();

            bgwUpdateDeviceListTreeView = new BackgroundWorker();
            bgwUpdateDeviceListTreeView.DoWork += bgwUpdateDeviceListTreeView_DoWork;
            bgwUpdateDeviceListTreeView.RunWorkerCompleted += bgwUpdateDeviceListTreeView_RunWorkerCompleted;

            qDisplayStatusBarMessage = new CQUEUE();
            eventDumpDisplayStatusBarMessage = new AutoResetEvent(false);

            // Nothing here sets the event, so the callback runs on every 1 ms timeout. Because
            // executeOnlyOnce is false, it keeps polling the queue until the form closes.
            waitDumpDisplayStatusBarMessage = ThreadPool.RegisterWaitForSingleObject(
                eventDumpDisplayStatusBarMessage,
                DumpDisplayStatusBarMessage,
                null,
                1,
                false
            );
        }

        // The 1 ms callbacks can overlap: one at a time checks the worker and starts it.
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void DumpDisplayStatusBarMessage(object state, bool timedOut)
        {
            // Starts at most one worker run at a time. While the worker is busy, messages stay
            // queued, and a later 1 ms callback picks them up after it finishes.
            if ((qDisplayStatusBarMessage.Count > 0) &&
            (bgwUpdateDeviceListTreeView.IsBusy == false))
            {
                CDisplayStatusbarMessage _CDisplayStatusbarMessage = (CDisplayStatusbarMessage)qDisplayStatusBarMessage.Data;
                bgwUpdateDeviceListTreeView.RunWorkerAsync(
                    _CDisplayStatusbarMessage
                );
            }
        }

        /// <summary>
        /// Hands the message straight back as the result; the worker is used only to move each
        /// message on to RunWorkerCompleted.
        /// </summary>
        private void bgwUpdateDeviceListTreeView_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = (CDisplayStatusbarMessage)e.Argument;
        }

        private void bgwUpdateDeviceListTreeView_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Because RunWorkerAsync is called from a thread-pool callback, this event may arrive off
        /// the UI thread, which is why DisplayStatusBarMessage checks InvokeRequired. An error in
        /// DoWork is shown as raw text through bShowMessage.
        /// </summary>
        private void bgwUpdateDeviceListTreeView_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();

                _CDisplayStatusbarMessage.bShowMessage = true;
                _CDisplayStatusbarMessage.sMessage = e.Error.Message;

                DisplayStatusBarMessage(_CDisplayStatusbarMessage);
            }
            else if (e.Cancelled)
            {
                CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();

                _CDisplayStatusbarMessage.bShowMessageLink = true;
                _CDisplayStatusbarMessage.sMessageLink = "message_task_canceled";

                DisplayStatusBarMessage(_CDisplayStatusbarMessage);
            }
            else
            {
                // The Synchronized attribute on DumpDisplayStatusBarMessage locks the same form
                // instance, so this section and the polling callback never run together. Off the
                // UI thread, the call inside only posts with BeginInvoke, so the lock is held
                // briefly.
                lock (this)
                {
                    DisplayStatusBarMessage((CDisplayStatusbarMessage)e.Result);
                }
            }
        }

        private delegate void DisplayStatusBarMessageCallback(CDisplayStatusbarMessage _CDisplayStatusbarMessage);
        private void DisplayStatusBarMessage(CDisplayStatusbarMessage _CDisplayStatusbarMessage)
        {
            try
            {
                // Called off the UI thread, it re-posts itself with BeginInvoke and returns at
                // once; the second call, on the UI thread, does the work.
                if (this.InvokeRequired == true)
                {
                    DisplayStatusBarMessageCallback dscb = new DisplayStatusBarMessageCallback(DisplayStatusBarMessage);
                    this.BeginInvoke(
                        dscb,
                        new object[] { _CDisplayStatusbarMessage }
                    );
                }
                else
                {
                    #region Display Message
                    ResourceManager _ResourceManager = new ResourceManager(
                        "RaldeRio.Properties.RaldeRio",
                        Assembly.GetExecutingAssembly()
                    );
                    _ResourceManager.IgnoreCase = false;

                    string sMessage = "";
                    // bShowMessage wins over bShowMessageLink when both are set. If the resource
                    // lookup fails, sMessage stays "" and the label is cleared, apart from any
                    // appended parameter.
                    if (_CDisplayStatusbarMessage.bShowMessage == true)
                    {
                        try { sMessage = _CDisplayStatusbarMessage.sMessage; }
                        catch { }
                        if (_CDisplayStatusbarMessage.bAddParameters1 == true)
                            sMessage += _CDisplayStatusbarMessage.oParameters1.ToString().Trim();
                        lblMessage.Text = sMessage;
                    }
                    else if (_CDisplayStatusbarMessage.bShowMessageLink == true)
                    {
                        try { sMessage = _ResourceManager.GetObject(_CDisplayStatusbarMessage.sMessageLink).ToString(); }
                        catch { }
                        if (_CDisplayStatusbarMessage.bAddParameters1 == true)
                            sMessage += _CDisplayStatusbarMessage.oParameters1.ToString().Trim();
                        lblMessage.Text = sMessage;
                    }
                    #endregion

                    #region Update Device List
                    // The grid and the field list are emptied even when the received list is null,
                    // so a failed fetch leaves an empty grid rather than stale rows.
                    if (_CDisplayStatusbarMessage.bDeviceListReceived == true)
                    {
                        grdDeviceList.Rows.Clear();
                        Application.DoEvents();
                        aDeviceProperty.Clear();
                        Application.DoEvents();

                        if (_CDisplayStatusbarMessage.aDeviceProperty != null)
                        {
                            // From here on, btnSelect_Click matches grid rows against this
                            // received list.
                            aDeviceProperty = _CDisplayStatusbarMessage.aDeviceProperty;
                            Application.DoEvents();

                            // The rows come from the received list, not the field: a reply
                            // shown while this loop pumps messages replaces the field and clears
                            // this list, which ends the loop.
                            SDeviceProperty _SDeviceProperty;
                            for (int i = 0; i < _CDisplayStatusbarMessage.aDeviceProperty.Count; i++)
                            {
                                _SDeviceProperty = (SDeviceProperty)_CDisplayStatusbarMessage.aDeviceProperty[i];
                                AddNewItemToDeviceListTable(
                                    _SDeviceProperty.sDeviceName,
                                    _SDeviceProperty.enDeviceType
                                );
                                Application.DoEvents();
                            }
                        }
                    }
                    #endregion
                }
            }
            catch { }
        }

        /// <summary>
        /// Appends one unchecked row holding the trimmed name and the localized type text. The type
        /// text key is "cmbDeviceType_" followed by the enum's name, or its number if the value has
        /// no name. A missing key makes ToString throw, which DisplayStatusBarMessage's outer catch
        /// swallows, so the remaining rows of that list are not added.
        /// </summary>
        private void AddNewItemToDeviceListTable(
            string sDeviceName,
            DeviceType enDeviceType
        )
        {
            #region Definitions
            ResourceManager _ResourceManager = new ResourceManager(
                "RaldeRio.Properties.RaldeRio",
                Assembly.GetExecutingAssembly()
            );
            _ResourceManager.IgnoreCase = false;
            #endregion

            string sDeviceTypeText = _ResourceManager.GetObject("cmbDeviceType_" + enDeviceType.ToString().Trim()).ToString();
            object[] newRowValue = new object[]{
                false,
                sDeviceName.Trim(),
                sDeviceTypeText
            };
            grdDeviceList.Rows.Add(newRowValue);
        }

        /// <summary>
        /// Shows a "getting" status through the queue, then asks the client for the device list.
        /// The reply arrives later through PacketReceivedEvent and replaces this status.
        /// </summary>
        private void cmnDeviceListRefresh_Click(object sender, EventArgs e)
        {
            CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();
            _CDisplayStatusbarMessage.bShowMessageLink = true;
            _CDisplayStatusbarMessage.sMessageLink = "message_getting_device_list";
            qDisplayStatusBarMessage.Data = _CDisplayStatusbarMessage;

            _PADeviceClient.GetDeviceIDList();
            Application.DoEvents();
        }

        /// <summary>
        /// Empties both the grid and the field list, so Select then finds nothing until a new list
        /// is received.
        /// </summary>
        private void cmnDeviceListClear_Click(object sender, EventArgs e)
        {
            grdDeviceList.Rows.Clear();
            aDeviceProperty.Clear();
            Application.DoEvents();
        }

        /// <summary>
        /// Asks the client for its client ID; a reply with transmitter ID 1023 puts the ID, or a
        /// failure text, in the status label.
        /// </summary>
        private void cmnDeviceListClientLoopTest_Click(object sender, EventArgs e)
        {
            CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();
            _CDisplayStatusbarMessage.bShowMessageLink = true;
            _CDisplayStatusbarMessage.sMessageLink = "message_getting_client_id";
            qDisplayStatusBarMessage.Data = _CDisplayStatusbarMessage;

            _PADeviceClient.GetClientID();
            Application.DoEvents();
        }

        /// <summary>
        /// Sets every row's check box, including rows already checked; Deselect All below does the
        /// reverse.
        /// </summary>
        private void cmnDeviceListSelectAll_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dataRecord in grdDeviceList.Rows)
            {
                dataRecord.Cells["Selection"].Value = true;
                Application.DoEvents();
            }
        }

        private void cmnDeviceListDeselectAll_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dataRecord in grdDeviceList.Rows)
            {
                dataRecord.Cells["Selection"].Value = false;
                Application.DoEvents();
            }
        }
    }
}
