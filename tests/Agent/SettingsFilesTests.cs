/*
 * Checks that each settings file kind written through CServiceCommon, CSynchronizationProperty,
 * CScheduleTasksItemsProperty and CDevicesCamerasLink reads back field for field, and how reads
 * and writes fail. Each kind's write, read and exist methods are passed as delegates to one of two
 * round-trip helpers. One helper handles files that hold a list of items, and the other handles
 * files that hold a single settings object. Both helpers use sFolder. xUnit builds a new instance
 * for each test, so each test gets a fresh temporary folder. This lets a test check for a missing
 * file first, and the file count at the end counts only that test's files.
 */
using System;
using System.IO;
using CalroVia;
using PADataCenterCommon;
using Xunit;

namespace Tests.Agent
{
    /// <summary>Every settings file kind through CServiceCommon, as the parts call it.</summary>
    public class SettingsFilesTests
    {
        private readonly string sFolder = TestSupport.TempFolder();
        private readonly CServiceCommon cServiceCommon = new CServiceCommon();

        /// <summary>
        /// Shape shared by each list file's write and read methods: the folder, the list to write
        /// or to fill, and the message set along the way.
        /// </summary>
        private delegate bool ListCall(string sPath, CARRAYLIST aList, ref object oMessage);
        private delegate bool ExistCall(string sPath, ref object oMessage);

        /// <summary>
        /// Expects no file and an empty message first. It then writes two items, one with every
        /// field filled and one left at its defaults, so both set and default values are compared.
        /// </summary>
        private void RoundTripList(Type tItem, ListCall fWrite, ListCall fRead, ExistCall fExist)
        {
            object oMessage = null;
            Assert.False(fExist(sFolder, ref oMessage));
            Assert.Equal("", oMessage);

            CARRAYLIST aWritten = new CARRAYLIST();
            aWritten.Add(TestSupport.FillFields(Activator.CreateInstance(tItem)));
            aWritten.Add(Activator.CreateInstance(tItem));
            Assert.True(fWrite(sFolder, aWritten, ref oMessage));
            Assert.True(fExist(sFolder, ref oMessage));

            CARRAYLIST aRead = new CARRAYLIST();
            // The read list already holds an item, and exactly 2 are expected afterwards. This
            // shows that the read replaces the list's contents instead of adding to them.
            aRead.Add(Activator.CreateInstance(tItem));
            Assert.True(fRead(sFolder, aRead, ref oMessage));
            Assert.Equal(2, aRead.Count);
            TestSupport.AssertSameFields(aWritten[0], aRead[0]);
            TestSupport.AssertSameFields(aWritten[1], aRead[1]);
        }

        [Fact]
        public void Each_list_kind_reads_back_field_for_field_in_its_own_file()
        {
            // The three connection kinds share one item type but must each write their own file,
            // which the count of 6 below checks.
            RoundTripList(typeof(CDeviceConnectionProperties), cServiceCommon.WriteDeviceConnectionPropertiesFile, cServiceCommon.ReadDeviceConnectionPropertiesFile, cServiceCommon.CheckDeviceConnectionPropertiesFileExist);
            RoundTripList(typeof(CDeviceConnectionProperties), cServiceCommon.WriteCardRWConnectionPropertiesFile, cServiceCommon.ReadCardRWConnectionPropertiesFile, cServiceCommon.CheckCardRWConnectionPropertiesFileExist);
            RoundTripList(typeof(CDeviceConnectionProperties), cServiceCommon.WriteGuardAndPatrolDeviceConnectionPropertiesFile, cServiceCommon.ReadGuardAndPatrolDeviceConnectionPropertiesFile, cServiceCommon.CheckGuardAndPatrolDeviceConnectionPropertiesFileExist);
            RoundTripList(typeof(CStaticIDProperties), cServiceCommon.WriteStaticIDPropertiesFile, cServiceCommon.ReadStaticIDPropertiesFile, cServiceCommon.CheckStaticIDPropertiesFileExist);
            RoundTripList(typeof(CCamerasProperties), cServiceCommon.WriteCamerasPropertiesFile, cServiceCommon.ReadCamerasPropertiesFile, cServiceCommon.CheckCamerasPropertiesFileExist);
            RoundTripList(typeof(CFaceRecognitionConnectionProperties), cServiceCommon.WriteFaceRecognitionConnectionPropertiesFile, cServiceCommon.ReadFaceRecognitionConnectionPropertiesFile, cServiceCommon.CheckFaceRecognitionConnectionPropertiesFileExist);
            Assert.Equal(6, Directory.GetFiles(sFolder).Length);
        }

        private delegate bool SettingsCall<T>(string sPath, T oSettings, ref object oMessage);

        /// <summary>
        /// Unlike the list helper, the read fills an object the caller passes in. A fresh T is
        /// therefore passed and compared with the written one.
        /// </summary>
        private void RoundTripSettings<T>(SettingsCall<T> fWrite, SettingsCall<T> fRead, ExistCall fExist) where T : new()
        {
            object oMessage = null;
            T written = (T)TestSupport.FillFields(new T());
            T read = new T();
            Assert.False(fExist(sFolder, ref oMessage));
            Assert.True(fWrite(sFolder, written, ref oMessage));
            Assert.True(fExist(sFolder, ref oMessage));
            Assert.True(fRead(sFolder, read, ref oMessage));
            TestSupport.AssertSameFields(written, read);
        }

