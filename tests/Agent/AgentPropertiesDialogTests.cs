/*
 * Tests of the agent properties dialog: each test writes or removes the properties file beside the
 * program, opens frmAgentServiceProperties, and checks its controls and the file it writes back,
 * read through CServiceCommon. One test shows stored settings, edits two of them and applies them;
 * the other starts without a file and checks the defaults that the dialog's constructor stores.
 * Dispose hands both file names the tests produce beside the program to
 * TestSupport.DeleteStartupFiles.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AgentService;
using CalroVia;
using Xunit;
using static Tests.TestSupport;

namespace Tests.Agent
{
    /// <summary>The agent properties dialog, opened for the agent service as the admin tool opens it.</summary>
    public class AgentPropertiesDialogTests : IDisposable
    {
        /// <summary>
        /// The test does not create this file itself; the later check that it exists shows that the
        /// dialog creates a missing log file.
        /// </summary>
        private readonly string sLogFile = Path.Combine(TestSupport.TempFolder(), "agent.log");

        public void Dispose()
        {
            TestSupport.DeleteStartupFiles("AgentServiceProperties.xml", "AgentServiceLogMessage.log");
        }

        private static CAgentServiceProperties ReadSettings()
        {
            CAgentServiceProperties properties = new CAgentServiceProperties();
            object oMessage = null;
            // The read must succeed, so a missing or unreadable settings file fails the test
            // instead of yielding empty properties.
            Assert.True(new CServiceCommon().ReadAgentServicePropertiesFile(Application.StartupPath, properties, ref oMessage));
            return properties;
        }

        [Fact]
        public void The_dialog_shows_the_settings_and_Apply_writes_the_edits_back()
        {
            CAgentServiceProperties properties = new CAgentServiceProperties();
            properties.sLogFileName = sLogFile;
            properties.sNetSendRecipients = "alice";
            properties.nMessageLevel = 2;
            properties.nTimeInterval = 60;
            object oMessage = null;
            new CServiceCommon().WriteAgentServicePropertiesFile(Application.StartupPath, properties, ref oMessage);

            frmAgentServiceProperties form = new frmAgentServiceProperties("Northwind Data Center Service Agent");
            form.Show();
            Application.DoEvents();
            Assert.Equal("Agent Service Properties", form.Text);
            Assert.Equal(sLogFile, Control<TextBox>(form, "txtLogFileName").Text);
            Assert.Equal("alice", Control<TextBox>(form, "txtNetSendRecipient").Text);
            Assert.Equal(2, Control<ComboBox>(form, "cmbMessageLevel").SelectedIndex);
            Assert.Equal(60, Control<NumericUpDown>(form, "nudTimeInterval").Value);
            // Apply starts disabled because loading the stored values does not count as an edit,
            // while either of the two edits below enables it.
            Assert.False(Control<Button>(form, "btnApply").Enabled);
            Assert.True(File.Exists(sLogFile));

            Control<TextBox>(form, "txtNetSendRecipient").Text = "alice,bob";
            Control<NumericUpDown>(form, "nudTimeInterval").Value = 90;
            Assert.True(Control<Button>(form, "btnApply").Enabled);
            Control<Button>(form, "btnApply").PerformClick();

            CAgentServiceProperties written = ReadSettings();
            Assert.Equal("alice,bob", written.sNetSendRecipients);
            Assert.Equal(90, written.nTimeInterval);
            // Fields left alone come back unchanged, and Apply disables itself again after
            // writing.
            Assert.Equal(2, written.nMessageLevel);
            Assert.Equal(sLogFile, written.sLogFileName);
            Assert.False(Control<Button>(form, "btnApply").Enabled);
            form.Close();
        }

        [Fact]
        public void Without_settings_the_dialog_writes_the_defaults_and_creates_the_log_beside_the_program()
        {
            TestSupport.DeleteStartupFiles("AgentServiceProperties.xml");

            frmAgentServiceProperties form = new frmAgentServiceProperties("Northwind Data Center Service Agent");

            // Constructing the form alone, before Show, has already written the settings file with
            // its defaults.
            CAgentServiceProperties written = ReadSettings();
            Assert.Equal(Application.StartupPath + "\\AgentServiceLogMessage.log", written.sLogFileName);
            Assert.Equal(15, written.nTimeInterval);
            Assert.True(File.Exists(written.sLogFileName));
            Assert.Equal(1, Control<ComboBox>(form, "cmbMessageLevel").SelectedIndex);
            form.Show();
            form.Close();
        }
    }
}
