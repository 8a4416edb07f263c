// Stand-in for the hardware lock, a device plugged into the server that the lock check asks for
// the licence's key. No such device is here: the lock is never present.
namespace LicenseManager
{
    public static class CHardwareLock
    {
        public static bool IsPresent(string sHardwareLockKey, string sProductSerialNumber)
        {
            return false;
        }
    }
}