        [Fact]
        public void Each_settings_kind_fills_the_callers_object_field_for_field()
        {
            RoundTripSettings<CServiceOptions>(cServiceCommon.WriteServiceOptionsFile, cServiceCommon.ReadServiceOptionsFile, cServiceCommon.CheckServiceOptionsFileExist);
            RoundTripSettings<CNetworkConnectionProperties>(cServiceCommon.WriteNetworkConnectionPropertyFile, cServiceCommon.ReadNetworkConnectionPropertyFile, cServiceCommon.CheckNetworkConnectionPropertyFileExist);
            RoundTripSettings<CAgentServiceProperties>(cServiceCommon.WriteAgentServicePropertiesFile, cServiceCommon.ReadAgentServicePropertiesFile, cServiceCommon.CheckAgentServicePropertiesFileExist);
        }

        [Fact]
        public void Each_data_center_file_kind_reads_back_field_for_field()
        {
            // These kinds belong to the data center's own classes rather than CServiceCommon. The
            // same helpers check them, and 4 files are expected, one per kind.
            CSynchronizationProperty cSynchronization = new CSynchronizationProperty();
            RoundTripList(typeof(CSynchronizationTimeTableProperties), cSynchronization.WriteSynchronizationTimeTablePropertiesFile, cSynchronization.ReadSynchronizationTimeTablePropertiesFile, cSynchronization.CheckSynchronizationTimeTablePropertiesFileExist);
            RoundTripSettings<CSynchronizationProperties>(cSynchronization.WriteSynchronizationPropertiesFile, cSynchronization.ReadSynchronizationPropertiesFile, cSynchronization.CheckSynchronizationPropertiesFileExist);
            CScheduleTasksItemsProperty cSchedule = new CScheduleTasksItemsProperty();
            RoundTripList(typeof(CScheduleTasksItems), cSchedule.WriteScheduleTasksItemsPropertyFile, cSchedule.ReadScheduleTasksItemsPropertyFile, cSchedule.CheckScheduleTasksItemsPropertyFileExist);
            CDevicesCamerasLink cLink = new CDevicesCamerasLink();
            RoundTripList(typeof(CDevicesCamerasLinkProperties), cLink.WriteDevicesCamerasLinkPropertiesFile, cLink.ReadDevicesCamerasLinkPropertiesFile, cLink.CheckDevicesCamerasLinkPropertiesFileExist);
            Assert.Equal(4, Directory.GetFiles(sFolder).Length);
        }

        [Fact]
        public void A_missing_file_reads_as_false_with_an_empty_message_and_leaves_the_object()
        {
            object oMessage = null;
            CServiceOptions options = new CServiceOptions();
            Assert.False(cServiceCommon.ReadServiceOptionsFile(sFolder, options, ref oMessage));
            Assert.Equal("", oMessage);
            // 22345 is the value a new CServiceOptions is expected to hold, so the failed read
            // must have left the object untouched.
            Assert.Equal(22345, options.usServiceStatusMonitoringPort);
        }

        [Fact]
        public void A_damaged_file_reads_as_false_with_a_message_and_leaves_the_object_and_the_list()
        {
            // XML cut off partway, so the read must fail with a non-blank message.
            File.WriteAllText(Path.Combine(sFolder, "AgentServiceProperties.xml"), "<AgentServiceProperties><nTimeInterval>");
            object oMessage = null;
            Assert.False(cServiceCommon.ReadAgentServicePropertiesFile(sFolder, new CAgentServiceProperties(), ref oMessage));
            Assert.NotEqual("", oMessage.ToString().Trim());

            // Well-formed XML whose nTimeInterval is not a number. sLogFileName comes first in the
            // file, yet the object must keep old.log, so nothing reaches the caller's object
            // unless the whole file reads.
            File.WriteAllText(Path.Combine(sFolder, "AgentServiceProperties.xml"), "<AgentServiceProperties><sLogFileName>new.log</sLogFileName><nTimeInterval>abc</nTimeInterval></AgentServiceProperties>");
            CAgentServiceProperties cProperties = new CAgentServiceProperties();
            cProperties.sLogFileName = "old.log";
            Assert.False(cServiceCommon.ReadAgentServicePropertiesFile(sFolder, cProperties, ref oMessage));
            Assert.Equal("old.log", cProperties.sLogFileName);
            // The same rule for a list: the first item is good and the second is not. The list
            // must keep its one old entry rather than being cleared or partly filled.
            File.WriteAllText(Path.Combine(sFolder, "StaticIDProperties.xml"), "<StaticIDProperties><CStaticIDProperties /><CStaticIDProperties><usID>abc</usID></CStaticIDProperties></StaticIDProperties>");
            CARRAYLIST aList = new CARRAYLIST();
            aList.Add("kept");
            Assert.False(cServiceCommon.ReadStaticIDPropertiesFile(sFolder, aList, ref oMessage));
            Assert.Equal(1, aList.Count);

            // Reset first, so the non-blank message below can only come from the failed write into
            // a folder that does not exist.
            oMessage = null;
            Assert.False(cServiceCommon.WriteAgentServicePropertiesFile(Path.Combine(sFolder, "missing"), new CAgentServiceProperties(), ref oMessage));
            Assert.NotEqual("", oMessage.ToString().Trim());
        }
    }
}
