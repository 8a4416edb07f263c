/*
 * Declares the connection states and the callback signatures the network connection events use to
 * report received bytes, state changes, errors and status.
 */
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Forms;

using System.Runtime.Serialization.Formatters.Binary;

namespace RaldeRio
{
    /// <summary>
    /// Byte-backed, with Unspecified as 0, so a fresh field starts there; CServiceMonitoring's
    /// constructor also sets it explicitly.
    /// </summary>
    public enum CommunicationCurrentState : byte
    {
        Unspecified,
        Connecting,
        Connected,
        Disconnecting,
        Disconnected,
        Timeout,
        Failed,
        Dialing,
    }

    //////////////////////////////////////////////////////////////////////////////////////
    // Events
    //
    public delegate void NetworkConnectionDataReceivedEventDelegate(ushort usPortNumber, string sIP, byte[] byData);
    public delegate void NetworkConnectionChannelStateChangedEventDelegate(ushort usPortNumber, string sIP, CommunicationCurrentState enNewState);
    public delegate void NetworkConnectionErrorEventDelegate(ushort usServerPortNumber, ushort usClientPortNumber, string sClientIP);
    public delegate void NetworkConnectionChannelStateChangedExtendedEventDelegate(ushort usServerPortNumber, ushort usClientPortNumber, string sClientIP, CommunicationCurrentState enNewState);

    /// <summary>
    /// This is the only signature here that passes the Socket itself to the handler.
    /// </summary>
    public delegate void NetworkConnectionStatusEventDelegate(ushort usServerPortNumber, ushort usClientPortNumber, string sClientIP, CommunicationCurrentState enNewState, Socket cSocket);

}
