using System;
using CalroVia;

namespace PADataCenterCommon
{
    /// <summary>
    /// One scheduled task: its timing, as a synchronization item has it, the export template and
    /// the bit of the export flag that marks the rows it has exported.
    /// </summary>
    public class CScheduleTasksItems
    {
        public string sScheduleTaskName;
        public EScheduleTaskType enScheduleTaskType;
        public bool bActivate;
        public bool bSpecifiedTime;
        public byte byMonth;
        public byte byDay;
        public string sTimeInterval;
        public byte byPeriodicTimeUnit;
        public byte byPeriodicTimeValue;
        public string sTemplateName;
        public byte byExportFlagMask;

        public CScheduleTasksItems()
        {
            sScheduleTaskName = "";
            enScheduleTaskType = EScheduleTaskType.EXPORT_DATA;
            bActivate = false;
            bSpecifiedTime = false;
            byMonth = 0;
            byDay = 0;
            sTimeInterval = "";
            byPeriodicTimeUnit = 0;
            byPeriodicTimeValue = 0;
            sTemplateName = "";
            byExportFlagMask = 0;
        }
    }

    /// <summary>
    /// The scheduled tasks file, with CServiceCommon's rules.
    /// </summary>
    public class CScheduleTasksItemsProperty
    {
        private const string sFile = "ScheduleTasksItems";

        public bool CheckScheduleTasksItemsPropertyFileExist(string sPath, ref Object oMessage)
        {
            return CXMLManagement.ForList(sPath, sFile, null, typeof(CScheduleTasksItems)).FileExist(ref oMessage);
        }

        public bool ReadScheduleTasksItemsPropertyFile(string sPath, CARRAYLIST ScheduleTasksItems, ref Object oMessage)
        {
            return CXMLManagement.ForList(sPath, sFile, ScheduleTasksItems, typeof(CScheduleTasksItems)).Read(ref oMessage);
        }

        public bool WriteScheduleTasksItemsPropertyFile(string sPath, CARRAYLIST ScheduleTasksItems, ref Object oMessage)
        {
            return CXMLManagement.ForList(sPath, sFile, ScheduleTasksItems, typeof(CScheduleTasksItems)).Write(ref oMessage);
        }
    }
}
