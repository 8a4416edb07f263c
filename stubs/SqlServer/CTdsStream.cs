// Stand-in for Microsoft SQL Server (see Program.cs): the TDS message layer, and the tokens and
// data types of the answers, as far as the suite's SqlClient needs them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServer
{
    /// <summary>A value of a column or a parameter, with its TDS type.</summary>
    public class CTdsType
    {
        public byte byType;
        public int nMaxLength;
        public byte[] byCollation;

        /// <summary>
        /// A type byte outside these cases throws NotSupportedException in this stub, unlike SQL
        /// Server, which also takes parameters of types such as decimal, uniqueidentifier or
        /// datetime2.
        /// </summary>
        public const byte INTN = 0x26, BITN = 0x68, FLTN = 0x6D, NVARCHAR = 0xE7, NCHAR = 0xEF, BIGVARCHAR = 0xA7, BIGCHAR = 0xAF,
            BIGVARBINARY = 0xA5, BIGBINARY = 0xAD, IMAGE = 0x22, TEXT = 0x23, NTEXT = 0x63, INT4 = 0x38, INT8 = 0x7F, INT2 = 0x34, INT1 = 0x30, BIT = 0x32, FLT8 = 0x3E, DATETIMN = 0x6F;

        public static readonly byte[] DefaultCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        public bool IsPlp { get { return nMaxLength == 0xFFFF && (byType == NVARCHAR || byType == BIGVARCHAR || byType == BIGVARBINARY); } }
        public bool IsLongLength { get { return byType == IMAGE || byType == TEXT || byType == NTEXT; } }
        public bool IsText { get { return byType == NVARCHAR || byType == NCHAR || byType == NTEXT || byType == BIGVARCHAR || byType == BIGCHAR || byType == TEXT; } }
        public bool IsUnicode { get { return byType == NVARCHAR || byType == NCHAR || byType == NTEXT; } }

        /// <summary>The type a PostgreSQL column is answered with.</summary>
        public static CTdsType ForClr(Type tValue)
        {
            CTdsType cType = new CTdsType();
            // Column types here come from the CLR type alone, so decimal goes out as an 8-byte
            // float and any unlisted type as nvarchar(max), unlike SQL Server, which describes
            // each column with its declared type, precision and length.
            if (tValue == typeof(long)) { cType.byType = INTN; cType.nMaxLength = 8; }
            else if (tValue == typeof(int)) { cType.byType = INTN; cType.nMaxLength = 4; }
            else if (tValue == typeof(short)) { cType.byType = INTN; cType.nMaxLength = 2; }
            else if (tValue == typeof(byte)) { cType.byType = INTN; cType.nMaxLength = 1; }
            else if (tValue == typeof(bool)) { cType.byType = BITN; cType.nMaxLength = 1; }
            else if (tValue == typeof(double) || tValue == typeof(float) || tValue == typeof(decimal)) { cType.byType = FLTN; cType.nMaxLength = 8; }
            else if (tValue == typeof(byte[])) { cType.byType = BIGVARBINARY; cType.nMaxLength = 0xFFFF; }
            else if (tValue == typeof(DateTime)) { cType.byType = DATETIMN; cType.nMaxLength = 8; }
            else { cType.byType = NVARCHAR; cType.nMaxLength = 0xFFFF; cType.byCollation = DefaultCollation; }
            return cType;
        }
    }

    /// <summary>Reads the values of a request, little-endian as TDS writes them.</summary>
    public class CTdsReader
    {
        private readonly byte[] byData;
        public int nPosition;

        public CTdsReader(byte[] byMessage, int nStart) { byData = byMessage; nPosition = nStart; }

        public bool AtEnd { get { return nPosition >= byData.Length; } }
        public byte Byte() { return byData[nPosition++]; }
        public ushort UShort() { ushort us = BitConverter.ToUInt16(byData, nPosition); nPosition += 2; return us; }
        public int Int() { int n = BitConverter.ToInt32(byData, nPosition); nPosition += 4; return n; }
        public long Long() { long l = BitConverter.ToInt64(byData, nPosition); nPosition += 8; return l; }
        public byte[] Bytes(int n) { byte[] by = new byte[n]; Array.Copy(byData, nPosition, by, 0, n); nPosition += n; return by; }
        public string Unicode(int nChars) { string s = Encoding.Unicode.GetString(byData, nPosition, nChars * 2); nPosition += nChars * 2; return s; }

        public CTdsType TypeInfo()
        {
            CTdsType cType = new CTdsType();
            cType.byType = Byte();
            switch (cType.byType)
            {
                case CTdsType.INTN: case CTdsType.BITN: case CTdsType.FLTN: case CTdsType.DATETIMN:
                    cType.nMaxLength = Byte();
                    break;
                case CTdsType.NVARCHAR: case CTdsType.NCHAR: case CTdsType.BIGVARCHAR: case CTdsType.BIGCHAR:
                    cType.nMaxLength = UShort();
                    cType.byCollation = Bytes(5);
                    break;
                case CTdsType.BIGVARBINARY: case CTdsType.BIGBINARY:
                    cType.nMaxLength = UShort();
                    break;
                case CTdsType.IMAGE:
                    cType.nMaxLength = Int();
                    break;
                case CTdsType.TEXT: case CTdsType.NTEXT:
                    cType.nMaxLength = Int();
                    cType.byCollation = Bytes(5);
                    break;
                case CTdsType.INT1: cType.nMaxLength = 1; break;
                case CTdsType.BIT: cType.nMaxLength = 1; break;
                case CTdsType.INT2: cType.nMaxLength = 2; break;
                case CTdsType.INT4: cType.nMaxLength = 4; break;
                case CTdsType.INT8: cType.nMaxLength = 8; break;
                case CTdsType.FLT8: cType.nMaxLength = 8; break;
                default:
                    throw new NotSupportedException("TDS type 0x" + cType.byType.ToString("X2"));
            }
            return cType;
        }

        /// <summary>The value of a parameter, as a CLR value or null.</summary>
        public object Value(CTdsType cType)
        {
            byte[] byValue;
            if (cType.IsPlp)
            {
                long lTotal = Long();
                if (lTotal == -1) return null;
                MemoryStream stream = new MemoryStream();
                int nChunk;
                while ((nChunk = Int()) != 0) stream.Write(Bytes(nChunk), 0, nChunk);
                byValue = stream.ToArray();
            }
            else if (cType.IsLongLength)
            {
                int nLength = Int();
                if (nLength == -1) return null;
                byValue = Bytes(nLength);
            }
            else if (cType.byType == CTdsType.INTN || cType.byType == CTdsType.BITN || cType.byType == CTdsType.FLTN || cType.byType == CTdsType.DATETIMN)
            {
                int nLength = Byte();
                if (nLength == 0) return null;
                byValue = Bytes(nLength);
            }
            else if (cType.byType == CTdsType.INT1 || cType.byType == CTdsType.BIT || cType.byType == CTdsType.INT2 || cType.byType == CTdsType.INT4 || cType.byType == CTdsType.INT8 || cType.byType == CTdsType.FLT8)
            {
                byValue = Bytes(cType.nMaxLength);
            }
            else
            {
                int nLength = UShort();
                if (nLength == 0xFFFF) return null;
                byValue = Bytes(nLength);
            }

            if (cType.IsText)
            {
                return cType.IsUnicode ? Encoding.Unicode.GetString(byValue) : Encoding.GetEncoding(1252).GetString(byValue);
            }
            if (cType.byType == CTdsType.BITN || cType.byType == CTdsType.BIT) return byValue[0] != 0;
            if (cType.byType == CTdsType.DATETIMN)
            {
                // Days since 1900, then three-hundredths of a second since midnight.
                return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(byValue, 0)).AddMilliseconds(BitConverter.ToUInt32(byValue, 4) / 0.3);
            }
            if (cType.byType == CTdsType.FLTN || cType.byType == CTdsType.FLT8) return byValue.Length == 8 ? BitConverter.ToDouble(byValue, 0) : BitConverter.ToSingle(byValue, 0);
            if (cType.byType == CTdsType.INTN || cType.byType == CTdsType.INT1 || cType.byType == CTdsType.INT2 || cType.byType == CTdsType.INT4 || cType.byType == CTdsType.INT8)
            {
                switch (byValue.Length)
                {
                    case 1: return byValue[0];
                    case 2: return BitConverter.ToInt16(byValue, 0);
                    case 4: return BitConverter.ToInt32(byValue, 0);
                    default: return BitConverter.ToInt64(byValue, 0);
                }
            }
            return byValue;
        }
    }

    /// <summary>Builds the tokens of an answer.</summary>
    public class CTdsWriter
    {
        private readonly MemoryStream stream = new MemoryStream();

        public byte[] ToArray() { return stream.ToArray(); }
        public void Byte(byte by) { stream.WriteByte(by); }
        public void Bytes(byte[] by) { stream.Write(by, 0, by.Length); }
        public void UShort(int n) { Bytes(BitConverter.GetBytes((ushort)n)); }
        public void Int(int n) { Bytes(BitConverter.GetBytes(n)); }
        public void Long(long l) { Bytes(BitConverter.GetBytes(l)); }
        public void BVarChar(string s) { Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public void UsVarChar(string s) { UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

        /// <summary>A token led by its own length in two bytes.</summary>
        private void Token(byte byToken, Action<CTdsWriter> fBody)
        {
            CTdsWriter cBody = new CTdsWriter();
            fBody(cBody);
            byte[] byBody = cBody.ToArray();
            Byte(byToken);
            UShort(byBody.Length);
            Bytes(byBody);
        }

        public void EnvChange(byte byType, string sNew, string sOld)
        {
            Token(0xE3, w => { w.Byte(byType); w.BVarChar(sNew); w.BVarChar(sOld); });
        }

        public void CollationChange()
        {
            Token(0xE3, w => { w.Byte(7); w.Byte(5); w.Bytes(CTdsType.DefaultCollation); w.Byte(0); });
        }

        public void LoginAck()
        {
            Token(0xAD, w => { w.Byte(1); w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); w.BVarChar("Microsoft SQL Server"); w.Bytes(new byte[] { 15, 0, 0x07, 0xD0 }); });
        }

        public void Message(bool bError, int nNumber, byte byClass, string sText, string sProcedure)
        {
            // Every message here carries state 1, the server name SqlServerStandIn and line number
            // 1, unlike SQL Server, which sends the error's own state, its instance name and the
            // line where the error arose.
            Token(bError ? (byte)0xAA : (byte)0xAB, w => { w.Int(nNumber); w.Byte(1); w.Byte(byClass); w.UsVarChar(sText); w.BVarChar("SqlServerStandIn"); w.BVarChar(sProcedure); w.Int(1); });
        }

        public const int DONE_MORE = 0x01, DONE_ERROR = 0x02, DONE_COUNT = 0x10, DONE_ATTN = 0x20;

        public void Done(byte byToken, int nStatus, long lRowCount)
        {
            Byte(byToken);
            UShort(nStatus);
            // The current-command field of every DONE token is the same fixed value here, whatever
            // statement ran, unlike SQL Server, which reports the command that produced the token.
            UShort(0xC1);
            Long(lRowCount);
        }

        public void ReturnStatus(int nValue)
        {
            Byte(0x79);
            Int(nValue);
        }

        public void TypeInfo(CTdsType cType)
        {
            Byte(cType.byType);
            if (cType.byType == CTdsType.INTN || cType.byType == CTdsType.BITN || cType.byType == CTdsType.FLTN || cType.byType == CTdsType.DATETIMN) Byte((byte)cType.nMaxLength);
            else if (cType.IsLongLength) Int(cType.nMaxLength);
            else if (cType.byType == CTdsType.INT1 || cType.byType == CTdsType.BIT || cType.byType == CTdsType.INT2 || cType.byType == CTdsType.INT4 || cType.byType == CTdsType.INT8 || cType.byType == CTdsType.FLT8) { }
            else UShort(cType.nMaxLength);
            if (cType.byCollation != null) Bytes(cType.byCollation);
        }

        public void ColumnMetadata(IList<string> aNames, IList<CTdsType> aTypes)
        {
            Byte(0x81);
            UShort(aNames.Count);
            for (int i = 0; i < aNames.Count; i++)
            {
                // Every column is sent with user type 0 and the same flags, whatever its
                // nullability or whether it is an identity or computed column, unlike SQL Server,
                // which sets these per column.
                Int(0);
                UShort(0x0001);
                TypeInfo(aTypes[i]);
                BVarChar(aNames[i]);
            }
        }

        public void ReturnValue(int nOrdinal, string sName, CTdsType cType, object oValue)
        {
            Byte(0xAC);
            UShort(nOrdinal);
            BVarChar(sName);
            Byte(0x01);
            Int(0);
            UShort(0x0001);
            if (cType.IsLongLength)
            {
                // A long value comes back as its varbinary(max) or nvarchar(max) form.
                cType = CTdsType.ForClr(cType.byType == CTdsType.IMAGE ? typeof(byte[]) : typeof(string));
            }
            TypeInfo(cType);
            Value(cType, oValue);
        }

        /// <summary>Writes a value in the given type; numbers and texts are converted as needed.</summary>
        public void Value(CTdsType cType, object oValue)
        {
            bool bNull = oValue == null || oValue is DBNull;
            if (cType.IsPlp)
            {
                if (bNull) { Long(-1); return; }
                byte[] byPlp = cType.IsText ? Encoding.Unicode.GetBytes(Convert.ToString(oValue)) : (byte[])oValue;
                Long(byPlp.Length);
                if (byPlp.Length > 0) { Int(byPlp.Length); Bytes(byPlp); }
                Int(0);
                return;
            }
            switch (cType.byType)
            {
                case CTdsType.INTN:
                    if (bNull) { Byte(0); return; }
                    Byte((byte)cType.nMaxLength);
                    stream.Write(BitConverter.GetBytes(Convert.ToInt64(oValue)), 0, cType.nMaxLength);
                    return;
                case CTdsType.BITN:
                    if (bNull) { Byte(0); return; }
                    Byte(1);
                    Byte(Convert.ToBoolean(oValue) ? (byte)1 : (byte)0);
                    return;
                case CTdsType.FLTN:
                    if (bNull) { Byte(0); return; }
                    Byte(8);
                    Bytes(BitConverter.GetBytes(Convert.ToDouble(oValue)));
                    return;
                case CTdsType.DATETIMN:
                    if (bNull) { Byte(0); return; }
                    DateTime dtValue = (DateTime)oValue;
                    Byte(8);
                    Int((dtValue.Date - new DateTime(1900, 1, 1)).Days);
                    Int((int)Math.Round(dtValue.TimeOfDay.TotalMilliseconds * 0.3));
                    return;
                default:
                    if (bNull) { UShort(0xFFFF); return; }
                    byte[] byValue;
                    if (cType.IsText)
                    {
                        byValue = Encoding.Unicode.GetBytes(Convert.ToString(oValue));
                    }
                    else
                    {
                        byValue = (byte[])oValue;
                    }
                    if (byValue.Length > cType.nMaxLength) Array.Resize(ref byValue, cType.nMaxLength);
                    UShort(byValue.Length);
                    Bytes(byValue);
                    return;
            }
        }
    }

    /// <summary>TDS packets: an 8-byte header, then up to the packet size of message data.</summary>
    public class CTdsPackets
    {
        private readonly NetworkStream cStream;
        public int nPacketSize = 4096;

        public CTdsPackets(NetworkStream stream) { cStream = stream; }

        /// <summary>Reads one message; returns its type, or -1 when the client has gone.</summary>
        public int Read(out byte[] byMessage)
        {
            MemoryStream stream = new MemoryStream();
            byte[] byHeader = new byte[8];
            int nType = -1;
            while (true)
            {
                if (!ReadFull(byHeader)) { byMessage = null; return -1; }
                nType = byHeader[0];
                int nLength = byHeader[2] * 0x100 + byHeader[3] - 8;
                byte[] byBody = new byte[nLength];
                if (!ReadFull(byBody)) { byMessage = null; return -1; }
                stream.Write(byBody, 0, nLength);
                if ((byHeader[1] & 0x01) != 0) break;
            }
            byMessage = stream.ToArray();
            return nType;
        }

        public void Write(byte byType, byte[] byMessage)
        {
            int nOffset = 0;
            byte byPacketID = 1;
            do
            {
                int nLength = Math.Min(nPacketSize - 8, byMessage.Length - nOffset);
                bool bLast = nOffset + nLength >= byMessage.Length;
                byte[] byPacket = new byte[nLength + 8];
                byPacket[0] = byType;
                byPacket[1] = bLast ? (byte)0x01 : (byte)0x00;
                byPacket[2] = (byte)((nLength + 8) / 0x100);
                byPacket[3] = (byte)((nLength + 8) % 0x100);
                // Bytes 4 and 5 of the header stay zero in this stub, unlike SQL Server, which
                // puts the session's process ID there.
                byPacket[6] = byPacketID++;
                Array.Copy(byMessage, nOffset, byPacket, 8, nLength);
                cStream.Write(byPacket, 0, byPacket.Length);
                nOffset += nLength;
            }
            while (nOffset < byMessage.Length);
        }

        private bool ReadFull(byte[] byBuffer)
        {
            int nRead = 0;
            while (nRead < byBuffer.Length)
            {
                int n = cStream.Read(byBuffer, nRead, byBuffer.Length - nRead);
                if (n <= 0) return false;
                nRead += n;
            }
            return true;
        }
    }
}
