namespace RaldeRio
{
    partial class frmSynchronizationSelectTargets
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSynchronizationSelectTargets));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnSelect = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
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
            this.lblMessage = new System.Windows.Forms.Label();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.grpExistDeviceList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDeviceList)).BeginInit();
            this.cmnDeviceList.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.tableLayoutPanel1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(342, 293);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(342, 318);
            this.toolStripContainer1.TabIndex = 0;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.grpExistDeviceList, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(342, 293);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.btnSelect);
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 277);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(336, 38);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(3, 3);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(105, 32);
            this.btnSelect.TabIndex = 6;
            this.btnSelect.Text = "&Select";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(114, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(105, 32);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // grpExistDeviceList
            // 
            this.grpExistDeviceList.Controls.Add(this.grdDeviceList);
            this.grpExistDeviceList.Controls.Add(this.lblMessage);
            this.grpExistDeviceList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpExistDeviceList.Location = new System.Drawing.Point(3, 3);
            this.grpExistDeviceList.Name = "grpExistDeviceList";
            this.grpExistDeviceList.Size = new System.Drawing.Size(336, 268);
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
            this.grdDeviceList.Size = new System.Drawing.Size(330, 230);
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
            // 
            // cmnDeviceListSelectAll
            // 
            this.cmnDeviceListSelectAll.Image = ((System.Drawing.Image)(resources.GetObject("cmnDeviceListSelectAll.Image")));
            this.cmnDeviceListSelectAll.Name = "cmnDeviceListSelectAll";
            this.cmnDeviceListSelectAll.Size = new System.Drawing.Size(151, 22);
            this.cmnDeviceListSelectAll.Text = "&Select All";
            this.cmnDeviceListSelectAll.Click += new System.EventHandler(this.cmnDeviceListSelectAll_Click);
            // 
            // cmnDeviceListDeselectAll
            // 
            this.cmnDeviceListDeselectAll.Image = ((System.Drawing.Image)(resources.GetObject("cmnDeviceListDeselectAll.Image")));
            this.cmnDeviceListDeselectAll.Name = "cmnDeviceListDeselectAll";
            this.cmnDeviceListDeselectAll.Size = new System.Drawing.Size(151, 22);
            this.cmnDeviceListDeselectAll.Text = "&Deselect All";
            this.cmnDeviceListDeselectAll.Click += new System.EventHandler(this.cmnDeviceListDeselectAll_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.AutoEllipsis = true;
            this.lblMessage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblMessage.Location = new System.Drawing.Point(3, 246);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(330, 19);
            this.lblMessage.TabIndex = 3;
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmSynchronizationSelectTargets
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(342, 318);
            this.ControlBox = false;
            this.Controls.Add(this.toolStripContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSynchronizationSelectTargets";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Targets";
            this.Load += new System.EventHandler(this.frmSynchronizationSelectTargets_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmSynchronizationSelectTargets_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSynchronizationSelectTargets_FormClosing);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ContentPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.grpExistDeviceList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdDeviceList)).EndInit();
            this.cmnDeviceList.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.GroupBox grpExistDeviceList;
        private System.Windows.Forms.ContextMenuStrip cmnDeviceList;
        private System.Windows.Forms.ToolStripMenuItem cmnDeviceListRefresh;
        private System.Windows.Forms.ToolStripMenuItem cmnDeviceListClear;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem cmnDeviceListClientLoopTest;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem cmnDeviceListSelectAll;
        private System.Windows.Forms.ToolStripMenuItem cmnDeviceListDeselectAll;
        private System.Windows.Forms.DataGridView grdDeviceList;
        private System.Windows.Forms.Label lblMessage;
    }
}
