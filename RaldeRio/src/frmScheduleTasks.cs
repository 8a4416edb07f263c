/*
 * Lets the user view, add, change and delete scheduled tasks that CScheduleTasksItemsProperty
 * keeps in a file under the application's startup folder, and shows them in a grid bound to a
 * DataTable. The constructor builds the table and fills the combo boxes from resources before it
 * loads rows and resets the input fields; the loader and the reset both rely on that order. Add
 * and Edit each take two clicks: the first unlocks the field group and relabels the buttons as
 * save and cancel, the second validates, reads the whole file, changes the list and writes it all
 * back before reloading the grid. Close either cancels the pending mode or shuts the form,
 * reporting OK only when an add, edit or delete reached its write step. Hidden grid columns keep
 * the raw stored values so Edit can put a row back into the controls.
 */
namespace RaldeRio
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Threading;
    using System.Windows.Forms;
    using PADataCenterCommon;
    using CalroVia;

    public class frmScheduleTasks : Form
    {
        /// <summary>
        /// This and the next three fields are filled only through the write-only properties at the
        /// end of the class.
        /// </summary>
        private string sServerIP;
        private ushort usServerPort;
        private int nReconnectingTimeout;
        private bool bResolveConnectionMigraine;
        /// <summary>
        /// Backing table for grdScheduleTasks. UpdateDataViewStructure creates it once and
        /// UpdateDataView refills it row by row, so it must exist before the first UpdateDataView
        /// call.
        /// </summary>
        private DataTable dtScheduleTasksItems;
        /// <summary>
        /// Becomes true once an add, edit or delete has reached its write to the file, whether or
        /// not that write reported an error. btnClose_Click turns it into DialogResult.OK, and
        /// otherwise into Cancel.
        /// </summary>
        private bool bScheduleTasksItemsChanged;
        /// <summary>
        /// True from the first Add click until a successful save or a cancel through Close. While
        /// it is set, btnAdd acts as Save and btnClose as Cancel.
        /// </summary>
        private bool bAddingNewRecord;
        /// <summary>
        /// Edit counterpart of bAddingNewRecord. The two are never set together, because entering
        /// either mode disables the other mode's button until UpdateDataView enables it again.
        /// </summary>
        private bool bEditingExistRecord;
        private IContainer components;
        private ToolStripContainer toolStripContainer1;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button btnAdd;
        private Button btnEdit;
        private Button btnDelete;
        private Panel panel2;
        private Button btnClose;
        private DataGridView grdScheduleTasks;
        private GroupBox grpFields;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel3;
        private FlowLayoutPanel flowLayoutPanel4;
        private Label lblMonth;
        private ComboBox cmbMonth;
        private FlowLayoutPanel flowLayoutPanel3;
        private Label lblScheduleTaskName;
        private TextBox txtScheduleTaskName;
        private Label lblDay;
        private ComboBox cmbDay;
        private FlowLayoutPanel flowLayoutPanel2;
        private CheckBox chkActivate;
        private FlowLayoutPanel flowLayoutPanel6;
        private Label lblTimeInterval;
        private TextBox txtTimeInterval;
        private FlowLayoutPanel flowLayoutPanel10;
        private Label lblScheduleTaskType;
        private ComboBox cmbScheduleTaskType;
        private GroupBox grpTiming;
        private TableLayoutPanel tableLayoutPanel4;
        private RadioButton optTimeSpecified;
        private RadioButton optPeriodicTime;
        private FlowLayoutPanel flowLayoutPanel5;
        private Label lblEvery;
        private GroupBox grpExportData;
        private NumericUpDown nudPeriodicTimeValue;
        private ComboBox cmbPeriodicTimeUnit;
        private TableLayoutPanel tableLayoutPanel5;
        private Label lblExportDataExportMarkFlag;
        private Label lblExportDataTemplateName;
        private ComboBox cmbExportDataTemplateName;
        private ComboBox cmbExportDataExportMarkFlag;
        /// <summary>
        /// Trimmed name of the row that was loaded when edit mode began. The save step finds the
        /// stored record by this name, which lets the user rename the task in txtScheduleTaskName.
        /// </summary>
        private string sEditingItemName = "";

        /// <summary>
        /// Construction order is fixed: control texts first, then the table, combo items and
        /// template list, then the rows, then the field defaults.
        /// </summary>
        public frmScheduleTasks()
        {
            this.InitializeComponent();
            // Mirrors the whole form when the current thread's culture writes right to left.
            if (Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft)
            {
                base.RightToLeft = RightToLeft.Yes;
            }
            // Lets pending window messages be processed before the resource and file work below
            // runs on the UI thread.
            Application.DoEvents();
            this.UpdateLayoutResource();
            // Creates dtScheduleTasksItems and fills the combo boxes. UpdateDataView clears that
            // table's rows and SetFieldsToDefault selects combo indexes up to 7, so both depend on
            // this call having run first.
            this.UpdateDataViewStructure();
            // Loads the rows and sets which buttons are enabled. The field group ends up disabled
            // until Add or Edit is clicked.
            this.UpdateDataView();
            // Selecting task type index 0 here is what first makes grpExportData visible, through
            // cmbScheduleTaskType_SelectedIndexChanged.
            this.SetFieldsToDefault();
        }

        /// <summary>
        /// Two-state handler. Outside add mode it enters add mode; inside add mode it validates the
        /// fields and, when every check passes, appends a new task to the stored list. Each check
        /// runs only while bCheck is still true, so only the first failing check shows a message
        /// and takes focus. A failed validation leaves the form in add mode so the user can correct
        /// the input.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            bool bCheck = false;
            ResourceManager manager = new ResourceManager("RaldeRio.Properties.RaldeRio", Assembly.GetExecutingAssembly());
            manager.IgnoreCase = false;
            // Entering add mode disables btnEdit and btnDelete, so no stored row can change while
            // the new record is pending.
            if (!this.bAddingNewRecord)
            {
                this.bAddingNewRecord = true;
                // Button captions come from resources keyed by the control's Name plus a suffix,
                // here _save and _cancel. The plain Name key restores the normal caption after a
                // save or a cancel.
                this.btnAdd.Text = manager.GetObject(this.btnAdd.Name + "_save").ToString();
                this.btnClose.Text = manager.GetObject(this.btnClose.Name + "_cancel").ToString();
                this.btnEdit.Enabled = false;
                this.btnDelete.Enabled = false;
                this.grpFields.Enabled = true;
                // Starts the new record from the same defaults used after each save.
                this.SetFieldsToDefault();
            }
            else
            {
                bCheck = true;
                // The name is checked after trimming, so a name made only of spaces is rejected.
                // The text box accepts at most 50 characters.
                if (this.txtScheduleTaskName.Text.Trim().Length == 0)
                {
                    MessageBox.Show(manager.GetObject("message_invalid_schedule_name").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    bCheck = false;
                    this.txtScheduleTaskName.Focus();
                }
                // The time list matters only for specified timing. Periodic tasks skip this whole
                // block, and whatever text is in the box is not stored for them.
                if (bCheck && this.optTimeSpecified.Checked)
                {
                    // Entries are separated by commas, and each entry is H or H:M. For example "9,
                    // 14:5" splits into "9" and " 14:5" and is rewritten as "09:00, 14:05". Split
                    // always returns at least one element, so an empty box gives one empty entry,
                    // which then fails to parse.
                    string[] strTimes = this.txtTimeInterval.Text.Trim().Split(new char[] { ',' });
                    string sFormattedTimes = "";
                    bool bTimeAdded = false;
                    if (strTimes.Length >= 1)
                    {
                        foreach (string sTime in strTimes)
                        {
                            string[] strParts = sTime.Split(new char[] { ':' });
                            // A bare hour must be 0 to 23 and is stored with the minutes set to
                            // 00.
                            if (strParts.Length == 1)
                            {
                                try
                                {
                                    // byte.Parse throws on empty text, non-digits and values above
                                    // 255, and the catch turns any of these into an invalid list.
                                    // Spaces around the number are accepted, which is why entries
                                    // that follow ", " still parse.
                                    byte byHour = byte.Parse(strParts[0]);
                                    if (byHour <= 23)
                                    {
                                        if (bTimeAdded)
                                        {
                                            sFormattedTimes = sFormattedTimes + ", ";
                                        }
                                        // ToString adds no padding, so PadLeft makes a
                                        // single-digit hour two characters long: 7 becomes 07.
                                        sFormattedTimes = sFormattedTimes + byHour.ToString().Trim().PadLeft(2, '0');
                                        sFormattedTimes = sFormattedTimes + ":00";
                                        bTimeAdded = true;
                                    }
                                    else
                                    {
                                        bCheck = false;
                                        break;
                                    }
                                }
                                catch
                                {
                                    bCheck = false;
                                    break;
                                }
                            }
                            else if (strParts.Length == 2)
                            {
                                try
                                {
                                    // An H:M entry needs an hour from 0 to 23 and a minute from 0
                                    // to 59. "24:00" and "8:60" fail the range test, and "8:x"
                                    // fails inside byte.Parse.
                                    byte byHour = byte.Parse(strParts[0]);
                                    byte byMinute = byte.Parse(strParts[1]);
                                    if ((byHour <= 23) && (byMinute <= 59))
                                    {
                                        if (bTimeAdded)
                                        {
                                            sFormattedTimes = sFormattedTimes + ", ";
                                        }
                                        sFormattedTimes = sFormattedTimes + byHour.ToString().Trim().PadLeft(2, '0');
                                        sFormattedTimes = sFormattedTimes + ":";
                                        sFormattedTimes = sFormattedTimes + byMinute.ToString().Trim().PadLeft(2, '0');
                                        bTimeAdded = true;
                                    }
                                    else
                                    {
                                        bCheck = false;
                                        break;
                                    }
                                }
                                catch
                                {
                                    bCheck = false;
                                    break;
                                }
                            }
                            else
                            {
                                // Three or more parts, such as "1:2:3", make the whole list
                                // invalid.
                                bCheck = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        bCheck = false;
                    }
                    if (bCheck)
                    {
                        // On success the box is overwritten with the normalised list, and that
                        // text is what gets saved below.
                        this.txtTimeInterval.Text = sFormattedTimes;
                    }
                    else
                    {
                        // The first bad entry ends the loop. The box keeps the user's original
                        // text so it can be corrected.
                        MessageBox.Show(manager.GetObject("message_invalid_time_interval").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.txtTimeInterval.Focus();
                    }
                }
                // A template must be picked even though only one task type exists.
                // SetFieldsToDefault clears the choice to -1, so every new record needs an
                // explicit selection.
                if (bCheck && (this.cmbExportDataTemplateName.SelectedIndex < 0))
                {
                    MessageBox.Show(manager.GetObject("message_no_template_name_is_selected").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    bCheck = false;
                    this.cmbExportDataTemplateName.Focus();
                }
                if (bCheck)
                {
                    // The file is read again on every save instead of taking the rows from the
                    // grid, so the duplicate check and the write both work on the stored list.
                    CARRAYLIST scheduletasksitemsArray = new CARRAYLIST();
                    CScheduleTasksItemsProperty property = new CScheduleTasksItemsProperty();
                    object oMessage = null;
                    // When no file exists the list stays empty, so the write below saves just the
                    // new task. A file that cannot be read stops the save, so it is not rewritten
                    // without the tasks it could not read.
                    if (property.CheckScheduleTasksItemsPropertyFileExist(Application.StartupPath, ref oMessage))
                    {
                        if (!property.ReadScheduleTasksItemsPropertyFile(Application.StartupPath, scheduletasksitemsArray, ref oMessage) && (oMessage.ToString().Trim().Length != 0))
                        {
                            MessageBox.Show(oMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            bCheck = false;
                        }
                        // Names are compared case-insensitively against the trimmed typed name.
                        // With "Backup" stored, typing "backup " is rejected as a duplicate.
                        for (int i = 0; i < scheduletasksitemsArray.Count; i++)
                        {
                            CScheduleTasksItems oItem = (CScheduleTasksItems) scheduletasksitemsArray[i];
                            if (oItem.sScheduleTaskName.ToLower().Equals(this.txtScheduleTaskName.Text.Trim().ToLower()))
                            {
                                MessageBox.Show(manager.GetObject("message_schedule_name_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                bCheck = false;
                                this.txtScheduleTaskName.Focus();
                                break;
                            }
                            // Processes pending window messages on each pass of the loop.
                            Application.DoEvents();
                        }
                    }
                    else if (oMessage.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(oMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    // Reached only when validation passed and the read, if there was one, did not
                    // stop the save.
                    if (bCheck)
                    {
                        CScheduleTasksItems oNewItem = new CScheduleTasksItems();
                        oNewItem.bActivate = this.chkActivate.Checked;
                        oNewItem.sScheduleTaskName = this.txtScheduleTaskName.Text.Trim();
                        // Index 0 is the only task type listed, so it maps to EXPORT_DATA. Any
                        // other index would leave the type unset here.
                        switch (this.cmbScheduleTaskType.SelectedIndex)
                        {
                            case 0:
                                oNewItem.enScheduleTaskType = EScheduleTaskType.EXPORT_DATA;
                                break;
                        }
                        // Only the fields of the chosen timing are filled; the other timing's
                        // fields are not set on this item.
                        oNewItem.bSpecifiedTime = this.optTimeSpecified.Checked;
                        if (this.optTimeSpecified.Checked)
                        {
                            // Month and day are stored as combo indexes, with index 0 being the
                            // "all" entry that UpdateDataViewStructure adds first. UpdateDataView
                            // later reads these bytes back as EMonthType and EDayType.
                            oNewItem.byMonth = (byte) this.cmbMonth.SelectedIndex;
                            oNewItem.byDay = (byte) this.cmbDay.SelectedIndex;
                            oNewItem.sTimeInterval = this.txtTimeInterval.Text.Trim();
                        }
                        else
                        {
                            // The designer limits the spinner to 1 through 59, so the cast to byte
                            // keeps the value. The unit is the index 0, 1 or 2 of the second,
                            // minute and hour entries.
                            oNewItem.byPeriodicTimeValue = (byte) this.nudPeriodicTimeValue.Value;
                            oNewItem.byPeriodicTimeUnit = (byte) this.cmbPeriodicTimeUnit.SelectedIndex;
                        }
                        // SelectedItem is not null here, because the template check above required
                        // an index of 0 or more.
                        oNewItem.sTemplateName = this.cmbExportDataTemplateName.SelectedItem.ToString().Trim();
                        // Combo index n becomes the single bit 1 << n: index 0 gives 1, index 2
                        // gives 4, and the default index 7 gives 0x80. btnEdit_Click reverses this
                        // mapping when it loads a row.
                        switch (this.cmbExportDataExportMarkFlag.SelectedIndex)
                        {
                            case 0:
                                oNewItem.byExportFlagMask = 1;
                                break;

                            case 1:
                                oNewItem.byExportFlagMask = 2;
                                break;

                            case 2:
                                oNewItem.byExportFlagMask = 4;
                                break;

                            case 3:
                                oNewItem.byExportFlagMask = 8;
                                break;

                            case 4:
                                oNewItem.byExportFlagMask = 0x10;
                                break;

                            case 5:
                                oNewItem.byExportFlagMask = 0x20;
                                break;

                            case 6:
                                oNewItem.byExportFlagMask = 0x40;
                                break;

                            case 7:
                                oNewItem.byExportFlagMask = 0x80;
                                break;
                        }
                        // The new task goes at the end of the list read from the file, so it
                        // appears last in the grid after the reload.
                        scheduletasksitemsArray.Add(oNewItem);
                        // The whole list is written back. A write error is shown, but the form
                        // still leaves add mode below.
                        if (!property.WriteScheduleTasksItemsPropertyFile(Application.StartupPath, scheduletasksitemsArray, ref oMessage) && (oMessage.ToString().Trim().Length != 0))
                        {
                            MessageBox.Show(oMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        // Set after the write attempt, whatever its result.
                        this.bScheduleTasksItemsChanged = true;
                        this.bAddingNewRecord = false;
                        this.btnAdd.Text = manager.GetObject(this.btnAdd.Name).ToString();
                        this.btnClose.Text = manager.GetObject(this.btnClose.Name).ToString();
                        // Reloading re-enables btnEdit and btnDelete when rows exist and disables
                        // the field group again.
                        this.UpdateDataView();
                        this.SetFieldsToDefault();
                    }
                }
            }
        }

        /// <summary>
        /// In add or edit mode this button acts as Cancel: nothing is written, the captions are
        /// restored, and the grid and fields are reloaded. Outside those modes it closes the form.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            ResourceManager manager = new ResourceManager("RaldeRio.Properties.RaldeRio", Assembly.GetExecutingAssembly());
            manager.IgnoreCase = false;
            // UpdateDataView re-enables the buttons that add mode disabled, which is why the grid
            // is reloaded even though no data changed.
            if (this.bAddingNewRecord)
            {
                this.bAddingNewRecord = false;
                this.btnAdd.Text = manager.GetObject(this.btnAdd.Name).ToString();
                this.btnClose.Text = manager.GetObject(this.btnClose.Name).ToString();
                this.UpdateDataView();
                this.SetFieldsToDefault();
            }
            else if (this.bEditingExistRecord)
            {
                // Only btnEdit's caption needs restoring here, since edit mode never relabels
                // btnAdd.
                this.bEditingExistRecord = false;
                this.btnEdit.Text = manager.GetObject(this.btnEdit.Name).ToString();
                this.btnClose.Text = manager.GetObject(this.btnClose.Name).ToString();
                this.UpdateDataView();
                this.SetFieldsToDefault();
            }
            else
            {
                // OK tells the caller that at least one write was attempted while the form was
                // open; Cancel means none was.
                if (this.bScheduleTasksItemsChanged)
                {
                    base.DialogResult = DialogResult.OK;
                }
                else
                {
                    base.DialogResult = DialogResult.Cancel;
                }
                base.Close();
            }
        }

        /// <summary>
        /// Deletes the task behind every selected row after a confirmation. It reads the stored
        /// list, removes matches by name and writes the rest back.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            ResourceManager manager = new ResourceManager("RaldeRio.Properties.RaldeRio", Assembly.GetExecutingAssembly());
            manager.IgnoreCase = false;
            bool bCheck = true;
            DataGridViewSelectedRowCollection selectedRows = this.grdScheduleTasks.SelectedRows;
            // Several rows may be deleted at once. With none selected, a message is shown and
            // nothing else happens.
            if (selectedRows.Count <= 0)
            {
                MessageBox.Show(manager.GetObject("message_no_schedule_property_selected").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                bCheck = false;
            }
            else if (MessageBox.Show(manager.GetObject("message_confirm_schedule_property_deletion").ToString(), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                bCheck = false;
            }
            if (bCheck)
            {
                // As in the add path, the list comes from the file, not from the grid.
                CARRAYLIST scheduletasksitemsArray = new CARRAYLIST();
                CScheduleTasksItemsProperty property = new CScheduleTasksItemsProperty();
                object oMessage = null;
                if (property.CheckScheduleTasksItemsPropertyFileExist(Application.StartupPath, ref oMessage))
                {
                    // A file that cannot be read is left as it is: nothing is deleted.
                    if (!property.ReadScheduleTasksItemsPropertyFile(Application.StartupPath, scheduletasksitemsArray, ref oMessage) && (oMessage.ToString().Trim().Length != 0))
                    {
                        MessageBox.Show(oMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                }
                else if (oMessage.ToString().Trim().Length != 0)
                {
                    MessageBox.Show(oMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                // Each selected row removes at most one task: the first one with the same name.
                foreach (DataGridViewRow row in selectedRows)
                {
                    CScheduleTasksItems oFoundItem = null;
                    for (int i = 0; i < scheduletasksitemsArray.Count; i++)
                    {
                        CScheduleTasksItems oItem = (CScheduleTasksItems) scheduletasksitemsArray[i];
                        // This comparison is exact and case-sensitive, unlike the name checks in
                        // add and edit. It matches because names are stored trimmed and the grid
                        // shows them trimmed. A row whose name is no longer in the file is
                        // skipped.
                        if (oItem.sScheduleTaskName.Equals(row.Cells["ScheduleTaskName"].Value.ToString().Trim()))
                        {
                            oFoundItem = oItem;
                            break;
                        }
                        Application.DoEvents();
                    }
                    if (oFoundItem != null)
                    {
                        scheduletasksitemsArray.Remove(oFoundItem);
                    }
                    Application.DoEvents();
                }
                // The remaining list is written even when no row matched. If the file did not
                // exist, the list is empty and that empty list is written.
                if (!property.WriteScheduleTasksItemsPropertyFile(Application.StartupPath, scheduletasksitemsArray, ref oMessage) && (oMessage.ToString().Trim().Length != 0))
                {
                    MessageBox.Show(oMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                // Marked as changed even if nothing was removed.
                this.bScheduleTasksItemsChanged = true;
                this.UpdateDataView();
                this.SetFieldsToDefault();
            }
        }

        /// <summary>
        /// Two-state handler like btnAdd_Click. The first click loads exactly one selected row into
        /// the fields and enters edit mode; the second validates the fields and replaces the stored
        /// record that has the original name.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            ResourceManager manager = new ResourceManager("RaldeRio.Properties.RaldeRio", Assembly.GetExecutingAssembly());
            manager.IgnoreCase = false;
            bool bCheck = false;
            if (!this.bEditingExistRecord)
            {
                bCheck = true;
                DataGridViewSelectedRowCollection selectedRows = this.grdScheduleTasks.SelectedRows;
                // Zero selected rows and several selected rows both fall under this check and show
                // the same message.
                if (selectedRows.Count != 1)
                {
                    MessageBox.Show(manager.GetObject("message_more_schedule_property_selected").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    bCheck = false;
                }
                else
                {
                    // The fields are filled from the hidden value columns rather than the
                    // translated display columns, so the stored values come back unchanged.
                    this.chkActivate.Checked = (bool) selectedRows[0].Cells["Activate"].Value;
                    this.txtScheduleTaskName.Text = selectedRows[0].Cells["ScheduleTaskName"].Value.ToString().Trim();
                    this.sEditingItemName = selectedRows[0].Cells["ScheduleTaskName"].Value.ToString().Trim();
                    switch (((EScheduleTaskType) selectedRows[0].Cells["ScheduleTaskTypeValue"].Value))
                    {
                        case EScheduleTaskType.EXPORT_DATA:
                            this.cmbScheduleTaskType.SelectedIndex = 0;
                            break;
                    }
                    // UpdateDataView fills MonthValue and DayValue only for specified timing, and
                    // PeriodicTimeValue and PeriodicTimeUnit only for periodic timing. Each branch
                    // therefore reads only columns that hold a value for this row; the other set
                    // is empty in the table.
                    if ((bool) selectedRows[0].Cells["TimingValue"].Value)
                    {
                        // Checking a radio button raises the CheckedChanged handlers, which switch
                        // which timing controls are enabled.
                        this.optTimeSpecified.Checked = true;
                        this.cmbMonth.SelectedIndex = (byte) selectedRows[0].Cells["MonthValue"].Value;
                        this.cmbDay.SelectedIndex = (byte) selectedRows[0].Cells["DayValue"].Value;
                        this.txtTimeInterval.Text = selectedRows[0].Cells["TimeInterval"].Value.ToString().Trim();
                    }
                    else
                    {
                        this.optPeriodicTime.Checked = true;
                        // PeriodicTimeValue was saved from the 1 to 59 spinner, so it lies inside
                        // the spinner's range when it is set back.
                        this.nudPeriodicTimeValue.Value = (byte) selectedRows[0].Cells["PeriodicTimeValue"].Value;
                        this.cmbPeriodicTimeUnit.SelectedIndex = (byte) selectedRows[0].Cells["PeriodicTimeUnit"].Value;
                    }
                    // The template is chosen by its name string, matching one of the items added
                    // by GetTemplateList.
                    this.cmbExportDataTemplateName.SelectedItem = selectedRows[0].Cells["TemplateName"].Value.ToString().Trim();
                    // Reverse of the 1 << n mapping used when saving: 0x10 selects index 4. A mask
                    // that is not one of these single bits leaves the combo as it was.
                    switch ((byte) selectedRows[0].Cells["ExportFlagMask"].Value)
                    {
                        case 1:
                            this.cmbExportDataExportMarkFlag.SelectedIndex = 0;
                            break;

                        case 2:
                            this.cmbExportDataExportMarkFlag.SelectedIndex = 1;
                            break;

                        case 4:
                            this.cmbExportDataExportMarkFlag.SelectedIndex = 2;
                            break;

                        case 8:
                            this.cmbExportDataExportMarkFlag.SelectedIndex = 3;
                            break;

                        case 0x10:
                            this.cmbExportDataExportMarkFlag.SelectedIndex = 4;
                            break;

                        case 0x20:
                            this.cmbExportDataExportMarkFlag.SelectedIndex = 5;
                            break;

                        case 0x40:
                            this.cmbExportDataExportMarkFlag.SelectedIndex = 6;
                            break;

                        case 0x80:
                            this.cmbExportDataExportMarkFlag.SelectedIndex = 7;
                            break;
                    }
                    // Edit mode disables btnAdd and btnDelete; btnEdit stays enabled because it
                    // now serves as the save button.
                    this.bEditingExistRecord = true;
                    this.btnEdit.Text = manager.GetObject(this.btnEdit.Name + "_save").ToString();
                    this.btnClose.Text = manager.GetObject(this.btnClose.Name + "_cancel").ToString();
                    this.btnAdd.Enabled = false;
                    this.btnDelete.Enabled = false;
                    this.grpFields.Enabled = true;
                }
            }
            else
            {
                // Save step: the same checks and time normalisation as in btnAdd_Click, followed
                // by a duplicate check that allows the task to keep or rename its own name.
                bCheck = true;
                if (this.txtScheduleTaskName.Text.Trim().Length == 0)
                {
                    MessageBox.Show(manager.GetObject("message_invalid_schedule_name").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    bCheck = false;
                    this.txtScheduleTaskName.Focus();
                }
                // Identical to the add path: entries in H or H:M form are rewritten as HH:MM and
                // joined by ", ".
                if (bCheck && this.optTimeSpecified.Checked)
                {
                    string[] strTimes = this.txtTimeInterval.Text.Trim().Split(new char[] { ',' });
                    string sFormattedTimes = "";
                    bool bTimeAdded = false;
                    if (strTimes.Length >= 1)
                    {
                        foreach (string sTime in strTimes)
                        {
                            string[] strParts = sTime.Split(new char[] { ':' });
                            if (strParts.Length == 1)
                            {
                                try
                                {
                                    byte byHour = byte.Parse(strParts[0]);
                                    if (byHour <= 23)
                                    {
                                        if (bTimeAdded)
                                        {
                                            sFormattedTimes = sFormattedTimes + ", ";
                                        }
                                        sFormattedTimes = sFormattedTimes + byHour.ToString().Trim().PadLeft(2, '0');
                                        sFormattedTimes = sFormattedTimes + ":00";
                                        bTimeAdded = true;
                                    }
                                    else
                                    {
                                        bCheck = false;
                                        break;
                                    }
                                }
                                catch
                                {
                                    bCheck = false;
                                    break;
                                }
                            }
                            else if (strParts.Length == 2)
                            {
                                try
                                {
                                    byte byHour = byte.Parse(strParts[0]);
                                    byte byMinute = byte.Parse(strParts[1]);
                                    if ((byHour <= 23) && (byMinute <= 59))
                                    {
                                        if (bTimeAdded)
                                        {
                                            sFormattedTimes = sFormattedTimes + ", ";
                                        }
                                        sFormattedTimes = sFormattedTimes + byHour.ToString().Trim().PadLeft(2, '0');
                                        sFormattedTimes = sFormattedTimes + ":";
                                        sFormattedTimes = sFormattedTimes + byMinute.ToString().Trim().PadLeft(2, '0');
                                        bTimeAdded = true;
                                    }
                                    else
                                    {
                                        bCheck = false;
                                        break;
                                    }
                                }
                                catch
                                {
                                    bCheck = false;
                                    break;
                                }
                            }
                            else
                            {
                                bCheck = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        bCheck = false;
                    }
                    if (bCheck)
                    {
                        this.txtTimeInterval.Text = sFormattedTimes;
                    }
                    else
                    {
                        MessageBox.Show(manager.GetObject("message_invalid_time_interval").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.txtTimeInterval.Focus();
                    }
                }
                if (bCheck && (this.cmbExportDataTemplateName.SelectedIndex < 0))
                {
                    MessageBox.Show(manager.GetObject("message_no_template_name_is_selected").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    bCheck = false;
                    this.cmbExportDataTemplateName.Focus();
                }
                if (bCheck)
                {
                    // oFoundItem will hold the stored record for sEditingItemName. If it stays
                    // null, nothing is written.
                    CScheduleTasksItems oFoundItem = null;
                    CARRAYLIST scheduletasksitemsArray = new CARRAYLIST();
                    CScheduleTasksItemsProperty property = new CScheduleTasksItemsProperty();
                    object oMessage = null;
                    if (property.CheckScheduleTasksItemsPropertyFileExist(Application.StartupPath, ref oMessage))
                    {
                        if (!property.ReadScheduleTasksItemsPropertyFile(Application.StartupPath, scheduletasksitemsArray, ref oMessage) && (oMessage.ToString().Trim().Length != 0))
                        {
                            MessageBox.Show(oMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        for (int i = 0; i < scheduletasksitemsArray.Count; i++)
                        {
                            CScheduleTasksItems oItem = (CScheduleTasksItems) scheduletasksitemsArray[i];
                            // The first stored task whose name matches the original name, ignoring
                            // case, is the one that will be replaced.
                            if (oItem.sScheduleTaskName.ToLower().Equals(this.sEditingItemName.ToLower()) && (oFoundItem == null))
                            {
                                oFoundItem = oItem;
                            }
                            // A clash counts only when the new name matches some other task's
                            // name. Renaming "Daily" to "DAILY" passes because it equals the
                            // original name, while renaming it to "Weekly" fails if "weekly" is
                            // stored.
                            if (oItem.sScheduleTaskName.ToLower().Equals(this.txtScheduleTaskName.Text.Trim().ToLower()) && !oItem.sScheduleTaskName.ToLower().Equals(this.sEditingItemName.ToLower()))
                            {
                                MessageBox.Show(manager.GetObject("message_schedule_name_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                bCheck = false;
                                this.txtScheduleTaskName.Focus();
                                break;
                            }
                            Application.DoEvents();
                        }
                    }
                    else if (oMessage.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(oMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    // If the original task is no longer in the file, or the file is missing,
                    // nothing is saved and the form stays in edit mode.
                    if (bCheck && (oFoundItem != null))
                    {
                        // A fresh item is built from the fields, the same way as in btnAdd_Click,
                        // instead of changing the found one.
                        CScheduleTasksItems oNewItem = new CScheduleTasksItems();
                        oNewItem.bActivate = this.chkActivate.Checked;
                        oNewItem.sScheduleTaskName = this.txtScheduleTaskName.Text.Trim();
                        switch (this.cmbScheduleTaskType.SelectedIndex)
                        {
                            case 0:
                                oNewItem.enScheduleTaskType = EScheduleTaskType.EXPORT_DATA;
                                break;
                        }
                        oNewItem.bSpecifiedTime = this.optTimeSpecified.Checked;
                        if (this.optTimeSpecified.Checked)
                        {
                            oNewItem.byMonth = (byte) this.cmbMonth.SelectedIndex;
                            oNewItem.byDay = (byte) this.cmbDay.SelectedIndex;
                            oNewItem.sTimeInterval = this.txtTimeInterval.Text.Trim();
                        }
                        else
                        {
                            oNewItem.byPeriodicTimeValue = (byte) this.nudPeriodicTimeValue.Value;
                            oNewItem.byPeriodicTimeUnit = (byte) this.cmbPeriodicTimeUnit.SelectedIndex;
                        }
                        oNewItem.sTemplateName = this.cmbExportDataTemplateName.SelectedItem.ToString().Trim();
                        switch (this.cmbExportDataExportMarkFlag.SelectedIndex)
                        {
                            case 0:
                                oNewItem.byExportFlagMask = 1;
                                break;

                            case 1:
                                oNewItem.byExportFlagMask = 2;
                                break;

                            case 2:
                                oNewItem.byExportFlagMask = 4;
                                break;

                            case 3:
                                oNewItem.byExportFlagMask = 8;
                                break;

                            case 4:
                                oNewItem.byExportFlagMask = 0x10;
                                break;

                            case 5:
                                oNewItem.byExportFlagMask = 0x20;
                                break;

                            case 6:
                                oNewItem.byExportFlagMask = 0x40;
                                break;

                            case 7:
                                oNewItem.byExportFlagMask = 0x80;
                                break;
                        }
                        // Remove followed by Add moves the edited task to the end of the list, so
                        // after the reload it appears last in the grid.
                        scheduletasksitemsArray.Remove(oFoundItem);
                        scheduletasksitemsArray.Add(oNewItem);
                        if (!property.WriteScheduleTasksItemsPropertyFile(Application.StartupPath, scheduletasksitemsArray, ref oMessage) && (oMessage.ToString().Trim().Length != 0))
                        {
                            MessageBox.Show(oMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        // As in the add path, these steps run after the write whatever it
                        // returned.
                        this.bScheduleTasksItemsChanged = true;
                        this.bEditingExistRecord = false;
                        this.btnEdit.Text = manager.GetObject(this.btnEdit.Name).ToString();
                        this.btnClose.Text = manager.GetObject(this.btnClose.Name).ToString();
                        this.UpdateDataView();
                        this.SetFieldsToDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the export settings group only for index 0, the export data type. Any other index,
        /// including -1, hides it.
        /// </summary>
        private void cmbScheduleTaskType_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (this.cmbScheduleTaskType.SelectedIndex)
            {
                case 0:
                    this.grpExportData.Visible = true;
                    return;
            }
            this.grpExportData.Visible = false;
        }

        /// <summary>
        /// Standard dispose: releases the components container, when one exists, before the base
        /// form disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void frmScheduleTasks_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void frmScheduleTasks_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void frmScheduleTasks_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fills the template combo with the base names of the .etp files directly inside the
        /// Template folder under the startup path.
        /// </summary>
        private void GetTemplateList()
        {
            try
            {
                string path = (Application.StartupPath + @"\Template");
                // If the folder is missing or cannot be read, GetFiles throws and the empty catch
                // swallows the error. The combo then keeps its previous items, because Clear has
                // not run yet.
                string[] files = Directory.GetFiles(path, "*.etp", SearchOption.TopDirectoryOnly);
                this.cmbExportDataTemplateName.Items.Clear();
                foreach (string sFile in files)
                {
                    // Cuts the folder path and its backslash from the front and the four-character
                    // ".etp" from the end. With a 15-character folder path and a 25-character file
                    // path ending in Sales.etp, the start is 16 and the length is 25 - 15 - 5 = 5,
                    // which gives Sales.
                    this.cmbExportDataTemplateName.Items.Add(sFile.Substring(path.Length + 1, (sFile.Length - path.Length) - 5));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Designer layout: grid, field group and button row are stacked in one table. The grid is
        /// read-only and lets the user neither add nor delete rows. The name box takes 50
        /// characters and the time list 1024. The periodic spinner runs from 1 to 59 and starts at
        /// 10, and grpExportData starts hidden. The form is a fixed dialog without a control box,
        /// centred on its parent, and UpdateLayoutResource replaces its English texts from
        /// resources.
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
            this.grdScheduleTasks = new System.Windows.Forms.DataGridView();
            this.grpFields = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblScheduleTaskName = new System.Windows.Forms.Label();
            this.txtScheduleTaskName = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.chkActivate = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel10 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblScheduleTaskType = new System.Windows.Forms.Label();
            this.cmbScheduleTaskType = new System.Windows.Forms.ComboBox();
            this.grpTiming = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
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
            this.grpExportData = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.lblExportDataExportMarkFlag = new System.Windows.Forms.Label();
            this.lblExportDataTemplateName = new System.Windows.Forms.Label();
            this.cmbExportDataTemplateName = new System.Windows.Forms.ComboBox();
            this.cmbExportDataExportMarkFlag = new System.Windows.Forms.ComboBox();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdScheduleTasks)).BeginInit();
            this.grpFields.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel10.SuspendLayout();
            this.grpTiming.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            this.flowLayoutPanel6.SuspendLayout();
            this.flowLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPeriodicTimeValue)).BeginInit();
            this.grpExportData.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.SuspendLayout();
            // toolStripContainer1
            this.toolStripContainer1.ContentPanel.Controls.Add(this.tableLayoutPanel1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(683, 483);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(683, 483);
            this.toolStripContainer1.TabIndex = 1;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // tableLayoutPanel1
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.grdScheduleTasks, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpFields, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 35.81781F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55.2795F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8.582834F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(683, 483);
            this.tableLayoutPanel1.TabIndex = 0;
            // flowLayoutPanel1
            this.flowLayoutPanel1.Controls.Add(this.btnAdd);
            this.flowLayoutPanel1.Controls.Add(this.btnEdit);
            this.flowLayoutPanel1.Controls.Add(this.btnDelete);
            this.flowLayoutPanel1.Controls.Add(this.panel2);
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 443);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(677, 37);
            this.flowLayoutPanel1.TabIndex = 3;
            // btnAdd
            this.btnAdd.Location = new System.Drawing.Point(3, 3);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(105, 32);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "&Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // btnEdit
            this.btnEdit.Location = new System.Drawing.Point(114, 3);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(105, 32);
            this.btnEdit.TabIndex = 1;
            this.btnEdit.Text = "&Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // btnDelete
            this.btnDelete.Location = new System.Drawing.Point(225, 3);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(105, 32);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "&Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // panel2
            this.panel2.Location = new System.Drawing.Point(336, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(48, 32);
            this.panel2.TabIndex = 4;
            // btnClose
            this.btnClose.Location = new System.Drawing.Point(390, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(105, 32);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // grdScheduleTasks
            this.grdScheduleTasks.AllowUserToAddRows = false;
            this.grdScheduleTasks.AllowUserToDeleteRows = false;
            this.grdScheduleTasks.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdScheduleTasks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdScheduleTasks.Location = new System.Drawing.Point(3, 3);
            this.grdScheduleTasks.Name = "grdScheduleTasks";
            this.grdScheduleTasks.ReadOnly = true;
            this.grdScheduleTasks.Size = new System.Drawing.Size(677, 167);
            this.grdScheduleTasks.TabIndex = 1;
            // grpFields
            this.grpFields.Controls.Add(this.tableLayoutPanel2);
            this.grpFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpFields.Location = new System.Drawing.Point(3, 176);
            this.grpFields.Name = "grpFields";
            this.grpFields.Size = new System.Drawing.Size(677, 261);
            this.grpFields.TabIndex = 2;
            this.grpFields.TabStop = false;
            // tableLayoutPanel2
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.grpTiming, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.grpExportData, 0, 2);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(671, 242);
            this.tableLayoutPanel2.TabIndex = 0;
            // tableLayoutPanel3
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel3, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel2, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel10, 2, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(665, 33);
            this.tableLayoutPanel3.TabIndex = 7;
            // flowLayoutPanel3
            this.flowLayoutPanel3.AutoSize = true;
            this.flowLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel3.Controls.Add(this.lblScheduleTaskName);
            this.flowLayoutPanel3.Controls.Add(this.txtScheduleTaskName);
            this.flowLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel3.Location = new System.Drawing.Point(80, 3);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(279, 27);
            this.flowLayoutPanel3.TabIndex = 1;
            // lblScheduleTaskName
            this.lblScheduleTaskName.AutoSize = true;
            this.lblScheduleTaskName.Location = new System.Drawing.Point(3, 0);
            this.lblScheduleTaskName.Name = "lblScheduleTaskName";
            this.lblScheduleTaskName.Size = new System.Drawing.Size(110, 13);
            this.lblScheduleTaskName.TabIndex = 1;
            this.lblScheduleTaskName.Text = "Schedule Task Name";
            // txtScheduleTaskName
            this.txtScheduleTaskName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtScheduleTaskName.Location = new System.Drawing.Point(119, 3);
            this.txtScheduleTaskName.MaxLength = 50;
            this.txtScheduleTaskName.Name = "txtScheduleTaskName";
            this.txtScheduleTaskName.Size = new System.Drawing.Size(157, 20);
            this.txtScheduleTaskName.TabIndex = 2;
            // flowLayoutPanel2
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this.chkActivate);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(71, 27);
            this.flowLayoutPanel2.TabIndex = 0;
            // chkActivate
            this.chkActivate.AutoSize = true;
            this.chkActivate.Location = new System.Drawing.Point(3, 3);
            this.chkActivate.Name = "chkActivate";
            this.chkActivate.Size = new System.Drawing.Size(65, 17);
            this.chkActivate.TabIndex = 0;
            this.chkActivate.Text = "Activate";
            this.chkActivate.UseVisualStyleBackColor = true;
            // flowLayoutPanel10
            this.flowLayoutPanel10.AutoSize = true;
            this.flowLayoutPanel10.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel10.Controls.Add(this.lblScheduleTaskType);
            this.flowLayoutPanel10.Controls.Add(this.cmbScheduleTaskType);
            this.flowLayoutPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel10.Location = new System.Drawing.Point(365, 3);
            this.flowLayoutPanel10.Name = "flowLayoutPanel10";
            this.flowLayoutPanel10.Size = new System.Drawing.Size(297, 27);
            this.flowLayoutPanel10.TabIndex = 6;
            // lblScheduleTaskType
            this.lblScheduleTaskType.AutoSize = true;
            this.lblScheduleTaskType.Location = new System.Drawing.Point(3, 0);
            this.lblScheduleTaskType.Name = "lblScheduleTaskType";
            this.lblScheduleTaskType.Size = new System.Drawing.Size(106, 13);
            this.lblScheduleTaskType.TabIndex = 4;
            this.lblScheduleTaskType.Text = "Schedule Task Type";
            // cmbScheduleTaskType
            this.cmbScheduleTaskType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbScheduleTaskType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbScheduleTaskType.FormattingEnabled = true;
            this.cmbScheduleTaskType.Location = new System.Drawing.Point(115, 3);
            this.cmbScheduleTaskType.Name = "cmbScheduleTaskType";
            this.cmbScheduleTaskType.Size = new System.Drawing.Size(113, 21);
            this.cmbScheduleTaskType.TabIndex = 5;
            this.cmbScheduleTaskType.SelectedIndexChanged += new System.EventHandler(this.cmbScheduleTaskType_SelectedIndexChanged);
            // grpTiming
            this.grpTiming.AutoSize = true;
            this.grpTiming.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpTiming.Controls.Add(this.tableLayoutPanel4);
            this.grpTiming.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpTiming.Location = new System.Drawing.Point(3, 42);
            this.grpTiming.Name = "grpTiming";
            this.grpTiming.Size = new System.Drawing.Size(665, 117);
            this.grpTiming.TabIndex = 8;
            this.grpTiming.TabStop = false;
            // tableLayoutPanel4
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel4.Controls.Add(this.flowLayoutPanel4, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.flowLayoutPanel6, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.optTimeSpecified, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.optPeriodicTime, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.flowLayoutPanel5, 1, 2);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 3;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.Size = new System.Drawing.Size(659, 98);
            this.tableLayoutPanel4.TabIndex = 0;
            // flowLayoutPanel4
            this.flowLayoutPanel4.AutoSize = true;
            this.flowLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel4.Controls.Add(this.lblMonth);
            this.flowLayoutPanel4.Controls.Add(this.cmbMonth);
            this.flowLayoutPanel4.Controls.Add(this.lblDay);
            this.flowLayoutPanel4.Controls.Add(this.cmbDay);
            this.flowLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel4.Location = new System.Drawing.Point(104, 3);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Size = new System.Drawing.Size(552, 27);
            this.flowLayoutPanel4.TabIndex = 2;
            // lblMonth
            this.lblMonth.AutoSize = true;
            this.lblMonth.Location = new System.Drawing.Point(3, 0);
            this.lblMonth.Name = "lblMonth";
            this.lblMonth.Size = new System.Drawing.Size(37, 13);
            this.lblMonth.TabIndex = 1;
            this.lblMonth.Text = "Month";
            // cmbMonth
            this.cmbMonth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMonth.FormattingEnabled = true;
            this.cmbMonth.Location = new System.Drawing.Point(46, 3);
            this.cmbMonth.Name = "cmbMonth";
            this.cmbMonth.Size = new System.Drawing.Size(123, 21);
            this.cmbMonth.TabIndex = 2;
            // lblDay
            this.lblDay.AutoSize = true;
            this.lblDay.Location = new System.Drawing.Point(175, 0);
            this.lblDay.Name = "lblDay";
            this.lblDay.Size = new System.Drawing.Size(26, 13);
            this.lblDay.TabIndex = 1;
            this.lblDay.Text = "Day";
            // cmbDay
            this.cmbDay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDay.FormattingEnabled = true;
            this.cmbDay.Location = new System.Drawing.Point(207, 3);
            this.cmbDay.Name = "cmbDay";
            this.cmbDay.Size = new System.Drawing.Size(113, 21);
            this.cmbDay.TabIndex = 2;
            // flowLayoutPanel6
            this.flowLayoutPanel6.AutoSize = true;
            this.flowLayoutPanel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel6.Controls.Add(this.lblTimeInterval);
            this.flowLayoutPanel6.Controls.Add(this.txtTimeInterval);
            this.flowLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel6.Location = new System.Drawing.Point(104, 36);
            this.flowLayoutPanel6.Name = "flowLayoutPanel6";
            this.flowLayoutPanel6.Size = new System.Drawing.Size(552, 26);
            this.flowLayoutPanel6.TabIndex = 4;
            // lblTimeInterval
            this.lblTimeInterval.AutoSize = true;
            this.lblTimeInterval.Location = new System.Drawing.Point(3, 0);
            this.lblTimeInterval.Name = "lblTimeInterval";
            this.lblTimeInterval.Size = new System.Drawing.Size(65, 13);
            this.lblTimeInterval.TabIndex = 1;
            this.lblTimeInterval.Text = "TimeInterval";
            // txtTimeInterval
            this.txtTimeInterval.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTimeInterval.Location = new System.Drawing.Point(74, 3);
            this.txtTimeInterval.MaxLength = 1024;
            this.txtTimeInterval.Name = "txtTimeInterval";
            this.txtTimeInterval.Size = new System.Drawing.Size(452, 20);
            this.txtTimeInterval.TabIndex = 2;
            // optTimeSpecified
            this.optTimeSpecified.AutoSize = true;
            this.optTimeSpecified.Location = new System.Drawing.Point(3, 3);
            this.optTimeSpecified.Name = "optTimeSpecified";
            this.optTimeSpecified.Size = new System.Drawing.Size(95, 17);
            this.optTimeSpecified.TabIndex = 0;
            this.optTimeSpecified.TabStop = true;
            this.optTimeSpecified.Text = "Time Specified";
            this.optTimeSpecified.UseVisualStyleBackColor = true;
            this.optTimeSpecified.CheckedChanged += new System.EventHandler(this.optTimeSpecified_CheckedChanged);
            // optPeriodicTime
            this.optPeriodicTime.AutoSize = true;
            this.optPeriodicTime.Location = new System.Drawing.Point(3, 68);
            this.optPeriodicTime.Name = "optPeriodicTime";
            this.optPeriodicTime.Size = new System.Drawing.Size(89, 17);
            this.optPeriodicTime.TabIndex = 1;
            this.optPeriodicTime.TabStop = true;
            this.optPeriodicTime.Text = "Periodic Time";
            this.optPeriodicTime.UseVisualStyleBackColor = true;
            this.optPeriodicTime.CheckedChanged += new System.EventHandler(this.optPeriodicTime_CheckedChanged);
            // flowLayoutPanel5
            this.flowLayoutPanel5.AutoSize = true;
            this.flowLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel5.Controls.Add(this.lblEvery);
            this.flowLayoutPanel5.Controls.Add(this.nudPeriodicTimeValue);
            this.flowLayoutPanel5.Controls.Add(this.cmbPeriodicTimeUnit);
            this.flowLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel5.Location = new System.Drawing.Point(104, 68);
            this.flowLayoutPanel5.Name = "flowLayoutPanel5";
            this.flowLayoutPanel5.Size = new System.Drawing.Size(552, 27);
            this.flowLayoutPanel5.TabIndex = 5;
            // lblEvery
            this.lblEvery.AutoSize = true;
            this.lblEvery.Location = new System.Drawing.Point(3, 0);
            this.lblEvery.Name = "lblEvery";
            this.lblEvery.Size = new System.Drawing.Size(34, 13);
            this.lblEvery.TabIndex = 2;
            this.lblEvery.Text = "Every";
            // nudPeriodicTimeValue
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
            // cmbPeriodicTimeUnit
            this.cmbPeriodicTimeUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbPeriodicTimeUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPeriodicTimeUnit.FormattingEnabled = true;
            this.cmbPeriodicTimeUnit.Location = new System.Drawing.Point(89, 3);
            this.cmbPeriodicTimeUnit.Name = "cmbPeriodicTimeUnit";
            this.cmbPeriodicTimeUnit.Size = new System.Drawing.Size(77, 21);
            this.cmbPeriodicTimeUnit.TabIndex = 4;
            // grpExportData
            this.grpExportData.Controls.Add(this.tableLayoutPanel5);
            this.grpExportData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpExportData.Location = new System.Drawing.Point(3, 165);
            this.grpExportData.Name = "grpExportData";
            this.grpExportData.Size = new System.Drawing.Size(665, 74);
            this.grpExportData.TabIndex = 9;
            this.grpExportData.TabStop = false;
            this.grpExportData.Visible = false;
            // tableLayoutPanel5
            this.tableLayoutPanel5.AutoSize = true;
            this.tableLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel5.ColumnCount = 2;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel5.Controls.Add(this.lblExportDataExportMarkFlag, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.lblExportDataTemplateName, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.cmbExportDataTemplateName, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.cmbExportDataExportMarkFlag, 1, 1);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 2;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel5.Size = new System.Drawing.Size(659, 55);
            this.tableLayoutPanel5.TabIndex = 0;
            // lblExportDataExportMarkFlag
            this.lblExportDataExportMarkFlag.AutoSize = true;
            this.lblExportDataExportMarkFlag.Location = new System.Drawing.Point(3, 27);
            this.lblExportDataExportMarkFlag.Name = "lblExportDataExportMarkFlag";
            this.lblExportDataExportMarkFlag.Size = new System.Drawing.Size(87, 13);
            this.lblExportDataExportMarkFlag.TabIndex = 4;
            this.lblExportDataExportMarkFlag.Text = "Export Mark Flag";
            // lblExportDataTemplateName
            this.lblExportDataTemplateName.AutoSize = true;
            this.lblExportDataTemplateName.Location = new System.Drawing.Point(3, 0);
            this.lblExportDataTemplateName.Name = "lblExportDataTemplateName";
            this.lblExportDataTemplateName.Size = new System.Drawing.Size(82, 13);
            this.lblExportDataTemplateName.TabIndex = 2;
            this.lblExportDataTemplateName.Text = "Template Name";
            // cmbExportDataTemplateName
            this.cmbExportDataTemplateName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExportDataTemplateName.FormattingEnabled = true;
            this.cmbExportDataTemplateName.Location = new System.Drawing.Point(96, 3);
            this.cmbExportDataTemplateName.Name = "cmbExportDataTemplateName";
            this.cmbExportDataTemplateName.Size = new System.Drawing.Size(177, 21);
            this.cmbExportDataTemplateName.TabIndex = 3;
            // cmbExportDataExportMarkFlag
            this.cmbExportDataExportMarkFlag.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExportDataExportMarkFlag.FormattingEnabled = true;
            this.cmbExportDataExportMarkFlag.Location = new System.Drawing.Point(96, 30);
            this.cmbExportDataExportMarkFlag.Name = "cmbExportDataExportMarkFlag";
            this.cmbExportDataExportMarkFlag.Size = new System.Drawing.Size(76, 21);
            this.cmbExportDataExportMarkFlag.TabIndex = 5;
            // frmScheduleTasks
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(683, 483);
            this.ControlBox = false;
            this.Controls.Add(this.toolStripContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmScheduleTasks";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Schedule Tasks";
            this.Load += new System.EventHandler(this.frmScheduleTasks_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmScheduleTasks_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmScheduleTasks_FormClosing);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ContentPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdScheduleTasks)).EndInit();
            this.grpFields.ResumeLayout(false);
            this.grpFields.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel10.ResumeLayout(false);
            this.flowLayoutPanel10.PerformLayout();
            this.grpTiming.ResumeLayout(false);
            this.grpTiming.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            this.flowLayoutPanel6.ResumeLayout(false);
            this.flowLayoutPanel6.PerformLayout();
            this.flowLayoutPanel5.ResumeLayout(false);
            this.flowLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPeriodicTimeValue)).EndInit();
            this.grpExportData.ResumeLayout(false);
            this.grpExportData.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Runs on any change of optPeriodicTime's Checked state, in either direction, and sets the
        /// timing controls without reading Checked. The specified-time controls are disabled and
        /// the periodic ones enabled.
        /// </summary>
        private void optPeriodicTime_CheckedChanged(object sender, EventArgs e)
        {
            this.cmbDay.Enabled = false;
            this.cmbMonth.Enabled = false;
            this.txtTimeInterval.Enabled = false;
            this.nudPeriodicTimeValue.Enabled = true;
            this.cmbPeriodicTimeUnit.Enabled = true;
        }

        /// <summary>
        /// Mirror of optPeriodicTime_CheckedChanged. It also runs on both check and uncheck, and it
        /// does not look at Checked either.
        /// </summary>
        private void optTimeSpecified_CheckedChanged(object sender, EventArgs e)
        {
            this.cmbDay.Enabled = true;
            this.cmbMonth.Enabled = true;
            this.txtTimeInterval.Enabled = true;
            this.nudPeriodicTimeValue.Enabled = false;
            this.cmbPeriodicTimeUnit.Enabled = false;
        }

        /// <summary>
        /// Resets every input field for a new record; it is also called after each save, cancel and
        /// delete. The indexes assume the combos were filled by UpdateDataViewStructure: index 0 of
        /// month and day is the "all" entry, unit index 0 is the seconds entry, and mark flag index
        /// 7 is the last of the eight entries.
        /// </summary>
        private void SetFieldsToDefault()
        {
            this.chkActivate.Checked = true;
            this.txtScheduleTaskName.Text = "";
            // When the index actually changes, this raises
            // cmbScheduleTaskType_SelectedIndexChanged, which shows the export group.
            this.cmbScheduleTaskType.SelectedIndex = 0;
            // Periodic timing is the default. If the button was not already checked, its
            // CheckedChanged handler runs and disables the month, day and time-list controls.
            this.optPeriodicTime.Checked = true;
            this.cmbMonth.SelectedIndex = 0;
            this.cmbDay.SelectedIndex = 0;
            this.txtTimeInterval.Text = "";
            this.nudPeriodicTimeValue.Value = 10M;
            this.cmbPeriodicTimeUnit.SelectedIndex = 0;
            // -1 leaves no template chosen, which the save steps reject until the user picks one.
            this.cmbExportDataTemplateName.SelectedIndex = -1;
            // Index 7 is saved as mask 0x80.
            this.cmbExportDataExportMarkFlag.SelectedIndex = 7;
        }

        /// <summary>
        /// Rebuilds the grid rows from the stored file and sets the button and field-group state
        /// for browsing. Each stored item gives one row, with translated text columns for display
        /// and hidden columns carrying the raw values that btnEdit_Click reads back.
        /// </summary>
        private void UpdateDataView()
        {
            CARRAYLIST scheduletasksitemsArray = new CARRAYLIST();
            CScheduleTasksItemsProperty property = new CScheduleTasksItemsProperty();
            object oMessage = null;
            // When the file exists its items are listed; otherwise only Add is enabled.
            if (property.CheckScheduleTasksItemsPropertyFileExist(Application.StartupPath, ref oMessage))
            {
                // The manager is needed only in this branch, to turn stored values into translated
                // text.
                ResourceManager manager = new ResourceManager("RaldeRio.Properties.RaldeRio", Assembly.GetExecutingAssembly());
                manager.IgnoreCase = false;
                if (!property.ReadScheduleTasksItemsPropertyFile(Application.StartupPath, scheduletasksitemsArray, ref oMessage) && (oMessage.ToString().Trim().Length != 0))
                {
                    MessageBox.Show(oMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                // A read that reports an error still reaches this point, and the grid then shows
                // whatever items the read produced.
                this.dtScheduleTasksItems.Rows.Clear();
                for (int i = 0; i < scheduletasksitemsArray.Count; i++)
                {
                    CScheduleTasksItems oItem = (CScheduleTasksItems) scheduletasksitemsArray[i];
                    DataRow row = this.dtScheduleTasksItems.NewRow();
                    row["Activate"] = oItem.bActivate;
                    row["ScheduleTaskName"] = oItem.sScheduleTaskName.Trim();
                    // The enum value goes into the hidden ScheduleTaskTypeValue column and its
                    // translated name into ScheduleTaskType.
                    row["ScheduleTaskTypeValue"] = oItem.enScheduleTaskType;
                    switch (oItem.enScheduleTaskType)
                    {
                        case EScheduleTaskType.EXPORT_DATA:
                            row["ScheduleTaskType"] = manager.GetObject(this.cmbScheduleTaskType.Name + "_ExportData").ToString().Trim();
                            break;
                    }
                    // TimingValue keeps the raw flag, true for specified time, which btnEdit_Click
                    // uses to choose its timing branch.
                    row["TimingValue"] = oItem.bSpecifiedTime;
                    if (oItem.bSpecifiedTime)
                    {
                        // The Timing text reuses the resource caption of whichever radio button
                        // matches the stored flag.
                        row["Timing"] = manager.GetObject(this.optTimeSpecified.Name).ToString();
                    }
                    else
                    {
                        row["Timing"] = manager.GetObject(this.optPeriodicTime.Name).ToString();
                    }
                    if (oItem.bSpecifiedTime)
                    {
                        // The stored byte is the cmbMonth index, and here it is read as
                        // EMonthType. The enum's values and the combo order built in
                        // UpdateDataViewStructure therefore have to agree for the displayed month
                        // to match the saved choice. A value outside the listed cases leaves the
                        // Month cell unset.
                        row["MonthValue"] = oItem.byMonth;
                        switch (((EMonthType) oItem.byMonth))
                        {
                            case EMonthType.AllMonths:
                                row["Month"] = manager.GetObject(this.cmbMonth.Name + "_AllMonths").ToString().Trim();
                                break;

                            case EMonthType.January:
                                row["Month"] = manager.GetObject(this.cmbMonth.Name + "_January").ToString().Trim();
                                break;

                            case EMonthType.February:
                                row["Month"] = manager.GetObject(this.cmbMonth.Name + "_February").ToString().Trim();
                                break;

                            case EMonthType.March:
                                row["Month"] = manager.GetObject(this.cmbMonth.Name + "_March").ToString().Trim();
                                break;

                            case EMonthType.April:
                                row["Month"] = manager.GetObject(this.cmbMonth.Name + "_April").ToString().Trim();
                                break;

                            case EMonthType.May:
                                row["Month"] = manager.GetObject(this.cmbMonth.Name + "_May").ToString().Trim();
                                break;

                            case EMonthType.June:
                                row["Month"] = manager.GetObject(this.cmbMonth.Name + "_June").ToString().Trim();
                                break;

                            case EMonthType.July:
                                row["Month"] = manager.GetObject(this.cmbMonth.Name + "_July").ToString().Trim();
                                break;

                            case EMonthType.August:
                                row["Month"] = manager.GetObject(this.cmbMonth.Name + "_August").ToString().Trim();
                                break;

                            case EMonthType.September:
                                row["Month"] = manager.GetObject(this.cmbMonth.Name + "_September").ToString().Trim();
                                break;

                            case EMonthType.October:
                                row["Month"] = manager.GetObject(this.cmbMonth.Name + "_October").ToString().Trim();
                                break;

                            case EMonthType.November:
                                row["Month"] = manager.GetObject(this.cmbMonth.Name + "_November").ToString().Trim();
                                break;

                            case EMonthType.December:
                                row["Month"] = manager.GetObject(this.cmbMonth.Name + "_December").ToString().Trim();
                                break;
                        }
                        // Same scheme for the day: the combo index is cast to EDayType and
                        // translated.
                        row["DayValue"] = oItem.byDay;
                        switch (((EDayType) oItem.byDay))
                        {
                            case EDayType.AllDays:
                                row["Day"] = manager.GetObject(this.cmbDay.Name + "_AllDays").ToString().Trim();
                                break;

                            case EDayType.Monday:
                                row["Day"] = manager.GetObject(this.cmbDay.Name + "_Monday").ToString().Trim();
                                break;

                            case EDayType.Tuesday:
                                row["Day"] = manager.GetObject(this.cmbDay.Name + "_Tuesday").ToString().Trim();
                                break;

                            case EDayType.Wednesday:
                                row["Day"] = manager.GetObject(this.cmbDay.Name + "_Wednesday").ToString().Trim();
                                break;

                            case EDayType.Thursday:
                                row["Day"] = manager.GetObject(this.cmbDay.Name + "_Thursday").ToString().Trim();
                                break;

                            case EDayType.Friday:
                                row["Day"] = manager.GetObject(this.cmbDay.Name + "_Friday").ToString().Trim();
                                break;

                            case EDayType.Saturday:
                                row["Day"] = manager.GetObject(this.cmbDay.Name + "_Saturday").ToString().Trim();
                                break;

                            case EDayType.Sunday:
                                row["Day"] = manager.GetObject(this.cmbDay.Name + "_Sunday").ToString().Trim();
                                break;
                        }
                        row["TimeInterval"] = oItem.sTimeInterval.Trim();
                        // For specified rows the periodic text column is left empty, and
                        // PeriodicTimeValue and PeriodicTimeUnit stay unset.
                        row["PeriodicTime"] = "";
                    }
                    else
                    {
                        // For periodic rows the specified-time text columns are blanked, and
                        // MonthValue and DayValue stay unset.
                        row["Month"] = "";
                        row["Day"] = "";
                        row["TimeInterval"] = "";
                        row["PeriodicTimeValue"] = oItem.byPeriodicTimeValue;
                        row["PeriodicTimeUnit"] = oItem.byPeriodicTimeUnit;
                        // The display text joins the translated "every" label, the value and the
                        // unit name with spaces. Value 10 with unit 1 reads as that label, then
                        // 10, then the minute name.
                        string sPeriodicTime = manager.GetObject(this.lblEvery.Name).ToString();
                        sPeriodicTime = sPeriodicTime + " ";
                        sPeriodicTime = sPeriodicTime + oItem.byPeriodicTimeValue.ToString();
                        sPeriodicTime = sPeriodicTime + " ";
                        // Unit bytes 0, 1 and 2 follow the order in which the unit combo was
                        // filled; any other value adds no unit name.
                        switch (oItem.byPeriodicTimeUnit)
                        {
                            case 0:
                                sPeriodicTime = sPeriodicTime + manager.GetObject(this.cmbPeriodicTimeUnit.Name + "_Second").ToString().Trim();
                                break;

                            case 1:
                                sPeriodicTime = sPeriodicTime + manager.GetObject(this.cmbPeriodicTimeUnit.Name + "_Minute").ToString().Trim();
                                break;

                            case 2:
                                sPeriodicTime = sPeriodicTime + manager.GetObject(this.cmbPeriodicTimeUnit.Name + "_Houre").ToString().Trim();
                                break;
                        }
                        row["PeriodicTime"] = sPeriodicTime;
                    }
                    row["TemplateName"] = oItem.sTemplateName;
                    row["ExportFlagMask"] = oItem.byExportFlagMask;
                    this.dtScheduleTasksItems.Rows.Add(row);
                    // Processes pending window messages after each row is added.
                    Application.DoEvents();
                }
                // Edit and Delete need at least one row. The field group stays disabled until Add
                // or Edit unlocks it.
                if (this.dtScheduleTasksItems.Rows.Count > 0)
                {
                    this.btnAdd.Enabled = true;
                    this.btnEdit.Enabled = true;
                    this.btnDelete.Enabled = true;
                    this.grpFields.Enabled = false;
                }
                else
                {
                    this.btnAdd.Enabled = true;
                    this.btnEdit.Enabled = false;
                    this.btnDelete.Enabled = false;
                    this.grpFields.Enabled = false;
                }
            }
            else
            {
                // When the file is missing, the property class may return a message, which is
                // shown; a missing file with an empty message stays silent.
                if (oMessage.ToString().Trim().Length != 0)
                {
                    MessageBox.Show(oMessage.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                this.btnAdd.Enabled = true;
                this.btnEdit.Enabled = false;
                this.btnDelete.Enabled = false;
                this.grpFields.Enabled = false;
            }
        }

        /// <summary>
        /// Runs once, from the constructor. It builds the table schema, binds it to the grid, hides
        /// the raw value columns, sets the headers and fills every combo from resources, then loads
        /// the template list.
        /// </summary>
        private void UpdateDataViewStructure()
        {
            // Several display columns have a companion column holding the value they came from,
            // for example Month beside MonthValue.
            this.dtScheduleTasksItems = new DataTable("ScheduleTasksItems");
            DataColumn dcActivate = new DataColumn("Activate", typeof(bool));
            DataColumn dcScheduleTaskName = new DataColumn("ScheduleTaskName", typeof(string));
            DataColumn dcScheduleTaskType = new DataColumn("ScheduleTaskType", typeof(string));
            DataColumn dcScheduleTaskTypeValue = new DataColumn("ScheduleTaskTypeValue", typeof(EScheduleTaskType));
            DataColumn dcMonth = new DataColumn("Month", typeof(string));
            DataColumn dcMonthValue = new DataColumn("MonthValue", typeof(EMonthType));
            DataColumn dcDay = new DataColumn("Day", typeof(string));
            DataColumn dcDayValue = new DataColumn("DayValue", typeof(EDayType));
            DataColumn dcTimeInterval = new DataColumn("TimeInterval", typeof(string));
            DataColumn dcTiming = new DataColumn("Timing", typeof(string));
            DataColumn dcTimingValue = new DataColumn("TimingValue", typeof(bool));
            DataColumn dcPeriodicTime = new DataColumn("PeriodicTime", typeof(string));
            DataColumn dcPeriodicTimeValue = new DataColumn("PeriodicTimeValue", typeof(byte));
            DataColumn dcPeriodicTimeUnit = new DataColumn("PeriodicTimeUnit", typeof(byte));
            DataColumn dcTemplateName = new DataColumn("TemplateName", typeof(string));
            DataColumn dcExportFlagMask = new DataColumn("ExportFlagMask", typeof(byte));
            // The Add order here fixes the order of the visible grid columns: activation, name,
            // type, timing, month, day, time list, periodic text and template.
            this.dtScheduleTasksItems.Columns.Add(dcActivate);
            this.dtScheduleTasksItems.Columns.Add(dcScheduleTaskName);
            this.dtScheduleTasksItems.Columns.Add(dcScheduleTaskType);
            this.dtScheduleTasksItems.Columns.Add(dcScheduleTaskTypeValue);
            this.dtScheduleTasksItems.Columns.Add(dcTiming);
            this.dtScheduleTasksItems.Columns.Add(dcTimingValue);
            this.dtScheduleTasksItems.Columns.Add(dcMonth);
            this.dtScheduleTasksItems.Columns.Add(dcMonthValue);
            this.dtScheduleTasksItems.Columns.Add(dcDay);
            this.dtScheduleTasksItems.Columns.Add(dcDayValue);
            this.dtScheduleTasksItems.Columns.Add(dcTimeInterval);
            this.dtScheduleTasksItems.Columns.Add(dcPeriodicTime);
            this.dtScheduleTasksItems.Columns.Add(dcPeriodicTimeValue);
            this.dtScheduleTasksItems.Columns.Add(dcPeriodicTimeUnit);
            this.dtScheduleTasksItems.Columns.Add(dcTemplateName);
            this.dtScheduleTasksItems.Columns.Add(dcExportFlagMask);
            // Binding makes the grid generate one column per table column, named after it; the
            // lookups by name below depend on that.
            this.grdScheduleTasks.DataSource = this.dtScheduleTasksItems;
            // Seven value columns are hidden. They stay in the table so btnEdit_Click can read
            // them from the selected row.
            this.grdScheduleTasks.Columns["MonthValue"].Visible = false;
            this.grdScheduleTasks.Columns["DayValue"].Visible = false;
            this.grdScheduleTasks.Columns["ScheduleTaskTypeValue"].Visible = false;
            this.grdScheduleTasks.Columns["TimingValue"].Visible = false;
            this.grdScheduleTasks.Columns["PeriodicTimeValue"].Visible = false;
            this.grdScheduleTasks.Columns["PeriodicTimeUnit"].Visible = false;
            this.grdScheduleTasks.Columns["ExportFlagMask"].Visible = false;
            // GetObject returns null for a key that has no resource, so the ToString that follows
            // throws. Each try block below then skips only the rest of its own group, and the
            // affected headers or combo items are left out.
            ResourceManager manager = new ResourceManager("RaldeRio.Properties.RaldeRio", Assembly.GetExecutingAssembly());
            manager.IgnoreCase = false;
            try
            {
                // Grid headers reuse the resource keys of the matching field labels, so the grid
                // and the fields show the same wording.
                this.grdScheduleTasks.Columns["Activate"].HeaderText = manager.GetObject(this.chkActivate.Name).ToString().Trim();
                this.grdScheduleTasks.Columns["Activate"].Width = 50;
                this.grdScheduleTasks.Columns["Activate"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                this.grdScheduleTasks.Columns["ScheduleTaskName"].HeaderText = manager.GetObject(this.lblScheduleTaskName.Name).ToString().Trim();
                this.grdScheduleTasks.Columns["ScheduleTaskName"].Width = 160;
                this.grdScheduleTasks.Columns["ScheduleTaskName"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                this.grdScheduleTasks.Columns["ScheduleTaskType"].HeaderText = manager.GetObject(this.lblScheduleTaskType.Name).ToString().Trim();
                this.grdScheduleTasks.Columns["ScheduleTaskType"].Width = 160;
                this.grdScheduleTasks.Columns["ScheduleTaskType"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                this.grdScheduleTasks.Columns["Timing"].HeaderText = manager.GetObject(this.grpTiming.Name).ToString().Trim();
                this.grdScheduleTasks.Columns["Timing"].Width = 160;
                this.grdScheduleTasks.Columns["Timing"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                this.grdScheduleTasks.Columns["Month"].HeaderText = manager.GetObject(this.lblMonth.Name).ToString().Trim();
                this.grdScheduleTasks.Columns["Month"].Width = 160;
                this.grdScheduleTasks.Columns["Month"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                this.grdScheduleTasks.Columns["Day"].HeaderText = manager.GetObject(this.lblDay.Name).ToString().Trim();
                this.grdScheduleTasks.Columns["Day"].Width = 80;
                this.grdScheduleTasks.Columns["Day"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                this.grdScheduleTasks.Columns["TimeInterval"].HeaderText = manager.GetObject(this.lblTimeInterval.Name).ToString().Trim();
                this.grdScheduleTasks.Columns["TimeInterval"].Width = 80;
                this.grdScheduleTasks.Columns["TimeInterval"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                this.grdScheduleTasks.Columns["PeriodicTime"].HeaderText = manager.GetObject(this.optPeriodicTime.Name).ToString().Trim();
                this.grdScheduleTasks.Columns["PeriodicTime"].Width = 160;
                this.grdScheduleTasks.Columns["PeriodicTime"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                this.grdScheduleTasks.Columns["TemplateName"].HeaderText = manager.GetObject(this.lblExportDataTemplateName.Name).ToString().Trim();
                this.grdScheduleTasks.Columns["TemplateName"].Width = 160;
                this.grdScheduleTasks.Columns["TemplateName"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }
            catch
            {
            }
            try
            {
                // Thirteen month entries, with the "all" entry first; a saved month is its index
                // in this list.
                this.cmbMonth.Items.Add(manager.GetObject(this.cmbMonth.Name + "_AllMonths").ToString().Trim());
                this.cmbMonth.Items.Add(manager.GetObject(this.cmbMonth.Name + "_January").ToString().Trim());
                this.cmbMonth.Items.Add(manager.GetObject(this.cmbMonth.Name + "_February").ToString().Trim());
                this.cmbMonth.Items.Add(manager.GetObject(this.cmbMonth.Name + "_March").ToString().Trim());
                this.cmbMonth.Items.Add(manager.GetObject(this.cmbMonth.Name + "_April").ToString().Trim());
                this.cmbMonth.Items.Add(manager.GetObject(this.cmbMonth.Name + "_May").ToString().Trim());
                this.cmbMonth.Items.Add(manager.GetObject(this.cmbMonth.Name + "_June").ToString().Trim());
                this.cmbMonth.Items.Add(manager.GetObject(this.cmbMonth.Name + "_July").ToString().Trim());
                this.cmbMonth.Items.Add(manager.GetObject(this.cmbMonth.Name + "_August").ToString().Trim());
                this.cmbMonth.Items.Add(manager.GetObject(this.cmbMonth.Name + "_September").ToString().Trim());
                this.cmbMonth.Items.Add(manager.GetObject(this.cmbMonth.Name + "_October").ToString().Trim());
                this.cmbMonth.Items.Add(manager.GetObject(this.cmbMonth.Name + "_November").ToString().Trim());
                this.cmbMonth.Items.Add(manager.GetObject(this.cmbMonth.Name + "_December").ToString().Trim());
                // Eight day entries: the "all" entry first, then Monday through Sunday. A saved
                // day is its index in this list.
                this.cmbDay.Items.Add(manager.GetObject(this.cmbDay.Name + "_AllDays").ToString().Trim());
                this.cmbDay.Items.Add(manager.GetObject(this.cmbDay.Name + "_Monday").ToString().Trim());
                this.cmbDay.Items.Add(manager.GetObject(this.cmbDay.Name + "_Tuesday").ToString().Trim());
                this.cmbDay.Items.Add(manager.GetObject(this.cmbDay.Name + "_Wednesday").ToString().Trim());
                this.cmbDay.Items.Add(manager.GetObject(this.cmbDay.Name + "_Thursday").ToString().Trim());
                this.cmbDay.Items.Add(manager.GetObject(this.cmbDay.Name + "_Friday").ToString().Trim());
                this.cmbDay.Items.Add(manager.GetObject(this.cmbDay.Name + "_Saturday").ToString().Trim());
                this.cmbDay.Items.Add(manager.GetObject(this.cmbDay.Name + "_Sunday").ToString().Trim());
            }
            catch
            {
            }
            try
            {
                // Only one task type is offered, so index 0 is the only value the save steps map
                // to EXPORT_DATA.
                this.cmbScheduleTaskType.Items.Add(manager.GetObject(this.cmbScheduleTaskType.Name + "_ExportData").ToString().Trim());
            }
            catch
            {
            }
            try
            {
                // The order second, minute, hour defines the stored unit bytes 0, 1 and 2 that
                // UpdateDataView translates back.
                this.cmbPeriodicTimeUnit.Items.Add(manager.GetObject(this.cmbPeriodicTimeUnit.Name + "_Second").ToString().Trim());
                this.cmbPeriodicTimeUnit.Items.Add(manager.GetObject(this.cmbPeriodicTimeUnit.Name + "_Minute").ToString().Trim());
                this.cmbPeriodicTimeUnit.Items.Add(manager.GetObject(this.cmbPeriodicTimeUnit.Name + "_Houre").ToString().Trim());
            }
            catch
            {
            }
            try
            {
                // Eight entries, each the label followed by a number from 1 to 8. Entry i is saved
                // as the mask bit 1 << (i - 1), so entry 3 is saved as 4.
                for (int i = 1; i <= 8; i++)
                {
                    this.cmbExportDataExportMarkFlag.Items.Add(manager.GetObject(this.cmbExportDataExportMarkFlag.Name).ToString().Trim() + " " + i.ToString());
                }
            }
            catch
            {
            }
            // GetTemplateList is called only here, so the template combo reflects the folder as it
            // was when the form was built.
            this.GetTemplateList();
            // Starts with no recorded change, so Close reports Cancel until a save or delete runs.
            this.bScheduleTasksItemsChanged = false;
        }

        /// <summary>
        /// Replaces the designer's English texts with resource strings keyed by each control's
        /// Name. A missing key stops only the rest of its own try group, so that control and the
        /// ones after it in the group keep their designer text.
        /// </summary>
        private void UpdateLayoutResource()
        {
            ResourceManager manager = new ResourceManager("RaldeRio.Properties.RaldeRio", Assembly.GetExecutingAssembly());
            manager.IgnoreCase = false;
            try
            {
                // The form caption uses the form's own Name as its resource key.
                this.Text = manager.GetObject(base.Name).ToString();
            }
            catch
            {
            }
            try
            {
                this.btnAdd.Text = manager.GetObject(this.btnAdd.Name).ToString();
                this.btnEdit.Text = manager.GetObject(this.btnEdit.Name).ToString();
                this.btnDelete.Text = manager.GetObject(this.btnDelete.Name).ToString();
                this.btnClose.Text = manager.GetObject(this.btnClose.Name).ToString();
            }
            catch
            {
            }
            try
            {
                this.chkActivate.Text = manager.GetObject(this.chkActivate.Name).ToString();
                this.lblScheduleTaskName.Text = manager.GetObject(this.lblScheduleTaskName.Name).ToString();
                this.lblScheduleTaskType.Text = manager.GetObject(this.lblScheduleTaskType.Name).ToString();
                this.lblMonth.Text = manager.GetObject(this.lblMonth.Name).ToString();
                this.lblDay.Text = manager.GetObject(this.lblDay.Name).ToString();
                this.lblTimeInterval.Text = manager.GetObject(this.lblTimeInterval.Name).ToString();
                this.lblEvery.Text = manager.GetObject(this.lblEvery.Name).ToString();
                this.optTimeSpecified.Text = manager.GetObject(this.optTimeSpecified.Name).ToString();
                this.optPeriodicTime.Text = manager.GetObject(this.optPeriodicTime.Name).ToString();
            }
            catch
            {
            }
            try
            {
                this.lblExportDataExportMarkFlag.Text = manager.GetObject(this.lblExportDataExportMarkFlag.Name).ToString();
                this.lblExportDataTemplateName.Text = manager.GetObject(this.lblExportDataTemplateName.Name).ToString();
            }
            catch
            {
            }
        }

        /// <summary>
        /// ServerPort, ServerIP, ReconnectingTimeout and ResolveConnectionMigraine are write-only;
        /// each one only copies its value into the matching private field.
        /// </summary>
        public ushort ServerPort
        {
            set
            {
                this.usServerPort = value;
            }
        }

        public string ServerIP
        {
            set
            {
                this.sServerIP = value;
            }
        }

        public int ReconnectingTimeout
        {
            set
            {
                this.nReconnectingTimeout = value;
            }
        }

        public bool ResolveConnectionMigraine
        {
            set
            {
                this.bResolveConnectionMigraine = value;
            }
        }
    }
}
