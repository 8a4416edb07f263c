/*
 * Runs the main window of the tool. It builds its menus and status bar from resource text. On load
 * it checks the database, listens for the device service's state through status monitoring and
 * connects to the service's remote object. Both channels feed ShowServiceState, which moves each
 * update onto the UI thread before it writes the status label. The database items act through
 * CDataCenterManagement with settings reread from the startup folder, and two of the device
 * editors tell the data center service to reread its items when they close with OK.
 */
using System;
using System.Data;
using System.Reflection;
using System.Resources;
using System.ServiceProcess;
using System.Windows.Forms;
using CalroVia;

namespace RaldeRio
{
    /// <summary>
    /// The main window: menus for the database, the quick data view and the device editors, and a
    /// status bar with the database's status and the data center service's state, which it hears
    /// from status monitoring and from the service's remote object.
    /// </summary>
    public class frmMain : Form
    {
        #region Members

        /// <summary>The data center service, told to reread what the editors save.</summary>
        private const string sDataCenterServiceName = "Northwind Data Center Service";
        /// <summary>
        /// Handed unchanged as ReconnectingTimeout to each of the three device editors.
        /// </summary>
        private const int nReconnectingTimeout = 5000;

        /// <summary>
        /// All visible text comes from this resource set by key, through Resource.
        /// </summary>
        private readonly ResourceManager rmText = new ResourceManager("RaldeRio.Properties.RaldeRio", Assembly.GetExecutingAssembly());
        private readonly MenuStrip mnuMain = new MenuStrip();
        private readonly StatusStrip stsMain = new StatusStrip();
        private readonly ToolStripStatusLabel lblDatabaseStatus = new ToolStripStatusLabel();
        private readonly ToolStripStatusLabel lblServiceStatus = new ToolStripStatusLabel();
        private readonly CDataCenterManagement cDataCenterManagement = new CDataCenterManagement();
        private CServiceMonitoring cServiceMonitoring;
        private CClientServerRemotingClient cClientServerRemotingClient;
        private CallbackSink cCallbackSink;

        #endregion

        public frmMain()
        {
            // Keys must match in case: "mnuDatabase" finds nothing under "mnudatabase".
            rmText.IgnoreCase = false;
            this.Name = "frmMain";
            this.Text = Resource("frmMain");
            this.ClientSize = new System.Drawing.Size(640, 400);

            // Top-level entries get a null handler, so Menu wires no Click for them and they only
            // open their drop-downs.
            ToolStripMenuItem mnuDatabase = Menu("mnuDatabase", null);
            mnuDatabase.DropDownItems.Add(Menu("mnuDatabaseConnection", mnuDatabaseConnection_Click));
            mnuDatabase.DropDownItems.Add(Menu("mnuDatabaseAttach", mnuDatabaseAttach_Click));
            mnuDatabase.DropDownItems.Add(Menu("mnuDatabaseDetach", mnuDatabaseDetach_Click));
            mnuDatabase.DropDownItems.Add(Menu("mnuDatabaseBackup", mnuDatabaseBackup_Click));
            mnuDatabase.DropDownItems.Add(Menu("mnuDatabaseStatus", mnuDatabaseStatus_Click));
            mnuDatabase.DropDownItems.Add(new ToolStripSeparator());
            mnuDatabase.DropDownItems.Add(Menu("mnuExit", mnuExit_Click));
            ToolStripMenuItem mnuView = Menu("mnuView", null);
            mnuView.DropDownItems.Add(Menu("mnuViewQuickDataView", mnuViewQuickDataView_Click));
            ToolStripMenuItem mnuDevices = Menu("mnuDevices", null);
            mnuDevices.DropDownItems.Add(Menu("mnuDevicesCamerasLink", mnuDevicesCamerasLink_Click));
            mnuDevices.DropDownItems.Add(Menu("mnuDevicesSynchronization", mnuDevicesSynchronization_Click));
            mnuDevices.DropDownItems.Add(Menu("mnuDevicesScheduleTasks", mnuDevicesScheduleTasks_Click));
            mnuMain.Items.AddRange(new ToolStripItem[] { mnuDatabase, mnuView, mnuDevices });
            stsMain.Items.AddRange(new ToolStripItem[] { lblDatabaseStatus, lblServiceStatus });
            this.Controls.Add(mnuMain);
            this.Controls.Add(stsMain);
            this.MainMenuStrip = mnuMain;

            // Nothing starts in the constructor. Monitoring and the remote connection begin in
            // Load and end in FormClosing.
            this.Load += new EventHandler(frmMain_Load);
            this.FormClosing += new FormClosingEventHandler(frmMain_FormClosing);
        }

        private string Resource(string sKey)
        {
            // GetObject gives null for an unknown key, and ToString on it throws, so every key
            // used here must exist in the resources.
            return rmText.GetObject(sKey).ToString();
        }

        private ToolStripMenuItem Menu(string sName, EventHandler fClick)
        {
            ToolStripMenuItem mnuItem = new ToolStripMenuItem(Resource(sName));
            mnuItem.Name = sName;
            if (fClick != null)
            {
                mnuItem.Click += fClick;
            }
            return mnuItem;
        }

