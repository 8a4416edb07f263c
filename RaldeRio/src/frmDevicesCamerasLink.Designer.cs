namespace RaldeRio
{
    partial class frmDevicesCamerasLink
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDevicesCamerasLink));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnValidate = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblMessage = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.grpExistCameraList = new System.Windows.Forms.GroupBox();
            this.grdCameraList = new System.Windows.Forms.DataGridView();
            this.cmnCameraList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmnCameraListRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnCameraListClear = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmnCameraListClientLoopTest = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.cmnCameraListSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnCameraListDeselectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.grpExistDeviceList = new System.Windows.Forms.GroupBox();
            this.grdDeviceList = new System.Windows.Forms.DataGridView();
            this.cmnDeviceList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmnDeviceListRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnDeviceListClear = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmnDeviceListClientLoopTest = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.cmnDeviceListSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnDeviceListDeselectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.grpDevicesCamerasLink = new System.Windows.Forms.GroupBox();
            this.grdDevicesCamerasLink = new System.Windows.Forms.DataGridView();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.grpExistCameraList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCameraList)).BeginInit();
            this.cmnCameraList.SuspendLayout();
            this.grpExistDeviceList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDeviceList)).BeginInit();
            this.cmnDeviceList.SuspendLayout();
            this.grpDevicesCamerasLink.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDevicesCamerasLink)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.tableLayoutPanel1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(694, 475);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(694, 500);
            this.toolStripContainer1.TabIndex = 1;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblMessage, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.grpDevicesCamerasLink, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(694, 475);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.btnApply);
            this.flowLayoutPanel1.Controls.Add(this.btnValidate);
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 459);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(688, 38);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(3, 3);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(105, 32);
            this.btnApply.TabIndex = 6;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnValidate
            // 
            this.btnValidate.Location = new System.Drawing.Point(114, 3);
            this.btnValidate.Name = "btnValidate";
            this.btnValidate.Size = new System.Drawing.Size(105, 32);
            this.btnValidate.TabIndex = 7;
            this.btnValidate.Text = "&Validate";
            this.btnValidate.UseVisualStyleBackColor = true;
            this.btnValidate.Click += new System.EventHandler(this.btnValidate_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(225, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(105, 32);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.AutoEllipsis = true;
            this.lblMessage.AutoSize = true;
            this.lblMessage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblMessage.Location = new System.Drawing.Point(3, 441);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(688, 15);
            this.lblMessage.TabIndex = 3;
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.grpExistCameraList, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.grpExistDeviceList, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 259);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(688, 179);
            this.tableLayoutPanel2.TabIndex = 2;
            // 
            // grpExistCameraList
            // 
            this.grpExistCameraList.Controls.Add(this.grdCameraList);
            this.grpExistCameraList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpExistCameraList.Location = new System.Drawing.Point(359, 3);
            this.grpExistCameraList.Name = "grpExistCameraList";
            this.grpExistCameraList.Size = new System.Drawing.Size(326, 173);
            this.grpExistCameraList.TabIndex = 2;
            this.grpExistCameraList.TabStop = false;
            // 
            // grdCameraList
            // 
            this.grdCameraList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdCameraList.ContextMenuStrip = this.cmnCameraList;
            this.grdCameraList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdCameraList.Location = new System.Drawing.Point(3, 16);
            this.grdCameraList.Name = "grdCameraList";
            this.grdCameraList.Size = new System.Drawing.Size(320, 154);
            this.grdCameraList.TabIndex = 4;
            // 
            // cmnCameraList
            // 
            this.cmnCameraList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmnCameraListRefresh,
            this.cmnCameraListClear,
            this.toolStripSeparator1,
            this.cmnCameraListClientLoopTest,
            this.toolStripSeparator2,
            this.cmnCameraListSelectAll,
            this.cmnCameraListDeselectAll});
            this.cmnCameraList.Name = "cmnDeviceList";
            this.cmnCameraList.Size = new System.Drawing.Size(152, 126);
            // 
            // cmnCameraListRefresh
            // 
            this.cmnCameraListRefresh.Image = ((System.Drawing.Image)(resources.GetObject("cmnCameraListRefresh.Image")));
            this.cmnCameraListRefresh.Name = "cmnCameraListRefresh";
            this.cmnCameraListRefresh.Size = new System.Drawing.Size(151, 22);
            this.cmnCameraListRefresh.Text = "&Refresh";
            this.cmnCameraListRefresh.Click += new System.EventHandler(this.cmnCameraListRefresh_Click);
            // 
            // cmnCameraListClear
            // 
            this.cmnCameraListClear.Image = ((System.Drawing.Image)(resources.GetObject("cmnCameraListClear.Image")));
            this.cmnCameraListClear.Name = "cmnCameraListClear";
            this.cmnCameraListClear.Size = new System.Drawing.Size(151, 22);
            this.cmnCameraListClear.Text = "&Clear";
            this.cmnCameraListClear.Click += new System.EventHandler(this.cmnCameraListClear_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(148, 6);
            // 
            // cmnCameraListClientLoopTest
            // 
            this.cmnCameraListClientLoopTest.Name = "cmnCameraListClientLoopTest";
            this.cmnCameraListClientLoopTest.Size = new System.Drawing.Size(151, 22);
            this.cmnCameraListClientLoopTest.Text = "Client &Loop Test";
            this.cmnCameraListClientLoopTest.Click += new System.EventHandler(this.cmnCameraListClientLoopTest_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(148, 6);
            this.toolStripSeparator2.Visible = false;
            // 
            // cmnCameraListSelectAll
            // 
            this.cmnCameraListSelectAll.Image = ((System.Drawing.Image)(resources.GetObject("cmnCameraListSelectAll.Image")));
            this.cmnCameraListSelectAll.Name = "cmnCameraListSelectAll";
            this.cmnCameraListSelectAll.Size = new System.Drawing.Size(151, 22);
            this.cmnCameraListSelectAll.Text = "&Select All";
            this.cmnCameraListSelectAll.Visible = false;
            this.cmnCameraListSelectAll.Click += new System.EventHandler(this.cmnCameraListSelectAll_Click);
            // 
            // cmnCameraListDeselectAll
            // 
            this.cmnCameraListDeselectAll.Image = ((System.Drawing.Image)(resources.GetObject("cmnCameraListDeselectAll.Image")));
            this.cmnCameraListDeselectAll.Name = "cmnCameraListDeselectAll";
            this.cmnCameraListDeselectAll.Size = new System.Drawing.Size(151, 22);
            this.cmnCameraListDeselectAll.Text = "&Deselect All";
            this.cmnCameraListDeselectAll.Visible = false;
            this.cmnCameraListDeselectAll.Click += new System.EventHandler(this.cmnCameraListDeselectAll_Click);
            // 
            // grpExistDeviceList
            // 
            this.grpExistDeviceList.Controls.Add(this.grdDeviceList);
            this.grpExistDeviceList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpExistDeviceList.Location = new System.Drawing.Point(3, 3);
            this.grpExistDeviceList.Name = "grpExistDeviceList";
            this.grpExistDeviceList.Size = new System.Drawing.Size(350, 173);
            this.grpExistDeviceList.TabIndex = 1;
            this.grpExistDeviceList.TabStop = false;
            // 
            // grdDeviceList
            // 
            this.grdDeviceList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdDeviceList.ContextMenuStrip = this.cmnDeviceList;
            this.grdDeviceList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdDeviceList.Location = new System.Drawing.Point(3, 16);
            this.grdDeviceList.Name = "grdDeviceList";
            this.grdDeviceList.Size = new System.Drawing.Size(344, 154);
            this.grdDeviceList.TabIndex = 4;
            // 
            // cmnDeviceList
            // 
            this.cmnDeviceList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmnDeviceListRefresh,
            this.cmnDeviceListClear,
            this.toolStripMenuItem1,
            this.cmnDeviceListClientLoopTest,
            this.toolStripMenuItem2,
            this.cmnDeviceListSelectAll,
            this.cmnDeviceListDeselectAll});
            this.cmnDeviceList.Name = "cmnDeviceList";
            this.cmnDeviceList.Size = new System.Drawing.Size(152, 126);
            // 
            // cmnDeviceListRefresh
            // 
            this.cmnDeviceListRefresh.Image = ((System.Drawing.Image)(resources.GetObject("cmnDeviceListRefresh.Image")));
            this.cmnDeviceListRefresh.Name = "cmnDeviceListRefresh";
            this.cmnDeviceListRefresh.Size = new System.Drawing.Size(151, 22);
            this.cmnDeviceListRefresh.Text = "&Refresh";
            this.cmnDeviceListRefresh.Click += new System.EventHandler(this.cmnDeviceListRefresh_Click);
            // 
            // cmnDeviceListClear
            // 
            this.cmnDeviceListClear.Image = ((System.Drawing.Image)(resources.GetObject("cmnDeviceListClear.Image")));
            this.cmnDeviceListClear.Name = "cmnDeviceListClear";
            this.cmnDeviceListClear.Size = new System.Drawing.Size(151, 22);
            this.cmnDeviceListClear.Text = "&Clear";
            this.cmnDeviceListClear.Click += new System.EventHandler(this.cmnDeviceListClear_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(148, 6);
            // 
            // cmnDeviceListClientLoopTest
            // 
            this.cmnDeviceListClientLoopTest.Name = "cmnDeviceListClientLoopTest";
            this.cmnDeviceListClientLoopTest.Size = new System.Drawing.Size(151, 22);
            this.cmnDeviceListClientLoopTest.Text = "Client &Loop Test";
            this.cmnDeviceListClientLoopTest.Click += new System.EventHandler(this.cmnDeviceListClientLoopTest_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(148, 6);
            this.toolStripMenuItem2.Visible = false;
            // 
            // cmnDeviceListSelectAll
            // 
            this.cmnDeviceListSelectAll.Image = ((System.Drawing.Image)(resources.GetObject("cmnDeviceListSelectAll.Image")));
            this.cmnDeviceListSelectAll.Name = "cmnDeviceListSelectAll";
            this.cmnDeviceListSelectAll.Size = new System.Drawing.Size(151, 22);
            this.cmnDeviceListSelectAll.Text = "&Select All";
            this.cmnDeviceListSelectAll.Visible = false;
            this.cmnDeviceListSelectAll.Click += new System.EventHandler(this.cmnDeviceListSelectAll_Click);
            // 
            // cmnDeviceListDeselectAll
            // 
            this.cmnDeviceListDeselectAll.Image = ((System.Drawing.Image)(resources.GetObject("cmnDeviceListDeselectAll.Image")));
            this.cmnDeviceListDeselectAll.Name = "cmnDeviceListDeselectAll";
            this.cmnDeviceListDeselectAll.Size = new System.Drawing.Size(151, 22);
            this.cmnDeviceListDeselectAll.Text = "&Deselect All";
            this.cmnDeviceListDeselectAll.Visible = false;
            this.cmnDeviceListDeselectAll.Click += new System.EventHandler(this.cmnDeviceListDeselectAll_Click);
            // 
            // grpDevicesCamerasLink
            // 
            this.grpDevicesCamerasLink.Controls.Add(this.grdDevicesCamerasLink);
            this.grpDevicesCamerasLink.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpDevicesCamerasLink.Location = new System.Drawing.Point(3, 3);
            this.grpDevicesCamerasLink.Name = "grpDevicesCamerasLink";
            this.grpDevicesCamerasLink.Size = new System.Drawing.Size(688, 250);
            this.grpDevicesCamerasLink.TabIndex = 4;
            this.grpDevicesCamerasLink.TabStop = false;
            // 
            // grdDevicesCamerasLink
            // 
            this.grdDevicesCamerasLink.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdDevicesCamerasLink.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdDevicesCamerasLink.Location = new System.Drawing.Point(3, 16);
            this.grdDevicesCamerasLink.Name = "grdDevicesCamerasLink";
            this.grdDevicesCamerasLink.Size = new System.Drawing.Size(682, 231);
            this.grdDevicesCamerasLink.TabIndex = 3;
            this.grdDevicesCamerasLink.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdDevicesCamerasLink_CellValueChanged);
            this.grdDevicesCamerasLink.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdDevicesCamerasLink_CellDoubleClick);
            this.grdDevicesCamerasLink.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.grdDevicesCamerasLink_RowValidating);
            this.grdDevicesCamerasLink.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdDevicesCamerasLink_CellContentDoubleClick);
            this.grdDevicesCamerasLink.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdDevicesCamerasLink_RowValidated);
            this.grdDevicesCamerasLink.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.grdDevicesCamerasLink_DataError);
            this.grdDevicesCamerasLink.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdDevicesCamerasLink_CellContentClick);
            // 
            // frmDevicesCamerasLink
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(694, 500);
            this.ControlBox = false;
            this.Controls.Add(this.toolStripContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDevicesCamerasLink";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Devices / Cameras Link";
            this.Load += new System.EventHandler(this.frmDevicesCamerasLink_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmDevicesCamerasLink_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmDevicesCamerasLink_FormClosing);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ContentPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.grpExistCameraList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdCameraList)).EndInit();
            this.cmnCameraList.ResumeLayout(false);
            this.grpExistDeviceList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdDeviceList)).EndInit();
            this.cmnDeviceList.ResumeLayout(false);
            this.grpDevicesCamerasLink.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdDevicesCamerasLink)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.GroupBox grpExistDeviceList;
        private System.Windows.Forms.DataGridView grdDeviceList;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.ContextMenuStrip cmnDeviceList;
        private System.Windows.Forms.ToolStripMenuItem cmnDeviceListRefresh;
        private System.Windows.Forms.ToolStripMenuItem cmnDeviceListClear;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem cmnDeviceListClientLoopTest;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem cmnDeviceListSelectAll;
        private System.Windows.Forms.ToolStripMenuItem cmnDeviceListDeselectAll;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.GroupBox grpExistCameraList;
        private System.Windows.Forms.DataGridView grdCameraList;
        private System.Windows.Forms.ContextMenuStrip cmnCameraList;
        private System.Windows.Forms.ToolStripMenuItem cmnCameraListRefresh;
        private System.Windows.Forms.ToolStripMenuItem cmnCameraListClear;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem cmnCameraListClientLoopTest;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem cmnCameraListSelectAll;
        private System.Windows.Forms.ToolStripMenuItem cmnCameraListDeselectAll;
        private System.Windows.Forms.GroupBox grpDevicesCamerasLink;
        private System.Windows.Forms.DataGridView grdDevicesCamerasLink;
        private System.Windows.Forms.Button btnValidate;
    }
}
