// Stand-in for Microsoft SQL Server (see Program.cs): the databases it serves, kept in
// PostgreSQL, and what it changes in the statements the code sends.
// - A database is attached from its data file, a script that psql runs into a new PostgreSQL
//   database; its name and data file are kept as the database's comment. Detach writes the
//   database back to its data file (pg_dump) and drops it; a backup writes it to the path given.
// - Names: [Name] becomes "Name", and a bare name that is a mixed-case table, view, column or
//   function of the database is quoted in its case, as SQL Server matches names in any case.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServer
{
    public class CDatabaseHost
    {
        private readonly string sPgHost;
        private readonly int nPgPort;

        public CDatabaseHost(string host, int port)
        {
            sPgHost = host;
            nPgPort = port;
        }

        private static string PgName(string sDatabase)
        {
            // Database names are lowered before they reach PostgreSQL, so names that differ only
            // in case open the same database, as they do in SQL Server under a case-insensitive
            // collation. Master maps to PostgreSQL's postgres database.
            return sDatabase.Equals("master", StringComparison.OrdinalIgnoreCase) ? "postgres" : sDatabase.ToLowerInvariant();
        }

        public NpgsqlConnection Open(string sUser, string sPassword, string sDatabase)
        {
            NpgsqlConnectionStringBuilder cBuilder = new NpgsqlConnectionStringBuilder();
            cBuilder.Host = sPgHost;
            cBuilder.Port = nPgPort;
            cBuilder.Username = sUser;
            cBuilder.Password = sPassword;
            cBuilder.Database = PgName(sDatabase);
            // No pool: a database no statement is using can be detached.
            cBuilder.Pooling = false;
            NpgsqlConnection cConnection = new NpgsqlConnection(cBuilder.ConnectionString);
            cConnection.Open();
            return cConnection;
        }

        /// <summary>Null when the login opens the database; otherwise what failed.</summary>
        public string CheckLogin(string sUser, string sPassword, string sDatabase)
        {
            try
            {
                using (Open(sUser, sPassword, "master"))
                {
                }
            }
            catch (Exception ex)
            {
                return "login: " + ex.Message;
            }
            if (!sDatabase.Equals("master", StringComparison.OrdinalIgnoreCase) && !Attached(sUser, sPassword).ContainsKey(sDatabase.ToLowerInvariant()))
            {
                return "database " + sDatabase + " is not attached";
            }
            return null;
        }

        /// <summary>The attached databases by PostgreSQL name: their names as attached, and their data files.</summary>
        private Dictionary<string, string[]> Attached(string sUser, string sPassword)
        {
            Dictionary<string, string[]> aAttached = new Dictionary<string, string[]>();
            using (NpgsqlConnection cConnection = Open(sUser, sPassword, "master"))
            using (NpgsqlCommand cCommand = new NpgsqlCommand("SELECT datname, shobj_description(oid, 'pg_database') FROM pg_database WHERE shobj_description(oid, 'pg_database') LIKE 'attached|%'", cConnection))
            using (NpgsqlDataReader cReader = cCommand.ExecuteReader())
            {
                while (cReader.Read())
                {
                    string[] sParts = cReader.GetString(1).Split('|');
                    aAttached[cReader.GetString(0)] = new[] { sParts[1], sParts[2] };
                }
            }
            return aAttached;
        }

        private static readonly Regex rxDatabases = new Regex(@"^\s*EXEC(UTE)?\s+sp_databases\s*;?\s*$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Only one data file and one log file are accepted, where SQL Server's sp_attach_db takes
        /// up to 16 files. The log file is only checked for existence and is never read.
        /// </summary>
        private static readonly Regex rxAttach = new Regex(@"^\s*EXEC(UTE)?\s+sp_attach_db\s+@dbname\s*=\s*N?'(?<name>(?:[^']|'')*)'\s*,\s*@filename1\s*=\s*N?'(?<data>(?:[^']|'')*)'\s*,\s*@filename2\s*=\s*N?'(?<log>(?:[^']|'')*)'\s*;?\s*$", RegexOptions.IgnoreCase);
        private static readonly Regex rxDetach = new Regex(@"^\s*EXEC(UTE)?\s+sp_detach_db\s+(@dbname\s*=\s*)?N?'(?<name>(?:[^']|'')*)'.*$", RegexOptions.IgnoreCase);
        /// <summary>
        /// WITH INIT is accepted and ignored. Every backup overwrites the file with a pg_dump
        /// script, where SQL Server without INIT appends a backup set in its own format.
        /// </summary>
        private static readonly Regex rxBackup = new Regex(@"^\s*BACKUP\s+DATABASE\s+\[?(?<name>\w+)\]?\s+TO\s+DISK\s*=\s*N?'(?<path>(?:[^']|'')*)'(\s+WITH\s+INIT)?\s*;?\s*$", RegexOptions.IgnoreCase);

        /// <summary>Runs sp_databases, sp_attach_db, sp_detach_db and BACKUP DATABASE; false for any other statement.</summary>
        public bool RunSystemStatement(string sText, string sUser, string sPassword, CTdsWriter cWriter)
        {
            Match m;
            if (rxDatabases.IsMatch(sText))
            {
                // Only master and the attached databases are listed, each with size 0. SQL Server
                // lists every database on the server with its size in kilobytes; REMARKS is null
                // in both.
                List<object[]> aRows = new List<object[]> { new object[] { "master", 0, null } };
                foreach (string[] sAttached in Attached(sUser, sPassword).Values)
                {
                    aRows.Add(new object[] { sAttached[0], 0, null });
                }
                CTdsType[] aTypes = { CTdsType.ForClr(typeof(string)), CTdsType.ForClr(typeof(int)), CTdsType.ForClr(typeof(string)) };
                cWriter.ColumnMetadata(new[] { "DATABASE_NAME", "DATABASE_SIZE", "REMARKS" }, aTypes);
                foreach (object[] oRow in aRows)
                {
                    cWriter.Byte(0xD1);
                    for (int i = 0; i < 3; i++) cWriter.Value(aTypes[i], oRow[i]);
                }
                cWriter.Done(0xFD, CTdsWriter.DONE_COUNT, aRows.Count);
                return true;
            }
            if ((m = rxAttach.Match(sText)).Success)
            {
                Attach(Literal(m, "name"), FilePath(Literal(m, "data")), FilePath(Literal(m, "log")), sUser, sPassword);
                cWriter.Done(0xFD, 0, 0);
                return true;
            }
            if ((m = rxDetach.Match(sText)).Success)
            {
                Detach(Literal(m, "name"), sUser, sPassword);
                cWriter.Done(0xFD, 0, 0);
                return true;
            }
            if ((m = rxBackup.Match(sText)).Success)
            {
                Find(Literal(m, "name"), sUser, sPassword);
                Dump(Literal(m, "name"), FilePath(Literal(m, "path")), sUser, sPassword);
                cWriter.Done(0xFD, 0, 0);
                return true;
            }
            return false;
        }

        private static string Literal(Match m, string sGroup)
        {
            return m.Groups[sGroup].Value.Replace("''", "'");
        }

        /// <summary>The server reads Windows paths; here a backslash is a folder separator.</summary>
        private static string FilePath(string sPath)
        {
            return sPath.Replace('\\', '/');
        }

        private string[] Find(string sName, string sUser, string sPassword)
        {
            string[] sAttached;
            if (!Attached(sUser, sPassword).TryGetValue(sName.ToLowerInvariant(), out sAttached))
            {
                throw new CStandInException(15010, "The database '" + sName + "' does not exist. Supply a valid database name.");
            }
            return sAttached;
        }

        private void Attach(string sName, string sDataFile, string sLogFile, string sUser, string sPassword)
        {
            foreach (string sFile in new[] { sDataFile, sLogFile })
            {
                if (!File.Exists(sFile))
                {
                    throw new CStandInException(5120, "Unable to open the physical file \"" + sFile + "\".");
                }
            }
            if (Attached(sUser, sPassword).ContainsKey(sName.ToLowerInvariant()))
            {
                throw new CStandInException(1801, "Database '" + sName + "' already exists. Choose a different database name.");
            }
            string sPgName = PgName(sName).Replace("\"", "");
            using (NpgsqlConnection cConnection = Open(sUser, sPassword, "master"))
            {
                new NpgsqlCommand("CREATE DATABASE \"" + sPgName + "\"", cConnection).ExecuteNonQuery();
            }
            string sOutput;
            if (!RunTool("psql", "-v ON_ERROR_STOP=1 -q -X -f \"" + sDataFile + "\"", sPgName, sUser, sPassword, out sOutput))
            {
                using (NpgsqlConnection cConnection = Open(sUser, sPassword, "master"))
                {
                    new NpgsqlCommand("DROP DATABASE \"" + sPgName + "\"", cConnection).ExecuteNonQuery();
                }
                throw new CStandInException(5172, "The header for file '" + sDataFile + "' is not a valid database file header: " + sOutput);
            }
            using (NpgsqlConnection cConnection = Open(sUser, sPassword, "master"))
            {
                new NpgsqlCommand("COMMENT ON DATABASE \"" + sPgName + "\" IS '" + ("attached|" + sName + "|" + sDataFile).Replace("'", "''") + "'", cConnection).ExecuteNonQuery();
            }
        }

        private void Detach(string sName, string sUser, string sPassword)
        {
            string[] sAttached = Find(sName, sUser, sPassword);
            // SQL Server leaves a detached database's files as they are. Here the data file is
            // first rewritten from the database as a pg_dump script, and then the database is
            // dropped.
            Dump(sName, sAttached[1], sUser, sPassword);
            try
            {
                using (NpgsqlConnection cConnection = Open(sUser, sPassword, "master"))
                {
                    new NpgsqlCommand("DROP DATABASE \"" + PgName(sName).Replace("\"", "") + "\"", cConnection).ExecuteNonQuery();
                }
            }
            catch (PostgresException ex)
            {
                // PostgreSQL refuses to drop a database that has open connections, and reports
                // this as SQL state 55006.
                if (ex.SqlState == "55006")
                {
                    throw new CStandInException(3703, "Cannot detach the database '" + sName + "' because it is currently in use.");
                }
                throw;
            }
        }

        private void Dump(string sName, string sFile, string sUser, string sPassword)
        {
            string sOutput;
            if (!RunTool("pg_dump", "--no-owner -f \"" + sFile + "\"", PgName(sName).Replace("\"", ""), sUser, sPassword, out sOutput))
            {
                throw new CStandInException(3201, "Cannot open backup device '" + sFile + "'. " + sOutput);
            }
        }

        private bool RunTool(string sTool, string sArguments, string sPgDatabase, string sUser, string sPassword, out string sOutput)
        {
            ProcessStartInfo cStart = new ProcessStartInfo(sTool, sArguments + " -h " + sPgHost + " -p " + nPgPort + " -U \"" + sUser + "\" -d \"" + sPgDatabase + "\"");
            cStart.UseShellExecute = false;
            cStart.RedirectStandardError = true;
            cStart.RedirectStandardOutput = true;
            cStart.EnvironmentVariables["PGPASSWORD"] = sPassword;
            using (Process cProcess = Process.Start(cStart))
            {
                string sOut = cProcess.StandardOutput.ReadToEnd();
                sOutput = cProcess.StandardError.ReadToEnd().Trim();
                cProcess.WaitForExit();
                return cProcess.ExitCode == 0;
            }
        }

        /// <summary>Mixed-case names of the database's tables, views, columns and functions, by their lower case.</summary>
        public Dictionary<string, string> IdentifierMap(NpgsqlConnection cConnection)
        {
            Dictionary<string, string> aMap = new Dictionary<string, string>();
            using (NpgsqlCommand cCommand = new NpgsqlCommand(
                "SELECT c.relname FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = 'public' " +
                "UNION SELECT a.attname FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = 'public' AND a.attnum > 0 " +
                "UNION SELECT p.proname FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace WHERE n.nspname = 'public'", cConnection))
            using (NpgsqlDataReader cReader = cCommand.ExecuteReader())
            {
                while (cReader.Read())
                {
                    string sName = cReader.GetString(0);
                    if (sName != sName.ToLowerInvariant())
                    {
                        aMap[sName.ToLowerInvariant()] = sName;
                    }
                }
            }
            return aMap;
        }

        /// <summary>Brackets become quotes, and bare names of the map are quoted in their case; literals stay.</summary>
        public static string Translate(string sText, Dictionary<string, string> aMap)
        {
            StringBuilder sbResult = new StringBuilder();
            int i = 0;
            while (i < sText.Length)
            {
                char c = sText[i];
                // Text in double quotes is copied unchanged, so PostgreSQL matches a quoted name
                // only in its exact case. SQL Server instead matches it by the database collation,
                // usually in any case.
                if (c == '\'' || c == '"')
                {
                    int nEnd = i + 1;
                    while (nEnd < sText.Length && !(sText[nEnd] == c && (nEnd + 1 >= sText.Length || sText[nEnd + 1] != c)))
                    {
                        nEnd += sText[nEnd] == c ? 2 : 1;
                    }
                    nEnd = Math.Min(nEnd, sText.Length - 1);
                    sbResult.Append(sText, i, nEnd - i + 1);
                    i = nEnd + 1;
                }
                else if (c == '[')
                {
                    int nEnd = sText.IndexOf(']', i);
                    if (nEnd < 0) nEnd = sText.Length;
                    string sName = sText.Substring(i + 1, nEnd - i - 1);
                    string sMapped;
                    sbResult.Append('"').Append(aMap.TryGetValue(sName.ToLowerInvariant(), out sMapped) ? sMapped : sName.ToLowerInvariant()).Append('"');
                    i = nEnd + 1;
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    int nEnd = i;
                    while (nEnd < sText.Length && (char.IsLetterOrDigit(sText[nEnd]) || sText[nEnd] == '_' || sText[nEnd] == '@' || sText[nEnd] == '#' || sText[nEnd] == '$'))
                    {
                        nEnd++;
                    }
                    string sWord = sText.Substring(i, nEnd - i);
                    string sMapped;
                    sbResult.Append(aMap.TryGetValue(sWord.ToLowerInvariant(), out sMapped) ? "\"" + sMapped + "\"" : sWord);
                    i = nEnd;
                }
                else
                {
                    sbResult.Append(c);
                    i++;
                }
            }
            return sbResult.ToString();
        }

        /// <summary>The SQL Server number of a PostgreSQL error, where one means the same.</summary>
        public static int ErrorNumber(PostgresException ex)
        {
            switch (ex.SqlState)
            {
                case "23505": return 2627;
                case "42P01": return 208;
                case "42703": return 207;
                case "42883": return 2812;
                case "42601": return 102;
                // Any other PostgreSQL error gets 50000, the number SQL Server gives to a
                // RAISERROR with a message text.
                default: return 50000;
            }
        }
    }
}
