/*
 * Drives attach, status, backup and detach of the database through CDataCenterManagement against
 * SqlStandIn, using the settings row read from the startup folder. DialogWatcher catches the
 * messages each action shows, and they are compared in order. CheckDataCenterStatus is checked
 * between the actions.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using RaldeRio;
using Tests.Database;
using Xunit;

namespace Tests.Client
{
    /// <summary>Attach, detach, backup and status of the product's database, through CDataCenterManagement.</summary>
    public class DatabaseManagementTests
    {
        private readonly CDataCenterManagement cManagement = new CDataCenterManagement();

        private static DataRow Settings()
        {
            SqlStandIn.Start();
            return DatabaseManager.frmDatabaseConnection.ReadDatabaseSettings(Application.StartupPath);
        }

        [Fact]
        public void Attach_status_backup_and_detach_show_their_messages_and_status_follows()
        {
            DataRow drSettings = Settings();
            // Dropped first, so each test begins without the database whatever an earlier test
            // left.
            SqlStandIn.Drop();
            string sBackup = Path.Combine(TestSupport.TempFolder(), "dbDataCenter.bak");
            using (DialogWatcher cMessages = new DialogWatcher())
            {
                Assert.Equal(DataCenterStatus.DatabaseNotAttached, cManagement.CheckDataCenterStatus(drSettings));
                cManagement.AttachDatabase(drSettings);
                // A failed connection blocks its pool for a while; the main window clears the pools before it checks.
                System.Data.SqlClient.SqlConnection.ClearAllPools();
                Assert.Equal(DataCenterStatus.Succeed, cManagement.CheckDataCenterStatus(drSettings));
                // A second attach is expected to report that the database already exists rather
                // than fail.
                cManagement.AttachDatabase(drSettings);
                cManagement.BackupDatabase(drSettings, sBackup);
                cManagement.DetachDatabase(drSettings);
                System.Data.SqlClient.SqlConnection.ClearAllPools();
                Assert.Equal(DataCenterStatus.DatabaseNotAttached, cManagement.CheckDataCenterStatus(drSettings));
                Assert.Equal(new[] { "The database has been attached.", "The database already exists.", "The database has been backed up.", "The database has been detached." }, cMessages.aMessages.ToArray());
            }
            // Checked after the watcher is disposed. The file must name the tblProperty table,
            // showing the backup came from the attached database.
            Assert.Contains("tblProperty", File.ReadAllText(sBackup));
        }

        [Fact]
        public void Without_the_folder_the_database_or_the_login_each_action_says_why()
        {
            DataRow drSettings = Settings();
            SqlStandIn.Drop();
            string sDatabase = Path.Combine(Application.StartupPath, "Database");
            using (DialogWatcher cMessages = new DialogWatcher())
            {
                // Moving the Database folder away makes attach report it missing. The finally
                // block moves it back so later tests find it.
                Directory.Move(sDatabase, sDatabase + ".away");
                try
                {
                    cManagement.AttachDatabase(drSettings);
                }
                finally
                {
                    Directory.Move(sDatabase + ".away", sDatabase);
                }
                // The database was dropped above, so detach and backup both report that it does
                // not exist.
                cManagement.DetachDatabase(drSettings);
                cManagement.BackupDatabase(drSettings, Path.Combine(TestSupport.TempFolder(), "x.bak"));
                Assert.Equal(new[] { "The Database folder was not found.", "The database does not exist.", "The database does not exist." }, cMessages.aMessages.ToArray());
            }

            // A wrong password, and then an empty server name, are each expected to give
            // InvalidConnectionString.
            drSettings["Password"] = "wrong";
            Assert.Equal(DataCenterStatus.InvalidConnectionString, cManagement.CheckDataCenterStatus(drSettings));
            drSettings["Server"] = "";
            Assert.Equal(DataCenterStatus.InvalidConnectionString, cManagement.CheckDataCenterStatus(drSettings));
        }
    }
}
