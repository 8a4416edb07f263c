using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalroVia;
using DeviceServer;
using PADataCenterCommon;
using RaldeRio;
using Xunit;
using static Tests.TestSupport;

namespace Tests.Client
{
    /// <summary>
    /// The link, synchronization and schedule tasks editors against the device server stand-in;
    /// what they write is read back through the classes the service reads it with.
    /// </summary>
    public class EditorTests : IDisposable
    {
        private readonly ushort usPort = TestSupport.FreePort();
        private readonly CDeviceServer cServer = new CDeviceServer();
        /// <summary>
        /// The three files the editors save in the startup folder. StartupFile and
        /// DeleteStartupFiles find them by these names, and the tests pick sFiles[0] to [2] by
        /// index.
        /// </summary>
        private static readonly string[] sFiles = { "DevicesCamerasLinkProperties.xml", "SynchronizationTimeTableProperties.xml", "ScheduleTasksItems.xml" };

        public EditorTests()
        {
            string sList = Path.Combine(TestSupport.TempFolder(), "list.txt");
            // Four device lines and one camera line in the server's list format. The queue device
            // uses TransparentTypeA, and the tests expect only the three TCP devices in the
            // editors' device lists.
            File.WriteAllLines(sList, new[] { "device|1100|InOutControl|TCP|Gate 1", "device|1300|Parking|TCP|Parking Entry", "device|1400|Jeton|TCP|Jeton Box", "device|1500|QueueSystem|TransparentTypeA|Queue", "camera|1|Camera 1|http://127.0.0.1:1/snap.jpg|||" });
            cServer.ReadList(sList);
            cServer.Start(usPort);
            // Clears any files already there, so each test reads back only what it saved itself.
            TestSupport.DeleteStartupFiles(sFiles);
        }

        public void Dispose()
        {
            cServer.Stop();
            // Deleting the files again keeps anything this test saved from reaching the next one.
            TestSupport.DeleteStartupFiles(sFiles);
        }

        private static ToolStripItem MenuItem(Control cGrid, string sName)
        {
            // Menu items are found by name on the grid's context menu, so these names must match
            // the form's items.
            return cGrid.ContextMenuStrip.Items[sName];
        }

        /// <summary>Clicks the grid's Refresh until the list comes from the device server.</summary>
        private static void Refresh(DataGridView grdList, string sRefresh)
        {
            // The editor connects to the server on its own. Each try clicks Refresh and pumps
            // messages for about 200 ms (5 × 40) before checking for rows, and WaitFor repeats the
            // try. The assert fails if WaitFor returns false.
            Assert.True(TestSupport.WaitFor(() =>
            {
                MenuItem(grdList, sRefresh).PerformClick();
                for (int i = 0; i < 5; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(40); }
                return grdList.Rows.Count > 0;
            }));
        }

        /// <summary>Opens a dialog and works it from a timer, as the user would while it is shown.</summary>
        private static void WithDialog<T>(Action aOpen, Action<T> aUse) where T : Form
        {
            Exception cError = null;
            // The form's Timer runs on the UI thread, so it ticks while the modal dialog's loop
            // runs inside aOpen.
            Timer tmrDialog = new Timer { Interval = 200 };
            tmrDialog.Tick += (s, e) =>
            {
                T frmDialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (frmDialog == null) return;
                // Stopped before aUse, so the dialog is worked only once even if aUse pumps
                // messages and the timer would tick again.
                tmrDialog.Stop();
                // An exception inside the tick would be thrown from the dialog's message loop.
                // Instead it is kept, the dialog is closed so aOpen returns, and the exception is
                // thrown again on the test thread.
                try { aUse(frmDialog); }
                catch (Exception ex) { cError = ex; frmDialog.Close(); }
            };
            tmrDialog.Start();
            // Returns only once the dialog is closed, either by aUse or after a failure.
            aOpen();
            tmrDialog.Dispose();
            if (cError != null) throw cError;
        }

        /// <summary>The user leaves the edited rows for the new row: Apply is enabled then.</summary>
        private static void LeaveRows(DataGridView grdLinks)
        {
            // Going through row 0 makes sure the current row changes, so the edited row's values
            // are committed before the new row is reached.
            grdLinks.CurrentCell = grdLinks.Rows[0].Cells["DeviceName"];
            grdLinks.CurrentCell = grdLinks.Rows[grdLinks.NewRowIndex].Cells["DeviceName"];
        }

