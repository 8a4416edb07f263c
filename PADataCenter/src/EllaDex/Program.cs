/*
 * Runs srvMain as the process's only Windows service.
 */
using System.ServiceProcess;

namespace EllaDex
{
    static class Program
    {
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] { new srvMain() });
        }
    }
}
