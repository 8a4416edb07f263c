/*
 * Runs SQL commands with parameter objects the caller supplies. Both ExecuteNonQuery overloads and
 * ExecuteDataset build the command through CreateCommand, run it, then empty its parameter
 * collection before disposing of it. The connection-string overload opens a connection for that
 * one call only, while the other methods use the caller's connection and do not close it.
 */
using System.Data;
using System.Data.SqlClient;

namespace DatabaseManager
{
    /// <summary>
    /// Runs a command over System.Data.SqlClient. Parameters stay the caller's objects, so output
    /// parameters and return values are read back from them after the call.
    /// </summary>
    public sealed class SqlHelper
    {
        private SqlHelper()
        {
        }

        public static int ExecuteNonQuery(string sConnectionString, CommandType enCommandType, string sCommandText, params SqlParameter[] parCommandParameters)
        {
            // The using block closes the connection on return, even when the command throws.
            using (SqlConnection cConnection = new SqlConnection(sConnectionString))
            {
                cConnection.Open();
                return ExecuteNonQuery(cConnection, enCommandType, sCommandText, parCommandParameters);
            }
        }

        /// <summary>
        /// The connection must already be open, and it stays open after the call.
        /// </summary>
        public static int ExecuteNonQuery(SqlConnection cConnection, CommandType enCommandType, string sCommandText, params SqlParameter[] parCommandParameters)
        {
            using (SqlCommand cCommand = CreateCommand(cConnection, enCommandType, sCommandText, parCommandParameters))
            {
                int nResult = cCommand.ExecuteNonQuery();
                // Detaches the SqlParameter objects so they can be added to another command; their
                // output values stay readable on them.
                cCommand.Parameters.Clear();
                return nResult;
            }
        }

        public static DataSet ExecuteDataset(SqlConnection cConnection, CommandType enCommandType, string sCommandText, params SqlParameter[] parCommandParameters)
        {
            using (SqlCommand cCommand = CreateCommand(cConnection, enCommandType, sCommandText, parCommandParameters))
            {
                DataSet dsResult = new DataSet();
                // Fill opens a closed connection and closes it again; each result set becomes one
                // table, named Table, Table1 and so on.
                new SqlDataAdapter(cCommand).Fill(dsResult);
                cCommand.Parameters.Clear();
                return dsResult;
            }
        }

        private static SqlCommand CreateCommand(SqlConnection cConnection, CommandType enCommandType, string sCommandText, SqlParameter[] parCommandParameters)
        {
            SqlCommand cCommand = new SqlCommand(sCommandText, cConnection);
            cCommand.CommandType = enCommandType;
            // An explicit null array means the command has no parameters.
            if (parCommandParameters != null)
            {
                cCommand.Parameters.AddRange(parCommandParameters);
            }
            return cCommand;
        }
    }
}
