/*
 * Starts the Windows Forms application: it sets the UI culture from the current culture, exits
 * with a localized warning if another process of the same name is running, then runs frmMain.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;

namespace RaldeRio
{
    //============================================
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // Taking the formatting culture's name makes the resource lookups below load strings
            // for that culture.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Thread.CurrentThread.CurrentCulture.Name);
            //
            Process currentProcess = Process.GetCurrentProcess();
            Process[] allProcesses = Process.GetProcessesByName(currentProcess.ProcessName);
            // The list includes this process, so a count above one means another copy is running.
            if (allProcesses.Length > 1)
            {
                ResourceManager cRM = new ResourceManager("RaldeRio.Properties.RaldeRio", Assembly.GetExecutingAssembly());
                cRM.IgnoreCase = false;
                MessageBox.Show(cRM.GetObject("message_program_already_running").ToString(), cRM.GetObject("message_program_title").ToString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            //
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }
    }
}
