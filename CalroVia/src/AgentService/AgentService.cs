/*
 * Watches one Windows service by name and restarts it when it stays paused or stopped, reporting
 * what happens to a log file, to net send recipients and to the Application event log.
 * CMessageReport loads the agent properties and service options from files in the program's
 * startup folder when it is constructed, then formats, writes and sends each message. CAgent
 * derives from it and runs the watch loop on its own thread. Start launches that thread, which
 * polls about once a second until Stop sets the exit event. Failures while writing the log file or
 * sending are caught and passed to LogError rather than thrown to the caller.
 */
using System;
using System.Text;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

using CalroVia;

namespace AgentService
{
    /// <summary>
    /// Holds the two loaded settings objects and routes each message. LogMessage writes to the log
    /// file and uses net send, while LogError, LogWarning and LogInformation write to the event log
    /// when the service option flags allow it.
    /// </summary>
    public class CMessageReport
    {
        #region " General Variable Declarations "

        private String sMainServiceName;
        /// <summary>
        /// Used as the event log source and inside every message text.
        /// </summary>
        private String sAgentServiceName;

        /// <summary>
        /// Reloaded from the options file before each event log write, so the bLog flags reflect
        /// the file at that moment.
        /// </summary>
        private CServiceOptions _CServiceOptions;
        /// <summary>
        /// Loaded once at construction. RefreshAgentServiceProperties re-reads the file into this
        /// same object, so readers such as the watch loop see new values without needing a new
        /// reference.
        /// </summary>
        public CAgentServiceProperties _CAgentServiceProperties;

        #endregion

        #region " ENUM "

        /// <summary>
        /// The numeric value is compared with nMessageLevel to decide whether a message is sent by
        /// net send: Level1 is 0, Level2 is 1 and Level3 is 2.
        /// </summary>
        public enum EMessageLevel : byte
        {
            Level1,
            Level2,
            Level3
        }

        /// <summary>
        /// The upper-cased name heads each log line and each net send text, for example ((ERROR)).
        /// </summary>
        public enum EMessageType : byte
        {
            Information,
            Warning,
            Error
        }

        #endregion

        #region " General Functions "

        /// <summary>
        /// Casts the stored numeric level back to the enum to get its name, and reports the change
        /// at Level3.
        /// </summary>
        public virtual void MessageLevelChanged()
        {
            LogMessage("Message Level To Report has been changed to " + ((EMessageLevel)_CAgentServiceProperties.nMessageLevel).ToString().Trim() + " and below.", EMessageType.Information, EMessageLevel.Level3);
        }

        #endregion

        #region " Private Functions "

        /// <summary>
        /// Both settings objects are built and filled here, so they exist before any LogMessage
        /// call. If a file is missing or unreadable, the object keeps whatever its constructor set.
        /// </summary>
        public CMessageReport(String _MainServiceName, String _AgentServiceName)
        {
            sMainServiceName = _MainServiceName;
            sAgentServiceName = _AgentServiceName;

            UpdateServiceOptions();
            UpdateAgentServiceProperties();
        }

