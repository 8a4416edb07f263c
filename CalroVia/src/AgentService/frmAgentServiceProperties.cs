/*
 * Shows and edits the settings of the agent service named in the constructor. The constructor
 * localizes captions from the CalroVia resources, reads or creates the properties file through
 * CServiceCommon into a CAgentServiceProperties instance, and copies its values into the controls.
 * Any edit sets bFieldsChanged and enables Apply; Apply copies the controls back, writes the file,
 * sends the service custom commands and reloads the controls from the file. A thread-pool wait
 * registered in the constructor polls the service status and hands it to the UI thread, which
 * enables Start or Stop; FormClosed unregisters that wait.
 */
namespace AgentService
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.ServiceProcess;
    using System.Threading;
    using System.Windows.Forms;
    using CalroVia;

    public partial class frmAgentServiceProperties : Form
    {
        #region Member variable
        /// <summary>
        /// Static, so one flag is shared by every instance of the form: it is true from Load until
        /// FormClosed, and IsShowing exposes it.
        /// </summary>
        private static bool bIsShowing = false;
        /// <summary>
        /// Passed to every ServiceController created here, and compared with case-sensitive Equals
        /// against ServiceName in the status poll.
        /// </summary>
        private String sAgentServiceName = "";
        /// <summary>
        /// In-memory copy of the settings that the properties file is read into and written from;
        /// Apply also compares it with the controls to decide which change commands to send.
        /// </summary>
        private CAgentServiceProperties _CAgentServiceProperties = null;
        /// <summary>
        /// Set by every edit handler and cleared after Load and after Apply; Close asks for
        /// confirmation only while it is true.
        /// </summary>
        private bool bFieldsChanged = false;
        /// <summary>
        /// Never signalled here; it only gives the registered wait something to time out on.
        /// </summary>
        private AutoResetEvent CheckServiceStatus = null;
        /// <summary>
        /// Kept so FormClosed can unregister the repeating status poll.
        /// </summary>
        private RegisteredWaitHandle waitCheckServiceStatus = null;
        #endregion

        #region Public property
        /// <summary>
        /// Returns the shared static flag, which is false before any instance has loaded.
        /// </summary>
        public static bool IsShowing
        {
            get { return bIsShowing; }
        }
        #endregion

        #region Constructor/Finalizer
        /// <summary>
        /// The order of steps matters: captions and combo items come first, then the data load,
        /// then the status poll.
        /// </summary>
        public frmAgentServiceProperties(String _AgentServiceName)
        {
            InitializeComponent();

            this.sAgentServiceName = _AgentServiceName;

            // A right-to-left culture mirrors the whole form.
            if (Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft == true)
            {
                this.RightToLeft = RightToLeft.Yes;
            }

            // The recipient box and the file-name table are kept left-to-right even when the form
            // is mirrored.
            this.txtNetSendRecipient.RightToLeft = RightToLeft.No;
            this.tableLayoutPanel1.RightToLeft = RightToLeft.No;

            // This must run before UpdateAgentServicePropertiesData. That method sets
            // cmbMessageLevel.SelectedIndex, and setting an index at or past the item count throws
            // ArgumentOutOfRangeException. The items are only added here.
            this.UpdateLayoutResource();

            this._CAgentServiceProperties = new CAgentServiceProperties();
            this.UpdateAgentServicePropertiesData();

            this.CheckServiceStatus = new AutoResetEvent(false);
            // The timeout is 100 ms and executeOnlyOnce is false, so CheckServiceStatusEvent runs
            // on a thread-pool thread about every 100 ms until the form closes. This file never sets
            // the event, so every call arrives as a timeout.
            this.waitCheckServiceStatus = ThreadPool.RegisterWaitForSingleObject(this.CheckServiceStatus, CheckServiceStatusEvent, null, 100, false);

            // Stays false until Load, so IsShowing is false while the form is built but not yet
            // shown.
            bIsShowing = false;
        }
        #endregion

        #region Event procedure
        private void frmAgentServiceProperties_Load(object sender, EventArgs e)
        {
            // Filling the controls in the constructor fires the TextChanged, SelectedIndexChanged
            // and, when the value differs from 15, the ValueChanged handlers. Those handlers set
            // bFieldsChanged and enable Apply, so both are reset here and the form opens with no
            // pending change.
            this.btnApply.Enabled = false;
            bFieldsChanged = false;

            bIsShowing = true;
        }

        private void frmAgentServiceProperties_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops the repeating status callback registered in the constructor before the flag is
            // cleared.
            this.waitCheckServiceStatus.Unregister(null);
            bIsShowing = false;
        }
        #endregion

        #region Procedure
        /// <summary>
        /// Each caption is looked up under the control's Name. When a key is missing, GetObject
        /// returns null and ToString throws, so the rest of that try group keeps its designer text
        /// while the other groups still load.
        /// </summary>
        private void UpdateLayoutResource()
        {
            ResourceManager oResourceManager = new ResourceManager("CalroVia.Properties.CalroVia", Assembly.GetExecutingAssembly());
            oResourceManager.IgnoreCase = false;

            try
            {
                this.Text = oResourceManager.GetObject(this.Name).ToString();
            }
            catch { }

            try
            {
                this.btnApply.Text = oResourceManager.GetObject(this.btnApply.Name).ToString();
                this.btnClose.Text = oResourceManager.GetObject(this.btnClose.Name).ToString();
            }
            catch { }

            try
            {
                this.pagPropertiesGeneral.Text = oResourceManager.GetObject(this.pagPropertiesGeneral.Name).ToString();
                this.grpLogMessage.Text = oResourceManager.GetObject(this.grpLogMessage.Name).ToString();
                this.lblLogFileName.Text = oResourceManager.GetObject(this.lblLogFileName.Name).ToString();
                this.btnLogFileBrowse.Text = oResourceManager.GetObject(this.btnLogFileBrowse.Name).ToString();
                this.btnLogFileView.Text = oResourceManager.GetObject(this.btnLogFileView.Name).ToString();
                this.grpNetSendRecipient.Text = oResourceManager.GetObject(this.grpNetSendRecipient.Name).ToString();
            }
            catch { }

            try
            {
                this.pagPropertiesAdvanced.Text = oResourceManager.GetObject(this.pagPropertiesAdvanced.Name).ToString();
                this.grpMessageLevel.Text = oResourceManager.GetObject(this.grpMessageLevel.Name).ToString();
                this.lblMeggageLevel.Text = oResourceManager.GetObject(this.lblMeggageLevel.Name).ToString();

                // Exactly three entries are added in a fixed order, and the selected index itself
                // is what Apply stores as nMessageLevel. For example, choosing the second entry
                // stores 1. Clearing first keeps the list at three items.
                this.cmbMessageLevel.Items.Clear();
                this.cmbMessageLevel.Items.Add(oResourceManager.GetObject("cmbMessageLevel_Level1").ToString());
                this.cmbMessageLevel.Items.Add(oResourceManager.GetObject("cmbMessageLevel_Level2").ToString());
                this.cmbMessageLevel.Items.Add(oResourceManager.GetObject("cmbMessageLevel_Level3").ToString());
            }
            catch { }

            try
            {
                this.pagPropertiesAgentService.Text = oResourceManager.GetObject(this.pagPropertiesAgentService.Name).ToString();
                this.grpAgentServiceStatus.Text = oResourceManager.GetObject(this.grpAgentServiceStatus.Name).ToString();
                this.lblTimeInterval.Text = oResourceManager.GetObject(this.lblTimeInterval.Name).ToString();
                this.lblSecond.Text = oResourceManager.GetObject(this.lblSecond.Name).ToString();
                this.btnAgentServiceStart.Text = oResourceManager.GetObject(this.btnAgentServiceStart.Name).ToString();
                this.btnAgentServiceStop.Text = oResourceManager.GetObject(this.btnAgentServiceStop.Name).ToString();
            }
            catch { }
        }

        /// <summary>
        /// If the properties file exists, it is read into _CAgentServiceProperties. Otherwise the
        /// defaults, with the log path set below, are written and the service is told to reread
        /// them. In both cases the log file is then created if absent and the values are copied
        /// into the controls.
        /// </summary>
        private void UpdateAgentServicePropertiesData()
        {
            CServiceCommon oServiceCommon = new CServiceCommon();

            Object oException = null;
            if (oServiceCommon.CheckAgentServicePropertiesFileExist(Application.StartupPath, ref oException) == true)
            {
                if (oServiceCommon.ReadAgentServicePropertiesFile(Application.StartupPath, this._CAgentServiceProperties, ref oException) == false)
                {
                    // A failed read with empty exception text shows no message, and the controls
                    // then get whatever values the object already holds.
                    if (oException.ToString().Trim().Length > 0)
                    {
                        MessageBox.Show(oException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                // With a startup path of C:\App, for example, the default log becomes
                // C:\App\AgentServiceLogMessage.log.
                this._CAgentServiceProperties.sLogFileName = Application.StartupPath + "\\AgentServiceLogMessage.log";
                if (oServiceCommon.WriteAgentServicePropertiesFile(Application.StartupPath, this._CAgentServiceProperties, ref oException) == false)
                {
                    if (oException.ToString().Trim().Length > 0)
                    {
                        MessageBox.Show(oException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    try
                    {
                        ServiceController oServiceController = new ServiceController(this.sAgentServiceName);
                        // Sends the custom control code that makes the service reread the file
                        // just written. If the service is missing or not running this throws, and
                        // the error is ignored because the file is already saved.
                        oServiceController.ExecuteCommand((int)CustomAgentServiceCommand.RefreshAgentServiceProperties);
                        Application.DoEvents();
                    }
                    catch { }
                }
            }

            try
            {
                // An empty log file is created when missing, so View has a file to open.
                // CreateText returns a writer, which is closed at once to release the file.
                if (File.Exists(this._CAgentServiceProperties.sLogFileName) == false)
                {
                    File.CreateText(this._CAgentServiceProperties.sLogFileName).Close();
                }
            }
            catch { }

            this.txtLogFileName.Text = this._CAgentServiceProperties.sLogFileName;
            this.txtNetSendRecipient.Text = this._CAgentServiceProperties.sNetSendRecipients;
            // The stored level is used directly as the list position, so it must be 0, 1 or 2.
            this.cmbMessageLevel.SelectedIndex = this._CAgentServiceProperties.nMessageLevel;
            // The stored interval must lie in the designer range of 15 to 120, because a Value
            // outside Minimum and Maximum throws ArgumentOutOfRangeException.
            this.nudTimeInterval.Value = this._CAgentServiceProperties.nTimeInterval;
        }

        /// <summary>
        /// Every edit handler below does the same two things: it marks unsaved changes and enables
        /// Apply.
        /// </summary>
        private void txtLogFileName_TextChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;
        }

        private void txtNetSendRecipient_TextChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;
        }

        private void cmbMessageLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;
        }

        private void nudTimeInterval_ValueChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;
        }

        /// <summary>
        /// Typed digits reach Value only when the control validates. Handling KeyPress enables
        /// Apply as soon as a key is typed, before ValueChanged fires.
        /// </summary>
        private void nudTimeInterval_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;
        }

        /// <summary>
        /// A save dialog is used so a new, not yet existing log name can be chosen. Choosing an
        /// existing file asks before accepting it, and an added name gets the .log extension.
        /// </summary>
        private void btnLogFileBrowse_Click(object sender, EventArgs e)
        {
            SaveFileDialog oSaveFileDialog = new SaveFileDialog();
            oSaveFileDialog.AddExtension = true;
            oSaveFileDialog.CheckPathExists = true;
            oSaveFileDialog.DefaultExt = "log";
            oSaveFileDialog.Filter = "Log Files |*.log";
            oSaveFileDialog.OverwritePrompt = true;
            oSaveFileDialog.FileName = this.txtLogFileName.Text.Trim();

            DialogResult eDialogResult = oSaveFileDialog.ShowDialog();

            if (eDialogResult == DialogResult.OK)
            {
                // Only OK changes the box, which in turn fires txtLogFileName_TextChanged.
                this.txtLogFileName.Text = oSaveFileDialog.FileName;
            }
        }

        /// <summary>
        /// Opens the path held in _CAgentServiceProperties, not the text box, so an edited name is
        /// viewed only after Apply. The quotes keep a path with spaces as one argument.
        /// </summary>
        private void btnLogFileView_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("NOTEPAD.EXE", "\"" + this._CAgentServiceProperties.sLogFileName + "\"");
                Application.DoEvents();
            }
            catch (Exception exException)
            {
                MessageBox.Show(exException.ToString());
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // With unsaved edits, the form closes only on Yes; No leaves it open with the edits
            // intact.
            if (bFieldsChanged == true)
            {
                ResourceManager oResourceManager = new ResourceManager("CalroVia.Properties.CalroVia", Assembly.GetExecutingAssembly());
                oResourceManager.IgnoreCase = false;

                DialogResult eDialogResult = MessageBox.Show(oResourceManager.GetObject("message_confirm_close_properties_window").ToString(), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (eDialogResult == DialogResult.Yes)
                {
                    this.Close();
                }
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// The file name and recipients are always taken from the controls, trimmed. Level and
        /// interval are compared with the stored values, so the service gets a change command only
        /// for the setting that actually changed.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            bool bMessageLevelChanged = false;
            bool bTimeIntervalChanged = false;

            this._CAgentServiceProperties.sLogFileName = this.txtLogFileName.Text.Trim();
            this._CAgentServiceProperties.sNetSendRecipients = this.txtNetSendRecipient.Text.Trim();

            // For example, a stored level of 1 and a selected index of 2 store 2 and set the flag,
            // so MessageLevelChanged is sent after the write.
            if (this._CAgentServiceProperties.nMessageLevel != this.cmbMessageLevel.SelectedIndex)
            {
                this._CAgentServiceProperties.nMessageLevel = this.cmbMessageLevel.SelectedIndex;
                bMessageLevelChanged = true;
            }

            // The decimal control value is cast to int before both the comparison and the store.
            if (this._CAgentServiceProperties.nTimeInterval != (int)this.nudTimeInterval.Value)
            {
                this._CAgentServiceProperties.nTimeInterval = (int)this.nudTimeInterval.Value;
                bTimeIntervalChanged = true;
            }

            CServiceCommon oServiceCommon = new CServiceCommon();
            Object oException = null;

            if (oServiceCommon.WriteAgentServicePropertiesFile(Application.StartupPath, this._CAgentServiceProperties, ref oException) == false)
            {
                if (oException.ToString().Trim().Length > 0)
                {
                    MessageBox.Show(oException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                try
                {
                    ServiceController oServiceController = new ServiceController(this.sAgentServiceName);
                    // The refresh command follows every successful write. The message level
                    // command is sent only when the level changed, and the interval command only
                    // when the interval changed. A failure leaves the file written and stops any
                    // later commands.
                    oServiceController.ExecuteCommand((int)CustomAgentServiceCommand.RefreshAgentServiceProperties);
                    Application.DoEvents();

                    if (bMessageLevelChanged == true)
                    {
                        oServiceController.ExecuteCommand((int)CustomAgentServiceCommand.MessageLevelChanged);
                        Application.DoEvents();
                    }

                    if (bTimeIntervalChanged == true)
                    {
                        oServiceController.ExecuteCommand((int)CustomAgentServiceCommand.TimeIntervalChanged);
                        Application.DoEvents();
                    }
                }
                catch { }
            }

            // Rereads the file so the controls show what was actually stored. Setting them fires
            // the change handlers again, so the reset below must come after this call.
            this.UpdateAgentServicePropertiesData();

            this.btnApply.Enabled = false;
            bFieldsChanged = false;
        }

        /// <summary>
        /// Runs on a thread-pool thread. It scans every installed service for an exact name match.
        /// A service that is not found, or any exception, is reported as StopPending, which
        /// disables both buttons.
        /// </summary>
        private void CheckServiceStatusEvent(object oState, bool bTimedOut)
        {
            try
            {
                ServiceController[] oServiceControllers = ServiceController.GetServices();
                ServiceController oServiceController = null;

                foreach (ServiceController oServiceControlleritem in oServiceControllers)
                {
                    if (oServiceControlleritem.ServiceName.Equals(this.sAgentServiceName) == true)
                    {
                        oServiceController = oServiceControlleritem;
                        break;
                    }
                }

                if (oServiceController != null)
                {
                    this.ServiceMonitorComplete(oServiceController.Status);
                }
                else
                {
                    this.ServiceMonitorComplete(ServiceControllerStatus.StopPending);
                }
            }
            catch
            {
                this.ServiceMonitorComplete(ServiceControllerStatus.StopPending);
            }
        }

        private delegate void ServiceMonitorCompleteCallback(ServiceControllerStatus ServiceControllerStatusValue);
        /// <summary>
        /// When called from the pool thread after the handle exists, it re-posts itself with
        /// BeginInvoke, so the buttons change on the UI thread. That second call sees
        /// InvokeRequired false and reaches the switch.
        /// </summary>
        private void ServiceMonitorComplete(ServiceControllerStatus ServiceControllerStatusValue)
        {
            if (this.IsHandleCreated && this.InvokeRequired == true)
            {
                ServiceMonitorCompleteCallback oServiceMonitorCompleteCallback = new ServiceMonitorCompleteCallback(this.ServiceMonitorComplete);
                this.BeginInvoke(oServiceMonitorCompleteCallback, new Object[] { ServiceControllerStatusValue });
            }
            else
            {
                // Only Running enables Stop and only Stopped enables Start. Every pending, paused
                // or unknown status disables both, so no command can be issued during a
                // transition.
                switch (ServiceControllerStatusValue)
                {
                    case ServiceControllerStatus.Running:
                        this.btnAgentServiceStart.Enabled = false;
                        this.btnAgentServiceStop.Enabled = true;
                        break;
                    case ServiceControllerStatus.Stopped:
                        this.btnAgentServiceStart.Enabled = true;
                        this.btnAgentServiceStop.Enabled = false;
                        break;
                    case ServiceControllerStatus.StartPending:
                        this.btnAgentServiceStart.Enabled = false;
                        this.btnAgentServiceStop.Enabled = false;
                        break;
                    case ServiceControllerStatus.StopPending:
                        this.btnAgentServiceStart.Enabled = false;
                        this.btnAgentServiceStop.Enabled = false;
                        break;
                    case ServiceControllerStatus.PausePending:
                        this.btnAgentServiceStart.Enabled = false;
                        this.btnAgentServiceStop.Enabled = false;
                        break;
                    case ServiceControllerStatus.ContinuePending:
                        this.btnAgentServiceStart.Enabled = false;
                        this.btnAgentServiceStop.Enabled = false;
                        break;
                    case ServiceControllerStatus.Paused:
                        this.btnAgentServiceStart.Enabled = false;
                        this.btnAgentServiceStop.Enabled = false;
                        break;
                    default:
                        this.btnAgentServiceStart.Enabled = false;
                        this.btnAgentServiceStop.Enabled = false;
                        break;
                }
            }
        }

        private void btnAgentServiceStart_Click(object sender, EventArgs e)
        {
            // Created before the attempt, so the failure message text can be looked up in the
            // catch.
            ResourceManager oResourceManager = new ResourceManager("CalroVia.Properties.CalroVia", Assembly.GetExecutingAssembly());
            oResourceManager.IgnoreCase = false;

            ServiceController oServiceController = new ServiceController(this.sAgentServiceName);

            try
            {
                Application.DoEvents();

                // WaitForStatus waits at most 30 seconds for the service to report Running, so a
                // service that stops again during its start does not hang the UI thread. A failed
                // start or the timeout is shown as a message.
                oServiceController.Start();
                Application.DoEvents();

                oServiceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                Application.DoEvents();
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is System.ServiceProcess.TimeoutException)
            {
                // Only InvalidOperationException and the 30-second timeout are caught and shown;
                // other exceptions propagate.
                MessageBox.Show(oResourceManager.GetObject("message_could_not_start_service").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.DoEvents();
            }
        }

        private void btnAgentServiceStop_Click(object sender, EventArgs e)
        {
            ResourceManager oResourceManager = new ResourceManager("CalroVia.Properties.CalroVia", Assembly.GetExecutingAssembly());
            oResourceManager.IgnoreCase = false;

            // Nothing is sent to the service unless the user confirms with Yes.
            DialogResult eDialogResult = MessageBox.Show(oResourceManager.GetObject("message_stoping_agent_service_warning").ToString(), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (eDialogResult == DialogResult.Yes)
            {
                ServiceController oServiceController = new ServiceController(this.sAgentServiceName);

                try
                {
                    Application.DoEvents();

                    oServiceController.Stop();
                    Application.DoEvents();

                    // This blocks at most 30 seconds until the service reports Stopped.
                    oServiceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                    Application.DoEvents();
                }
                catch (Exception ex) when (ex is InvalidOperationException || ex is System.ServiceProcess.TimeoutException)
                {
                    // As with Start, only InvalidOperationException and the timeout are shown. The
                    // buttons themselves are updated by the next status poll, not here.
                    MessageBox.Show(oResourceManager.GetObject("message_could_not_stop_service").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Application.DoEvents();
                }
            }
        }
        #endregion
    }
}