        #region Start and close

        private void frmMain_Load(object sender, EventArgs e)
        {
            // The service label shows Unspecified until the first report comes from either
            // channel.
            CheckDatabaseStatus();
            ShowServiceState(CommunicationCurrentState.Unspecified);

            CServiceOptions cServiceOptions = new CServiceOptions();
            object oMessage = null;
            // The options file supplies the monitoring port. The message it may return is not
            // looked at.
            new CServiceCommon().ReadServiceOptionsFile(Application.StartupPath, cServiceOptions, ref oMessage);
            cServiceMonitoring = new CServiceMonitoring(cServiceOptions.usServiceStatusMonitoringPort);
            // The handler is attached before StartMonitoring so that no early report is lost.
            cServiceMonitoring.DataReceived += new DataReceivedDelegate(cServiceMonitoring_DataReceived);
            cServiceMonitoring.StartMonitoring();

            cCallbackSink = new CallbackSink();
            // The sink's event is wired before the connection is made, because the callbacks are
            // registered with the service as soon as it answers.
            cCallbackSink.DeviceServiceMonitoringEvent += new CommunicationsInfoDelegate(cCallbackSink_DeviceServiceMonitoringEvent);
            cClientServerRemotingClient = new CClientServerRemotingClient();
            cClientServerRemotingClient.ConnectionEstablishedEvent += new EventHandler(cClientServerRemotingClient_ConnectionEstablishedEvent);
            cClientServerRemotingClient.EstablishConnection();
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Both objects are created in Load, so this relies on Load having run first.
            cServiceMonitoring.StopMonitoring();
            cClientServerRemotingClient.ReleaseConnection();
        }

        #endregion

        #region Service state

        /// <summary>Status monitoring sends the state of the device service, a byte at a time.</summary>
        private void cServiceMonitoring_DataReceived(byte[] byData)
        {
            // Only the last byte counts. For {1, 3} the label shows state 3. A null or empty
            // buffer changes nothing.
            if (byData != null && byData.Length > 0)
            {
                ShowServiceState((CommunicationCurrentState)byData[byData.Length - 1]);
            }
        }

        /// <summary>
        /// The remote object reports once that the service answers; the callback is registered
        /// then.
        /// </summary>
        private void cClientServerRemotingClient_ConnectionEstablishedEvent(object sender, EventArgs e)
        {
            try
            {
                // The service calls DeviceServiceMonitoring for status refreshes and
                // CommandResponse when a query completes. Only the first is wired to the status
                // bar, in Load.
                cClientServerRemotingClient.RemoteService.RegisterHostToClient(new CommunicationsInfoDelegate(cCallbackSink.DeviceServiceMonitoring), EHostToClientDelegateType.RefreshDataCenterServiceStatus);
                cClientServerRemotingClient.RemoteService.RegisterHostToClient(new CommunicationsInfoDelegate(cCallbackSink.CommandResponse), EHostToClientDelegateType.QueryComplete);
            }
            catch
            {
                // The service went away again: the status bar keeps to status monitoring.
            }
        }

        private void cCallbackSink_DeviceServiceMonitoringEvent(CommunicationsInfo info)
        {
            // The value arrives as a number and is cast straight to the state enum.
            ShowServiceState((CommunicationCurrentState)info.Value);
        }

        private delegate void ShowServiceStateCallback(CommunicationCurrentState enState);
        private void ShowServiceState(CommunicationCurrentState enState)
        {
            if (this.InvokeRequired)
            {
                // Reports can come from other threads. BeginInvoke reposts the call to the UI
                // thread without waiting, and the second pass writes the label.
                this.BeginInvoke(new ShowServiceStateCallback(ShowServiceState), enState);
                return;
            }
            // The text is the resource prefix followed by the enum name, for example the prefix
            // plus "Unspecified".
            lblServiceStatus.Text = Resource("message_service_status") + enState.ToString();
        }

