/*
 * Starts, once per process, a TDS server on a free port that SQL Server clients can reach,
 * constructed with the local PostgreSQL address on port 5432. Start writes DatabaseConnection.xml
 * beside the tests, so the product's connection code builds its connection strings from that file.
 * Run, Query and AttachFresh all reach Start through MasterConnectionString, so no test has to
 * call it first. Drop and AttachFresh reset dbDataCenter from copies of the shipped database
 * files, while Run and Query open a new connection for each call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using Npgsql;

namespace Tests.Database
{
    /// <summary>
    /// The SQL Server stand-in, started once in the test process on a free port, and the database
    /// settings beside the tests that name it. PostgreSQL runs as .ci/run and the README start it,
    /// with the login sa.
    /// </summary>
    static class SqlStandIn
    {
        public const string sPassword = "DataCenter-1";
        private static int nPort;

        public static void Start()
        {
            // nPort stays 0 until the first start, so later calls do nothing.
            if (nPort == 0)
            {
                nPort = TestSupport.FreePort();
                new SqlServer.CTdsServer("127.0.0.1", 5432).Start(nPort);
                // Settings are read from a fresh temp folder, then pointed at the server in SQL
                // Server's host,port form.
                DataRow drSettings = DatabaseManager.frmDatabaseConnection.ReadDatabaseSettings(TestSupport.TempFolder());
                drSettings["Server"] = "127.0.0.1," + nPort;
                drSettings["Password"] = sPassword;
                drSettings.Table.DataSet.WriteXml(Path.Combine(Application.StartupPath, "DatabaseConnection.xml"));
            }
        }

        public static string MasterConnectionString()
        {
            Start();
            string sConnectionString = "";
            // Reads back the file Start wrote, so the string is built the way the product builds
            // its own.
            new DatabaseManager.frmDatabaseConnection().GetConnectionString(DatabaseManager.frmDatabaseConnection.ReadDatabaseSettings(Application.StartupPath), ref sConnectionString);
            return sConnectionString;
        }

        public static string DataCenterConnectionString()
        {
            // Replaces every occurrence of "master" in the string, which switches the catalog to
            // dbDataCenter.
            return MasterConnectionString().Replace("master", "dbDataCenter");
        }

        /// <summary>Takes dbDataCenter out of PostgreSQL, whatever state an earlier run left.</summary>
        public static void Drop()
        {
            // Releasing pooled SqlClient connections leaves none of them holding the database
            // open.
            SqlConnection.ClearAllPools();
            using (NpgsqlConnection cConnection = new NpgsqlConnection("Host=127.0.0.1;Username=sa;Password=" + sPassword + ";Database=postgres;Pooling=false"))
            {
                cConnection.Open();
                // PostgreSQL folds unquoted names to lower case, and FORCE ends any sessions still
                // attached.
                new NpgsqlCommand("DROP DATABASE IF EXISTS dbdatacenter WITH (FORCE)", cConnection).ExecuteNonQuery();
            }
        }

        /// <summary>A fresh copy of the product's database files, attached.</summary>
        public static string AttachFresh()
        {
            Drop();
            string sFolder = TestSupport.TempFolder();
            // Copying into a new folder keeps the shipped files unchanged for the next attach.
            foreach (string sFile in Directory.GetFiles(Path.Combine(Application.StartupPath, "Database")))
            {
                File.Copy(sFile, Path.Combine(sFolder, Path.GetFileName(sFile)));
            }
            using (SqlConnection cConnection = new SqlConnection(MasterConnectionString()))
            {
                cConnection.Open();
                DatabaseManager.SqlHelper.ExecuteNonQuery(cConnection, CommandType.Text, "EXEC sp_attach_db @dbname = 'dbDataCenter', @filename1 = '" + sFolder + "\\dbDataCenter_Data.MDF', @filename2 = '" + sFolder + "\\dbDataCenter_Log.LDF'");
            }
            return sFolder;
        }

        public static void Run(string sText)
        {
            DatabaseManager.SqlHelper.ExecuteNonQuery(DataCenterConnectionString(), CommandType.Text, sText);
        }

        public static DataTable Query(string sText)
        {
            using (SqlConnection cConnection = new SqlConnection(DataCenterConnectionString()))
            {
                cConnection.Open();
                // Only the first result table is returned.
                return DatabaseManager.SqlHelper.ExecuteDataset(cConnection, CommandType.Text, sText).Tables[0];
            }
        }
    }
}
