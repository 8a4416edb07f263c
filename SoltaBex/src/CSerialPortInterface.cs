namespace SoltaBex
{
   #region Delegates
   // I define the various serial port COM event to be delegates, so that
   // event code can call the custom's event code any time it wants once an 
   // event is triggered.
   public delegate void SerialPortDataReceivedEventDelegate(ushort usPortNumber, byte[] byData);

   /// <summary>
   /// Raised with the new state whenever the channel moves between connecting, dialing, connected,
   /// failed, timeout and disconnect states.
   /// </summary>
   public delegate void SerialPortChannelStateChangedEventDelegate(ushort usPortNumber, CommunicationCurrentState enNewState);

   public delegate void SerialPortExceptionEventDelegate(ushort usPortNumber, ExceptionType enException, string sMessage);

   /// <summary>
   /// Raised with true while a send job holds the port and with false when it ends.
   /// </summary>
   public delegate void SerialPortBusyStateChangedDelegate(ushort usPortNumber, bool bBusy);
   #endregion
}