        private static CARRAYLIST Read(Func<CARRAYLIST, bool> fRead)
        {
            CARRAYLIST aList = new CARRAYLIST();
            // A failed read fails the test here, so callers get a list only when the file read.
            Assert.True(fRead(aList));
            return aList;
        }

        [Fact]
        public void The_link_editor_lists_the_server_devices_and_cameras_and_Apply_writes_the_links()
        {
            frmDevicesCamerasLink frmLink = new frmDevicesCamerasLink { ServerIP = "127.0.0.1", ServerPort = usPort, ReconnectingTimeout = 200, ResolveConnectionMigraine = true };
            frmLink.Show();
            try
            {
                DataGridView grdDevices = Control<DataGridView>(frmLink, "grdDeviceList");
                DataGridView grdCameras = Control<DataGridView>(frmLink, "grdCameraList");
                Refresh(grdDevices, "cmnDeviceListRefresh");
                Refresh(grdCameras, "cmnCameraListRefresh");
                // Only the three TCP devices are listed, in the server's order; the queue device
                // is left out.
                Assert.Equal(new object[] { "Gate 1", "Parking Entry", "Jeton Box" }, grdDevices.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["DeviceName"].Value));
                Assert.Equal("Camera 1", grdCameras.Rows[0].Cells["CameraName"].Value);

                // Select all and Deselect all set the Selection check box of every row.
                MenuItem(grdDevices, "cmnDeviceListSelectAll").PerformClick();
                Assert.All(grdDevices.Rows.Cast<DataGridViewRow>(), r => Assert.Equal(true, r.Cells["Selection"].Value));
                MenuItem(grdDevices, "cmnDeviceListDeselectAll").PerformClick();
                Assert.All(grdDevices.Rows.Cast<DataGridViewRow>(), r => Assert.Equal(false, r.Cells["Selection"].Value));

                Label lblMessage = Control<Label>(frmLink, "lblMessage");
                // The loop test reports through the label. Pump keeps messages flowing until its
                // text starts with Client ID, and the text is shown if it never does.
                MenuItem(grdDevices, "cmnDeviceListClientLoopTest").PerformClick();
                Assert.True(Pump(() => lblMessage.Text.StartsWith("Client ID: ")), lblMessage.Text);
                // Clear empties the grid. The list is fetched again because the link row below
                // needs its device to be known.
                MenuItem(grdDevices, "cmnDeviceListClear").PerformClick();
                Assert.Empty(grdDevices.Rows.Cast<DataGridViewRow>());
                Refresh(grdDevices, "cmnDeviceListRefresh");

                // A device name fills in its type; the packet type, camera and flag are chosen.
                DataGridView grdLinks = Control<DataGridView>(frmLink, "grdDevicesCamerasLink");
                DataGridViewRow dgvLink = grdLinks.Rows[grdLinks.Rows.Add()];
                dgvLink.Cells["DeviceName"].Value = "Parking Entry";
                Assert.Equal("Parking", dgvLink.Cells["DeviceType"].Value);
                dgvLink.Cells["PacketType"].Value = "Vehicle input";
                dgvLink.Cells["CameraName"].Value = "Camera 1";
                dgvLink.Cells["ReplaceCapturedImage"].Value = true;
                LeaveRows(grdLinks);
                Control<Button>(frmLink, "btnApply").PerformClick();

                // Single() also checks that Apply saved exactly one link. The shown text Vehicle
                // input is expected to be stored as EPacketType.VehicleInput.
                CDevicesCamerasLinkProperties cLink = (CDevicesCamerasLinkProperties)Read(a => { object o = null; return new CDevicesCamerasLink().ReadDevicesCamerasLinkPropertiesFile(Application.StartupPath, a, ref o); }).ReadAll().Single();
                Assert.Equal("Parking Entry", cLink.sDeviceName);
                Assert.Equal(SoltaBex.DeviceType.Parking, cLink.enDeviceType);
                Assert.Equal(CDevicesCamerasLinkProperties.EPacketType.VehicleInput, cLink.enPacketType);
                Assert.Equal("Camera 1", cLink.sCameraName);
                Assert.True(cLink.bReplaceCapturedImage);
            }
            finally
            {
                frmLink.Close();
            }
        }

