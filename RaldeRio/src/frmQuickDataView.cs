/*
 * Runs a query form where the user picks one of three data families and one of its views, narrows
 * it by card number, date and time, and sees the rows in a bound Janus grid. Go rebuilds the grid
 * columns for the chosen view, checks the filter boxes while building a WHERE fragment, reads the
 * matching database view into a DataSet and binds its single table. Combo items and messages all
 * come from one resource set. Choices are recognised by comparing captions with those resources,
 * never by index. The caller must set ConnectionString before Go, or every query path stops with
 * an error.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Configuration;
using System.IO;
using System.Resources;
using System.Threading;
using System.Data.SqlClient;
using CalroVia;
using General;
using DatabaseManager;
using Janus.Windows.GridEX;

namespace RaldeRio
{
    public partial class frmQuickDataView : Form
    {
        #region Private Members

        /// <summary>
        /// Set only through the write-only ConnectionString property and empty after construction.
        /// BiuldCondition shows an error and returns false while it stays empty, so no query runs
        /// until a caller assigns it. Each query works on a copy with "master" replaced by
        /// "dbDataCenter"; this field keeps its original text.
        /// </summary>
        private string sConnectionString;

        /// <summary>
        /// Created in UpdateDataViewStructure with its GridEX set to grdexView. Both dialogs below
        /// point at this one document, so they always render or configure the grid's current rows
        /// and columns.
        /// </summary>
        private GridEXPrintDocument grdexPrintDocument;
        /// <summary>
        /// Opened from the Print Preview menu item. It previews grdexPrintDocument, so it shows
        /// whatever layout and data the grid holds at that moment.
        /// </summary>
        private PrintPreviewDialog ppdPrintDocument;
        /// <summary>
        /// Opened from the Printer Setup menu item. It edits the printer settings of the same
        /// grdexPrintDocument that the preview dialog uses.
        /// </summary>
        private PrintDialog ptdPrintDocument;

        #endregion Private Members

        /// <summary>
        /// The order matters. InitializeComponent must create the controls before anything touches
        /// them. UpdateLayoutResource then swaps designer captions for resource text, and
        /// UpdateDataViewStructure wires the grid to the field chooser and print objects and fills
        /// cmbDataType. The DoEvents calls between steps let pending paint messages run. No item is
        /// selected in cmbDataType after this, so Go warns until the user picks a family.
        /// </summary>
        public frmQuickDataView()
        {
            InitializeComponent();
            // Only a culture whose TextInfo reports right-to-left text flips the whole form. Every
            // other culture keeps the designer's left-to-right layout.
            if (Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft) this.RightToLeft = RightToLeft.Yes;

            sConnectionString = "";

            Application.DoEvents();
            UpdateLayoutResource();
            Application.DoEvents();
            UpdateDataViewStructure();
            Application.DoEvents();

            // Set after the resource and grid setup. It overrides the 168-pixel client height from
            // the designer so the grid area below the options panel has room.
            this.Height = 600;
        }

        /// <summary>
        /// Checking the three Any radios raises their CheckedChanged handlers, which mark every
        /// card, date and time text box read-only, so the form opens with no filter active.
        /// ShowHideGridItems then matches the visible context-menu items to the view the grid
        /// starts in.
        /// </summary>
        private void frmQuickDataView_Load(object sender, EventArgs e)
        {
            optCardDataAny.Checked = true;
            optCardDataAnyDate.Checked = true;
            optCardDataAnyTime.Checked = true;

            ShowHideGridItems();
            Application.DoEvents();
        }

        /// <summary>
        /// Both closing handlers are wired in the designer and empty. Closing the form therefore
        /// runs only the standard Form closing path, with nothing cancelled or saved.
        /// </summary>
        private void frmQuickDataView_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void frmQuickDataView_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        #region Properties

        /// <summary>
        /// There is no getter, so the value can be read back only inside this class. Assign it
        /// before the user presses Go. An empty value makes BiuldCondition report an invalid
        /// connection string and return false.
        /// </summary>
        public string ConnectionString
        {
            set { sConnectionString = value; }
        }

        #endregion Properties

        #region Functions

        /// <summary>
        /// Replaces designer captions with strings from the RaldeRio.Properties.RaldeRio resources.
        /// The form, buttons, labels and radios use each control's Name as the key; the grid text
        /// and menu items use fixed keys. ResourceManager.GetObject returns null for an unknown
        /// key, so the following ToString throws. The four separate try blocks keep such a failure
        /// from skipping later groups, though the remaining controls in the failing block keep
        /// their designer text.
        /// </summary>
        private void UpdateLayoutResource()
        {
            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            // Keys are matched case-sensitively. A resource whose name differs from a control's
            // Name only in letter case is not found, and that block stops at it.
            loResources.IgnoreCase = false;

            try
            {
                // this.Name is the designer value "frmQuickDataView", so the window title is
                // looked up under the form's class name.
                this.Text = loResources.GetObject(this.Name).ToString();
                btnGo.Text = loResources.GetObject(btnGo.Name).ToString();
                btnClose.Text = loResources.GetObject(btnClose.Name).ToString();
            }
            catch
            {
            }

            try
            {
                lblDataType.Text = loResources.GetObject(lblDataType.Name).ToString();
                lblAvaibleDataView.Text = loResources.GetObject(lblAvaibleDataView.Name).ToString();
                chkHideFieldChooser.Text = loResources.GetObject(chkHideFieldChooser.Name).ToString();
                optCardDataAny.Text = loResources.GetObject(optCardDataAny.Name).ToString();
                optCardDataThis.Text = loResources.GetObject(optCardDataThis.Name).ToString();
                optCardDataFromTo.Text = loResources.GetObject(optCardDataFromTo.Name).ToString();
                lblCardDataFromTo.Text = loResources.GetObject(lblCardDataFromTo.Name).ToString();
                optCardDataAnyDate.Text = loResources.GetObject(optCardDataAnyDate.Name).ToString();
                optCardDataThisDate.Text = loResources.GetObject(optCardDataThisDate.Name).ToString();
                optCardDataFromToDate.Text = loResources.GetObject(optCardDataFromToDate.Name).ToString();
                lblCardDataFromToDate.Text = loResources.GetObject(lblCardDataFromToDate.Name).ToString();
                optCardDataAnyTime.Text = loResources.GetObject(optCardDataAnyTime.Name).ToString();
                optCardDataThisTime.Text = loResources.GetObject(optCardDataThisTime.Name).ToString();
                optCardDataFromToTime.Text = loResources.GetObject(optCardDataFromToTime.Name).ToString();
                lblCardDataFromToTime.Text = loResources.GetObject(lblCardDataFromToTime.Name).ToString();
            }
            catch
            {
            }

            try
            {
                // Replaces the grid's built-in prompt shown in its group-by box. The key is fixed
                // text rather than a control name.
                grdexView.BuiltInTexts[GridEXBuiltInText.GroupByBoxInfo] = loResources.GetObject("message_GroupByBoxInfo").ToString();
            }
            catch
            {
            }

            try
            {
                // All ten non-separator menu items are relabelled here. The keys equal the items'
                // designer names, and the three separators carry no text.
                cmnGridViewOptionsResetSetting.Text = loResources.GetObject("cmnGridViewOptionsResetSetting").ToString();
                cmnGridViewOptionsSaveSetting.Text = loResources.GetObject("cmnGridViewOptionsSaveSetting").ToString();
                cmnGridViewOptionsTableView.Text = loResources.GetObject("cmnGridViewOptionsTableView").ToString();
                cmnGridViewOptionsCardView.Text = loResources.GetObject("cmnGridViewOptionsCardView").ToString();
                cmnGridViewOptionsTableViewShowHideFilter.Text = loResources.GetObject("cmnGridViewOptionsTableViewShowHideFilter").ToString();
                cmnGridViewOptionsCardViewCollapseAll.Text = loResources.GetObject("cmnGridViewOptionsCardViewCollapseAll").ToString();
                cmnGridViewOptionsCardViewExpandAll.Text = loResources.GetObject("cmnGridViewOptionsCardViewExpandAll").ToString();
                cmnGridViewOptionsCardViewShowHideGridLine.Text = loResources.GetObject("cmnGridViewOptionsCardViewShowHideGridLine").ToString();
                cmnGridViewOptionsPrintPreview.Text = loResources.GetObject("cmnGridViewOptionsPrintPreview").ToString();
                cmnGridViewOptionsPrinterSetup.Text = loResources.GetObject("cmnGridViewOptionsPrinterSetup").ToString();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Prepares the grid and its helpers once per form. The grid is put in bound mode with
        /// editing off and given an empty root table that the per-view builders clear and refill
        /// later. The field chooser and the print document are both attached to grdexView, and both
        /// print dialogs point at that one document. Finally cmbDataType gets its three family
        /// captions from resources.
        /// </summary>
        private void UpdateDataViewStructure()
        {
            grdexPrintDocument = new GridEXPrintDocument();
            ppdPrintDocument = new PrintPreviewDialog();
            ptdPrintDocument = new PrintDialog();

            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            loResources.IgnoreCase = false;

            grdexView.BoundMode = BoundMode.Bound;
            grdexView.AllowEdit = InheritableBoolean.False;
            // Every later column builder works on grdexView.RootTable.Columns, so a root table is
            // put in place here before any data source is set.
            grdexView.RootTable = new GridEXTable();
            grdexFieldChooser.GridEX = grdexView;
            grdexPrintDocument.GridEX = grdexView;
            ppdPrintDocument.Document = grdexPrintDocument;
            ptdPrintDocument.Document = grdexPrintDocument;

            // Sorted lists the items alphabetically in the current language. Their index order
            // therefore differs from the Add order and can change between cultures. This is why
            // every handler identifies the choice by comparing SelectedItem text with the same
            // resource strings instead of using SelectedIndex.
            cmbDataType.Sorted = true;
            cmbDataType.Items.Clear();
            cmbDataType.Items.Add(loResources.GetObject("cmbDataType_InOutControl").ToString());
            cmbDataType.Items.Add(loResources.GetObject("cmbDataType_ElectronicPurse").ToString());
            cmbDataType.Items.Add(loResources.GetObject("cmbDataType_Parking").ToString());
        }

        /// <summary>
        /// Each card handler sets all three card boxes rather than toggling one. Any leaves none
        /// editable; typed values stay in the boxes but are ignored, because ValidateCardID and
        /// BiuldCondition skip the card group while Any is checked.
        /// </summary>
        private void optCardDataAny_CheckedChanged(object sender, EventArgs e)
        {
            mtxGetCardDataThis.ReadOnly = true;
            mtxGetCardDataFrom.ReadOnly = true;
            mtxGetCardDataTo.ReadOnly = true;
        }

        /// <summary>
        /// Only the single-card box becomes editable. From and To become read-only but keep any
        /// text they already hold.
        /// </summary>
        private void optCardDataThis_CheckedChanged(object sender, EventArgs e)
        {
            mtxGetCardDataThis.ReadOnly = false;
            mtxGetCardDataFrom.ReadOnly = true;
            mtxGetCardDataTo.ReadOnly = true;
        }

        /// <summary>
        /// Opens the two range boxes and locks the single-card box. ValidateCardID then requires
        /// both ends to parse and From not to exceed To.
        /// </summary>
        private void optCardDataFromTo_CheckedChanged(object sender, EventArgs e)
        {
            mtxGetCardDataThis.ReadOnly = true;
            mtxGetCardDataFrom.ReadOnly = false;
            mtxGetCardDataTo.ReadOnly = false;
        }

        /// <summary>
        /// With this choice, ValidateDateTime parses both time boxes, checks each part's range and
        /// rejects a From time later than the To time.
        /// </summary>
        private void optCardDataFromToTime_CheckedChanged(object sender, EventArgs e)
        {
            mtxGetCardDataThisTime.ReadOnly = true;
            mtxGetCardDataFromTime.ReadOnly = false;
            mtxGetCardDataToTime.ReadOnly = false;
        }

        /// <summary>
        /// A single time is typed here. ValidateDateTime copies it into both the from and to bytes,
        /// and BiuldCondition writes an equality test for it.
        /// </summary>
        private void optCardDataThisTime_CheckedChanged(object sender, EventArgs e)
        {
            mtxGetCardDataThisTime.ReadOnly = false;
            mtxGetCardDataFromTime.ReadOnly = true;
            mtxGetCardDataToTime.ReadOnly = true;
        }

        /// <summary>
        /// Locks all time boxes. With Any checked, ValidateDateTime leaves the time bytes at their
        /// 0xFF start value, and BiuldCondition adds no time test.
        /// </summary>
        private void optCardDataAnyTime_CheckedChanged(object sender, EventArgs e)
        {
            mtxGetCardDataThisTime.ReadOnly = true;
            mtxGetCardDataFromTime.ReadOnly = true;
            mtxGetCardDataToTime.ReadOnly = true;
        }

        /// <summary>
        /// Date range entry. ValidateDateTime converts both dates and rejects the pair when the
        /// from date packs to a larger YYMMDD number than the to date.
        /// </summary>
        private void optCardDataFromToDate_CheckedChanged(object sender, EventArgs e)
        {
            mtxGetCardDataThisDate.ReadOnly = true;
            mtxGetCardDataFromDate.ReadOnly = false;
            mtxGetCardDataToDate.ReadOnly = false;
        }

        /// <summary>
        /// A single date is typed here. It is stored as a one-day range with equal from and to
        /// parts, and BiuldCondition writes an equality test.
        /// </summary>
        private void optCardDataThisDate_CheckedChanged(object sender, EventArgs e)
        {
            mtxGetCardDataThisDate.ReadOnly = false;
            mtxGetCardDataFromDate.ReadOnly = true;
            mtxGetCardDataToDate.ReadOnly = true;
        }

        /// <summary>
        /// Locks all date boxes. With Any checked, no date parsing happens, and BiuldCondition adds
        /// no date test.
        /// </summary>
        private void optCardDataAnyDate_CheckedChanged(object sender, EventArgs e)
        {
            mtxGetCardDataThisDate.ReadOnly = true;
            mtxGetCardDataFromDate.ReadOnly = true;
            mtxGetCardDataToDate.ReadOnly = true;
        }

        /// <summary>
        /// Close raises FormClosing and FormClosed, whose handlers are empty, so nothing is
        /// cancelled or saved on the way out.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checked collapses Panel1, the left pane holding grdexFieldChooser, so grdexView fills
        /// the split container. Unchecking shows the chooser pane again.
        /// </summary>
        private void chkHideFieldChooser_CheckedChanged(object sender, EventArgs e)
        {
            if (chkHideFieldChooser.Checked) splitContainer1.Panel1Collapsed = true;
            else splitContainer1.Panel1Collapsed = false;
        }

        /// <summary>
        /// Refills the view combo for the chosen family: two views each for the in/out and purse
        /// families, eight for parking. A caption that matches none of the three keys leaves the
        /// view combo empty.
        /// </summary>
        private void cmbDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            loResources.IgnoreCase = false;

            // Sorting is switched on before Clear and Add, so the new captions are placed in
            // alphabetical order as they are added.
            cmbAvaibleDataView.Sorted = true;
            cmbAvaibleDataView.Items.Clear();

            // The same resource keys that filled cmbDataType in UpdateDataViewStructure are read
            // again here. The comparison holds in every language as long as both reads return the
            // same text.
            if (cmbDataType.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbDataType_InOutControl").ToString()))
            {
                cmbAvaibleDataView.Items.Add(loResources.GetObject("cmbAvaibleDataView_InOutControl_AllRecords").ToString());
                cmbAvaibleDataView.Items.Add(loResources.GetObject("cmbAvaibleDataView_InOutControl_AllRecordsWithCapturedImages").ToString());

                // Because the list is sorted, index 0 is the alphabetically first caption, not
                // necessarily the first one added. Setting it raises
                // cmbAvaibleDataView_SelectedIndexChanged, so grpCard's state is settled as soon
                // as a family is chosen.
                cmbAvaibleDataView.SelectedIndex = 0;
            }
            else if (cmbDataType.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbDataType_ElectronicPurse").ToString()))
            {
                cmbAvaibleDataView.Items.Add(loResources.GetObject("cmbAvaibleDataView_ElectronicPurse_AllTransaction").ToString());
                cmbAvaibleDataView.Items.Add(loResources.GetObject("cmbAvaibleDataView_ElectronicPurse_AllTransactionWithCapturedImages").ToString());

                cmbAvaibleDataView.SelectedIndex = 0;
            }
            else if (cmbDataType.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbDataType_Parking").ToString()))
            {
                cmbAvaibleDataView.Items.Add(loResources.GetObject("cmbAvaibleDataView_Parking_LoginUsers").ToString());
                cmbAvaibleDataView.Items.Add(loResources.GetObject("cmbAvaibleDataView_Parking_LoginUsersWithCapturedImages").ToString());

                // Parking gets eight captions in four plain/image pairs. Sorting orders them by
                // caption, so the members of a pair need not sit next to each other in the list.
                cmbAvaibleDataView.Items.Add(loResources.GetObject("cmbAvaibleDataView_Parking_ExistVehicle").ToString());
                cmbAvaibleDataView.Items.Add(loResources.GetObject("cmbAvaibleDataView_Parking_ExistVehicleWithCapturedImages").ToString());
                cmbAvaibleDataView.Items.Add(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByInDateTime").ToString());
                cmbAvaibleDataView.Items.Add(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByInDateTimeWithCapturedImages").ToString());
                cmbAvaibleDataView.Items.Add(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByOutDateTime").ToString());
                cmbAvaibleDataView.Items.Add(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByOutDateTimeWithCapturedImages").ToString());

                cmbAvaibleDataView.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Decides whether the card filter applies to the chosen view. It applies to both in/out
        /// views, both purse views and six parking views, but not to the two parking login-user
        /// views. Disabling grpCard also disables its radios and boxes. ValidateCardID and
        /// BiuldCondition both test grpCard.Enabled, so a card filter typed earlier is ignored
        /// rather than rejected.
        /// </summary>
        private void cmbAvaibleDataView_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            loResources.IgnoreCase = false;

            if (cmbDataType.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbDataType_InOutControl").ToString()))
            {
                // Both in/out views accept a card filter, so the group is re-enabled in case a
                // parking login view had disabled it.
                grpCard.Enabled = true;
            }
            else if (cmbDataType.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbDataType_ElectronicPurse").ToString()))
            {
                grpCard.Enabled = true;
            }
            else if (cmbDataType.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbDataType_Parking").ToString()))
            {
                // Only the two login-user captions disable the card group; any other parking
                // caption re-enables it.
                if ((cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_LoginUsers").ToString()))
                    || (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_LoginUsersWithCapturedImages").ToString()))) grpCard.Enabled = false;
                else grpCard.Enabled = true;
            }
        }

        /// <summary>
        /// The entry point for a query. It stops with a warning when either combo has nothing
        /// selected, then hands off to the family method matching the cmbDataType caption. That
        /// method rebuilds the grid columns, validates and builds the filter, and runs the query. A
        /// caption matching none of the three resource strings does nothing.
        /// </summary>
        private void btnGo_Click(object sender, EventArgs e)
        {
            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            loResources.IgnoreCase = false;

            // SelectedIndex is -1 when nothing is chosen. cmbDataType starts that way, because
            // UpdateDataViewStructure adds items without selecting one.
            if (cmbDataType.SelectedIndex < 0)
            {
                MessageBox.Show(loResources.GetObject("message_no_data_type_is_selected").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The view combo is filled and set to index 0 whenever a family is picked. This check
            // therefore mainly covers a family caption that matched no expected key and left the
            // view list empty.
            if (cmbAvaibleDataView.SelectedIndex < 0)
            {
                MessageBox.Show(loResources.GetObject("message_no_data_view_is_selected").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (cmbDataType.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbDataType_InOutControl").ToString()))
            {
                // Each family method reads cmbAvaibleDataView again to pick both the column layout
                // and the database view.
                InOutControlIsSelected();
            }
            else if (cmbDataType.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbDataType_ElectronicPurse").ToString()))
            {
                ElectronicPurseIsSelected();
            }
            else if (cmbDataType.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbDataType_Parking").ToString()))
            {
                ParkingIsSelected();
            }
        }

        /// <summary>
        /// After the switch, ShowHideGridItems swaps which context-menu items are visible.
        /// Card-only commands disappear in table view, and the filter toggle disappears in card
        /// view.
        /// </summary>
        private void cmnGridViewOptionsTableView_Click(object sender, EventArgs e)
        {
            grdexView.View = Janus.Windows.GridEX.View.TableView;
            Application.DoEvents();
            ShowHideGridItems();
        }

        /// <summary>
        /// Same pattern as the table-view item, ending in card view with the three card commands
        /// shown.
        /// </summary>
        private void cmnGridViewOptionsCardView_Click(object sender, EventArgs e)
        {
            grdexView.View = Janus.Windows.GridEX.View.CardView;
            Application.DoEvents();
            ShowHideGridItems();
        }

        /// <summary>
        /// A two-state toggle. Only Manual goes to None; any other FilterMode value, None included,
        /// becomes Manual.
        /// </summary>
        private void cmnGridViewOptionsTableViewShowHideFilter_Click(object sender, EventArgs e)
        {
            FilterMode loFilterMode = grdexView.FilterMode;

            if (loFilterMode == FilterMode.Manual) grdexView.FilterMode = FilterMode.None;
            else grdexView.FilterMode = FilterMode.Manual;

            Application.DoEvents();
        }

        /// <summary>
        /// Visible only in card view (see ShowHideGridItems). It collapses every card at once, and
        /// Expand All below undoes it.
        /// </summary>
        private void cmnGridViewOptionsCardViewCollapseAll_Click(object sender, EventArgs e)
        {
            grdexView.CollapseCards();
            Application.DoEvents();
        }

        private void cmnGridViewOptionsCardViewExpandAll_Click(object sender, EventArgs e)
        {
            grdexView.ExpandCards();
            Application.DoEvents();
        }

        /// <summary>
        /// Both becomes None, and any other gridline value becomes Both, so repeated clicks
        /// alternate between those two states.
        /// </summary>
        private void cmnGridViewOptionsCardViewShowHideGridLine_Click(object sender, EventArgs e)
        {
            CardViewGridlines loCardViewGridlines = grdexView.CardViewGridlines;

            if (loCardViewGridlines == CardViewGridlines.Both) grdexView.CardViewGridlines = CardViewGridlines.None;
            else grdexView.CardViewGridlines = CardViewGridlines.Both;

            Application.DoEvents();
        }

        /// <summary>
        /// Shows the shared print document, which renders grdexView as it is at this moment,
        /// including the current columns, filter and data.
        /// </summary>
        private void cmnGridViewOptionsPrintPreview_Click(object sender, EventArgs e)
        {
            ppdPrintDocument.ShowDialog();
            Application.DoEvents();
        }

        /// <summary>
        /// The dialog's Document is grdexPrintDocument, so printer choices made here belong to the
        /// same document the preview uses.
        /// </summary>
        private void cmnGridViewOptionsPrinterSetup_Click(object sender, EventArgs e)
        {
            ptdPrintDocument.ShowDialog();
            Application.DoEvents();
        }

        /// <summary>
        /// Persists the grid layout through SaveComponentSettings. On ConfigurationErrorsException,
        /// the handler casts the inner exception to ConfigurationErrorsException, deletes the file
        /// it names and shows a failure message. If the inner exception is null or of another type,
        /// or the delete throws, the empty catch swallows it and no message appears. Any other
        /// exception type from saving is not caught here.
        /// </summary>
        private void cmnGridViewOptionsSaveSetting_Click(object sender, EventArgs e)
        {
            try
            {
                grdexView.SaveComponentSettings();
            }
            catch (ConfigurationErrorsException cee)
            {
                try
                {
                    // The file is deleted before the message resources are loaded, so a failed
                    // delete skips the failure message entirely.
                    File.Delete(((ConfigurationErrorsException)cee.InnerException).Filename);
                    ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
                    loResources.IgnoreCase = false;
                    MessageBox.Show(loResources.GetObject("message_view_component_setting_failed").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch
                {
                }
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Restores the grid's stored component settings. It then tells the user, through the
        /// message_log_out_to_change_take_effect text, that the change shows after logging out. The
        /// layout currently shown in this form is not rebuilt here.
        /// </summary>
        private void cmnGridViewOptionsResetSetting_Click(object sender, EventArgs e)
        {
            grdexView.ResetComponentSettings();
            Application.DoEvents();

            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            loResources.IgnoreCase = false;

            MessageBox.Show(loResources.GetObject("message_log_out_to_change_take_effect").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// TableView shows the filter toggle and hides the three card commands. Any other view
        /// value, card view included, does the reverse. The view switch, print, save and reset
        /// items and all three separators stay visible in both cases.
        /// </summary>
        private void ShowHideGridItems()
        {
            if (grdexView.View == Janus.Windows.GridEX.View.TableView)
            {
                cmnGridViewOptionsCardViewCollapseAll.Visible = false;
                cmnGridViewOptionsCardViewExpandAll.Visible = false;
                cmnGridViewOptionsCardViewShowHideGridLine.Visible = false;
                cmnGridViewOptionsTableViewShowHideFilter.Visible = true;
            }
            else
            {
                cmnGridViewOptionsCardViewCollapseAll.Visible = true;
                cmnGridViewOptionsCardViewExpandAll.Visible = true;
                cmnGridViewOptionsCardViewShowHideGridLine.Visible = true;
                cmnGridViewOptionsTableViewShowHideFilter.Visible = false;
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Parses and checks the date and time boxes, writing the results into the twelve ref
        /// bytes. It skips any group that is disabled or set to Any, so those bytes keep the
        /// caller's values. Years are cut to two digits, and a single value fills the from and to
        /// bytes alike. The first failing check shows one warning and makes the method return
        /// false.
        /// </summary>
        private bool ValidateDateTime(ref byte byYearFrom, ref byte byMonthFrom, ref byte byDayFrom, ref byte byYearTo, ref byte byMonthTo, ref byte byDayTo, ref byte byHourFrom, ref byte byMinuteFrom, ref byte bySecondFrom, ref byte byHourTo, ref byte byMinuteTo, ref byte bySecondTo)
        {
            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            loResources.IgnoreCase = false;

            bool lbIsValid = true;

            // grpDate is tested for Enabled the same way as grpCard, though only grpCard is
            // switched by the view combo's handler.
            if ((grpDate.Enabled == true) && (optCardDataAnyDate.Checked == false))
            {
                if (optCardDataThisDate.Checked == true)
                {
                    try
                    {
                        // The 0000/00/00 mask yields text such as 2012/08/02, and Split('/') gives
                        // year, month and day strings. An exception from indexing a missing part
                        // or from the calendar conversion goes to the catch below.
                        string[] lasDateThis = mtxGetCardDataThisDate.Text.Trim().Split('/');
                        DateTime ldtDateThis = DateTime.Now;
                        // When the culture's two-letter language name is "fa", the typed date is
                        // read as a Persian calendar date and converted straight to a Gregorian
                        // DateTime.
                        if (System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToLower().Equals("fa")) ldtDateThis = CDateTimeUtility.ConvertPersianToGregorianDateTime(lasDateThis[0], lasDateThis[1], lasDateThis[2], 0, 0, 0, 0);
                        else
                        {
                            // Otherwise the typed date is Gregorian. It goes through the
                            // Gregorian-to-Persian conversion and then back from the resulting
                            // slash-separated string. A value either step cannot handle ends in
                            // the catch, and the final DateTime comes from the same
                            // Persian-to-Gregorian routine used for "fa".
                            string[] lasPDateToDate = CDateTimeUtility.ConvertGregorianToPersianDateTime(lasDateThis[0], lasDateThis[1], lasDateThis[2], 0, 0, 0, 0).Trim().Split('/');
                            ldtDateThis = CDateTimeUtility.ConvertPersianToGregorianDateTime(lasPDateToDate[0], lasPDateToDate[1], lasPDateToDate[2], 0, 0, 0, 0);
                        }
                        // Only the last two year digits are kept so the year fits a byte. For
                        // example, 2012-08-02 gives 12, 8 and 2. BiuldCondition adds 2000 back
                        // when it writes the clause.
                        byYearFrom = (byte)(ldtDateThis.Year % 100);
                        byMonthFrom = (byte)ldtDateThis.Month;
                        byDayFrom = (byte)ldtDateThis.Day;
                        byYearTo = byYearFrom; byMonthTo = byMonthFrom; byDayTo = byDayFrom;
                    }
                    catch
                    {
                        MessageBox.Show(loResources.GetObject("message_invalid_date").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Any exception in the block, from Split indexing or either calendar
                        // conversion, lands here with the same invalid-date warning. lbIsValid
                        // then blocks the time checks.
                        lbIsValid = false;
                    }
                }
                else
                {
                    // Both ends go through the same culture-dependent conversion as the single
                    // date. The to date is read only after the from date has converted.
                    try
                    {
                        string[] lasDateFrom = mtxGetCardDataFromDate.Text.Trim().Split('/');
                        DateTime ldtDateFrom = DateTime.Now;
                        if (System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToLower().Equals("fa")) ldtDateFrom = CDateTimeUtility.ConvertPersianToGregorianDateTime(lasDateFrom[0], lasDateFrom[1], lasDateFrom[2], 0, 0, 0, 0);
                        else
                        {
                            string[] lasPDateFromDate = CDateTimeUtility.ConvertGregorianToPersianDateTime(lasDateFrom[0], lasDateFrom[1], lasDateFrom[2], 0, 0, 0, 0).Trim().Split('/');
                            ldtDateFrom = CDateTimeUtility.ConvertPersianToGregorianDateTime(lasPDateFromDate[0], lasPDateFromDate[1], lasPDateFromDate[2], 0, 0, 0, 0);
                        }
                        byYearFrom = (byte)(ldtDateFrom.Year % 100);
                        byMonthFrom = (byte)ldtDateFrom.Month;
                        byDayFrom = (byte)ldtDateFrom.Day;

                        string[] lasDateTo = mtxGetCardDataToDate.Text.Trim().Split('/');
                        DateTime ldtDateTo = DateTime.Now;
                        if (System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToLower().Equals("fa")) ldtDateTo = CDateTimeUtility.ConvertPersianToGregorianDateTime(lasDateTo[0], lasDateTo[1], lasDateTo[2], 0, 0, 0, 0);
                        else
                        {
                            string[] lasPDateToDate = CDateTimeUtility.ConvertGregorianToPersianDateTime(lasDateTo[0], lasDateTo[1], lasDateTo[2], 0, 0, 0, 0).Trim().Split('/');
                            ldtDateTo = CDateTimeUtility.ConvertPersianToGregorianDateTime(lasPDateToDate[0], lasPDateToDate[1], lasPDateToDate[2], 0, 0, 0, 0);
                        }
                        byYearTo = (byte)(ldtDateTo.Year % 100);
                        byMonthTo = (byte)ldtDateTo.Month;
                        byDayTo = (byte)ldtDateTo.Day;

                        // Packing each date as YYMMDD lets plain integer comparison order them.
                        // For example, 2012/12/31 gives 121231 and 2013/01/02 gives 130102, so
                        // that range passes. The reverse pair is rejected.
                        int FromDateTime = (byYearFrom * 10000) + (byMonthFrom * 100) + (byDayFrom);
                        int ToDateTime = (byYearTo * 10000) + (byMonthTo * 100) + (byDayTo);
                        // ApplicationException serves only to jump to the catch, so an inverted
                        // range gets the same invalid-date message as unreadable input.
                        if (FromDateTime > ToDateTime) throw new ApplicationException();
                    }
                    catch
                    {
                        MessageBox.Show(loResources.GetObject("message_invalid_date").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        lbIsValid = false;
                    }
                }
            }

            // lbIsValid is tested first, so a date failure skips the time checks and only the date
            // warning appears.
            if ((lbIsValid == true) && (grpTime.Enabled == true) && (optCardDataAnyTime.Checked == false))
            {
                if (optCardDataThisTime.Checked == true)
                {
                    try
                    {
                        // The 00:00:00 mask gives text such as 08:30:00. byte.Parse throws on
                        // blank or non-digit parts, and the catch reports that as an invalid time.
                        string[] lasTimeThis = mtxGetCardDataThisTime.Text.Trim().Split(':');
                        byHourFrom = byte.Parse(lasTimeThis[0]); byMinuteFrom = byte.Parse(lasTimeThis[1]); bySecondFrom = byte.Parse(lasTimeThis[2]);
                        // Hours must be 0 to 23 and minutes and seconds 0 to 59. For example,
                        // 24:00:00 parses but fails here and gets the same message as unparsable
                        // text.
                        if ((byHourFrom < 0) || (byHourFrom > 23) || (byMinuteFrom < 0) || (byMinuteFrom > 59) || (bySecondFrom < 0) || (bySecondFrom > 59))
                        {
                            throw new ApplicationException();
                        }
                        byHourTo = byHourFrom; byMinuteTo = byMinuteFrom; bySecondTo = bySecondFrom;
                    }
                    catch
                    {
                        MessageBox.Show(loResources.GetObject("message_invalid_time").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        lbIsValid = false;
                    }
                }
                else
                {
                    try
                    {
                        string[] lasTimeFrom = mtxGetCardDataFromTime.Text.Trim().Split(':');
                        byHourFrom = byte.Parse(lasTimeFrom[0]); byMinuteFrom = byte.Parse(lasTimeFrom[1]); bySecondFrom = byte.Parse(lasTimeFrom[2]);
                        if ((byHourFrom < 0) || (byHourFrom > 23) || (byMinuteFrom < 0) || (byMinuteFrom > 59) || (bySecondFrom < 0) || (bySecondFrom > 59))
                        {
                            throw new ApplicationException();
                        }
                        // The to time is parsed only after the from time has passed its range
                        // check, so the first bad box stops the rest.
                        string[] lasTimeTo = mtxGetCardDataToTime.Text.Trim().Split(':');
                        byHourTo = byte.Parse(lasTimeTo[0]); byMinuteTo = byte.Parse(lasTimeTo[1]); bySecondTo = byte.Parse(lasTimeTo[2]);
                        if ((byHourTo < 0) || (byHourTo > 23) || (byMinuteTo < 0) || (byMinuteTo > 59) || (bySecondTo < 0) || (bySecondTo > 59))
                        {
                            throw new ApplicationException();
                        }
                        // Each time is packed as HHMMSS: 08:30:00 gives 83000 and 17:45:10 gives
                        // 174510. A from time of 17:45:10 with a to time of 08:30:00 is therefore
                        // rejected, so a range cannot run past midnight.
                        int FromDateTime = (byHourFrom * 10000) + (byMinuteFrom * 100) + (bySecondFrom);
                        int ToDateTime = (byHourTo * 10000) + (byMinuteTo * 100) + (bySecondTo);
                        if (FromDateTime > ToDateTime) throw new ApplicationException();
                    }
                    catch
                    {
                        MessageBox.Show(loResources.GetObject("message_invalid_time").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        lbIsValid = false;
                    }
                }
            }

            return lbIsValid;
        }

        /// <summary>
        /// Checks the card filter only when grpCard is enabled and Any is not checked; otherwise it
        /// returns true without a message. A number must parse as a long and lie between 1 and
        /// 9999999999, the largest value the ten-digit mask holds. A range also needs From ≤ To.
        /// Any failure, a blank box included, gives one warning and false.
        /// </summary>
        private bool ValidateCardID()
        {
            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            loResources.IgnoreCase = false;

            bool lbIsValid = true;

            if ((grpCard.Enabled == true) && (optCardDataAny.Checked == false))
            {
                if (optCardDataThis.Checked == true)
                {
                    try
                    {
                        // long.Parse of blank text throws FormatException, which is caught below.
                        // A value of 0 parses but fails the lower bound.
                        long loCardID = long.Parse(mtxGetCardDataThis.Text.Trim());
                        if ((loCardID < 1) || (loCardID > 9999999999))
                        {
                            throw new ApplicationException();
                        }
                    }
                    catch
                    {
                        MessageBox.Show(loResources.GetObject("message_invalid_card_id").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        lbIsValid = false;
                    }
                }
                else
                {
                    try
                    {
                        long loFromCardID = long.Parse(mtxGetCardDataFrom.Text.Trim());
                        long loToCardID = long.Parse(mtxGetCardDataTo.Text.Trim());
                        // For example, From 500 and To 20 both parse but fail the From ≤ To test.
                        // From 20 and To 20 passes as a one-card range.
                        if ((loFromCardID < 1) || (loFromCardID > 9999999999) || (loToCardID < 1) || (loToCardID > 9999999999) || (loFromCardID > loToCardID))
                        {
                            throw new ApplicationException();
                        }
                    }
                    catch
                    {
                        MessageBox.Show(loResources.GetObject("message_invalid_card_id").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        lbIsValid = false;
                    }
                }
            }

            return lbIsValid;
        }

        /// <summary>
        /// Turns the filter boxes into a SQL WHERE fragment for the given column expressions.
        /// ValidateDateTime runs first and ValidateCardID second, and text is built only when both
        /// succeed. Each enabled, non-Any group adds one parenthesised test, or two joined by AND
        /// for a range. The fragment starts with " WHERE " when any test was added and is empty
        /// otherwise, so callers append it directly after a FROM clause.
        /// </summary>
        private bool BiuldCondition(string sCardAlias, string sDateAlias, string sTimeAlias, ref string sCondition)
        {
            // Cleared first, so a failed validation leaves the caller holding an empty string
            // rather than a partial clause.
            sCondition = "";

            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            loResources.IgnoreCase = false;

            bool lbIsValid = true;

            // 0xFF marks every part as unset. ValidateDateTime overwrites only the parts of the
            // groups it checks, and the builder below reads a part only under the same Enabled and
            // not-Any tests, so 0xFF never reaches the clause.
            byte byYearFrom = 0xFF, byMonthFrom = 0xFF, byDayFrom = 0xFF, byHourFrom = 0xFF, byMinuteFrom = 0xFF, bySecondFrom = 0xFF;
            byte byYearTo = 0xFF, byMonthTo = 0xFF, byDayTo = 0xFF, byHourTo = 0xFF, byMinuteTo = 0xFF, bySecondTo = 0xFF;
            // The assignment inside the if keeps the validation result in lbIsValid.
            // ValidateCardID runs only after dates and times pass, so at most one validation
            // warning shows.
            if (lbIsValid = ValidateDateTime(ref byYearFrom, ref byMonthFrom, ref byDayFrom, ref byYearTo, ref byMonthTo, ref byDayTo, ref byHourFrom, ref byMinuteFrom, ref bySecondFrom, ref byHourTo, ref byMinuteTo, ref bySecondTo))
            {
                if (lbIsValid = ValidateCardID())
                {
                    // Tracks whether " WHERE " has been written. The first test added sets the
                    // fragment to " WHERE ", and each later test appends " AND ", so tests from
                    // different groups are combined with AND.
                    bool lbWhereIsAdded = false;

                    if ((grpCard.Enabled == true) && (optCardDataAny.Checked == false))
                    {
                        if (optCardDataThis.Checked == true)
                        {
                            if (lbWhereIsAdded == false)
                            {
                                lbWhereIsAdded = true;
                                sCondition = " WHERE ";
                            }
                            else
                            {
                                sCondition = sCondition + " AND ";
                            }
                            sCondition = sCondition + "(";
                            sCondition = sCondition + sCardAlias + " = ";
                            // The value is parsed again as a long and appended in numeric form, so
                            // the mask's leading zeros disappear. For example, 0000012345 becomes
                            // (CardID = 12345).
                            sCondition = sCondition + long.Parse(mtxGetCardDataThis.Text.Trim());
                            sCondition = sCondition + ")";
                        }
                        else
                        {
                            if (lbWhereIsAdded == false)
                            {
                                lbWhereIsAdded = true;
                                sCondition = " WHERE ";
                            }
                            else
                            {
                                sCondition = sCondition + " AND ";
                            }
                            sCondition = sCondition + "(";
                            // A card range becomes two inclusive tests, for example (CardID >=
                            // 100) AND (CardID <= 200).
                            sCondition = sCondition + sCardAlias + " >= ";
                            sCondition = sCondition + long.Parse(mtxGetCardDataFrom.Text.Trim());
                            sCondition = sCondition + ")";

                            sCondition = sCondition + " AND ";

                            sCondition = sCondition + "(";
                            sCondition = sCondition + sCardAlias + " <= ";
                            sCondition = sCondition + long.Parse(mtxGetCardDataTo.Text.Trim());
                            sCondition = sCondition + ")";
                        }
                    }

                    // A date test is joined to an earlier card test with AND. With both present,
                    // the fragment reads " WHERE (CardID = 12345) AND ([Date] = '2012/08/02')".
                    if ((grpDate.Enabled == true) && (optCardDataAnyDate.Checked == false))
                    {
                        if (optCardDataThisDate.Checked == true)
                        {
                            if (lbWhereIsAdded == false)
                            {
                                lbWhereIsAdded = true;
                                sCondition = " WHERE ";
                            }
                            else
                            {
                                sCondition = sCondition + " AND ";
                            }
                            sCondition = sCondition + "(";
                            sCondition = sCondition + sDateAlias + " = ";
                            // 2000 is added to the two-digit year, and each part is zero-padded
                            // into a quoted string. Year 12, month 8 and day 2 therefore become
                            // '2012/08/02'.
                            sCondition = sCondition + "'" + (byYearFrom + 2000).ToString().Trim().PadLeft(4, '0') + "/" + byMonthFrom.ToString().Trim().PadLeft(2, '0') + "/" + byDayFrom.ToString().Trim().PadLeft(2, '0') + "'";
                            sCondition = sCondition + ")";
                        }
                        else
                        {
                            if (lbWhereIsAdded == false)
                            {
                                lbWhereIsAdded = true;
                                sCondition = " WHERE ";
                            }
                            else
                            {
                                sCondition = sCondition + " AND ";
                            }
                            sCondition = sCondition + "(";
                            sCondition = sCondition + sDateAlias + " >= ";
                            // Both ends are inclusive. A from date of 12/8/2 and a to date of
                            // 12/8/5 give ([Date] >= '2012/08/02') AND ([Date] <= '2012/08/05').
                            sCondition = sCondition + "'" + (byYearFrom + 2000).ToString().Trim().PadLeft(4, '0') + "/" + byMonthFrom.ToString().Trim().PadLeft(2, '0') + "/" + byDayFrom.ToString().Trim().PadLeft(2, '0') + "'";
                            sCondition = sCondition + ")";

                            sCondition = sCondition + " AND ";

                            sCondition = sCondition + "(";
                            sCondition = sCondition + sDateAlias + " <= ";
                            sCondition = sCondition + "'" + (byYearTo + 2000).ToString().Trim().PadLeft(4, '0') + "/" + byMonthTo.ToString().Trim().PadLeft(2, '0') + "/" + byDayTo.ToString().Trim().PadLeft(2, '0') + "'";
                            sCondition = sCondition + ")";
                        }
                    }

                    // Time comes last, so a full fragment lists card tests, then date tests, then
                    // time tests, each joined with AND.
                    if ((grpTime.Enabled == true) && (optCardDataAnyTime.Checked == false))
                    {
                        if (optCardDataThisTime.Checked == true)
                        {
                            if (lbWhereIsAdded == false)
                            {
                                lbWhereIsAdded = true;
                                sCondition = " WHERE ";
                            }
                            else
                            {
                                sCondition = sCondition + " AND ";
                            }
                            sCondition = sCondition + "(";
                            sCondition = sCondition + sTimeAlias + " = ";
                            // Each part is padded to two digits, so 8, 30 and 0 become '08:30:00'.
                            sCondition = sCondition + "'" + byHourFrom.ToString().Trim().PadLeft(2, '0') + ":" + byMinuteFrom.ToString().Trim().PadLeft(2, '0') + ":" + bySecondFrom.ToString().Trim().PadLeft(2, '0') + "'";
                            sCondition = sCondition + ")";
                        }
                        else
                        {
                            if (lbWhereIsAdded == false)
                            {
                                lbWhereIsAdded = true;
                                sCondition = " WHERE ";
                            }
                            else
                            {
                                sCondition = sCondition + " AND ";
                            }
                            sCondition = sCondition + "(";
                            sCondition = sCondition + sTimeAlias + " >= ";
                            // The time bounds are applied apart from the date bounds. A date range
                            // combined with a time range selects that time window on each day, not
                            // one continuous span from the first date and time to the last.
                            sCondition = sCondition + "'" + byHourFrom.ToString().Trim().PadLeft(2, '0') + ":" + byMinuteFrom.ToString().Trim().PadLeft(2, '0') + ":" + bySecondFrom.ToString().Trim().PadLeft(2, '0') + "'";
                            sCondition = sCondition + ")";

                            sCondition = sCondition + " AND ";

                            sCondition = sCondition + "(";
                            sCondition = sCondition + sTimeAlias + " <= ";
                            sCondition = sCondition + "'" + byHourTo.ToString().Trim().PadLeft(2, '0') + ":" + byMinuteTo.ToString().Trim().PadLeft(2, '0') + ":" + bySecondTo.ToString().Trim().PadLeft(2, '0') + "'";
                            sCondition = sCondition + ")";
                        }
                    }
                }
            }

            // This check runs even when validation already failed, so an empty connection string
            // can add a second message after a validation warning. A true result needs every
            // validation to pass and a non-empty connection string.
            if (sConnectionString.Length <= 0)
            {
                MessageBox.Show(loResources.GetObject("message_invalid_connection_string").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                lbIsValid = false;
            }

            return lbIsValid;
        }

        /// <summary>
        /// Picks one of the two in/out column layouts. InOutControlIsSelected maps the selected
        /// view caption to one of these values.
        /// </summary>
        private enum EDataViewTypeInOutControl
        {
            AllRecords = 0,
            AllRecordsWithCapturedImages
        }

        /// <summary>
        /// Clears the root table and adds the in/out layout: device name, image columns that depend
        /// on the view, card ID, date, time, reader type and entry type. The constructor string
        /// matches a field name the query rows use, such as "Date". Key and Tag are set to an
        /// underscored name, and that name is what the Columns[...] lookups here use.
        /// </summary>
        private void UpdateDataViewStructureInOutControl(EDataViewTypeInOutControl enDataViewTypeInOutControl)
        {
            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            loResources.IgnoreCase = false;

            grdexView.RootTable.Columns.Clear();
            
            // Device name starts hidden, but ShowInFieldChooser and AllowRemove let the user bring
            // it in or take it out again.
            GridEXColumn grdexColumnDeviceName = new GridEXColumn("DeviceName", ColumnType.Text, EditType.Static);
            grdexColumnDeviceName.Caption = loResources.GetObject("colDeviceName").ToString();
            grdexColumnDeviceName.Tag = "___DeviceName___";
            grdexColumnDeviceName.Key = "___DeviceName___";
            grdexColumnDeviceName.ShowInFieldChooser = true;
            grdexColumnDeviceName.AllowRemove = InheritableBoolean.True;
            grdexColumnDeviceName.FilterEditType = FilterEditType.Combo;
            grdexView.RootTable.Columns.Add(grdexColumnDeviceName);
            // Looked up by the underscored key just assigned; a lookup by the constructor string
            // would not find it.
            grdexView.RootTable.Columns["___DeviceName___"].Visible = false;

            // AllRecords, which queries vewInOutData, gets a CapturedImage image column.
            // AllRecordsWithCapturedImages, which queries vewInOutDataImage, instead gets a hidden
            // CameraName column plus a CapturedImage2 column. Both image columns share the key
            // ___CapturedPicture___, and only one of these branches runs.
            if (enDataViewTypeInOutControl == EDataViewTypeInOutControl.AllRecords)
            {
                GridEXColumn grdexColumnCapturedImage = new GridEXColumn("CapturedImage", ColumnType.Image, EditType.TextBox);
                grdexColumnCapturedImage.Caption = loResources.GetObject("colCapturedPicture").ToString();
                grdexColumnCapturedImage.Tag = "___CapturedPicture___";
                grdexColumnCapturedImage.Key = "___CapturedPicture___";
                grdexColumnCapturedImage.ShowInFieldChooser = true;
                grdexColumnCapturedImage.AllowRemove = InheritableBoolean.True;
                grdexColumnCapturedImage.FilterEditType = FilterEditType.TextBox;
                // Image columns get a fixed 160-pixel width; the text columns here leave width
                // unset.
                grdexColumnCapturedImage.Width = 160;
                grdexView.RootTable.Columns.Add(grdexColumnCapturedImage);
            }
            else if (enDataViewTypeInOutControl == EDataViewTypeInOutControl.AllRecordsWithCapturedImages)
            {
                GridEXColumn grdexColumnCameraName = new GridEXColumn("CameraName", ColumnType.Text, EditType.Static);
                grdexColumnCameraName.Caption = loResources.GetObject("colCameraName").ToString();
                grdexColumnCameraName.Tag = "___CameraName___";
                grdexColumnCameraName.Key = "___CameraName___";
                grdexColumnCameraName.ShowInFieldChooser = true;
                grdexColumnCameraName.AllowRemove = InheritableBoolean.True;
                grdexColumnCameraName.FilterEditType = FilterEditType.Combo;
                grdexView.RootTable.Columns.Add(grdexColumnCameraName);
                grdexView.RootTable.Columns["___CameraName___"].Visible = false;

                GridEXColumn grdexColumnCapturedImage = new GridEXColumn("CapturedImage2", ColumnType.Image, EditType.TextBox);
                grdexColumnCapturedImage.Caption = loResources.GetObject("colCapturedPicture").ToString();
                grdexColumnCapturedImage.Tag = "___CapturedPicture___";
                grdexColumnCapturedImage.Key = "___CapturedPicture___";
                grdexColumnCapturedImage.ShowInFieldChooser = true;
                grdexColumnCapturedImage.AllowRemove = InheritableBoolean.True;
                grdexColumnCapturedImage.FilterEditType = FilterEditType.TextBox;
                grdexColumnCapturedImage.Width = 160;
                grdexView.RootTable.Columns.Add(grdexColumnCapturedImage);
            }

            // Card ID, date and time are not hidden here, so they make up the visible part of the
            // default in/out layout.
            GridEXColumn grdexColumnCardID = new GridEXColumn("CardID", ColumnType.Text, EditType.TextBox);
            grdexColumnCardID.Caption = loResources.GetObject("colCardID").ToString();
            grdexColumnCardID.Tag = "___CardID___";
            grdexColumnCardID.Key = "___CardID___";
            grdexColumnCardID.ShowInFieldChooser = true;
            grdexColumnCardID.AllowRemove = InheritableBoolean.True;
            grdexColumnCardID.FilterEditType = FilterEditType.TextBox;
            grdexView.RootTable.Columns.Add(grdexColumnCardID);

            GridEXColumn grdexColumnDate = new GridEXColumn("Date", ColumnType.Text, EditType.TextBox);
            grdexColumnDate.Caption = loResources.GetObject("colDate").ToString();
            grdexColumnDate.Tag = "___Date___";
            grdexColumnDate.Key = "___Date___";
            grdexColumnDate.ShowInFieldChooser = true;
            grdexColumnDate.AllowRemove = InheritableBoolean.True;
            grdexColumnDate.FilterEditType = FilterEditType.TextBox;
            grdexColumnDate.InputMask = "0000/00/00";
            grdexView.RootTable.Columns.Add(grdexColumnDate);

            GridEXColumn grdexColumnTime = new GridEXColumn("Time", ColumnType.Text, EditType.TextBox);
            grdexColumnTime.Caption = loResources.GetObject("colTime").ToString();
            grdexColumnTime.Tag = "___Time___";
            grdexColumnTime.Key = "___Time___";
            grdexColumnTime.ShowInFieldChooser = true;
            grdexColumnTime.AllowRemove = InheritableBoolean.True;
            grdexColumnTime.FilterEditType = FilterEditType.TextBox;
            grdexColumnTime.InputMask = "00:00:00";
            grdexView.RootTable.Columns.Add(grdexColumnTime);

            GridEXColumn grdexColumnReaderType = new GridEXColumn("ReaderType", ColumnType.Text, EditType.Static);
            grdexColumnReaderType.Caption = loResources.GetObject("colReaderType").ToString();
            grdexColumnReaderType.Tag = "___ReaderType___";
            grdexColumnReaderType.Key = "___ReaderType___";
            grdexColumnReaderType.ShowInFieldChooser = true;
            grdexColumnReaderType.AllowRemove = InheritableBoolean.True;
            grdexColumnReaderType.FilterEditType = FilterEditType.Combo;
            grdexView.RootTable.Columns.Add(grdexColumnReaderType);
            grdexView.RootTable.Columns["___ReaderType___"].Visible = false;

            // Entry type reads the InOutType field. It is the last column and is left visible.
            GridEXColumn grdexColumnEntryType = new GridEXColumn("InOutType", ColumnType.Text, EditType.Static);
            grdexColumnEntryType.Caption = loResources.GetObject("colEntryType").ToString();
            grdexColumnEntryType.Tag = "___EntryType___";
            grdexColumnEntryType.Key = "___EntryType___";
            grdexColumnEntryType.ShowInFieldChooser = true;
            grdexColumnEntryType.AllowRemove = InheritableBoolean.True;
            grdexColumnEntryType.FilterEditType = FilterEditType.Combo;
            grdexView.RootTable.Columns.Add(grdexColumnEntryType);
        }

        /// <summary>
        /// Runs one in/out query. It rebuilds the columns for the selected view, then builds the
        /// filter with CardID, [Date] and [Time] as column expressions. It reads the matching view
        /// into a DataSet, converts dates for a Persian culture and binds the table. The columns
        /// are rebuilt before validation, so a rejected filter leaves the new layout over the
        /// previous data.
        /// </summary>
        private void InOutControlIsSelected()
        {
            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            loResources.IgnoreCase = false;

            // A caption matching neither in/out key builds no layout, so the previous columns stay
            // in the grid.
            if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_InOutControl_AllRecords").ToString()))
            {
                UpdateDataViewStructureInOutControl(EDataViewTypeInOutControl.AllRecords);
            }
            else if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_InOutControl_AllRecordsWithCapturedImages").ToString()))
            {
                UpdateDataViewStructureInOutControl(EDataViewTypeInOutControl.AllRecordsWithCapturedImages);
            }

            string sCondition = "";
            // Square brackets quote Date and Time as identifiers in the SQL text; CardID is used
            // without them.
            if (BiuldCondition("CardID", "[Date]", "[Time]", ref sCondition))
            {
                SqlConnection liSqlConnection = null;
                try
                {
                    // Every occurrence of "master" in the copy is replaced, so a connection string
                    // naming the master database is sent to dbDataCenter instead.
                    string lsConnectionString = sConnectionString.Replace("master", "dbDataCenter");

                    liSqlConnection = new SqlConnection(lsConnectionString);
                    liSqlConnection.Open();
                    Application.DoEvents();

                    string lsQuery = "";
                    if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_InOutControl_AllRecords").ToString()))
                    {
                        // The view name is picked by the same caption comparison as the column
                        // layout, so the two follow one selection. The fragment is appended
                        // directly, for example SELECT * FROM vewInOutData WHERE (CardID = 12345).
                        lsQuery = "SELECT * FROM vewInOutData";
                    }
                    else if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_InOutControl_AllRecordsWithCapturedImages").ToString()))
                    {
                        lsQuery = "SELECT * FROM vewInOutDataImage";
                    }
                    lsQuery = lsQuery + sCondition;

                    // ExecuteDataset runs the text command on the open connection and returns a
                    // DataSet. The connection is closed right after, and the rows are edited and
                    // bound without it.
                    DataSet ldsInOutControl = SqlHelper.ExecuteDataset(liSqlConnection, CommandType.Text, lsQuery);
                    Application.DoEvents();

                    liSqlConnection.Close();
                    Application.DoEvents();

                    // Binding happens only when exactly one table comes back. Otherwise the grid
                    // keeps its previous data source under the freshly rebuilt columns, and no
                    // message is shown.
                    if (ldsInOutControl.Tables.Count == 1)
                    {
                        // For the "fa" language, each row's Date text is rewritten as a Persian
                        // date before binding. A value the utility cannot convert throws, and the
                        // per-row catch leaves that one cell unchanged while the loop goes on.
                        if (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToLower().Equals("fa"))
                        {
                            foreach (DataRow drow in ldsInOutControl.Tables[0].Rows)
                            {
                                try
                                {
                                    // The converted text replaces the value in the DataTable
                                    // itself, so the grid, its filter row and printing all see the
                                    // Persian date.
                                    drow["Date"] = CDateTimeUtility.ConvertGregorianToPersianDateTimeString(drow["Date"].ToString().Trim());
                                }
                                catch
                                {
                                }
                            }
                        }

                        grdexView.DataSource = ldsInOutControl.Tables[0];
                        Application.DoEvents();
                    }
                }
                catch (SqlException Ex)
                {
                    // Only SqlException is caught. It closes the connection if it was created and
                    // shows the full exception text to the user. Other exception types leave this
                    // method.
                    if (liSqlConnection != null)
                    {
                        liSqlConnection.Close();
                    }
                    MessageBox.Show(Ex.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Picks one of the two purse column layouts. ElectronicPurseIsSelected maps the view
        /// caption to a value.
        /// </summary>
        private enum EDataViewTypeElectronicPurse
        {
            AllTransaction = 0,
            AllTransactionWithCapturedImages
        }

        /// <summary>
        /// Builds the purse layout with the same order and visibility rules as the in/out builder,
        /// except that a Price column replaces entry type at the end. The plain view gets
        /// CapturedImage. The image view gets a hidden CameraName and CapturedImage2, both views
        /// using the key ___CapturedPicture___.
        /// </summary>
        private void UpdateDataViewStructureElectronicPurse(EDataViewTypeElectronicPurse enDataViewTypeElectronicPurse)
        {
            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            loResources.IgnoreCase = false;

            grdexView.RootTable.Columns.Clear();
            
            GridEXColumn grdexColumnDeviceName = new GridEXColumn("DeviceName", ColumnType.Text, EditType.Static);
            grdexColumnDeviceName.Caption = loResources.GetObject("colDeviceName").ToString();
            grdexColumnDeviceName.Tag = "___DeviceName___";
            grdexColumnDeviceName.Key = "___DeviceName___";
            grdexColumnDeviceName.ShowInFieldChooser = true;
            grdexColumnDeviceName.AllowRemove = InheritableBoolean.True;
            grdexColumnDeviceName.FilterEditType = FilterEditType.Combo;
            grdexView.RootTable.Columns.Add(grdexColumnDeviceName);
            // Hidden at first, like every device, camera and reader column in these layouts; it
            // stays available in the field chooser.
            grdexView.RootTable.Columns["___DeviceName___"].Visible = false;

            if (enDataViewTypeElectronicPurse == EDataViewTypeElectronicPurse.AllTransaction)
            {
                GridEXColumn grdexColumnCapturedImage = new GridEXColumn("CapturedImage", ColumnType.Image, EditType.TextBox);
                grdexColumnCapturedImage.Caption = loResources.GetObject("colCapturedPicture").ToString();
                grdexColumnCapturedImage.Tag = "___CapturedPicture___";
                grdexColumnCapturedImage.Key = "___CapturedPicture___";
                grdexColumnCapturedImage.ShowInFieldChooser = true;
                grdexColumnCapturedImage.AllowRemove = InheritableBoolean.True;
                grdexColumnCapturedImage.FilterEditType = FilterEditType.TextBox;
                grdexColumnCapturedImage.Width = 160;
                grdexView.RootTable.Columns.Add(grdexColumnCapturedImage);
            }
            else if (enDataViewTypeElectronicPurse == EDataViewTypeElectronicPurse.AllTransactionWithCapturedImages)
            {
                GridEXColumn grdexColumnCameraName = new GridEXColumn("CameraName", ColumnType.Text, EditType.Static);
                grdexColumnCameraName.Caption = loResources.GetObject("colCameraName").ToString();
                grdexColumnCameraName.Tag = "___CameraName___";
                grdexColumnCameraName.Key = "___CameraName___";
                grdexColumnCameraName.ShowInFieldChooser = true;
                grdexColumnCameraName.AllowRemove = InheritableBoolean.True;
                grdexColumnCameraName.FilterEditType = FilterEditType.Combo;
                grdexView.RootTable.Columns.Add(grdexColumnCameraName);
                grdexView.RootTable.Columns["___CameraName___"].Visible = false;

                GridEXColumn grdexColumnCapturedImage = new GridEXColumn("CapturedImage2", ColumnType.Image, EditType.TextBox);
                grdexColumnCapturedImage.Caption = loResources.GetObject("colCapturedPicture").ToString();
                grdexColumnCapturedImage.Tag = "___CapturedPicture___";
                grdexColumnCapturedImage.Key = "___CapturedPicture___";
                grdexColumnCapturedImage.ShowInFieldChooser = true;
                grdexColumnCapturedImage.AllowRemove = InheritableBoolean.True;
                grdexColumnCapturedImage.FilterEditType = FilterEditType.TextBox;
                grdexColumnCapturedImage.Width = 160;
                grdexView.RootTable.Columns.Add(grdexColumnCapturedImage);
            }

            GridEXColumn grdexColumnCardID = new GridEXColumn("CardID", ColumnType.Text, EditType.TextBox);
            grdexColumnCardID.Caption = loResources.GetObject("colCardID").ToString();
            grdexColumnCardID.Tag = "___CardID___";
            grdexColumnCardID.Key = "___CardID___";
            grdexColumnCardID.ShowInFieldChooser = true;
            grdexColumnCardID.AllowRemove = InheritableBoolean.True;
            grdexColumnCardID.FilterEditType = FilterEditType.TextBox;
            grdexView.RootTable.Columns.Add(grdexColumnCardID);

            GridEXColumn grdexColumnDate = new GridEXColumn("Date", ColumnType.Text, EditType.TextBox);
            grdexColumnDate.Caption = loResources.GetObject("colDate").ToString();
            grdexColumnDate.Tag = "___Date___";
            grdexColumnDate.Key = "___Date___";
            grdexColumnDate.ShowInFieldChooser = true;
            grdexColumnDate.AllowRemove = InheritableBoolean.True;
            grdexColumnDate.FilterEditType = FilterEditType.TextBox;
            grdexColumnDate.InputMask = "0000/00/00";
            grdexView.RootTable.Columns.Add(grdexColumnDate);

            GridEXColumn grdexColumnTime = new GridEXColumn("Time", ColumnType.Text, EditType.TextBox);
            grdexColumnTime.Caption = loResources.GetObject("colTime").ToString();
            grdexColumnTime.Tag = "___Time___";
            grdexColumnTime.Key = "___Time___";
            grdexColumnTime.ShowInFieldChooser = true;
            grdexColumnTime.AllowRemove = InheritableBoolean.True;
            grdexColumnTime.FilterEditType = FilterEditType.TextBox;
            grdexColumnTime.InputMask = "00:00:00";
            grdexView.RootTable.Columns.Add(grdexColumnTime);

            GridEXColumn grdexColumnReaderType = new GridEXColumn("ReaderType", ColumnType.Text, EditType.Static);
            grdexColumnReaderType.Caption = loResources.GetObject("colReaderType").ToString();
            grdexColumnReaderType.Tag = "___ReaderType___";
            grdexColumnReaderType.Key = "___ReaderType___";
            grdexColumnReaderType.ShowInFieldChooser = true;
            grdexColumnReaderType.AllowRemove = InheritableBoolean.True;
            grdexColumnReaderType.FilterEditType = FilterEditType.Combo;
            grdexView.RootTable.Columns.Add(grdexColumnReaderType);
            grdexView.RootTable.Columns["___ReaderType___"].Visible = false;

            // Price is a text column with a text filter box, the last column of the purse layout.
            GridEXColumn grdexColumnPrice = new GridEXColumn("Price", ColumnType.Text, EditType.TextBox);
            grdexColumnPrice.Caption = loResources.GetObject("colPrice").ToString();
            grdexColumnPrice.Tag = "___Price___";
            grdexColumnPrice.Key = "___Price___";
            grdexColumnPrice.ShowInFieldChooser = true;
            grdexColumnPrice.AllowRemove = InheritableBoolean.True;
            grdexColumnPrice.FilterEditType = FilterEditType.TextBox;
            grdexView.RootTable.Columns.Add(grdexColumnPrice);
        }

        /// <summary>
        /// Follows the same steps as InOutControlIsSelected. It builds the layout first, then
        /// filters on CardID, [Date] and [Time], and queries vewElectronicPurseData or
        /// vewElectronicPurseDataImage. Dates are converted for "fa", and the table is bound only
        /// when one table returns.
        /// </summary>
        private void ElectronicPurseIsSelected()
        {
            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            loResources.IgnoreCase = false;

            // The view caption is compared twice, once for the layout and once for the view name,
            // so both follow the same selection.
            if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_ElectronicPurse_AllTransaction").ToString()))
            {
                UpdateDataViewStructureElectronicPurse(EDataViewTypeElectronicPurse.AllTransaction);
            }
            else if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_ElectronicPurse_AllTransactionWithCapturedImages").ToString()))
            {
                UpdateDataViewStructureElectronicPurse(EDataViewTypeElectronicPurse.AllTransactionWithCapturedImages);
            }

            string sCondition = "";
            if (BiuldCondition("CardID", "[Date]", "[Time]", ref sCondition))
            {
                SqlConnection liSqlConnection = null;
                try
                {
                    // The same redirection as the in/out query: the local copy, not the stored
                    // field, has "master" replaced.
                    string lsConnectionString = sConnectionString.Replace("master", "dbDataCenter");

                    liSqlConnection = new SqlConnection(lsConnectionString);
                    liSqlConnection.Open();
                    Application.DoEvents();

                    string lsQuery = "";
                    if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_ElectronicPurse_AllTransaction").ToString()))
                    {
                        lsQuery = "SELECT * FROM vewElectronicPurseData";
                    }
                    else if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_ElectronicPurse_AllTransactionWithCapturedImages").ToString()))
                    {
                        lsQuery = "SELECT * FROM vewElectronicPurseDataImage";
                    }
                    lsQuery = lsQuery + sCondition;

                    DataSet ldsElectronicPurse = SqlHelper.ExecuteDataset(liSqlConnection, CommandType.Text, lsQuery);
                    Application.DoEvents();

                    liSqlConnection.Close();
                    Application.DoEvents();

                    // As in the in/out path, anything other than exactly one returned table leaves
                    // the previous data bound under the new columns.
                    if (ldsElectronicPurse.Tables.Count == 1)
                    {
                        if (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToLower().Equals("fa"))
                        {
                            foreach (DataRow drow in ldsElectronicPurse.Tables[0].Rows)
                            {
                                try
                                {
                                    // Only Date is converted for purse rows; CarNumber is not
                                    // touched in this family.
                                    drow["Date"] = CDateTimeUtility.ConvertGregorianToPersianDateTimeString(drow["Date"].ToString().Trim());
                                }
                                catch
                                {
                                }
                            }
                        }

                        grdexView.DataSource = ldsElectronicPurse.Tables[0];
                        Application.DoEvents();
                    }
                }
                catch (SqlException Ex)
                {
                    // Handled as in the in/out path: the connection is closed if it exists, and
                    // the full SqlException text is shown.
                    if (liSqlConnection != null)
                    {
                        liSqlConnection.Close();
                    }
                    MessageBox.Show(Ex.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Eight parking layouts in four pairs, each a plain and an image variant. The values are
        /// not tied to combo positions, since the combo is sorted by caption. ParkingIsSelected
        /// maps each caption to its value one by one.
        /// </summary>
        private enum EDataViewTypeParking
        {
            LoginUsers = 0,
            LoginUsersWithCapturedImages,
            ExistVehicles,
            ExistVehiclesWithCapturedImages,
            AllVehicleByInDateTime,
            AllVehicleByInDateTimeWithCapturedImages,
            AllVehicleByOutDateTime,
            AllVehicleByOutDateTimeWithCapturedImages
        }

        /// <summary>
        /// Builds one of three parking column sets. Vehicles still parked get entry-side columns
        /// bound to In-prefixed fields. The by-in-time and by-out-time views share a set holding
        /// entry fields with the In prefix and exit fields under unprefixed names. The login views
        /// get user, device, date and time columns. Each branch clears the root table itself before
        /// adding.
        /// </summary>
        private void UpdateDataViewStructureParking(EDataViewTypeParking enDataViewTypeParking)
        {
            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            loResources.IgnoreCase = false;

            if ((enDataViewTypeParking == EDataViewTypeParking.ExistVehicles) || (enDataViewTypeParking == EDataViewTypeParking.ExistVehiclesWithCapturedImages))
            {
                grdexView.RootTable.Columns.Clear();
                
                GridEXColumn grdexColumnInDeviceName = new GridEXColumn("InDeviceName", ColumnType.Text, EditType.Static);
                grdexColumnInDeviceName.Caption = loResources.GetObject("colInDeviceName").ToString();
                grdexColumnInDeviceName.Tag = "___InDeviceName___";
                grdexColumnInDeviceName.Key = "___InDeviceName___";
                grdexColumnInDeviceName.ShowInFieldChooser = true;
                grdexColumnInDeviceName.AllowRemove = InheritableBoolean.True;
                grdexColumnInDeviceName.FilterEditType = FilterEditType.Combo;
                grdexView.RootTable.Columns.Add(grdexColumnInDeviceName);
                grdexView.RootTable.Columns["___InDeviceName___"].Visible = false;

                // ExistVehicles gets an InCapturedImage column. The image variant instead gets a
                // hidden InCameraName and InCapturedImage2, both using the key
                // ___InCapturedPicture___.
                if (enDataViewTypeParking == EDataViewTypeParking.ExistVehicles)
                {
                    GridEXColumn grdexColumnInCapturedImage = new GridEXColumn("InCapturedImage", ColumnType.Image, EditType.TextBox);
                    grdexColumnInCapturedImage.Caption = loResources.GetObject("colInCapturedPicture").ToString();
                    grdexColumnInCapturedImage.Tag = "___InCapturedPicture___";
                    grdexColumnInCapturedImage.Key = "___InCapturedPicture___";
                    grdexColumnInCapturedImage.ShowInFieldChooser = true;
                    grdexColumnInCapturedImage.AllowRemove = InheritableBoolean.True;
                    grdexColumnInCapturedImage.FilterEditType = FilterEditType.TextBox;
                    grdexColumnInCapturedImage.Width = 160;
                    grdexView.RootTable.Columns.Add(grdexColumnInCapturedImage);
                }
                else if (enDataViewTypeParking == EDataViewTypeParking.ExistVehiclesWithCapturedImages)
                {
                    GridEXColumn grdexColumnInCameraName = new GridEXColumn("InCameraName", ColumnType.Text, EditType.Static);
                    grdexColumnInCameraName.Caption = loResources.GetObject("colInCameraName").ToString();
                    grdexColumnInCameraName.Tag = "___InCameraName___";
                    grdexColumnInCameraName.Key = "___InCameraName___";
                    grdexColumnInCameraName.ShowInFieldChooser = true;
                    grdexColumnInCameraName.AllowRemove = InheritableBoolean.True;
                    grdexColumnInCameraName.FilterEditType = FilterEditType.Combo;
                    grdexView.RootTable.Columns.Add(grdexColumnInCameraName);
                    grdexView.RootTable.Columns["___InCameraName___"].Visible = false;

                    GridEXColumn grdexColumnInCapturedImage = new GridEXColumn("InCapturedImage2", ColumnType.Image, EditType.TextBox);
                    grdexColumnInCapturedImage.Caption = loResources.GetObject("colInCapturedPicture").ToString();
                    grdexColumnInCapturedImage.Tag = "___InCapturedPicture___";
                    grdexColumnInCapturedImage.Key = "___InCapturedPicture___";
                    grdexColumnInCapturedImage.ShowInFieldChooser = true;
                    grdexColumnInCapturedImage.AllowRemove = InheritableBoolean.True;
                    grdexColumnInCapturedImage.FilterEditType = FilterEditType.TextBox;
                    grdexColumnInCapturedImage.Width = 160;
                    grdexView.RootTable.Columns.Add(grdexColumnInCapturedImage);
                }

                // Card ID stays visible here, matching the card filter this view accepts.
                GridEXColumn grdexColumnCardID = new GridEXColumn("CardID", ColumnType.Text, EditType.TextBox);
                grdexColumnCardID.Caption = loResources.GetObject("colCardID").ToString();
                grdexColumnCardID.Tag = "___CardID___";
                grdexColumnCardID.Key = "___CardID___";
                grdexColumnCardID.ShowInFieldChooser = true;
                grdexColumnCardID.AllowRemove = InheritableBoolean.True;
                grdexColumnCardID.FilterEditType = FilterEditType.TextBox;
                grdexView.RootTable.Columns.Add(grdexColumnCardID);

                // InDate and InTime are the fields the parked-vehicle filter targets through
                // [InDate] and [InTime].
                GridEXColumn grdexColumnInDate = new GridEXColumn("InDate", ColumnType.Text, EditType.TextBox);
                grdexColumnInDate.Caption = loResources.GetObject("colInDate").ToString();
                grdexColumnInDate.Tag = "___InDate___";
                grdexColumnInDate.Key = "___InDate___";
                grdexColumnInDate.ShowInFieldChooser = true;
                grdexColumnInDate.AllowRemove = InheritableBoolean.True;
                grdexColumnInDate.FilterEditType = FilterEditType.TextBox;
                grdexColumnInDate.InputMask = "0000/00/00";
                grdexView.RootTable.Columns.Add(grdexColumnInDate);

                GridEXColumn grdexColumnInTime = new GridEXColumn("InTime", ColumnType.Text, EditType.TextBox);
                grdexColumnInTime.Caption = loResources.GetObject("colInTime").ToString();
                grdexColumnInTime.Tag = "___InTime___";
                grdexColumnInTime.Key = "___InTime___";
                grdexColumnInTime.ShowInFieldChooser = true;
                grdexColumnInTime.AllowRemove = InheritableBoolean.True;
                grdexColumnInTime.FilterEditType = FilterEditType.TextBox;
                grdexColumnInTime.InputMask = "00:00:00";
                grdexView.RootTable.Columns.Add(grdexColumnInTime);

                GridEXColumn grdexColumnInReaderType = new GridEXColumn("InReaderType", ColumnType.Text, EditType.Static);
                grdexColumnInReaderType.Caption = loResources.GetObject("colInReaderType").ToString();
                grdexColumnInReaderType.Tag = "___InReaderType___";
                grdexColumnInReaderType.Key = "___InReaderType___";
                grdexColumnInReaderType.ShowInFieldChooser = true;
                grdexColumnInReaderType.AllowRemove = InheritableBoolean.True;
                grdexColumnInReaderType.FilterEditType = FilterEditType.Combo;
                grdexView.RootTable.Columns.Add(grdexColumnInReaderType);
                grdexView.RootTable.Columns["___InReaderType___"].Visible = false;

                // The tariff, vehicle, city and entry-user columns are created first and added
                // together below in one block.
                GridEXColumn grdexColumnPriceCode = new GridEXColumn("TariffCode", ColumnType.Text, EditType.TextBox);
                grdexColumnPriceCode.Caption = loResources.GetObject("colTariffCode").ToString();
                grdexColumnPriceCode.Tag = "___TariffCode___";
                grdexColumnPriceCode.Key = "___TariffCode___";
                grdexColumnPriceCode.ShowInFieldChooser = true;
                grdexColumnPriceCode.AllowRemove = InheritableBoolean.True;
                grdexColumnPriceCode.FilterEditType = FilterEditType.TextBox;

                GridEXColumn grdexColumnPriceName = new GridEXColumn("TariffName", ColumnType.Text, EditType.TextBox);
                grdexColumnPriceName.Caption = loResources.GetObject("colTariffName").ToString();
                grdexColumnPriceName.Tag = "___TariffName___";
                grdexColumnPriceName.Key = "___TariffName___";
                grdexColumnPriceName.ShowInFieldChooser = true;
                grdexColumnPriceName.AllowRemove = InheritableBoolean.True;
                grdexColumnPriceName.FilterEditType = FilterEditType.Combo;

                GridEXColumn grdexColumnCarTypeName = new GridEXColumn("CarTypeName", ColumnType.Text, EditType.TextBox);
                grdexColumnCarTypeName.Caption = loResources.GetObject("colVehicleType").ToString();
                grdexColumnCarTypeName.Tag = "___VehicleType___";
                grdexColumnCarTypeName.Key = "___VehicleType___";
                grdexColumnCarTypeName.ShowInFieldChooser = true;
                grdexColumnCarTypeName.AllowRemove = InheritableBoolean.True;
                grdexColumnCarTypeName.FilterEditType = FilterEditType.Combo;

                GridEXColumn grdexColumnCarName = new GridEXColumn("CarName", ColumnType.Text, EditType.TextBox);
                grdexColumnCarName.Caption = loResources.GetObject("colVehicleName").ToString();
                grdexColumnCarName.Tag = "___VehicleName___";
                grdexColumnCarName.Key = "___VehicleName___";
                grdexColumnCarName.ShowInFieldChooser = true;
                grdexColumnCarName.AllowRemove = InheritableBoolean.True;
                grdexColumnCarName.FilterEditType = FilterEditType.Combo;

                GridEXColumn grdexColumnColorName = new GridEXColumn("ColorName", ColumnType.Text, EditType.TextBox);
                grdexColumnColorName.Caption = loResources.GetObject("colVehicleColor").ToString();
                grdexColumnColorName.Tag = "___VehicleColor___";
                grdexColumnColorName.Key = "___VehicleColor___";
                grdexColumnColorName.ShowInFieldChooser = true;
                grdexColumnColorName.AllowRemove = InheritableBoolean.True;
                grdexColumnColorName.FilterEditType = FilterEditType.Combo;

                GridEXColumn grdexColumnVehicleNumber = new GridEXColumn("CarNumber", ColumnType.Text, EditType.TextBox);
                grdexColumnVehicleNumber.Caption = loResources.GetObject("colVehicleNumber").ToString();
                grdexColumnVehicleNumber.Tag = "___VehicleNumber___";
                grdexColumnVehicleNumber.Key = "___VehicleNumber___";
                grdexColumnVehicleNumber.ShowInFieldChooser = true;
                grdexColumnVehicleNumber.AllowRemove = InheritableBoolean.True;
                grdexColumnVehicleNumber.FilterEditType = FilterEditType.TextBox;

                GridEXColumn grdexColumnCityName = new GridEXColumn("CityName", ColumnType.Text, EditType.TextBox);
                grdexColumnCityName.Caption = loResources.GetObject("colVehicleCity").ToString();
                grdexColumnCityName.Tag = "___VehicleCity___";
                grdexColumnCityName.Key = "___VehicleCity___";
                grdexColumnCityName.ShowInFieldChooser = true;
                grdexColumnCityName.AllowRemove = InheritableBoolean.True;
                grdexColumnCityName.FilterEditType = FilterEditType.Combo;

                GridEXColumn grdexColumnInUserCode = new GridEXColumn("InUserCode", ColumnType.Text, EditType.TextBox);
                grdexColumnInUserCode.Caption = loResources.GetObject("colInUserCode").ToString();
                grdexColumnInUserCode.Tag = "___InUserCode___";
                grdexColumnInUserCode.Key = "___InUserCode___";
                grdexColumnInUserCode.ShowInFieldChooser = true;
                grdexColumnInUserCode.AllowRemove = InheritableBoolean.True;
                grdexColumnInUserCode.FilterEditType = FilterEditType.TextBox;

                GridEXColumn grdexColumnInUserName = new GridEXColumn("InUserName", ColumnType.Text, EditType.TextBox);
                grdexColumnInUserName.Caption = loResources.GetObject("colInUserName").ToString();
                grdexColumnInUserName.Tag = "___InUserName___";
                grdexColumnInUserName.Key = "___InUserName___";
                grdexColumnInUserName.ShowInFieldChooser = true;
                grdexColumnInUserName.AllowRemove = InheritableBoolean.True;
                grdexColumnInUserName.FilterEditType = FilterEditType.TextBox;

                grdexView.RootTable.Columns.Add(grdexColumnPriceCode); grdexView.RootTable.Columns.Add(grdexColumnPriceName);
                grdexView.RootTable.Columns.Add(grdexColumnCarTypeName); grdexView.RootTable.Columns.Add(grdexColumnCarName);
                grdexView.RootTable.Columns.Add(grdexColumnColorName); grdexView.RootTable.Columns.Add(grdexColumnVehicleNumber);
                grdexView.RootTable.Columns.Add(grdexColumnCityName); grdexView.RootTable.Columns.Add(grdexColumnInUserCode);
                grdexView.RootTable.Columns.Add(grdexColumnInUserName);
                // The entry user's code and name start hidden but stay selectable in the field
                // chooser.
                grdexView.RootTable.Columns["___InUserCode___"].Visible = false; grdexView.RootTable.Columns["___InUserName___"].Visible = false;
            }
            else if ((enDataViewTypeParking == EDataViewTypeParking.AllVehicleByInDateTime)
                || (enDataViewTypeParking == EDataViewTypeParking.AllVehicleByInDateTimeWithCapturedImages)
                || (enDataViewTypeParking == EDataViewTypeParking.AllVehicleByOutDateTime)
                || (enDataViewTypeParking == EDataViewTypeParking.AllVehicleByOutDateTimeWithCapturedImages))
            {
                grdexView.RootTable.Columns.Clear();

                GridEXColumn grdexColumnInDeviceName = new GridEXColumn("InDeviceName", ColumnType.Text, EditType.Static);
                grdexColumnInDeviceName.Caption = loResources.GetObject("colInDeviceName").ToString();
                grdexColumnInDeviceName.Tag = "___InDeviceName___";
                grdexColumnInDeviceName.Key = "___InDeviceName___";
                grdexColumnInDeviceName.ShowInFieldChooser = true;
                grdexColumnInDeviceName.AllowRemove = InheritableBoolean.True;
                grdexColumnInDeviceName.FilterEditType = FilterEditType.Combo;
                grdexView.RootTable.Columns.Add(grdexColumnInDeviceName);
                grdexView.RootTable.Columns["___InDeviceName___"].Visible = false;

                // Exit-side columns bind to unprefixed names (DeviceName, CapturedImage, Date,
                // Time, ReaderType, UserCode, UserName), while entry-side columns use the In
                // prefix. ParkingIsSelected converts both InDate and Date for these views.
                GridEXColumn grdexColumnOutDeviceName = new GridEXColumn("DeviceName", ColumnType.Text, EditType.Static);
                grdexColumnOutDeviceName.Caption = loResources.GetObject("colOutDeviceName").ToString();
                grdexColumnOutDeviceName.Tag = "___OutDeviceName___";
                grdexColumnOutDeviceName.Key = "___OutDeviceName___";
                grdexColumnOutDeviceName.ShowInFieldChooser = true;
                grdexColumnOutDeviceName.AllowRemove = InheritableBoolean.True;
                grdexColumnOutDeviceName.FilterEditType = FilterEditType.Combo;
                grdexView.RootTable.Columns.Add(grdexColumnOutDeviceName);
                grdexView.RootTable.Columns["___OutDeviceName___"].Visible = false;

                // The plain variants get InCapturedImage and CapturedImage. The image variants get
                // hidden camera-name columns plus InCapturedImage2 and CapturedImage2. The keys
                // ___InCapturedPicture___ and ___OutCapturedPicture___ are the same in both cases.
                if ((enDataViewTypeParking == EDataViewTypeParking.AllVehicleByInDateTime) || (enDataViewTypeParking == EDataViewTypeParking.AllVehicleByOutDateTime))
                {
                    GridEXColumn grdexColumnInCapturedImage = new GridEXColumn("InCapturedImage", ColumnType.Image, EditType.TextBox);
                    grdexColumnInCapturedImage.Caption = loResources.GetObject("colInCapturedPicture").ToString();
                    grdexColumnInCapturedImage.Tag = "___InCapturedPicture___";
                    grdexColumnInCapturedImage.Key = "___InCapturedPicture___";
                    grdexColumnInCapturedImage.ShowInFieldChooser = true;
                    grdexColumnInCapturedImage.AllowRemove = InheritableBoolean.True;
                    grdexColumnInCapturedImage.FilterEditType = FilterEditType.TextBox;
                    grdexColumnInCapturedImage.Width = 160;
                    grdexView.RootTable.Columns.Add(grdexColumnInCapturedImage);

                    GridEXColumn grdexColumnOutCapturedImage = new GridEXColumn("CapturedImage", ColumnType.Image, EditType.TextBox);
                    grdexColumnOutCapturedImage.Caption = loResources.GetObject("colOutCapturedPicture").ToString();
                    grdexColumnOutCapturedImage.Tag = "___OutCapturedPicture___";
                    grdexColumnOutCapturedImage.Key = "___OutCapturedPicture___";
                    grdexColumnOutCapturedImage.ShowInFieldChooser = true;
                    grdexColumnOutCapturedImage.AllowRemove = InheritableBoolean.True;
                    grdexColumnOutCapturedImage.FilterEditType = FilterEditType.TextBox;
                    grdexColumnOutCapturedImage.Width = 160;
                    grdexView.RootTable.Columns.Add(grdexColumnOutCapturedImage);
                }
                else if ((enDataViewTypeParking == EDataViewTypeParking.AllVehicleByInDateTimeWithCapturedImages) || (enDataViewTypeParking == EDataViewTypeParking.AllVehicleByOutDateTimeWithCapturedImages))
                {
                    GridEXColumn grdexColumnInCameraName = new GridEXColumn("InCameraName", ColumnType.Text, EditType.Static);
                    grdexColumnInCameraName.Caption = loResources.GetObject("colInCameraName").ToString();
                    grdexColumnInCameraName.Tag = "___InCameraName___";
                    grdexColumnInCameraName.Key = "___InCameraName___";
                    grdexColumnInCameraName.ShowInFieldChooser = true;
                    grdexColumnInCameraName.AllowRemove = InheritableBoolean.True;
                    grdexColumnInCameraName.FilterEditType = FilterEditType.Combo;
                    grdexView.RootTable.Columns.Add(grdexColumnInCameraName);
                    grdexView.RootTable.Columns["___InCameraName___"].Visible = false;

                    GridEXColumn grdexColumnInCapturedImage = new GridEXColumn("InCapturedImage2", ColumnType.Image, EditType.TextBox);
                    grdexColumnInCapturedImage.Caption = loResources.GetObject("colInCapturedPicture").ToString();
                    grdexColumnInCapturedImage.Tag = "___InCapturedPicture___";
                    grdexColumnInCapturedImage.Key = "___InCapturedPicture___";
                    grdexColumnInCapturedImage.ShowInFieldChooser = true;
                    grdexColumnInCapturedImage.AllowRemove = InheritableBoolean.True;
                    grdexColumnInCapturedImage.FilterEditType = FilterEditType.TextBox;
                    grdexColumnInCapturedImage.Width = 160;
                    grdexView.RootTable.Columns.Add(grdexColumnInCapturedImage);

                    GridEXColumn grdexColumnOutCameraName = new GridEXColumn("CameraName", ColumnType.Text, EditType.Static);
                    grdexColumnOutCameraName.Caption = loResources.GetObject("colOutCameraName").ToString();
                    grdexColumnOutCameraName.Tag = "___OutCameraName___";
                    grdexColumnOutCameraName.Key = "___OutCameraName___";
                    grdexColumnOutCameraName.ShowInFieldChooser = true;
                    grdexColumnOutCameraName.AllowRemove = InheritableBoolean.True;
                    grdexColumnOutCameraName.FilterEditType = FilterEditType.Combo;
                    grdexView.RootTable.Columns.Add(grdexColumnOutCameraName);
                    grdexView.RootTable.Columns["___OutCameraName___"].Visible = false;

                    GridEXColumn grdexColumnOutCapturedImage = new GridEXColumn("CapturedImage2", ColumnType.Image, EditType.TextBox);
                    grdexColumnOutCapturedImage.Caption = loResources.GetObject("colOutCapturedPicture").ToString();
                    grdexColumnOutCapturedImage.Tag = "___OutCapturedPicture___";
                    grdexColumnOutCapturedImage.Key = "___OutCapturedPicture___";
                    grdexColumnOutCapturedImage.ShowInFieldChooser = true;
                    grdexColumnOutCapturedImage.AllowRemove = InheritableBoolean.True;
                    grdexColumnOutCapturedImage.FilterEditType = FilterEditType.TextBox;
                    grdexColumnOutCapturedImage.Width = 160;
                    grdexView.RootTable.Columns.Add(grdexColumnOutCapturedImage);
                }

                GridEXColumn grdexColumnCardID = new GridEXColumn("CardID", ColumnType.Text, EditType.TextBox);
                grdexColumnCardID.Caption = loResources.GetObject("colCardID").ToString();
                grdexColumnCardID.Tag = "___CardID___";
                grdexColumnCardID.Key = "___CardID___";
                grdexColumnCardID.ShowInFieldChooser = true;
                grdexColumnCardID.AllowRemove = InheritableBoolean.True;
                grdexColumnCardID.FilterEditType = FilterEditType.TextBox;
                grdexView.RootTable.Columns.Add(grdexColumnCardID);

                GridEXColumn grdexColumnInDate = new GridEXColumn("InDate", ColumnType.Text, EditType.TextBox);
                grdexColumnInDate.Caption = loResources.GetObject("colInDate").ToString();
                grdexColumnInDate.Tag = "___InDate___";
                grdexColumnInDate.Key = "___InDate___";
                grdexColumnInDate.ShowInFieldChooser = true;
                grdexColumnInDate.AllowRemove = InheritableBoolean.True;
                grdexColumnInDate.FilterEditType = FilterEditType.TextBox;
                grdexColumnInDate.InputMask = "0000/00/00";
                grdexView.RootTable.Columns.Add(grdexColumnInDate);

                GridEXColumn grdexColumnInTime = new GridEXColumn("InTime", ColumnType.Text, EditType.TextBox);
                grdexColumnInTime.Caption = loResources.GetObject("colInTime").ToString();
                grdexColumnInTime.Tag = "___InTime___";
                grdexColumnInTime.Key = "___InTime___";
                grdexColumnInTime.ShowInFieldChooser = true;
                grdexColumnInTime.AllowRemove = InheritableBoolean.True;
                grdexColumnInTime.FilterEditType = FilterEditType.TextBox;
                grdexColumnInTime.InputMask = "00:00:00";
                grdexView.RootTable.Columns.Add(grdexColumnInTime);

                // The exit date and time bind to Date and Time, the fields the out-time filter
                // targets as [Date] and [Time].
                GridEXColumn grdexColumnOutDate = new GridEXColumn("Date", ColumnType.Text, EditType.TextBox);
                grdexColumnOutDate.Caption = loResources.GetObject("colOutDate").ToString();
                grdexColumnOutDate.Tag = "___OutDate___";
                grdexColumnOutDate.Key = "___OutDate___";
                grdexColumnOutDate.ShowInFieldChooser = true;
                grdexColumnOutDate.AllowRemove = InheritableBoolean.True;
                grdexColumnOutDate.FilterEditType = FilterEditType.TextBox;
                grdexColumnOutDate.InputMask = "0000/00/00";
                grdexView.RootTable.Columns.Add(grdexColumnOutDate);

                GridEXColumn grdexColumnOutTime = new GridEXColumn("Time", ColumnType.Text, EditType.TextBox);
                grdexColumnOutTime.Caption = loResources.GetObject("colOutTime").ToString();
                grdexColumnOutTime.Tag = "___OutTime___";
                grdexColumnOutTime.Key = "___OutTime___";
                grdexColumnOutTime.ShowInFieldChooser = true;
                grdexColumnOutTime.AllowRemove = InheritableBoolean.True;
                grdexColumnOutTime.FilterEditType = FilterEditType.TextBox;
                grdexColumnOutTime.InputMask = "00:00:00";
                grdexView.RootTable.Columns.Add(grdexColumnOutTime);

                GridEXColumn grdexColumnInReaderType = new GridEXColumn("InReaderType", ColumnType.Text, EditType.Static);
                grdexColumnInReaderType.Caption = loResources.GetObject("colInReaderType").ToString();
                grdexColumnInReaderType.Tag = "___InReaderType___";
                grdexColumnInReaderType.Key = "___InReaderType___";
                grdexColumnInReaderType.ShowInFieldChooser = true;
                grdexColumnInReaderType.AllowRemove = InheritableBoolean.True;
                grdexColumnInReaderType.FilterEditType = FilterEditType.Combo;
                grdexView.RootTable.Columns.Add(grdexColumnInReaderType);
                grdexView.RootTable.Columns["___InReaderType___"].Visible = false;

                GridEXColumn grdexColumnReaderType = new GridEXColumn("ReaderType", ColumnType.Text, EditType.Static);
                grdexColumnReaderType.Caption = loResources.GetObject("colOutReaderType").ToString();
                grdexColumnReaderType.Tag = "___OutReaderType___";
                grdexColumnReaderType.Key = "___OutReaderType___";
                grdexColumnReaderType.ShowInFieldChooser = true;
                grdexColumnReaderType.AllowRemove = InheritableBoolean.True;
                grdexColumnReaderType.FilterEditType = FilterEditType.Combo;
                // Only the exit reader column sets a width, 120 pixels, and it starts hidden.
                grdexColumnReaderType.Width = 120;
                grdexView.RootTable.Columns.Add(grdexColumnReaderType);
                grdexView.RootTable.Columns["___OutReaderType___"].Visible = false;

                GridEXColumn grdexColumnPriceCode = new GridEXColumn("TariffCode", ColumnType.Text, EditType.TextBox);
                grdexColumnPriceCode.Caption = loResources.GetObject("colTariffCode").ToString();
                grdexColumnPriceCode.Tag = "___TariffCode___";
                grdexColumnPriceCode.Key = "___TariffCode___";
                grdexColumnPriceCode.ShowInFieldChooser = true;
                grdexColumnPriceCode.AllowRemove = InheritableBoolean.True;
                grdexColumnPriceCode.FilterEditType = FilterEditType.TextBox;

                GridEXColumn grdexColumnPriceName = new GridEXColumn("TariffName", ColumnType.Text, EditType.TextBox);
                grdexColumnPriceName.Caption = loResources.GetObject("colTariffName").ToString();
                grdexColumnPriceName.Tag = "___TariffName___";
                grdexColumnPriceName.Key = "___TariffName___";
                grdexColumnPriceName.ShowInFieldChooser = true;
                grdexColumnPriceName.AllowRemove = InheritableBoolean.True;
                grdexColumnPriceName.FilterEditType = FilterEditType.Combo;

                // Duration and Price appear only in the in/out-time layouts, not in the
                // vehicles-still-parked layout.
                GridEXColumn grdexColumnParkingTime = new GridEXColumn("Duration", ColumnType.Text, EditType.TextBox);
                grdexColumnParkingTime.Caption = loResources.GetObject("colDuration").ToString();
                grdexColumnParkingTime.Tag = "___Duration___";
                grdexColumnParkingTime.Key = "___Duration___";
                grdexColumnParkingTime.ShowInFieldChooser = true;
                grdexColumnParkingTime.AllowRemove = InheritableBoolean.True;
                grdexColumnParkingTime.FilterEditType = FilterEditType.TextBox;

                GridEXColumn grdexColumnPrice = new GridEXColumn("Price", ColumnType.Text, EditType.TextBox);
                grdexColumnPrice.Caption = loResources.GetObject("colPrice").ToString();
                grdexColumnPrice.Tag = "___Price___";
                grdexColumnPrice.Key = "___Price___";
                grdexColumnPrice.ShowInFieldChooser = true;
                grdexColumnPrice.AllowRemove = InheritableBoolean.True;
                grdexColumnPrice.FilterEditType = FilterEditType.TextBox;

                GridEXColumn grdexColumnCarTypeName = new GridEXColumn("CarTypeName", ColumnType.Text, EditType.TextBox);
                grdexColumnCarTypeName.Caption = loResources.GetObject("colVehicleType").ToString();
                grdexColumnCarTypeName.Tag = "___VehicleType___";
                grdexColumnCarTypeName.Key = "___VehicleType___";
                grdexColumnCarTypeName.ShowInFieldChooser = true;
                grdexColumnCarTypeName.AllowRemove = InheritableBoolean.True;
                grdexColumnCarTypeName.FilterEditType = FilterEditType.Combo;

                GridEXColumn grdexColumnCarName = new GridEXColumn("CarName", ColumnType.Text, EditType.TextBox);
                grdexColumnCarName.Caption = loResources.GetObject("colVehicleName").ToString();
                grdexColumnCarName.Tag = "___VehicleName___";
                grdexColumnCarName.Key = "___VehicleName___";
                grdexColumnCarName.ShowInFieldChooser = true;
                grdexColumnCarName.AllowRemove = InheritableBoolean.True;
                grdexColumnCarName.FilterEditType = FilterEditType.Combo;

                GridEXColumn grdexColumnColorName = new GridEXColumn("ColorName", ColumnType.Text, EditType.TextBox);
                grdexColumnColorName.Caption = loResources.GetObject("colVehicleColor").ToString();
                grdexColumnColorName.Tag = "___VehicleColor___";
                grdexColumnColorName.Key = "___VehicleColor___";
                grdexColumnColorName.ShowInFieldChooser = true;
                grdexColumnColorName.AllowRemove = InheritableBoolean.True;
                grdexColumnColorName.FilterEditType = FilterEditType.Combo;

                GridEXColumn grdexColumnVehicleNumber = new GridEXColumn("CarNumber", ColumnType.Text, EditType.TextBox);
                grdexColumnVehicleNumber.Caption = loResources.GetObject("colVehicleNumber").ToString();
                grdexColumnVehicleNumber.Tag = "___VehicleNumber___";
                grdexColumnVehicleNumber.Key = "___VehicleNumber___";
                grdexColumnVehicleNumber.ShowInFieldChooser = true;
                grdexColumnVehicleNumber.AllowRemove = InheritableBoolean.True;
                grdexColumnVehicleNumber.FilterEditType = FilterEditType.TextBox;

                GridEXColumn grdexColumnCityName = new GridEXColumn("CityName", ColumnType.Text, EditType.TextBox);
                grdexColumnCityName.Caption = loResources.GetObject("colVehicleCity").ToString();
                grdexColumnCityName.Tag = "___VehicleCity___";
                grdexColumnCityName.Key = "___VehicleCity___";
                grdexColumnCityName.ShowInFieldChooser = true;
                grdexColumnCityName.AllowRemove = InheritableBoolean.True;
                grdexColumnCityName.FilterEditType = FilterEditType.Combo;

                GridEXColumn grdexColumnInUserCode = new GridEXColumn("InUserCode", ColumnType.Text, EditType.TextBox);
                grdexColumnInUserCode.Caption = loResources.GetObject("colInUserCode").ToString();
                grdexColumnInUserCode.Tag = "___InUserCode___";
                grdexColumnInUserCode.Key = "___InUserCode___";
                grdexColumnInUserCode.ShowInFieldChooser = true;
                grdexColumnInUserCode.AllowRemove = InheritableBoolean.True;
                grdexColumnInUserCode.FilterEditType = FilterEditType.TextBox;

                GridEXColumn grdexColumnInUserName = new GridEXColumn("InUserName", ColumnType.Text, EditType.TextBox);
                grdexColumnInUserName.Caption = loResources.GetObject("colInUserName").ToString();
                grdexColumnInUserName.Tag = "___InUserName___";
                grdexColumnInUserName.Key = "___InUserName___";
                grdexColumnInUserName.ShowInFieldChooser = true;
                grdexColumnInUserName.AllowRemove = InheritableBoolean.True;
                grdexColumnInUserName.FilterEditType = FilterEditType.TextBox;

                GridEXColumn grdexColumnOutUserCode = new GridEXColumn("UserCode", ColumnType.Text, EditType.TextBox);
                grdexColumnOutUserCode.Caption = loResources.GetObject("colOutUserCode").ToString();
                grdexColumnOutUserCode.Tag = "___OutUserCode___";
                grdexColumnOutUserCode.Key = "___OutUserCode___";
                grdexColumnOutUserCode.ShowInFieldChooser = true;
                grdexColumnOutUserCode.AllowRemove = InheritableBoolean.True;
                grdexColumnOutUserCode.FilterEditType = FilterEditType.TextBox;

                GridEXColumn grdexColumnOutUserName = new GridEXColumn("UserName", ColumnType.Text, EditType.TextBox);
                grdexColumnOutUserName.Caption = loResources.GetObject("colOutUserName").ToString();
                grdexColumnOutUserName.Tag = "___OutUserName___";
                grdexColumnOutUserName.Key = "___OutUserName___";
                grdexColumnOutUserName.ShowInFieldChooser = true;
                grdexColumnOutUserName.AllowRemove = InheritableBoolean.True;
                grdexColumnOutUserName.FilterEditType = FilterEditType.TextBox;

                grdexView.RootTable.Columns.Add(grdexColumnPriceCode); grdexView.RootTable.Columns.Add(grdexColumnPriceName);
                grdexView.RootTable.Columns.Add(grdexColumnParkingTime); grdexView.RootTable.Columns.Add(grdexColumnPrice);
                grdexView.RootTable.Columns.Add(grdexColumnCarTypeName); grdexView.RootTable.Columns.Add(grdexColumnCarName);
                grdexView.RootTable.Columns.Add(grdexColumnColorName); grdexView.RootTable.Columns.Add(grdexColumnVehicleNumber);
                grdexView.RootTable.Columns.Add(grdexColumnCityName);
                grdexView.RootTable.Columns.Add(grdexColumnInUserCode); grdexView.RootTable.Columns.Add(grdexColumnInUserName);
                grdexView.RootTable.Columns.Add(grdexColumnOutUserCode); grdexView.RootTable.Columns.Add(grdexColumnOutUserName);
                // All four user code and name columns start hidden; the user can bring them back
                // through the field chooser.
                grdexView.RootTable.Columns["___InUserCode___"].Visible = false; grdexView.RootTable.Columns["___InUserName___"].Visible = false;
                grdexView.RootTable.Columns["___OutUserCode___"].Visible = false; grdexView.RootTable.Columns["___OutUserName___"].Visible = false;
            }
            else if ((enDataViewTypeParking == EDataViewTypeParking.LoginUsers) || (enDataViewTypeParking == EDataViewTypeParking.LoginUsersWithCapturedImages))
            {
                // The login layout has no card column. This matches
                // cmbAvaibleDataView_SelectedIndexChanged disabling grpCard for these views, so no
                // card test is built for them.
                grdexView.RootTable.Columns.Clear();

                // Column order for login views is user code, user name, hidden device, then the
                // optional camera and image columns, then date and time.
                GridEXColumn grdexColumnUserCode = new GridEXColumn("UserCode", ColumnType.Text, EditType.TextBox);
                grdexColumnUserCode.Caption = loResources.GetObject("colUserCode").ToString();
                grdexColumnUserCode.Tag = "___UserCode___";
                grdexColumnUserCode.Key = "___UserCode___";
                grdexColumnUserCode.ShowInFieldChooser = true;
                grdexColumnUserCode.AllowRemove = InheritableBoolean.True;
                grdexColumnUserCode.FilterEditType = FilterEditType.TextBox;
                grdexView.RootTable.Columns.Add(grdexColumnUserCode);

                GridEXColumn grdexColumnUserName = new GridEXColumn("UserName", ColumnType.Text, EditType.TextBox);
                grdexColumnUserName.Caption = loResources.GetObject("colUserName").ToString();
                grdexColumnUserName.Tag = "___UserName___";
                grdexColumnUserName.Key = "___UserName___";
                grdexColumnUserName.ShowInFieldChooser = true;
                grdexColumnUserName.AllowRemove = InheritableBoolean.True;
                grdexColumnUserName.FilterEditType = FilterEditType.TextBox;
                grdexView.RootTable.Columns.Add(grdexColumnUserName);

                GridEXColumn grdexColumnDeviceName = new GridEXColumn("DeviceName", ColumnType.Text, EditType.Static);
                grdexColumnDeviceName.Caption = loResources.GetObject("colDeviceName").ToString();
                grdexColumnDeviceName.Tag = "___DeviceName___";
                grdexColumnDeviceName.Key = "___DeviceName___";
                grdexColumnDeviceName.ShowInFieldChooser = true;
                grdexColumnDeviceName.AllowRemove = InheritableBoolean.True;
                grdexColumnDeviceName.FilterEditType = FilterEditType.Combo;
                grdexView.RootTable.Columns.Add(grdexColumnDeviceName);
                grdexView.RootTable.Columns["___DeviceName___"].Visible = false;

                // Only the image variant gets CameraName and a CapturedImage2 column; the plain
                // login view has no image column at all.
                if (enDataViewTypeParking == EDataViewTypeParking.LoginUsersWithCapturedImages)
                {
                    GridEXColumn grdexColumnCameraName = new GridEXColumn("CameraName", ColumnType.Text, EditType.Static);
                    grdexColumnCameraName.Caption = loResources.GetObject("colCameraName").ToString();
                    grdexColumnCameraName.Tag = "___CameraName___";
                    grdexColumnCameraName.Key = "___CameraName___";
                    grdexColumnCameraName.ShowInFieldChooser = true;
                    grdexColumnCameraName.AllowRemove = InheritableBoolean.True;
                    grdexColumnCameraName.FilterEditType = FilterEditType.Combo;
                    grdexView.RootTable.Columns.Add(grdexColumnCameraName);
                    grdexView.RootTable.Columns["___CameraName___"].Visible = false;

                    GridEXColumn grdexColumnCapturedImage = new GridEXColumn("CapturedImage2", ColumnType.Image, EditType.TextBox);
                    grdexColumnCapturedImage.Caption = loResources.GetObject("colCapturedPicture").ToString();
                    grdexColumnCapturedImage.Tag = "___CapturedPicture___";
                    grdexColumnCapturedImage.Key = "___CapturedPicture___";
                    grdexColumnCapturedImage.ShowInFieldChooser = true;
                    grdexColumnCapturedImage.AllowRemove = InheritableBoolean.True;
                    grdexColumnCapturedImage.FilterEditType = FilterEditType.TextBox;
                    grdexColumnCapturedImage.Width = 160;
                    grdexView.RootTable.Columns.Add(grdexColumnCapturedImage);
                }

                GridEXColumn grdexColumnDate = new GridEXColumn("Date", ColumnType.Text, EditType.TextBox);
                grdexColumnDate.Caption = loResources.GetObject("colDate").ToString();
                grdexColumnDate.Tag = "___Date___";
                grdexColumnDate.Key = "___Date___";
                grdexColumnDate.ShowInFieldChooser = true;
                grdexColumnDate.AllowRemove = InheritableBoolean.True;
                grdexColumnDate.FilterEditType = FilterEditType.TextBox;
                grdexColumnDate.InputMask = "0000/00/00";
                grdexView.RootTable.Columns.Add(grdexColumnDate);

                GridEXColumn grdexColumnTime = new GridEXColumn("Time", ColumnType.Text, EditType.TextBox);
                grdexColumnTime.Caption = loResources.GetObject("colTime").ToString();
                grdexColumnTime.Tag = "___Time___";
                grdexColumnTime.Key = "___Time___";
                grdexColumnTime.ShowInFieldChooser = true;
                grdexColumnTime.AllowRemove = InheritableBoolean.True;
                grdexColumnTime.FilterEditType = FilterEditType.TextBox;
                grdexColumnTime.InputMask = "00:00:00";
                grdexView.RootTable.Columns.Add(grdexColumnTime);
            }
        }

        /// <summary>
        /// Handles all eight parking views in four branches, one per pair. Each branch rebuilds the
        /// columns, builds the filter on the pair's own column expressions, and picks
        /// vewParkingUserLoginData, vewParkingData or an Image variant. It converts the rows and
        /// binds them. The in-time and out-time views query the same database views and differ only
        /// in which date and time columns the filter targets.
        /// </summary>
        private void ParkingIsSelected()
        {
            ResourceManager loResources = new ResourceManager("RaldeRio.Properties.RaldeRio", System.Reflection.Assembly.GetExecutingAssembly());
            loResources.IgnoreCase = false;

            string sCondition = "";

            // The caption decides the branch. A caption outside all eight leaves both the grid
            // columns and the data unchanged.
            if ((cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_LoginUsers").ToString()))
                || (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_LoginUsersWithCapturedImages").ToString())))
            {
                if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_LoginUsers").ToString()))
                {
                    UpdateDataViewStructureParking(EDataViewTypeParking.LoginUsers);
                }
                if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_LoginUsersWithCapturedImages").ToString()))
                {
                    UpdateDataViewStructureParking(EDataViewTypeParking.LoginUsersWithCapturedImages);
                }

                // The empty card alias is never written, because grpCard is disabled for login
                // views and BiuldCondition skips the card group.
                if (BiuldCondition("", "[Date]", "[Time]", ref sCondition))
                {
                    SqlConnection liSqlConnection = null;
                    try
                    {
                        // The same "master" to "dbDataCenter" redirection on a local copy as the
                        // other families use.
                        string lsConnectionString = sConnectionString.Replace("master", "dbDataCenter");

                        liSqlConnection = new SqlConnection(lsConnectionString);
                        liSqlConnection.Open();
                        Application.DoEvents();

                        string lsQuery = "";
                        if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_LoginUsers").ToString()))
                        {
                            lsQuery = "SELECT * FROM vewParkingUserLoginData";
                        }
                        if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_LoginUsersWithCapturedImages").ToString()))
                        {
                            lsQuery = "SELECT * FROM vewParkingUserLoginDataImage";
                        }
                        lsQuery = lsQuery + sCondition;

                        DataSet ldsParking = SqlHelper.ExecuteDataset(liSqlConnection, CommandType.Text, lsQuery);
                        Application.DoEvents();

                        liSqlConnection.Close();
                        Application.DoEvents();

                        if (ldsParking.Tables.Count == 1)
                        {
                            // Login rows get only their Date converted for "fa"; CarNumber is not
                            // rewritten for this view.
                            if (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToLower().Equals("fa"))
                            {
                                foreach (DataRow drow in ldsParking.Tables[0].Rows)
                                {
                                    try
                                    {
                                        drow["Date"] = CDateTimeUtility.ConvertGregorianToPersianDateTimeString(drow["Date"].ToString().Trim());
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            grdexView.DataSource = ldsParking.Tables[0];
                            Application.DoEvents();
                        }
                    }
                    catch (SqlException Ex)
                    {
                        if (liSqlConnection != null)
                        {
                            liSqlConnection.Close();
                        }
                        MessageBox.Show(Ex.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else if ((cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_ExistVehicle").ToString()))
                || (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_ExistVehicleWithCapturedImages").ToString())))
            {
                if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_ExistVehicle").ToString()))
                {
                    UpdateDataViewStructureParking(EDataViewTypeParking.ExistVehicles);
                }
                if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_ExistVehicleWithCapturedImages").ToString()))
                {
                    UpdateDataViewStructureParking(EDataViewTypeParking.ExistVehiclesWithCapturedImages);
                }

                // The date and time filters apply to [InDate] and [InTime] for vehicles still
                // parked.
                if (BiuldCondition("CardID", "[InDate]", "[InTime]", ref sCondition))
                {
                    SqlConnection liSqlConnection = null;
                    try
                    {
                        string lsConnectionString = sConnectionString.Replace("master", "dbDataCenter");

                        liSqlConnection = new SqlConnection(lsConnectionString);
                        liSqlConnection.Open();
                        Application.DoEvents();

                        string lsQuery = "";
                        if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_ExistVehicle").ToString()))
                        {
                            // The parked view and the in-time view both read vewParkingData; only
                            // the InUsed restriction below separates them.
                            lsQuery = "SELECT * FROM vewParkingData";
                        }
                        if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_ExistVehicleWithCapturedImages").ToString()))
                        {
                            lsQuery = "SELECT * FROM vewParkingDataImage";
                        }

                        // BiuldCondition returns either an empty string or one starting with "
                        // WHERE ", so the InUsed test is joined with AND or starts its own WHERE.
                        // With no filters the query is SELECT * FROM vewParkingData WHERE (InUsed
                        // = 1). With a card filter it becomes ... WHERE (CardID = 5) AND (InUsed =
                        // 1).
                        if (sCondition.Length > 0)
                        {
                            lsQuery = lsQuery + sCondition;
                            lsQuery = lsQuery + " AND (InUsed = 1)";
                        }
                        else
                        {
                            lsQuery = lsQuery + " WHERE (InUsed = 1)";
                        }

                        DataSet ldsParking = SqlHelper.ExecuteDataset(liSqlConnection, CommandType.Text, lsQuery);
                        Application.DoEvents();

                        liSqlConnection.Close();
                        Application.DoEvents();

                        if (ldsParking.Tables.Count == 1)
                        {
                            // For "fa", both InDate and the plate text are rewritten, and other
                            // cultures still get the plate rewrite. Each conversion has its own
                            // try, so a failure on one field does not stop the other or the loop.
                            if (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToLower().Equals("fa"))
                            {
                                foreach (DataRow drow in ldsParking.Tables[0].Rows)
                                {
                                    try
                                    {
                                        drow["InDate"] = CDateTimeUtility.ConvertGregorianToPersianDateTimeString(drow["InDate"].ToString().Trim());
                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        drow["CarNumber"] = ReplaceCarNumberAsciiCode(drow["CarNumber"].ToString().Trim());
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            else
                            {
                                foreach (DataRow drow in ldsParking.Tables[0].Rows)
                                {
                                    try
                                    {
                                        drow["CarNumber"] = ReplaceCarNumberAsciiCode(drow["CarNumber"].ToString().Trim());
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            grdexView.DataSource = ldsParking.Tables[0];
                            Application.DoEvents();
                        }
                    }
                    catch (SqlException Ex)
                    {
                        if (liSqlConnection != null)
                        {
                            liSqlConnection.Close();
                        }
                        MessageBox.Show(Ex.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else if ((cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByInDateTime").ToString()))
                || (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByInDateTimeWithCapturedImages").ToString())))
            {
                if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByInDateTime").ToString()))
                {
                    UpdateDataViewStructureParking(EDataViewTypeParking.AllVehicleByInDateTime);
                }
                if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByInDateTimeWithCapturedImages").ToString()))
                {
                    UpdateDataViewStructureParking(EDataViewTypeParking.AllVehicleByInDateTimeWithCapturedImages);
                }

                // Uses the same filter columns as the parked view but without the InUsed
                // restriction, so vehicles that have already left are included.
                if (BiuldCondition("CardID", "[InDate]", "[InTime]", ref sCondition))
                {
                    SqlConnection liSqlConnection = null;
                    try
                    {
                        string lsConnectionString = sConnectionString.Replace("master", "dbDataCenter");

                        liSqlConnection = new SqlConnection(lsConnectionString);
                        liSqlConnection.Open();
                        Application.DoEvents();

                        string lsQuery = "";
                        if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByInDateTime").ToString()))
                        {
                            lsQuery = "SELECT * FROM vewParkingData";
                        }
                        if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByInDateTimeWithCapturedImages").ToString()))
                        {
                            lsQuery = "SELECT * FROM vewParkingDataImage";
                        }
                        lsQuery = lsQuery + sCondition;

                        DataSet ldsParking = SqlHelper.ExecuteDataset(liSqlConnection, CommandType.Text, lsQuery);
                        Application.DoEvents();

                        liSqlConnection.Close();
                        Application.DoEvents();

                        if (ldsParking.Tables.Count == 1)
                        {
                            // For these views, both the entry date (InDate) and the exit date
                            // (Date) are converted for "fa", each in its own try.
                            if (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToLower().Equals("fa"))
                            {
                                foreach (DataRow drow in ldsParking.Tables[0].Rows)
                                {
                                    try
                                    {
                                        drow["InDate"] = CDateTimeUtility.ConvertGregorianToPersianDateTimeString(drow["InDate"].ToString().Trim());
                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        drow["Date"] = CDateTimeUtility.ConvertGregorianToPersianDateTimeString(drow["Date"].ToString().Trim());
                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        drow["CarNumber"] = ReplaceCarNumberAsciiCode(drow["CarNumber"].ToString().Trim());
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            else
                            {
                                foreach (DataRow drow in ldsParking.Tables[0].Rows)
                                {
                                    try
                                    {
                                        drow["CarNumber"] = ReplaceCarNumberAsciiCode(drow["CarNumber"].ToString().Trim());
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            grdexView.DataSource = ldsParking.Tables[0];
                            Application.DoEvents();
                        }
                    }
                    catch (SqlException Ex)
                    {
                        if (liSqlConnection != null)
                        {
                            liSqlConnection.Close();
                        }
                        MessageBox.Show(Ex.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else if ((cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByOutDateTime").ToString()))
                || (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByOutDateTimeWithCapturedImages").ToString())))
            {
                if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByOutDateTime").ToString()))
                {
                    UpdateDataViewStructureParking(EDataViewTypeParking.AllVehicleByOutDateTime);
                }
                if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByOutDateTimeWithCapturedImages").ToString()))
                {
                    UpdateDataViewStructureParking(EDataViewTypeParking.AllVehicleByOutDateTimeWithCapturedImages);
                }

                // The out-time views filter on the exit columns [Date] and [Time]; the view names
                // are the same as for the in-time branch.
                if (BiuldCondition("CardID", "[Date]", "[Time]", ref sCondition))
                {
                    SqlConnection liSqlConnection = null;
                    try
                    {
                        string lsConnectionString = sConnectionString.Replace("master", "dbDataCenter");

                        liSqlConnection = new SqlConnection(lsConnectionString);
                        liSqlConnection.Open();
                        Application.DoEvents();

                        string lsQuery = "";
                        if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByOutDateTime").ToString()))
                        {
                            lsQuery = "SELECT * FROM vewParkingData";
                        }
                        if (cmbAvaibleDataView.SelectedItem.ToString().Trim().Equals(loResources.GetObject("cmbAvaibleDataView_Parking_AllVehicleByOutDateTimeWithCapturedImages").ToString()))
                        {
                            lsQuery = "SELECT * FROM vewParkingDataImage";
                        }
                        lsQuery = lsQuery + sCondition;

                        DataSet ldsParking = SqlHelper.ExecuteDataset(liSqlConnection, CommandType.Text, lsQuery);
                        Application.DoEvents();

                        liSqlConnection.Close();
                        Application.DoEvents();

                        if (ldsParking.Tables.Count == 1)
                        {
                            if (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToLower().Equals("fa"))
                            {
                                foreach (DataRow drow in ldsParking.Tables[0].Rows)
                                {
                                    try
                                    {
                                        drow["InDate"] = CDateTimeUtility.ConvertGregorianToPersianDateTimeString(drow["InDate"].ToString().Trim());
                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        // Date here is the exit date and is converted alongside
                                        // InDate; a row with no exit value simply fails the
                                        // conversion and keeps its text.
                                        drow["Date"] = CDateTimeUtility.ConvertGregorianToPersianDateTimeString(drow["Date"].ToString().Trim());
                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        drow["CarNumber"] = ReplaceCarNumberAsciiCode(drow["CarNumber"].ToString().Trim());
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            else
                            {
                                foreach (DataRow drow in ldsParking.Tables[0].Rows)
                                {
                                    try
                                    {
                                        drow["CarNumber"] = ReplaceCarNumberAsciiCode(drow["CarNumber"].ToString().Trim());
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            grdexView.DataSource = ldsParking.Tables[0];
                            Application.DoEvents();
                        }
                    }
                    catch (SqlException Ex)
                    {
                        if (liSqlConnection != null)
                        {
                            // As in the other branches, only SqlException is handled here: the
                            // connection is closed if it was created, and the exception text is
                            // shown.
                            liSqlConnection.Close();
                        }
                        MessageBox.Show(Ex.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites a plate string by replacing each of seventeen single characters with a fixed
        /// replacement string, one Replace pass per pair in the order listed. Each pass works on
        /// the previous pass's output, so the order matters only if a replacement contained a
        /// character replaced later. Characters not in the list pass through unchanged, and an
        /// empty string comes back empty.
        /// </summary>
        private string ReplaceCarNumberAsciiCode(string sCarNumber)
        {
            // String.Replace changes every occurrence, so a plate holding the same character twice
            // has both rewritten in one pass.
            sCarNumber = sCarNumber.Replace("é", "الف");
            sCarNumber = sCarNumber.Replace("\u0092", "ب");
            sCarNumber = sCarNumber.Replace("\u0096", "ت");
            sCarNumber = sCarNumber.Replace("\u009A", "ج");
            sCarNumber = sCarNumber.Replace("¢", "د");
            sCarNumber = sCarNumber.Replace("§", "س");
            sCarNumber = sCarNumber.Replace("«", "ص");
            sCarNumber = sCarNumber.Replace("¯", "ط");
            sCarNumber = sCarNumber.Replace("í", "ك");
            sCarNumber = sCarNumber.Replace("á", "ع");
            sCarNumber = sCarNumber.Replace("ë", "ق");
            sCarNumber = sCarNumber.Replace("ñ", "ل");
            sCarNumber = sCarNumber.Replace("ô", "م");
            sCarNumber = sCarNumber.Replace("ö", "ن");
            sCarNumber = sCarNumber.Replace("ø", "و");
            sCarNumber = sCarNumber.Replace("ù", "ه");
            sCarNumber = sCarNumber.Replace("ý", "ي");

            return sCarNumber;
        }

        #endregion Functions
    }
}
