using System;
using CalroVia;
using SoltaBex;

namespace PADataCenterCommon
{
    /// <summary>
    /// Options of the synchronization timetable: whether and where it logs.
    /// </summary>
    public class CSynchronizationProperties
    {
        public bool bMessageLogEnabled;
        public string sLogFileName;

        public CSynchronizationProperties()
        {
            bMessageLogEnabled = false;
            sLogFileName = "";
        }
    }

    /// <summary>
    /// One synchronization item: its timing (month, day and "H:M" times, or a period), and the
    /// devices it goes to.
    /// </summary>
    public class CSynchronizationTimeTableProperties
    {
        public string sSynchronizationName;
        public bool bActivate;
        public bool bSpecifiedTime;
        public byte byMonth;
        public byte byDay;
        public string sTimeInterval;
        public byte byPeriodicTimeUnit;
        public byte byPeriodicTimeValue;
        public byte byTargetType;
        public string sTargets;
        public DeviceType enDeviceType;

        public CSynchronizationTimeTableProperties()
        {
            sSynchronizationName = "";
            bActivate = false;
            bSpecifiedTime = false;
            byMonth = 0;
            byDay = 0;
            sTimeInterval = "";
            byPeriodicTimeUnit = 0;
            byPeriodicTimeValue = 0;
            byTargetType = 0;
            sTargets = "";
            enDeviceType = DeviceType.Unspecified;
        }
    }

    /// <summary>
    /// The synchronization items file and the options file, with CServiceCommon's rules: a file
    /// per kind in the folder given, Read fills the caller's object or list, and a message that is
    /// never null when a call returns false.
    /// </summary>
    public class CSynchronizationProperty
    {
        private const string sTimeTableFile = "SynchronizationTimeTableProperties";
        private const string sOptionsFile = "SynchronizationProperties";

        public bool CheckSynchronizationTimeTablePropertiesFileExist(string sPath, ref Object oMessage)
        {
            return CXMLManagement.ForList(sPath, sTimeTableFile, null, typeof(CSynchronizationTimeTableProperties)).FileExist(ref oMessage);
        }

        public bool ReadSynchronizationTimeTablePropertiesFile(string sPath, CARRAYLIST SynchronizationTimeTableProperties, ref Object oMessage)
        {
            return CXMLManagement.ForList(sPath, sTimeTableFile, SynchronizationTimeTableProperties, typeof(CSynchronizationTimeTableProperties)).Read(ref oMessage);
        }

        public bool WriteSynchronizationTimeTablePropertiesFile(string sPath, CARRAYLIST SynchronizationTimeTableProperties, ref Object oMessage)
        {
            return CXMLManagement.ForList(sPath, sTimeTableFile, SynchronizationTimeTableProperties, typeof(CSynchronizationTimeTableProperties)).Write(ref oMessage);
        }

        public bool CheckSynchronizationPropertiesFileExist(string sPath, ref Object oMessage)
        {
            return CXMLManagement.ForSettings(sPath, sOptionsFile, null).FileExist(ref oMessage);
        }

        public bool ReadSynchronizationPropertiesFile(string sPath, CSynchronizationProperties SynchronizationProperties, ref Object oMessage)
        {
            return CXMLManagement.ForSettings(sPath, sOptionsFile, SynchronizationProperties).Read(ref oMessage);
        }

        public bool WriteSynchronizationPropertiesFile(string sPath, CSynchronizationProperties SynchronizationProperties, ref Object oMessage)
        {
            return CXMLManagement.ForSettings(sPath, sOptionsFile, SynchronizationProperties).Write(ref oMessage);
        }
    }
}
