using System.Text;

namespace PADataCenterCommon
{
    /// <summary>
    /// Texts for the devices' displays, which show the DOS character set (code page 437).
    /// </summary>
    public class CMessageConvert
    {
        /// <summary>
        /// Each character becomes the character whose code is its DOS byte, so a caller can send
        /// (byte)c; a character the code page lacks becomes '?'.
        /// </summary>
        public string ConvertWinMessageToDosMessage(string sMessage)
        {
            byte[] byDos = Encoding.GetEncoding(437).GetBytes(sMessage);
            StringBuilder sbDos = new StringBuilder(byDos.Length);
            foreach (byte by in byDos)
            {
                sbDos.Append((char)by);
            }
            return sbDos.ToString();
        }
    }
}