        [Fact]
        public void The_link_editor_refuses_links_its_rules_forbid_and_leaves_the_file_alone()
        {
            frmDevicesCamerasLink frmLink = new frmDevicesCamerasLink { ServerIP = "127.0.0.1", ServerPort = usPort, ReconnectingTimeout = 200, ResolveConnectionMigraine = true };
            frmLink.Show();
            try
            {
                Refresh(Control<DataGridView>(frmLink, "grdDeviceList"), "cmnDeviceListRefresh");
                Refresh(Control<DataGridView>(frmLink, "grdCameraList"), "cmnCameraListRefresh");
                DataGridView grdLinks = Control<DataGridView>(frmLink, "grdDevicesCamerasLink");
                // Adds a link row with the given cells and returns it, so the case can be removed
                // again.
                Func<string, string, string, bool, DataGridViewRow> Link = (sDevice, sPacket, sCamera, bReplace) =>
                {
                    DataGridViewRow dgvLink = grdLinks.Rows[grdLinks.Rows.Add()];
                    dgvLink.Cells["DeviceName"].Value = sDevice;
                    dgvLink.Cells["PacketType"].Value = sPacket;
                    dgvLink.Cells["CameraName"].Value = sCamera;
                    dgvLink.Cells["ReplaceCapturedImage"].Value = bReplace;
                    return dgvLink;
                };
                using (DialogWatcher cMessages = new DialogWatcher())
                {
                    // Each case breaks one rule: an unknown device, a packet type that does not
                    // fit the device type, a packet type that cannot replace the image, an unknown
                    // camera, and a device type without snapshots. Validate shows a message for
                    // each, and the row is removed so the next case stands alone.
                    foreach (var test in new[] {
                        Tuple.Create("Gate 9", "Store data", "Camera 1", false, "This device is not in the device list: Gate 9"),
                        Tuple.Create("Gate 1", "Vehicle input", "Camera 1", false, "The packet type Vehicle input does not match the device type In/out control"),
                        Tuple.Create("Parking Entry", "Login", "Camera 1", true, "This packet type cannot replace the captured image."),
                        Tuple.Create("Gate 1", "Store data", "Camera 9", false, "This camera is not in the camera list: Camera 9"),
                        Tuple.Create("Jeton Box", "Store data", "Camera 1", false, "This device type takes no camera snapshots: Jeton") })
                    {
                        DataGridViewRow dgvLink = Link(test.Item1, test.Item2, test.Item3, test.Item4);
                        Control<Button>(frmLink, "btnValidate").PerformClick();
                        Assert.Equal(test.Item5, cMessages.aMessages.Last());
                        grdLinks.Rows.Remove(dgvLink);
                    }
                    // Apply checks two rules that involve more than one row. First, two identical
                    // links both replace the image. Then, with the second no longer replacing, a
                    // third identical link counts as a duplicate.
                    cMessages.aMessages.Clear();
                    Link("Parking Entry", "Vehicle input", "Camera 1", true);
                    DataGridViewRow dgvSecond = Link("Parking Entry", "Vehicle input", "Camera 1", true);
                    LeaveRows(grdLinks);
                    Control<Button>(frmLink, "btnApply").PerformClick();
                    dgvSecond.Cells["ReplaceCapturedImage"].Value = false;
                    Link("Parking Entry", "Vehicle input", "Camera 1", false);
                    LeaveRows(grdLinks);
                    Control<Button>(frmLink, "btnApply").PerformClick();
                    Assert.Equal(new[] { "Only one link of a device and packet type can replace the captured image.", "This device and camera link already exists." },
                        cMessages.aMessages.ToArray());
                }
                // Neither Apply saved, so no link file exists.
                Assert.False(File.Exists(TestSupport.StartupFile(sFiles[0])));
            }
            finally
            {
                frmLink.Close();
            }
        }

