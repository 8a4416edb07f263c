/*
 * Hosts one Windows service that forwards its lifetime events to an agent object. Main hands a
 * single srvMain to ServiceBase.Run, which blocks while the service control manager drives it. The
 * constructor builds the agent, start and stop calls are relayed to it, and custom commands from
 * an admin tool trigger its refresh methods.
 */
using System.ComponentModel;
using System.ServiceProcess;
using CalroVia;
using System.Windows.Forms;
using TelvaFen;

#pragma warning disable 1591

namespace TelvaFen
{
    static class Program
    {
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new srvMain() 
			};
            // Blocks until the service has stopped.
            ServiceBase.Run(ServicesToRun);
        }
    }

    /// <summary>
    /// Class for Data Center Agent Service Main
    /// </summary>
    public class srvMain : ServiceBase
    {
        AgentService.CAgent cAgent;
        private System.ComponentModel.IContainer components = null;

        public srvMain()
        {
            InitializeComponent();
            // The agent exists before OnStart, so every later handler can use it without a null
            // check.
            cAgent = new AgentService.CAgent("Northwind Data Center Service", "Northwind Data Center Service Agent"); 
        }

        protected override void OnStart(string[] args)
        {
            cAgent.Start();
        }

        protected override void OnStop()
        {
            cAgent.Stop();
        }

        protected override void OnShutdown()
        {
            // The agent is stopped before it is disposed, so it halts its work while its resources
            // are still alive.
            cAgent.Stop();
            cAgent.Dispose();
        }

        //*********************************************************
        //Method name   : OnCustomCommand
        //Purpose       : refreshes agent settings on message from admin tool
        //Parameters    : command
        //*********************************************************/
        protected override void OnCustomCommand(int command)
        {
            // Any integer that matches none of the listed commands falls to default and is
            // ignored; the service control manager delivers only values from 128 to 255 here.
            switch ( (CustomAgentServiceCommand) command)
            {
                case CustomAgentServiceCommand.RefreshAgentServiceProperties:
                    cAgent.RefreshAgentServiceProperties();
                    break;
                case CustomAgentServiceCommand.TimeIntervalChanged:
                    cAgent.TimeIntervalChanged();
                    break;
                case CustomAgentServiceCommand.MessageLevelChanged:
                    cAgent.MessageLevelChanged();
                    break;
                default:
                    //do nothing
                    break;
            }
            return;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //*********************************************************
        //Method name   : InitializeComponent
        //Purpose       : Service settings
        //*********************************************************/
            private void InitializeComponent()
        {
            this.AutoLog = false;
            this.ServiceName = "srvMain";
            return;
        }

    }  // public class srvMain : ServiceBase
}  // namespace TelvaFen
