/*
 * Holds the data format passed between the DLL and a module. CSendReceivedData is a sealed holder
 * of public fields: connection type, port number or IP address, payload, state and exception
 * details. Its constructor sets every field to a neutral default. CGlobal has no members beyond an
 * empty constructor.
 */
using System.IO.Ports;

namespace SoltaBex
{
    // DLL과 Module간의 전송시 Data의 형식은 CSendReceivedData에 의한다. //
    internal class CGlobal
    {
        public CGlobal() 
        {
        }
    }

    public sealed class CSendReceivedData
    {
        public ConnectionType enConnectionType;

        // For COM1 : 1 , COM2 : 2 , COM3 : 3 ... , COM49 : 49 ...

        public ushort usPortNumber;

        // For Ethernet //

        public string sIP;
        public bool bConnectAsClient;

        /// <summary>
        /// Starts as null rather than an empty array, so a reader must check for null before using
        /// the payload.
        /// </summary>
        public byte[] byData;
        public CommunicationCurrentState enCurrentState;
        public ExceptionType enExceptionType;
        public string sExceptionMessage;

        public CSendReceivedData()
        {
            enConnectionType = ConnectionType.None;
            usPortNumber = 0;
            sIP = "";
            bConnectAsClient = false;
            byData = null;
            enCurrentState = CommunicationCurrentState.Unspecified;
            enExceptionType = ExceptionType.None;
            sExceptionMessage = "";
        }
    }
}
