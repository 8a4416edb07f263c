using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CalroVia;
using DatabaseManager;
using PADataCenterCommon;

namespace EllaDex
{
    /// <summary>
    /// Runs the scheduled tasks that the client's schedule tasks editor writes, on the timing rules
    /// of the synchronization timetable: an active task fires at its "H:M" times of its month and
    /// day, or each time its period has passed. A data export writes the rows of its template's
    /// table that its export flag bit has not marked yet, then marks them.
    /// </summary>
    public class CScheduleTasksManagement
    {
        private readonly AutoResetEvent _exitThreadEvent = new AutoResetEvent(false);
        private readonly AutoResetEvent _rereadScheduleItemsEvent = new AutoResetEvent(false);
        private CARRAYLIST aScheduleTasksItems = new CARRAYLIST();
        private string sConnectionString;
        private Thread thScheduleTasks;

        public void Start()
        {
            if (thScheduleTasks != null)
            {
                return;
            }
            CalculateConnectionString();
            RefreshScheduleItems();
            _exitThreadEvent.Reset();
            thScheduleTasks = new Thread(new ThreadStart(CheckingScheduleTasks));
            thScheduleTasks.IsBackground = true;
            thScheduleTasks.Start();
        }

        /// <summary>Safe on tasks never started.</summary>
        public void Stop()
        {
            _exitThreadEvent.Set();
            thScheduleTasks = null;
        }

        public void Dispose()
        {
        }

        public void CalculateConnectionString()
        {
            string sNewConnectionString = "";
            new frmDatabaseConnection().GetConnectionString(frmDatabaseConnection.ReadDatabaseSettings(Application.StartupPath), ref sNewConnectionString);
            sConnectionString = sNewConnectionString.Replace("master", "dbDataCenter");
        }

        /// <summary>The items are read again on the tasks' own thread.</summary>
        public void RereadScheduleItems()
        {
            _rereadScheduleItemsEvent.Set();
        }

        private void RefreshScheduleItems()
        {
            object oMessage = null;
            CScheduleTasksItemsProperty cProperty = new CScheduleTasksItemsProperty();
            if (cProperty.CheckScheduleTasksItemsPropertyFileExist(Application.StartupPath, ref oMessage))
            {
                cProperty.ReadScheduleTasksItemsPropertyFile(Application.StartupPath, aScheduleTasksItems, ref oMessage);
            }
        }

