using System;
using System.Threading;
using LicenseManager;

namespace EllaDex
{
    /// <summary>
    /// While the licence asks for the hardware lock, asks the lock every few seconds: LockIsConnected
    /// when it answers, LockIsLost once when it is not there, and then the check ends.
    /// </summary>
    public class CLockAliveCheck
    {
        public event EventHandler LockIsConnected;
        public event EventHandler LockIsLost;

        public bool UseHardwareLock;
        public string HardwareLockKey;
        public string ProductSerialNumber;

        /// <summary>Milliseconds between two checks.</summary>
        private const int nCheckInterval = 5000;

        private readonly AutoResetEvent _exitThreadEvent = new AutoResetEvent(false);

        public void Start()
        {
            if (!UseHardwareLock)
            {
                return;
            }
            _exitThreadEvent.Reset();
            Thread thCheck = new Thread(new ThreadStart(CheckLock));
            thCheck.IsBackground = true;
            thCheck.Start();
        }

        /// <summary>Safe on a check never started.</summary>
        public void Stop()
        {
            _exitThreadEvent.Set();
        }

        private void CheckLock()
        {
            do
            {
                if (!CHardwareLock.IsPresent(HardwareLockKey, ProductSerialNumber))
                {
                    if (LockIsLost != null)
                    {
                        LockIsLost(this, EventArgs.Empty);
                    }
                    return;
                }
                if (LockIsConnected != null)
                {
                    LockIsConnected(this, EventArgs.Empty);
                }
            }
            while (!_exitThreadEvent.WaitOne(nCheckInterval));
        }
    }
}
