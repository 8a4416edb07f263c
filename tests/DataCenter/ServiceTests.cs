/*
 * Drives the service through ServiceHost against a DeviceServer on a second free port, and checks
 * the result through sockets, reflected private fields and event handles. xUnit builds a new
 * instance for each test, so the constructor writes settings naming both ports before the device
 * server starts and the service is created. Dispose then halts the service, stops the device
 * server and deletes the settings files, in that order. Status monitoring is read with
 * ServiceHost.ReadState, which gives the byte a client is sent on connecting, or -1 once nothing
 * listens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using CalroVia;
using EllaDex;
using Xunit;

namespace Tests.DataCenter
{
    /// <summary>The data center service: its start behind the refusing licence, its stop, its commands and its lock check.</summary>
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// Each test instance draws its own pair of ports, so one test's listeners cannot answer
        /// another test's checks.
        /// </summary>
        private readonly ushort usMonitoringPort = TestSupport.FreePort();
        private readonly ushort usDeviceServerPort = TestSupport.FreePort();
        private readonly DeviceServer.CDeviceServer cDeviceServer = new DeviceServer.CDeviceServer();
        /// <summary>
        /// The device server's Report handler fills this list while the tests read it, so every
        /// access takes its lock.
        /// </summary>
        private readonly List<string> aReports = new List<string>();
        private readonly ServiceHost cService;

        public ServiceTests()
        {
            // Both ports come from these files, so they are written before the device server
            // starts and before the service is created.
            ServiceHost.WriteSettings(usMonitoringPort, usDeviceServerPort);
            // The handler is attached before Start, so a report raised as soon as the server runs
            // is still counted.
            cDeviceServer.Report += s => { lock (aReports) aReports.Add(s); };
            cDeviceServer.Start(usDeviceServerPort);
            cService = new ServiceHost();
        }

        public void Dispose()
        {
            // Halt runs here even when a test has already halted the service.
            cService.Halt();
            cDeviceServer.Stop();
            TestSupport.DeleteStartupFiles("ServiceOptions.xml", "NetworkConnectionProperties.xml");
        }

        [Fact]
        public void OnStart_opens_status_monitoring_and_the_refused_licence_starts_no_other_worker()
        {
            cService.Start();
            // Right after OnStart, monitoring sends the Disconnected state, because nothing has
            // linked the device service yet.
            Assert.True(TestSupport.WaitFor(() => ServiceHost.ReadState(usMonitoringPort) == (int)SoltaBex.CommunicationCurrentState.Disconnected));

            // The extra second gives a wrongly started worker time to show itself before three
            // checks that none ran: no device server report, no remote service object and no
            // schedule thread.
            Thread.Sleep(1000);
            lock (aReports) Assert.Empty(aReports);
            Assert.Null(cService.Part<CClientServerRemotingServer>("cClientServerRemotingServer").RemoteService);
            Assert.Null(ServiceHost.Field(cService.Part<CScheduleTasksManagement>("cScheduleTasksManagement"), "thScheduleTasks"));

            cService.Halt();
            // -1 means the connect failed, so halting closed the listener.
            Assert.True(TestSupport.WaitFor(() => ServiceHost.ReadState(usMonitoringPort) == -1));
        }

        [Fact]
        public void Behind_the_licence_the_device_service_links_to_the_device_server_and_reports_its_state()
        {
            cService.Start();
            cService.StartBehindLicence();
            // A report from the device server shows that the service linked to it; after that,
            // monitoring must move to Connected and the remote service object must be set.
            Assert.True(TestSupport.WaitFor(() => { lock (aReports) return aReports.Count > 0; }));
            Assert.True(TestSupport.WaitFor(() => ServiceHost.ReadState(usMonitoringPort) == (int)SoltaBex.CommunicationCurrentState.Connected));
            Assert.NotNull(cService.Part<CClientServerRemotingServer>("cClientServerRemotingServer").RemoteService);
        }

        [Fact]
        public void Each_custom_command_reaches_its_worker()
        {
            // The service is not started here, so each command has to work on its own. Any state
            // byte at all proves the listener is up.
            cService.Command((int)CustomServiceCommand.StartServiceStatusMonitoring);
            Assert.True(TestSupport.WaitFor(() => ServiceHost.ReadState(usMonitoringPort) >= 0));
            cService.Command((int)CustomServiceCommand.StopServiceStatusMonitoring);
            Assert.True(TestSupport.WaitFor(() => ServiceHost.ReadState(usMonitoringPort) == -1));

            string sEventLog = TestSupport.TempFolder();
            // Points the runtime's event log at a temporary folder so the About command's entry
            // can be read back as a file; the finally block resets it because the variable applies
            // to the whole process.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + sEventLog);
            try
            {
                cService.Command((int)CustomServiceCommand.AboutCalviTroCompany);
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
            }
            // Entries land under an Application subfolder, and the first log file there must name
            // the About source.
            Assert.Contains("EllaDex.About", File.ReadAllText(Directory.GetFiles(Path.Combine(sEventLog, "Application"), "*.log")[0]));

            object oSynchronization = cService.Part<CSynchronizationManagement>("cSynchronizationManagement");
            cService.Command((int)CustomServiceCommand.RereadSynchronizationItems);
            // WaitOne(0) tests whether the event is set without blocking, which proves each reread
            // command signalled its worker.
            Assert.True(((EventWaitHandle)ServiceHost.Field(oSynchronization, "_rereadSynchronizationTimeTableEvent")).WaitOne(0));
            cService.Command((int)CustomServiceCommand.RereadSynchronizationOptions);
            Assert.True(((EventWaitHandle)ServiceHost.Field(oSynchronization, "_rereadSynchronizationOptionsEvent")).WaitOne(0));
            object oSchedule = cService.Part<CScheduleTasksManagement>("cScheduleTasksManagement");
            cService.Command((int)CustomServiceCommand.RereadScheduleItems);
            Assert.True(((EventWaitHandle)ServiceHost.Field(oSchedule, "_rereadScheduleItemsEvent")).WaitOne(0));

            cService.Command((int)CustomServiceCommand.CalculateConnectionString);
            // After the command, the device service connection targets the master catalog and the
            // schedule worker targets dbDataCenter.
            Assert.Contains("Initial Catalog=master", (string)ServiceHost.Field(cService.Part<PADataCenter.CDeviceServiceConnection>("cDeviceServiceConnection"), "sConnectionString"));
            Assert.Contains("Initial Catalog=dbDataCenter", (string)ServiceHost.Field(oSchedule, "sConnectionString"));
        }

        [Fact]
        public void Status_monitoring_stopped_while_it_sends_the_state_ends_cleanly()
        {
            // A send that completes on the thread pool after the stop closed the channel ended the
            // whole process, in some rounds.
            for (int i = 0; i < 20; i++)
            {
                // Each of the twenty rounds builds a new monitoring object on the same port and
                // runs Connect on a thread of its own.
                PADataCenter.CServiceStatusMonitoring cMonitoring = new PADataCenter.CServiceStatusMonitoring(new CSyncEvents());
                cMonitoring.usPortNumber = usMonitoringPort;
                Thread thMonitoring = new Thread(cMonitoring.Connect);
                thMonitoring.Start();
                using (TcpClient cClient = new TcpClient())
                {
                    // Retries the connect until the listener accepts; checking Connected prevents
                    // a second connect once one has succeeded.
                    Assert.True(TestSupport.WaitFor(() => { try { if (!cClient.Connected) cClient.Connect(ServiceHost.MonitoringAddress(), usMonitoringPort); return true; } catch (SocketException) { return false; } }));
                    // The first send is retried until it succeeds, which shows the client was
                    // taken on; the next five are not checked and may still be in progress when
                    // Dispose runs.
                    Assert.True(TestSupport.WaitFor(() => cMonitoring.SendData(new byte[] { 1 })));
                    for (int j = 0; j < 5; j++)
                    {
                        cMonitoring.SendData(new byte[] { 2 });
                    }
                    cMonitoring.Dispose();
                    // The Connect thread must end within ten seconds of Dispose.
                    Assert.True(thMonitoring.Join(10000));
                }
            }
        }

        [Fact]
        public void The_lock_check_raises_LockIsLost_when_the_lock_is_absent_and_nothing_without_a_lock()
        {
            CLockAliveCheck cLockCheck = new CLockAliveCheck();
            int nLost = 0;
            cLockCheck.LockIsLost += (s, e) => nLost++;
            // With no hardware lock configured, Start raises nothing within 300 ms.
            cLockCheck.Start();
            Thread.Sleep(300);
            Assert.Equal(0, nLost);

            cLockCheck.UseHardwareLock = true;
            cLockCheck.HardwareLockKey = "KEY";
            cLockCheck.Start();
            // With the lock required and none present, LockIsLost must be raised, and the count
            // must reach exactly one.
            Assert.True(TestSupport.WaitFor(() => nLost == 1));
            cLockCheck.Stop();
        }
    }
}
