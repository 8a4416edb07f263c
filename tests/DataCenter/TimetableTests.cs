/*
 * Writes synchronization timetable and schedule files beside the tests, then checks how the
 * running service acts on them through a DeviceLine, whose service and recorded packets
 * (aToDevices) the tests read. Devices 1100, 1200 and 1300 are the targets, and a run's result is
 * the sorted list of receivers of synchronize packets. Schedule due times are checked by calling
 * IsDue directly with fixed moments, while the export test reads the files and rows that the
 * running service writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalroVia;
using EllaDex;
using PADataCenterCommon;
using SoltaBex;
using Tests.Database;
using Xunit;

namespace Tests.DataCenter
{
    /// <summary>The synchronization timetable and the scheduled tasks, started behind the licence.</summary>
    public class TimetableTests
    {
        /// <summary>
        /// Every item built here is active; target type, target list and device type decide which
        /// devices it reaches.
        /// </summary>
        internal static CSynchronizationTimeTableProperties Item(string sName, ETargetType enTarget, string sTargets, DeviceType enDeviceType)
        {
            CSynchronizationTimeTableProperties cItem = new CSynchronizationTimeTableProperties();
            cItem.sSynchronizationName = sName;
            cItem.bActivate = true;
            cItem.byTargetType = (byte)enTarget;
            cItem.sTargets = sTargets;
            cItem.enDeviceType = enDeviceType;
            return cItem;
        }

        /// <summary>
        /// Writes the timetable file, then an options file that turns message logging on and sends
        /// it to a new temp file; the path of that log is returned for the caller to read.
        /// </summary>
        internal static string WriteSynchronization(params CSynchronizationTimeTableProperties[] aItems)
        {
            object oMessage = null;
            CARRAYLIST aList = new CARRAYLIST();
            foreach (CSynchronizationTimeTableProperties cItem in aItems) aList.Add(cItem);
            new CSynchronizationProperty().WriteSynchronizationTimeTablePropertiesFile(Application.StartupPath, aList, ref oMessage);
            CSynchronizationProperties cOptions = new CSynchronizationProperties();
            cOptions.bMessageLogEnabled = true;
            cOptions.sLogFileName = Path.Combine(TestSupport.TempFolder(), "synchronization.log");
            new CSynchronizationProperty().WriteSynchronizationPropertiesFile(Application.StartupPath, cOptions, ref oMessage);
            return cOptions.sLogFileName;
        }

        private static ushort[] SynchronizedDevices(DeviceLine cLine)
        {
            // Only synchronize commands count, and the receiver IDs are sorted so a run compares
            // with an ordered expectation whatever order the packets were sent in.
            lock (cLine.aToDevices) return cLine.aToDevices.Where(c => c.enCommandID == CCalviTroPacket.CalviTroCommand.P_CMD_SYNCHRONIZE).Select(c => c.usReceiverID).OrderBy(u => u).ToArray();
        }

        [Fact]
        public void A_remote_run_of_each_target_type_reaches_the_right_devices()
        {
            // Static IDs and device names are written as comma lists with spaces after the commas.
            WriteSynchronization(Item("All", ETargetType.All, "", DeviceType.Unspecified), Item("Type", ETargetType.DeviceType, "", DeviceType.ElectronicPurse),
                Item("IDs", ETargetType.StaticID, "1100, 1300", DeviceType.Unspecified), Item("Names", ETargetType.DeviceName, "Lot, Shop", DeviceType.Unspecified));
            using (DeviceLine cLine = new DeviceLine())
            {
                CSynchronizationManagement cSynchronization = cLine.cService.Part<CSynchronizationManagement>("cSynchronizationManagement");
                // Expected receivers: All reaches all three devices, the purse device type reaches
                // only 1200, the ID list reaches its two IDs, and the names Lot and Shop reach
                // 1200 and 1300.
                foreach (var test in new[] { Tuple.Create("All", new ushort[] { 1100, 1200, 1300 }), Tuple.Create("Type", new ushort[] { 1200 }),
                    Tuple.Create("IDs", new ushort[] { 1100, 1300 }), Tuple.Create("Names", new ushort[] { 1200, 1300 }) })
                {
                    // Clearing before each run makes the count belong to that run alone.
                    lock (cLine.aToDevices) cLine.aToDevices.Clear();
                    cSynchronization.RunSynchronizationItemEvent(test.Item1, new byte[] { 5 });
                    // The item name is passed as the assertion message, so a failing case can be
                    // told apart from the others.
                    Assert.True(TestSupport.WaitFor(() => SynchronizedDevices(cLine).Length == test.Item2.Length), test.Item1);
                    Assert.Equal(test.Item2, SynchronizedDevices(cLine));
                }
                // The bytes handed to the run must arrive as the packet data.
                lock (cLine.aToDevices) Assert.Equal(new byte[] { 5 }, cLine.aToDevices[0].byData);
            }
        }

        [Fact]
        public void Items_due_by_time_and_by_period_fire_and_are_logged_and_one_not_due_does_not()
        {
            DateTime dtNow = DateTime.Now;
            CSynchronizationTimeTableProperties cTimed = Item("Timed", ETargetType.StaticID, "1100", DeviceType.Unspecified);
            cTimed.bSpecifiedTime = true;
            // Three times are listed, the current minute and the next two, in unpadded hour:minute
            // form, so the item is still due if a minute passes before the service checks.
            cTimed.sTimeInterval = string.Join(", ", Enumerable.Range(0, 3).Select(i => dtNow.AddMinutes(i).ToString("H:m")));
            // No specified time is set, so this item runs on the period values it was built with.
            CSynchronizationTimeTableProperties cPeriodic = Item("Periodic", ETargetType.StaticID, "1200", DeviceType.Unspecified);
            CSynchronizationTimeTableProperties cNotDue = Item("Later", ETargetType.StaticID, "1300", DeviceType.Unspecified);
            cNotDue.bSpecifiedTime = true;
            // Two hours ahead, so the item cannot fall due within the test's wait.
            cNotDue.sTimeInterval = dtNow.AddHours(2).ToString("H:m");
            string sLog = WriteSynchronization(cTimed, cPeriodic, cNotDue);
            using (DeviceLine cLine = new DeviceLine())
            {
                // Allows up to a minute for both items to fire.
                Assert.True(TestSupport.WaitFor(() => SynchronizedDevices(cLine).Length >= 2, 60000));
                Assert.Equal(new ushort[] { 1100, 1200 }, SynchronizedDevices(cLine));
                string sLogText = File.ReadAllText(sLog);
                Assert.Contains("Synchronization Item Name: Timed", sLogText);
                // For a periodic item, the log line also gives the device count and each device's
                // name with its ID.
                Assert.Contains("Synchronization Item Name: Periodic, synchronization sent to 1 device(s): Shop (1200)", sLogText);
                Assert.DoesNotContain("Later", sLogText);
            }
        }

        [Fact]
        public void Scheduled_tasks_are_due_by_time_month_day_and_period()
        {
            // A Monday at 8:30 in December, which matches the timed task's month, its day and the
            // second of its listed times.
            DateTime dtMonday = new DateTime(2026, 12, 14, 8, 30, 0);
            Dictionary<string, long> aCounters = new Dictionary<string, long>();
            CScheduleTasksItems cTimed = new CScheduleTasksItems { sScheduleTaskName = "T", bActivate = true, bSpecifiedTime = true, sTimeInterval = "7:00, 8:30", byMonth = 12, byDay = (byte)EDayType.Monday };
            // The task is due at a listed time on the matching month and day only when the third
            // argument is true; one day later, one minute later or when inactive it is not.
            Assert.True(CScheduleTasksManagement.IsDue(cTimed, dtMonday, true, aCounters));
            Assert.False(CScheduleTasksManagement.IsDue(cTimed, dtMonday, false, aCounters));
            Assert.False(CScheduleTasksManagement.IsDue(cTimed, dtMonday.AddDays(1), true, aCounters));
            Assert.False(CScheduleTasksManagement.IsDue(cTimed, dtMonday.AddMinutes(1), true, aCounters));
            cTimed.bActivate = false;
            Assert.False(CScheduleTasksManagement.IsDue(cTimed, dtMonday, true, aCounters));

            CScheduleTasksItems cPeriodic = new CScheduleTasksItems { sScheduleTaskName = "P", bActivate = true, byPeriodicTimeUnit = 1, byPeriodicTimeValue = 1 };
            // 130 calls at the same instant share aCounters, and the periodic task must fire on
            // exactly two of them.
            int nFired = Enumerable.Range(0, 130).Count(i => CScheduleTasksManagement.IsDue(cPeriodic, dtMonday, false, aCounters));
            Assert.Equal(2, nFired);
        }

        [Fact]
        public void A_scheduled_export_writes_the_unmarked_rows_and_marks_them()
        {
            CARRAYLIST aTasks = new CARRAYLIST();
            // Period unit and value are both 0 and the flag mask is 4: the export takes rows whose
            // flag lacks bit 4, then sets that bit on them.
            aTasks.Add(new CScheduleTasksItems { sScheduleTaskName = "Export", bActivate = true, byPeriodicTimeUnit = 0, byPeriodicTimeValue = 0, sTemplateName = "InOutData", byExportFlagMask = 4 });
            object oMessage = null;
            new CScheduleTasksItemsProperty().WriteScheduleTasksItemsPropertyFile(Application.StartupPath, aTasks, ref oMessage);
            string sExport = Path.Combine(Application.StartupPath, "Export");
            // Starting with no Export folder lets the file counts begin at zero.
            if (Directory.Exists(sExport)) Directory.Delete(sExport, true);

            using (DeviceLine cLine = new DeviceLine())
            {
                // Rows 1 and 2 have flags 0 and 1, so they lack bit 4; row 3 has flag 4 and must
                // be left out.
                SqlStandIn.Run("INSERT INTO tblInOutData (CardID, DateTime, InOutType, ReaderType, DeviceName, ExportFlag) VALUES (1, '2026-12-13 08:00:00', 0, 1, 'Gate 1', 0), (2, '2026-12-13 09:00:00', 1, 1, 'Gate 1', 1), (3, '2026-12-13 10:00:00', 0, 1, 'Gate 2', 4)");
                Assert.True(TestSupport.WaitFor(() => Directory.Exists(sExport) && Directory.GetFiles(sExport).Length == 1));
                string[] sLines = File.ReadAllLines(Directory.GetFiles(sExport)[0]);
                Assert.Equal("CardID,DateTime,InOutType,ReaderType,DeviceName", sLines[0]);
                // Only the first field of each data row is compared: the quoted card numbers 1 and
                // 2.
                Assert.Equal(new[] { "\"1\"", "\"2\"" }, sLines.Skip(1).Select(l => l.Split(',')[0]).ToArray());
                Assert.True(TestSupport.WaitFor(() => SqlStandIn.Query("SELECT * FROM tblInOutData WHERE (ExportFlag & 4) = 0").Rows.Count == 0));
                // Row 2's flag 1 becomes 1 | 4 = 5, which shows that marking ORs the mask into the
                // existing flag.
                Assert.Equal(1, SqlStandIn.Query("SELECT * FROM tblInOutData WHERE ExportFlag = 5").Rows.Count);

                // Waits more than a second before adding card 4, which is now the only unmarked
                // row, so the next export must write it alone.
                System.Threading.Thread.Sleep(1100);
                SqlStandIn.Run("INSERT INTO tblInOutData (CardID, DateTime, InOutType, ReaderType, DeviceName) VALUES (4, '2026-12-13 11:00:00', 0, 1, 'Gate 1')");
                Assert.True(TestSupport.WaitFor(() => Directory.GetFiles(sExport).Length == 2));
                // The later file is taken as the last one by name; it holds the header line and
                // the card 4 row.
                string sSecond = Directory.GetFiles(sExport).OrderBy(f => f).Last();
                Assert.Equal(2, File.ReadAllLines(sSecond).Length);
                Assert.StartsWith("\"4\"", File.ReadAllLines(sSecond)[1]);
            }
        }
    }
}
