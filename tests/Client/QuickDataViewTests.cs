/*
 * Tests the quick data view against a freshly attached database seeded with three in/out rows, two
 * purse rows and two parking rows. OpenView seeds the tables and shows the form, and Go selects a
 * data type and a view, clears the grid, clicks Go and returns whatever table the grid then holds.
 * Because the grid is cleared first, a null result means Go bound no data, which the validation
 * test relies on. Filters are set through radio buttons and masked text boxes found by name with
 * Control, so those names must match the form's control names.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using RaldeRio;
using Tests.Database;
using Xunit;
using static Tests.TestSupport;

namespace Tests.Client
{
    /// <summary>The quick data view over the product's database, its filters and its grid.</summary>
    public class QuickDataViewTests
    {
        private static frmQuickDataView OpenView()
        {
            SqlStandIn.AttachFresh();
            // Card 11 has rows on 13 and 15 December and card 12 one on the 14th, so filtering
            // card 11 from the 14th on leaves only the Gate 2 row.
            SqlStandIn.Run("INSERT INTO tblInOutData (CardID, DateTime, InOutType, ReaderType, DeviceName) VALUES (11, '2026-12-13 08:00:00', 0, 1, 'Gate 1'), (12, '2026-12-14 09:00:00', 1, 1, 'Gate 1'), (11, '2026-12-15 10:00:00', 1, 1, 'Gate 2')");
            // Each card has one purse row, so filtering by card 11 alone yields the single -500
            // price.
            SqlStandIn.Run("INSERT INTO tblElectronicPurseData (CardID, DateTime, Price, PriceDecimal, ReaderType, DeviceName) VALUES (11, '2026-12-13 08:00:00', -500, 0, 0, 'Shop'), (12, '2026-12-13 09:00:00', -700, 0, 0, 'Shop')");
            // Card 21's vehicle has an exit time; card 22's has none and InUsed 1, making it the
            // only row the in-lot view should show.
            SqlStandIn.Run("INSERT INTO tblParkingData (CardID, InDateTime, InDeviceName, InReaderType, CarNumber, OutDateTime, DeviceName, Duration, Price, InUsed) VALUES (21, '2026-12-13 08:00:00', 'Lot', 0, '12B345', '2026-12-13 10:30:00', 'Lot', 150, 3000, 0), (22, '2026-12-14 08:00:00', 'Lot', 0, '34C567', NULL, NULL, NULL, NULL, 1)");
            frmQuickDataView frmView = new frmQuickDataView();
            frmView.ConnectionString = SqlStandIn.MasterConnectionString();
            frmView.Show();
            // Lets the form handle its load and show messages before the tests set its controls.
            Application.DoEvents();
            return frmView;
        }

        private static DataTable Go(frmQuickDataView frmView, string sDataType, string sDataView)
        {
            Control<ComboBox>(frmView, "cmbDataType").SelectedItem = sDataType;
            Control<ComboBox>(frmView, "cmbAvaibleDataView").SelectedItem = sDataView;
            // Cleared so a table left from an earlier Go cannot be taken for this one's result.
            Control<GridEX>(frmView, "grdexView").DataSource = null;
            Control<Button>(frmView, "btnGo").PerformClick();
            // A null DataSource passes through the cast as null, which is how a refused query
            // shows up.
            return (DataTable)Control<GridEX>(frmView, "grdexView").DataSource;
        }

        [Fact]
        public void Go_with_each_data_type_shows_the_rows_its_filters_select()
        {
            frmQuickDataView frmView = OpenView();
            try
            {
                Assert.Equal(3, Go(frmView, "In/out control", "All records").Rows.Count);

                // Card and date filters apply together: card 11 from 2026/12/14 to 2026/12/31
                // keeps one of its two in/out rows.
                Control<RadioButton>(frmView, "optCardDataThis").Checked = true;
                Control<MaskedTextBox>(frmView, "mtxGetCardDataThis").Text = "0000000011";
                Control<RadioButton>(frmView, "optCardDataFromToDate").Checked = true;
                Control<MaskedTextBox>(frmView, "mtxGetCardDataFromDate").Text = "2026/12/14";
                Control<MaskedTextBox>(frmView, "mtxGetCardDataToDate").Text = "2026/12/31";
                DataRow drInOut = Go(frmView, "In/out control", "All records").Rows.Cast<DataRow>().Single();
                // The date comes back as text in the same yyyy/MM/dd form as the mask, not as a
                // DateTime.
                Assert.Equal("2026/12/15", drInOut["Date"]);
                Assert.Equal("Gate 2", drInOut["DeviceName"]);

                // Only the date filter is reset; the card 11 filter still applies, so one purse
                // row remains.
                Control<RadioButton>(frmView, "optCardDataAnyDate").Checked = true;
                // The Price column holds a long, so the expected value must be -500L for the
                // comparison to match.
                Assert.Equal(-500L, Go(frmView, "Electronic purse", "All transactions").Rows.Cast<DataRow>().Single()["Price"]);

                Control<RadioButton>(frmView, "optCardDataAny").Checked = true;
                // With no card or date filter left, both parking rows are returned.
                Assert.Equal(2, Go(frmView, "Parking", "All vehicles by entry time").Rows.Count);
                DataTable dtInLot = Go(frmView, "Parking", "Vehicles in the lot");
                Assert.Equal("34C567", dtInLot.Rows.Cast<DataRow>().Single()["CarNumber"]);
            }
            finally
            {
                frmView.Close();
            }
        }

        [Fact]
        public void An_invalid_date_time_or_card_is_refused_before_any_query()
        {
            frmQuickDataView frmView = OpenView();
            try
            {
                using (DialogWatcher cMessages = new DialogWatcher())
                {
                    Control<RadioButton>(frmView, "optCardDataThisDate").Checked = true;
                    // Month 13 and day 45 make this date invalid, so no query should run.
                    Control<MaskedTextBox>(frmView, "mtxGetCardDataThisDate").Text = "2026/13/45";
                    Assert.Null(Go(frmView, "In/out control", "All records"));
                    Control<RadioButton>(frmView, "optCardDataAnyDate").Checked = true;
                    Control<RadioButton>(frmView, "optCardDataFromToTime").Checked = true;
                    Control<MaskedTextBox>(frmView, "mtxGetCardDataFromTime").Text = "10:00:00";
                    // Each time is valid on its own, but a from-time after the to-time must be
                    // refused.
                    Control<MaskedTextBox>(frmView, "mtxGetCardDataToTime").Text = "09:00:00";
                    Assert.Null(Go(frmView, "In/out control", "All records"));
                    // Each earlier filter is reset before the next is set, so only one invalid
                    // input is in play per Go.
                    Control<RadioButton>(frmView, "optCardDataAnyTime").Checked = true;
                    Control<RadioButton>(frmView, "optCardDataThis").Checked = true;
                    Control<MaskedTextBox>(frmView, "mtxGetCardDataThis").Text = "0000000000";
                    Assert.Null(Go(frmView, "In/out control", "All records"));
                    // Exactly one message per refused Go, in the order the three attempts were
                    // made.
                    Assert.Equal(new[] { "The date is not valid.", "The time is not valid.", "The card ID is not valid." }, cMessages.aMessages.ToArray());
                }
            }
            finally
            {
                frmView.Close();
            }
        }
    }
}
