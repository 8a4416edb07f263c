/*
 * Attaches, detaches, backs up and checks a SQL Server database named dbDataCenter, using a
 * connection string that DatabaseManager.frmDatabaseConnection.GetConnectionString builds from a
 * DataRow. The attach, detach and backup methods follow the same order: build the string, open a
 * connection, list the server's databases with sp_databases to see whether dbDataCenter is
 * present, close, then reopen the same connection to run the attach, detach or backup statement.
 * Each of these methods reports its outcome in a message box whose texts come from the
 * RaldeRio.Properties.RaldeRio resources. Application.DoEvents calls between steps let the window
 * keep processing messages while this work runs on the calling thread. CheckDataCenterStatus shows
 * no message and returns a DataCenterStatus value instead. No state is shared between calls,
 * because each method creates its own connection and resource manager.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.ServiceProcess;
using System.Resources;
using System.Reflection;

using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using CalroVia;

namespace RaldeRio
{
    #region -- Class ---------------------------------------
    
    /// <summary>
    /// Has no fields, so one instance can serve any number of calls in any order.
    /// </summary>
    public class CDataCenterManagement
    {
        #region Constructor & destructor ---------------------------------------
        public CDataCenterManagement()
        {
        }
        #endregion ------------------------------------------ Constructor & destructor
        #region Class methods ---------------------------------------

        /// <summary>
        /// Needs a Database folder under the startup path holding the data and log files, and
        /// refuses to attach when the server already lists dbDataCenter. Only SqlException is
        /// caught here, so any other exception reaches the caller.
        /// </summary>
        public void AttachDatabase(DataRow drData)
        {
            string sConnectionString = "";
            DataSet ds = new DataSet();
            ResourceManager rm = new ResourceManager("RaldeRio.Properties.RaldeRio", Assembly.GetExecutingAssembly());
            // With IgnoreCase false, the message keys below must match the resource names exactly,
            // including case.
            rm.IgnoreCase = false;
            SqlConnection sqlcon = null;
            try
            {
                // With a startup path of C:\App this gives C:\App\Database, and the attach below
                // names C:\App\Database\dbDataCenter_Data.MDF and
                // C:\App\Database\dbDataCenter_Log.LDF.
                string DataCenterDatabasePath = Application.StartupPath + "\\Database";
                if (Directory.Exists(DataCenterDatabasePath) == false)
                {
                    // This check runs before any server contact, so a missing folder never opens a
                    // connection.
                    MessageBox.Show(rm.GetObject("message_database_path_not_found").ToString(), rm.GetObject("message_attach_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Application.DoEvents();

                DatabaseManager.frmDatabaseConnection frmDC = new DatabaseManager.frmDatabaseConnection();

                // The string comes back through the ref parameter, and an empty result ends the
                // method before a connection is created.
                frmDC.GetConnectionString(drData, ref sConnectionString);
                Application.DoEvents();

                if (sConnectionString.Length <= 0)
                {
                    MessageBox.Show(rm.GetObject("message_invalid_connection_string").ToString(), rm.GetObject("message_attach_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                
                sqlcon = new SqlConnection(sConnectionString);
                sqlcon.Open();
                Application.DoEvents();

                string CommandText = "EXEC sp_databases";
                // sp_databases returns a single result set with a DATABASE_NAME column; any other
                // number of tables is reported as a damaged instance.
                ds = DatabaseManager.SqlHelper.ExecuteDataset(sqlcon, CommandType.Text, CommandText);
                Application.DoEvents();

                sqlcon.Close();
                Application.DoEvents();

                if (ds.Tables.Count != 1)
                {
                    MessageBox.Show(rm.GetObject("message_damaged_sqlserver_instance").ToString(), rm.GetObject("message_attach_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                bool found = false;
                foreach (DataRow drRow in ds.Tables[0].Rows)
                {
                    Application.DoEvents();
                    // Names are trimmed, and the comparison is case-sensitive under the current
                    // culture, so only the exact name dbDataCenter counts as a match.
                    if (drRow["DATABASE_NAME"].ToString().Trim().CompareTo("dbDataCenter") == 0)
                    {
                        found = true;
                        break;
                    }
                }
                if (found == true)
                {
                    MessageBox.Show(rm.GetObject("message_database_already_exist").ToString(), rm.GetObject("message_attach_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // A closed SqlConnection can be opened again with the same connection string, so
                // the listing connection is reused for the attach.
                sqlcon.Open();
                Application.DoEvents();

                // Doubling single quotes keeps the path a valid T-SQL literal; for example,
                // C:\O'Neil\Database becomes C:\O''Neil\Database.
                string EscapedDatabasePath = DataCenterDatabasePath.Replace("'", "''");
                // The server process opens these two files itself, so the paths are resolved by
                // SQL Server when the statement runs.
                CommandText = "EXEC sp_attach_db @dbname = 'dbDataCenter', @filename1 = '" + EscapedDatabasePath + "\\dbDataCenter_Data.MDF', @filename2 = '" + EscapedDatabasePath + "\\dbDataCenter_Log.LDF'";
                DatabaseManager.SqlHelper.ExecuteNonQuery(sqlcon, CommandType.Text, CommandText);

                sqlcon.Close();
                Application.DoEvents();

                MessageBox.Show(rm.GetObject("message_database_attachment_done").ToString(), rm.GetObject("message_attach_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch (SqlException exp)
            {
                // The connection is closed on the error path too, so its pooled link is freed.
                if (sqlcon != null)
                {
                    sqlcon.Close();
                }
                int errorcode = exp.Number;
                // Error 5120 is a data or log file the server cannot open: the .MDF/.LDF files.
                // Any other server error is reported as a failed attachment.
                if (errorcode == 5120)
                {
                    MessageBox.Show(rm.GetObject("message_database_files_not_found").ToString(), rm.GetObject("message_attach_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                MessageBox.Show(rm.GetObject("message_database_attachment_failed").ToString(), rm.GetObject("message_attach_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Works like the attach, except that there is no folder check and it refuses when
        /// dbDataCenter is not listed. Only SqlException is caught.
        /// </summary>
        public void DetachDatabase(DataRow drData)
        {
            string sConnectionString = "";
            DataSet ds = new DataSet();
            ResourceManager rm = new ResourceManager("RaldeRio.Properties.RaldeRio", Assembly.GetExecutingAssembly());
            rm.IgnoreCase = false;
            SqlConnection sqlcon = null;
            try
            {
                Application.DoEvents();

                DatabaseManager.frmDatabaseConnection frmDC = new DatabaseManager.frmDatabaseConnection();

                frmDC.GetConnectionString(drData, ref sConnectionString);
                Application.DoEvents();

                if (sConnectionString.Length <= 0)
                {
                    MessageBox.Show(rm.GetObject("message_invalid_connection_string").ToString(), rm.GetObject("message_detach_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                sqlcon = new SqlConnection(sConnectionString);
                sqlcon.Open();
                Application.DoEvents();

                string CommandText = "EXEC sp_databases";
                ds = DatabaseManager.SqlHelper.ExecuteDataset(sqlcon, CommandType.Text, CommandText);
                Application.DoEvents();

                sqlcon.Close();
                Application.DoEvents();

                if (ds.Tables.Count != 1)
                {
                    MessageBox.Show(rm.GetObject("message_damaged_sqlserver_instance").ToString(), rm.GetObject("message_detach_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                bool found = false;
                foreach (DataRow drRow in ds.Tables[0].Rows)
                {
                    Application.DoEvents();
                    if (drRow["DATABASE_NAME"].ToString().Trim().CompareTo("dbDataCenter") == 0)
                    {
                        found = true;
                        break;
                    }
                }
                // This is the reverse of the attach test, because detaching needs dbDataCenter to
                // be present.
                if (found == false)
                {
                    MessageBox.Show(rm.GetObject("message_database_dose_not_exist").ToString(), rm.GetObject("message_detach_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                sqlcon.Open();
                Application.DoEvents();

                // The second argument of sp_detach_db is skipchecks; 'true' skips the statistics
                // update that would otherwise run before the detach.
                CommandText = "EXEC sp_detach_db 'dbDataCenter','true'";
                DatabaseManager.SqlHelper.ExecuteNonQuery(sqlcon, CommandType.Text, CommandText);

                sqlcon.Close();
                Application.DoEvents();

                MessageBox.Show(rm.GetObject("message_database_detachment_done").ToString(), rm.GetObject("message_detach_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch (SqlException exp)
            {
                if (sqlcon != null)
                {
                    sqlcon.Close();
                }
                int errorcode = exp.Number;
                // Error 3703 is a database in use; any other server error is reported as a failed
                // detachment.
                if (errorcode == 3703)
                {
                    MessageBox.Show(rm.GetObject("message_database_currently_in_use").ToString(), rm.GetObject("message_detach_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                MessageBox.Show(rm.GetObject("message_database_detachment_failed").ToString(), rm.GetObject("message_detach_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// sPath is the backup file as the server sees it, and a null path is turned into an empty
        /// literal. Like the other methods, it first confirms that dbDataCenter is listed.
        /// </summary>
        public void BackupDatabase(DataRow drData, string sPath)
        {
            string sConnectionString = "";
            DataSet ds = new DataSet();
            ResourceManager rm = new ResourceManager("RaldeRio.Properties.RaldeRio", Assembly.GetExecutingAssembly());
            rm.IgnoreCase = false;
            SqlConnection sqlcon = null;
            try
            {
                Application.DoEvents();

                DatabaseManager.frmDatabaseConnection frmDC = new DatabaseManager.frmDatabaseConnection();

                frmDC.GetConnectionString(drData, ref sConnectionString);
                Application.DoEvents();

                if (sConnectionString.Length <= 0)
                {
                    MessageBox.Show(rm.GetObject("message_invalid_connection_string").ToString(), rm.GetObject("message_backup_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                sqlcon = new SqlConnection(sConnectionString);
                sqlcon.Open();
                Application.DoEvents();

                string CommandText = "EXEC sp_databases";
                ds = DatabaseManager.SqlHelper.ExecuteDataset(sqlcon, CommandType.Text, CommandText);
                Application.DoEvents();

                sqlcon.Close();
                Application.DoEvents();

                if (ds.Tables.Count != 1)
                {
                    MessageBox.Show(rm.GetObject("message_damaged_sqlserver_instance").ToString(), rm.GetObject("message_backup_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                bool found = false;
                foreach (DataRow drRow in ds.Tables[0].Rows)
                {
                    Application.DoEvents();
                    if (drRow["DATABASE_NAME"].ToString().Trim().CompareTo("dbDataCenter") == 0)
                    {
                        found = true;
                        break;
                    }
                }
                // A backup is only attempted when the database is listed; otherwise the method
                // shows a warning and stops.
                if (found == false)
                {
                    MessageBox.Show(rm.GetObject("message_database_dose_not_exist").ToString(), rm.GetObject("message_backup_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                sqlcon.Open();
                Application.DoEvents();

                // For sPath D:\Bak\dc.bak this builds BACKUP DATABASE dbDataCenter to disk =
                // 'D:\Bak\dc.bak' with init. WITH INIT overwrites the backup sets already in that
                // file instead of appending to them.
                CommandText = "BACKUP DATABASE dbDataCenter to disk = '" + (sPath ?? "").Replace("'", "''") + "' with init";
                DatabaseManager.SqlHelper.ExecuteNonQuery(sqlcon, CommandType.Text, CommandText);

                sqlcon.Close();
                Application.DoEvents();

                MessageBox.Show(rm.GetObject("message_database_backup_done").ToString(), rm.GetObject("message_backup_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch (SqlException)
            {
                if (sqlcon != null)
                {
                    sqlcon.Close();
                }
                // Every server error produces the same failure message.
                MessageBox.Show(rm.GetObject("message_database_backup_failed").ToString(), rm.GetObject("message_backup_database").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        /// <summary>
        /// Runs in two phases. The first checks that the connection string opens a connection, and
        /// the second opens dbDataCenter and reads tblProperty. A failure in the first phase yields
        /// InvalidConnectionString and skips the second.
        /// </summary>
        public DataCenterStatus CheckDataCenterStatus(DataRow drData)
        {
            DataCenterStatus DataCenterStatus = DataCenterStatus.Unknown;

            string sConnectionString = "";
            SqlConnection sqlcon = null;
            // ExecuteFlag is true only while a connection has been created for the first phase and
            // has not failed; it then decides whether the second phase runs.
            bool ExecuteFlag = false;

            try
            {

                DatabaseManager.frmDatabaseConnection frmDC = new DatabaseManager.frmDatabaseConnection();

                frmDC.GetConnectionString(drData, ref sConnectionString);
                if (sConnectionString.Length > 0)
                {
                    ExecuteFlag = true;
                }
                else
                {
                    ExecuteFlag = false;
                    DataCenterStatus = DataCenterStatus.InvalidConnectionString;
                }

                if (ExecuteFlag == true)
                {
                    sqlcon = new SqlConnection(sConnectionString);
                    sqlcon.Open();
                }
            }
            catch
            {
                // The catch closes the connection and clears the flag, so the finally block does
                // not close it again and the second phase is skipped.
                if (ExecuteFlag == true)
                {
                    sqlcon.Close();
                }
                ExecuteFlag = false;
                DataCenterStatus = DataCenterStatus.InvalidConnectionString;
            }
            finally
            {
                // The first-phase connection serves only to test the string, so it is closed even
                // when it opened successfully.
                if (ExecuteFlag == true)
                {
                    sqlcon.Close();
                }
            }

            if (ExecuteFlag == true)
            {
                // Replace is case-sensitive and replaces every occurrence; for example, Initial
                // Catalog=master becomes Initial Catalog=dbDataCenter, but Initial Catalog=Master
                // is left unchanged.
                sConnectionString = sConnectionString.Replace("master", "dbDataCenter");
                sqlcon = new SqlConnection(sConnectionString);
                try
                {
                    sqlcon.Open();

                    // Success requires tblProperty to exist and to hold at least one row. An empty
                    // table, or no result set at all, yields InvalidDatabaseStructure.
                    string CommandText = "select * from tblProperty";
                    DataSet ds = DatabaseManager.SqlHelper.ExecuteDataset(sqlcon, CommandType.Text, CommandText);
                    Application.DoEvents();

                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            DataCenterStatus = DataCenterStatus.Succeed;
                        }
                        else
                        {
                            DataCenterStatus = DataCenterStatus.InvalidDatabaseStructure;
                        }
                    }
                    else
                    {
                        DataCenterStatus = DataCenterStatus.InvalidDatabaseStructure;
                    }
                }
                catch
                {
                    // Any failure here, including a missing tblProperty table, is reported as
                    // DatabaseNotAttached rather than as a structure problem.
                    DataCenterStatus = DataCenterStatus.DatabaseNotAttached;
                }
                finally
                {
                    // Runs whether the query succeeded or failed, so the second-phase connection
                    // is always closed before the status is returned.
                    sqlcon.Close();
                }
            }
            return DataCenterStatus;
        }
        #endregion ------------------------------------ Class methods
    }

    #endregion ----------------------------------- Class
}
