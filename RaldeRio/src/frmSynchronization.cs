/*
 * Edits the list of synchronization schedule entries that CSynchronizationProperty reads and
 * writes, given Application.StartupPath. The entries are shown in a read-only grid, and one field
 * group serves both adding and editing. Each entry is either timed, by month, day and a list of
 * clock times, or periodic, every N minutes or hours. Its target is all, a device type, static IDs
 * or device names. Add and Edit each switch between an entry mode and a save step that validates
 * the fields, rereads the entries, writes the changed list back and rebuilds the grid through
 * UpdateDataView. Combo indexes are saved as bytes, so item order, switch cases and enum values
 * must stay aligned.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using PADataCenterCommon;
using CalroVia;

namespace RaldeRio
{
    public class frmSynchronization : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.DataGridView grdSynchronizationTimeTable;
        private System.Windows.Forms.GroupBox grpFields;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.CheckBox chkActivate;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.Label lblSynchronizationName;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel7;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel8;
        private System.Windows.Forms.Label lblTargetType;
        private System.Windows.Forms.Label lblTargets;
        private System.Windows.Forms.ComboBox cmbTargetType;
        private System.Windows.Forms.TextBox txtSynchronizationName;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TextBox txtTargets;
        private System.Windows.Forms.Label lblDeviceType;
        private System.Windows.Forms.ComboBox cmbDeviceType;
        private System.Windows.Forms.Button btnTargets;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel9;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.GroupBox grpTargets;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.GroupBox grpTiming;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
        private System.Windows.Forms.Label lblMonth;
        private System.Windows.Forms.ComboBox cmbMonth;
        private System.Windows.Forms.Label lblDay;
        private System.Windows.Forms.ComboBox cmbDay;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel6;
        private System.Windows.Forms.Label lblTimeInterval;
        private System.Windows.Forms.TextBox txtTimeInterval;
        private System.Windows.Forms.RadioButton optTimeSpecified;
        private System.Windows.Forms.RadioButton optPeriodicTime;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel5;
        private System.Windows.Forms.Label lblEvery;
        private System.Windows.Forms.NumericUpDown nudPeriodicTimeValue;
        private System.Windows.Forms.ComboBox cmbPeriodicTimeUnit;
        /// <summary>
        /// The four connection settings are filled only through the write-only properties below.
        /// They are read only by btnTargets_Click, which hands them to the target-selection dialog;
        /// this form opens no connection with them itself.
        /// </summary>
        private string sServerIP;
        private ushort usServerPort;
        private int nReconnectingTimeout;
        private bool bResolveConnectionMigraine;
        /// <summary>
        /// Backing table for the grid. UpdateDataViewStructure builds it and UpdateDataView refills
        /// it. Most settings have a display column with localized text and a hidden *Value column
        /// with the raw setting. btnEdit_Click loads the fields from the hidden columns, so every
        /// row must fill the value columns its timing mode and target type need.
        /// </summary>
        private System.Data.DataTable dtSynchronizationTimeTable;
        /// <summary>
        /// Set to true after each add, edit or delete that reaches the write call, whether or not
        /// the write reports success. It is cleared only when the table structure is built.
        /// btnClose_Click turns it into DialogResult.OK, so the caller can tell that the stored
        /// list was written while the form was open.
        /// </summary>
        private bool bSynchronizationTimeTableChanged;
        /// <summary>
        /// Mode flags, at most one set at a time, because entering either mode disables the other
        /// mode's button. While a flag is set, its button acts as Save and btnClose acts as Cancel.
        /// Both flags are cleared by a completed save or by Cancel.
        /// </summary>
        private bool bAddingNewRecord;
        private bool bEditingExistRecord;

        /// <summary>
        /// InitializeComponent does not create components, so the null check keeps this from
        /// touching an unset container. The controls themselves are released by base.Dispose
        /// through the form's Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Builds the control tree. tableLayoutPanel1 stacks the grid in row 0, the grpFields
		/// editor in row 1 and the Add/Edit/Delete/Close strip in row 2. Inside grpFields, the rows
		/// hold the Activate and Name line, the timing group and the targets group. It wires every
		/// event handler used below and limits nudPeriodicTimeValue to 1 through 59, starting at
		/// 10. It makes the form a fixed dialog with no control box, so btnClose_Click is where the
		/// form closes itself. The texts set here are fallbacks that UpdateLayoutResource replaces.
		/// </summary>
		private void InitializeComponent()
		{
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.grdSynchronizationTimeTable = new System.Windows.Forms.DataGridView();
            this.grpFields = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.grpTiming = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblMonth = new System.Windows.Forms.Label();
            this.cmbMonth = new System.Windows.Forms.ComboBox();
            this.lblDay = new System.Windows.Forms.Label();
            this.cmbDay = new System.Windows.Forms.ComboBox();
            this.flowLayoutPanel6 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTimeInterval = new System.Windows.Forms.Label();
            this.txtTimeInterval = new System.Windows.Forms.TextBox();
            this.optTimeSpecified = new System.Windows.Forms.RadioButton();
            this.optPeriodicTime = new System.Windows.Forms.RadioButton();
            this.flowLayoutPanel5 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblEvery = new System.Windows.Forms.Label();
            this.nudPeriodicTimeValue = new System.Windows.Forms.NumericUpDown();
            this.cmbPeriodicTimeUnit = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblSynchronizationName = new System.Windows.Forms.Label();
            this.txtSynchronizationName = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.chkActivate = new System.Windows.Forms.CheckBox();
            this.grpTargets = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel8 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTargets = new System.Windows.Forms.Label();
            this.txtTargets = new System.Windows.Forms.TextBox();
            this.lblDeviceType = new System.Windows.Forms.Label();
            this.cmbDeviceType = new System.Windows.Forms.ComboBox();
            this.flowLayoutPanel9 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnTargets = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.flowLayoutPanel7 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTargetType = new System.Windows.Forms.Label();
            this.cmbTargetType = new System.Windows.Forms.ComboBox();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdSynchronizationTimeTable)).BeginInit();
            this.grpFields.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.grpTiming.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            this.flowLayoutPanel6.SuspendLayout();
            this.flowLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPeriodicTimeValue)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.grpTargets.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.flowLayoutPanel8.SuspendLayout();
            this.flowLayoutPanel9.SuspendLayout();
            this.flowLayoutPanel7.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.tableLayoutPanel1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(679, 552);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(679, 552);
            this.toolStripContainer1.TabIndex = 0;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.grdSynchronizationTimeTable, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpFields, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(679, 552);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.btnAdd);
            this.flowLayoutPanel1.Controls.Add(this.btnEdit);
            this.flowLayoutPanel1.Controls.Add(this.btnDelete);
            this.flowLayoutPanel1.Controls.Add(this.panel2);
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 511);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(673, 38);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(3, 3);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(105, 32);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "&Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(114, 3);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(105, 32);
            this.btnEdit.TabIndex = 1;
            this.btnEdit.Text = "&Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(225, 3);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(105, 32);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "&Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // panel2
            // 
            this.panel2.Location = new System.Drawing.Point(336, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(48, 32);
            this.panel2.TabIndex = 4;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(390, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(105, 32);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // grdSynchronizationTimeTable
            // 
            this.grdSynchronizationTimeTable.AllowUserToAddRows = false;
            this.grdSynchronizationTimeTable.AllowUserToDeleteRows = false;
            this.grdSynchronizationTimeTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdSynchronizationTimeTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdSynchronizationTimeTable.Location = new System.Drawing.Point(3, 3);
            this.grdSynchronizationTimeTable.Name = "grdSynchronizationTimeTable";
            this.grdSynchronizationTimeTable.ReadOnly = true;
            this.grdSynchronizationTimeTable.Size = new System.Drawing.Size(673, 192);
            this.grdSynchronizationTimeTable.TabIndex = 0;
            // 
            // grpFields
            // 
            this.grpFields.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpFields.Controls.Add(this.tableLayoutPanel2);
            this.grpFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpFields.Location = new System.Drawing.Point(3, 201);
            this.grpFields.Name = "grpFields";
            this.grpFields.Size = new System.Drawing.Size(673, 304);
            this.grpFields.TabIndex = 2;
            this.grpFields.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.grpTiming, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.grpTargets, 0, 2);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(667, 285);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // grpTiming
            // 
            this.grpTiming.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpTiming.Controls.Add(this.tableLayoutPanel5);
            this.grpTiming.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpTiming.Location = new System.Drawing.Point(3, 41);
            this.grpTiming.Name = "grpTiming";
            this.grpTiming.Size = new System.Drawing.Size(661, 117);
            this.grpTiming.TabIndex = 9;
            this.grpTiming.TabStop = false;
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.AutoSize = true;
            this.tableLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel5.ColumnCount = 2;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.Controls.Add(this.flowLayoutPanel4, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.flowLayoutPanel6, 1, 1);
            this.tableLayoutPanel5.Controls.Add(this.optTimeSpecified, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.optPeriodicTime, 0, 2);
            this.tableLayoutPanel5.Controls.Add(this.flowLayoutPanel5, 1, 2);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 3;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel5.Size = new System.Drawing.Size(655, 98);
            this.tableLayoutPanel5.TabIndex = 0;
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.AutoSize = true;
            this.flowLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel4.Controls.Add(this.lblMonth);
            this.flowLayoutPanel4.Controls.Add(this.cmbMonth);
            this.flowLayoutPanel4.Controls.Add(this.lblDay);
            this.flowLayoutPanel4.Controls.Add(this.cmbDay);
            this.flowLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel4.Location = new System.Drawing.Point(104, 3);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Size = new System.Drawing.Size(548, 27);
            this.flowLayoutPanel4.TabIndex = 2;
            // 
            // lblMonth
            // 
            this.lblMonth.AutoSize = true;
            this.lblMonth.Location = new System.Drawing.Point(3, 0);
            this.lblMonth.Name = "lblMonth";
            this.lblMonth.Size = new System.Drawing.Size(37, 13);
            this.lblMonth.TabIndex = 1;
            this.lblMonth.Text = "Month";
            // 
            // cmbMonth
            // 
            this.cmbMonth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMonth.FormattingEnabled = true;
            this.cmbMonth.Location = new System.Drawing.Point(46, 3);
            this.cmbMonth.Name = "cmbMonth";
            this.cmbMonth.Size = new System.Drawing.Size(123, 21);
            this.cmbMonth.TabIndex = 2;
            // 
            // lblDay
            // 
            this.lblDay.AutoSize = true;
            this.lblDay.Location = new System.Drawing.Point(175, 0);
            this.lblDay.Name = "lblDay";
            this.lblDay.Size = new System.Drawing.Size(26, 13);
            this.lblDay.TabIndex = 1;
            this.lblDay.Text = "Day";
            // 
            // cmbDay
            // 
            this.cmbDay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDay.FormattingEnabled = true;
            this.cmbDay.Location = new System.Drawing.Point(207, 3);
            this.cmbDay.Name = "cmbDay";
            this.cmbDay.Size = new System.Drawing.Size(113, 21);
            this.cmbDay.TabIndex = 2;
            // 
            // flowLayoutPanel6
            // 
            this.flowLayoutPanel6.AutoSize = true;
            this.flowLayoutPanel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel6.Controls.Add(this.lblTimeInterval);
            this.flowLayoutPanel6.Controls.Add(this.txtTimeInterval);
            this.flowLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel6.Location = new System.Drawing.Point(104, 36);
            this.flowLayoutPanel6.Name = "flowLayoutPanel6";
            this.flowLayoutPanel6.Size = new System.Drawing.Size(548, 26);
            this.flowLayoutPanel6.TabIndex = 4;
            // 
            // lblTimeInterval
            // 
            this.lblTimeInterval.AutoSize = true;
            this.lblTimeInterval.Location = new System.Drawing.Point(3, 0);
            this.lblTimeInterval.Name = "lblTimeInterval";
            this.lblTimeInterval.Size = new System.Drawing.Size(65, 13);
            this.lblTimeInterval.TabIndex = 1;
            this.lblTimeInterval.Text = "TimeInterval";
            // 
            // txtTimeInterval
            // 
            this.txtTimeInterval.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTimeInterval.Location = new System.Drawing.Point(74, 3);
            this.txtTimeInterval.MaxLength = 1024;
            this.txtTimeInterval.Name = "txtTimeInterval";
            this.txtTimeInterval.Size = new System.Drawing.Size(434, 20);
            this.txtTimeInterval.TabIndex = 2;
            // 
            // optTimeSpecified
            // 
            this.optTimeSpecified.AutoSize = true;
            this.optTimeSpecified.Location = new System.Drawing.Point(3, 3);
            this.optTimeSpecified.Name = "optTimeSpecified";
            this.optTimeSpecified.Size = new System.Drawing.Size(95, 17);
            this.optTimeSpecified.TabIndex = 0;
            this.optTimeSpecified.TabStop = true;
            this.optTimeSpecified.Text = "Time Specified";
            this.optTimeSpecified.UseVisualStyleBackColor = true;
            this.optTimeSpecified.CheckedChanged += new System.EventHandler(this.optTimeSpecified_CheckedChanged);
            // 
            // optPeriodicTime
            // 
            this.optPeriodicTime.AutoSize = true;
            this.optPeriodicTime.Location = new System.Drawing.Point(3, 68);
            this.optPeriodicTime.Name = "optPeriodicTime";
            this.optPeriodicTime.Size = new System.Drawing.Size(89, 17);
            this.optPeriodicTime.TabIndex = 1;
            this.optPeriodicTime.TabStop = true;
            this.optPeriodicTime.Text = "Periodic Time";
            this.optPeriodicTime.UseVisualStyleBackColor = true;
            this.optPeriodicTime.CheckedChanged += new System.EventHandler(this.optPeriodicTime_CheckedChanged);
            // 
            // flowLayoutPanel5
            // 
            this.flowLayoutPanel5.AutoSize = true;
            this.flowLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel5.Controls.Add(this.lblEvery);
            this.flowLayoutPanel5.Controls.Add(this.nudPeriodicTimeValue);
            this.flowLayoutPanel5.Controls.Add(this.cmbPeriodicTimeUnit);
            this.flowLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel5.Location = new System.Drawing.Point(104, 68);
            this.flowLayoutPanel5.Name = "flowLayoutPanel5";
            this.flowLayoutPanel5.Size = new System.Drawing.Size(548, 27);
            this.flowLayoutPanel5.TabIndex = 5;
            // 
            // lblEvery
            // 
            this.lblEvery.AutoSize = true;
            this.lblEvery.Location = new System.Drawing.Point(3, 0);
            this.lblEvery.Name = "lblEvery";
            this.lblEvery.Size = new System.Drawing.Size(34, 13);
            this.lblEvery.TabIndex = 2;
            this.lblEvery.Text = "Every";
            // 
            // nudPeriodicTimeValue
            // 
            this.nudPeriodicTimeValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nudPeriodicTimeValue.Location = new System.Drawing.Point(43, 3);
            this.nudPeriodicTimeValue.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.nudPeriodicTimeValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudPeriodicTimeValue.Name = "nudPeriodicTimeValue";
            this.nudPeriodicTimeValue.Size = new System.Drawing.Size(40, 20);
            this.nudPeriodicTimeValue.TabIndex = 3;
            this.nudPeriodicTimeValue.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // cmbPeriodicTimeUnit
            // 
            this.cmbPeriodicTimeUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbPeriodicTimeUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPeriodicTimeUnit.FormattingEnabled = true;
            this.cmbPeriodicTimeUnit.Location = new System.Drawing.Point(89, 3);
            this.cmbPeriodicTimeUnit.Name = "cmbPeriodicTimeUnit";
            this.cmbPeriodicTimeUnit.Size = new System.Drawing.Size(77, 21);
            this.cmbPeriodicTimeUnit.TabIndex = 4;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel3, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel2, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(661, 32);
            this.tableLayoutPanel3.TabIndex = 1;
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.AutoSize = true;
            this.flowLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel3.Controls.Add(this.lblSynchronizationName);
            this.flowLayoutPanel3.Controls.Add(this.txtSynchronizationName);
            this.flowLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel3.Location = new System.Drawing.Point(80, 3);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(578, 26);
            this.flowLayoutPanel3.TabIndex = 1;
            // 
            // lblSynchronizationName
            // 
            this.lblSynchronizationName.AutoSize = true;
            this.lblSynchronizationName.Location = new System.Drawing.Point(3, 0);
            this.lblSynchronizationName.Name = "lblSynchronizationName";
            this.lblSynchronizationName.Size = new System.Drawing.Size(35, 13);
            this.lblSynchronizationName.TabIndex = 1;
            this.lblSynchronizationName.Text = "Name";
            // 
            // txtSynchronizationName
            // 
            this.txtSynchronizationName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSynchronizationName.Location = new System.Drawing.Point(44, 3);
            this.txtSynchronizationName.MaxLength = 50;
            this.txtSynchronizationName.Name = "txtSynchronizationName";
            this.txtSynchronizationName.Size = new System.Drawing.Size(157, 20);
            this.txtSynchronizationName.TabIndex = 2;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this.chkActivate);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(71, 26);
            this.flowLayoutPanel2.TabIndex = 0;
            // 
            // chkActivate
            // 
            this.chkActivate.AutoSize = true;
            this.chkActivate.Location = new System.Drawing.Point(3, 3);
            this.chkActivate.Name = "chkActivate";
            this.chkActivate.Size = new System.Drawing.Size(65, 17);
            this.chkActivate.TabIndex = 1;
            this.chkActivate.Text = "Activate";
            this.chkActivate.UseVisualStyleBackColor = true;
            // 
            // grpTargets
            // 
            this.grpTargets.Controls.Add(this.tableLayoutPanel4);
            this.grpTargets.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpTargets.Location = new System.Drawing.Point(3, 164);
            this.grpTargets.Name = "grpTargets";
            this.grpTargets.Size = new System.Drawing.Size(661, 118);
            this.grpTargets.TabIndex = 6;
            this.grpTargets.TabStop = false;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel4.ColumnCount = 1;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.Controls.Add(this.flowLayoutPanel8, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.flowLayoutPanel7, 0, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 2;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.Size = new System.Drawing.Size(655, 99);
            this.tableLayoutPanel4.TabIndex = 0;
            // 
            // flowLayoutPanel8
            // 
            this.flowLayoutPanel8.Controls.Add(this.lblTargets);
            this.flowLayoutPanel8.Controls.Add(this.txtTargets);
            this.flowLayoutPanel8.Controls.Add(this.lblDeviceType);
            this.flowLayoutPanel8.Controls.Add(this.cmbDeviceType);
            this.flowLayoutPanel8.Controls.Add(this.flowLayoutPanel9);
            this.flowLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel8.Location = new System.Drawing.Point(3, 36);
            this.flowLayoutPanel8.Name = "flowLayoutPanel8";
            this.flowLayoutPanel8.Size = new System.Drawing.Size(649, 60);
            this.flowLayoutPanel8.TabIndex = 6;
            // 
            // lblTargets
            // 
            this.lblTargets.AutoSize = true;
            this.lblTargets.Location = new System.Drawing.Point(3, 0);
            this.lblTargets.Name = "lblTargets";
            this.lblTargets.Size = new System.Drawing.Size(43, 13);
            this.lblTargets.TabIndex = 1;
            this.lblTargets.Text = "Targets";
            // 
            // txtTargets
            // 
            this.txtTargets.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTargets.Location = new System.Drawing.Point(52, 3);
            this.txtTargets.MaxLength = 65536;
            this.txtTargets.Multiline = true;
            this.txtTargets.Name = "txtTargets";
            this.txtTargets.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtTargets.Size = new System.Drawing.Size(497, 54);
            this.txtTargets.TabIndex = 7;
            // 
            // lblDeviceType
            // 
            this.lblDeviceType.AutoSize = true;
            this.lblDeviceType.Location = new System.Drawing.Point(555, 0);
            this.lblDeviceType.Name = "lblDeviceType";
            this.lblDeviceType.Size = new System.Drawing.Size(68, 13);
            this.lblDeviceType.TabIndex = 15;
            this.lblDeviceType.Text = "Device Type";
            // 
            // cmbDeviceType
            // 
            this.cmbDeviceType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDeviceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDeviceType.FormattingEnabled = true;
            this.cmbDeviceType.Location = new System.Drawing.Point(3, 63);
            this.cmbDeviceType.Name = "cmbDeviceType";
            this.cmbDeviceType.Size = new System.Drawing.Size(315, 21);
            this.cmbDeviceType.TabIndex = 16;
            // 
            // flowLayoutPanel9
            // 
            this.flowLayoutPanel9.AutoSize = true;
            this.flowLayoutPanel9.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel9.Controls.Add(this.btnTargets);
            this.flowLayoutPanel9.Controls.Add(this.btnClear);
            this.flowLayoutPanel9.FlowDirection = System.Windows.Forms.FlowDirection.BottomUp;
            this.flowLayoutPanel9.Location = new System.Drawing.Point(324, 63);
            this.flowLayoutPanel9.Name = "flowLayoutPanel9";
            this.flowLayoutPanel9.Size = new System.Drawing.Size(116, 27);
            this.flowLayoutPanel9.TabIndex = 18;
            // 
            // btnTargets
            // 
            this.btnTargets.Location = new System.Drawing.Point(3, 3);
            this.btnTargets.Name = "btnTargets";
            this.btnTargets.Size = new System.Drawing.Size(29, 21);
            this.btnTargets.TabIndex = 17;
            this.btnTargets.Text = "...";
            this.btnTargets.UseVisualStyleBackColor = true;
            this.btnTargets.Click += new System.EventHandler(this.btnTargets_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(38, 3);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 21);
            this.btnClear.TabIndex = 18;
            this.btnClear.Text = "&Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // flowLayoutPanel7
            // 
            this.flowLayoutPanel7.AutoSize = true;
            this.flowLayoutPanel7.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel7.Controls.Add(this.lblTargetType);
            this.flowLayoutPanel7.Controls.Add(this.cmbTargetType);
            this.flowLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel7.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel7.Name = "flowLayoutPanel7";
            this.flowLayoutPanel7.Size = new System.Drawing.Size(649, 27);
            this.flowLayoutPanel7.TabIndex = 5;
            // 
            // lblTargetType
            // 
            this.lblTargetType.AutoSize = true;
            this.lblTargetType.Location = new System.Drawing.Point(3, 0);
            this.lblTargetType.Name = "lblTargetType";
            this.lblTargetType.Size = new System.Drawing.Size(65, 13);
            this.lblTargetType.TabIndex = 1;
            this.lblTargetType.Text = "Target Type";
            // 
            // cmbTargetType
            // 
            this.cmbTargetType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbTargetType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTargetType.FormattingEnabled = true;
            this.cmbTargetType.Location = new System.Drawing.Point(74, 3);
            this.cmbTargetType.Name = "cmbTargetType";
            this.cmbTargetType.Size = new System.Drawing.Size(145, 21);
            this.cmbTargetType.TabIndex = 6;
            this.cmbTargetType.SelectedIndexChanged += new System.EventHandler(this.cmbTargetType_SelectedIndexChanged);
            // 
            // frmSynchronization
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(679, 552);
            this.ControlBox = false;
            this.Controls.Add(this.toolStripContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSynchronization";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Synchronization";
            this.Load += new System.EventHandler(this.frmSynchronization_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmSynchronization_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSynchronization_FormClosing);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ContentPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdSynchronizationTimeTable)).EndInit();
            this.grpFields.ResumeLayout(false);
            this.grpFields.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.grpTiming.ResumeLayout(false);
            this.grpTiming.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            this.flowLayoutPanel6.ResumeLayout(false);
            this.flowLayoutPanel6.PerformLayout();
            this.flowLayoutPanel5.ResumeLayout(false);
            this.flowLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPeriodicTimeValue)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.grpTargets.ResumeLayout(false);
            this.grpTargets.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.flowLayoutPanel8.ResumeLayout(false);
            this.flowLayoutPanel8.PerformLayout();
            this.flowLayoutPanel9.ResumeLayout(false);
            this.flowLayoutPanel7.ResumeLayout(false);
            this.flowLayoutPanel7.PerformLayout();
            this.ResumeLayout(false);

		}

		#region Variables

        /// <summary>
        /// Name of the entry as it was when Edit loaded it. The edit save uses it to find the
        /// stored record to replace and to let the entry keep its own name in the duplicate check,
        /// since txtSynchronizationName may have changed by then.
        /// </summary>
        private string sEditingSynchronizationName = "";

		#endregion

		/// <summary>
		/// The four setters only store their values for btnTargets_Click. They must be set before
		/// the user can open the target picker; otherwise the dialog receives the field defaults: a
		/// null address, port 0, timeout 0 and false.
		/// </summary>
		public string ServerIP
		{
			set
			{
				sServerIP = value;
			}
		}
		public ushort ServerPort
		{
			set
			{
				usServerPort = value;
			}
		}
		public int ReconnectingTimeout
		{
			set
			{
				nReconnectingTimeout = value;
			}
		}
		public bool ResolveConnectionMigraine
		{
			set
			{
				bResolveConnectionMigraine = value;
			}
		}

		/// <summary>
		/// Call order matters here. UpdateDataViewStructure must run before UpdateDataView, because
		/// it creates dtSynchronizationTimeTable. It must also run before SetFieldsToDefault,
		/// because it fills the combo boxes whose SelectedIndex that method sets, and setting an
		/// index beyond an empty ComboBox's items throws ArgumentOutOfRangeException. The grid is
		/// therefore filled before the form is first shown.
		/// </summary>
		public frmSynchronization()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The layout direction follows the current thread culture's text direction, so the
			// form mirrors for right-to-left cultures without a per-form setting.
			if (Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft)
			{
				RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			}
			// Lets pending window messages run before the resource and storage work below, which
			// all happens on the UI thread inside the constructor.
			System.Windows.Forms.Application.DoEvents();

			//
			// Apply Resource
			//
			UpdateLayoutResource();

			//
            // Update Data View
			//
            UpdateDataViewStructure();
            // Besides filling the grid, this sets the initial enabled state of Edit, Delete and
            // the field group, so the buttons are right before the first display.
            UpdateDataView();

			//
			// Set Fields to Default
			//
			SetFieldsToDefault();
		}

        private void frmSynchronization_Load(object sender, System.EventArgs e)
        {

        }

        private void frmSynchronization_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {

		}

		private void frmSynchronization_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{

		}

        /// <summary>
        /// Replaces designer texts with strings from the RaldeRio.Properties.RaldeRio resources,
        /// keyed by each control's Name, with IgnoreCase off so keys must match case exactly.
        /// ResourceManager.GetObject returns null for a missing key, so the following ToString
        /// throws. Each group has its own try, so a missing key leaves only the rest of that group
        /// with designer text.
        /// </summary>
        private void UpdateLayoutResource()
        {
            ResourceManager rmLayoutManager = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            rmLayoutManager.IgnoreCase = false;

            //
            // Form
            //
            try
            {
                // The form title also serves as the caption of every message box this form shows,
                // so a missing key changes those captions as well.
                this.Text = rmLayoutManager.GetObject(this.Name).ToString();
            }
            catch
            {
            }

            //
            // Buttons
            //
            try
            {
                btnAdd.Text = rmLayoutManager.GetObject(btnAdd.Name).ToString();
                btnEdit.Text = rmLayoutManager.GetObject(btnEdit.Name).ToString();
                btnDelete.Text = rmLayoutManager.GetObject(btnDelete.Name).ToString();
                btnClose.Text = rmLayoutManager.GetObject(btnClose.Name).ToString();
                // btnTargets has no resource key and keeps a fixed ellipsis, so it cannot be the
                // lookup that ends this group early.
                btnTargets.Text = "...";
                btnClear.Text = rmLayoutManager.GetObject(btnClear.Name).ToString();
            }
            catch
            {
            }

            //
            // Labels and RadioButtons
            //
            try
            {
                // A missing key anywhere in this group leaves every later control in it
                // untranslated, down to lblDeviceType, including the radio buttons.
                chkActivate.Text = rmLayoutManager.GetObject(chkActivate.Name).ToString();
                lblSynchronizationName.Text = rmLayoutManager.GetObject(lblSynchronizationName.Name).ToString();
                
                lblMonth.Text = rmLayoutManager.GetObject(lblMonth.Name).ToString();
                lblDay.Text = rmLayoutManager.GetObject(lblDay.Name).ToString();
                lblTimeInterval.Text = rmLayoutManager.GetObject(lblTimeInterval.Name).ToString();
                lblEvery.Text = rmLayoutManager.GetObject(lblEvery.Name).ToString();
                optTimeSpecified.Text = rmLayoutManager.GetObject(optTimeSpecified.Name).ToString();
                optPeriodicTime.Text = rmLayoutManager.GetObject(optPeriodicTime.Name).ToString();

                lblTargetType.Text = rmLayoutManager.GetObject(lblTargetType.Name).ToString();
                lblTargets.Text = rmLayoutManager.GetObject(lblTargets.Name).ToString();
                lblDeviceType.Text = rmLayoutManager.GetObject(lblDeviceType.Name).ToString();
            }
            catch
            {
            }
        }

		/// <summary>
		/// Creates the DataTable, binds it to the grid, hides the raw-value columns, sets localized
		/// headers, and fills the month, day, target type, device type and period unit combos. It
		/// must run once before UpdateDataView and SetFieldsToDefault. A second call would add
		/// every combo item again.
		/// </summary>
		private void UpdateDataViewStructure()
		{
            dtSynchronizationTimeTable = new DataTable("SynchronizationTimeTable");

            DataColumn dcActivate = new DataColumn("Activate", typeof(bool));
            DataColumn dcSynchronizationName = new DataColumn("SynchronizationName", typeof(string));
            DataColumn dcMonth = new DataColumn("Month", typeof(string));
            DataColumn dcMonthValue = new DataColumn("MonthValue", typeof(PADataCenterCommon.EMonthType));
            DataColumn dcDay = new DataColumn("Day", typeof(string));
            DataColumn dcDayValue = new DataColumn("DayValue", typeof(PADataCenterCommon.EDayType));
            DataColumn dcTimeInterval = new DataColumn("TimeInterval", typeof(string));

            // Timing holds the caption of the matching radio button. TimingValue holds the raw
            // choice: true for a timed entry, false for a periodic one. btnEdit_Click branches on
            // TimingValue.
            DataColumn dcTiming = new DataColumn("Timing", typeof(string));
            DataColumn dcTimingValue = new DataColumn("TimingValue", typeof(bool));
            DataColumn dcPeriodicTime = new DataColumn("PeriodicTime", typeof(string));
            // PeriodicTimeValue is the count, 1 to 59 from the spin box. PeriodicTimeUnit is the
            // unit index, 0 for minutes and 1 for hours, matching the items added to
            // cmbPeriodicTimeUnit.
            DataColumn dcPeriodicTimeValue = new DataColumn("PeriodicTimeValue", typeof(byte));
            DataColumn dcPeriodicTimeUnit = new DataColumn("PeriodicTimeUnit", typeof(byte));

            DataColumn dcTargetType = new DataColumn("TargetType", typeof(string));
            DataColumn dcTargetTypeValue = new DataColumn("TargetTypeValue", typeof(PADataCenterCommon.ETargetType));
            DataColumn dcTargets = new DataColumn("Targets", typeof(string));

            // DeviceTypeValue only means something for DeviceType targets. The saves store
            // DeviceType.Unspecified for every other target type.
            DataColumn dcDeviceTypeValue = new DataColumn("DeviceTypeValue", typeof(SoltaBex.DeviceType));

            // The order of these Columns.Add calls, not the order of the declarations above, sets
            // the grid's column order, so Timing shows right after the name and before Month.
            dtSynchronizationTimeTable.Columns.Add(dcActivate);
            dtSynchronizationTimeTable.Columns.Add(dcSynchronizationName);
            dtSynchronizationTimeTable.Columns.Add(dcTiming);
            dtSynchronizationTimeTable.Columns.Add(dcTimingValue);
            dtSynchronizationTimeTable.Columns.Add(dcMonth);
            dtSynchronizationTimeTable.Columns.Add(dcMonthValue);
            dtSynchronizationTimeTable.Columns.Add(dcDay);
            dtSynchronizationTimeTable.Columns.Add(dcDayValue);
            dtSynchronizationTimeTable.Columns.Add(dcTimeInterval);
            dtSynchronizationTimeTable.Columns.Add(dcPeriodicTime);
            dtSynchronizationTimeTable.Columns.Add(dcPeriodicTimeValue);
            dtSynchronizationTimeTable.Columns.Add(dcPeriodicTimeUnit);
            dtSynchronizationTimeTable.Columns.Add(dcTargetType);
            dtSynchronizationTimeTable.Columns.Add(dcTargetTypeValue);
            dtSynchronizationTimeTable.Columns.Add(dcTargets);
            dtSynchronizationTimeTable.Columns.Add(dcDeviceTypeValue);

            // Binding generates the grid columns from the table, so the Columns[...] lookups below
            // work only after this assignment. Renaming a DataColumn means renaming it in every
            // lookup, including the cell reads in btnEdit_Click and btnDelete_Click.
            grdSynchronizationTimeTable.DataSource = dtSynchronizationTimeTable;

            // These columns stay bound but hidden. btnEdit_Click reads the raw settings back from
            // them through the selected row's cells.
            grdSynchronizationTimeTable.Columns["MonthValue"].Visible = false;
            grdSynchronizationTimeTable.Columns["DayValue"].Visible = false;
            grdSynchronizationTimeTable.Columns["TimingValue"].Visible = false;
            grdSynchronizationTimeTable.Columns["PeriodicTimeValue"].Visible = false;
            grdSynchronizationTimeTable.Columns["PeriodicTimeUnit"].Visible = false;
            grdSynchronizationTimeTable.Columns["TargetTypeValue"].Visible = false;
            grdSynchronizationTimeTable.Columns["DeviceTypeValue"].Visible = false;

            ResourceManager rmLayoutManager = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            rmLayoutManager.IgnoreCase = false;

            try
            {
                // Headers reuse the resource keys of the matching field labels, the control names,
                // so a label and its grid column show the same text. With AllCells set after
                // Width, each column is sized to fit its header and content.
                grdSynchronizationTimeTable.Columns["Activate"].HeaderText = rmLayoutManager.GetObject(chkActivate.Name).ToString().Trim();
                grdSynchronizationTimeTable.Columns["Activate"].Width = 50;
                grdSynchronizationTimeTable.Columns["Activate"].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
                grdSynchronizationTimeTable.Columns["SynchronizationName"].HeaderText = rmLayoutManager.GetObject(lblSynchronizationName.Name).ToString().Trim();
                grdSynchronizationTimeTable.Columns["SynchronizationName"].Width = 160;
                grdSynchronizationTimeTable.Columns["SynchronizationName"].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;

                // grpTiming's own caption is never set from this key; only this header uses it.
                grdSynchronizationTimeTable.Columns["Timing"].HeaderText = rmLayoutManager.GetObject(grpTiming.Name).ToString().Trim();
                grdSynchronizationTimeTable.Columns["Timing"].Width = 160;
                grdSynchronizationTimeTable.Columns["Timing"].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;

                grdSynchronizationTimeTable.Columns["Month"].HeaderText = rmLayoutManager.GetObject(lblMonth.Name).ToString().Trim();
                grdSynchronizationTimeTable.Columns["Month"].Width = 160;
                grdSynchronizationTimeTable.Columns["Month"].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;

                grdSynchronizationTimeTable.Columns["Day"].HeaderText = rmLayoutManager.GetObject(lblDay.Name).ToString().Trim();
                grdSynchronizationTimeTable.Columns["Day"].Width = 80;
                grdSynchronizationTimeTable.Columns["Day"].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
                
                grdSynchronizationTimeTable.Columns["TimeInterval"].HeaderText = rmLayoutManager.GetObject(lblTimeInterval.Name).ToString().Trim();
                grdSynchronizationTimeTable.Columns["TimeInterval"].Width = 80;
                grdSynchronizationTimeTable.Columns["TimeInterval"].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
                
                grdSynchronizationTimeTable.Columns["PeriodicTime"].HeaderText = rmLayoutManager.GetObject(optPeriodicTime.Name).ToString().Trim();
                grdSynchronizationTimeTable.Columns["PeriodicTime"].Width = 160;
                grdSynchronizationTimeTable.Columns["PeriodicTime"].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;

                grdSynchronizationTimeTable.Columns["TargetType"].HeaderText = rmLayoutManager.GetObject(lblTargetType.Name).ToString().Trim();
                grdSynchronizationTimeTable.Columns["TargetType"].Width = 100;
                grdSynchronizationTimeTable.Columns["TargetType"].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
                grdSynchronizationTimeTable.Columns["Targets"].HeaderText = rmLayoutManager.GetObject(lblTargets.Name).ToString().Trim();
                grdSynchronizationTimeTable.Columns["Targets"].Width = 80;
                grdSynchronizationTimeTable.Columns["Targets"].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            }
            catch
            {
            }

            //
            // Load Items in Comboboxes
            //
            try
            {
                // Item order is part of the stored format. cmbMonth.SelectedIndex is saved as
                // byMonth, and UpdateDataView compares that byte with EMonthType. Index 0 is all
                // months and indexes 1 to 12 follow the calendar. Inserting or reordering items
                // would change what saved entries mean.
                cmbMonth.Items.Add(rmLayoutManager.GetObject(cmbMonth.Name + "_AllMonths").ToString().Trim());
                cmbMonth.Items.Add(rmLayoutManager.GetObject(cmbMonth.Name + "_January").ToString().Trim());
                cmbMonth.Items.Add(rmLayoutManager.GetObject(cmbMonth.Name + "_February").ToString().Trim());
                cmbMonth.Items.Add(rmLayoutManager.GetObject(cmbMonth.Name + "_March").ToString().Trim());
                cmbMonth.Items.Add(rmLayoutManager.GetObject(cmbMonth.Name + "_April").ToString().Trim());
                cmbMonth.Items.Add(rmLayoutManager.GetObject(cmbMonth.Name + "_May").ToString().Trim());
                cmbMonth.Items.Add(rmLayoutManager.GetObject(cmbMonth.Name + "_June").ToString().Trim());
                cmbMonth.Items.Add(rmLayoutManager.GetObject(cmbMonth.Name + "_July").ToString().Trim());
                cmbMonth.Items.Add(rmLayoutManager.GetObject(cmbMonth.Name + "_August").ToString().Trim());
                cmbMonth.Items.Add(rmLayoutManager.GetObject(cmbMonth.Name + "_September").ToString().Trim());
                cmbMonth.Items.Add(rmLayoutManager.GetObject(cmbMonth.Name + "_October").ToString().Trim());
                cmbMonth.Items.Add(rmLayoutManager.GetObject(cmbMonth.Name + "_November").ToString().Trim());
                cmbMonth.Items.Add(rmLayoutManager.GetObject(cmbMonth.Name + "_December").ToString().Trim());

                // The same rule holds for cmbDay. Index 0 is all days, then Monday through Sunday
                // at 1 to 7. The index is saved as byDay and compared with EDayType.
                cmbDay.Items.Add(rmLayoutManager.GetObject(cmbDay.Name + "_AllDays").ToString().Trim());
                cmbDay.Items.Add(rmLayoutManager.GetObject(cmbDay.Name + "_Monday").ToString().Trim());
                cmbDay.Items.Add(rmLayoutManager.GetObject(cmbDay.Name + "_Tuesday").ToString().Trim());
                cmbDay.Items.Add(rmLayoutManager.GetObject(cmbDay.Name + "_Wednesday").ToString().Trim());
                cmbDay.Items.Add(rmLayoutManager.GetObject(cmbDay.Name + "_Thursday").ToString().Trim());
                cmbDay.Items.Add(rmLayoutManager.GetObject(cmbDay.Name + "_Friday").ToString().Trim());
                cmbDay.Items.Add(rmLayoutManager.GetObject(cmbDay.Name + "_Saturday").ToString().Trim());
                cmbDay.Items.Add(rmLayoutManager.GetObject(cmbDay.Name + "_Sunday").ToString().Trim());

                // cmbTargetType's index is cast to ETargetType when saving and in the save-time
                // switches, and cmbTargetType_SelectedIndexChanged tests raw indexes 0 to 3. These
                // four items must therefore keep this order.
                cmbTargetType.Items.Add(rmLayoutManager.GetObject(cmbTargetType.Name + "_All").ToString().Trim());
                cmbTargetType.Items.Add(rmLayoutManager.GetObject(cmbTargetType.Name + "_DeviceType").ToString().Trim());
                cmbTargetType.Items.Add(rmLayoutManager.GetObject(cmbTargetType.Name + "_StaticID").ToString().Trim());
                cmbTargetType.Items.Add(rmLayoutManager.GetObject(cmbTargetType.Name + "_DeviceName").ToString().Trim());

                // The device type is not saved as an index. The switches in btnAdd_Click and
                // btnEdit_Click map indexes 0 to 8 to a DeviceType in exactly this item order, and
                // btnEdit_Click maps back. A new device type needs an item here, a case in both
                // maps and a case in UpdateDataView.
                cmbDeviceType.Items.Add(rmLayoutManager.GetObject(cmbDeviceType.Name + "_InOutControl").ToString().Trim());
                cmbDeviceType.Items.Add(rmLayoutManager.GetObject(cmbDeviceType.Name + "_Jeton").ToString().Trim());
                cmbDeviceType.Items.Add(rmLayoutManager.GetObject(cmbDeviceType.Name + "_Parking").ToString().Trim());
                cmbDeviceType.Items.Add(rmLayoutManager.GetObject(cmbDeviceType.Name + "_DisplayBoard1to3Color").ToString().Trim());
                cmbDeviceType.Items.Add(rmLayoutManager.GetObject(cmbDeviceType.Name + "_FullColorDisplayBoard").ToString().Trim());
                cmbDeviceType.Items.Add(rmLayoutManager.GetObject(cmbDeviceType.Name + "_ExchangeRateDisplayBoard").ToString().Trim());
                cmbDeviceType.Items.Add(rmLayoutManager.GetObject(cmbDeviceType.Name + "_QueueSystem").ToString().Trim());
                cmbDeviceType.Items.Add(rmLayoutManager.GetObject(cmbDeviceType.Name + "_ElectronicPurse").ToString().Trim());
                cmbDeviceType.Items.Add(rmLayoutManager.GetObject(cmbDeviceType.Name + "_FuelAndGasoline").ToString().Trim());
            }
            catch
            {
            }

            //
            // Periodic Time Unit
            //
            try
            {
                // Index 0 is minutes and index 1 is hours. SetFieldsToDefault selects index 1, so
                // a new periodic entry starts as every 10 hours.
                cmbPeriodicTimeUnit.Items.Add(rmLayoutManager.GetObject(cmbPeriodicTimeUnit.Name + "_Minute").ToString().Trim());
                cmbPeriodicTimeUnit.Items.Add(rmLayoutManager.GetObject(cmbPeriodicTimeUnit.Name + "_Houre").ToString().Trim());
            }
            catch
            {
            }

            //
            // Update backup parameter(s)
            //
            bSynchronizationTimeTableChanged = false;
		}

		/// <summary>
		/// Rebuilds the grid from the stored entries: it reads through CSynchronizationProperty,
		/// clears the table, adds one row per entry and resets the buttons. Every branch ends with
		/// grpFields disabled. Callers that enter an editing mode enable it afterwards. The add,
		/// edit and delete paths call this after each write, so the grid shows what storage returns
		/// rather than what was typed.
		/// </summary>
		private void UpdateDataView()
		{
            //
            // Reset View
            //
            CARRAYLIST arrSynchronizationTimeTableProperties = new CARRAYLIST();

            //
            // Properties File
            //
            CSynchronizationProperty synchronizationproperty = new CSynchronizationProperty();
            object objSynchronizationTimeTablePropertiesFileExceptionMessage = null;
            // The table is cleared and refilled only when the existence check succeeds. Otherwise
            // the old rows stay, any returned message is shown, and only the button states change.
            if (synchronizationproperty.CheckSynchronizationTimeTablePropertiesFileExist(Application.StartupPath, ref objSynchronizationTimeTablePropertiesFileExceptionMessage))
            {
                ResourceManager rmLayoutManager = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
                rmLayoutManager.IgnoreCase = false;

                // A failed read is reported, but the table is still rebuilt from whatever entries
                // the list received, which may be none.
                if (!synchronizationproperty.ReadSynchronizationTimeTablePropertiesFile(Application.StartupPath, arrSynchronizationTimeTableProperties, ref objSynchronizationTimeTablePropertiesFileExceptionMessage))
                {
                    if (objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                //
                // Filling the SynchronizationTimeTable DataTable
                //
                dtSynchronizationTimeTable.Rows.Clear();
                // Rows follow the order of the list returned by the read. The grid's own order is
                // not kept between refreshes.
                for (int i = 0; i < arrSynchronizationTimeTableProperties.Count; i++)
                {
                    CSynchronizationTimeTableProperties synchronizationtimetableproperties = (CSynchronizationTimeTableProperties)arrSynchronizationTimeTableProperties[i];

                    DataRow drSynchronizationTimeTable = dtSynchronizationTimeTable.NewRow();

                    drSynchronizationTimeTable["Activate"] = synchronizationtimetableproperties.bActivate;
                    drSynchronizationTimeTable["SynchronizationName"] = synchronizationtimetableproperties.sSynchronizationName.Trim();
                    drSynchronizationTimeTable["TimingValue"] = synchronizationtimetableproperties.bSpecifiedTime;
                    if (synchronizationtimetableproperties.bSpecifiedTime)
                    {
                        drSynchronizationTimeTable["Timing"] = rmLayoutManager.GetObject(optTimeSpecified.Name).ToString();
                    }
                    else
                    {
                        drSynchronizationTimeTable["Timing"] = rmLayoutManager.GetObject(optPeriodicTime.Name).ToString();
                    }

                    // Timed and periodic entries fill complementary columns. Timed rows set Month,
                    // Day and TimeInterval and leave PeriodicTime empty; periodic rows do the
                    // reverse. The other mode's *Value columns stay DBNull, which is why
                    // btnEdit_Click reads only the value columns of the row's own mode.
                    if (synchronizationtimetableproperties.bSpecifiedTime)
                    {
                        drSynchronizationTimeTable["MonthValue"] = synchronizationtimetableproperties.byMonth;
                        // A byMonth with no matching case leaves Month as DBNull, and the grid
                        // then shows an empty cell for it.
                        switch (synchronizationtimetableproperties.byMonth)
                        {
                            case (byte)EMonthType.AllMonths:
                                drSynchronizationTimeTable["Month"] = rmLayoutManager.GetObject(cmbMonth.Name + "_AllMonths").ToString().Trim();
                                break;
                            case (byte)EMonthType.January:
                                drSynchronizationTimeTable["Month"] = rmLayoutManager.GetObject(cmbMonth.Name + "_January").ToString().Trim();
                                break;
                            case (byte)EMonthType.February:
                                drSynchronizationTimeTable["Month"] = rmLayoutManager.GetObject(cmbMonth.Name + "_February").ToString().Trim();
                                break;
                            case (byte)EMonthType.March:
                                drSynchronizationTimeTable["Month"] = rmLayoutManager.GetObject(cmbMonth.Name + "_March").ToString().Trim();
                                break;
                            case (byte)EMonthType.April:
                                drSynchronizationTimeTable["Month"] = rmLayoutManager.GetObject(cmbMonth.Name + "_April").ToString().Trim();
                                break;
                            case (byte)EMonthType.May:
                                drSynchronizationTimeTable["Month"] = rmLayoutManager.GetObject(cmbMonth.Name + "_May").ToString().Trim();
                                break;
                            case (byte)EMonthType.June:
                                drSynchronizationTimeTable["Month"] = rmLayoutManager.GetObject(cmbMonth.Name + "_June").ToString().Trim();
                                break;
                            case (byte)EMonthType.July:
                                drSynchronizationTimeTable["Month"] = rmLayoutManager.GetObject(cmbMonth.Name + "_July").ToString().Trim();
                                break;
                            case (byte)EMonthType.August:
                                drSynchronizationTimeTable["Month"] = rmLayoutManager.GetObject(cmbMonth.Name + "_August").ToString().Trim();
                                break;
                            case (byte)EMonthType.September:
                                drSynchronizationTimeTable["Month"] = rmLayoutManager.GetObject(cmbMonth.Name + "_September").ToString().Trim();
                                break;
                            case (byte)EMonthType.October:
                                drSynchronizationTimeTable["Month"] = rmLayoutManager.GetObject(cmbMonth.Name + "_October").ToString().Trim();
                                break;
                            case (byte)EMonthType.November:
                                drSynchronizationTimeTable["Month"] = rmLayoutManager.GetObject(cmbMonth.Name + "_November").ToString().Trim();
                                break;
                            case (byte)EMonthType.December:
                                drSynchronizationTimeTable["Month"] = rmLayoutManager.GetObject(cmbMonth.Name + "_December").ToString().Trim();
                                break;
                        }

                        // DayValue keeps the raw byte so Edit can reselect the same cmbDay index,
                        // which is the saved value itself.
                        drSynchronizationTimeTable["DayValue"] = synchronizationtimetableproperties.byDay;
                        switch (synchronizationtimetableproperties.byDay)
                        {
                            case (byte)EDayType.AllDays:
                                drSynchronizationTimeTable["Day"] = rmLayoutManager.GetObject(cmbDay.Name + "_AllDays").ToString().Trim();
                                break;
                            case (byte)EDayType.Monday:
                                drSynchronizationTimeTable["Day"] = rmLayoutManager.GetObject(cmbDay.Name + "_Monday").ToString().Trim();
                                break;
                            case (byte)EDayType.Tuesday:
                                drSynchronizationTimeTable["Day"] = rmLayoutManager.GetObject(cmbDay.Name + "_Tuesday").ToString().Trim();
                                break;
                            case (byte)EDayType.Wednesday:
                                drSynchronizationTimeTable["Day"] = rmLayoutManager.GetObject(cmbDay.Name + "_Wednesday").ToString().Trim();
                                break;
                            case (byte)EDayType.Thursday:
                                drSynchronizationTimeTable["Day"] = rmLayoutManager.GetObject(cmbDay.Name + "_Thursday").ToString().Trim();
                                break;
                            case (byte)EDayType.Friday:
                                drSynchronizationTimeTable["Day"] = rmLayoutManager.GetObject(cmbDay.Name + "_Friday").ToString().Trim();
                                break;
                            case (byte)EDayType.Saturday:
                                drSynchronizationTimeTable["Day"] = rmLayoutManager.GetObject(cmbDay.Name + "_Saturday").ToString().Trim();
                                break;
                            case (byte)EDayType.Sunday:
                                drSynchronizationTimeTable["Day"] = rmLayoutManager.GetObject(cmbDay.Name + "_Sunday").ToString().Trim();
                                break;
                        }

                        // Entries saved by this form hold the normalized "HH:MM, HH:MM" list built
                        // during validation.
                        drSynchronizationTimeTable["TimeInterval"] = synchronizationtimetableproperties.sTimeInterval.Trim();

                        drSynchronizationTimeTable["PeriodicTime"] = "";
                    }
                    else
                    {
                        drSynchronizationTimeTable["Month"] = "";
                        drSynchronizationTimeTable["Day"] = "";
                        drSynchronizationTimeTable["TimeInterval"] = "";
                        
                        drSynchronizationTimeTable["PeriodicTimeValue"] = synchronizationtimetableproperties.byPeriodicTimeValue;
                        drSynchronizationTimeTable["PeriodicTimeUnit"] = synchronizationtimetableproperties.byPeriodicTimeUnit;
                        // Worked example: value 15 with unit 0 gives the "Every" label text, a
                        // space, "15", a space and the minute label. A unit byte other than 0 or 1
                        // matches neither case and leaves the trailing space with no unit.
                        string sPeriodicTimeStatus = rmLayoutManager.GetObject(lblEvery.Name).ToString();
                        sPeriodicTimeStatus += " ";
                        sPeriodicTimeStatus += synchronizationtimetableproperties.byPeriodicTimeValue.ToString();
                        sPeriodicTimeStatus += " ";
                        switch (synchronizationtimetableproperties.byPeriodicTimeUnit)
                        {
                            case 0:
                                sPeriodicTimeStatus += rmLayoutManager.GetObject(cmbPeriodicTimeUnit.Name + "_Minute").ToString().Trim();
                                break;
                            case 1:
                                sPeriodicTimeStatus += rmLayoutManager.GetObject(cmbPeriodicTimeUnit.Name + "_Houre").ToString().Trim();
                                break;
                        }
                        drSynchronizationTimeTable["PeriodicTime"] = sPeriodicTimeStatus;
                    }

                    // Targets first gets the stored text. For DeviceType entries it is then
                    // overwritten with the device type's label, because such entries store an
                    // empty sTargets. The raw type stays in DeviceTypeValue for editing.
                    drSynchronizationTimeTable["TargetTypeValue"] = synchronizationtimetableproperties.byTargetType;
                    drSynchronizationTimeTable["Targets"] = synchronizationtimetableproperties.sTargets.Trim();
                    drSynchronizationTimeTable["DeviceTypeValue"] = synchronizationtimetableproperties.enDeviceType;

                    // A byTargetType outside the four cases leaves TargetType as DBNull and
                    // Targets as the stored text.
                    switch (synchronizationtimetableproperties.byTargetType)
                    {
                        case (byte)ETargetType.All:
                            drSynchronizationTimeTable["TargetType"] = rmLayoutManager.GetObject(cmbTargetType.Name + "_All").ToString().Trim();
                            break;
                        case (byte)ETargetType.DeviceType:
                            drSynchronizationTimeTable["TargetType"] = rmLayoutManager.GetObject(cmbTargetType.Name + "_DeviceType").ToString().Trim();
                            switch (synchronizationtimetableproperties.enDeviceType)
                            {
                                case SoltaBex.DeviceType.InOutControl:
                                    drSynchronizationTimeTable["Targets"] = rmLayoutManager.GetObject(cmbDeviceType.Name + "_InOutControl").ToString().Trim();
                                    break;
                                case SoltaBex.DeviceType.DisplayBoard1to3Color:
                                    drSynchronizationTimeTable["Targets"] = rmLayoutManager.GetObject(cmbDeviceType.Name + "_DisplayBoard1to3Color").ToString().Trim();
                                    break;
                                case SoltaBex.DeviceType.ExchangeRateDisplayBoard:
                                    drSynchronizationTimeTable["Targets"] = rmLayoutManager.GetObject(cmbDeviceType.Name + "_ExchangeRateDisplayBoard").ToString().Trim();
                                    break;
                                case SoltaBex.DeviceType.FullColorDisplayBoard:
                                    drSynchronizationTimeTable["Targets"] = rmLayoutManager.GetObject(cmbDeviceType.Name + "_FullColorDisplayBoard").ToString().Trim();
                                    break;
                                case SoltaBex.DeviceType.Jeton:
                                    drSynchronizationTimeTable["Targets"] = rmLayoutManager.GetObject(cmbDeviceType.Name + "_Jeton").ToString().Trim();
                                    break;
                                case SoltaBex.DeviceType.Parking:
                                    drSynchronizationTimeTable["Targets"] = rmLayoutManager.GetObject(cmbDeviceType.Name + "_Parking").ToString().Trim();
                                    break;
                                case SoltaBex.DeviceType.QueueSystem:
                                    drSynchronizationTimeTable["Targets"] = rmLayoutManager.GetObject(cmbDeviceType.Name + "_QueueSystem").ToString().Trim();
                                    break;
                                // DeviceType.Unspecified shows an empty Targets cell.
                                case SoltaBex.DeviceType.Unspecified:
                                    drSynchronizationTimeTable["Targets"] = "";
                                    break;
                                case SoltaBex.DeviceType.ElectronicPurse:
                                    drSynchronizationTimeTable["Targets"] = rmLayoutManager.GetObject(cmbDeviceType.Name + "_ElectronicPurse").ToString().Trim();
                                    break;
                                case SoltaBex.DeviceType.FuelAndGasoline:
                                    drSynchronizationTimeTable["Targets"] = rmLayoutManager.GetObject(cmbDeviceType.Name + "_FuelAndGasoline").ToString().Trim();
                                    break;
                            }
                            break;
                        case (byte)ETargetType.StaticID:
                            drSynchronizationTimeTable["TargetType"] = rmLayoutManager.GetObject(cmbTargetType.Name + "_StaticID").ToString().Trim();
                            break;
                        case (byte)ETargetType.DeviceName:
                            drSynchronizationTimeTable["TargetType"] = rmLayoutManager.GetObject(cmbTargetType.Name + "_DeviceName").ToString().Trim();
                            break;
                    }

                    dtSynchronizationTimeTable.Rows.Add(drSynchronizationTimeTable);
                    // Processes pending messages after each row so the window keeps painting while
                    // a long list loads.
                    System.Windows.Forms.Application.DoEvents();
                }

                // After a refresh the editor is always locked. Edit and Delete are offered only
                // when at least one row exists, while Add stays available even for an empty list.
                if (dtSynchronizationTimeTable.Rows.Count > 0)
                {
                    btnAdd.Enabled = true;
                    btnEdit.Enabled = true;
                    btnDelete.Enabled = true;
                    grpFields.Enabled = false;
                }
                else
                {
                    btnAdd.Enabled = true;
                    btnEdit.Enabled = false;
                    btnDelete.Enabled = false;
                    grpFields.Enabled = false;
                }
            }
            else
            {
                // With no readable file, Add still stays enabled, and the add save then writes a
                // list holding just the new entry.
                if (objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString().Trim().Length != 0)
                {
                    MessageBox.Show(objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                btnAdd.Enabled = true;
                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
                grpFields.Enabled = false;
            }
		}

        /// <summary>
        /// Acts as Cancel while adding or editing. It clears the mode flag, restores both captions,
        /// and calls UpdateDataView and SetFieldsToDefault to discard whatever was typed, since
        /// nothing is written before Save. Outside a mode it closes the form.
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            ResourceManager rmLayoutManager = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            rmLayoutManager.IgnoreCase = false;

            if (bAddingNewRecord)
            {
                bAddingNewRecord = false;
                btnAdd.Text = rmLayoutManager.GetObject(btnAdd.Name).ToString();
                btnClose.Text = rmLayoutManager.GetObject(btnClose.Name).ToString();
                UpdateDataView();
                SetFieldsToDefault();
            }
            else if (bEditingExistRecord)
            {
                bEditingExistRecord = false;
                btnEdit.Text = rmLayoutManager.GetObject(btnEdit.Name).ToString();
                btnClose.Text = rmLayoutManager.GetObject(btnClose.Name).ToString();
                UpdateDataView();
                SetFieldsToDefault();
            }
            else
            {
                // OK means at least one write was attempted while the form was open; Cancel means
                // none was.
                if (bSynchronizationTimeTableChanged)
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                }

                //
                // Close Form
                //
                Close();
            }
        }

        /// <summary>
        /// Two-step handler. The first click enters add mode: Add becomes Save, Close becomes
        /// Cancel, Edit and Delete are disabled, and the fields are reset and unlocked. The second
        /// click validates the name, the times and the targets, each step running only while the
        /// earlier ones passed. It then rereads the entries, rejects a duplicate name, adds the new
        /// entry and writes the whole list back.
        /// </summary>
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            ResourceManager rmLayoutManager = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            rmLayoutManager.IgnoreCase = false;

            // Despite its name, bError is true while the input is still acceptable. Each failed
            // check sets it to false, shows its message and focuses the field, and the later
            // checks are skipped.
            bool bError = false;

            if (!bAddingNewRecord)
            {
                bAddingNewRecord = true;
                btnAdd.Text = rmLayoutManager.GetObject(btnAdd.Name + "_save").ToString();
                btnClose.Text = rmLayoutManager.GetObject(btnClose.Name + "_cancel").ToString();
                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
                grpFields.Enabled = true;
                SetFieldsToDefault();
            }
            else
            {
                bError = true;

                //
                // Check for SynchronizationName
                //
                if (txtSynchronizationName.Text.Trim().Length == 0)
                {
                    MessageBox.Show(rmLayoutManager.GetObject("message_invalid_synchronization_name").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bError = false;
                    txtSynchronizationName.Focus();
                }

                // Worked example: "8, 14:5, 23:59" splits into "8", " 14:5" and " 23:59".
                // byte.Parse accepts the surrounding spaces, a bare hour gets ":00", and each part
                // is zero-padded, so the field becomes "08:00, 14:05, 23:59". An empty field, a
                // trailing comma, or a part such as "24", "12:60", "1:2:3", "-1" or "300" rejects
                // the whole list.
                if (bError && optTimeSpecified.Checked)
                {
                    string[] arrTimeInterval = txtTimeInterval.Text.Trim().Split(',');
                    string sValidTimeInterval = "";
                    bool bSeparator = false;
                    if (arrTimeInterval.Length >= 1)
                    {
                        foreach (string sTimeInterval in arrTimeInterval)
                        {
                            string[] arrTimeSection = sTimeInterval.Split(':');
                            if (arrTimeSection.Length == 1)
                            {
                                //
                                // Hour
                                //
                                try
                                {
                                    byte byHour = byte.Parse(arrTimeSection[0]);
                                    if ((byHour >= 0) && (byHour <= 23))
                                    {
                                        if (bSeparator)
                                        {
                                            sValidTimeInterval += ", ";
                                        }
                                        sValidTimeInterval += byHour.ToString().Trim().PadLeft(2, '0');
                                        sValidTimeInterval += ":00";
                                        if (!bSeparator)
                                        {
                                            bSeparator = true;
                                        }
                                    }
                                    else
                                    {
                                        bError = false;
                                        break;
                                    }
                                }
                                catch
                                {
                                    bError = false;
                                    break;
                                }
                            }
                            else if (arrTimeSection.Length == 2)
                            {
                                //
                                // Hour:Minute
                                //
                                try
                                {
                                    byte byHour = byte.Parse(arrTimeSection[0]);
                                    byte byMinute = byte.Parse(arrTimeSection[1]);
                                    if ((byHour >= 0) && (byHour <= 23) && (byMinute >= 0) && (byMinute <= 59))
                                    {
                                        if (bSeparator)
                                        {
                                            sValidTimeInterval += ", ";
                                        }
                                        sValidTimeInterval += byHour.ToString().Trim().PadLeft(2, '0');
                                        sValidTimeInterval += ":";
                                        sValidTimeInterval += byMinute.ToString().Trim().PadLeft(2, '0');
                                        if (!bSeparator)
                                        {
                                            bSeparator = true;
                                        }
                                    }
                                    else
                                    {
                                        bError = false;
                                        break;
                                    }
                                }
                                catch
                                {
                                    bError = false;
                                    break;
                                }
                            }
                            else
                            {
                                bError = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        bError = false;
                    }

                    if (bError)
                    {
                        // The normalized text replaces what the user typed, and it is this text
                        // that the entry saves.
                        txtTimeInterval.Text = sValidTimeInterval;
                    }
                    else
                    {
                        MessageBox.Show(rmLayoutManager.GetObject("message_invalid_time_interval").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        txtTimeInterval.Focus();
                    }
                }

                // Only StaticID and DeviceName targets are checked here. All needs no value, and
                // DeviceType takes its value from the cmbDeviceType selection.
                if (bError)
                {
                    switch (cmbTargetType.SelectedIndex)
                    {
                        case (int)ETargetType.StaticID:
                            // Worked example: "1024,  2000" becomes "1024, 2000". Each ID must
                            // parse as a ushort from 1024 to 65532. An empty part from a doubled
                            // or trailing comma, a value such as 80 or 70000, or a non-number
                            // rejects the list, and an empty field fails as a single empty part.
                            string[] arrStaticIDs = txtTargets.Text.Trim().Split(',');
                            string sValidStaticIDs = "";
                            bool bSeparator = false;
                            ushort usStaticID = 0;
                            if (arrStaticIDs.Length >= 1)
                            {
                                foreach (string sStaticID in arrStaticIDs)
                                {
                                    if (sStaticID.Trim().Length == 0)
                                    {
                                        bError = false;
                                        break;
                                    }

                                    try
                                    {
                                        usStaticID = ushort.Parse(sStaticID.Trim());
                                        if ((usStaticID < 1024) || (usStaticID > 65532))
                                        {
                                            bError = false;
                                            break;
                                        }

                                        if (bSeparator)
                                        {
                                            sValidStaticIDs += ", ";
                                        }
                                        sValidStaticIDs += usStaticID.ToString().Trim();
                                        if (!bSeparator)
                                        {
                                            bSeparator = true;
                                        }
                                    }
                                    catch
                                    {
                                        bError = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                bError = false;
                            }

                            if (bError)
                            {
                                txtTargets.Text = sValidStaticIDs;
                            }
                            else
                            {
                                MessageBox.Show(rmLayoutManager.GetObject("message_invalid_static_id").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                txtTargets.Focus();
                            }
                            break;
                        case (int)ETargetType.DeviceName:
                            // Device names are only trimmed and rejoined with ", ", so a name
                            // cannot itself contain a comma. The only rejection is an empty part,
                            // as in "A,,B", a trailing comma or an empty field.
                            string[] arrDeviceNames = txtTargets.Text.Trim().Split(',');
                            string sValidDeviceNames = "";
                            bSeparator = false;
                            if (arrDeviceNames.Length >= 1)
                            {
                                foreach (string sDeviceName in arrDeviceNames)
                                {
                                    if (sDeviceName.Trim().Length == 0)
                                    {
                                        bError = false;
                                        break;
                                    }

                                    if (bSeparator)
                                    {
                                        sValidDeviceNames += ", ";
                                    }
                                    sValidDeviceNames += sDeviceName.Trim();
                                    if (!bSeparator)
                                    {
                                        bSeparator = true;
                                    }
                                }
                            }
                            else
                            {
                                bError = false;
                            }

                            if (bError)
                            {
                                txtTargets.Text = sValidDeviceNames;
                            }
                            else
                            {
                                MessageBox.Show(rmLayoutManager.GetObject("message_invalid_device_name").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                txtTargets.Focus();
                            }
                            break;
                    }
                }

                // The entries are reread from storage rather than taken from the grid rows, so the
                // duplicate check and the write use the current stored list.
                if (bError)
                {
                    //
                    // Properties File
                    //
                    CARRAYLIST arrSynchronizationTimeTableProperties = new CARRAYLIST();
                    CSynchronizationProperty synchronizationproperty = new CSynchronizationProperty();
                    object objSynchronizationTimeTablePropertiesFileExceptionMessage = null;
                    // When the existence check fails, any message is shown but the save goes on
                    // with an empty list, so the written list holds only the new entry.
                    if (synchronizationproperty.CheckSynchronizationTimeTablePropertiesFileExist(Application.StartupPath, ref objSynchronizationTimeTablePropertiesFileExceptionMessage))
                    {
                        // A failed read is reported and stops the save, so the file is not
                        // rewritten without the entries it could not read.
                        if (!synchronizationproperty.ReadSynchronizationTimeTablePropertiesFile(Application.StartupPath, arrSynchronizationTimeTableProperties, ref objSynchronizationTimeTablePropertiesFileExceptionMessage))
                        {
                            bError = false;
                            if (objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString().Trim().Length != 0)
                            {
                                MessageBox.Show(objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }

                        for (int i = 0; i < arrSynchronizationTimeTableProperties.Count; i++)
                        {
                            CSynchronizationTimeTableProperties synchronizationtimetableproperties = (CSynchronizationTimeTableProperties)arrSynchronizationTimeTableProperties[i];
                            // Names compare case-insensitively: with "Nightly" stored, "nightly"
                            // is rejected. The stored name is compared untrimmed against the
                            // trimmed input.
                            if (synchronizationtimetableproperties.sSynchronizationName.ToLower().Equals(txtSynchronizationName.Text.Trim().ToLower()))
                            {
                                MessageBox.Show(rmLayoutManager.GetObject("message_synchronization_name_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                bError = false;
                                txtSynchronizationName.Focus();
                                break;
                            }
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }
                    else if (objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    // Only the chosen timing mode's fields are set on the new entry; the other
                    // mode's fields keep the object's defaults.
                    if (bError)
                    {
                        CSynchronizationTimeTableProperties synchronizationtimetableproperties = new CSynchronizationTimeTableProperties();
                        synchronizationtimetableproperties.bActivate = chkActivate.Checked;
                        synchronizationtimetableproperties.sSynchronizationName = txtSynchronizationName.Text.Trim();

                        synchronizationtimetableproperties.bSpecifiedTime = optTimeSpecified.Checked;
                        if (optTimeSpecified.Checked)
                        {
                            // The combo index is saved as the byte itself. For example, March at
                            // index 3 saves byMonth = 3, which UpdateDataView labels as March only
                            // if it equals (byte)EMonthType.March.
                            synchronizationtimetableproperties.byMonth = (byte)cmbMonth.SelectedIndex;
                            synchronizationtimetableproperties.byDay = (byte)cmbDay.SelectedIndex;
                            synchronizationtimetableproperties.sTimeInterval = txtTimeInterval.Text.Trim();
                        }
                        else
                        {
                            // The spin box allows only 1 to 59, so the decimal value always fits
                            // the byte.
                            synchronizationtimetableproperties.byPeriodicTimeValue = (byte)nudPeriodicTimeValue.Value;
                            synchronizationtimetableproperties.byPeriodicTimeUnit = (byte)cmbPeriodicTimeUnit.SelectedIndex;
                        }

                        synchronizationtimetableproperties.byTargetType = (byte)cmbTargetType.SelectedIndex;
                        // Only one field carries the target. DeviceType stores enDeviceType with
                        // empty sTargets. StaticID and DeviceName store the text with
                        // DeviceType.Unspecified. All stores neither.
                        switch (cmbTargetType.SelectedIndex)
                        {
                            case (int)ETargetType.All:
                                synchronizationtimetableproperties.sTargets = "";
                                synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.Unspecified;
                                break;
                            case (int)ETargetType.DeviceType:
                                synchronizationtimetableproperties.sTargets = "";
                                // The index maps to a DeviceType in cmbDeviceType's item order.
                                // SetFieldsToDefault always selects index 0, so the index is
                                // normally within 0 to 8.
                                switch (cmbDeviceType.SelectedIndex)
                                {
                                    case 0:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.InOutControl;
                                        break;
                                    case 1:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.Jeton;
                                        break;
                                    case 2:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.Parking;
                                        break;
                                    case 3:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.DisplayBoard1to3Color;
                                        break;
                                    case 4:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.FullColorDisplayBoard;
                                        break;
                                    case 5:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.ExchangeRateDisplayBoard;
                                        break;
                                    case 6:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.QueueSystem;
                                        break;
                                    case 7:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.ElectronicPurse;
                                        break;
                                    case 8:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.FuelAndGasoline;
                                        break;
                                }
                                break;
                            case (int)ETargetType.StaticID:
                            case (int)ETargetType.DeviceName:
                                synchronizationtimetableproperties.sTargets = txtTargets.Text.Trim();
                                synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.Unspecified;
                                break;
                        }

                        arrSynchronizationTimeTableProperties.Add(synchronizationtimetableproperties);

                        // A failed write is only reported. The changed flag, the mode reset and
                        // the refresh below still run, so the grid then shows what the reread
                        // finds.
                        if (!synchronizationproperty.WriteSynchronizationTimeTablePropertiesFile(Application.StartupPath, arrSynchronizationTimeTableProperties, ref objSynchronizationTimeTablePropertiesFileExceptionMessage))
                        {
                            if (objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString().Trim().Length != 0)
                            {
                                MessageBox.Show(objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }

                        bSynchronizationTimeTableChanged = true;

                        bAddingNewRecord = false;
                        btnAdd.Text = rmLayoutManager.GetObject(btnAdd.Name).ToString();
                        btnClose.Text = rmLayoutManager.GetObject(btnClose.Name).ToString();
                        UpdateDataView();
                        SetFieldsToDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Two-step handler like btnAdd_Click. The first click needs exactly one selected row; it
        /// copies that row's display and hidden value columns into the fields and remembers the
        /// original name. The second click repeats the add validation, rereads the entries and
        /// finds the stored record by the original name. It then replaces that record with one
        /// built from the fields and writes the list back.
        /// </summary>
        private void btnEdit_Click(object sender, System.EventArgs e)
        {
            ResourceManager rmLayoutManager = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            rmLayoutManager.IgnoreCase = false;

            bool bError = false;

            if (!bEditingExistRecord)
            {
                bError = true;

                //
                // Checking selected record
                //
                System.Windows.Forms.DataGridViewSelectedRowCollection selectedRows = grdSynchronizationTimeTable.SelectedRows;
                // Both zero and several selected rows stop here, before any mode change or field
                // load.
                if (selectedRows.Count != 1)
                {
                    MessageBox.Show(rmLayoutManager.GetObject("message_more_device_property_selected").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    bError = false;
                    return;
                }

                // Cells are cast straight to their stored types, which relies on UpdateDataView
                // having filled this row's value columns. Only the value columns of the mode
                // recorded in TimingValue are read, because the other mode's columns hold DBNull.
                chkActivate.Checked = (bool)selectedRows[0].Cells["Activate"].Value;
                txtSynchronizationName.Text = selectedRows[0].Cells["SynchronizationName"].Value.ToString().Trim();
                sEditingSynchronizationName = selectedRows[0].Cells["SynchronizationName"].Value.ToString().Trim();

                if ((bool)selectedRows[0].Cells["TimingValue"].Value)
                {
                    optTimeSpecified.Checked = true;
                    cmbMonth.SelectedIndex = (byte)selectedRows[0].Cells["MonthValue"].Value;
                    cmbDay.SelectedIndex = (byte)selectedRows[0].Cells["DayValue"].Value;
                    txtTimeInterval.Text = selectedRows[0].Cells["TimeInterval"].Value.ToString().Trim();
                }
                else
                {
                    optPeriodicTime.Checked = true;
                    nudPeriodicTimeValue.Value = (byte)selectedRows[0].Cells["PeriodicTimeValue"].Value;
                    cmbPeriodicTimeUnit.SelectedIndex = (byte)selectedRows[0].Cells["PeriodicTimeUnit"].Value;
                }

                // Setting the target type raises cmbTargetType_SelectedIndexChanged, which shows
                // the device type combo or the targets box to match. For DeviceType the combo
                // index comes from reversing the save-time mapping; for All nothing more is
                // loaded.
                cmbTargetType.SelectedIndex = (byte)selectedRows[0].Cells["TargetTypeValue"].Value;
                switch ((byte)selectedRows[0].Cells["TargetTypeValue"].Value)
                {
                    case (byte)ETargetType.DeviceType:
                        switch ((SoltaBex.DeviceType)selectedRows[0].Cells["DeviceTypeValue"].Value)
                        {
                            case SoltaBex.DeviceType.InOutControl:
                                cmbDeviceType.SelectedIndex = 0;
                                break;
                            case SoltaBex.DeviceType.Jeton:
                                cmbDeviceType.SelectedIndex = 1;
                                break;
                            case SoltaBex.DeviceType.Parking:
                                cmbDeviceType.SelectedIndex = 2;
                                break;
                            case SoltaBex.DeviceType.DisplayBoard1to3Color:
                                cmbDeviceType.SelectedIndex = 3;
                                break;
                            case SoltaBex.DeviceType.FullColorDisplayBoard:
                                cmbDeviceType.SelectedIndex = 4;
                                break;
                            case SoltaBex.DeviceType.ExchangeRateDisplayBoard:
                                cmbDeviceType.SelectedIndex = 5;
                                break;
                            case SoltaBex.DeviceType.QueueSystem:
                                cmbDeviceType.SelectedIndex = 6;
                                break;
                            case SoltaBex.DeviceType.ElectronicPurse:
                                cmbDeviceType.SelectedIndex = 7;
                                break;
                            case SoltaBex.DeviceType.FuelAndGasoline:
                                cmbDeviceType.SelectedIndex = 8;
                                break;
                        }
                        break;
                    case (byte)ETargetType.StaticID:
                    case (byte)ETargetType.DeviceName:
                        // Only these two types hold their stored text in the Targets cell; for
                        // DeviceType that cell holds the device label, so it is not copied.
                        txtTargets.Text = selectedRows[0].Cells["Targets"].Value.ToString().Trim();
                        break;
                }

                // Add and Delete are disabled, so the only ways out of this mode are Save through
                // this button or Cancel through btnClose.
                bEditingExistRecord = true;
                btnEdit.Text = rmLayoutManager.GetObject(btnEdit.Name + "_save").ToString();
                btnClose.Text = rmLayoutManager.GetObject(btnClose.Name + "_cancel").ToString();
                btnAdd.Enabled = false;
                btnDelete.Enabled = false;
                grpFields.Enabled = true;
            }
            else
            {
                // The save step validates exactly as in btnAdd_Click. The name must not be blank,
                // and timed entries get their time list normalized to "HH:MM, ...". Static IDs
                // must lie in 1024 to 65532, or device names must be non-empty, when those target
                // types are chosen.
                bError = true;

                //
                // Check for SynchronizationName
                //
                if (txtSynchronizationName.Text.Trim().Length == 0)
                {
                    MessageBox.Show(rmLayoutManager.GetObject("message_invalid_synchronization_name").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bError = false;
                    txtSynchronizationName.Focus();
                }

                if (bError && optTimeSpecified.Checked)
                {
                    string[] arrTimeInterval = txtTimeInterval.Text.Trim().Split(',');
                    string sValidTimeInterval = "";
                    bool bSeparator = false;
                    if (arrTimeInterval.Length >= 1)
                    {
                        foreach (string sTimeInterval in arrTimeInterval)
                        {
                            string[] arrTimeSection = sTimeInterval.Split(':');
                            if (arrTimeSection.Length == 1)
                            {
                                //
                                // Hour
                                //
                                try
                                {
                                    byte byHour = byte.Parse(arrTimeSection[0]);
                                    if ((byHour >= 0) && (byHour <= 23))
                                    {
                                        if (bSeparator)
                                        {
                                            sValidTimeInterval += ", ";
                                        }
                                        sValidTimeInterval += byHour.ToString().Trim().PadLeft(2, '0');
                                        sValidTimeInterval += ":00";
                                        if (!bSeparator)
                                        {
                                            bSeparator = true;
                                        }
                                    }
                                    else
                                    {
                                        bError = false;
                                        break;
                                    }
                                }
                                catch
                                {
                                    bError = false;
                                    break;
                                }
                            }
                            else if (arrTimeSection.Length == 2)
                            {
                                //
                                // Hour:Minute
                                //
                                try
                                {
                                    byte byHour = byte.Parse(arrTimeSection[0]);
                                    byte byMinute = byte.Parse(arrTimeSection[1]);
                                    if ((byHour >= 0) && (byHour <= 23) && (byMinute >= 0) && (byMinute <= 59))
                                    {
                                        if (bSeparator)
                                        {
                                            sValidTimeInterval += ", ";
                                        }
                                        sValidTimeInterval += byHour.ToString().Trim().PadLeft(2, '0');
                                        sValidTimeInterval += ":";
                                        sValidTimeInterval += byMinute.ToString().Trim().PadLeft(2, '0');
                                        if (!bSeparator)
                                        {
                                            bSeparator = true;
                                        }
                                    }
                                    else
                                    {
                                        bError = false;
                                        break;
                                    }
                                }
                                catch
                                {
                                    bError = false;
                                    break;
                                }
                            }
                            else
                            {
                                bError = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        bError = false;
                    }

                    if (bError)
                    {
                        txtTimeInterval.Text = sValidTimeInterval;
                    }
                    else
                    {
                        MessageBox.Show(rmLayoutManager.GetObject("message_invalid_time_interval").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        txtTimeInterval.Focus();
                    }
                }

                if (bError)
                {
                    switch (cmbTargetType.SelectedIndex)
                    {
                        case (int)ETargetType.StaticID:
                            string[] arrStaticIDs = txtTargets.Text.Trim().Split(',');
                            string sValidStaticIDs = "";
                            bool bSeparator = false;
                            ushort usStaticID = 0;
                            if (arrStaticIDs.Length >= 1)
                            {
                                foreach (string sStaticID in arrStaticIDs)
                                {
                                    if (sStaticID.Trim().Length == 0)
                                    {
                                        bError = false;
                                        break;
                                    }

                                    try
                                    {
                                        usStaticID = ushort.Parse(sStaticID.Trim());
                                        if ((usStaticID < 1024) || (usStaticID > 65532))
                                        {
                                            bError = false;
                                            break;
                                        }

                                        if (bSeparator)
                                        {
                                            sValidStaticIDs += ", ";
                                        }
                                        sValidStaticIDs += usStaticID.ToString().Trim();
                                        if (!bSeparator)
                                        {
                                            bSeparator = true;
                                        }
                                    }
                                    catch
                                    {
                                        bError = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                bError = false;
                            }

                            if (bError)
                            {
                                txtTargets.Text = sValidStaticIDs;
                            }
                            else
                            {
                                MessageBox.Show(rmLayoutManager.GetObject("message_invalid_static_id").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                txtTargets.Focus();
                            }
                            break;
                        case (int)ETargetType.DeviceName:
                            string[] arrDeviceNames = txtTargets.Text.Trim().Split(',');
                            string sValidDeviceNames = "";
                            bSeparator = false;
                            if (arrDeviceNames.Length >= 1)
                            {
                                foreach (string sDeviceName in arrDeviceNames)
                                {
                                    if (sDeviceName.Trim().Length == 0)
                                    {
                                        bError = false;
                                        break;
                                    }

                                    if (bSeparator)
                                    {
                                        sValidDeviceNames += ", ";
                                    }
                                    sValidDeviceNames += sDeviceName.Trim();
                                    if (!bSeparator)
                                    {
                                        bSeparator = true;
                                    }
                                }
                            }
                            else
                            {
                                bError = false;
                            }

                            if (bError)
                            {
                                txtTargets.Text = sValidDeviceNames;
                            }
                            else
                            {
                                MessageBox.Show(rmLayoutManager.GetObject("message_invalid_device_name").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                txtTargets.Focus();
                            }
                            break;
                    }
                }

                if (bError)
                {
                    //
                    // Properties File
                    //
                    CSynchronizationTimeTableProperties synchronizationtimetablepropertieseditrequest = null;
                    CARRAYLIST arrSynchronizationTimeTableProperties = new CARRAYLIST();
                    CSynchronizationProperty synchronizationproperty = new CSynchronizationProperty();
                    object objSynchronizationTimeTablePropertiesFileExceptionMessage = null;
                    // Unlike the add path, a failed read here is reported without stopping. The
                    // save then depends on finding the original record in whatever was read.
                    if (synchronizationproperty.CheckSynchronizationTimeTablePropertiesFileExist(Application.StartupPath, ref objSynchronizationTimeTablePropertiesFileExceptionMessage))
                    {
                        if (!synchronizationproperty.ReadSynchronizationTimeTablePropertiesFile(Application.StartupPath, arrSynchronizationTimeTableProperties, ref objSynchronizationTimeTablePropertiesFileExceptionMessage))
                        {
                            if (objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString().Trim().Length != 0)
                            {
                                MessageBox.Show(objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }

                        for (int i = 0; i < arrSynchronizationTimeTableProperties.Count; i++)
                        {
                            CSynchronizationTimeTableProperties synchronizationtimetableproperties = (CSynchronizationTimeTableProperties)arrSynchronizationTimeTableProperties[i];
                            // The first record whose name equals the original name, ignoring case,
                            // is the one replaced. The duplicate check skips records carrying the
                            // original name. Keeping the name, or changing only its case as in
                            // "Daily" to "daily", passes, while renaming to another stored name
                            // fails.
                            if (synchronizationtimetableproperties.sSynchronizationName.ToLower().Equals(sEditingSynchronizationName.ToLower()) && (synchronizationtimetablepropertieseditrequest == null))
                            {
                                synchronizationtimetablepropertieseditrequest = synchronizationtimetableproperties;
                            }
                            if (synchronizationtimetableproperties.sSynchronizationName.ToLower().Equals(txtSynchronizationName.Text.Trim().ToLower()) && !synchronizationtimetableproperties.sSynchronizationName.ToLower().Equals(sEditingSynchronizationName.ToLower()))
                            {
                                MessageBox.Show(rmLayoutManager.GetObject("message_synchronization_name_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                bError = false;
                                txtSynchronizationName.Focus();
                                break;
                            }
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }
                    else if (objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    // If no stored record carries the original name, nothing is written and the
                    // form stays in edit mode with Save still showing.
                    if (bError && (synchronizationtimetablepropertieseditrequest != null))
                    {
                        CSynchronizationTimeTableProperties synchronizationtimetableproperties = new CSynchronizationTimeTableProperties();
                        synchronizationtimetableproperties.bActivate = chkActivate.Checked;
                        synchronizationtimetableproperties.sSynchronizationName = txtSynchronizationName.Text.Trim();

                        synchronizationtimetableproperties.bSpecifiedTime = optTimeSpecified.Checked;
                        if (optTimeSpecified.Checked)
                        {
                            synchronizationtimetableproperties.byMonth = (byte)cmbMonth.SelectedIndex;
                            synchronizationtimetableproperties.byDay = (byte)cmbDay.SelectedIndex;
                            synchronizationtimetableproperties.sTimeInterval = txtTimeInterval.Text.Trim();
                        }
                        else
                        {
                            synchronizationtimetableproperties.byPeriodicTimeValue = (byte)nudPeriodicTimeValue.Value;
                            synchronizationtimetableproperties.byPeriodicTimeUnit = (byte)cmbPeriodicTimeUnit.SelectedIndex;
                        }

                        synchronizationtimetableproperties.byTargetType = (byte)cmbTargetType.SelectedIndex;
                        switch (cmbTargetType.SelectedIndex)
                        {
                            case (int)ETargetType.All:
                                synchronizationtimetableproperties.sTargets = "";
                                synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.Unspecified;
                                break;
                            case (int)ETargetType.DeviceType:
                                synchronizationtimetableproperties.sTargets = "";
                                switch (cmbDeviceType.SelectedIndex)
                                {
                                    case 0:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.InOutControl;
                                        break;
                                    case 1:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.Jeton;
                                        break;
                                    case 2:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.Parking;
                                        break;
                                    case 3:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.DisplayBoard1to3Color;
                                        break;
                                    case 4:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.FullColorDisplayBoard;
                                        break;
                                    case 5:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.ExchangeRateDisplayBoard;
                                        break;
                                    case 6:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.QueueSystem;
                                        break;
                                    case 7:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.ElectronicPurse;
                                        break;
                                    case 8:
                                        synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.FuelAndGasoline;
                                        break;
                                }
                                break;
                            case (int)ETargetType.StaticID:
                            case (int)ETargetType.DeviceName:
                                synchronizationtimetableproperties.sTargets = txtTargets.Text.Trim();
                                synchronizationtimetableproperties.enDeviceType = SoltaBex.DeviceType.Unspecified;
                                break;
                        }

                        // The old record is removed and a new object is added in its place, rather
                        // than the stored object being updated.
                        arrSynchronizationTimeTableProperties.Remove(synchronizationtimetablepropertieseditrequest);
                        arrSynchronizationTimeTableProperties.Add(synchronizationtimetableproperties);

                        if (!synchronizationproperty.WriteSynchronizationTimeTablePropertiesFile(Application.StartupPath, arrSynchronizationTimeTableProperties, ref objSynchronizationTimeTablePropertiesFileExceptionMessage))
                        {
                            if (objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString().Trim().Length != 0)
                            {
                                MessageBox.Show(objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }

                        bSynchronizationTimeTableChanged = true;

                        bEditingExistRecord = false;
                        btnEdit.Text = rmLayoutManager.GetObject(btnEdit.Name).ToString();
                        btnClose.Text = rmLayoutManager.GetObject(btnClose.Name).ToString();
                        UpdateDataView();
                        SetFieldsToDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected rows after one Yes/No confirmation, with no separate mode. It
        /// rereads the entries and, for each selected row, removes the first stored record whose
        /// name matches. It then writes the list back and refreshes the grid.
        /// </summary>
        private void btnDelete_Click(object sender, System.EventArgs e)
        {
			ResourceManager rmLayoutManager = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            rmLayoutManager.IgnoreCase = false;

            bool bError = true;

            //
            // Checking selected records
            //
            System.Windows.Forms.DataGridViewSelectedRowCollection selectedRows = grdSynchronizationTimeTable.SelectedRows;
            // No selection shows a warning, and answering No also cancels. In both cases bError,
            // again meaning "may proceed", skips the storage work.
            if (selectedRows.Count <= 0)
            {
                MessageBox.Show(rmLayoutManager.GetObject("message_no_synchronization_property_selected").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                bError = false;
            }
            else
            {
                DialogResult drResult = System.Windows.Forms.MessageBox.Show(rmLayoutManager.GetObject("message_confirm_synchronization_property_deletion").ToString(), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (drResult != DialogResult.Yes)
                {
                    bError = false;
                }
            }

            if (bError)
            {
                CARRAYLIST arrSynchronizationTimeTableProperties = new CARRAYLIST();
                CSynchronizationProperty synchronizationproperty = new CSynchronizationProperty();
                object objSynchronizationTimeTablePropertiesFileExceptionMessage = null;
                if (synchronizationproperty.CheckSynchronizationTimeTablePropertiesFileExist(Application.StartupPath, ref objSynchronizationTimeTablePropertiesFileExceptionMessage))
                {
                    // A file that cannot be read is left as it is: nothing is deleted.
                    if (!synchronizationproperty.ReadSynchronizationTimeTablePropertiesFile(Application.StartupPath, arrSynchronizationTimeTableProperties, ref objSynchronizationTimeTablePropertiesFileExceptionMessage))
                    {
                        if (objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString().Trim().Length != 0)
                        {
                            MessageBox.Show(objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        return;
                    }
                }
                else if (objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString().Trim().Length != 0)
                {
                    MessageBox.Show(objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                foreach (System.Windows.Forms.DataGridViewRow selectedRow in selectedRows)
                {
                    CSynchronizationTimeTableProperties synchronizationtimetablepropertiesdeleterequest = null;
                    for (int i = 0; i < arrSynchronizationTimeTableProperties.Count; i++)
                    {
                        CSynchronizationTimeTableProperties synchronizationtimetableproperties = (CSynchronizationTimeTableProperties)arrSynchronizationTimeTableProperties[i];
                        // This match is case-sensitive, unlike the duplicate checks in Add and
                        // Edit. It compares the stored name untrimmed with the trimmed cell text.
                        // A selected row with no matching record removes nothing.
                        if (synchronizationtimetableproperties.sSynchronizationName.Equals(selectedRow.Cells["SynchronizationName"].Value.ToString().Trim()))
                        {
                            synchronizationtimetablepropertiesdeleterequest = synchronizationtimetableproperties;
                            break;
                        }
                        System.Windows.Forms.Application.DoEvents();
                    }

                    if (synchronizationtimetablepropertiesdeleterequest != null)
                    {
                        //
                        // Delete record
                        //
                        arrSynchronizationTimeTableProperties.Remove(synchronizationtimetablepropertiesdeleterequest);
                    }

                    System.Windows.Forms.Application.DoEvents();
                }

                // A failed write is only reported. The flag, the refresh and the field reset below
                // still run, so the grid shows what storage now returns.
                if (!synchronizationproperty.WriteSynchronizationTimeTablePropertiesFile(Application.StartupPath, arrSynchronizationTimeTableProperties, ref objSynchronizationTimeTablePropertiesFileExceptionMessage))
                {
                    if (objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(objSynchronizationTimeTablePropertiesFileExceptionMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                bSynchronizationTimeTableChanged = true;
                UpdateDataView();
                SetFieldsToDefault();
            }
        }

        /// <summary>
        /// Enables the month, day and time list controls and disables the periodic ones. It does
        /// not read Checked, so it applies this layout each time the event fires, whether the
        /// button was set or cleared.
        /// </summary>
        private void optTimeSpecified_CheckedChanged(object sender, System.EventArgs e)
        {
            //
            // Date
            //
            cmbDay.Enabled = true;
            cmbMonth.Enabled = true;

            //
            // Time
            //
            txtTimeInterval.Enabled = true;

            //
            // Period Time
            //
            nudPeriodicTimeValue.Enabled = false;
            cmbPeriodicTimeUnit.Enabled = false;
        }

        /// <summary>
        /// The mirror of optTimeSpecified_CheckedChanged. It also ignores Checked and fires on both
        /// transitions, so the state left behind depends on which of the two handlers runs last.
        /// </summary>
        private void optPeriodicTime_CheckedChanged(object sender, System.EventArgs e)
        {
            //
            // Date
            //
            cmbDay.Enabled = false;
            cmbMonth.Enabled = false;

            //
            // Time
            //
            txtTimeInterval.Enabled = false;

            //
            // Period Time
            //
            nudPeriodicTimeValue.Enabled = true;
            cmbPeriodicTimeUnit.Enabled = true;
        }

		/// <summary>
		/// Resets the editor to a new-entry state. The entry is active with an empty name and timed
		/// at index 0 for both month and day, with no times. Periodic defaults to every 10 hours.
		/// The target type is index 0 (all) with the first device type selected. It needs the
		/// combos filled by UpdateDataViewStructure and leaves grpFields' enabled state to its
		/// caller.
		/// </summary>
		private void SetFieldsToDefault()
		{
            chkActivate.Checked = true;
            txtSynchronizationName.Text = "";

            // Checking the timed radio raises the CheckedChanged handlers only when the state
            // actually changes. Those handlers, not this method, set which timing controls are
            // enabled.
            optTimeSpecified.Checked = true;
            cmbMonth.SelectedIndex = 0;
            cmbDay.SelectedIndex = 0;
            txtTimeInterval.Text = "";

            nudPeriodicTimeValue.Value = 10;
            cmbPeriodicTimeUnit.SelectedIndex = 1;

            // When the index changes, cmbTargetType_SelectedIndexChanged runs and hides the device
            // type and targets controls for the All type.
            cmbTargetType.SelectedIndex = 0;
            cmbDeviceType.SelectedIndex = 0;
            txtTargets.Text = "";
		}

		/// <summary>
		/// Shows only the inputs the selected target type uses. Index 0 (all) hides both inputs,
		/// and 1 shows the device type combo. Index 2 (static IDs) shows the text box and Clear but
		/// no picker. Any other index, including 3 (device names), also shows the "..." picker that
		/// fills the box from frmSynchronizationSelectTargets.
		/// </summary>
		private void cmbTargetType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            if (cmbTargetType.SelectedIndex == 0)
            {
                lblDeviceType.Visible = false;
                cmbDeviceType.Visible = false;

                lblTargets.Visible = false;
                txtTargets.Visible = false;
                btnTargets.Visible = false;
                btnClear.Visible = false;
            }
            else if (cmbTargetType.SelectedIndex == 1)
            {
                lblDeviceType.Visible = true;
                cmbDeviceType.Visible = true;

                lblTargets.Visible = false;
                txtTargets.Visible = false;
                btnTargets.Visible = false;
                btnClear.Visible = false;
            }
            else if (cmbTargetType.SelectedIndex == 2)
            {
                lblDeviceType.Visible = false;
                cmbDeviceType.Visible = false;

                lblTargets.Visible = true;
                txtTargets.Visible = true;
                btnTargets.Visible = false;
                btnClear.Visible = true;
            }
            else
            {
                lblDeviceType.Visible = false;
                cmbDeviceType.Visible = false;

                lblTargets.Visible = true;
                txtTargets.Visible = true;
                btnTargets.Visible = true;
                btnClear.Visible = true;
            }
		}

        /// <summary>
        /// Opens frmSynchronizationSelectTargets modally, passing the connection settings this form
        /// received. Only on OK does its Targets value replace txtTargets, overwriting rather than
        /// merging. The result still goes through the device-name checks on Save. Dispose is called
        /// explicitly, because a form shown with ShowDialog is hidden, not disposed, when it
        /// closes.
        /// </summary>
        private void btnTargets_Click(object sender, System.EventArgs e)
        {
            frmSynchronizationSelectTargets dlgSynchronizationSelectTargets = new frmSynchronizationSelectTargets();
            dlgSynchronizationSelectTargets.ServerIP = sServerIP;
            dlgSynchronizationSelectTargets.ServerPort = usServerPort;
            dlgSynchronizationSelectTargets.ReconnectingTimeout = nReconnectingTimeout;
            dlgSynchronizationSelectTargets.ResolveConnectionMigraine = bResolveConnectionMigraine;

            if (dlgSynchronizationSelectTargets.ShowDialog(this) == DialogResult.OK)
            {
                txtTargets.Text = dlgSynchronizationSelectTargets.Targets;
            }
            dlgSynchronizationSelectTargets.Dispose();
        }

        private void btnClear_Click(object sender, System.EventArgs e)
        {
            // Only the targets box is emptied. For StaticID or DeviceName targets, an empty box
            // fails validation on Save.
            txtTargets.Text = "";
        }
    }
}