        /// <summary>The editors' changes are for the service to read; ServiceController is not under Mono.</summary>
        private static void TellService(CustomServiceCommand enCommand)
        {
            // Any failure is swallowed, for example when the service is absent or not running. The
            // editor's saved changes stay saved either way.
            try
            {
                using (ServiceController cController = new ServiceController(sDataCenterServiceName))
                {
                    // The custom command number is the enum's integer value.
                    cController.ExecuteCommand((int)enCommand);
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Database

        private static DataRow DatabaseSettings()
        {
            // Read anew on each call, so changes made in the connection dialog apply to the next
            // action at once.
            return DatabaseManager.frmDatabaseConnection.ReadDatabaseSettings(Application.StartupPath);
        }

        public DataCenterStatus CheckDatabaseStatus()
        {
            // A connection that failed blocks its pool for a while: the check starts afresh.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            // Public, so other forms can refresh the label and get the result.
            DataCenterStatus enStatus = cDataCenterManagement.CheckDataCenterStatus(DatabaseSettings());
            // The second key is built from the status name: a status X reads
            // "message_database_status_X".
            lblDatabaseStatus.Text = Resource("message_database_status") + Resource("message_database_status_" + enStatus.ToString());
            return enStatus;
        }

        private void mnuDatabaseConnection_Click(object sender, EventArgs e)
        {
            new DatabaseManager.frmDatabaseConnection().ShowDialog(this);
            // Runs after the modal dialog closes, so the label reflects whatever settings were
            // saved there.
            CheckDatabaseStatus();
        }

        private void mnuDatabaseAttach_Click(object sender, EventArgs e)
        {
            // Each database action is followed by a fresh check, so the label shows the state
            // after the change.
            cDataCenterManagement.AttachDatabase(DatabaseSettings());
            CheckDatabaseStatus();
        }

        private void mnuDatabaseDetach_Click(object sender, EventArgs e)
        {
            cDataCenterManagement.DetachDatabase(DatabaseSettings());
            CheckDatabaseStatus();
        }

        private void mnuDatabaseStatus_Click(object sender, EventArgs e)
        {
            CheckDatabaseStatus();
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void mnuDatabaseBackup_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlgBackup = new SaveFileDialog();
            dlgBackup.Filter = "Backup Files (*.bak)|*.bak";
            dlgBackup.FileName = "dbDataCenter.bak";
            // A cancelled dialog skips both the backup and the status check.
            if (dlgBackup.ShowDialog(this) == DialogResult.OK)
            {
                cDataCenterManagement.BackupDatabase(DatabaseSettings(), dlgBackup.FileName);
                CheckDatabaseStatus();
            }
        }

        #endregion

        #region Views and editors

        private void mnuViewQuickDataView_Click(object sender, EventArgs e)
        {
            string sConnectionString = "";
            // The connection string is filled in through the ref argument, starting from an empty
            // string.
            new DatabaseManager.frmDatabaseConnection().GetConnectionString(DatabaseSettings(), ref sConnectionString);
            frmQuickDataView frmView = new frmQuickDataView();
            frmView.ConnectionString = sConnectionString;
            // Shown modeless but owned by this window, so the main window stays usable while it is
            // open.
            frmView.Show(this);
        }

        /// <summary>The device server of the network settings; automatic detection means this machine.</summary>
        private static CNetworkConnectionProperties NetworkSettings()
        {
            CNetworkConnectionProperties cNetwork = new CNetworkConnectionProperties();
            object oMessage = null;
            new CServiceCommon().ReadNetworkConnectionPropertyFile(Application.StartupPath, cNetwork, ref oMessage);
            if (cNetwork.bAutomaticIPAddressDetectionForClient)
            {
                // With automatic detection on, any stored server address is replaced by the
                // loopback address.
                cNetwork.sServerIPForClient = "127.0.0.1";
            }
            return cNetwork;
        }

        private void mnuDevicesCamerasLink_Click(object sender, EventArgs e)
        {
            // Unlike the other two editors, this one does not notify the service afterwards.
            CNetworkConnectionProperties cNetwork = NetworkSettings();
            frmDevicesCamerasLink frmLink = new frmDevicesCamerasLink();
            frmLink.ServerIP = cNetwork.sServerIPForClient;
            frmLink.ServerPort = cNetwork.usServerPortForClient;
            frmLink.ReconnectingTimeout = nReconnectingTimeout;
            // All three editors get the same four connection settings before they are shown.
            frmLink.ResolveConnectionMigraine = true;
            frmLink.ShowDialog(this);
        }

        private void mnuDevicesSynchronization_Click(object sender, EventArgs e)
        {
            CNetworkConnectionProperties cNetwork = NetworkSettings();
            frmSynchronization frmEditor = new frmSynchronization();
            frmEditor.ServerIP = cNetwork.sServerIPForClient;
            frmEditor.ServerPort = cNetwork.usServerPortForClient;
            frmEditor.ReconnectingTimeout = nReconnectingTimeout;
            frmEditor.ResolveConnectionMigraine = true;
            if (frmEditor.ShowDialog(this) == DialogResult.OK)
            {
                // Only an OK result makes the service reread its synchronization items. Cancel
                // leaves the service untouched.
                TellService(CustomServiceCommand.RereadSynchronizationItems);
            }
        }

        private void mnuDevicesScheduleTasks_Click(object sender, EventArgs e)
        {
            CNetworkConnectionProperties cNetwork = NetworkSettings();
            frmScheduleTasks frmEditor = new frmScheduleTasks();
            frmEditor.ServerIP = cNetwork.sServerIPForClient;
            frmEditor.ServerPort = cNetwork.usServerPortForClient;
            frmEditor.ReconnectingTimeout = nReconnectingTimeout;
            frmEditor.ResolveConnectionMigraine = true;
            if (frmEditor.ShowDialog(this) == DialogResult.OK)
            {
                // The same OK-only rule applies here, this time for the schedule items.
                TellService(CustomServiceCommand.RereadScheduleItems);
            }
        }

        #endregion
    }
}
