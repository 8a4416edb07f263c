/*
 * Runs synchronization items on a schedule and on request, raising events that the hosting service
 * forwards to the devices. The constructor loads the item list and the options from files under
 * the application startup path, then creates three auto-reset events whose positions in the wait
 * array select the worker's action: 0 exit, 1 reread items, 2 reread options. Start launches
 * CheckingTimeTable on its own thread. On each 45-second wait timeout that falls in a new minute,
 * it checks every active item against either its time table or its periodic minute counter. The
 * item list is shared between that worker and the manual run and status methods. Those methods and
 * the item reload lock the instance, so a reload and a manual request take turns.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using SoltaBex;
using PADataCenterCommon;
using CalroVia;
using System.IO;
using System.Runtime.CompilerServices;

namespace EllaDex
{
    public class CSynchronizationManagement
    {
        #region Event

        /// <summary>
        /// Scheduled runs and status requests pass null for byData; only a manual run passes caller
        /// data. The log flag and log file name are passed along so handlers can write to the same
        /// log.
        /// </summary>
        public delegate void DSynchronizeDevices(string sItemName, byte[] byData, ETargetType enTargetType, string sTargets, DeviceType enDeviceType, bool bLogMessage, string sFileName);
        public event DSynchronizeDevices SynchronizeDevicesEvent;
        public event DSynchronizeDevices SynchronizeTotalEvent;

        #endregion

        #region Internal Class

        /// <summary>
        /// Tracks how many scanned minutes have passed for one periodic item, matched by item name.
        /// </summary>
        internal class CPeriodicTime
        {
            public string sSynchronizationName;
            public long lMinuteCounter;
            internal CPeriodicTime()
            {
                this.sSynchronizationName = "";
                this.lMinuteCounter = 0;
            }
        }

        #endregion

        #region Private Members

        private EventWaitHandle _exitThreadEvent;
        private EventWaitHandle _rereadSynchronizationTimeTableEvent;
        private EventWaitHandle _rereadSynchronizationOptionsEvent;
        /// <summary>
        /// The index order here is what WaitAny returns: 0 exit, 1 reread items, 2 reread options.
        /// CheckingTimeTable's switch depends on it.
        /// </summary>
        private WaitHandle[] _eventArray;

        /// <summary>
        /// Holds CSynchronizationTimeTableProperties entries. It is created once and later reloaded
        /// in place, so the worker and the manual methods always see the same list object.
        /// </summary>
        private CARRAYLIST SynchronizationTimeTableProperties;

        /// <summary>
        /// Supplies the message-log switch and log file name used by every run.
        /// </summary>
        private CSynchronizationProperties _CSynchronizationProperties;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Items and options are loaded before the events exist, so the lists are ready before any
        /// Start or Reread call can signal the worker.
        /// </summary>
        public CSynchronizationManagement()
        {
            this.UpdateSynchronizationItems();
            this.UpdateSynchronizationOptions();

            // Auto-reset events wake one wait and then clear themselves. Several Sets made before
            // the worker waits again therefore collapse into a single reread.
            this._exitThreadEvent = new AutoResetEvent(false);
            this._rereadSynchronizationTimeTableEvent = new AutoResetEvent(false);
            this._rereadSynchronizationOptionsEvent = new AutoResetEvent(false);

            this._eventArray = new WaitHandle[3];
            this._eventArray[0] = this._exitThreadEvent;
            this._eventArray[1] = this._rereadSynchronizationTimeTableEvent;
            this._eventArray[2] = this._rereadSynchronizationOptionsEvent;
            
            // These empty handlers keep both events non-null. Raising them later needs no null
            // check and never throws for lack of subscribers. Outside handlers added afterwards
            // run in addition.
            this.SynchronizeDevicesEvent += new DSynchronizeDevices(this.CSynchronizationManagement_SynchronizeDevicesEvent);
            this.SynchronizeTotalEvent += new DSynchronizeDevices(CSynchronizationManagement_SynchronizeTotalEvent);
        }

        private void CSynchronizationManagement_SynchronizeTotalEvent(string sItemName, byte[] byData, ETargetType enTargetType, string sTargets, DeviceType enDeviceType, bool bLogMessage, string sFileName)
        {
          
        }

        private void CSynchronizationManagement_SynchronizeDevicesEvent(string sItemName, byte[] byData, ETargetType enTargetType, string sTargets, DeviceType enDeviceType, bool bLogMessage, string sFileName)
        {
           
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// new Thread creates a foreground thread, so the process stays alive until Stop lets the
        /// worker leave its loop.
        /// </summary>
        public void Start()
        {
            Thread thCheckingTimeTableThread = new Thread(new ThreadStart(this.CheckingTimeTable));
            thCheckingTimeTableThread.Start();
            Application.DoEvents();
        }

        /// <summary>
        /// Only signals the worker and does not wait for it. A scan already in progress finishes
        /// first, and the thread ends at its next wait.
        /// </summary>
        public void Stop()
        {
            this._exitThreadEvent.Set();
            Application.DoEvents();
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// The reload runs on the worker thread, which also clears all periodic counters, so every
        /// periodic item restarts its count from zero.
        /// </summary>
        public void RereadSynchronizationItems()
        {
            this._rereadSynchronizationTimeTableEvent.Set();
            Application.DoEvents();
        }

        /// <summary>
        /// The options are reread into the same properties object on the worker thread, so later
        /// log writes use the new switch and file name.
        /// </summary>
        public void RereadSynchronizationOptions()
        {
            this._rereadSynchronizationOptionsEvent.Set();
            Application.DoEvents();
        }

        /// <summary>
        /// Manual run requested by a remote client; only the first item whose name matches exactly
        /// (case-sensitive) is run, and an unknown name does nothing. It takes turns with the
        /// worker's reread, so the list is not refilled under it.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RunSynchronizationItemEvent(string sSynchronizationName, byte[] byData)
        {
            for (int i = 0; i < this.SynchronizationTimeTableProperties.Count; i++)
            {
                CSynchronizationTimeTableProperties oSynchronizationTimeTableProperties = (CSynchronizationTimeTableProperties)SynchronizationTimeTableProperties[i];
                if (oSynchronizationTimeTableProperties.sSynchronizationName.Equals(sSynchronizationName))
                {
                    // A header goes to the log before the event is raised and a footer after it.
                    // Each write opens, flushes and closes the file itself, and any failure is
                    // ignored, so a bad log path never stops the run.
                    if(this._CSynchronizationProperties.bMessageLogEnabled)
                    {
                        try
                        {
                            // Create an instance of StreamWriter to write text to a file.
                            StreamWriter sw = File.AppendText(this._CSynchronizationProperties.sLogFileName);
                            sw.WriteLine("+".PadLeft(100, '+'));
                            sw.WriteLine(" Current Date - Time: " + DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
                            sw.WriteLine("+".PadLeft(100, '+'));
                            sw.WriteLine("Synchronization Item Name: " + oSynchronizationTimeTableProperties.sSynchronizationName + ", Target Type: " + ((ETargetType)oSynchronizationTimeTableProperties.byTargetType).ToString());
                            sw.WriteLine("+".PadLeft(100, '+'));
                            sw.WriteLine("Synchronization Item invoked manually by user.");
                            sw.WriteLine();
                            sw.AutoFlush = true;
                            sw.Flush();
                            sw.Close();
                        }
                        catch
                        {
                        }
                    }

                    // Unlike a scheduled run, this one passes the caller's byData through to the
                    // handlers.
                    SynchronizeDevicesEvent(oSynchronizationTimeTableProperties.sSynchronizationName, byData, (ETargetType)oSynchronizationTimeTableProperties.byTargetType, oSynchronizationTimeTableProperties.sTargets, oSynchronizationTimeTableProperties.enDeviceType, this._CSynchronizationProperties.bMessageLogEnabled, this._CSynchronizationProperties.sLogFileName);

                    if (this._CSynchronizationProperties.bMessageLogEnabled)
                    {
                        try
                        {
                            // Create an instance of StreamWriter to write text to a file.
                            StreamWriter sw = File.AppendText(this._CSynchronizationProperties.sLogFileName);
                            sw.WriteLine("+".PadLeft(100, '+'));
                            sw.WriteLine("+".PadLeft(100, '+'));
                            sw.WriteLine("+".PadLeft(100, '+'));
                            sw.WriteLine();
                            sw.AutoFlush = true;
                            sw.Flush();
                            sw.Close();
                        }
                        catch
                        {
                        }
                    }

                    // Only the first matching item runs, even if several share the name.
                    break;
                }

                // Lets pending Windows messages be processed between items that did not match.
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Does the same exact-name search as RunSynchronizationItemEvent. It raises
        /// SynchronizeTotalEvent instead, with no data, and handles only the first match.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void GetSynchronizationStatusEvent(string sSynchronizationName)
        {
            for (int i = 0; i < this.SynchronizationTimeTableProperties.Count; i++)
            {
                CSynchronizationTimeTableProperties oSynchronizationTimeTableProperties = (CSynchronizationTimeTableProperties)SynchronizationTimeTableProperties[i];
                if (oSynchronizationTimeTableProperties.sSynchronizationName.Equals(sSynchronizationName))
                {
                    if (this._CSynchronizationProperties.bMessageLogEnabled)
                    {
                        try
                        {
                            // Create an instance of StreamWriter to write text to a file.
                            StreamWriter sw = File.AppendText(this._CSynchronizationProperties.sLogFileName);
                            sw.WriteLine("+".PadLeft(100, '+'));
                            sw.WriteLine(" Current Date - Time: " + DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
                            sw.WriteLine("+".PadLeft(100, '+'));
                            sw.WriteLine("Synchronization Item Name: " + oSynchronizationTimeTableProperties.sSynchronizationName + ", Target Type: " + ((ETargetType)oSynchronizationTimeTableProperties.byTargetType).ToString());
                            sw.WriteLine("+".PadLeft(100, '+'));
                            sw.WriteLine("Synchronization Status invoked manually by user.");
                            sw.WriteLine();
                            sw.AutoFlush = true;
                            sw.Flush();
                            sw.Close();
                        }
                        catch
                        {
                        }
                    }

                    // Passes null data, because a status request carries no payload.
                    SynchronizeTotalEvent(oSynchronizationTimeTableProperties.sSynchronizationName, null, (ETargetType)oSynchronizationTimeTableProperties.byTargetType, oSynchronizationTimeTableProperties.sTargets, oSynchronizationTimeTableProperties.enDeviceType, this._CSynchronizationProperties.bMessageLogEnabled, this._CSynchronizationProperties.sLogFileName);

                    if (this._CSynchronizationProperties.bMessageLogEnabled)
                    {
                        try
                        {
                            // Create an instance of StreamWriter to write text to a file.
                            StreamWriter sw = File.AppendText(this._CSynchronizationProperties.sLogFileName);
                            sw.WriteLine("+".PadLeft(100, '+'));
                            sw.WriteLine("+".PadLeft(100, '+'));
                            sw.WriteLine("+".PadLeft(100, '+'));
                            sw.WriteLine();
                            sw.AutoFlush = true;
                            sw.Flush();
                            sw.Close();
                        }
                        catch
                        {
                        }
                    }

                    break;
                }

                Application.DoEvents();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The worker loop. It blocks until a signal or a 45-second timeout and does time-table
        /// checks only on timeouts. With no signals, timeouts come about every 45 seconds, so each
        /// clock minute is normally seen at least once. It returns only after the exit event is
        /// signalled.
        /// </summary>
        private void CheckingTimeTable()
        {
            // When exit flag is true, exit from the time table checking thread
            bool bExitFlag = false;
            bool bMonthMatches;
            bool bDayMatches;
            bool bInvokeSynchronizationItemFlag;
            int iMonth = 0;
            DayOfWeek eDayOfWeek = DayOfWeek.Monday;
            // 100 is not a valid hour or minute, so the first timeout always counts as a new
            // minute and scans the items.
            int iCurentHour = 100;
            int iCurentMinute = 100;

            // Periodic counters live only in this thread. They are lost when the thread ends and
            // cleared on every item reread.
            CARRAYLIST aPeriodicTimes = new CARRAYLIST();

            // Block waiting for work.
            do
            {
                // Wait for work.
                switch(WaitHandle.WaitAny(this._eventArray, 45000, true))
                {
                    case 0:
                        // The loop condition ends the thread after this pass; nothing else is
                        // cleaned up here.
                        bExitFlag = true;
                        break;
                    case 1:
                        // The counters are cleared before reloading, so items that were renamed or
                        // removed leave no stale counters behind.
                        aPeriodicTimes.Clear();
                        this.RefreshSynchronizationItems();
                        break;
                    case 2:
                        this.RefreshSynchronizationOptions();
                        break;
                    default:
                        // Two timeouts in the same minute reach here; this guard stops an item
                        // from firing twice in that minute.
                        // One reading of the clock, so hour and minute belong to the same time.
                        DateTime dtNow = DateTime.Now;
                        if (iCurentMinute != dtNow.Minute)
                        {
                            iMonth = dtNow.Month;
                            eDayOfWeek = dtNow.DayOfWeek;
                            iCurentHour = dtNow.Hour;
                            iCurentMinute = dtNow.Minute;

                            // Each item is checked once per new minute, in list order; items that
                            // fire raise their event on this thread before the next item is
                            // checked.
                            for (int i = 0; i < this.SynchronizationTimeTableProperties.Count; i++)
                            {
                                CSynchronizationTimeTableProperties oSynchronizationTimeTableProperties = (CSynchronizationTimeTableProperties)this.SynchronizationTimeTableProperties[i];

                                if (oSynchronizationTimeTableProperties.bActivate)
                                {
                                    bInvokeSynchronizationItemFlag = false;
                                    // bSpecifiedTime selects the month/day/time-list rule;
                                    // otherwise the item uses the periodic counter.
                                    if (oSynchronizationTimeTableProperties.bSpecifiedTime)
                                    {
                                        bMonthMatches = false;
                                        bDayMatches = false;
                                        // byMonth 0 means any month; any other value must equal
                                        // DateTime.Month, which runs 1 to 12.
                                        if (oSynchronizationTimeTableProperties.byMonth == 0)
                                        {
                                            bMonthMatches = true;
                                        }
                                        else
                                        {
                                            if (oSynchronizationTimeTableProperties.byMonth == iMonth)
                                            {
                                                bMonthMatches = true;
                                            }
                                        }
                                        if (bMonthMatches == true)
                                        {

                                            // A day value outside the named cases leaves bDayMatches false,
                                            // so the item never fires.
                                            switch ((EDayType)oSynchronizationTimeTableProperties.byDay)
                                            {
                                                case EDayType.AllDays:
                                                    bDayMatches = true;
                                                    break;
                                                case EDayType.Monday:
                                                    if (eDayOfWeek == DayOfWeek.Monday) bDayMatches = true;
                                                    break;
                                                case EDayType.Tuesday:
                                                    if (eDayOfWeek == DayOfWeek.Tuesday) bDayMatches = true;
                                                    break;
                                                case EDayType.Wednesday:
                                                    if (eDayOfWeek == DayOfWeek.Wednesday) bDayMatches = true;
                                                    break;
                                                case EDayType.Thursday:
                                                    if (eDayOfWeek == DayOfWeek.Thursday) bDayMatches = true;
                                                    break;
                                                case EDayType.Friday:
                                                    if (eDayOfWeek == DayOfWeek.Friday) bDayMatches = true;
                                                    break;
                                                case EDayType.Saturday:
                                                    if (eDayOfWeek == DayOfWeek.Saturday) bDayMatches = true;
                                                    break;
                                                case EDayType.Sunday:
                                                    if (eDayOfWeek == DayOfWeek.Sunday) bDayMatches = true;
                                                    break;
                                            }
                                        }
                                        if (bDayMatches == true)
                                        {
                                            // sTimeInterval holds comma-separated "hour:minute"
                                            // entries. For "08:30, 17:00" checked at 17:00, the
                                            // second entry splits into "17" and "00", which parse
                                            // to 17 and 0 and match. An entry with a third field,
                                            // such as "8:30:15", still matches at 8:30 because
                                            // only the first two fields are read.
                                            string[] sSplitResult = oSynchronizationTimeTableProperties.sTimeInterval.Trim().Split(',');
                                            string[] sValue = null;
                                            // A malformed entry, such as text without a colon,
                                            // is skipped; the entries after it are still checked.
                                            for (int j = 0; j < sSplitResult.Length; j++)
                                            {
                                                try
                                                {
                                                    sValue = sSplitResult[j].Trim().Split(':');
                                                    if (iCurentHour == int.Parse(sValue[0]) && iCurentMinute == int.Parse(sValue[1]))
                                                    {
                                                        bInvokeSynchronizationItemFlag = true;
                                                        break;
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // The counter is found by a linear search on the name and
                                        // created at zero the first time an item is seen.
                                        CPeriodicTime oPeriodicTime = null;
                                        for (int j = 0; j < aPeriodicTimes.Count; j++)
                                        {
                                            CPeriodicTime oTemp = (CPeriodicTime)aPeriodicTimes[j];
                                            if (oTemp.sSynchronizationName.Equals(oSynchronizationTimeTableProperties.sSynchronizationName))
                                            {
                                                oPeriodicTime = oTemp;
                                                break;
                                            }
                                        }
                                        if (oPeriodicTime == null)
                                        {
                                            oPeriodicTime = new CPeriodicTime();
                                            oPeriodicTime.sSynchronizationName = oSynchronizationTimeTableProperties.sSynchronizationName;
                                            aPeriodicTimes.Add(oPeriodicTime);
                                        }

                                        // The count goes up once per scanned minute, not per
                                        // elapsed minute, so minutes that are never scanned are
                                        // not counted.
                                        oPeriodicTime.lMinuteCounter += 1;

                                        switch (oSynchronizationTimeTableProperties.byPeriodicTimeUnit)
                                        {
                                            // The item fires when the counter exceeds the value.
                                            // With value 5, scans 1 to 5 do nothing and scan 6
                                            // fires and resets to 0, giving one run every 6
                                            // minutes. Value 0 fires every minute.
                                            case 0: //Minute
                                                if (oPeriodicTime.lMinuteCounter > oSynchronizationTimeTableProperties.byPeriodicTimeValue)
                                                {
                                                    oPeriodicTime.lMinuteCounter = 0;
                                                    bInvokeSynchronizationItemFlag = true;
                                                }
                                                break;
                                            case 1: //Hour
                                                // byPeriodicTimeValue is a byte, so the product is
                                                // at most 255 * 60 = 15300 and cannot overflow.
                                                // Value 2 fires on minute 121, after counts 1 to
                                                // 120. A unit other than 0 or 1 makes the counter
                                                // grow and never fire.
                                                if (oPeriodicTime.lMinuteCounter > (oSynchronizationTimeTableProperties.byPeriodicTimeValue * 60))
                                                {
                                                    oPeriodicTime.lMinuteCounter = 0;
                                                    bInvokeSynchronizationItemFlag = true;
                                                }
                                                break;
                                        }
                                    }

                                    if (bInvokeSynchronizationItemFlag == true)
                                    {
                                        // Scheduled runs frame their log entries with dash lines,
                                        // while manual runs and status requests use plus lines, so
                                        // the two kinds can be told apart in the log.
                                        if (this._CSynchronizationProperties.bMessageLogEnabled)
                                        {
                                            try
                                            {
                                                StreamWriter sw = File.AppendText(this._CSynchronizationProperties.sLogFileName);
                                                sw.WriteLine("-".PadLeft(100, '-'));
                                                sw.WriteLine(" Current Date - Time: " + DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
                                                sw.WriteLine("-".PadLeft(100, '-'));
                                                sw.WriteLine("Synchronization Item Name: " + oSynchronizationTimeTableProperties.sSynchronizationName + ", Target Type: " + ((ETargetType)oSynchronizationTimeTableProperties.byTargetType).ToString());
                                                sw.WriteLine();
                                                sw.AutoFlush = true;
                                                sw.Flush();
                                                sw.Close();
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        // Scheduled runs carry no data, so byData is null.
                                        SynchronizeDevicesEvent(oSynchronizationTimeTableProperties.sSynchronizationName, null, (ETargetType)oSynchronizationTimeTableProperties.byTargetType, oSynchronizationTimeTableProperties.sTargets, oSynchronizationTimeTableProperties.enDeviceType, this._CSynchronizationProperties.bMessageLogEnabled, this._CSynchronizationProperties.sLogFileName);

                                        if (this._CSynchronizationProperties.bMessageLogEnabled)
                                        {
                                            try
                                            {
                                                StreamWriter sw = File.AppendText(this._CSynchronizationProperties.sLogFileName);
                                                sw.WriteLine("-".PadLeft(100, '-'));
                                                sw.WriteLine("-".PadLeft(100, '-'));
                                                sw.WriteLine();
                                                sw.AutoFlush = true;
                                                sw.Flush();
                                                sw.Close();
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }

                                Application.DoEvents();
                            }
                        }
                        break;
                }

                Application.DoEvents();
            }while (!bExitFlag);
        }

        /// <summary>
        /// Used only by the constructor to create the list; later rereads refill this same object
        /// through RefreshSynchronizationItems.
        /// </summary>
        private void UpdateSynchronizationItems()
        {
            this.SynchronizationTimeTableProperties = new CARRAYLIST();
            this.RefreshSynchronizationItems();
        }

        /// <summary>
        /// Locks the instance, so a reload cannot overlap RunSynchronizationItemEvent or
        /// GetSynchronizationStatusEvent. Errors come back through objException, which is ignored
        /// here. If the file is absent, the list is left as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void RefreshSynchronizationItems()
        {
            object objException = null;

            CSynchronizationProperty oNewSynchronizationProperty = new CSynchronizationProperty();

            if (oNewSynchronizationProperty.CheckSynchronizationTimeTablePropertiesFileExist(Application.StartupPath, ref objException))
            {
                oNewSynchronizationProperty.ReadSynchronizationTimeTablePropertiesFile(Application.StartupPath, this.SynchronizationTimeTableProperties, ref objException);
            }
        }

        /// <summary>
        /// Writes the current in-memory item list back to the time-table file under the startup
        /// path.
        /// </summary>
        private void SaveSynchronizationItems()
        {
            object objException = null;

            CSynchronizationProperty oNewSynchronizationProperty = new CSynchronizationProperty();
            oNewSynchronizationProperty.WriteSynchronizationTimeTablePropertiesFile(Application.StartupPath, this.SynchronizationTimeTableProperties, ref objException);
        }

        /// <summary>
        /// Creates the options object once; later rereads fill this same object.
        /// </summary>
        private void UpdateSynchronizationOptions()
        {
            this._CSynchronizationProperties = new CSynchronizationProperties();
            this.RefreshSynchronizationOptions();
        }

        /// <summary>
        /// Runs without the instance lock. If the options file is absent, the current settings are
        /// kept.
        /// </summary>
        private void RefreshSynchronizationOptions()
        {
            object objException = null;

            CSynchronizationProperty oNewSynchronizationProperty = new CSynchronizationProperty();

            if (oNewSynchronizationProperty.CheckSynchronizationPropertiesFileExist(Application.StartupPath, ref objException))
            {
                oNewSynchronizationProperty.ReadSynchronizationPropertiesFile(Application.StartupPath, this._CSynchronizationProperties, ref objException);
            }
        }

        /// <summary>
        /// Writes the current options back to the properties file under the startup path; any error
        /// in objException is ignored.
        /// </summary>
        private void SaveSynchronizationOptions()
        {
            object objException = null;

            CSynchronizationProperty oNewSynchronizationProperty = new CSynchronizationProperty();
            oNewSynchronizationProperty.WriteSynchronizationPropertiesFile(Application.StartupPath, this._CSynchronizationProperties, ref objException);
        }
        #endregion
    }
}
