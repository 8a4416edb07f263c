/*
 * Runs the client's main window, its menu forms and its network helpers under xUnit. Each window
 * test first writes service settings with two free ports through ServiceHost.WriteSettings. It
 * then shows the window or starts client processes, and deletes the written settings files in a
 * finally block so later tests start from nothing. OpenThrough clicks a menu item and uses a
 * Windows Forms timer to find and close whatever form appeared. Monitoring is observed by
 * listening on the monitoring port the settings name, so whether a client connects there is what
 * most tests assert.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using CalroVia;
using Tests.DataCenter;
using Xunit;

namespace Tests.Client
{
    /// <summary>The client's main window and the forms it opens.</summary>
    public class MainWindowTests
    {
        /// <summary>Clicks a menu item; the form it opens is recorded and closed by a timer.</summary>
        private static Form OpenThrough(Form frmMain, string sMenu)
        {
            // Searches only the second level, the drop-down items of each top-level menu; Single
            // throws if the name is missing or appears twice, so a renamed menu item fails the
            // test here.
            ToolStripMenuItem mnuItem = frmMain.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(m => m.Name == sMenu);
            // Open forms before the click; the first open form not in this set is taken as the one
            // the item opened.
            HashSet<Form> aBefore = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            Form frmOpened = null;
            // A Windows Forms timer ticks on the UI thread, including inside a modal dialog's
            // message loop, so it can close a form shown with ShowDialog while PerformClick is
            // still blocked.
            Timer tmrClose = new Timer { Interval = 300 };
            tmrClose.Tick += (s, e) =>
            {
                frmOpened = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !aBefore.Contains(f));
                if (frmOpened != null)
                {
                    tmrClose.Stop();
                    // Stopping before Close keeps a later tick from finding and closing some other
                    // form.
                    frmOpened.Close();
                }
            };
            tmrClose.Start();
            mnuItem.PerformClick();
            // Waits up to 15000 ms for a tick to record a form; if none appears, frmOpened stays
            // null and the caller's IsType check fails.
            TestSupport.Pump(() => frmOpened != null, 15000);
            // Stops the timer in case nothing opened, so it does not keep ticking into later
            // tests.
            tmrClose.Stop();
            return frmOpened;
        }

        [Fact]
        public void The_main_window_opens_and_each_menu_item_opens_its_form()
        {
            // The first port is the monitoring port and the second the device server's; nothing
            // listens on either here.
            ServiceHost.WriteSettings(TestSupport.FreePort(), TestSupport.FreePort());
            RaldeRio.frmMain frmMain = new RaldeRio.frmMain();
            try
            {
                frmMain.Show();
                // Lets the window handle its load and show messages before its title is read.
                Application.DoEvents();
                Assert.Equal("Northwind Data Center", frmMain.Text);
                Assert.IsType<DatabaseManager.frmDatabaseConnection>(OpenThrough(frmMain, "mnuDatabaseConnection"));
                Assert.IsType<RaldeRio.frmQuickDataView>(OpenThrough(frmMain, "mnuViewQuickDataView"));
                Assert.IsType<RaldeRio.frmDevicesCamerasLink>(OpenThrough(frmMain, "mnuDevicesCamerasLink"));
                Assert.IsType<RaldeRio.frmSynchronization>(OpenThrough(frmMain, "mnuDevicesSynchronization"));
                Assert.IsType<RaldeRio.frmScheduleTasks>(OpenThrough(frmMain, "mnuDevicesScheduleTasks"));
            }
            finally
            {
                frmMain.Close();
                // The settings files sit in the startup folder; deleting them keeps the next test
                // from reading these ports.
                TestSupport.DeleteStartupFiles("ServiceOptions.xml", "NetworkConnectionProperties.xml");
            }
        }

        [Fact]
        public void A_second_client_is_refused_while_one_runs()
        {
            // Kept so the test can listen exactly where a client would connect for monitoring.
            ushort usMonitoringPort = TestSupport.FreePort();
            ServiceHost.WriteSettings(usMonitoringPort, TestSupport.FreePort());
            TcpListener cMonitoring = new TcpListener(ServiceHost.MonitoringAddress(), usMonitoringPort);
            cMonitoring.Start();
            List<Process> aClients = new List<Process>();
            // The clients run as the README starts them: the Mono runtime under the program's name.
            string sRuntime = Path.Combine(Application.StartupPath, "RaldeRio");
            // readlink -f resolves any symlink so the real binary is copied, and WaitForExit makes
            // sure the copy exists before the first client starts.
            Process.Start(new ProcessStartInfo("sh", "-c 'cp \"$(readlink -f /usr/bin/mono)\" \"" + sRuntime + "\"'") { UseShellExecute = false }).WaitForExit();
            ProcessStartInfo cStart = new ProcessStartInfo(sRuntime, "\"" + Path.Combine(Application.StartupPath, "RaldeRio.exe") + "\"") { UseShellExecute = false };
            try
            {
                // A client whose main window opens connects to status monitoring.
                Stopwatch swStart = Stopwatch.StartNew();
                aClients.Add(Process.Start(cStart));
                // An accept within 60 seconds shows the first client opened its window and reached
                // monitoring.
                Assert.True(cMonitoring.AcceptTcpClientAsync().Wait(60000));
                // A second client that opened its window would connect as late as the first did.
                aClients.Add(Process.Start(cStart));
                // The wait is the first client's start-up time plus 10 seconds, for example 4000
                // ms elapsed gives 14000 ms; a connection within that span would mean the second
                // client opened its window.
                Assert.False(cMonitoring.AcceptTcpClientAsync().Wait((int)swStart.ElapsedMilliseconds + 10000));
                // The second client must still be running, so the missing connection is not
                // explained by it having exited.
                Assert.False(aClients[1].HasExited);
            }
            finally
            {
                // Kills each started client, including the one still running after being refused.
                foreach (Process cClient in aClients) cClient.Kill();
                cMonitoring.Stop();
                TestSupport.DeleteStartupFiles("ServiceOptions.xml", "NetworkConnectionProperties.xml");
            }
        }

        [Fact]
        public void Closing_the_main_window_while_monitoring_is_connected_closes_the_link_and_ends_cleanly()
        {
            // With the database attached, the main window's status check answers at once.
            Tests.Database.SqlStandIn.AttachFresh();
            ushort usMonitoringPort = TestSupport.FreePort();
            ServiceHost.WriteSettings(usMonitoringPort, TestSupport.FreePort());
            TcpListener cMonitoring = new TcpListener(ServiceHost.MonitoringAddress(), usMonitoringPort);
            cMonitoring.Start();
            try
            {
                // A disconnect that fails on the thread pool ends the whole process, in some rounds.
                for (int i = 0; i < 10; i++)
                {
                    RaldeRio.frmMain frmMain = new RaldeRio.frmMain();
                    frmMain.Show();
                    // The accept is started before pumping so the window's connection is caught
                    // while its UI thread keeps running.
                    System.Threading.Tasks.Task<TcpClient> tAccept = cMonitoring.AcceptTcpClientAsync();
                    // Pumping messages instead of blocking keeps the window's UI thread working
                    // while the test waits up to 30 seconds.
                    Assert.True(TestSupport.Pump(() => tAccept.IsCompleted, 30000));
                    frmMain.Close();
                    tAccept.Result.ReceiveTimeout = 5000;
                    // A read of 0 bytes means the window closed its end; the 5 second receive
                    // timeout makes a link left open throw instead of hanging the test.
                    Assert.Equal(0, tAccept.Result.GetStream().Read(new byte[1], 0, 1));
                    // Gives a disconnect that fails on the thread pool time to end the process
                    // before the next round starts.
                    System.Threading.Thread.Sleep(500);
                    tAccept.Result.Close();
                }
            }
            finally
            {
                cMonitoring.Stop();
                TestSupport.DeleteStartupFiles("ServiceOptions.xml", "NetworkConnectionProperties.xml");
            }
        }

        [Fact]
        public void A_network_link_reaches_the_address_it_is_given_and_reports_data_under_its_port()
        {
            ushort usPort = TestSupport.FreePort();
            TcpListener cPeer = new TcpListener(IPAddress.Parse("127.0.0.2"), usPort);
            cPeer.Start();
            RaldeRio.CRequestConnection cLink = new RaldeRio.CRequestConnection();
            List<ushort> aPorts = new List<ushort>();
            // Records only the port; the lock guards the list against the thread that raises the
            // event.
            cLink.DataReceivedEvent += (usPortNumber, sIP, byData) => { lock (aPorts) aPorts.Add(usPortNumber); };
            cLink.Connect(usPort, "127.0.0.2");
            System.Threading.Tasks.Task<TcpClient> tAccept = cPeer.AcceptTcpClientAsync();
            Assert.True(tAccept.Wait(10000));
            using (TcpClient cAccepted = tAccept.Result)
            {
                // A single byte is enough to make the link raise DataReceivedEvent.
                cAccepted.GetStream().Write(new byte[] { 3 }, 0, 1);
                Assert.True(TestSupport.WaitFor(() => { lock (aPorts) return aPorts.Count > 0; }));
                // The port reported with the data must be the one passed to Connect.
                Assert.Equal(usPort, aPorts[0]);
                cLink.Disconnect(usPort, "127.0.0.2");
            }
            cPeer.Stop();
        }

        [Fact]
        public void Monitoring_a_service_that_is_down_leaves_no_sockets_open()
        {
            // Counts this process's open file descriptors through /proc/self/fd, which exists on
            // Linux; sockets are among them.
            int nOpenBefore = Directory.GetFileSystemEntries("/proc/self/fd").Length;
            RaldeRio.CServiceMonitoring cMonitoring = new RaldeRio.CServiceMonitoring(TestSupport.FreePort());
            cMonitoring.StartMonitoring();
            // Three seconds of retries against a free port that nothing listens on.
            System.Threading.Thread.Sleep(3000);
            // Measured while retries are still running; the check allows a drift of 50 either way,
            // which one socket left open per retry over three seconds would exceed.
            int nOpenWhileRetrying = Directory.GetFileSystemEntries("/proc/self/fd").Length;
            cMonitoring.StopMonitoring();
            // Each refused attempt is retried at once; its socket must be closed each time.
            Assert.InRange(nOpenWhileRetrying - nOpenBefore, -50, 50);
        }
    }
}
