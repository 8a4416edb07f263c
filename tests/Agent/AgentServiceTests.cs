/*
 * Runs the agent service through AgentServiceHost, a subclass that makes the protected OnStart,
 * OnCustomCommand and OnStop callable, and checks the lines written to a log file in a temporary
 * folder. Each test starts with an empty log and a properties file pointing at it with a 15-second
 * interval and message level 1; Dispose hands that properties file to
 * TestSupport.DeleteStartupFiles. The last two tests call CAgent directly: one fills the log past
 * its size limit to check how it is cut, and one checks that a missing log stays missing.
 */
using System;
using System.IO;
using System.Text;
using AgentService;
using CalroVia;
using Xunit;

namespace Tests.Agent
{
    /// <summary>The agent service as the service host runs it: OnStart, OnCustomCommand, OnStop.</summary>
    class AgentServiceHost : TelvaFen.srvMain
    {
        public void Start() { OnStart(new string[0]); }
        public void Command(int nCommand) { OnCustomCommand(nCommand); }
        public void Halt() { OnStop(); }
    }

    public class AgentServiceTests : IDisposable
    {
        private readonly string sLogFile;

        public AgentServiceTests()
        {
            sLogFile = Path.Combine(TestSupport.TempFolder(), "agent.log");
            File.WriteAllText(sLogFile, "");
            WriteAgentSettings(15, 1);
        }

        public void Dispose()
        {
            TestSupport.DeleteStartupFiles("AgentServiceProperties.xml");
        }

        private void WriteAgentSettings(int nInterval, int nLevel)
        {
            CAgentServiceProperties properties = new CAgentServiceProperties();
            properties.sLogFileName = sLogFile;
            properties.nTimeInterval = nInterval;
            properties.nMessageLevel = nLevel;
            object oMessage = null;
            Assert.True(new CServiceCommon().WriteAgentServicePropertiesFile(System.Windows.Forms.Application.StartupPath, properties, ref oMessage));
        }

        [Fact]
        public void OnStart_writes_the_start_line_and_custom_commands_reload_and_report_the_settings()
        {
            AgentServiceHost host = new AgentServiceHost();
            host.Start();
            Assert.True(TestSupport.WaitFor(() => TestSupport.ReadShared(sLogFile).Contains("Northwind Data Center Service Agent has been started.")));

            // The file is rewritten while the service runs; the later reports show 45 and Level3
            // only because the RefreshAgentServiceProperties command reloads the file first.
            WriteAgentSettings(45, 2);
            host.Command((int)CustomAgentServiceCommand.RefreshAgentServiceProperties);
            host.Command(130);
            host.Command(131);

            string sLog = TestSupport.ReadShared(sLogFile);
            Assert.Contains("Time interval value has been changed to 45 second.", sLog);
            // The level is reported one above its stored value: 2 gives Level3 here, and 1 gives
            // Level2 in the next test.
            Assert.Contains("Message Level To Report has been changed to Level3 and below.", sLog);
            host.Halt();
        }

        [Fact]
        public void Commands_130_and_131_without_129_report_the_settings_read_at_start()
        {
            AgentServiceHost host = new AgentServiceHost();
            WriteAgentSettings(45, 2);
            host.Command(130);
            host.Command(131);

            string sLog = TestSupport.ReadShared(sLogFile);
            // Without the refresh command, the host reports 15 and Level2 although the file now
            // holds 45 and 2; this host is never started.
            Assert.Contains("Time interval value has been changed to 15 second.", sLog);
            Assert.Contains("Message Level To Report has been changed to Level2 and below.", sLog);
        }

        [Fact]
        public void A_log_above_the_size_limit_keeps_its_second_half_from_an_entry_start()
        {
            // Each entry's detail ends with a blank line, and the second half starts on one.
            StringBuilder sbLog = new StringBuilder();
            int nEntry = 0;
            // The loop keeps running while the count of entries is odd, so it stops on an even
            // count and nEntry / 2 names the first entry of the later half; for example, with 6
            // entries the kept log starts at entry 3.
            while (sbLog.Length <= 2100000 || nEntry % 2 == 1)
            {
                sbLog.Append("((INFORMATION)) entry " + nEntry++ + "\n  detail line\n\n");
            }
            File.WriteAllText(sLogFile, sbLog.ToString());

            CAgent cAgent = new CAgent("Main", "Agent");
            cAgent.TimeIntervalChanged();

            string[] sLines = File.ReadAllLines(sLogFile);
            // The text written above was over 2,100,000 characters, so this checks that the log
            // was cut to about half.
            Assert.True(new FileInfo(sLogFile).Length < 1100000);
            // The added newline makes the match end at the number, so entry 24401 cannot pass for
            // entry 2440.
            Assert.StartsWith("((INFORMATION)) entry " + (nEntry / 2) + "\n", sLines[0] + "\n");
            // The kept text ends with the last old entry's detail line, and the new message is the
            // final line.
            Assert.Equal("  detail line", sLines[sLines.Length - 2]);
            Assert.Contains("Time interval value has been changed to 15 second.", sLines[sLines.Length - 1]);
        }

        [Fact]
        public void Nothing_is_logged_when_the_log_file_does_not_exist()
        {
            File.Delete(sLogFile);
            new CAgent("Main", "Agent").TimeIntervalChanged();
            // TimeIntervalChanged must not create a missing log file.
            Assert.False(File.Exists(sLogFile));
        }
    }
}
