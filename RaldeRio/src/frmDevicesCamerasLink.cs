/*
 * Edits the table that links devices to cameras: each row pairs a device name, its device type and
 * a packet type with a camera name and a replace-captured-image flag. The constructor loads saved
 * links from a file into _DevicesCamerasLinkProperties, builds the three grids and fills the link
 * grid, and Load starts _PADeviceClient with the server settings. Device and camera lists come
 * back as packets on PacketReceivedEvent, where they are parsed into CDisplayStatusbarMessage
 * objects and handed to qDisplayStatusBarMessage. A 1 ms thread-pool wait takes messages from it
 * and passes them through a BackgroundWorker to DisplayStatusBarMessage, which updates the status
 * label on the UI thread and replaces aDeviceProperty, aCameraProperty and the two list grids.
 * Apply checks the rows, rebuilds the link list from the grid and writes it back to the file.
 */
namespace RaldeRio
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Resources;
    using System.Threading;
    using System.Windows.Forms;

    using PADataCenterCommon;
    using PADeviceClient;
    using CalroVia;
    using SoltaBex;

    public partial class frmDevicesCamerasLink : Form
    {
        #region Private Members

        /// <summary>
        /// Connection settings filled by the write-only properties below and copied into
        /// _PADeviceClient in the Load handler, so they must be set after construction and before
        /// the form is shown.
        /// </summary>
        private string sServerIP;
        private UInt16 usServerPort;
        private int nReconnectingTimeout;
        private bool bResolveConnectionMigraine;
        /// <summary>
        /// Created at the end of the constructor; its PacketReceivedEvent handler is where the
        /// server's replies to the context-menu requests arrive, and that handler touches no
        /// controls, it only builds messages for qDisplayStatusBarMessage.
        /// </summary>
        private PADeviceClient _PADeviceClient;

        /// <summary>
        /// Devices and cameras last received from the server, holding SDeviceProperty and
        /// SCameraProperty values; both are replaced wholesale in DisplayStatusBarMessage and serve
        /// as the lookup tables for the name pop-ups, the device-type fill-in, validation and
        /// Apply. Names are matched exactly, case and all.
        /// </summary>
        private CARRAYLIST aDeviceProperty;
        private CARRAYLIST aCameraProperty;
        /// <summary>
        /// One camera entry as parsed from a camera-list payload; every string is decoded at two
        /// bytes per character, and aReceivedData is given a fresh list by the parser.
        /// </summary>
        internal struct SCameraProperty
        {
            internal UInt16 usCameraID;
            internal string sCameraName;
            internal string sDomain;
            internal string sUserName;
            internal string sPassword;
            internal string sURI;
            internal bool bUseProxy;
            internal bool bBypassOnLocal;
            internal string sProxyAddress;
            internal string sBypassList;            
            internal CARRAYLIST aReceivedData; 
        }
        /// <summary>
        /// One device entry parsed from a device-list payload; only sDeviceName and enDeviceType
        /// are read elsewhere in this form.
        /// </summary>
        internal struct SDeviceProperty
        {
            internal UInt16 usDeviceID;
            internal string sDeviceName;
            internal DeviceType enDeviceType;
            internal CommunicationProtocol enCommunicationProtocol;
            internal CARRAYLIST aReceivedData;
        }

        /// <summary>
        /// Hand-off between the packet handler, the menu handlers and DumpDisplayStatusBarMessage:
        /// messages are assigned to its Data property and read back from it while Count is above
        /// zero.
        /// </summary>
        private CQUEUE qDisplayStatusBarMessage;
        /// <summary>
        /// Created unsignalled and never set in this form, so the registered wait always times out;
        /// the callback runs on each 1 ms timeout.
        /// </summary>
        private AutoResetEvent eventDumpDisplayStatusBarMessage;
        /// <summary>
        /// Handle of the repeating thread-pool wait; FormClosed unregisters it so the callback
        /// stops once the form is gone.
        /// </summary>
        private RegisteredWaitHandle waitDumpDisplayStatusBarMessage;

        /// <summary>
        /// One unit of work for the status bar: either a literal sMessage (bShowMessage) or a
        /// resource key sMessageLink (bShowMessageLink), optionally followed by oParameters1, plus
        /// an optional device or camera list. A Received flag set together with a null list means
        /// the matching grid and list are cleared and left empty.
        /// </summary>
        internal class CDisplayStatusbarMessage
        {
            internal bool bShowMessage;
            internal string sMessage;
            internal bool bShowMessageLink;
            internal string sMessageLink;
            internal Boolean bAddParameters1;
            internal Object oParameters1;
            internal bool bDeviceListReceived;
            internal CARRAYLIST aDeviceProperty;            
            internal bool bCameraListReceived;
            internal CARRAYLIST aCameraProperty;

            /// <summary>
            /// Starts with nothing to show and no lists, so each sender sets only the flags it
            /// needs.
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
                
                bCameraListReceived = false;
                aCameraProperty = null;
            }
        }
        /// <summary>
        /// Lets DisplayStatusBarMessage re-enter itself on the UI thread through BeginInvoke.
        /// </summary>
        private delegate void DisplayStatusBarMessageCallback(CDisplayStatusbarMessage _CDisplayStatusbarMessage);

        /// <summary>
        /// Carries one message at a time: DumpDisplayStatusBarMessage starts it only when it is not
        /// busy, so a message is displayed before the next one is taken.
        /// </summary>
        private BackgroundWorker bgwUpdateDeviceListTreeView;

        /// <summary>
        /// The saved links as CDevicesCamerasLinkProperties objects: read from the file at
        /// construction, shown by UpdateDataView, and cleared and rebuilt from the grid by Apply
        /// before being written back.
        /// </summary>
        private CARRAYLIST _DevicesCamerasLinkProperties;

        #endregion Private Members

        #region Public Properties

        /// <summary>
        /// Write-only; the value is read only when the form loads, so a later assignment does not
        /// reach the running client.
        /// </summary>
        public string ServerIP
        {
            set
            {
                this.sServerIP = value;
            }
        }
        public UInt16 ServerPort
        {
            set
            {
                this.usServerPort = value;
            }
        }
        public int ReconnectingTimeout
        {
            set
            {
                this.nReconnectingTimeout = value;
            }
        }
        /// <summary>
        /// Passed unchanged to the client property of the same name in the Load handler.
        /// </summary>
        public bool ResolveConnectionMigraine
        {
            set
            {
                this.bResolveConnectionMigraine = value;
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Order matters here: the saved links must be loaded and the link grid's named columns
        /// created before UpdateDataView adds rows, and the lists, message hand-off and wait made
        /// by UpdateDeviceListTreeView must exist before the client is created and can raise
        /// PacketReceivedEvent.
        /// </summary>
        public frmDevicesCamerasLink()
        {
            InitializeComponent();

            // Right-to-left cultures flip the form; UpdateLayoutResource and every pop-up menu
            // copy this RightToLeft value onto their context menus.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft)
            {
                this.RightToLeft = RightToLeft.Yes;
            }

            // DoEvents lets pending window messages run here, as it does after most UI steps in
            // this form, so any queued event handler can run inside these calls.
            Application.DoEvents();
            
            UpdateLayoutResource();
            
            UpdateDevicesCamerasLinkProperties();
            
            // The link grid's columns must exist before UpdateDataView adds rows, and the two list
            // grids' columns before any received list is displayed.
            UpdateDevicesCamerasViewStructure();
            UpdateDeviceDataViewStructure();
            UpdateCameraDataViewStructure();

            // Creates the device and camera lists, the BackgroundWorker, the message hand-off and
            // the 1 ms repeating wait, which starts calling DumpDisplayStatusBarMessage at once.
            UpdateDeviceListTreeView();

            UpdateDataView();

            // The handler is attached here, before Load sets Running to true.
            _PADeviceClient = new PADeviceClient();
            _PADeviceClient.PacketReceivedEvent += new PacketTransceiverEventDelegate(_PADeviceClient_PacketReceivedEvent);
        }

        #endregion Public Methods

        #region Events Procedures

        /// <summary>
        /// Apply starts disabled and is enabled by the first RowValidated or RowLeave in the link
        /// grid. The client receives the settings passed through the properties first, and only
        /// then is Running set to true; FormClosing sets it back to false.
        /// </summary>
        private void frmDevicesCamerasLink_Load(object sender, EventArgs e)
        {
            btnApply.Enabled = false;

            _PADeviceClient.ServerIP = sServerIP;
            _PADeviceClient.ServerPort = usServerPort;
            _PADeviceClient.ReconnectingTimeout = nReconnectingTimeout;
            _PADeviceClient.ResolveConnectionMigraine = bResolveConnectionMigraine;            
            _PADeviceClient.Running = true;

            Application.DoEvents();
        }

        private void frmDevicesCamerasLink_FormClosing(object sender, FormClosingEventArgs e)
        {
            _PADeviceClient.Running = false;

            Application.DoEvents();
        }

        /// <summary>
        /// Unregister(null) stops further DumpDisplayStatusBarMessage callbacks without signalling
        /// any handle; it does not wait for a callback already running.
        /// </summary>
        private void frmDevicesCamerasLink_FormClosed(object sender, FormClosedEventArgs e)
        {
            waitDumpDisplayStatusBarMessage.Unregister(null);
        }
        #endregion Events Procedures

        #region Private Methods

        /// <summary>
        /// Replaces captions with strings from the RaldeRio.Properties.RaldeRio resources, keyed by
        /// each control's Name. Each group sits in its own try because GetObject returns null for a
        /// missing key and ToString then throws: a missing key keeps the designer captions for the
        /// rest of that group only, e.g. no btnValidate entry leaves the Validate and Close buttons
        /// with their designer texts while Apply is still translated.
        /// </summary>
        private void UpdateLayoutResource()
        {
            System.Resources.ResourceManager rmText = new System.Resources.ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            rmText.IgnoreCase = false;

            // Form's Name
            try
            {
                this.Text = rmText.GetObject(this.Name).ToString();
            }
            catch { }

            // Button
            try
            {
                btnApply.Text = rmText.GetObject(btnApply.Name).ToString();
                btnValidate.Text = rmText.GetObject(btnValidate.Name).ToString();
                btnClose.Text = rmText.GetObject(btnClose.Name).ToString();
            }
            catch { }

            // Group Box
            try
            {
                grpExistDeviceList.Text = rmText.GetObject(grpExistDeviceList.Name).ToString();
                grpExistCameraList.Text = rmText.GetObject(grpExistCameraList.Name).ToString();
            }
            catch { }

            // Context Menu
            try
            {
                // RightToLeft is copied from the form, so the menu follows the culture check made
                // in the constructor.
                cmnDeviceList.RightToLeft = RightToLeft;

                cmnDeviceListClientLoopTest.Text = rmText.GetObject(cmnDeviceListClientLoopTest.Name).ToString();
                cmnDeviceListClear.Text = rmText.GetObject(cmnDeviceListClear.Name).ToString();
                cmnDeviceListDeselectAll.Text = rmText.GetObject(cmnDeviceListDeselectAll.Name).ToString();
                cmnDeviceListRefresh.Text = rmText.GetObject(cmnDeviceListRefresh.Name).ToString();
                cmnDeviceListSelectAll.Text = rmText.GetObject(cmnDeviceListSelectAll.Name).ToString();
            }
            catch { }
            try
            {
                cmnCameraList.RightToLeft = RightToLeft;

                // The camera menu reads the device menu items' keys, so both menus show the same
                // captions.
                cmnCameraListClientLoopTest.Text = rmText.GetObject(cmnDeviceListClientLoopTest.Name).ToString();
                cmnCameraListClear.Text = rmText.GetObject(cmnDeviceListClear.Name).ToString();
                cmnCameraListDeselectAll.Text = rmText.GetObject(cmnDeviceListDeselectAll.Name).ToString();
                cmnCameraListRefresh.Text = rmText.GetObject(cmnDeviceListRefresh.Name).ToString();
                cmnCameraListSelectAll.Text = rmText.GetObject(cmnDeviceListSelectAll.Name).ToString();
            }
            catch { }

        }

        /// <summary>
        /// Defines the eight link-grid columns in the order later code relies on: UpdateDataView
        /// adds rows as positional arrays matching this order, and every other method finds cells
        /// by the column Names set here. The header and tooltip lookups have no catch, so each key
        /// must exist in the resources or the constructor throws.
        /// </summary>
        private void UpdateDevicesCamerasViewStructure()
        {
            ResourceManager rmText = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            rmText.IgnoreCase = false;

            // Mono's DataGridView cannot size columns while the new row exists: it comes once
            // the columns do.
            this.grdDevicesCamerasLink.AllowUserToAddRows = false;
            this.grdDevicesCamerasLink.AllowUserToDeleteRows = true;
            this.grdDevicesCamerasLink.AllowUserToOrderColumns = false;
            this.grdDevicesCamerasLink.AllowUserToResizeColumns = true;
            this.grdDevicesCamerasLink.AllowUserToResizeRows = true;
            this.grdDevicesCamerasLink.AutoGenerateColumns = false;
            this.grdDevicesCamerasLink.MultiSelect = false;
            this.grdDevicesCamerasLink.RowHeadersVisible = true;
            this.grdDevicesCamerasLink.RowHeadersWidth = 30;
            this.grdDevicesCamerasLink.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.grdDevicesCamerasLink.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            
            Application.DoEvents();

            ///////////////////////////////////////////////////////
            // Set Columns
            ///////////////////////////////////////////////////////
            DataGridViewTextBoxColumn colDeviceName = new DataGridViewTextBoxColumn();
            // Name and DataPropertyName match; Name is the key used in Cells[...] and Columns[...]
            // everywhere else. The name cell is read-only and is filled from the device pop-up.
            colDeviceName.Name = "DeviceName";
            colDeviceName.DataPropertyName = "DeviceName";
            colDeviceName.HeaderText = rmText.GetObject("colDeviceName").ToString();
            colDeviceName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colDeviceName.ReadOnly = true;

            // The three button columns hold no value of their own; clicking one opens the pop-up
            // for the column to its left through grdDevicesCamerasLink_CellContentClick.
            DataGridViewButtonColumn colDeviceNameSelect = new DataGridViewButtonColumn();
            colDeviceNameSelect.Name = "DeviceNameSelect";
            colDeviceNameSelect.DataPropertyName = "DeviceNameSelect";
            colDeviceNameSelect.HeaderText = "";
            colDeviceNameSelect.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colDeviceNameSelect.ToolTipText = rmText.GetObject("colDeviceNameSelect").ToString();

            DataGridViewTextBoxColumn colDeviceType = new DataGridViewTextBoxColumn();
            colDeviceType.Name = "DeviceType";
            colDeviceType.DataPropertyName = "DeviceType";
            colDeviceType.HeaderText = rmText.GetObject("colDeviceType").ToString();
            colDeviceType.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colDeviceType.ReadOnly = true;

            DataGridViewTextBoxColumn colPacketType = new DataGridViewTextBoxColumn();
            colPacketType.Name = "PacketType";
            colPacketType.DataPropertyName = "PacketType";
            colPacketType.HeaderText = rmText.GetObject("colPacketType").ToString();
            colPacketType.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colPacketType.ReadOnly = true;

            DataGridViewButtonColumn colPacketTypeSelect = new DataGridViewButtonColumn();
            colPacketTypeSelect.Name = "PacketTypeSelect";
            colPacketTypeSelect.DataPropertyName = "PacketTypeSelect";
            colPacketTypeSelect.HeaderText = "";
            colPacketTypeSelect.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colPacketTypeSelect.ToolTipText = rmText.GetObject("colPacketTypeSelect").ToString();

            DataGridViewTextBoxColumn colCameraName = new DataGridViewTextBoxColumn();
            colCameraName.Name = "CameraName";
            colCameraName.DataPropertyName = "CameraName";
            colCameraName.HeaderText = rmText.GetObject("colCameraName").ToString();
            colCameraName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colCameraName.ReadOnly = true;

            DataGridViewButtonColumn colCameraNameSelect = new DataGridViewButtonColumn();
            colCameraNameSelect.Name = "CameraNameSelect";
            colCameraNameSelect.DataPropertyName = "CameraNameSelect";
            colCameraNameSelect.HeaderText = "";
            colCameraNameSelect.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colCameraNameSelect.ToolTipText = rmText.GetObject("colCameraNameSelect").ToString();
            
            // The only link column the user edits directly; its value is null in a fresh row until
            // the box is used, and a non-null value alone makes a row count as filled in
            // validation and Apply.
            DataGridViewCheckBoxColumn colReplaceCapturedImage = new DataGridViewCheckBoxColumn();
            colReplaceCapturedImage.Name = "ReplaceCapturedImage";
            colReplaceCapturedImage.DataPropertyName = "ReplaceCapturedImage";
            colReplaceCapturedImage.HeaderText = rmText.GetObject("colReplaceCapturedImage").ToString();
            colReplaceCapturedImage.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            
            this.grdDevicesCamerasLink.Columns.Add(colDeviceName);
            this.grdDevicesCamerasLink.Columns.Add(colDeviceNameSelect);
            this.grdDevicesCamerasLink.Columns.Add(colDeviceType);
            this.grdDevicesCamerasLink.Columns.Add(colPacketType);
            this.grdDevicesCamerasLink.Columns.Add(colPacketTypeSelect);
            this.grdDevicesCamerasLink.Columns.Add(colCameraName);
            this.grdDevicesCamerasLink.Columns.Add(colCameraNameSelect);
            this.grdDevicesCamerasLink.Columns.Add(colReplaceCapturedImage);

            this.grdDevicesCamerasLink.AllowUserToAddRows = true;

            // Mono's DataGridView never raises RowValidated; RowLeave, which .NET raises with it
            // whenever a row is left, enables Apply there too.
            this.grdDevicesCamerasLink.RowLeave += new DataGridViewCellEventHandler(grdDevicesCamerasLink_RowValidated);

            Application.DoEvents();
        }

        /// <summary>
        /// Adds one grid row per saved link, translating enums to display text through keys built
        /// from the enum names: a Parking device with packet type Login looks up
        /// cmbDeviceType_Parking and cmbPacketType_Login. A missing key throws out of the
        /// constructor, since there is no catch.
        /// </summary>
        private void UpdateDataView()
        {
            ResourceManager rmText = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            rmText.IgnoreCase = false;

            for (int i = 0; i < _DevicesCamerasLinkProperties.Count; i++)
            {
                CDevicesCamerasLinkProperties _CDevicesCamerasLinkProperties = (CDevicesCamerasLinkProperties)_DevicesCamerasLinkProperties[i];

                String sDeviceType = rmText.GetObject("cmbDeviceType_" + _CDevicesCamerasLinkProperties.enDeviceType.ToString().Trim()).ToString();
                String sPacketType = rmText.GetObject("cmbPacketType_" + _CDevicesCamerasLinkProperties.enPacketType.ToString().Trim()).ToString();

                // Positions follow the column order: the three button cells get empty strings and
                // the checkbox gets the saved flag.
                object[] row = { _CDevicesCamerasLinkProperties.sDeviceName, "", sDeviceType, sPacketType, "", _CDevicesCamerasLinkProperties.sCameraName, "", _CDevicesCamerasLinkProperties.bReplaceCapturedImage };
                grdDevicesCamerasLink.Rows.Add(row);
                Application.DoEvents();
            }
        }
        
        /// <summary>
        /// Having a handler, even an empty one, keeps DataGridView from showing its default error
        /// dialog when a cell value cannot be formatted or committed.
        /// </summary>
        private void grdDevicesCamerasLink_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        /// <summary>
        /// Lists every received device name in a new pop-up; picking one is handled by
        /// cmnDeviceName_ItemClicked, which writes into the selected row rather than e.RowIndex. An
        /// empty aDeviceProperty gives an empty menu.
        /// </summary>
        private void SelectDeviceName(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                ContextMenuStrip cmnDeviceName = new ContextMenuStrip();
                cmnDeviceName.RightToLeft = RightToLeft;

                cmnDeviceName.ItemClicked += new ToolStripItemClickedEventHandler(cmnDeviceName_ItemClicked);
                for (int i = 0; i < aDeviceProperty.Count; i++)
                {
                    SDeviceProperty _SDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                    cmnDeviceName.Items.Add(_SDeviceProperty.sDeviceName);
                }
                // Cursor.Position places the menu at the mouse, not at the clicked cell.
                cmnDeviceName.Show(Cursor.Position);
            }
            catch { }
        }

        /// <summary>
        /// Offered only once the row already has a non-blank device name; otherwise nothing is
        /// shown.
        /// </summary>
        private void SelectCameraName(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (grdDevicesCamerasLink.Rows[e.RowIndex].Cells["DeviceName"].Value != null &&
                    grdDevicesCamerasLink.Rows[e.RowIndex].Cells["DeviceName"].Value.ToString().Trim().Length > 0)
                {
                    ContextMenuStrip cmnCameraName = new ContextMenuStrip();
                    cmnCameraName.RightToLeft = RightToLeft;

                    cmnCameraName.ItemClicked += new ToolStripItemClickedEventHandler(cmnCameraName_ItemClicked);
                    for (int i = 0; i < aCameraProperty.Count; i++)
                    {
                        SCameraProperty _SCameraProperty = (SCameraProperty)aCameraProperty[i];
                        cmnCameraName.Items.Add(_SCameraProperty.sCameraName);
                    }
                    cmnCameraName.Show(Cursor.Position);
                }
            }
            catch { }
        }

        /// <summary>
        /// Offers the packet types that fit the device named in the row, found by exact name in
        /// aDeviceProperty; a null or unmatched name shows nothing. Because the PacketType column
        /// is read-only, the CheckPassword and CheckFingerPrint texts that validation accepts for
        /// ElectronicPurse and Parking reach the grid only through UpdateDataView from saved links.
        /// </summary>
        private void SelectPacketType(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (grdDevicesCamerasLink.Rows[e.RowIndex].Cells["DeviceName"].Value != null)
                {
                    String sDeviceName = grdDevicesCamerasLink.Rows[e.RowIndex].Cells["DeviceName"].Value.ToString().Trim();
                    for (int i = 0; i < aDeviceProperty.Count; i++)
                    {
                        SDeviceProperty _SDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                        if (_SDeviceProperty.sDeviceName.Equals(sDeviceName))
                        {
                            ResourceManager rmText = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
                            rmText.IgnoreCase = false;

                            ContextMenuStrip cmnPacketType = new ContextMenuStrip();
                            cmnPacketType.RightToLeft = RightToLeft;

                            cmnPacketType.ItemClicked += new ToolStripItemClickedEventHandler(cmnPacketType_ItemClicked);

                            switch (_SDeviceProperty.enDeviceType)
                            {
                                case DeviceType.InOutControl:
                                    cmnPacketType.Items.Add(rmText.GetObject("cmbPacketType_StoreData").ToString());
                                    break;
                                case DeviceType.ElectronicPurse:
                                    cmnPacketType.Items.Add(rmText.GetObject("cmbPacketType_CheckAccount").ToString());
                                    break;
                                case DeviceType.Parking:
                                    cmnPacketType.Items.Add(rmText.GetObject("cmbPacketType_Login").ToString());
                                    cmnPacketType.Items.Add(rmText.GetObject("cmbPacketType_VehicleInput").ToString());
                                    cmnPacketType.Items.Add(rmText.GetObject("cmbPacketType_VehicleOutput").ToString());
                                    break;
                            }
                            // Shown even when no case matched, as an empty menu; the break stops
                            // at the first device with this name.
                            cmnPacketType.Show(Cursor.Position);
                            break;
                        }
                    }
                }
            }
            catch { }
        }
        
        /// <summary>
        /// A click on a button cell routes to the pop-up for its column; the three checks compare
        /// against different columns, so one click opens at most one pop-up.
        /// </summary>
        private void grdDevicesCamerasLink_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == grdDevicesCamerasLink.Columns["DeviceNameSelect"].Index)
            {
                SelectDeviceName(sender, e);
            }
            if (e.ColumnIndex == grdDevicesCamerasLink.Columns["PacketTypeSelect"].Index)
            {
                SelectPacketType(sender, e);
            }
            if (e.ColumnIndex == grdDevicesCamerasLink.Columns["CameraNameSelect"].Index)
            {
                SelectCameraName(sender, e);
            }
        }
        
        /// <summary>
        /// Double-clicking the device type text refills it from the received list, replacing
        /// whatever the cell held; the break inside the try still runs the finally.
        /// </summary>
        private void grdDevicesCamerasLink_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == grdDevicesCamerasLink.Columns["DeviceType"].Index)
            {
                try
                {
                    if (grdDevicesCamerasLink.Rows[e.RowIndex].Cells["DeviceName"].Value != null)
                    {
                        String sDeviceName = grdDevicesCamerasLink.Rows[e.RowIndex].Cells["DeviceName"].Value.ToString().Trim();
                        for (int i = 0; i < aDeviceProperty.Count; i++)
                        {
                            SDeviceProperty _SDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                            if (_SDeviceProperty.sDeviceName.Equals(sDeviceName))
                            {
                                ResourceManager rmText = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
                                rmText.IgnoreCase = false;

                                String sDeviceType = rmText.GetObject("cmbDeviceType_" + _SDeviceProperty.enDeviceType.ToString().Trim()).ToString();
                                try
                                {
                                    try
                                    {
                                        grdDevicesCamerasLink.Rows[e.RowIndex].Cells["DeviceType"].Value = sDeviceType;
                                    }
                                    catch
                                    {
                                        grdDevicesCamerasLink.Rows[e.RowIndex].Cells["DeviceType"].Value = _SDeviceProperty.enDeviceType.ToString().Trim();
                                    }
                                    break;
                                }
                                finally
                                {
                                    // Reports an edit on the current cell and then clears that
                                    // state, the same pair used after every programmatic change in
                                    // this grid.
                                    grdDevicesCamerasLink.NotifyCurrentCellDirty(true);
                                    grdDevicesCamerasLink.NotifyCurrentCellDirty(false);
                                }
                            }
                        }
                    }
                }
                catch { }
            }
        }
        
        /// <summary>
        /// Double-clicking a text cell opens the same pop-up as its button column.
        /// </summary>
        private void grdDevicesCamerasLink_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == grdDevicesCamerasLink.Columns["DeviceName"].Index)
            {
                SelectDeviceName(sender, e);
            }
            if (e.ColumnIndex == grdDevicesCamerasLink.Columns["PacketType"].Index)
            {
                SelectPacketType(sender, e);
            }
            if (e.ColumnIndex == grdDevicesCamerasLink.Columns["CameraName"].Index)
            {
                SelectCameraName(sender, e);
            }
        }
        
        /// <summary>
        /// Writes the picked name into the first selected row or, with no row selected, into the
        /// row of the first selected cell; with nothing selected the pick is dropped. Setting the
        /// value raises CellValueChanged, which fills DeviceType and empties PacketType.
        /// </summary>
        private void cmnDeviceName_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                if (grdDevicesCamerasLink.SelectedRows.Count > 0)
                {
                    grdDevicesCamerasLink.Rows[grdDevicesCamerasLink.SelectedRows[0].Index].Cells["DeviceName"].Value = e.ClickedItem.Text.Trim();
                    grdDevicesCamerasLink.NotifyCurrentCellDirty(true);
                    grdDevicesCamerasLink.NotifyCurrentCellDirty(false);
                }
                else if (grdDevicesCamerasLink.SelectedCells.Count > 0)
                {
                    grdDevicesCamerasLink.Rows[grdDevicesCamerasLink.SelectedCells[0].RowIndex].Cells["DeviceName"].Value = e.ClickedItem.Text.Trim();
                    grdDevicesCamerasLink.NotifyCurrentCellDirty(true);
                    grdDevicesCamerasLink.NotifyCurrentCellDirty(false);
                }
            }
            catch { }
        }

        /// <summary>
        /// Same target-row rule as cmnDeviceName_ItemClicked, applied to the PacketType cell.
        /// </summary>
        private void cmnPacketType_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                if (grdDevicesCamerasLink.SelectedRows.Count > 0)
                {
                    grdDevicesCamerasLink.Rows[grdDevicesCamerasLink.SelectedRows[0].Index].Cells["PacketType"].Value = e.ClickedItem.Text.Trim();
                    grdDevicesCamerasLink.NotifyCurrentCellDirty(true);
                    grdDevicesCamerasLink.NotifyCurrentCellDirty(false);
                }
                else if (grdDevicesCamerasLink.SelectedCells.Count > 0)
                {
                    grdDevicesCamerasLink.Rows[grdDevicesCamerasLink.SelectedCells[0].RowIndex].Cells["PacketType"].Value = e.ClickedItem.Text.Trim();
                    grdDevicesCamerasLink.NotifyCurrentCellDirty(true);
                    grdDevicesCamerasLink.NotifyCurrentCellDirty(false);
                }
            }
            catch { }
        }

        /// <summary>
        /// Same target-row rule as cmnDeviceName_ItemClicked, applied to the CameraName cell.
        /// </summary>
        private void cmnCameraName_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                if (grdDevicesCamerasLink.SelectedRows.Count > 0)
                {
                    grdDevicesCamerasLink.Rows[grdDevicesCamerasLink.SelectedRows[0].Index].Cells["CameraName"].Value = e.ClickedItem.Text.Trim();
                    grdDevicesCamerasLink.NotifyCurrentCellDirty(true);
                    grdDevicesCamerasLink.NotifyCurrentCellDirty(false);
                }
                else if (grdDevicesCamerasLink.SelectedCells.Count > 0)
                {
                    grdDevicesCamerasLink.Rows[grdDevicesCamerasLink.SelectedCells[0].RowIndex].Cells["CameraName"].Value = e.ClickedItem.Text.Trim();
                    grdDevicesCamerasLink.NotifyCurrentCellDirty(true);
                    grdDevicesCamerasLink.NotifyCurrentCellDirty(false);
                }
            }
            catch { }
        }

        /// <summary>
        /// Keeps DeviceType and PacketType consistent with a changed device name: the type text is
        /// taken from the matching entry in aDeviceProperty and PacketType is emptied, since the
        /// packet choices depend on the type. A name with no match changes nothing.
        /// </summary>
        private void grdDevicesCamerasLink_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == grdDevicesCamerasLink.Columns["DeviceName"].Index)
            {
                try
                {
                    // A null name throws here and the outer catch ends the handler with nothing
                    // changed.
                    String sDeviceName = grdDevicesCamerasLink.Rows[e.RowIndex].Cells["DeviceName"].Value.ToString().Trim();
                    for (int i = 0; i < aDeviceProperty.Count; i++)
                    {
                        SDeviceProperty _SDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                        if (_SDeviceProperty.sDeviceName.Equals(sDeviceName))
                        {
                            ResourceManager rmText = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
                            rmText.IgnoreCase = false;

                            // A missing resource key throws here, before the inner try, and ends
                            // the handler through the outer catch, so PacketType is not emptied in
                            // that case.
                            String sDeviceType = rmText.GetObject("cmbDeviceType_" + _SDeviceProperty.enDeviceType.ToString().Trim()).ToString();
                            try
                            {
                                // If storing the localized text fails, the bare enum name is
                                // stored instead.
                                try
                                {
                                    grdDevicesCamerasLink.Rows[e.RowIndex].Cells["DeviceType"].Value = sDeviceType;
                                }
                                catch
                                {
                                    grdDevicesCamerasLink.Rows[e.RowIndex].Cells["DeviceType"].Value = _SDeviceProperty.enDeviceType.ToString().Trim();
                                }
                                break;
                            }
                            finally
                            {
                                // In finally, so it runs after the break as well; assigning
                                // DeviceType and PacketType raises CellValueChanged again, which
                                // does nothing because those columns are not DeviceName.
                                grdDevicesCamerasLink.Rows[e.RowIndex].Cells["PacketType"].Value = "";

                                grdDevicesCamerasLink.NotifyCurrentCellDirty(true);
                                grdDevicesCamerasLink.NotifyCurrentCellDirty(false);
                            }
                        }
                    }
                }
                catch { }
            }
        }

        private void grdDevicesCamerasLink_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
        }

        /// <summary>
        /// Also attached to RowLeave in UpdateDevicesCamerasViewStructure; either event re-enables
        /// Apply after a save disabled it, whether or not anything changed.
        /// </summary>
        private void grdDevicesCamerasLink_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            btnApply.Enabled = true;
        }
        
        /// <summary>
        /// Sets up the received-devices grid: a Selection checkbox followed by read-only name and
        /// type, filled positionally by AddNewItemToDeviceListTable. Users cannot add or delete
        /// rows; the grid is rebuilt each time a device list is displayed.
        /// </summary>
        private void UpdateDeviceDataViewStructure()
        {
            this.grdDeviceList.AllowUserToAddRows = false;
            this.grdDeviceList.AllowUserToDeleteRows = false;
            this.grdDeviceList.AllowUserToOrderColumns = true;
            this.grdDeviceList.AllowUserToResizeColumns = true;
            this.grdDeviceList.AllowUserToResizeRows = true;
            this.grdDeviceList.AutoGenerateColumns = false;
            this.grdDeviceList.MultiSelect = false;
            this.grdDeviceList.RowHeadersVisible = true;
            this.grdDeviceList.RowHeadersWidth = 30;
            this.grdDeviceList.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.grdDeviceList.SelectionMode = DataGridViewSelectionMode.CellSelect;

            /////////////////////////////////
            //Set Columns
            ////////////////////////////////

            ResourceManager rmText = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            rmText.IgnoreCase = false;

            // Selection, written by Select all and Deselect all
            DataGridViewCheckBoxColumn colSelection = new DataGridViewCheckBoxColumn();
            colSelection.Name = "Selection";
            colSelection.HeaderText = "";
            colSelection.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

            // DeviceName
            DataGridViewTextBoxColumn colDeviceName = new DataGridViewTextBoxColumn();
            colDeviceName.Name = "DeviceName";
            colDeviceName.DataPropertyName = "DeviceName";
            colDeviceName.HeaderText = rmText.GetObject("colDeviceName").ToString();
            colDeviceName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colDeviceName.ReadOnly = true;
            
            // DeviceType
            DataGridViewTextBoxColumn colDeviceType = new DataGridViewTextBoxColumn();
            colDeviceType.Name = "DeviceType";
            colDeviceType.DataPropertyName = "DeviceType";
            colDeviceType.HeaderText = rmText.GetObject("colDeviceType").ToString();
            colDeviceType.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colDeviceType.ReadOnly = true;
            
            this.grdDeviceList.Columns.Add(colSelection);
            this.grdDeviceList.Columns.Add(colDeviceName);
            this.grdDeviceList.Columns.Add(colDeviceType);
        }

        /// <summary>
        /// A single read-only camera name column, filled by AddNewItemToCameraListTable and rebuilt
        /// each time a camera list is displayed.
        /// </summary>
        private void UpdateCameraDataViewStructure()
        {
            this.grdCameraList.AllowUserToAddRows = false;
            this.grdCameraList.AllowUserToDeleteRows = false;
            this.grdCameraList.AllowUserToOrderColumns = true;
            this.grdCameraList.AllowUserToResizeColumns = true;
            this.grdCameraList.AllowUserToResizeRows = true;
            this.grdCameraList.AutoGenerateColumns = false;
            this.grdCameraList.MultiSelect = false;
            this.grdCameraList.RowHeadersVisible = true;
            this.grdCameraList.RowHeadersWidth = 30;
            this.grdCameraList.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.grdCameraList.SelectionMode = DataGridViewSelectionMode.CellSelect;

            /////////////////////////////////
            //Set Columns
            ////////////////////////////////

            ResourceManager rmText = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            rmText.IgnoreCase = false;

            // CameraName
            DataGridViewTextBoxColumn colCameraName = new DataGridViewTextBoxColumn();
            colCameraName.Name = "CameraName";
            colCameraName.DataPropertyName = "CameraName";
            colCameraName.HeaderText = rmText.GetObject("colCameraName").ToString();
            colCameraName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colCameraName.ReadOnly = true;

            this.grdCameraList.Columns.Add(colCameraName);
        }
        
        /// <summary>
        /// Cancel is the only DialogResult this form sets; links are written only by Apply, not on
        /// close.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Both checks must pass before anything changes; only then is
        /// _DevicesCamerasLinkProperties emptied and rebuilt from the grid rows, so after a failed
        /// save the in-memory list already holds the grid's rows.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            String sDeviceName = "";
            String sDeviceType = "";
            String sPacketType = "";
            String sCameraName = "";
            bool bReplaceCapturedImage = false;

            // Validation runs first, so duplication is checked only once every row is valid on its
            // own.
            if (CheckRecordValidation() == false)
                return;

            if (CheckRecordDuplication() == false)
                return;

            ResourceManager rmText = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            rmText.IgnoreCase = false;

            _DevicesCamerasLinkProperties.Clear();
            Application.DoEvents();
            
            // Rows that are entirely blank, with no text in the four text cells and a null
            // checkbox value, are skipped.
            foreach (DataGridViewRow dgvRow in grdDevicesCamerasLink.Rows)
            {
                sDeviceName = dgvRow.Cells["DeviceName"].Value == null ? "" : dgvRow.Cells["DeviceName"].Value.ToString().Trim();
                sDeviceType = dgvRow.Cells["DeviceType"].Value == null ? "" : dgvRow.Cells["DeviceType"].Value.ToString().Trim();
                sPacketType = dgvRow.Cells["PacketType"].Value == null ? "" : dgvRow.Cells["PacketType"].Value.ToString().Trim();
                sCameraName = dgvRow.Cells["CameraName"].Value == null ? "" : dgvRow.Cells["CameraName"].Value.ToString().Trim();
                bReplaceCapturedImage = dgvRow.Cells["ReplaceCapturedImage"].Value == null ? false : (bool)dgvRow.Cells["ReplaceCapturedImage"].Value;

                if (sDeviceName.Length != 0 || sDeviceType.Length != 0 || sPacketType.Length != 0 || sCameraName.Length != 0 ||
                    dgvRow.Cells["ReplaceCapturedImage"].Value != null)
                {
                    CDevicesCamerasLinkProperties _CDevicesCamerasLinkProperties = new CDevicesCamerasLinkProperties();
                    
                    // The device is matched by exact name; its type comes from aDeviceProperty,
                    // not from the grid text, and the packet text is mapped back to an enum by
                    // comparing it with the same resource strings the grid shows.
                    for (int i = 0; i < aDeviceProperty.Count; i++)
                    {
                        SDeviceProperty _SDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                        if (_SDeviceProperty.sDeviceName.Equals(sDeviceName))
                        {
                            _CDevicesCamerasLinkProperties.sDeviceName = _SDeviceProperty.sDeviceName;
                            _CDevicesCamerasLinkProperties.enDeviceType = _SDeviceProperty.enDeviceType;

                            // Within a device type the comparisons run in sequence and the last
                            // equal text wins; a text matching none leaves enPacketType at the
                            // value a new CDevicesCamerasLinkProperties starts with.
                            switch (_SDeviceProperty.enDeviceType)
                            {
                                case DeviceType.InOutControl:
                                    if (sPacketType.Equals(rmText.GetObject("cmbPacketType_StoreData").ToString()))
                                        _CDevicesCamerasLinkProperties.enPacketType = CDevicesCamerasLinkProperties.EPacketType.StoreData;
                                    break;
                                case DeviceType.ElectronicPurse:
                                    if (sPacketType.Equals(rmText.GetObject("cmbPacketType_CheckAccount").ToString()))
                                        _CDevicesCamerasLinkProperties.enPacketType = CDevicesCamerasLinkProperties.EPacketType.CheckAccount;
                                    if (sPacketType.Equals(rmText.GetObject("cmbPacketType_CheckPassword").ToString()))
                                        _CDevicesCamerasLinkProperties.enPacketType = CDevicesCamerasLinkProperties.EPacketType.CheckPassword;
                                    if (sPacketType.Equals(rmText.GetObject("cmbPacketType_CheckFingerPrint").ToString()))
                                        _CDevicesCamerasLinkProperties.enPacketType = CDevicesCamerasLinkProperties.EPacketType.CheckFingerPrint;
                                    break;
                                case DeviceType.Parking:
                                    if (sPacketType.Equals(rmText.GetObject("cmbPacketType_Login").ToString()))
                                        _CDevicesCamerasLinkProperties.enPacketType = CDevicesCamerasLinkProperties.EPacketType.Login;
                                    if (sPacketType.Equals(rmText.GetObject("cmbPacketType_VehicleInput").ToString()))
                                        _CDevicesCamerasLinkProperties.enPacketType = CDevicesCamerasLinkProperties.EPacketType.VehicleInput;
                                    if (sPacketType.Equals(rmText.GetObject("cmbPacketType_VehicleOutput").ToString()))
                                        _CDevicesCamerasLinkProperties.enPacketType = CDevicesCamerasLinkProperties.EPacketType.VehicleOutput;
                                    if (sPacketType.Equals(rmText.GetObject("cmbPacketType_CheckPassword").ToString()))
                                        _CDevicesCamerasLinkProperties.enPacketType = CDevicesCamerasLinkProperties.EPacketType.CheckPassword;
                                    if (sPacketType.Equals(rmText.GetObject("cmbPacketType_CheckFingerPrint").ToString()))
                                        _CDevicesCamerasLinkProperties.enPacketType = CDevicesCamerasLinkProperties.EPacketType.CheckFingerPrint;
                                    break;
                            }
                            break;
                        }

                        Application.DoEvents();
                    }

                    // Camera name and flag are copied as the grid shows them, whether or not the
                    // device lookup found a match.
                    _CDevicesCamerasLinkProperties.sCameraName = sCameraName;
                    _CDevicesCamerasLinkProperties.bReplaceCapturedImage = bReplaceCapturedImage;

                    _DevicesCamerasLinkProperties.Add(_CDevicesCamerasLinkProperties);
                }

                Application.DoEvents();
            }
            bool bSaved = SaveDevicesCamerasLinkProperties();
            Application.DoEvents();

            // Once saved, Apply stays disabled until another row is validated.
            btnApply.Enabled = !bSaved;
        }

        /// <summary>
        /// Runs the same two checks as Apply and shows the first problem found, but saves nothing
        /// and leaves Apply's enabled state alone.
        /// </summary>
        private void btnValidate_Click(object sender, EventArgs e)
        {
            if (CheckRecordValidation() == false)
                return;

            CheckRecordDuplication();
        }

        /// <summary>
        /// Walks the link rows in order and stops at the first bad one, showing a message and
        /// selecting the offending cell; returns true only if every non-blank row passes. Per row
        /// the device name must be in aDeviceProperty, the type text must be that device's
        /// localized type, the packet text must suit the type, the camera name must be in
        /// aCameraProperty, and ReplaceCapturedImage may be ticked once per device, type and packet
        /// text.
        /// </summary>
        private bool CheckRecordValidation()
        {
            bool bRecordsValidation = true;
            
            bool bDeviceNameIsValid = true;
            String sDeviceName = "";
            DeviceType enDeviceType = default(DeviceType);
            String sDeviceType = "";
            String sPacketType = "";

            bool bCameraNameIsValid = true;
            String sCameraName = "";

            bool bReplaceCapturedImage = false;
            
            // Keys of earlier rows that had ReplaceCapturedImage ticked.
            CARRAYLIST _CARRAYLIST = new CARRAYLIST();
            String sComparedString = "";
            
            ResourceManager rmText = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            rmText.IgnoreCase = false;

            foreach (DataGridViewRow dgvRow in grdDevicesCamerasLink.Rows)
            {
                sDeviceName = dgvRow.Cells["DeviceName"].Value == null ? "" : dgvRow.Cells["DeviceName"].Value.ToString().Trim();
                sDeviceType = dgvRow.Cells["DeviceType"].Value == null ? "" : dgvRow.Cells["DeviceType"].Value.ToString().Trim();
                sPacketType = dgvRow.Cells["PacketType"].Value == null ? "" : dgvRow.Cells["PacketType"].Value.ToString().Trim();
                sCameraName = dgvRow.Cells["CameraName"].Value == null ? "" : dgvRow.Cells["CameraName"].Value.ToString().Trim();
                bReplaceCapturedImage = dgvRow.Cells["ReplaceCapturedImage"].Value == null ? false : (bool)dgvRow.Cells["ReplaceCapturedImage"].Value;

                if (sDeviceName.Length != 0 || sDeviceType.Length != 0 || sPacketType.Length != 0 || sCameraName.Length != 0 ||
                    dgvRow.Cells["ReplaceCapturedImage"].Value != null)
                {
                    // Both flags are reset for each row; enDeviceType stays at the default value
                    // unless the name matches and the type text agrees.
                    bDeviceNameIsValid = true;
                    
                    enDeviceType = default(DeviceType);

                    for (int i = 0; i < aDeviceProperty.Count; i++)
                    {
                        SDeviceProperty _SDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                        // Finding the name sets bDeviceNameIsValid to false, so true after the
                        // loop means no received device has this name.
                        if (_SDeviceProperty.sDeviceName.Equals(sDeviceName))
                        {
                            bDeviceNameIsValid = false;
                            
                            // A type text that differs from the device's localized type leaves
                            // enDeviceType at its default, which the next test reports as a type
                            // mismatch; e.g. the Parking text on a row whose device was received
                            // as InOutControl.
                            if (!sDeviceType.Equals(rmText.GetObject("cmbDeviceType_" + _SDeviceProperty.enDeviceType.ToString().Trim()).ToString()))
                                break;
                            
                            enDeviceType = _SDeviceProperty.enDeviceType;
                            
                            break;
                        }
                    }

                    if (bDeviceNameIsValid == true)
                    {
                        MessageBox.Show(rmText.GetObject("message_device_name_not_found").ToString() + sDeviceName, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        dgvRow.Cells["DeviceName"].Selected = true;
                        bRecordsValidation = false;
                    }
                    else if (enDeviceType == default(DeviceType))
                    {
                        MessageBox.Show(rmText.GetObject("message_device_type_not_match").ToString() + sDeviceType +
                                        rmText.GetObject("message_device_type_not_match_with").ToString() + sDeviceName, 
                                        this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        dgvRow.Cells["DeviceType"].Selected = true;
                        bRecordsValidation = false;
                    }
                    else
                    {
                        // Allowed packet texts per type: InOutControl takes StoreData;
                        // ElectronicPurse takes CheckAccount, CheckPassword or CheckFingerPrint;
                        // Parking takes Login, VehicleInput, VehicleOutput, CheckPassword or
                        // CheckFingerPrint. Any other type is refused as not supporting a camera.
                        switch (enDeviceType)
                        {
                            case DeviceType.InOutControl:
                                if (!sPacketType.Equals(rmText.GetObject("cmbPacketType_StoreData").ToString()))
                                {
                                    MessageBox.Show(rmText.GetObject("message_packet_type_not_match").ToString() + sPacketType +
                                                    rmText.GetObject("message_packet_type_not_match_with").ToString() + sDeviceType,
                                                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    dgvRow.Cells["PacketType"].Selected = true;
                                    bRecordsValidation = false;
                                }
                                break;
                            case DeviceType.ElectronicPurse:
                                if (!sPacketType.Equals(rmText.GetObject("cmbPacketType_CheckAccount").ToString()) &&
                                    !sPacketType.Equals(rmText.GetObject("cmbPacketType_CheckPassword").ToString()) &&
                                    !sPacketType.Equals(rmText.GetObject("cmbPacketType_CheckFingerPrint").ToString()))
                                {
                                    MessageBox.Show(rmText.GetObject("message_packet_type_not_match").ToString() + sPacketType +
                                                    rmText.GetObject("message_packet_type_not_match_with").ToString() + sDeviceType,
                                                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    dgvRow.Cells["PacketType"].Selected = true;
                                    bRecordsValidation = false;
                                }
                                break;
                            // Login is accepted for Parking only with ReplaceCapturedImage
                            // unticked; the other Parking texts allow either state.
                            case DeviceType.Parking:
                                if (!sPacketType.Equals(rmText.GetObject("cmbPacketType_Login").ToString()))
                                {
                                    if (!sPacketType.Equals(rmText.GetObject("cmbPacketType_VehicleInput").ToString()) &&
                                        !sPacketType.Equals(rmText.GetObject("cmbPacketType_VehicleOutput").ToString()) &&
                                        !sPacketType.Equals(rmText.GetObject("cmbPacketType_CheckPassword").ToString()) &&
                                        !sPacketType.Equals(rmText.GetObject("cmbPacketType_CheckFingerPrint").ToString()))
                                    {
                                        MessageBox.Show(rmText.GetObject("message_packet_type_not_match").ToString() + sPacketType +
                                                        rmText.GetObject("message_packet_type_not_match_with").ToString() + sDeviceType,
                                                        this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        dgvRow.Cells["PacketType"].Selected = true;
                                        bRecordsValidation = false;
                                    }
                                }
                                else if (bReplaceCapturedImage == true)
                                {
                                    MessageBox.Show(rmText.GetObject("message_replace_captured_image_not_valid_with_packet_type").ToString(),
                                                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    dgvRow.Cells["ReplaceCapturedImage"].Selected = true;
                                    bRecordsValidation = false;
                                }
                                break;
                            default:
                                MessageBox.Show(rmText.GetObject("message_device_type_not_support_camera").ToString() + sDeviceType,
                                                this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                dgvRow.Cells["DeviceType"].Selected = true;
                                bRecordsValidation = false;
                                break;
                        }
                    }

                    // The camera is checked only if everything above passed, so a row shows at
                    // most one message.
                    if (bRecordsValidation == true)
                    {
                        bCameraNameIsValid = true;
                        
                        // An empty camera name fails here unless some received camera also has an
                        // empty name.
                        for (int i = 0; i < aCameraProperty.Count; i++)
                        {
                            SCameraProperty _SCameraProperty = (SCameraProperty)aCameraProperty[i];
                            if (_SCameraProperty.sCameraName.Equals(sCameraName))
                            {
                                bCameraNameIsValid = false;
                                break;
                            }
                        }

                        if (bCameraNameIsValid == true)
                        {
                            MessageBox.Show(rmText.GetObject("message_camera_name_not_found").ToString() + sCameraName,
                                            this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            dgvRow.Cells["CameraName"].Selected = true;
                            bRecordsValidation = false;
                        }
                    }

                    if (bRecordsValidation == true)
                    {
                        // The key leaves out the camera name and is lower-cased, so rows differing
                        // only in camera or letter case collide. Example: two rows for device
                        // Gate1, Parking, VehicleInput, both ticked but with different cameras,
                        // give the same key and the second fails.
                        sComparedString = sDeviceName.ToLower().Trim() + sDeviceType.ToLower().Trim() + sPacketType.ToLower().Trim() + bReplaceCapturedImage.ToString().ToLower().Trim();
                        // Unticked rows are looked up but never added, and every added key ends in
                        // true while an unticked row's key ends in false, so an unticked row never
                        // matches.
                        if (_CARRAYLIST.Contains(sComparedString))
                        {
                            MessageBox.Show(rmText.GetObject("message_only_one_replace_captured_image_is_selectable").ToString(),
                                            this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            dgvRow.Cells["ReplaceCapturedImage"].Selected = true;
                            bRecordsValidation = false;
                            // This break leaves the foreach at once.
                            break;
                        }
                        else if (bReplaceCapturedImage == true)
                        {
                            _CARRAYLIST.Add(sComparedString);
                        }
                    }
                }

                if (bRecordsValidation == false)
                    break;
            }
            
            return bRecordsValidation;
        }

        /// <summary>
        /// Fails on the first row whose device name, type text, packet text, camera name and tick
        /// state, lower-cased and joined, equal those of an earlier row; the grid selection is then
        /// cleared and the repeated row selected. Blank rows are skipped and never compared.
        /// </summary>
        private bool CheckRecordDuplication()
        {
            bool bRecordsValidation = true;
            
            String sDeviceName = "";
            String sDeviceType = "";
            String sPacketType = "";
            String sCameraName = "";
            bool bReplaceCapturedImage = false;
            
            CARRAYLIST _CARRAYLIST = new CARRAYLIST();
            String sComparedString = "";

            foreach (DataGridViewRow dgvRow in grdDevicesCamerasLink.Rows)
            {
                sDeviceName = dgvRow.Cells["DeviceName"].Value == null ? "" : dgvRow.Cells["DeviceName"].Value.ToString().Trim();
                sDeviceType = dgvRow.Cells["DeviceType"].Value == null ? "" : dgvRow.Cells["DeviceType"].Value.ToString().Trim();
                sPacketType = dgvRow.Cells["PacketType"].Value == null ? "" : dgvRow.Cells["PacketType"].Value.ToString().Trim();
                sCameraName = dgvRow.Cells["CameraName"].Value == null ? "" : dgvRow.Cells["CameraName"].Value.ToString().Trim();
                // Same result as the ternary form used elsewhere: a null value counts as unticked.
                bReplaceCapturedImage = dgvRow.Cells["ReplaceCapturedImage"].Value != null && (bool)dgvRow.Cells["ReplaceCapturedImage"].Value;

                if (sDeviceName.Length != 0 || sDeviceType.Length != 0 || sPacketType.Length != 0 || sCameraName.Length != 0 ||
                    dgvRow.Cells["ReplaceCapturedImage"].Value != null)
                {
                    // Fields are joined without separators and compared only as one string.
                    // Example: DeviceA, Parking, Login, Cam1, false in two rows gives the same
                    // key, and the second row fails.
                    sComparedString = sDeviceName.ToLower().Trim() + sDeviceType.ToLower().Trim() + sPacketType.ToLower().Trim() + sCameraName.ToLower().Trim() + bReplaceCapturedImage.ToString().ToLower().Trim();
                    if (_CARRAYLIST.Contains(sComparedString))
                    {
                        ResourceManager rmText = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
                        rmText.IgnoreCase = false;

                        MessageBox.Show(rmText.GetObject("message_device_camera_link_already_exist").ToString(),
                                        this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

                        // Cells, columns and rows are deselected separately so that only the
                        // repeated row stays highlighted.
                        foreach (DataGridViewCell dgvCell in grdDevicesCamerasLink.SelectedCells)
                        {
                            dgvCell.Selected = false;
                        }
                        foreach (DataGridViewColumn dgvColumn in grdDevicesCamerasLink.SelectedColumns)
                        {
                            dgvColumn.Selected = false;
                        }
                        foreach (DataGridViewRow dgvGrow in grdDevicesCamerasLink.SelectedRows)
                        {
                            dgvGrow.Selected = false;
                        }

                        dgvRow.Selected = true;
                        bRecordsValidation = false;
                        break;
                    }
                    else
                    {
                        _CARRAYLIST.Add(sComparedString);
                    }
                }
            }

            return bRecordsValidation;
        }

        #region External Event Handler
        /// <summary>
        /// Runs for each packet the client reports and touches no controls: list replies are parsed
        /// here into CDisplayStatusbarMessage objects and handed to qDisplayStatusBarMessage for
        /// the UI side. The switch is on the transmitter ID.
        /// </summary>
        private void _PADeviceClient_PacketReceivedEvent(CCalviTroPacket cCalviTroPacket)
        {
            // Packets with a transmitter ID of 1024 or more are ignored.
            if (cCalviTroPacket.usTransmitterID >= 1024)
            {
                if (cCalviTroPacket.usReceiverID == 65533)
                {
                    return;
                }
                return;
            }

            switch (cCalviTroPacket.usTransmitterID)
            {
                // Handled as a client-ID reply: a payload of exactly two bytes is a little-endian
                // number, e.g. bytes 0x02, 0x01 give 1 * 256 + 2 = 258, shown after the
                // message_client_id_is text; any other length reports failure.
                case 1023:
                    {
                        CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();
                        UInt16 usClientID = 0;

                        _CDisplayStatusbarMessage.bShowMessageLink = true;
                        if (cCalviTroPacket.byData.Length == 2)
                        {
                            usClientID = (UInt16)(cCalviTroPacket.byData[1] * 256 + cCalviTroPacket.byData[0]);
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
                    return;
                // Both IDs are parsed as a device list. Each record is a 2-byte device ID, a
                // 2-byte device type, a 1-byte protocol, a 1-byte character count and two bytes
                // per character, all little-endian; a record named AB therefore takes 2 + 2 + 1 +
                // 1 + 4 = 10 bytes. Parsing stops at the first record that does not fit, keeping
                // the records before it.
                case 1021:
                case 508:
                    {
                        CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();

                        UInt16 usDeviceID = 0;
                        DeviceType enDeviceType = default(DeviceType);
                        CommunicationProtocol enCommunicationProtocol = default(CommunicationProtocol);
                        String sDeviceName = "";
                        int nNameLength = 0;
                        int nDataLength = 0;
                        int i = 0;
                        bool bCompleted = false;
                        CARRAYLIST aDeviceProperty = new CARRAYLIST();
                        char TempChar = ' ';

                        // A null payload skips parsing and yields the failure message with a null
                        // list.
                        if (cCalviTroPacket.byData != null)
                        {
                            nDataLength = cCalviTroPacket.byData.Length;
                            do
                            {
                                // Five bytes must remain before the ID, type and protocol are
                                // read; the count byte is tested separately below.
                                if (i + 5 <= nDataLength)    // DeviceID
                                {
                                    // Little-endian: bytes 0x34, 0x12 give 0x12 * 256 + 0x34 =
                                    // 0x1234 = 4660.
                                    usDeviceID = (UInt16)(cCalviTroPacket.byData[i + 1] * 256 + cCalviTroPacket.byData[i]);
                                    i += 2;
                                    
                                    // The 16-bit value is cast to DeviceType as it is; bytes 0x03,
                                    // 0x00 give type value 3.
                                    enDeviceType = (DeviceType)(UInt16)(cCalviTroPacket.byData[i + 1] * 256 + cCalviTroPacket.byData[i]);
                                    i += 2;
                                    
                                    enCommunicationProtocol = (CommunicationProtocol)cCalviTroPacket.byData[i];
                                    i += 1;

                                    if (i + 1 <= nDataLength)    // TotalDeviceNameChars
                                    {
                                        // The name's character count is 0 to 255, and the name
                                        // takes twice that many bytes. Example: a count of 3 needs
                                        // 6 more bytes, so with i = 6 the payload must be at least
                                        // 12 bytes long.
                                        nNameLength = cCalviTroPacket.byData[i];
                                        i += 1;

                                        if (i + nNameLength * 2 > nDataLength)
                                        {
                                            bCompleted = true;
                                            // continue in a do-while jumps to the while test, and
                                            // bCompleted is already true, so the loop ends without
                                            // keeping this truncated record.
                                            continue;
                                        }

                                        sDeviceName = "";
                                        // Each character is two bytes, low byte first: 0x41, 0x00
                                        // becomes 'A'.
                                        for (int y = 0; y < (nNameLength * 2); y += 2)
                                        {
                                            TempChar = (char)(cCalviTroPacket.byData[i + 1] * 256 + cCalviTroPacket.byData[i]);
                                            sDeviceName += TempChar.ToString();
                                            i += 2;
                                        }

                                        // Only records whose protocol byte equals the enum's
                                        // default value are kept; others are still read past, so
                                        // the next record starts at the right offset.
                                        if (enCommunicationProtocol == default(CommunicationProtocol))
                                        {
                                            SDeviceProperty _SDeviceProperty;
                                            _SDeviceProperty.sDeviceName = sDeviceName;
                                            _SDeviceProperty.usDeviceID = usDeviceID;
                                            _SDeviceProperty.enDeviceType = enDeviceType;
                                            _SDeviceProperty.enCommunicationProtocol = enCommunicationProtocol;
                                            _SDeviceProperty.aReceivedData = new CARRAYLIST();
                                            aDeviceProperty.Add(_SDeviceProperty);
                                        }
                                    }
                                    else
                                    {
                                        bCompleted = true;
                                    }
                                }
                                else
                                {
                                    bCompleted = true;
                                }
                            }
                            while (!bCompleted);
                        }
                        
                        // An empty result, whether from a null payload, no complete record or no
                        // kept record, is reported as a failure and clears the device grid; a
                        // non-empty one replaces it.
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
                    return;
                // Camera list. Each record is a 2-byte camera ID; name, domain, user name and
                // password, each a 1-byte character count then two bytes per character; UseProxy
                // and BypassOnLocal, one byte each; a proxy address with a 1-byte count; then
                // bypass list and URI, each with a 2-byte little-endian count. A record with every
                // string empty is 13 bytes. A record is kept only once its URI is read; the first
                // one that does not fit ends parsing.
                case 1020:
                    {
                        CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();

                        String sCameraName = "";
                        String sDomain = "";
                        String sUserName = "";
                        String sPassword = "";
                        bool bUseProxy = false;
                        bool bBypassOnLocal = false;
                        String sProxyAddress = "";
                        String sBypassList = "";
                        String sURI = "";

                        int nFieldLength = 0;
                        int nDataLength = 0;
                        int i = 0;
                        bool bCompleted = false;

                        CARRAYLIST aCameraProperty = new CARRAYLIST();

                        char TempChar = ' ';
                        
                        if (cCalviTroPacket.byData != null)
                        {
                            // The form's own camera list is emptied here, before parsing, and
                            // filled alongside the local list; DisplayStatusBarMessage later
                            // replaces it with the local list.
                            this.aCameraProperty.Clear();
                            nDataLength = cCalviTroPacket.byData.Length;
                            do
                            {
                                // Two bytes must remain for the camera ID; each later field tests
                                // its own length before it is read.
                                if (i + 2 <= nDataLength)    // CameraID
                                {
                                    // A fresh struct per record, so no field carries over from the
                                    // previous camera.
                                    SCameraProperty _SCameraProperty = new SCameraProperty();
                                    _SCameraProperty.usCameraID = (UInt16)(cCalviTroPacket.byData[i + 1] * 256 + cCalviTroPacket.byData[i]);
                                    i += 2;

                                    if (i + 1 <= nDataLength)    // TotalCameraNameChars
                                    {
                                        // The character count of the field being read; it is
                                        // reused for every field below.
                                        nFieldLength = cCalviTroPacket.byData[i];
                                        i += 1;

                                        // Same fit test as for device names: with i = 10 and a
                                        // count of 4, the payload must be at least 10 + 8 = 18
                                        // bytes long.
                                        if (i + nFieldLength * 2 > nDataLength)
                                        {
                                            bCompleted = true;
                                            continue;
                                        }

                                        sCameraName = "";
                                        for (int y = 0; y < (nFieldLength * 2); y += 2)
                                        {
                                            TempChar = (char)(cCalviTroPacket.byData[i + 1] * 256 + cCalviTroPacket.byData[i]);
                                            sCameraName += TempChar.ToString();
                                            i += 2;
                                        }
                                        _SCameraProperty.sCameraName = sCameraName;

                                        if (i + 1 <= nDataLength)    // TotalDomainChars
                                        {
                                            nFieldLength = cCalviTroPacket.byData[i];
                                            i += 1;

                                            if (i + nFieldLength * 2 > nDataLength)
                                            {
                                                bCompleted = true;
                                                continue;
                                            }

                                            sDomain = "";
                                            for (int y = 0; y < (nFieldLength * 2); y += 2)
                                            {
                                                TempChar = (char)(cCalviTroPacket.byData[i + 1] * 256 + cCalviTroPacket.byData[i]);
                                                sDomain += TempChar.ToString();
                                                i += 2;
                                            }
                                            _SCameraProperty.sDomain = sDomain;

                                            if (i + 1 <= nDataLength)    // TotalUserNameChars
                                            {
                                                nFieldLength = cCalviTroPacket.byData[i];
                                                i += 1;

                                                if (i + nFieldLength * 2 > nDataLength)
                                                {
                                                    bCompleted = true;
                                                    continue;
                                                }

                                                sUserName = "";
                                                for (int y = 0; y < (nFieldLength * 2); y += 2)
                                                {
                                                    TempChar = (char)(cCalviTroPacket.byData[i + 1] * 256 + cCalviTroPacket.byData[i]);
                                                    sUserName += TempChar.ToString();
                                                    i += 2;
                                                }
                                                _SCameraProperty.sUserName = sUserName;

                                                if (i + 1 <= nDataLength)    // TotalPasswordChars
                                                {
                                                    nFieldLength = cCalviTroPacket.byData[i];
                                                    i += 1;

                                                    if (i + nFieldLength * 2 > nDataLength)
                                                    {
                                                        bCompleted = true;
                                                        continue;
                                                    }

                                                    sPassword = "";
                                                    for (int y = 0; y < (nFieldLength * 2); y += 2)
                                                    {
                                                        TempChar = (char)(cCalviTroPacket.byData[i + 1] * 256 + cCalviTroPacket.byData[i]);
                                                        sPassword += TempChar.ToString();
                                                        i += 2;
                                                    }
                                                    _SCameraProperty.sPassword = sPassword;

                                                    if (i + 1 <= nDataLength)    // UseProxy
                                                    {
                                                        // Only a byte of exactly 1 is true; 0 or any other
                                                        // value is false.
                                                        bUseProxy = (cCalviTroPacket.byData[i] == 1);
                                                        i += 1;
                                                        _SCameraProperty.bUseProxy = bUseProxy;

                                                        if (i + 1 <= nDataLength)    // BypassOnLocal
                                                        {
                                                            bBypassOnLocal = (cCalviTroPacket.byData[i] == 1);
                                                            i += 1;
                                                            _SCameraProperty.bBypassOnLocal = bBypassOnLocal;

                                                            if (i + 1 <= nDataLength)    // TotalProxyAddressChars
                                                            {
                                                                nFieldLength = cCalviTroPacket.byData[i];
                                                                i += 1;

                                                                if (i + nFieldLength * 2 > nDataLength)
                                                                {
                                                                    bCompleted = true;
                                                                    continue;
                                                                }

                                                                sProxyAddress = "";
                                                                for (int y = 0; y < (nFieldLength * 2); y += 2)
                                                                {
                                                                    TempChar = (char)(cCalviTroPacket.byData[i + 1] * 256 + cCalviTroPacket.byData[i]);
                                                                    sProxyAddress += TempChar.ToString();
                                                                    i += 2;
                                                                }
                                                                _SCameraProperty.sProxyAddress = sProxyAddress;

                                                                if (i + 2 <= nDataLength)    // TotalBypassListChars
                                                                {
                                                                    // The bypass list and URI counts are 16-bit, so each
                                                                    // can reach 65535 characters (131070 bytes); bytes
                                                                    // 0x2C, 0x01 give 300 characters.
                                                                    nFieldLength = cCalviTroPacket.byData[i + 1] * 256 + cCalviTroPacket.byData[i];
                                                                    i += 2;

                                                                    if (i + nFieldLength * 2 > nDataLength)
                                                                    {
                                                                        bCompleted = true;
                                                                        continue;
                                                                    }

                                                                    sBypassList = "";
                                                                    for (int y = 0; y < (nFieldLength * 2); y += 2)
                                                                    {
                                                                        TempChar = (char)(cCalviTroPacket.byData[i + 1] * 256 + cCalviTroPacket.byData[i]);
                                                                        sBypassList += TempChar.ToString();
                                                                        i += 2;
                                                                    }
                                                                    _SCameraProperty.sBypassList = sBypassList;

                                                                    if (i + 2 <= nDataLength)    // TotalURIChars
                                                                    {
                                                                        nFieldLength = cCalviTroPacket.byData[i + 1] * 256 + cCalviTroPacket.byData[i];
                                                                        i += 2;

                                                                        if (i + nFieldLength * 2 > nDataLength)
                                                                        {
                                                                            bCompleted = true;
                                                                            continue;
                                                                        }

                                                                        sURI = "";
                                                                        for (int y = 0; y < (nFieldLength * 2); y += 2)
                                                                        {
                                                                            TempChar = (char)(cCalviTroPacket.byData[i + 1] * 256 + cCalviTroPacket.byData[i]);
                                                                            sURI += TempChar.ToString();
                                                                            i += 2;
                                                                        }
                                                                        _SCameraProperty.sURI = sURI;
                                                                        this.aCameraProperty.Add(_SCameraProperty);

                                                                        _SCameraProperty.aReceivedData = new CARRAYLIST();
                                                                        aCameraProperty.Add(_SCameraProperty);
                                                                    }
                                                                    else
                                                                    {
                                                                        bCompleted = true;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    bCompleted = true;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                bCompleted = true;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            bCompleted = true;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        bCompleted = true;
                                                    }
                                                }
                                                else
                                                {
                                                    bCompleted = true;
                                                }
                                            }
                                            else
                                            {
                                                bCompleted = true;
                                            }
                                        }
                                        else
                                        {
                                            bCompleted = true;
                                        }
                                    }
                                    else
                                    {
                                        bCompleted = true;
                                    }
                                }
                                else
                                {
                                    bCompleted = true;
                                }
                            }
                            while (!bCompleted);
                        }
                        
                        _CDisplayStatusbarMessage.bShowMessageLink = true;
                        // As for devices, an empty result is reported as a failure and clears the
                        // camera grid.
                        if (aCameraProperty.Count <= 0)
                        {
                            _CDisplayStatusbarMessage.sMessageLink = "message_getting_camera_list_failed";

                            _CDisplayStatusbarMessage.bCameraListReceived = true;
                            _CDisplayStatusbarMessage.aCameraProperty = null;
                        }
                        else
                        {
                            _CDisplayStatusbarMessage.sMessageLink = "message_getting_camera_list_succeed";

                            _CDisplayStatusbarMessage.bCameraListReceived = true;
                            _CDisplayStatusbarMessage.aCameraProperty = aCameraProperty;
                        }

                        qDisplayStatusBarMessage.Data = _CDisplayStatusbarMessage;
                    }
                    return;
                // Receiving this ID makes the form request the camera list at once.
                case 507:
                    _PADeviceClient.GetCameraIDList();
                    return;
                // Reported as having no connection.
                case 1:
                    {
                        CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();
                        _CDisplayStatusbarMessage.bShowMessageLink = true;
                        _CDisplayStatusbarMessage.sMessageLink = "message_no_connection_exist";
                        qDisplayStatusBarMessage.Data = _CDisplayStatusbarMessage;
                    }
                    return;
                // These IDs produce no message.
                case 509:
                case 510:
                case 511:
                case 1022:
                    break;
                // Any other transmitter ID below 1024 is reported as a passed loop test.
                default:
                    {
                        CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();
                        _CDisplayStatusbarMessage.bShowMessageLink = true;
                        _CDisplayStatusbarMessage.sMessageLink = "message_loop_test_ok";
                        qDisplayStatusBarMessage.Data = _CDisplayStatusbarMessage;
                    }
                    break;
            }
        }
        #endregion External Event Handler

        #region Handle Devices and Cameras

        #region Initialize
        /// <summary>
        /// Must run before anything uses the lists or the message hand-off, which is why the
        /// constructor calls it before creating the client. The wait has a 1 ms timeout and repeats
        /// (executeOnlyOnce is false), so DumpDisplayStatusBarMessage runs on a thread-pool thread
        /// about every millisecond until FormClosed unregisters it.
        /// </summary>
        private void UpdateDeviceListTreeView()
        {
            aDeviceProperty = new CARRAYLIST();
            aCameraProperty = new CARRAYLIST();

            bgwUpdateDeviceListTreeView = new BackgroundWorker();
            bgwUpdateDeviceListTreeView.DoWork += new DoWorkEventHandler(bgwUpdateDeviceListTreeView_DoWork);
            bgwUpdateDeviceListTreeView.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwUpdateDeviceListTreeView_RunWorkerCompleted);

            qDisplayStatusBarMessage = new CQUEUE();
            eventDumpDisplayStatusBarMessage = new AutoResetEvent(false);
            waitDumpDisplayStatusBarMessage = ThreadPool.RegisterWaitForSingleObject(eventDumpDisplayStatusBarMessage, DumpDisplayStatusBarMessage, null, 1, false);
        }
        #endregion InitializeTreeView

        #region Thread - Process Display StatusBar Message
        // The 1 ms callbacks can overlap: one at a time checks the worker and starts it.
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void DumpDisplayStatusBarMessage(Object state, bool timedOut)
        {
            // Nothing is taken while the worker is busy, so each message waits for the previous
            // one to finish displaying.
            if (qDisplayStatusBarMessage.Count <= 0 || bgwUpdateDeviceListTreeView.IsBusy)
            {
                return;
            }

            {
                // RunWorkerAsync is called from a thread-pool thread, which has no Windows Forms
                // synchronization context, so RunWorkerCompleted also runs off the UI thread;
                // DisplayStatusBarMessage handles that with BeginInvoke.
                CDisplayStatusbarMessage _CDisplayStatusbarMessage = (CDisplayStatusbarMessage)qDisplayStatusBarMessage.Data;
                bgwUpdateDeviceListTreeView.RunWorkerAsync(_CDisplayStatusbarMessage);
            }
        }
        
        /// <summary>
        /// Does no work of its own: the message becomes the result so that it reaches
        /// RunWorkerCompleted.
        /// </summary>
        private void bgwUpdateDeviceListTreeView_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = (CDisplayStatusbarMessage)e.Argument;
        }
        
        private void bgwUpdateDeviceListTreeView_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// An exception from DoWork is shown as its literal text; otherwise the message goes to
        /// DisplayStatusBarMessage under lock (this), the same monitor that the Synchronized
        /// DumpDisplayStatusBarMessage holds on this instance.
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
                lock (this)
                {
                    DisplayStatusBarMessage((CDisplayStatusbarMessage)e.Result);
                }
            }
        }

        /// <summary>
        /// Re-posts itself to the UI thread when called from another thread, without the caller
        /// waiting. On the UI thread it sets lblMessage and, for list messages, rebuilds the list
        /// grids. Any exception, such as a missing resource key while adding a device row, is
        /// swallowed and leaves the remaining steps undone.
        /// </summary>
        private void DisplayStatusBarMessage(CDisplayStatusbarMessage _CDisplayStatusbarMessage)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    DisplayStatusBarMessageCallback _DisplayStatusBarMessageCallback = new DisplayStatusBarMessageCallback(DisplayStatusBarMessage);
                    this.BeginInvoke(_DisplayStatusBarMessageCallback, new object[] { _CDisplayStatusbarMessage });
                }
                else
                {
                    ResourceManager rmText = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
                    rmText.IgnoreCase = false;

                    String sMessage = "";

                    // A literal message wins over a resource key when both flags are set. Example:
                    // key message_client_id_is with oParameters1 = 258 shows that resource's text
                    // followed by 258.
                    if (_CDisplayStatusbarMessage.bShowMessage == true)
                    {
                        try { sMessage = _CDisplayStatusbarMessage.sMessage; } catch { }
                        if (_CDisplayStatusbarMessage.bAddParameters1 == true)
                        {
                            sMessage += _CDisplayStatusbarMessage.oParameters1.ToString().Trim();
                        }
                        lblMessage.Text = sMessage;
                    }
                    else if (_CDisplayStatusbarMessage.bShowMessageLink == true)
                    {
                        // A missing key leaves sMessage empty, so only the parameter, if any, is
                        // shown.
                        try { sMessage = rmText.GetObject(_CDisplayStatusbarMessage.sMessageLink).ToString(); } catch { }
                        if (_CDisplayStatusbarMessage.bAddParameters1 == true)
                        {
                            sMessage += _CDisplayStatusbarMessage.oParameters1.ToString().Trim();
                        }
                        lblMessage.Text = sMessage;
                    }

                    // The old list object is cleared and then replaced by the received one, or
                    // left empty when the message carries null.
                    if (_CDisplayStatusbarMessage.bDeviceListReceived == true)
                    {
                        grdDeviceList.Rows.Clear();
                        Application.DoEvents();

                        this.aDeviceProperty.Clear();
                        Application.DoEvents();

                        if (_CDisplayStatusbarMessage.aDeviceProperty != null)
                        {
                            this.aDeviceProperty = _CDisplayStatusbarMessage.aDeviceProperty;
                            Application.DoEvents();

                            for (int i = 0; i < this.aDeviceProperty.Count; i++)
                            {
                                SDeviceProperty _SDeviceProperty = (SDeviceProperty)this.aDeviceProperty[i];

                                AddNewItemToDeviceListTable(_SDeviceProperty.sDeviceName, _SDeviceProperty.enDeviceType);

                                Application.DoEvents();
                            }
                        }
                    }

                    // Same steps as for devices, applied to the camera grid and aCameraProperty.
                    if (_CDisplayStatusbarMessage.bCameraListReceived == true)
                    {
                        grdCameraList.Rows.Clear();
                        Application.DoEvents();

                        this.aCameraProperty.Clear();
                        Application.DoEvents();

                        if (_CDisplayStatusbarMessage.aCameraProperty != null)
                        {
                            this.aCameraProperty = _CDisplayStatusbarMessage.aCameraProperty;
                            Application.DoEvents();

                            for (int i = 0; i < this.aCameraProperty.Count; i++)
                            {
                                SCameraProperty _SCameraProperty = (SCameraProperty)this.aCameraProperty[i];

                                AddNewItemToCameraListTable(_SCameraProperty.sCameraName);

                                Application.DoEvents();
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion Thread - Process Display StatusBar Message

        #region Prepare String
        /// <summary>
        /// Adds an unticked Selection cell, the trimmed name and the localized type text, in the
        /// grid's column order; a type with no cmbDeviceType_ resource key throws here.
        /// </summary>
        private void AddNewItemToDeviceListTable(String sDeviceName, DeviceType enDeviceType)
        {
            ResourceManager rmText = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            rmText.IgnoreCase = false;

            String sDeviceType = rmText.GetObject("cmbDeviceType_" + enDeviceType.ToString().Trim()).ToString();

            object[] row = { false, sDeviceName.Trim(), sDeviceType };
            grdDeviceList.Rows.Add(row);
        }

        /// <summary>
        /// The camera grid has a single column, so the row holds only the trimmed name.
        /// </summary>
        private void AddNewItemToCameraListTable(String sCameraName)
        {
            object[] row = { sCameraName.Trim() };
            grdCameraList.Rows.Add(row);
        }
        #endregion Prepare String

        #endregion

        #region Handle Device List
        /// <summary>
        /// Shows a waiting message and then asks the client for the device list; the grid changes
        /// only when the reply is parsed in the packet handler and displayed.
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
        /// Clears locally only; nothing is sent to the server. With aDeviceProperty empty, the
        /// device pop-up is empty and every non-blank link row fails validation until the list is
        /// fetched again.
        /// </summary>
        private void cmnDeviceListClear_Click(object sender, EventArgs e)
        {
            grdDeviceList.Rows.Clear();
            aDeviceProperty.Clear();
            Application.DoEvents();
        }

        /// <summary>
        /// The reply is shown by the packet handler's client-ID case.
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
        /// This item starts hidden in the designer; it and Deselect All set every row's Selection
        /// cell.
        /// </summary>
        private void cmnDeviceListSelectAll_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dgvSelectDevicesRow in grdDeviceList.Rows)
            {
                dgvSelectDevicesRow.Cells["Selection"].Value = true;
                Application.DoEvents();
            }
        }

        private void cmnDeviceListDeselectAll_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dgvSelectDevicesRow in grdDeviceList.Rows)
            {
                dgvSelectDevicesRow.Cells["Selection"].Value = false;
                Application.DoEvents();
            }
        }
        #endregion

        #region Handle Camera List
        /// <summary>
        /// Shows a waiting message and asks the client for the camera list; the camera grid changes
        /// only once the reply is parsed and displayed.
        /// </summary>
        private void cmnCameraListRefresh_Click(object sender, EventArgs e)
        {
            CDisplayStatusbarMessage _CDisplayStatusbarMessage = new CDisplayStatusbarMessage();
            _CDisplayStatusbarMessage.bShowMessageLink = true;
            _CDisplayStatusbarMessage.sMessageLink = "message_getting_camera_list";
            qDisplayStatusBarMessage.Data = _CDisplayStatusbarMessage;

            _PADeviceClient.GetCameraIDList();
            Application.DoEvents();
        }

        /// <summary>
        /// Clears locally only; link rows that pass the device checks then fail the camera-name
        /// check until the list is fetched again.
        /// </summary>
        private void cmnCameraListClear_Click(object sender, EventArgs e)
        {
            grdCameraList.Rows.Clear();
            aCameraProperty.Clear();
            Application.DoEvents();
        }

        /// <summary>
        /// Shares the device menu's client-ID request and status messages.
        /// </summary>
        private void cmnCameraListClientLoopTest_Click(object sender, EventArgs e)
        {
            cmnDeviceListClientLoopTest_Click(sender, e);
        }

        private void cmnCameraListSelectAll_Click(object sender, EventArgs e)
        {
        }

        private void cmnCameraListDeselectAll_Click(object sender, EventArgs e)
        {
        }
        #endregion

        #endregion

        #region Handle Files Operation

        /// <summary>
        /// Creates the list before reading, so it exists even when no file is found.
        /// </summary>
        private void UpdateDevicesCamerasLinkProperties()
        {
            _DevicesCamerasLinkProperties = new CARRAYLIST();
            RefreshDevicesCamerasLinkProperties();
        }

        /// <summary>
        /// Reads only if the file exists in Application.StartupPath; _ErrObj is not examined here,
        /// so a read error is not reported.
        /// </summary>
        private void RefreshDevicesCamerasLinkProperties()
        {
            Object _ErrObj = null;
            CDevicesCamerasLink _CDevicesCamerasLink = new CDevicesCamerasLink();
            if (_CDevicesCamerasLink.CheckDevicesCamerasLinkPropertiesFileExist(Application.StartupPath, ref _ErrObj))
            {
                _CDevicesCamerasLink.ReadDevicesCamerasLinkPropertiesFile(Application.StartupPath, _DevicesCamerasLinkProperties, ref _ErrObj);
            }
        }

        /// <summary>
        /// The whole list is written to the file in Application.StartupPath; a failed write is
        /// shown.
        /// </summary>
        private bool SaveDevicesCamerasLinkProperties()
        {
            Object _ErrObj = null;
            CDevicesCamerasLink _CDevicesCamerasLink = new CDevicesCamerasLink();
            if (!_CDevicesCamerasLink.WriteDevicesCamerasLinkPropertiesFile(Application.StartupPath, _DevicesCamerasLinkProperties, ref _ErrObj))
            {
                MessageBox.Show(_ErrObj.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        #endregion

    }
}