        [Fact]
        public void The_synchronization_editor_adds_an_item_with_targets_from_the_picker_then_edits_and_deletes_it()
        {
            frmSynchronization frmEditor = new frmSynchronization { ServerIP = "127.0.0.1", ServerPort = usPort, ReconnectingTimeout = 200, ResolveConnectionMigraine = true };
            frmEditor.Show();
            try
            {
                // Reads the file fresh on each call, so every check sees what the editor has saved
                // so far.
                Func<CARRAYLIST> ReadItems = () => Read(a => { object o = null; return new CSynchronizationProperty().ReadSynchronizationTimeTablePropertiesFile(Application.StartupPath, a, ref o); });
                Button btnAdd = Control<Button>(frmEditor, "btnAdd");
                // The first Add click opens a new item for editing. The second, after the fields
                // are filled, saves it.
                btnAdd.PerformClick();
                Control<TextBox>(frmEditor, "txtSynchronizationName").Text = "Night";
                // Expected to be stored as 08:00, 14:05: the spaces are dropped, 8 becomes 08:00
                // and 14:5 becomes 14:05.
                Control<TextBox>(frmEditor, "txtTimeInterval").Text = " 8,14:5 ";
                Control<ComboBox>(frmEditor, "cmbMonth").SelectedIndex = 3;
                // The combo index is the ETargetType value, and byTargetType is expected to hold
                // the same number.
                Control<ComboBox>(frmEditor, "cmbTargetType").SelectedIndex = (int)ETargetType.DeviceName;
                // The picker lists the TCP devices of the device server; all of them are chosen.
                WithDialog<frmSynchronizationSelectTargets>(() => Control<Button>(frmEditor, "btnTargets").PerformClick(), frmPicker =>
                {
                    DataGridView grdDevices = Control<DataGridView>(frmPicker, "grdDeviceList");
                    Refresh(grdDevices, "cmnDeviceListRefresh");
                    Assert.Equal(new object[] { "Gate 1", "Parking Entry", "Jeton Box" }, grdDevices.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["DeviceName"].Value));
                    MenuItem(grdDevices, "cmnDeviceListSelectAll").PerformClick();
                    // After Select all, Jeton Box, the third row, is unchecked, so the targets
                    // become the first two devices.
                    grdDevices.Rows[2].Cells["Selection"].Value = false;
                    Control<Button>(frmPicker, "btnSelect").PerformClick();
                });
                Assert.Equal("Gate 1, Parking Entry", Control<TextBox>(frmEditor, "txtTargets").Text);
                btnAdd.PerformClick();

                CSynchronizationTimeTableProperties cItem = (CSynchronizationTimeTableProperties)ReadItems().ReadAll().Single();
                Assert.Equal("Night", cItem.sSynchronizationName);
                // Neither flag was set here, so a new item is expected to be active and on
                // specified times by default.
                Assert.True(cItem.bActivate && cItem.bSpecifiedTime);
                Assert.Equal("08:00, 14:05", cItem.sTimeInterval);
                Assert.Equal(3, cItem.byMonth);
                Assert.Equal((byte)ETargetType.DeviceName, cItem.byTargetType);
                Assert.Equal("Gate 1, Parking Entry", cItem.sTargets);

                // Edit: every 20 minutes, to the parking devices.
                DataGridView grdItems = Control<DataGridView>(frmEditor, "grdSynchronizationTimeTable");
                grdItems.Rows[0].Selected = true;
                Button btnEdit = Control<Button>(frmEditor, "btnEdit");
                // Edit works on the selected row like Add: the first click opens it, and the
                // second saves the changes.
                btnEdit.PerformClick();
                Control<RadioButton>(frmEditor, "optPeriodicTime").Checked = true;
                Control<NumericUpDown>(frmEditor, "nudPeriodicTimeValue").Value = 20;
                Control<ComboBox>(frmEditor, "cmbPeriodicTimeUnit").SelectedIndex = 0;
                Control<ComboBox>(frmEditor, "cmbTargetType").SelectedIndex = (int)ETargetType.DeviceType;
                // Device type index 2 is expected to be stored as Parking.
                Control<ComboBox>(frmEditor, "cmbDeviceType").SelectedIndex = 2;
                btnEdit.PerformClick();
                cItem = (CSynchronizationTimeTableProperties)ReadItems().ReadAll().Single();
                Assert.False(cItem.bSpecifiedTime);
                Assert.Equal(20, cItem.byPeriodicTimeValue);
                Assert.Equal(0, cItem.byPeriodicTimeUnit);
                Assert.Equal(SoltaBex.DeviceType.Parking, cItem.enDeviceType);

                grdItems.Rows[0].Selected = true;
                // The delete asks for confirmation, which the watcher answers with Yes.
                using (new DialogWatcher(DialogResult.Yes))
                {
                    Control<Button>(frmEditor, "btnDelete").PerformClick();
                }
                // After the delete the file still reads, but it holds no items.
                Assert.Empty(ReadItems().ReadAll());
            }
            finally
            {
                frmEditor.Close();
            }
        }

        [Fact]
        public void The_schedule_tasks_editor_adds_an_export_task_with_a_shipped_template_then_edits_and_deletes_it()
        {
            frmScheduleTasks frmEditor = new frmScheduleTasks { ServerIP = "127.0.0.1", ServerPort = usPort, ReconnectingTimeout = 200, ResolveConnectionMigraine = true };
            frmEditor.Show();
            try
            {
                Func<CARRAYLIST> ReadTasks = () => Read(a => { object o = null; return new CScheduleTasksItemsProperty().ReadScheduleTasksItemsPropertyFile(Application.StartupPath, a, ref o); });
                Button btnAdd = Control<Button>(frmEditor, "btnAdd");
                btnAdd.PerformClick();
                Control<TextBox>(frmEditor, "txtScheduleTaskName").Text = "Daily export";
                // Periodic every 5 with unit index 2, expected as byPeriodicTimeValue 5 and
                // byPeriodicTimeUnit 2.
                Control<RadioButton>(frmEditor, "optPeriodicTime").Checked = true;
                Control<NumericUpDown>(frmEditor, "nudPeriodicTimeValue").Value = 5;
                Control<ComboBox>(frmEditor, "cmbPeriodicTimeUnit").SelectedIndex = 2;
                // The template is chosen by its name, InOutData, from the templates the editor
                // lists. The task type is expected to come out as EXPORT_DATA.
                Control<ComboBox>(frmEditor, "cmbExportDataTemplateName").SelectedItem = "InOutData";
                // Export mark index 3 is expected to be stored as mask 8.
                Control<ComboBox>(frmEditor, "cmbExportDataExportMarkFlag").SelectedIndex = 3;
                btnAdd.PerformClick();

                CScheduleTasksItems cTask = (CScheduleTasksItems)ReadTasks().ReadAll().Single();
                Assert.Equal("Daily export", cTask.sScheduleTaskName);
                Assert.Equal(EScheduleTaskType.EXPORT_DATA, cTask.enScheduleTaskType);
                Assert.False(cTask.bSpecifiedTime);
                Assert.Equal(5, cTask.byPeriodicTimeValue);
                Assert.Equal(2, cTask.byPeriodicTimeUnit);
                Assert.Equal("InOutData", cTask.sTemplateName);
                Assert.Equal(8, cTask.byExportFlagMask);

                DataGridView grdTasks = Control<DataGridView>(frmEditor, "grdScheduleTasks");
                grdTasks.Rows[0].Selected = true;
                Button btnEdit = Control<Button>(frmEditor, "btnEdit");
                btnEdit.PerformClick();
                Control<RadioButton>(frmEditor, "optTimeSpecified").Checked = true;
                Control<TextBox>(frmEditor, "txtTimeInterval").Text = "23:59";
                btnEdit.PerformClick();
                cTask = (CScheduleTasksItems)ReadTasks().ReadAll().Single();
                Assert.True(cTask.bSpecifiedTime);
                Assert.Equal("23:59", cTask.sTimeInterval);
                // The edit changed only the times, so the mask must come through unchanged.
                Assert.Equal(8, cTask.byExportFlagMask);

                grdTasks.Rows[0].Selected = true;
                using (new DialogWatcher(DialogResult.Yes))
                {
                    Control<Button>(frmEditor, "btnDelete").PerformClick();
                }
                Assert.Empty(ReadTasks().ReadAll());
            }
            finally
            {
                frmEditor.Close();
            }
        }

        [Fact]
        public void The_synchronization_and_schedule_editors_refuse_an_empty_name_a_taken_name_and_bad_times()
        {
            // Both editors run through the same four names and expect the same three kinds of
            // message, in order.
            foreach (Form frmEditor in new Form[] { new frmSynchronization(), new frmScheduleTasks() })
            {
                bool bSynchronization = frmEditor is frmSynchronization;
                // The name box has a different control name in each editor, so the flag picks it.
                TextBox txtName = Control<TextBox>(frmEditor, bSynchronization ? "txtSynchronizationName" : "txtScheduleTaskName");
                frmEditor.Show();
                try
                {
                    Button btnAdd = Control<Button>(frmEditor, "btnAdd");
                    using (DialogWatcher cMessages = new DialogWatcher())
                    {
                        // Night is saved with time 6, and two spaces are refused as not valid. "
                        // night " is refused as taken, so the name check ignores surrounding
                        // spaces and case. Day is refused for the time 24.
                        foreach (string sName in new[] { "Night", "  ", " night ", "Day" })
                        {
                            btnAdd.PerformClick();
                            txtName.Text = sName;
                            Control<RadioButton>(frmEditor, "optTimeSpecified").Checked = true;
                            Control<TextBox>(frmEditor, "txtTimeInterval").Text = sName == "Day" ? "24" : "6";
                            // The schedule editor also needs a template, here the first one
                            // listed.
                            if (!bSynchronization) Control<ComboBox>(frmEditor, "cmbExportDataTemplateName").SelectedIndex = 0;
                            btnAdd.PerformClick();
                            // A refused item leaves the form adding, and Close cancels that.
                            if (sName != "Night") Control<Button>(frmEditor, "btnClose").PerformClick();
                        }
                        Assert.Equal(bSynchronization
                            ? new[] { "The synchronization name is not valid.", "A synchronization item of this name already exists.", "The times are not valid." }
                            : new[] { "The task name is not valid.", "A task of this name already exists.", "The times are not valid." }, cMessages.aMessages.ToArray());
                    }
                }
                finally
                {
                    frmEditor.Close();
                }
            }
            // Each file must hold Night alone, so none of the refused names reached a file.
            CARRAYLIST aItems = Read(a => { object o = null; return new CSynchronizationProperty().ReadSynchronizationTimeTablePropertiesFile(Application.StartupPath, a, ref o); });
            CARRAYLIST aTasks = Read(a => { object o = null; return new CScheduleTasksItemsProperty().ReadScheduleTasksItemsPropertyFile(Application.StartupPath, a, ref o); });
            Assert.Equal("Night", ((CSynchronizationTimeTableProperties)aItems.ReadAll().Single()).sSynchronizationName);
            Assert.Equal("Night", ((CScheduleTasksItems)aTasks.ReadAll().Single()).sScheduleTaskName);
        }

        [Fact]
        public void The_synchronization_and_schedule_editors_leave_a_file_they_cannot_read_as_it_is()
        {
            foreach (Form frmEditor in new Form[] { new frmSynchronization(), new frmScheduleTasks() })
            {
                bool bSynchronization = frmEditor is frmSynchronization;
                // sFiles[1] is the synchronization file and sFiles[2] the schedule tasks file.
                string sFile = TestSupport.StartupFile(bSynchronization ? sFiles[1] : sFiles[2]);
                frmEditor.Show();
                try
                {
                    Button btnAdd = Control<Button>(frmEditor, "btnAdd");
                    // Two items are saved first. The Substring below needs the file to be at least
                    // 200 characters long.
                    foreach (string sName in new[] { "Night", "Day" })
                    {
                        btnAdd.PerformClick();
                        Control<TextBox>(frmEditor, bSynchronization ? "txtSynchronizationName" : "txtScheduleTaskName").Text = sName;
                        Control<RadioButton>(frmEditor, "optTimeSpecified").Checked = true;
                        Control<TextBox>(frmEditor, "txtTimeInterval").Text = "6";
                        if (!bSynchronization) Control<ComboBox>(frmEditor, "cmbExportDataTemplateName").SelectedIndex = 0;
                        btnAdd.PerformClick();
                    }
                    // The file is damaged after the editor has shown it, such as by a write cut short.
                    string sDamaged = File.ReadAllText(sFile).Substring(0, 200);
                    File.WriteAllText(sFile, sDamaged);
                    using (DialogWatcher cMessages = new DialogWatcher(DialogResult.Yes))
                    {
                        // Delete is confirmed with Yes, yet the file must keep the damaged text
                        // unchanged.
                        Control<DataGridView>(frmEditor, bSynchronization ? "grdSynchronizationTimeTable" : "grdScheduleTasks").Rows[0].Selected = true;
                        Control<Button>(frmEditor, "btnDelete").PerformClick();
                        Assert.Equal(sDamaged, File.ReadAllText(sFile));

                        btnAdd.PerformClick();
                        Control<TextBox>(frmEditor, bSynchronization ? "txtSynchronizationName" : "txtScheduleTaskName").Text = "Noon";
                        Control<RadioButton>(frmEditor, "optTimeSpecified").Checked = true;
                        Control<TextBox>(frmEditor, "txtTimeInterval").Text = "12";
                        if (!bSynchronization) Control<ComboBox>(frmEditor, "cmbExportDataTemplateName").SelectedIndex = 0;
                        // Adding Noon must not overwrite the damaged file either.
                        btnAdd.PerformClick();
                        Assert.Equal(sDamaged, File.ReadAllText(sFile));
                        Control<Button>(frmEditor, "btnClose").PerformClick();
                    }
                }
                finally
                {
                    frmEditor.Close();
                }
            }
        }
    }
}
