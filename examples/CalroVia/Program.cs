using System;
using System.Windows.Forms;

namespace CalroViaExample
{
    /// <summary>
    /// Opens the agent properties dialog for the agent service, as the admin tool would. The
    /// dialog reads and writes the agent settings beside this program, where the agent service
    /// (TelvaFen.exe, built into the same folder) reads them.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new AgentService.frmAgentServiceProperties("Northwind Data Center Service Agent"));
        }
    }
}
