using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.Database
{
    /// <summary>The product's database through SqlHelper and SqlClient, against the SQL Server stand-in.</summary>
    public class SqlStandInTests
    {
        private static SqlParameter Parameter(string sName, SqlDbType enType, object oValue, ParameterDirection enDirection = ParameterDirection.Input, int nSize = 0)
        {
            SqlParameter parParameter = nSize > 0 ? new SqlParameter(sName, enType, nSize) : new SqlParameter(sName, enType);
            parParameter.Value = oValue;
            parParameter.Direction = enDirection;
            return parParameter;
        }

        private static SqlParameter[] Date(byte byDay)
        {
            return new[] { Parameter("@Year", SqlDbType.TinyInt, (byte)26), Parameter("@Month", SqlDbType.TinyInt, (byte)12), Parameter("@Day", SqlDbType.TinyInt, byDay),
                Parameter("@Hour", SqlDbType.TinyInt, (byte)8), Parameter("@Minute", SqlDbType.TinyInt, (byte)30), Parameter("@Second", SqlDbType.TinyInt, (byte)5) };
        }

        [Fact]
        public void A_procedure_call_returns_its_outputs_and_return_value_into_the_parameters()
        {
            SqlStandIn.AttachFresh();
            SqlStandIn.Run("INSERT INTO tblCardHolder (CardID, FirstName, LastName, Credit) VALUES (1234567890, 'Ada', 'Lovelace', 5000)");

            SqlParameter parResult = Parameter("@Result", SqlDbType.Int, 0, ParameterDirection.ReturnValue);
            SqlParameter[] aInOut = new[] { Parameter("@CardID", SqlDbType.BigInt, 1234567890L) }.Concat(Date(13))
                .Concat(new[] { Parameter("@InOutType", SqlDbType.TinyInt, (byte)0), Parameter("@ReaderType", SqlDbType.TinyInt, (byte)1), Parameter("@DeviceName", SqlDbType.NChar, "Gate 1", ParameterDirection.Input, 50), parResult }).ToArray();
            DatabaseManager.SqlHelper.ExecuteNonQuery(SqlStandIn.DataCenterConnectionString(), CommandType.StoredProcedure, "sp_InsertInOutCardData;1", aInOut);
            Assert.Equal(1, (int)parResult.Value);

            byte[] byImage = Enumerable.Range(0, 70000).Select(i => (byte)i).ToArray();
            SqlParameter parImageResult = Parameter("@Result", SqlDbType.Int, 0, ParameterDirection.ReturnValue);
            DatabaseManager.SqlHelper.ExecuteNonQuery(SqlStandIn.DataCenterConnectionString(), CommandType.StoredProcedure, "sp_InsertInOutCardData;2",
                new[] { Parameter("@CardID", SqlDbType.BigInt, 1234567890L) }.Concat(Date(13)).Concat(new[] { Parameter("@CapturedImage", SqlDbType.Image, byImage), parImageResult }).ToArray());
            Assert.Equal(1, (int)parImageResult.Value);
            Assert.Equal(byImage, (byte[])SqlStandIn.Query("SELECT * FROM vewInOutData").Rows[0]["CapturedImage"]);

            SqlParameter parCredit = Parameter("@ExistCredit", SqlDbType.BigInt, 0L, ParameterDirection.Output);
            SqlParameter parPassword = Parameter("@PasswordNeeded", SqlDbType.Bit, false, ParameterDirection.Output);
            SqlParameter parResponse = Parameter("@Response", SqlDbType.TinyInt, (byte)9, ParameterDirection.Output);
            SqlParameter[] aPurse = new[] { Parameter("@CardID", SqlDbType.BigInt, 1234567890L) }.Concat(Date(13))
                .Concat(new[] { Parameter("@Change", SqlDbType.BigInt, -1200L), Parameter("@Decimal", SqlDbType.SmallInt, (short)0), Parameter("@ReaderType", SqlDbType.TinyInt, (byte)0),
                    Parameter("@JustStore", SqlDbType.Bit, false), Parameter("@DeviceName", SqlDbType.NChar, "Shop", ParameterDirection.Input, 50), parCredit,
                    Parameter("@ExistCreditDecimal", SqlDbType.SmallInt, (short)0, ParameterDirection.Output), parPassword,
                    Parameter("@FingerPrintNeeded", SqlDbType.Bit, false, ParameterDirection.Output), parResponse }).ToArray();
            DatabaseManager.SqlHelper.ExecuteNonQuery(SqlStandIn.DataCenterConnectionString(), CommandType.StoredProcedure, "sp_InsertElectronicPurseCardData;1", aPurse);
            Assert.Equal(3800L, (long)parCredit.Value);
            Assert.False((bool)parPassword.Value);
            Assert.Equal((byte)0, (byte)parResponse.Value);

            SqlParameter parFirstName = Parameter("@FirstName", SqlDbType.NChar, "", ParameterDirection.Output, 16);
            DatabaseManager.SqlHelper.ExecuteNonQuery(SqlStandIn.DataCenterConnectionString(), CommandType.StoredProcedure, "sp_SelectInOutCardInformation;1",
                Parameter("@CardID", SqlDbType.BigInt, 1234567890L), parFirstName, Parameter("@LastName", SqlDbType.NChar, "", ParameterDirection.Output, 16), Parameter("@Response", SqlDbType.TinyInt, (byte)0, ParameterDirection.Output));
            Assert.Equal("Ada", parFirstName.Value.ToString().Trim());
        }

        [Fact]
        public void A_view_read_with_a_where_on_its_date_returns_the_matching_rows()
        {
            SqlStandIn.AttachFresh();
            SqlStandIn.Run("INSERT INTO tblInOutData (CardID, DateTime, InOutType, ReaderType, DeviceName) VALUES (11, '2026-12-13 08:00:00', 0, 1, 'Gate 1'), (12, '2026-12-14 09:00:00', 1, 1, 'Gate 1'), (11, '2026-12-15 10:00:00', 1, 1, 'Gate 2')");

            DataTable dtRows = SqlStandIn.Query("SELECT * FROM vewInOutData WHERE (CardID = 11) AND ([Date] >= '2026/12/14') AND ([Time] >= '00:00:00')");
            Assert.Single(dtRows.Rows);
            Assert.Equal("2026/12/15", dtRows.Rows[0]["Date"]);
            Assert.Equal("10:00:00", dtRows.Rows[0]["Time"]);
            Assert.Equal("Gate 2", dtRows.Rows[0]["DeviceName"]);
            Assert.Equal(new[] { "DeviceName", "CapturedImage", "CardID", "Date", "Time", "ReaderType", "InOutType" }, dtRows.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
            Assert.Equal(3, SqlStandIn.Query("select * from tblInOutData").Rows.Count);
        }

        private static string[] Databases()
        {
            using (SqlConnection cConnection = new SqlConnection(SqlStandIn.MasterConnectionString()))
            {
                cConnection.Open();
                return DatabaseManager.SqlHelper.ExecuteDataset(cConnection, CommandType.Text, "EXEC sp_databases").Tables[0].Rows.Cast<DataRow>().Select(r => r["DATABASE_NAME"].ToString()).ToArray();
            }
        }

        [Fact]
        public void Attach_lists_the_database_detach_writes_it_back_and_takes_it_out_and_backup_writes_its_file()
        {
            string sFolder = SqlStandIn.AttachFresh();
            Assert.Contains("dbDataCenter", Databases());
            SqlStandIn.Run("INSERT INTO tblProperty VALUES ('Site', 'North')");

            string sBackup = Path.Combine(sFolder, "backup.bak");
            using (SqlConnection cConnection = new SqlConnection(SqlStandIn.MasterConnectionString()))
            {
                cConnection.Open();
                DatabaseManager.SqlHelper.ExecuteNonQuery(cConnection, CommandType.Text, "BACKUP DATABASE dbDataCenter to disk = '" + sBackup + "' with init");
                SqlConnection.ClearAllPools();
                DatabaseManager.SqlHelper.ExecuteNonQuery(cConnection, CommandType.Text, "EXEC sp_detach_db 'dbDataCenter','true'");
            }
            Assert.Contains("North", File.ReadAllText(sBackup));
            Assert.DoesNotContain("dbDataCenter", Databases());

            using (SqlConnection cConnection = new SqlConnection(SqlStandIn.MasterConnectionString()))
            {
                cConnection.Open();
                DatabaseManager.SqlHelper.ExecuteNonQuery(cConnection, CommandType.Text, "EXEC sp_attach_db @dbname = 'dbDataCenter', @filename1 = '" + sFolder + "\\dbDataCenter_Data.MDF', @filename2 = '" + sFolder + "\\dbDataCenter_Log.LDF'");
            }
            Assert.Equal(2, SqlStandIn.Query("select * from tblProperty").Rows.Count);
        }

        [Fact]
        public void Failures_reach_the_caller_as_SqlExceptions()
        {
            SqlStandIn.AttachFresh();
            SqlException exMissing = Assert.Throws<SqlException>(() => SqlStandIn.Query("SELECT * FROM vewNothing"));
            Assert.Equal(208, exMissing.Number);

            SqlStandIn.Run("INSERT INTO tblInOutData (CardID, DateTime, InOutType, ReaderType, DeviceName) VALUES (11, '2026-12-13 08:30:05', 0, 1, 'Gate 1')");
            SqlParameter[] aDuplicate = new[] { Parameter("@CardID", SqlDbType.BigInt, 11L) }.Concat(Date(13))
                .Concat(new[] { Parameter("@InOutType", SqlDbType.TinyInt, (byte)0), Parameter("@ReaderType", SqlDbType.TinyInt, (byte)1), Parameter("@DeviceName", SqlDbType.NChar, "Gate 1", ParameterDirection.Input, 50), Parameter("@Result", SqlDbType.Int, 0, ParameterDirection.ReturnValue) }).ToArray();
            Assert.Throws<SqlException>(() => DatabaseManager.SqlHelper.ExecuteNonQuery(SqlStandIn.DataCenterConnectionString(), CommandType.StoredProcedure, "sp_InsertInOutCardData;1", aDuplicate));

            using (SqlConnection cConnection = new SqlConnection(SqlStandIn.MasterConnectionString()))
            {
                cConnection.Open();
                SqlException exAttached = Assert.Throws<SqlException>(() => DatabaseManager.SqlHelper.ExecuteNonQuery(cConnection, CommandType.Text, "EXEC sp_attach_db @dbname = 'dbDataCenter', @filename1 = '/nowhere/a.MDF', @filename2 = '/nowhere/a.LDF'"));
                Assert.Equal(5120, exAttached.Number);
            }

            SqlStandIn.WriteSettings("wrong");
            try
            {
                Assert.Equal(18456, Assert.Throws<SqlException>(() => new SqlConnection(SqlStandIn.MasterConnectionString()).Open()).Number);
            }
            finally
            {
                SqlStandIn.WriteSettings(SqlStandIn.sPassword);
            }
        }
    }
}
