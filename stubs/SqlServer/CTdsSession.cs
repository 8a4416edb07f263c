// Stand-in for Microsoft SQL Server (see Program.cs): one client connection. It answers the
// pre-login and login without encryption, then runs SQL batches and procedure calls against
// PostgreSQL and answers with result sets, output parameters, return status and errors.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServer
{
    public class CTdsSession
    {
        private const byte TABULAR_RESULT = 0x04;

        private readonly TcpClient cClient;
        private readonly CDatabaseHost cHost;
        private CTdsPackets cPackets;
        private string sUser;
        private string sPassword;
        /// <summary>
        /// This is set only at login. A USE statement in a batch goes to PostgreSQL and leaves this
        /// value as it is, unlike SQL Server, which switches the session's database.
        /// </summary>
        private string sDatabase = "master";

        public CTdsSession(TcpClient client, CDatabaseHost host)
        {
            cClient = client;
            cHost = host;
        }

        public void Run()
        {
            try
            {
                cPackets = new CTdsPackets(cClient.GetStream());
                byte[] byMessage;
                int nType;
                while ((nType = cPackets.Read(out byMessage)) >= 0)
                {
                    switch (nType)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: if (!Login(byMessage)) return; break;
                        case 0x01: Batch(byMessage); break;
                        case 0x03: Procedure(byMessage); break;
                        // Requests are read and answered one at a time, so an attention is read
                        // only after the request before it has been answered. It then stops
                        // nothing, where SQL Server cancels the running request.
                        case 0x06:
                            CTdsWriter cAttention = new CTdsWriter();
                            cAttention.Done(0xFD, CTdsWriter.DONE_ATTN, 0);
                            cPackets.Write(TABULAR_RESULT, cAttention.ToArray());
                            break;
                        default:
                            CTdsWriter cUnknown = new CTdsWriter();
                            cUnknown.Message(true, 50000, 16, "The stand-in does not take requests of type " + nType + ".", "");
                            cUnknown.Done(0xFD, CTdsWriter.DONE_ERROR, 0);
                            cPackets.Write(TABULAR_RESULT, cUnknown.ToArray());
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("session ended: " + ex.Message);
            }
            finally
            {
                cClient.Close();
            }
        }

        /// <summary>Version 15.0, no encryption, no instance name, no MARS.</summary>
        private void PreLogin()
        {
            byte[] byOptions = { 0x00, 0, 26, 0, 6, 0x01, 0, 32, 0, 1, 0x02, 0, 33, 0, 1, 0x03, 0, 34, 0, 0, 0x04, 0, 34, 0, 1, 0xFF };
            CTdsWriter cWriter = new CTdsWriter();
            cWriter.Bytes(byOptions);
            cWriter.Bytes(new byte[] { 15, 0, 0x07, 0xD0, 0, 0 });
            cWriter.Byte(0x02);
            cWriter.Byte(0x00);
            cWriter.Byte(0x00);
            cPackets.Write(TABULAR_RESULT, cWriter.ToArray());
        }

        /// <summary>The login is PostgreSQL's: the same user and password must open the database.</summary>
        private bool Login(byte[] byMessage)
        {
            CTdsReader cReader = new CTdsReader(byMessage, 0);
            int nPacketSize = BitConverter.ToInt32(byMessage, 8);
            sUser = LoginText(byMessage, 40);
            sPassword = DecodePassword(byMessage, 44);
            string sRequested = LoginText(byMessage, 68);
            if (sRequested.Length > 0)
            {
                sDatabase = sRequested;
            }

            CTdsWriter cWriter = new CTdsWriter();
            string sError = cHost.CheckLogin(sUser, sPassword, sDatabase);
            if (sError != null)
            {
                bool bDatabase = sError.StartsWith("database");
                cWriter.Message(true, bDatabase ? 4060 : 18456, 14, bDatabase ? "Cannot open database \"" + sDatabase + "\" requested by the login. The login failed." : "Login failed for user '" + sUser + "'.", "");
                cWriter.Done(0xFD, CTdsWriter.DONE_ERROR, 0);
                cPackets.Write(TABULAR_RESULT, cWriter.ToArray());
                return false;
            }

            cWriter.EnvChange(1, sDatabase, "master");
            cWriter.CollationChange();
            // The packet size the client asks for is granted as it stands, with no range check.
            cWriter.EnvChange(4, nPacketSize.ToString(), "4096");
            cWriter.LoginAck();
            cWriter.Done(0xFD, 0, 0);
            cPackets.Write(TABULAR_RESULT, cWriter.ToArray());
            cPackets.nPacketSize = nPacketSize;
            return true;
        }

        private static string LoginText(byte[] byMessage, int nOffset)
        {
            int nStart = BitConverter.ToUInt16(byMessage, nOffset);
            int nLength = BitConverter.ToUInt16(byMessage, nOffset + 2);
            return Encoding.Unicode.GetString(byMessage, nStart, nLength * 2);
        }

        /// <summary>The login carries the password with each byte's halves swapped and XORed with 0xA5.</summary>
        private static string DecodePassword(byte[] byMessage, int nOffset)
        {
            int nStart = BitConverter.ToUInt16(byMessage, nOffset);
            int nLength = BitConverter.ToUInt16(byMessage, nOffset + 2) * 2;
            byte[] byPassword = new byte[nLength];
            for (int i = 0; i < nLength; i++)
            {
                byte by = (byte)(byMessage[nStart + i] ^ 0xA5);
                byPassword[i] = (byte)((by << 4) | (by >> 4));
            }
            return Encoding.Unicode.GetString(byPassword);
        }

        private static int SkipAllHeaders(byte[] byMessage)
        {
            int nTotal = BitConverter.ToInt32(byMessage, 0);
            return nTotal >= 4 && nTotal < byMessage.Length ? nTotal : 0;
        }

        private void Batch(byte[] byMessage)
        {
            int nStart = SkipAllHeaders(byMessage);
            string sText = Encoding.Unicode.GetString(byMessage, nStart, byMessage.Length - nStart);
            Console.WriteLine("batch on " + sDatabase + ": " + sText);
            CTdsWriter cWriter = new CTdsWriter();
            try
            {
                if (!cHost.RunSystemStatement(sText, sUser, sPassword, cWriter))
                {
                    RunStatements(sText, cWriter);
                }
            }
            catch (CStandInException ex)
            {
                cWriter.Message(true, ex.nNumber, 16, ex.Message, "");
                cWriter.Done(0xFD, CTdsWriter.DONE_ERROR, 0);
            }
            catch (PostgresException ex)
            {
                cWriter.Message(true, CDatabaseHost.ErrorNumber(ex), 16, ex.MessageText, "");
                cWriter.Done(0xFD, CTdsWriter.DONE_ERROR, 0);
            }
            cPackets.Write(TABULAR_RESULT, cWriter.ToArray());
        }

        /// <summary>Each statement gets its result set, if any, then its DONE with its row count.</summary>
        private void RunStatements(string sText, CTdsWriter cWriter, List<CParameter> aParameters = null)
        {
            // Each batch and each call opens its own PostgreSQL connection. Temporary tables, SET
            // options and open transactions therefore do not carry over to the next batch, as they
            // would in a SQL Server session.
            using (NpgsqlConnection cConnection = cHost.Open(sUser, sPassword, sDatabase))
            {
                string sTranslated = CDatabaseHost.Translate(sText, cHost.IdentifierMap(cConnection));
                List<byte[]> aResults = new List<byte[]>();
                List<long> aRows = new List<long>();
                using (NpgsqlCommand cCommand = new NpgsqlCommand(sTranslated, cConnection))
                {
                    foreach (CParameter cParameter in aParameters ?? new List<CParameter>())
                    {
                        cCommand.Parameters.AddWithValue(cParameter.sName.TrimStart('@'), cParameter.oValue is byte ? (short)(byte)cParameter.oValue : (cParameter.oValue ?? DBNull.Value));
                    }
                using (NpgsqlDataReader cReader = cCommand.ExecuteReader())
                {
                    do
                    {
                        CTdsWriter cResult = new CTdsWriter();
                        long lRows = -1;
                        if (cReader.FieldCount > 0)
                        {
                            lRows = WriteResultSet(cReader, cResult);
                        }
                        aResults.Add(cResult.ToArray());
                        aRows.Add(lRows);
                    }
                    while (cReader.NextResult());
                    // Nothing is written until every statement has run. If one statement fails,
                    // the client gets only the error and none of the earlier result sets, where
                    // SQL Server would already have sent them.
                    for (int i = 0; i < aResults.Count; i++)
                    {
                        cWriter.Bytes(aResults[i]);
                        long lRows = aRows[i] >= 0 ? aRows[i] : (long)cReader.Statements[i].Rows;
                        cWriter.Done(0xFD, CTdsWriter.DONE_COUNT | (i < aResults.Count - 1 ? CTdsWriter.DONE_MORE : 0), lRows);
                    }
                }
                }
            }
        }

        private static long WriteResultSet(NpgsqlDataReader cReader, CTdsWriter cWriter)
        {
            List<string> aNames = new List<string>();
            List<CTdsType> aTypes = new List<CTdsType>();
            for (int i = 0; i < cReader.FieldCount; i++)
            {
                aNames.Add(cReader.GetName(i));
                aTypes.Add(CTdsType.ForClr(cReader.GetFieldType(i)));
            }
            cWriter.ColumnMetadata(aNames, aTypes);
            long lRows = 0;
            while (cReader.Read())
            {
                cWriter.Byte(0xD1);
                for (int i = 0; i < cReader.FieldCount; i++)
                {
                    cWriter.Value(aTypes[i], cReader.IsDBNull(i) ? null : cReader.GetValue(i));
                }
                lRows++;
            }
            return lRows;
        }

        private class CParameter
        {
            public string sName;
            public bool bOutput;
            public CTdsType cType;
            public object oValue;
        }

        /// <summary>
        /// A procedure call runs the PostgreSQL function of that name (";N" and all): its OUT
        /// parameters answer the output parameters of the same names, and its OUT return_value the
        /// return status.
        /// </summary>
        private void Procedure(byte[] byMessage)
        {
            CTdsReader cReader = new CTdsReader(byMessage, SkipAllHeaders(byMessage));
            CTdsWriter cWriter = new CTdsWriter();
            string sName = "";
            try
            {
                int nNameLength = cReader.UShort();
                if (nNameLength == 0xFFFF)
                {
                    // A statement with parameters comes as the system procedure sp_executesql (10).
                    if (cReader.UShort() != 10)
                    {
                        throw new CStandInException(2812, "The stand-in runs sp_executesql and procedures by name only.");
                    }
                    sName = "sp_executesql";
                }
                else
                {
                    sName = Regex.Replace(cReader.Unicode(nNameLength), @"^(\[?dbo\]?\.)|[\[\]]", "");
                }
                // The option flags of the call, such as WITH RECOMPILE, are read and ignored.
                cReader.UShort();
                List<CParameter> aParameters = new List<CParameter>();
                while (!cReader.AtEnd)
                {
                    CParameter cParameter = new CParameter();
                    int nLength = cReader.Byte();
                    cParameter.sName = cReader.Unicode(nLength);
                    cParameter.bOutput = (cReader.Byte() & 0x01) != 0;
                    cParameter.cType = cReader.TypeInfo();
                    cParameter.oValue = cReader.Value(cParameter.cType);
                    aParameters.Add(cParameter);
                }
                if (sName == "sp_executesql")
                {
                    Console.WriteLine("statement on " + sDatabase + ": " + aParameters[0].oValue);
                    // The second parameter, the declarations, is skipped. Values are bound by name
                    // with types inferred from their .NET values, where SQL Server converts each
                    // value to its declared type.
                    RunStatements((string)aParameters[0].oValue, cWriter, aParameters.GetRange(2, aParameters.Count - 2));
                    cWriter.ReturnStatus(0);
                    cWriter.Done(0xFE, 0, 0);
                    cPackets.Write(TABULAR_RESULT, cWriter.ToArray());
                    return;
                }
                Console.WriteLine("procedure on " + sDatabase + ": " + sName + "(" + string.Join(", ", aParameters.Select(p => p.sName + "=" + (p.oValue is byte[] ? ((byte[])p.oValue).Length + " bytes" : Convert.ToString(p.oValue)))) + ")");

                using (NpgsqlConnection cConnection = cHost.Open(sUser, sPassword, sDatabase))
                {
                    // Only the first row of the function's result is read, and it supplies the
                    // output parameters and the return status. No result set reaches the client,
                    // whereas a SQL Server procedure can also return result sets.
                    Dictionary<string, object> aOutputs = Call(cConnection, sName, aParameters);
                    object oStatus;
                    cWriter.ReturnStatus(aOutputs.TryGetValue("return_value", out oStatus) && oStatus != null ? Convert.ToInt32(oStatus) : 0);
                    for (int i = 0; i < aParameters.Count; i++)
                    {
                        if (aParameters[i].bOutput)
                        {
                            object oValue;
                            aOutputs.TryGetValue(aParameters[i].sName.TrimStart('@').ToLowerInvariant(), out oValue);
                            // An output parameter that the function does not return comes back
                            // null. SQL Server would return the value that was passed in.
                            cWriter.ReturnValue(i, aParameters[i].sName, aParameters[i].cType, oValue);
                        }
                    }
                    cWriter.Done(0xFE, 0, 0);
                }
            }
            catch (CStandInException ex)
            {
                cWriter.Message(true, ex.nNumber, 16, ex.Message, sName);
                cWriter.Done(0xFE, CTdsWriter.DONE_ERROR, 0);
            }
            catch (PostgresException ex)
            {
                cWriter.Message(true, CDatabaseHost.ErrorNumber(ex), 16, ex.MessageText, sName);
                cWriter.Done(0xFE, CTdsWriter.DONE_ERROR, 0);
            }
            cPackets.Write(TABULAR_RESULT, cWriter.ToArray());
        }

        private static Dictionary<string, object> Call(NpgsqlConnection cConnection, string sName, List<CParameter> aParameters)
        {
            string[] sArgumentNames = null;
            char[] cModes = null;
            string[] sTypes = null;
            using (NpgsqlCommand cCommand = new NpgsqlCommand(
                "SELECT p.proname, p.proargnames, p.proargmodes, array(SELECT format_type(t, NULL) FROM unnest(coalesce(p.proallargtypes, p.proargtypes::oid[])) WITH ORDINALITY AS u(t, i) ORDER BY i) " +
                "FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace WHERE n.nspname = 'public' AND lower(p.proname) = lower(@name)", cConnection))
            {
                cCommand.Parameters.AddWithValue("name", sName);
                using (NpgsqlDataReader cReader = cCommand.ExecuteReader())
                {
                    if (!cReader.Read())
                    {
                        throw new CStandInException(2812, "Could not find stored procedure '" + sName + "'.");
                    }
                    sName = cReader.GetString(0);
                    sArgumentNames = cReader.IsDBNull(1) ? new string[0] : cReader.GetFieldValue<string[]>(1);
                    cModes = cReader.IsDBNull(2) ? null : cReader.GetFieldValue<char[]>(2);
                    sTypes = cReader.GetFieldValue<string[]>(3);
                }
            }

            StringBuilder sbCall = new StringBuilder("SELECT * FROM \"" + sName.Replace("\"", "\"\"") + "\"(");
            using (NpgsqlCommand cCall = new NpgsqlCommand())
            {
                cCall.Connection = cConnection;
                int nArguments = 0;
                for (int i = 0; i < sArgumentNames.Length; i++)
                {
                    char cMode = cModes == null ? 'i' : cModes[i];
                    if (cMode != 'i' && cMode != 'b')
                    {
                        continue;
                    }
                    // A sent parameter whose name the function lacks is left out without an error,
                    // where SQL Server rejects it. An argument that is not sent relies on the
                    // function's default.
                    CParameter cParameter = aParameters.FirstOrDefault(p => p.sName.TrimStart('@').Equals(sArgumentNames[i], StringComparison.OrdinalIgnoreCase));
                    if (cParameter == null)
                    {
                        continue;
                    }
                    sbCall.Append((nArguments > 0 ? ", " : "") + "\"" + sArgumentNames[i] + "\" => @p" + nArguments + "::" + sTypes[i]);
                    cCall.Parameters.AddWithValue("p" + nArguments, cParameter.oValue is byte ? (short)(byte)cParameter.oValue : (cParameter.oValue ?? DBNull.Value));
                    nArguments++;
                }
                cCall.CommandText = sbCall.Append(")").ToString();

                Dictionary<string, object> aOutputs = new Dictionary<string, object>();
                using (NpgsqlDataReader cReader = cCall.ExecuteReader())
                {
                    if (cReader.Read())
                    {
                        for (int i = 0; i < cReader.FieldCount; i++)
                        {
                            aOutputs[cReader.GetName(i).ToLowerInvariant()] = cReader.IsDBNull(i) ? null : cReader.GetValue(i);
                        }
                    }
                }
                return aOutputs;
            }
        }
    }

    /// <summary>An error the stand-in reports itself, with its SQL Server number.</summary>
    public class CStandInException : Exception
    {
        public readonly int nNumber;

        public CStandInException(int number, string message) : base(message)
        {
            nNumber = number;
        }
    }
}
