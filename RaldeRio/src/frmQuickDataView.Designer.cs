namespace RaldeRio
{
    partial class frmQuickDataView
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmQuickDataView));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.grdexFieldChooser = new Janus.Windows.GridEX.GridEXFieldChooserControl();
            this.grdexView = new Janus.Windows.GridEX.GridEX();
            this.cmnGridViewOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmnGridViewOptionsTableView = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnGridViewOptionsCardView = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmnGridViewOptionsTableViewShowHideFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnGridViewOptionsCardViewCollapseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnGridViewOptionsCardViewExpandAll = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnGridViewOptionsCardViewShowHideGridLine = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.cmnGridViewOptionsPrintPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnGridViewOptionsPrinterSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.cmnGridViewOptionsSaveSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnGridViewOptionsResetSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.grpOptions = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnGo = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.grpDataType = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblDataType = new System.Windows.Forms.Label();
            this.cmbDataType = new System.Windows.Forms.ComboBox();
            this.lblAvaibleDataView = new System.Windows.Forms.Label();
            this.cmbAvaibleDataView = new System.Windows.Forms.ComboBox();
            this.chkHideFieldChooser = new System.Windows.Forms.CheckBox();
            this.grpCard = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.mtxGetCardDataTo = new System.Windows.Forms.MaskedTextBox();
            this.lblCardDataFromTo = new System.Windows.Forms.Label();
            this.mtxGetCardDataFrom = new System.Windows.Forms.MaskedTextBox();
            this.optCardDataFromTo = new System.Windows.Forms.RadioButton();
            this.mtxGetCardDataThis = new System.Windows.Forms.MaskedTextBox();
            this.optCardDataThis = new System.Windows.Forms.RadioButton();
            this.optCardDataAny = new System.Windows.Forms.RadioButton();
            this.grpDate = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.mtxGetCardDataToDate = new System.Windows.Forms.MaskedTextBox();
            this.lblCardDataFromToDate = new System.Windows.Forms.Label();
            this.mtxGetCardDataFromDate = new System.Windows.Forms.MaskedTextBox();
            this.optCardDataFromToDate = new System.Windows.Forms.RadioButton();
            this.mtxGetCardDataThisDate = new System.Windows.Forms.MaskedTextBox();
            this.optCardDataThisDate = new System.Windows.Forms.RadioButton();
            this.optCardDataAnyDate = new System.Windows.Forms.RadioButton();
            this.grpTime = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.mtxGetCardDataToTime = new System.Windows.Forms.MaskedTextBox();
            this.lblCardDataFromToTime = new System.Windows.Forms.Label();
            this.mtxGetCardDataFromTime = new System.Windows.Forms.MaskedTextBox();
            this.optCardDataFromToTime = new System.Windows.Forms.RadioButton();
            this.mtxGetCardDataThisTime = new System.Windows.Forms.MaskedTextBox();
            this.optCardDataThisTime = new System.Windows.Forms.RadioButton();
            this.optCardDataAnyTime = new System.Windows.Forms.RadioButton();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdexView)).BeginInit();
            this.cmnGridViewOptions.SuspendLayout();
            this.grpOptions.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.grpDataType.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.grpCard.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.grpDate.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.grpTime.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.tableLayoutPanel1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(792, 168);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(792, 168);
            this.toolStripContainer1.TabIndex = 0;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.grpOptions, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(792, 168);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(3, 156);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.grdexFieldChooser);
            this.splitContainer1.Panel2.Controls.Add(this.grdexView);
            this.splitContainer1.Size = new System.Drawing.Size(786, 10);
            this.splitContainer1.SplitterDistance = 124;
            this.splitContainer1.TabIndex = 2;
            // 
            // grdexFieldChooser
            // 
            this.grdexFieldChooser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdexFieldChooser.Location = new System.Drawing.Point(0, 0);
            this.grdexFieldChooser.Name = "grdexFieldChooser";
            this.grdexFieldChooser.Size = new System.Drawing.Size(124, 10);
            this.grdexFieldChooser.TabIndex = 1;
            // 
            // grdexView
            // 
            this.grdexView.ContextMenuStrip = this.cmnGridViewOptions;
            this.grdexView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdexView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grdexView.Location = new System.Drawing.Point(0, 0);
            this.grdexView.Name = "grdexView";
            this.grdexView.Size = new System.Drawing.Size(658, 10);
            this.grdexView.TabIndex = 1;
            // 
            // cmnGridViewOptions
            // 
            this.cmnGridViewOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmnGridViewOptionsTableView,
            this.cmnGridViewOptionsCardView,
            this.toolStripMenuItem1,
            this.cmnGridViewOptionsTableViewShowHideFilter,
            this.cmnGridViewOptionsCardViewCollapseAll,
            this.cmnGridViewOptionsCardViewExpandAll,
            this.cmnGridViewOptionsCardViewShowHideGridLine,
            this.toolStripMenuItem3,
            this.cmnGridViewOptionsPrintPreview,
            this.cmnGridViewOptionsPrinterSetup,
            this.toolStripMenuItem2,
            this.cmnGridViewOptionsSaveSetting,
            this.cmnGridViewOptionsResetSetting});
            this.cmnGridViewOptions.Name = "cmnInOutControlManagementGridViewOptions";
            this.cmnGridViewOptions.Size = new System.Drawing.Size(170, 242);
            // 
            // cmnGridViewOptionsTableView
            // 
            this.cmnGridViewOptionsTableView.Name = "cmnGridViewOptionsTableView";
            this.cmnGridViewOptionsTableView.Size = new System.Drawing.Size(169, 22);
            this.cmnGridViewOptionsTableView.Text = "&Table View";
            this.cmnGridViewOptionsTableView.Click += new System.EventHandler(this.cmnGridViewOptionsTableView_Click);
            // 
            // cmnGridViewOptionsCardView
            // 
            this.cmnGridViewOptionsCardView.Name = "cmnGridViewOptionsCardView";
            this.cmnGridViewOptionsCardView.Size = new System.Drawing.Size(169, 22);
            this.cmnGridViewOptionsCardView.Text = "&Card View";
            this.cmnGridViewOptionsCardView.Click += new System.EventHandler(this.cmnGridViewOptionsCardView_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(166, 6);
            // 
            // cmnGridViewOptionsTableViewShowHideFilter
            // 
            this.cmnGridViewOptionsTableViewShowHideFilter.Name = "cmnGridViewOptionsTableViewShowHideFilter";
            this.cmnGridViewOptionsTableViewShowHideFilter.Size = new System.Drawing.Size(169, 22);
            this.cmnGridViewOptionsTableViewShowHideFilter.Text = "Show/Hide &Filter";
            this.cmnGridViewOptionsTableViewShowHideFilter.Click += new System.EventHandler(this.cmnGridViewOptionsTableViewShowHideFilter_Click);
            // 
            // cmnGridViewOptionsCardViewCollapseAll
            // 
            this.cmnGridViewOptionsCardViewCollapseAll.Name = "cmnGridViewOptionsCardViewCollapseAll";
            this.cmnGridViewOptionsCardViewCollapseAll.Size = new System.Drawing.Size(169, 22);
            this.cmnGridViewOptionsCardViewCollapseAll.Text = "Colla&pse All";
            this.cmnGridViewOptionsCardViewCollapseAll.Click += new System.EventHandler(this.cmnGridViewOptionsCardViewCollapseAll_Click);
            // 
            // cmnGridViewOptionsCardViewExpandAll
            // 
            this.cmnGridViewOptionsCardViewExpandAll.Name = "cmnGridViewOptionsCardViewExpandAll";
            this.cmnGridViewOptionsCardViewExpandAll.Size = new System.Drawing.Size(169, 22);
            this.cmnGridViewOptionsCardViewExpandAll.Text = "&Expand All";
            this.cmnGridViewOptionsCardViewExpandAll.Click += new System.EventHandler(this.cmnGridViewOptionsCardViewExpandAll_Click);
            // 
            // cmnGridViewOptionsCardViewShowHideGridLine
            // 
            this.cmnGridViewOptionsCardViewShowHideGridLine.Name = "cmnGridViewOptionsCardViewShowHideGridLine";
            this.cmnGridViewOptionsCardViewShowHideGridLine.Size = new System.Drawing.Size(169, 22);
            this.cmnGridViewOptionsCardViewShowHideGridLine.Text = "Show/Hide &Grid Line";
            this.cmnGridViewOptionsCardViewShowHideGridLine.Click += new System.EventHandler(this.cmnGridViewOptionsCardViewShowHideGridLine_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(166, 6);
            // 
            // cmnGridViewOptionsPrintPreview
            // 
            this.cmnGridViewOptionsPrintPreview.Name = "cmnGridViewOptionsPrintPreview";
            this.cmnGridViewOptionsPrintPreview.Size = new System.Drawing.Size(169, 22);
            this.cmnGridViewOptionsPrintPreview.Text = "Print Previe&w";
            this.cmnGridViewOptionsPrintPreview.Click += new System.EventHandler(this.cmnGridViewOptionsPrintPreview_Click);
            // 
            // cmnGridViewOptionsPrinterSetup
            // 
            this.cmnGridViewOptionsPrinterSetup.Name = "cmnGridViewOptionsPrinterSetup";
            this.cmnGridViewOptionsPrinterSetup.Size = new System.Drawing.Size(169, 22);
            this.cmnGridViewOptionsPrinterSetup.Text = "Pr&inter Setup";
            this.cmnGridViewOptionsPrinterSetup.Click += new System.EventHandler(this.cmnGridViewOptionsPrinterSetup_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(166, 6);
            // 
            // cmnGridViewOptionsSaveSetting
            // 
            this.cmnGridViewOptionsSaveSetting.Name = "cmnGridViewOptionsSaveSetting";
            this.cmnGridViewOptionsSaveSetting.Size = new System.Drawing.Size(169, 22);
            this.cmnGridViewOptionsSaveSetting.Text = "&Save Setting";
            this.cmnGridViewOptionsSaveSetting.Click += new System.EventHandler(this.cmnGridViewOptionsSaveSetting_Click);
            // 
            // cmnGridViewOptionsResetSetting
            // 
            this.cmnGridViewOptionsResetSetting.Name = "cmnGridViewOptionsResetSetting";
            this.cmnGridViewOptionsResetSetting.Size = new System.Drawing.Size(169, 22);
            this.cmnGridViewOptionsResetSetting.Text = "&Reset Setting";
            this.cmnGridViewOptionsResetSetting.Click += new System.EventHandler(this.cmnGridViewOptionsResetSetting_Click);
            // 
            // grpOptions
            // 
            this.grpOptions.AutoSize = true;
            this.grpOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpOptions.Controls.Add(this.tableLayoutPanel2);
            this.grpOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpOptions.Location = new System.Drawing.Point(3, 3);
            this.grpOptions.Name = "grpOptions";
            this.grpOptions.Size = new System.Drawing.Size(786, 147);
            this.grpOptions.TabIndex = 3;
            this.grpOptions.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 5;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.flowLayoutPanel1, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.grpDataType, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.grpCard, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.grpDate, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.grpTime, 3, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(780, 128);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.btnGo);
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.BottomUp;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(624, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(153, 122);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnGo
            // 
            this.btnGo.Location = new System.Drawing.Point(3, 87);
            this.btnGo.Name = "btnGo";
            this.btnGo.Size = new System.Drawing.Size(74, 32);
            this.btnGo.TabIndex = 5;
            this.btnGo.Text = "&Go";
            this.btnGo.UseVisualStyleBackColor = true;
            this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(3, 49);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(74, 32);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // grpDataType
            // 
            this.grpDataType.AutoSize = true;
            this.grpDataType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpDataType.Controls.Add(this.flowLayoutPanel2);
            this.grpDataType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpDataType.Location = new System.Drawing.Point(3, 3);
            this.grpDataType.Name = "grpDataType";
            this.grpDataType.Size = new System.Drawing.Size(184, 122);
            this.grpDataType.TabIndex = 6;
            this.grpDataType.TabStop = false;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this.lblDataType);
            this.flowLayoutPanel2.Controls.Add(this.cmbDataType);
            this.flowLayoutPanel2.Controls.Add(this.lblAvaibleDataView);
            this.flowLayoutPanel2.Controls.Add(this.cmbAvaibleDataView);
            this.flowLayoutPanel2.Controls.Add(this.chkHideFieldChooser);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(178, 103);
            this.flowLayoutPanel2.TabIndex = 6;
            // 
            // lblDataType
            // 
            this.lblDataType.AutoSize = true;
            this.lblDataType.Location = new System.Drawing.Point(3, 0);
            this.lblDataType.Name = "lblDataType";
            this.lblDataType.Size = new System.Drawing.Size(57, 13);
            this.lblDataType.TabIndex = 0;
            this.lblDataType.Text = "Data Type";
            // 
            // cmbDataType
            // 
            this.cmbDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataType.FormattingEnabled = true;
            this.cmbDataType.Location = new System.Drawing.Point(3, 16);
            this.cmbDataType.Name = "cmbDataType";
            this.cmbDataType.Size = new System.Drawing.Size(140, 21);
            this.cmbDataType.TabIndex = 2;
            this.cmbDataType.SelectedIndexChanged += new System.EventHandler(this.cmbDataType_SelectedIndexChanged);
            // 
            // lblAvaibleDataView
            // 
            this.lblAvaibleDataView.AutoSize = true;
            this.lblAvaibleDataView.Location = new System.Drawing.Point(3, 40);
            this.lblAvaibleDataView.Name = "lblAvaibleDataView";
            this.lblAvaibleDataView.Size = new System.Drawing.Size(94, 13);
            this.lblAvaibleDataView.TabIndex = 1;
            this.lblAvaibleDataView.Text = "Avaible Data View";
            // 
            // cmbAvaibleDataView
            // 
            this.cmbAvaibleDataView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAvaibleDataView.FormattingEnabled = true;
            this.cmbAvaibleDataView.Location = new System.Drawing.Point(3, 56);
            this.cmbAvaibleDataView.Name = "cmbAvaibleDataView";
            this.cmbAvaibleDataView.Size = new System.Drawing.Size(172, 21);
            this.cmbAvaibleDataView.TabIndex = 3;
            this.cmbAvaibleDataView.SelectedIndexChanged += new System.EventHandler(this.cmbAvaibleDataView_SelectedIndexChanged);
            // 
            // chkHideFieldChooser
            // 
            this.chkHideFieldChooser.AutoSize = true;
            this.chkHideFieldChooser.Location = new System.Drawing.Point(3, 83);
            this.chkHideFieldChooser.Name = "chkHideFieldChooser";
            this.chkHideFieldChooser.Size = new System.Drawing.Size(115, 17);
            this.chkHideFieldChooser.TabIndex = 4;
            this.chkHideFieldChooser.Text = "&Hide Field Chooser";
            this.chkHideFieldChooser.UseVisualStyleBackColor = true;
            this.chkHideFieldChooser.CheckedChanged += new System.EventHandler(this.chkHideFieldChooser_CheckedChanged);
            // 
            // grpCard
            // 
            this.grpCard.AutoSize = true;
            this.grpCard.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpCard.Controls.Add(this.tableLayoutPanel3);
            this.grpCard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpCard.Location = new System.Drawing.Point(193, 3);
            this.grpCard.Name = "grpCard";
            this.grpCard.Size = new System.Drawing.Size(137, 122);
            this.grpCard.TabIndex = 7;
            this.grpCard.TabStop = false;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this.mtxGetCardDataTo, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.lblCardDataFromTo, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.mtxGetCardDataFrom, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.optCardDataFromTo, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.mtxGetCardDataThis, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.optCardDataThis, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.optCardDataAny, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 4;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(131, 103);
            this.tableLayoutPanel3.TabIndex = 5;
            // 
            // mtxGetCardDataTo
            // 
            this.mtxGetCardDataTo.Location = new System.Drawing.Point(57, 78);
            this.mtxGetCardDataTo.Mask = "0000000000";
            this.mtxGetCardDataTo.Name = "mtxGetCardDataTo";
            this.mtxGetCardDataTo.Size = new System.Drawing.Size(71, 20);
            this.mtxGetCardDataTo.TabIndex = 11;
            // 
            // lblCardDataFromTo
            // 
            this.lblCardDataFromTo.AutoSize = true;
            this.lblCardDataFromTo.Location = new System.Drawing.Point(3, 75);
            this.lblCardDataFromTo.Name = "lblCardDataFromTo";
            this.lblCardDataFromTo.Size = new System.Drawing.Size(20, 13);
            this.lblCardDataFromTo.TabIndex = 9;
            this.lblCardDataFromTo.Text = "To";
            // 
            // mtxGetCardDataFrom
            // 
            this.mtxGetCardDataFrom.Location = new System.Drawing.Point(57, 52);
            this.mtxGetCardDataFrom.Mask = "0000000000";
            this.mtxGetCardDataFrom.Name = "mtxGetCardDataFrom";
            this.mtxGetCardDataFrom.Size = new System.Drawing.Size(71, 20);
            this.mtxGetCardDataFrom.TabIndex = 10;
            // 
            // optCardDataFromTo
            // 
            this.optCardDataFromTo.AutoSize = true;
            this.optCardDataFromTo.Location = new System.Drawing.Point(3, 52);
            this.optCardDataFromTo.Name = "optCardDataFromTo";
            this.optCardDataFromTo.Size = new System.Drawing.Size(48, 17);
            this.optCardDataFromTo.TabIndex = 8;
            this.optCardDataFromTo.TabStop = true;
            this.optCardDataFromTo.Text = "From";
            this.optCardDataFromTo.UseVisualStyleBackColor = true;
            this.optCardDataFromTo.CheckedChanged += new System.EventHandler(this.optCardDataFromTo_CheckedChanged);
            // 
            // mtxGetCardDataThis
            // 
            this.mtxGetCardDataThis.Location = new System.Drawing.Point(57, 26);
            this.mtxGetCardDataThis.Mask = "0000000000";
            this.mtxGetCardDataThis.Name = "mtxGetCardDataThis";
            this.mtxGetCardDataThis.Size = new System.Drawing.Size(71, 20);
            this.mtxGetCardDataThis.TabIndex = 7;
            // 
            // optCardDataThis
            // 
            this.optCardDataThis.AutoSize = true;
            this.optCardDataThis.Location = new System.Drawing.Point(3, 26);
            this.optCardDataThis.Name = "optCardDataThis";
            this.optCardDataThis.Size = new System.Drawing.Size(45, 17);
            this.optCardDataThis.TabIndex = 6;
            this.optCardDataThis.TabStop = true;
            this.optCardDataThis.Text = "This";
            this.optCardDataThis.UseVisualStyleBackColor = true;
            this.optCardDataThis.CheckedChanged += new System.EventHandler(this.optCardDataThis_CheckedChanged);
            // 
            // optCardDataAny
            // 
            this.optCardDataAny.AutoSize = true;
            this.optCardDataAny.Location = new System.Drawing.Point(3, 3);
            this.optCardDataAny.Name = "optCardDataAny";
            this.optCardDataAny.Size = new System.Drawing.Size(43, 17);
            this.optCardDataAny.TabIndex = 1;
            this.optCardDataAny.TabStop = true;
            this.optCardDataAny.Text = "Any";
            this.optCardDataAny.UseVisualStyleBackColor = true;
            this.optCardDataAny.CheckedChanged += new System.EventHandler(this.optCardDataAny_CheckedChanged);
            // 
            // grpDate
            // 
            this.grpDate.AutoSize = true;
            this.grpDate.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpDate.Controls.Add(this.tableLayoutPanel4);
            this.grpDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpDate.Location = new System.Drawing.Point(336, 3);
            this.grpDate.Name = "grpDate";
            this.grpDate.Size = new System.Drawing.Size(145, 122);
            this.grpDate.TabIndex = 8;
            this.grpDate.TabStop = false;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.Controls.Add(this.mtxGetCardDataToDate, 1, 3);
            this.tableLayoutPanel4.Controls.Add(this.lblCardDataFromToDate, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.mtxGetCardDataFromDate, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.optCardDataFromToDate, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.mtxGetCardDataThisDate, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.optCardDataThisDate, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.optCardDataAnyDate, 0, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 4;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.Size = new System.Drawing.Size(139, 103);
            this.tableLayoutPanel4.TabIndex = 2;
            // 
            // mtxGetCardDataToDate
            // 
            this.mtxGetCardDataToDate.Location = new System.Drawing.Point(57, 78);
            this.mtxGetCardDataToDate.Mask = "0000/00/00";
            this.mtxGetCardDataToDate.Name = "mtxGetCardDataToDate";
            this.mtxGetCardDataToDate.Size = new System.Drawing.Size(79, 20);
            this.mtxGetCardDataToDate.TabIndex = 7;
            // 
            // lblCardDataFromToDate
            // 
            this.lblCardDataFromToDate.AutoSize = true;
            this.lblCardDataFromToDate.Location = new System.Drawing.Point(3, 75);
            this.lblCardDataFromToDate.Name = "lblCardDataFromToDate";
            this.lblCardDataFromToDate.Size = new System.Drawing.Size(20, 13);
            this.lblCardDataFromToDate.TabIndex = 6;
            this.lblCardDataFromToDate.Text = "To";
            // 
            // mtxGetCardDataFromDate
            // 
            this.mtxGetCardDataFromDate.Location = new System.Drawing.Point(57, 52);
            this.mtxGetCardDataFromDate.Mask = "0000/00/00";
            this.mtxGetCardDataFromDate.Name = "mtxGetCardDataFromDate";
            this.mtxGetCardDataFromDate.Size = new System.Drawing.Size(79, 20);
            this.mtxGetCardDataFromDate.TabIndex = 5;
            // 
            // optCardDataFromToDate
            // 
            this.optCardDataFromToDate.AutoSize = true;
            this.optCardDataFromToDate.Location = new System.Drawing.Point(3, 52);
            this.optCardDataFromToDate.Name = "optCardDataFromToDate";
            this.optCardDataFromToDate.Size = new System.Drawing.Size(48, 17);
            this.optCardDataFromToDate.TabIndex = 4;
            this.optCardDataFromToDate.TabStop = true;
            this.optCardDataFromToDate.Text = "From";
            this.optCardDataFromToDate.UseVisualStyleBackColor = true;
            this.optCardDataFromToDate.CheckedChanged += new System.EventHandler(this.optCardDataFromToDate_CheckedChanged);
            // 
            // mtxGetCardDataThisDate
            // 
            this.mtxGetCardDataThisDate.Location = new System.Drawing.Point(57, 26);
            this.mtxGetCardDataThisDate.Mask = "0000/00/00";
            this.mtxGetCardDataThisDate.Name = "mtxGetCardDataThisDate";
            this.mtxGetCardDataThisDate.Size = new System.Drawing.Size(79, 20);
            this.mtxGetCardDataThisDate.TabIndex = 3;
            // 
            // optCardDataThisDate
            // 
            this.optCardDataThisDate.AutoSize = true;
            this.optCardDataThisDate.Location = new System.Drawing.Point(3, 26);
            this.optCardDataThisDate.Name = "optCardDataThisDate";
            this.optCardDataThisDate.Size = new System.Drawing.Size(45, 17);
            this.optCardDataThisDate.TabIndex = 2;
            this.optCardDataThisDate.TabStop = true;
            this.optCardDataThisDate.Text = "This";
            this.optCardDataThisDate.UseVisualStyleBackColor = true;
            this.optCardDataThisDate.CheckedChanged += new System.EventHandler(this.optCardDataThisDate_CheckedChanged);
            // 
            // optCardDataAnyDate
            // 
            this.optCardDataAnyDate.AutoSize = true;
            this.optCardDataAnyDate.Location = new System.Drawing.Point(3, 3);
            this.optCardDataAnyDate.Name = "optCardDataAnyDate";
            this.optCardDataAnyDate.Size = new System.Drawing.Size(43, 17);
            this.optCardDataAnyDate.TabIndex = 1;
            this.optCardDataAnyDate.TabStop = true;
            this.optCardDataAnyDate.Text = "Any";
            this.optCardDataAnyDate.UseVisualStyleBackColor = true;
            this.optCardDataAnyDate.CheckedChanged += new System.EventHandler(this.optCardDataAnyDate_CheckedChanged);
            // 
            // grpTime
            // 
            this.grpTime.AutoSize = true;
            this.grpTime.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpTime.Controls.Add(this.tableLayoutPanel6);
            this.grpTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpTime.Location = new System.Drawing.Point(487, 3);
            this.grpTime.Name = "grpTime";
            this.grpTime.Size = new System.Drawing.Size(131, 122);
            this.grpTime.TabIndex = 9;
            this.grpTime.TabStop = false;
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.AutoSize = true;
            this.tableLayoutPanel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel6.ColumnCount = 2;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel6.Controls.Add(this.mtxGetCardDataToTime, 1, 3);
            this.tableLayoutPanel6.Controls.Add(this.lblCardDataFromToTime, 0, 3);
            this.tableLayoutPanel6.Controls.Add(this.mtxGetCardDataFromTime, 1, 2);
            this.tableLayoutPanel6.Controls.Add(this.optCardDataFromToTime, 0, 2);
            this.tableLayoutPanel6.Controls.Add(this.mtxGetCardDataThisTime, 1, 1);
            this.tableLayoutPanel6.Controls.Add(this.optCardDataThisTime, 0, 1);
            this.tableLayoutPanel6.Controls.Add(this.optCardDataAnyTime, 0, 0);
            this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel6.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 4;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel6.Size = new System.Drawing.Size(125, 103);
            this.tableLayoutPanel6.TabIndex = 4;
            // 
            // mtxGetCardDataToTime
            // 
            this.mtxGetCardDataToTime.Location = new System.Drawing.Point(57, 78);
            this.mtxGetCardDataToTime.Mask = "00:00:00";
            this.mtxGetCardDataToTime.Name = "mtxGetCardDataToTime";
            this.mtxGetCardDataToTime.Size = new System.Drawing.Size(65, 20);
            this.mtxGetCardDataToTime.TabIndex = 11;
            // 
            // lblCardDataFromToTime
            // 
            this.lblCardDataFromToTime.AutoSize = true;
            this.lblCardDataFromToTime.Location = new System.Drawing.Point(3, 75);
            this.lblCardDataFromToTime.Name = "lblCardDataFromToTime";
            this.lblCardDataFromToTime.Size = new System.Drawing.Size(20, 13);
            this.lblCardDataFromToTime.TabIndex = 9;
            this.lblCardDataFromToTime.Text = "To";
            // 
            // mtxGetCardDataFromTime
            // 
            this.mtxGetCardDataFromTime.Location = new System.Drawing.Point(57, 52);
            this.mtxGetCardDataFromTime.Mask = "00:00:00";
            this.mtxGetCardDataFromTime.Name = "mtxGetCardDataFromTime";
            this.mtxGetCardDataFromTime.Size = new System.Drawing.Size(65, 20);
            this.mtxGetCardDataFromTime.TabIndex = 10;
            // 
            // optCardDataFromToTime
            // 
            this.optCardDataFromToTime.AutoSize = true;
            this.optCardDataFromToTime.Location = new System.Drawing.Point(3, 52);
            this.optCardDataFromToTime.Name = "optCardDataFromToTime";
            this.optCardDataFromToTime.Size = new System.Drawing.Size(48, 17);
            this.optCardDataFromToTime.TabIndex = 8;
            this.optCardDataFromToTime.TabStop = true;
            this.optCardDataFromToTime.Text = "From";
            this.optCardDataFromToTime.UseVisualStyleBackColor = true;
            this.optCardDataFromToTime.CheckedChanged += new System.EventHandler(this.optCardDataFromToTime_CheckedChanged);
            // 
            // mtxGetCardDataThisTime
            // 
            this.mtxGetCardDataThisTime.Location = new System.Drawing.Point(57, 26);
            this.mtxGetCardDataThisTime.Mask = "00:00:00";
            this.mtxGetCardDataThisTime.Name = "mtxGetCardDataThisTime";
            this.mtxGetCardDataThisTime.Size = new System.Drawing.Size(65, 20);
            this.mtxGetCardDataThisTime.TabIndex = 7;
            // 
            // optCardDataThisTime
            // 
            this.optCardDataThisTime.AutoSize = true;
            this.optCardDataThisTime.Location = new System.Drawing.Point(3, 26);
            this.optCardDataThisTime.Name = "optCardDataThisTime";
            this.optCardDataThisTime.Size = new System.Drawing.Size(45, 17);
            this.optCardDataThisTime.TabIndex = 6;
            this.optCardDataThisTime.TabStop = true;
            this.optCardDataThisTime.Text = "This";
            this.optCardDataThisTime.UseVisualStyleBackColor = true;
            this.optCardDataThisTime.CheckedChanged += new System.EventHandler(this.optCardDataThisTime_CheckedChanged);
            // 
            // optCardDataAnyTime
            // 
            this.optCardDataAnyTime.AutoSize = true;
            this.optCardDataAnyTime.Location = new System.Drawing.Point(3, 3);
            this.optCardDataAnyTime.Name = "optCardDataAnyTime";
            this.optCardDataAnyTime.Size = new System.Drawing.Size(43, 17);
            this.optCardDataAnyTime.TabIndex = 1;
            this.optCardDataAnyTime.TabStop = true;
            this.optCardDataAnyTime.Text = "Any";
            this.optCardDataAnyTime.UseVisualStyleBackColor = true;
            this.optCardDataAnyTime.CheckedChanged += new System.EventHandler(this.optCardDataAnyTime_CheckedChanged);
            // 
            // frmQuickDataView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 168);
            this.Controls.Add(this.toolStripContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmQuickDataView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Quick Data View";
            this.Load += new System.EventHandler(this.frmQuickDataView_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmQuickDataView_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmQuickDataView_FormClosing);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ContentPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdexView)).EndInit();
            this.cmnGridViewOptions.ResumeLayout(false);
            this.grpOptions.ResumeLayout(false);
            this.grpOptions.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.grpDataType.ResumeLayout(false);
            this.grpDataType.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.grpCard.ResumeLayout(false);
            this.grpCard.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.grpDate.ResumeLayout(false);
            this.grpDate.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.grpTime.ResumeLayout(false);
            this.grpTime.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Janus.Windows.GridEX.GridEX grdexView;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Janus.Windows.GridEX.GridEXFieldChooserControl grdexFieldChooser;
        private System.Windows.Forms.GroupBox grpOptions;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button btnGo;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblDataType;
        private System.Windows.Forms.Label lblAvaibleDataView;
        private System.Windows.Forms.ComboBox cmbDataType;
        private System.Windows.Forms.ComboBox cmbAvaibleDataView;
        private System.Windows.Forms.CheckBox chkHideFieldChooser;
        private System.Windows.Forms.RadioButton optCardDataAnyDate;
        private System.Windows.Forms.RadioButton optCardDataThisDate;
        private System.Windows.Forms.MaskedTextBox mtxGetCardDataThisDate;
        private System.Windows.Forms.RadioButton optCardDataFromToDate;
        private System.Windows.Forms.MaskedTextBox mtxGetCardDataFromDate;
        private System.Windows.Forms.Label lblCardDataFromToDate;
        private System.Windows.Forms.MaskedTextBox mtxGetCardDataToDate;
        private System.Windows.Forms.RadioButton optCardDataAnyTime;
        private System.Windows.Forms.RadioButton optCardDataThisTime;
        private System.Windows.Forms.MaskedTextBox mtxGetCardDataThisTime;
        private System.Windows.Forms.RadioButton optCardDataFromToTime;
        private System.Windows.Forms.MaskedTextBox mtxGetCardDataFromTime;
        private System.Windows.Forms.Label lblCardDataFromToTime;
        private System.Windows.Forms.MaskedTextBox mtxGetCardDataToTime;
        private System.Windows.Forms.ContextMenuStrip cmnGridViewOptions;
        private System.Windows.Forms.ToolStripMenuItem cmnGridViewOptionsTableView;
        private System.Windows.Forms.ToolStripMenuItem cmnGridViewOptionsCardView;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem cmnGridViewOptionsTableViewShowHideFilter;
        private System.Windows.Forms.ToolStripMenuItem cmnGridViewOptionsCardViewCollapseAll;
        private System.Windows.Forms.ToolStripMenuItem cmnGridViewOptionsCardViewExpandAll;
        private System.Windows.Forms.ToolStripMenuItem cmnGridViewOptionsCardViewShowHideGridLine;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem cmnGridViewOptionsPrintPreview;
        private System.Windows.Forms.ToolStripMenuItem cmnGridViewOptionsPrinterSetup;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem cmnGridViewOptionsSaveSetting;
        private System.Windows.Forms.ToolStripMenuItem cmnGridViewOptionsResetSetting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.MaskedTextBox mtxGetCardDataTo;
        private System.Windows.Forms.Label lblCardDataFromTo;
        private System.Windows.Forms.MaskedTextBox mtxGetCardDataFrom;
        private System.Windows.Forms.RadioButton optCardDataFromTo;
        private System.Windows.Forms.MaskedTextBox mtxGetCardDataThis;
        private System.Windows.Forms.RadioButton optCardDataThis;
        private System.Windows.Forms.RadioButton optCardDataAny;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.GroupBox grpDataType;
        private System.Windows.Forms.GroupBox grpCard;
        private System.Windows.Forms.GroupBox grpDate;
        private System.Windows.Forms.GroupBox grpTime;
    }
}