        /// <summary>
        /// Releases nothing; derived classes override it.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Overload that passes an empty technical detail.
        /// </summary>
        protected void LogMessage(String sMessage, EMessageType enMessageType, EMessageLevel enMessageLevel)
        {
            LogMessage(sMessage, "", enMessageType, enMessageLevel);
        }
        /// <summary>
        /// Appends one formatted line to the log file named in the properties, trimming the file
        /// first when it is large. It then sends the message by net send when the Messenger service
        /// is running and the level is within the threshold. The file part and the send part have
        /// separate try blocks, so a file failure does not stop the send; failures in either go to
        /// LogError.
        /// </summary>
        protected void LogMessage(String sMessage, String sTechnicalMessage, EMessageType enMessageType, EMessageLevel enMessageLevel)
        {
            String sCurrentDateTime;
            String sLogMessage;
            StreamWriter logTrim = null;
            StreamWriter logAppend = null;

            // Taken once so that the file line and the sent message carry the same time.
            sCurrentDateTime = DateTime.Now.ToString().Trim();
            
            try
            {
                // A blank file name turns off file logging; the net send part below still runs.
                if (_CAgentServiceProperties.sLogFileName.Trim().Length != 0)
                {
                    sLogMessage = "((" + enMessageType.ToString().Trim().ToUpper() + "))";

                    // Padding to 16 aligns the level column: ((ERROR)) has 9 characters and gets 7
                    // spaces, while ((INFORMATION)) has 15 and gets 1.
                    sLogMessage = sLogMessage.PadRight(16, ' ');

                    sLogMessage = sLogMessage + "[" + enMessageLevel.ToString().Trim() + "] At [" + sCurrentDateTime + "]";

                    sLogMessage = sLogMessage + "{" + sAgentServiceName + " reported this message}: ";

                    sLogMessage = sLogMessage + sMessage.Trim();

                    // A full line reads like ((WARNING)) followed by 5 spaces, then [Level2] At
                    // [time]{name reported this message}: text {Technical Detail}: detail. The
                    // detail part is empty when none was given.
                    sLogMessage = sLogMessage + " {Technical Detail}: ";

                    sLogMessage = sLogMessage + sTechnicalMessage.Trim();

                    FileInfo loFileInfo = new FileInfo(_CAgentServiceProperties.sLogFileName.Trim());

                    // The whole file is read before anything is written. The file must already
                    // exist; otherwise this throws and the message goes to LogError instead of the
                    // file.
                    StreamReader ReadText = new StreamReader(_CAgentServiceProperties.sLogFileName.Trim());

                    StringBuilder sTotalLog;
                    sTotalLog = new StringBuilder(ReadText.ReadToEnd());
                    ReadText.Close();

                    // Above 2100000 bytes, the file is rewritten with only its second half before
                    // the new line is appended.
                    if (loFileInfo.Length > 2100000)
                    {
                        logTrim = new StreamWriter(_CAgentServiceProperties.sLogFileName.Trim(), false);
                        logTrim.AutoFlush = true;

                        String[] sMultipleLines;
                        // Split on line feeds, so an entry whose technical detail spans several
                        // lines appears here as several items.
                        sMultipleLines = sTotalLog.ToString().Trim().Split('\n');

                        bool bLetLogging = false;

                        // Scanning starts at the middle item. Example: with 1000 items, scanning
                        // begins at index 500. If items 500 to 502 are continuation lines of an
                        // earlier entry, they are dropped and writing starts at 503, the first
                        // item beginning with ((. The kept part therefore opens on a whole entry.
                        // If no later item starts with ((, the file is left empty.
                        for (int cntDelete = sMultipleLines.Length / 2; cntDelete < sMultipleLines.Length; cntDelete++)
                        {
                            if (bLetLogging)
                            {
                                logTrim.WriteLine(sMultipleLines[cntDelete]);
                            }
                            else
                            {
                                if (sMultipleLines[cntDelete].StartsWith("(("))
                                {
                                    bLetLogging = true;

                                    logTrim.WriteLine(sMultipleLines[cntDelete]);
                                }
                            }
                        }

                        logTrim.Flush();
                        logTrim.Close();
                    }

                    // Opened in append mode only after the trimming writer has been closed, since
                    // both writers use the same file.
                    logAppend = new StreamWriter(_CAgentServiceProperties.sLogFileName.Trim(), true);
                    logAppend.AutoFlush = true;

                    logAppend.WriteLine(sLogMessage);
                    logAppend.Flush();
                    logAppend.Close();
                }
            }
            catch (Exception ex)
            {
                // File errors go to the event log through LogError, which does not call back into
                // LogMessage.
                LogError(ex.ToString());
            }
            finally
            {
                // A write that failed leaves its writer open; it is closed here so that the file
                // is not kept locked.
                if (logTrim != null) logTrim.Close();
                if (logAppend != null) logAppend.Close();
            }

            // net send is used only while the local Messenger service runs. If that service is not
            // installed, reading Status throws and the exception is logged.
            ServiceController sc = new ServiceController("Messenger");

            try
            {
                if (sc.Status == System.ServiceProcess.ServiceControllerStatus.Running)
                {
                    String sSentMessage;

                    sSentMessage = enMessageType.ToString().Trim().ToUpper() + ": ";

                    // Only the net send is filtered by level; the file line above is written for
                    // every level. Example: with nMessageLevel 1, Level1 (0) and Level2 (1)
                    // messages are sent and Level3 (2) messages are not.
                    if ((byte)enMessageLevel <= _CAgentServiceProperties.nMessageLevel)
                    {
                        sSentMessage += sAgentServiceName + " reported the following message ...\n\n" ;
                        sSentMessage += "Message [" + enMessageLevel.ToString().Trim() + "] At [" + sCurrentDateTime + "]:\n\n" ;
                        // The technical detail is not included in the sent text.
                        sSentMessage += "\t" + sMessage;

                        String[] arrsRecipients;
                        // Recipients are a comma-separated list; each one is trimmed and has its
                        // double quotes removed.
                        arrsRecipients = _CAgentServiceProperties.sNetSendRecipients.Trim().Split(',');

                        String sProcessArgument;

                        foreach (String sRecipient in arrsRecipients)
                        {
                            sProcessArgument = "Send \"" + sRecipient.Trim().Replace("\"", "") + "\" ";
                            // Double quotes in the text become single quotes so the quoted
                            // argument is not cut short.
                            sProcessArgument += "\"" + sSentMessage.Replace("\"", "'") + "\"";

                            // The process object is disposed at once; the call neither waits for
                            // net.exe to finish nor checks its result.
                            using (System.Diagnostics.Process.Start("net.exe", sProcessArgument))
                            {
                            }
                            // Processes pending Windows messages between sends.
                            Application.DoEvents();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex.ToString());
            }
            // Placed after the try block, whose exceptions are caught, so the controller is
            // disposed even when the send fails.
            sc.Dispose();
        }

        /// <summary>
        /// Writes to the Application log on the local machine, with this agent's name as source and
        /// event ID 1, only when bLogErrors is set in the freshly read options. Any failure,
        /// including one from the event log itself, is swallowed.
        /// </summary>
        public void LogError(String sMessage)
        {
            try
            {
                RefreshServiceOptions();

                if (_CServiceOptions.bLogErrors)
                {
                    EventLog log = new EventLog("Application", ".", sAgentServiceName);
                    log.WriteEntry(sMessage.Trim(), EventLogEntryType.Error, 1);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same pattern as LogError, controlled by the bLogWarnings flag.
        /// </summary>
        public void LogWarning(String sMessage)
        {
            try
            {
                RefreshServiceOptions();

                if (_CServiceOptions.bLogWarnings)
                {
                    EventLog log = new EventLog("Application", ".", sAgentServiceName);
                    log.WriteEntry(sMessage.Trim(), EventLogEntryType.Warning, 1);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same pattern as LogError, controlled by the bLogInformations flag.
        /// </summary>
        public void LogInformation(String sMessage)
        {
            try
            {
                RefreshServiceOptions();

                if (_CServiceOptions.bLogInformations)
                {
                    EventLog log = new EventLog("Application", ".", sAgentServiceName);
                    log.WriteEntry(sMessage.Trim(), EventLogEntryType.Information, 1);
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Creates the options object once; later reads refill this same instance.
        /// </summary>
        private void UpdateServiceOptions()
        {
            _CServiceOptions = new CServiceOptions();

            RefreshServiceOptions();
        }

        /// <summary>
        /// Reads the options file from the startup folder into _CServiceOptions. When the file is
        /// missing or cannot be read, any non-blank returned message is written to the event log
        /// directly, not through LogError, since LogError calls this method. Every exception,
        /// including one from a message left null, is swallowed.
        /// </summary>
        private void RefreshServiceOptions()
        {
            CServiceCommon cServiceCommon;
            cServiceCommon = new CServiceCommon();

            Object oMessage = null;

            try
            {
                if (cServiceCommon.CheckServiceOptionsFileExist(Application.StartupPath, ref oMessage))
                {
                    if (!(cServiceCommon.ReadServiceOptionsFile(Application.StartupPath, _CServiceOptions, ref oMessage)))
                    {
                        if (oMessage.ToString().Trim().Length != 0)
                        {
                            EventLog log = new EventLog("Application", ".", sAgentServiceName);
                            log.WriteEntry(oMessage.ToString().Trim(), EventLogEntryType.Error, 1);
                        }
                    }
                }
                else
                {
                    if (oMessage.ToString().Trim().Length != 0)
                    {
                        EventLog log = new EventLog("Application", ".", sAgentServiceName);
                        log.WriteEntry(oMessage.ToString().Trim(), EventLogEntryType.Error, 1);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates the properties object once; later refreshes fill this same instance.
        /// </summary>
        private void UpdateAgentServiceProperties()
        {
            _CAgentServiceProperties = new CAgentServiceProperties();

            RefreshAgentServiceProperties();
        }

        /// <summary>
        /// Uses the same read-and-report pattern as RefreshServiceOptions, applied to the agent
        /// properties file. It is public, so sLogFileName, nMessageLevel, nTimeInterval and the
        /// recipient list can be reloaded while the agent runs.
        /// </summary>
        public virtual void RefreshAgentServiceProperties()
        {
            CServiceCommon cServiceCommon;
            cServiceCommon = new CServiceCommon();

            Object oMessage = null;

            try
            {
                if (cServiceCommon.CheckAgentServicePropertiesFileExist(Application.StartupPath, ref oMessage))
                {
                    if (!(cServiceCommon.ReadAgentServicePropertiesFile(Application.StartupPath, _CAgentServiceProperties, ref oMessage)))
                    {
                        if (oMessage.ToString().Trim().Length != 0)
                        {
                            EventLog log = new EventLog("Application", ".", sAgentServiceName);
                            log.WriteEntry(oMessage.ToString().Trim(), EventLogEntryType.Error, 1);
                        }
                    }
                }
                else
                {
                    if (oMessage.ToString().Trim().Length != 0)
                    {
                        EventLog log = new EventLog("Application", ".", sAgentServiceName);
                        log.WriteEntry(oMessage.ToString().Trim(), EventLogEntryType.Error, 1);
                    }
                }
            }
            catch
            {
            }
        }

        #endregion
    }

    //***********************************************************
    public class CAgent : CMessageReport
    {
        #region " General Variable Declarations "

        /// <summary>
        /// Copies of the names held privately by the base class, which CAgent cannot read.
        /// sMainServiceName names the service being watched.
        /// </summary>
        private String sMainServiceName;
        private String sAgentServiceName;

        #endregion

        #region " Thread Control Variables "
        // event to stop the thread
        private volatile EventWaitHandle _exitThreadEvent;

        // events the thread waits on
        private volatile WaitHandle[] _eventArray;

        #endregion

        #region " General Functions "

        /// <summary>
        /// Reports nTimeInterval at Level3. The watch loop compares this value with its count of
        /// passes, at about one second per pass, before the first restart attempt.
        /// </summary>
        public void TimeIntervalChanged()
        {
            LogMessage("Time interval value has been changed to " + _CAgentServiceProperties.nTimeInterval.ToString().Trim() + " second.", EMessageType.Information, EMessageLevel.Level3);
        }

        /// <summary>
        /// This override and the two below only call the base version.
        /// </summary>
        public override void MessageLevelChanged()
        {
            base.MessageLevelChanged();
        }

        public override void RefreshAgentServiceProperties()
        {
            base.RefreshAgentServiceProperties();
        }

        #endregion

        #region " Private Functions "

        /// <summary>
        /// The exit event is auto-reset and starts unsignalled. It is the only entry of
        /// _eventArray, so WaitAny returning 0 always means Stop was called.
        /// </summary>
        public CAgent(String _MainServiceName, String _AgentServiceName): base(_MainServiceName, _AgentServiceName)
        {
            sMainServiceName = _MainServiceName;
            sAgentServiceName = _AgentServiceName;

            _exitThreadEvent = new AutoResetEvent(false);
            // setup array of events for monitoring thread
            _eventArray = new WaitHandle[1];
            _eventArray[0] = _exitThreadEvent;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Each call starts a new foreground thread running AgentJob and returns at once. The
        /// thread is not kept, so it ends only when Stop is called or an exception escapes its
        /// loop.
        /// </summary>
        public void Start()
        {
            try
            {
                // create and start new thread
                Thread cAgentThread = new Thread(new ThreadStart(AgentJob));
                cAgentThread.Start();
            }
            catch (Exception ex)
            {
                LogError(ex.ToString());
            }
        }
        /// <summary>
        /// Sets the exit event and returns without waiting. The loop notices it at its next wait,
        /// which may come only after a restart attempt's 60-second wait. Because the event is
        /// auto-reset, a Set made before the thread first waits stays set until the wait consumes
        /// it.
        /// </summary>
        public void Stop()
        {
            try
            {
                _exitThreadEvent.Set();

                Application.DoEvents();
            }
            catch (Exception ex)
            {
                LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Each pass looks up the watched service among all installed services by exact,
        /// case-sensitive name and counts consecutive passes in which it is not running. A Running
        /// pass resets the count. A pass where the service is not found leaves the count unchanged.
        /// </summary>
        private void AgentJob()
        {
            bool bExiting = false;
            int nTryingCount = 0;

            try
            {
                LogMessage(sAgentServiceName + " has been started.", EMessageType.Information, EMessageLevel.Level2);

                do
                {
                    // wait one second before exiting or continuing
                    int nSignaledEvent;
                    // Returns 0 when the exit event is set, or WaitHandle.WaitTimeout after one
                    // second, so every non-zero result falls through to a check.
                    nSignaledEvent = WaitHandle.WaitAny(_eventArray, 1000, true);

                    if (nSignaledEvent == 0)
                    {
                        // exit 
                        bExiting = true;
                    }
                    else
                    {
                        ServiceController[] scServices;
                        // Fresh controllers are fetched on each pass, so the status read below is
                        // current rather than cached from an earlier pass.
                        scServices = ServiceController.GetServices();

                        ServiceController scMainService = null;

                        foreach (ServiceController scTmpServices in scServices)
                        {
                            if (scTmpServices.ServiceName.Equals(sMainServiceName))
                            {
                                scMainService = scTmpServices;
                                break;
                            }
                        }

                        if (scMainService != null)
                        {
                            if (scMainService.Status == ServiceControllerStatus.Running)
                                nTryingCount = 0;
                            else
                            {
                                nTryingCount++;

                                // Example with nTimeInterval 5: passes 1 to 4 only count. On pass
                                // 5 the agent logs whether the service was paused or stopped,
                                // tries Continue or Start, and then waits up to 60 seconds for
                                // Running.
                                if (nTryingCount == _CAgentServiceProperties.nTimeInterval)
                                {
                                    try
                                    {
                                        if (scMainService.Status == ServiceControllerStatus.Paused)
                                        {
                                            LogMessage(sMainServiceName + " has been paused more than time interval, trying to restart " + sMainServiceName + " ...", EMessageType.Error, EMessageLevel.Level1);

                                            scMainService.Continue();
                                        }
                                        else
                                        {
                                            LogMessage(sMainServiceName + " has been stopped more than time interval, trying to restart " + sMainServiceName + " ...", EMessageType.Error, EMessageLevel.Level1);

                                            scMainService.Start();
                                        }

                                        TimeSpan t = new TimeSpan(0, 0, 60);
                                        // Throws System.ServiceProcess.TimeoutException if Running
                                        // is not reached within 60 seconds; the catch below logs
                                        // that as a failed restart.
                                        scMainService.WaitForStatus(ServiceControllerStatus.Running, t);

                                        LogMessage(sMainServiceName + " has been restarted successfully.", EMessageType.Information, EMessageLevel.Level1);
                                    }
                                    catch (Exception ex)
                                    {
                                        LogMessage(sMainServiceName + " restarting hass been failed.", ex.ToString(), EMessageType.Error, EMessageLevel.Level1);
                                    }
                                }
                                else
                                {
                                    // Suppose the first attempt did not bring the service back. In
                                    // the example, the next pass raises the count to 6, so it is
                                    // stepped back to 5 and another restart is tried; from then on
                                    // a restart is tried on every pass until the service runs.
                                    // With nTimeInterval 0 or below, the count never equals it, so
                                    // only this branch runs and retries start on the first pass.
                                    if (nTryingCount > _CAgentServiceProperties.nTimeInterval)
                                    {
                                        nTryingCount--;

                                        try
                                        {
                                            LogMessage("Trying to restart " + sMainServiceName + " ...", EMessageType.Information, EMessageLevel.Level1);

                                            if (scMainService.Status == ServiceControllerStatus.Paused)
                                                scMainService.Continue();
                                            else
                                                scMainService.Start();

                                            TimeSpan t = new TimeSpan(0, 0, 60);
                                            scMainService.WaitForStatus(ServiceControllerStatus.Running, t);

                                            LogMessage(sMainServiceName + " has been restarted successfully.", EMessageType.Information, EMessageLevel.Level1);
                                        }
                                        catch (Exception ex)
                                        {
                                            LogMessage(sMainServiceName + " restarting hass been failed.", ex.ToString(), EMessageType.Error, EMessageLevel.Level1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                while (!bExiting);

                // Reached only when the exit event ends the loop.
                LogMessage(sAgentServiceName + " has been stopped.", EMessageType.Warning, EMessageLevel.Level2);
            }
            catch (Exception ex)
            {
                // An exception that escapes the loop ends the thread, and nothing here restarts
                // it.
                LogMessage(sAgentServiceName + " has been stopped unexpectedly. Please start service manually or restart the system.", ex.ToString(), EMessageType.Error, EMessageLevel.Level1);
            }
        }

        #endregion
    }
}