        /// <summary>
        /// Wakes every second: the periods count seconds, and the times are checked once in each
        /// minute.
        /// </summary>
        private void CheckingScheduleTasks()
        {
            Dictionary<string, long> aPeriodicCounters = new Dictionary<string, long>();
            int nLastMinute = -1;
            WaitHandle[] aEvents = { _exitThreadEvent, _rereadScheduleItemsEvent };
            while (true)
            {
                switch (WaitHandle.WaitAny(aEvents, 1000))
                {
                    case 0:
                        return;
                    case 1:
                        aPeriodicCounters.Clear();
                        RefreshScheduleItems();
                        break;
                    default:
                        DateTime dtNow = DateTime.Now;
                        bool bNewMinute = dtNow.Minute != nLastMinute;
                        nLastMinute = dtNow.Minute;
                        for (int i = 0; i < aScheduleTasksItems.Count; i++)
                        {
                            CScheduleTasksItems cItem = (CScheduleTasksItems)aScheduleTasksItems[i];
                            if (IsDue(cItem, dtNow, bNewMinute, aPeriodicCounters))
                            {
                                RunTask(cItem);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A timed task is due in the minute of one of its times, in its month (0: any) and on its
        /// day (0: any, 1 Monday to 7 Sunday). A periodic task is due once its counter of seconds
        /// exceeds its period (unit 0 seconds, 1 minutes, 2 hours), and its counter starts again.
        /// </summary>
        public static bool IsDue(CScheduleTasksItems cItem, DateTime dtNow, bool bNewMinute, Dictionary<string, long> aPeriodicCounters)
        {
            if (!cItem.bActivate)
            {
                return false;
            }
            if (cItem.bSpecifiedTime)
            {
                if (!bNewMinute || (cItem.byMonth != 0 && cItem.byMonth != dtNow.Month))
                {
                    return false;
                }
                if (cItem.byDay != (byte)EDayType.AllDays && cItem.byDay != ((int)dtNow.DayOfWeek + 6) % 7 + 1)
                {
                    return false;
                }
                foreach (string sTime in cItem.sTimeInterval.Split(','))
                {
                    string[] sValue = sTime.Trim().Split(':');
                    int nHour, nMinute;
                    if (sValue.Length == 2 && int.TryParse(sValue[0], out nHour) && int.TryParse(sValue[1], out nMinute) && nHour == dtNow.Hour && nMinute == dtNow.Minute)
                    {
                        return true;
                    }
                }
                return false;
            }
            long lCounter;
            aPeriodicCounters.TryGetValue(cItem.sScheduleTaskName, out lCounter);
            lCounter++;
            long lPeriod = cItem.byPeriodicTimeValue * (cItem.byPeriodicTimeUnit == 2 ? 3600L : cItem.byPeriodicTimeUnit == 1 ? 60L : 1L);
            bool bDue = lCounter > lPeriod;
            aPeriodicCounters[cItem.sScheduleTaskName] = bDue ? 0 : lCounter;
            return bDue;
        }

        private void RunTask(CScheduleTasksItems cItem)
        {
            try
            {
                switch (cItem.enScheduleTaskType)
                {
                    case EScheduleTaskType.EXPORT_DATA:
                        ExportData(cItem);
                        break;
                }
            }
            catch (Exception ex)
            {
                new CSQLConsole().Write(sConnectionString, "CScheduleTasksManagement." + cItem.sScheduleTaskName, ex.Message);
            }
        }

        /// <summary>
        /// A template (Template\NAME.etp beside the programs) holds lines "Table=", "Key=" (its key
        /// columns), "Columns=" and "Output=" (a file name beside the programs, {0} the time of the
        /// export). The rows whose ExportFlag lacks the task's bit are written as CSV, then marked.
        /// </summary>
        private void ExportData(CScheduleTasksItems cItem)
        {
            Dictionary<string, string> aTemplate = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string sLine in File.ReadAllLines(Path.Combine(Path.Combine(Application.StartupPath, "Template"), cItem.sTemplateName + ".etp")))
            {
                int nEqual = sLine.IndexOf('=');
                if (!sLine.TrimStart().StartsWith("#") && nEqual > 0)
                {
                    aTemplate[sLine.Substring(0, nEqual).Trim()] = sLine.Substring(nEqual + 1).Trim();
                }
            }
            string[] sKeys = aTemplate["Key"].Split(',');

            DataTable dtRows;
            using (SqlConnection cConnection = new SqlConnection(sConnectionString))
            {
                cConnection.Open();
                SqlParameter sparMask = new SqlParameter("@Mask", SqlDbType.Int);
                sparMask.Value = (int)cItem.byExportFlagMask;
                dtRows = SqlHelper.ExecuteDataset(cConnection, CommandType.Text,
                    "SELECT " + aTemplate["Columns"] + " FROM " + aTemplate["Table"] + " WHERE (ExportFlag & @Mask) = 0", sparMask).Tables[0];
                if (dtRows.Rows.Count == 0)
                {
                    return;
                }

                StringBuilder sbExport = new StringBuilder();
                string[] sColumns = new string[dtRows.Columns.Count];
                for (int i = 0; i < sColumns.Length; i++)
                {
                    sColumns[i] = dtRows.Columns[i].ColumnName;
                }
                sbExport.AppendLine(string.Join(",", sColumns));
                foreach (DataRow drRow in dtRows.Rows)
                {
                    for (int i = 0; i < sColumns.Length; i++)
                    {
                        sColumns[i] = "\"" + Convert.ToString(drRow[i], System.Globalization.CultureInfo.InvariantCulture).Replace("\"", "\"\"") + "\"";
                    }
                    sbExport.AppendLine(string.Join(",", sColumns));
                }
                string sOutput = Path.Combine(Application.StartupPath, string.Format(aTemplate["Output"], DateTime.Now));
                Directory.CreateDirectory(Path.GetDirectoryName(sOutput));
                File.WriteAllText(sOutput, sbExport.ToString());

                string sMark = "UPDATE " + aTemplate["Table"] + " SET ExportFlag = ExportFlag | @Mask WHERE ";
                for (int i = 0; i < sKeys.Length; i++)
                {
                    sMark += (i > 0 ? " AND " : "") + sKeys[i].Trim() + " = @Key" + i;
                }
                foreach (DataRow drRow in dtRows.Rows)
                {
                    List<SqlParameter> aParameters = new List<SqlParameter>();
                    SqlParameter sparMarkMask = new SqlParameter("@Mask", SqlDbType.Int);
                    sparMarkMask.Value = (int)cItem.byExportFlagMask;
                    aParameters.Add(sparMarkMask);
                    for (int i = 0; i < sKeys.Length; i++)
                    {
                        aParameters.Add(new SqlParameter("@Key" + i, drRow[sKeys[i].Trim()]));
                    }
                    SqlHelper.ExecuteNonQuery(cConnection, CommandType.Text, sMark, aParameters.ToArray());
                }
            }
        }
    }
}
