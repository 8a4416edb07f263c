namespace AgentService
{
    partial class frmAgentServiceProperties
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.tabProperties = new System.Windows.Forms.TabControl();
            this.pagPropertiesGeneral = new System.Windows.Forms.TabPage();
            this.grpNetSendRecipient = new System.Windows.Forms.GroupBox();
            this.txtNetSendRecipient = new System.Windows.Forms.TextBox();
            this.grpLogMessage = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblLogFileName = new System.Windows.Forms.Label();
            this.txtLogFileName = new System.Windows.Forms.TextBox();
            this.btnLogFileBrowse = new System.Windows.Forms.Button();
            this.btnLogFileView = new System.Windows.Forms.Button();
            this.pagPropertiesAdvanced = new System.Windows.Forms.TabPage();
            this.grpMessageLevel = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.lblMeggageLevel = new System.Windows.Forms.Label();
            this.cmbMessageLevel = new System.Windows.Forms.ComboBox();
            this.pagPropertiesAgentService = new System.Windows.Forms.TabPage();
            this.grpAgentServiceStatus = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.btnAgentServiceStart = new System.Windows.Forms.Button();
            this.btnAgentServiceStop = new System.Windows.Forms.Button();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.lblTimeInterval = new System.Windows.Forms.Label();
            this.nudTimeInterval = new System.Windows.Forms.NumericUpDown();
            this.lblSecond = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.tabProperties.SuspendLayout();
            this.pagPropertiesGeneral.SuspendLayout();
            this.grpNetSendRecipient.SuspendLayout();
            this.grpLogMessage.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.pagPropertiesAdvanced.SuspendLayout();
            this.grpMessageLevel.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.pagPropertiesAgentService.SuspendLayout();
            this.grpAgentServiceStatus.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeInterval)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.tabProperties);
            this.toolStripContainer1.ContentPanel.Controls.Add(this.flowLayoutPanel1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(354, 378);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(354, 378);
            this.toolStripContainer1.TabIndex = 0;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // tabProperties
            // 
            this.tabProperties.Controls.Add(this.pagPropertiesGeneral);
            this.tabProperties.Controls.Add(this.pagPropertiesAdvanced);
            this.tabProperties.Controls.Add(this.pagPropertiesAgentService);
            this.tabProperties.Location = new System.Drawing.Point(3, 3);
            this.tabProperties.Name = "tabProperties";
            this.tabProperties.RightToLeftLayout = true;
            this.tabProperties.SelectedIndex = 0;
            this.tabProperties.Size = new System.Drawing.Size(348, 332);
            this.tabProperties.TabIndex = 7;
            // 
            // pagPropertiesGeneral
            // 
            this.pagPropertiesGeneral.Controls.Add(this.grpNetSendRecipient);
            this.pagPropertiesGeneral.Controls.Add(this.grpLogMessage);
            this.pagPropertiesGeneral.Location = new System.Drawing.Point(4, 22);
            this.pagPropertiesGeneral.Name = "pagPropertiesGeneral";
            this.pagPropertiesGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.pagPropertiesGeneral.Size = new System.Drawing.Size(340, 306);
            this.pagPropertiesGeneral.TabIndex = 1;
            this.pagPropertiesGeneral.Text = "General";
            this.pagPropertiesGeneral.UseVisualStyleBackColor = true;
            // 
            // grpNetSendRecipient
            // 
            this.grpNetSendRecipient.Controls.Add(this.txtNetSendRecipient);
            this.grpNetSendRecipient.Location = new System.Drawing.Point(8, 87);
            this.grpNetSendRecipient.Name = "grpNetSendRecipient";
            this.grpNetSendRecipient.Size = new System.Drawing.Size(330, 94);
            this.grpNetSendRecipient.TabIndex = 1;
            this.grpNetSendRecipient.TabStop = false;
            this.grpNetSendRecipient.Text = "Net send Recipient(s)";
            // 
            // txtNetSendRecipient
            // 
            this.txtNetSendRecipient.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtNetSendRecipient.Location = new System.Drawing.Point(3, 16);
            this.txtNetSendRecipient.Multiline = true;
            this.txtNetSendRecipient.Name = "txtNetSendRecipient";
            this.txtNetSendRecipient.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtNetSendRecipient.Size = new System.Drawing.Size(324, 75);
            this.txtNetSendRecipient.TabIndex = 0;
            this.txtNetSendRecipient.TextChanged += new System.EventHandler(this.txtNetSendRecipient_TextChanged);
            // 
            // grpLogMessage
            // 
            this.grpLogMessage.Controls.Add(this.tableLayoutPanel1);
            this.grpLogMessage.Location = new System.Drawing.Point(8, 3);
            this.grpLogMessage.Name = "grpLogMessage";
            this.grpLogMessage.Size = new System.Drawing.Size(330, 81);
            this.grpLogMessage.TabIndex = 0;
            this.grpLogMessage.TabStop = false;
            this.grpLogMessage.Text = "Log Message";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.lblLogFileName, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtLogFileName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnLogFileBrowse, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnLogFileView, 2, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(324, 62);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblLogFileName
            // 
            this.lblLogFileName.AutoSize = true;
            this.lblLogFileName.Location = new System.Drawing.Point(3, 0);
            this.lblLogFileName.Name = "lblLogFileName";
            this.lblLogFileName.Size = new System.Drawing.Size(54, 13);
            this.lblLogFileName.TabIndex = 0;
            this.lblLogFileName.Text = "File Name";
            // 
            // txtLogFileName
            // 
            this.txtLogFileName.Location = new System.Drawing.Point(63, 3);
            this.txtLogFileName.Name = "txtLogFileName";
            this.txtLogFileName.Size = new System.Drawing.Size(198, 20);
            this.txtLogFileName.TabIndex = 1;
            this.txtLogFileName.TextChanged += new System.EventHandler(this.txtLogFileName_TextChanged);
            // 
            // btnLogFileBrowse
            // 
            this.btnLogFileBrowse.Location = new System.Drawing.Point(267, 3);
            this.btnLogFileBrowse.Name = "btnLogFileBrowse";
            this.btnLogFileBrowse.Size = new System.Drawing.Size(54, 24);
            this.btnLogFileBrowse.TabIndex = 3;
            this.btnLogFileBrowse.Text = "&Browse";
            this.btnLogFileBrowse.UseVisualStyleBackColor = true;
            this.btnLogFileBrowse.Click += new System.EventHandler(this.btnLogFileBrowse_Click);
            // 
            // btnLogFileView
            // 
            this.btnLogFileView.Location = new System.Drawing.Point(267, 33);
            this.btnLogFileView.Name = "btnLogFileView";
            this.btnLogFileView.Size = new System.Drawing.Size(54, 24);
            this.btnLogFileView.TabIndex = 2;
            this.btnLogFileView.Text = "&View";
            this.btnLogFileView.UseVisualStyleBackColor = true;
            this.btnLogFileView.Click += new System.EventHandler(this.btnLogFileView_Click);
            // 
            // pagPropertiesAdvanced
            // 
            this.pagPropertiesAdvanced.Controls.Add(this.grpMessageLevel);
            this.pagPropertiesAdvanced.Location = new System.Drawing.Point(4, 22);
            this.pagPropertiesAdvanced.Name = "pagPropertiesAdvanced";
            this.pagPropertiesAdvanced.Size = new System.Drawing.Size(340, 306);
            this.pagPropertiesAdvanced.TabIndex = 2;
            this.pagPropertiesAdvanced.Text = "Advanced";
            this.pagPropertiesAdvanced.UseVisualStyleBackColor = true;
            // 
            // grpMessageLevel
            // 
            this.grpMessageLevel.Controls.Add(this.tableLayoutPanel2);
            this.grpMessageLevel.Location = new System.Drawing.Point(8, 3);
            this.grpMessageLevel.Name = "grpMessageLevel";
            this.grpMessageLevel.Size = new System.Drawing.Size(330, 50);
            this.grpMessageLevel.TabIndex = 0;
            this.grpMessageLevel.TabStop = false;
            this.grpMessageLevel.Text = "Message Level";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.lblMeggageLevel, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.cmbMessageLevel, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(324, 31);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // lblMeggageLevel
            // 
            this.lblMeggageLevel.AutoSize = true;
            this.lblMeggageLevel.Location = new System.Drawing.Point(3, 0);
            this.lblMeggageLevel.Name = "lblMeggageLevel";
            this.lblMeggageLevel.Size = new System.Drawing.Size(135, 13);
            this.lblMeggageLevel.TabIndex = 0;
            this.lblMeggageLevel.Text = "Report this level and below";
            // 
            // cmbMessageLevel
            // 
            this.cmbMessageLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMessageLevel.FormattingEnabled = true;
            this.cmbMessageLevel.Location = new System.Drawing.Point(144, 3);
            this.cmbMessageLevel.Name = "cmbMessageLevel";
            this.cmbMessageLevel.Size = new System.Drawing.Size(124, 21);
            this.cmbMessageLevel.TabIndex = 1;
            this.cmbMessageLevel.SelectedIndexChanged += new System.EventHandler(this.cmbMessageLevel_SelectedIndexChanged);
            // 
            // pagPropertiesAgentService
            // 
            this.pagPropertiesAgentService.Controls.Add(this.grpAgentServiceStatus);
            this.pagPropertiesAgentService.Location = new System.Drawing.Point(4, 22);
            this.pagPropertiesAgentService.Name = "pagPropertiesAgentService";
            this.pagPropertiesAgentService.Padding = new System.Windows.Forms.Padding(3);
            this.pagPropertiesAgentService.Size = new System.Drawing.Size(340, 306);
            this.pagPropertiesAgentService.TabIndex = 0;
            this.pagPropertiesAgentService.Text = "Agent Service";
            this.pagPropertiesAgentService.UseVisualStyleBackColor = true;
            // 
            // grpAgentServiceStatus
            // 
            this.grpAgentServiceStatus.Controls.Add(this.tableLayoutPanel4);
            this.grpAgentServiceStatus.Controls.Add(this.tableLayoutPanel3);
            this.grpAgentServiceStatus.Location = new System.Drawing.Point(8, 3);
            this.grpAgentServiceStatus.Name = "grpAgentServiceStatus";
            this.grpAgentServiceStatus.Size = new System.Drawing.Size(330, 106);
            this.grpAgentServiceStatus.TabIndex = 0;
            this.grpAgentServiceStatus.TabStop = false;
            this.grpAgentServiceStatus.Text = "Service Status";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.Controls.Add(this.btnAgentServiceStart, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.btnAgentServiceStop, 1, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 39F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(324, 39);
            this.tableLayoutPanel4.TabIndex = 1;
            // 
            // btnAgentServiceStart
            // 
            this.btnAgentServiceStart.Location = new System.Drawing.Point(3, 3);
            this.btnAgentServiceStart.Name = "btnAgentServiceStart";
            this.btnAgentServiceStart.Size = new System.Drawing.Size(90, 33);
            this.btnAgentServiceStart.TabIndex = 0;
            this.btnAgentServiceStart.Text = "Start";
            this.btnAgentServiceStart.UseVisualStyleBackColor = true;
            this.btnAgentServiceStart.Click += new System.EventHandler(this.btnAgentServiceStart_Click);
            // 
            // btnAgentServiceStop
            // 
            this.btnAgentServiceStop.Location = new System.Drawing.Point(99, 3);
            this.btnAgentServiceStop.Name = "btnAgentServiceStop";
            this.btnAgentServiceStop.Size = new System.Drawing.Size(90, 33);
            this.btnAgentServiceStop.TabIndex = 1;
            this.btnAgentServiceStop.Text = "Stop";
            this.btnAgentServiceStop.UseVisualStyleBackColor = true;
            this.btnAgentServiceStop.Click += new System.EventHandler(this.btnAgentServiceStop_Click);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.Controls.Add(this.lblTimeInterval, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.nudTimeInterval, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.lblSecond, 2, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 77);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(324, 26);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // lblTimeInterval
            // 
            this.lblTimeInterval.AutoSize = true;
            this.lblTimeInterval.Location = new System.Drawing.Point(3, 0);
            this.lblTimeInterval.Name = "lblTimeInterval";
            this.lblTimeInterval.Size = new System.Drawing.Size(68, 13);
            this.lblTimeInterval.TabIndex = 2;
            this.lblTimeInterval.Text = "Time Interval";
            // 
            // nudTimeInterval
            // 
            this.nudTimeInterval.AutoSize = true;
            this.nudTimeInterval.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            this.nudTimeInterval.Location = new System.Drawing.Point(77, 3);
            this.nudTimeInterval.Maximum = new decimal(new int[] { 120, 0, 0, 0 });
            this.nudTimeInterval.Minimum = new decimal(new int[] { 15, 0, 0, 0 });
            this.nudTimeInterval.Name = "nudTimeInterval";
            this.nudTimeInterval.Size = new System.Drawing.Size(41, 20);
            this.nudTimeInterval.TabIndex = 3;
            this.nudTimeInterval.Value = new decimal(new int[] { 15, 0, 0, 0 });
            this.nudTimeInterval.ValueChanged += new System.EventHandler(this.nudTimeInterval_ValueChanged);
            this.nudTimeInterval.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.nudTimeInterval_KeyPress);
            // 
            // lblSecond
            // 
            this.lblSecond.AutoSize = true;
            this.lblSecond.Location = new System.Drawing.Point(124, 0);
            this.lblSecond.Name = "lblSecond";
            this.lblSecond.Size = new System.Drawing.Size(44, 13);
            this.lblSecond.TabIndex = 4;
            this.lblSecond.Text = "Second";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btnApply);
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 338);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(354, 40);
            this.flowLayoutPanel1.TabIndex = 6;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(3, 3);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(105, 32);
            this.btnApply.TabIndex = 5;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(114, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(105, 32);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmAgentServiceProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(354, 378);
            this.ControlBox = false;
            this.Controls.Add(this.toolStripContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAgentServiceProperties";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Agent Service Properties";
            this.Load += new System.EventHandler(this.frmAgentServiceProperties_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmAgentServiceProperties_FormClosed);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.tabProperties.ResumeLayout(false);
            this.pagPropertiesGeneral.ResumeLayout(false);
            this.grpNetSendRecipient.ResumeLayout(false);
            this.grpNetSendRecipient.PerformLayout();
            this.grpLogMessage.ResumeLayout(false);
            this.grpLogMessage.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.pagPropertiesAdvanced.ResumeLayout(false);
            this.grpMessageLevel.ResumeLayout(false);
            this.grpMessageLevel.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.pagPropertiesAgentService.ResumeLayout(false);
            this.grpAgentServiceStatus.ResumeLayout(false);
            this.grpAgentServiceStatus.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeInterval)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.TabControl tabProperties;
        private System.Windows.Forms.TabPage pagPropertiesAgentService;
        private System.Windows.Forms.TabPage pagPropertiesGeneral;
        private System.Windows.Forms.GroupBox grpNetSendRecipient;
        private System.Windows.Forms.GroupBox grpLogMessage;
        private System.Windows.Forms.TextBox txtNetSendRecipient;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblLogFileName;
        private System.Windows.Forms.TextBox txtLogFileName;
        private System.Windows.Forms.Button btnLogFileView;
        private System.Windows.Forms.Button btnLogFileBrowse;
        private System.Windows.Forms.TabPage pagPropertiesAdvanced;
        private System.Windows.Forms.GroupBox grpMessageLevel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label lblMeggageLevel;
        private System.Windows.Forms.ComboBox cmbMessageLevel;
        private System.Windows.Forms.GroupBox grpAgentServiceStatus;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Button btnAgentServiceStart;
        private System.Windows.Forms.Button btnAgentServiceStop;
        private System.Windows.Forms.Label lblTimeInterval;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.NumericUpDown nudTimeInterval;
        private System.Windows.Forms.Label lblSecond;
    }
}
