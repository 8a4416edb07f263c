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

        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                return ExecuteNonQuery(connection, commandType, commandText, commandParameters);
            }
        }

        public static int ExecuteNonQuery(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlCommand command = CreateCommand(connection, commandType, commandText, commandParameters))
            {
                int nResult = command.ExecuteNonQuery();
                command.Parameters.Clear();
                return nResult;
            }
        }

        public static DataSet ExecuteDataset(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlCommand command = CreateCommand(connection, commandType, commandText, commandParameters))
            {
                DataSet dataSet = new DataSet();
                new SqlDataAdapter(command).Fill(dataSet);
                command.Parameters.Clear();
                return dataSet;
            }
        }

        private static SqlCommand CreateCommand(SqlConnection connection, CommandType commandType, string commandText, SqlParameter[] commandParameters)
        {
            SqlCommand command = new SqlCommand(commandText, connection);
            command.CommandType = commandType;
            if (commandParameters != null)
            {
                command.Parameters.AddRange(commandParameters);
            }
            return command;
        }
    }
}
