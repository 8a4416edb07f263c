using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace EllaDex
{
    /// <summary>
    /// Installs PADataCenter.exe as "Northwind Data Center Service", the name that the agent
    /// watches and that the client commands.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            ServiceProcessInstaller serviceProcessInstaller = new ServiceProcessInstaller();
            serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            ServiceInstaller serviceInstaller = new ServiceInstaller();
            serviceInstaller.DisplayName = "Northwind Data Center Service";
            serviceInstaller.ServiceName = "Northwind Data Center Service";
            serviceInstaller.StartType = ServiceStartMode.Automatic;
            this.Installers.AddRange(new Installer[] { serviceProcessInstaller, serviceInstaller });
        }
    }
}
