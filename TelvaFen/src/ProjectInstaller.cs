using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace TelvaFen
{
    /// <summary>
    /// Class for Project Installer
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components= null;
        private ServiceProcessInstaller serviceProcessInstaller;
        private ServiceInstaller serviceInstaller;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        //*********************************************************
        //Method name   : InitializeComponent
        //Purpose       : Install code
        //*********************************************************/
            private void InitializeComponent()
        {
            this.serviceProcessInstaller = new ServiceProcessInstaller();
            this.serviceInstaller = new ServiceInstaller();

            // Here you can set properties on serviceProcessInstaller or register event handlers
            this.serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller.Password = null;
            this.serviceProcessInstaller.Username = null;

            // Here you can set properties on serviceInstaller or register event handlers
            this.serviceInstaller.Description = "I am just an Agent!";
            this.serviceInstaller.DisplayName = "Northwind Data Center Service Agent";
            this.serviceInstaller.ServiceName = "Northwind Data Center Service Agent";
            this.serviceInstaller.StartType = ServiceStartMode.Automatic;
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller,
            this.serviceInstaller});

            return;

        }
        #endregion

        public ProjectInstaller()
            : base()
        {
            // The process and service installers must be in Installers before the install runs, so
            // this stays in the constructor.
            InitializeComponent();
        }

        //*********************************************************
        //Method name   : OnAfterInstall
        //Purpose       : Starts the service,
        //              : shows an error if it cannot be started,
        //              : but completes the installation
        //Parameters    : savedState - A System.Collections.IDictionary containing the
        //              : state of the computer before anything was installed
        //*********************************************************/
        protected override void OnAfterInstall(System.Collections.IDictionary savedState)
        {
            // This name must match the ServiceName set in InitializeComponent, or the controller
            // addresses a different service than the one just installed.
            ServiceController serviceController = new ServiceController("Northwind Data Center Service Agent");
            // DoEvents processes pending window messages on this thread around each blocking
            // service call.
            Application.DoEvents();
            try
            {
                Application.DoEvents();
                serviceController.Start();
                Application.DoEvents();
                // A service that does not reach Running within 30 seconds, such as one that ends at
                // once on a configuration error, ends the wait with a TimeoutException.
                serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                Application.DoEvents();
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is System.ServiceProcess.TimeoutException)
            {
                Application.DoEvents();
                // A failed start or the wait's timeout is reported and the installation still
                // completes; other exception types propagate.
                System.Windows.Forms.MessageBox.Show("Error, 'Northwind Data Center Service Agent' can not start automatically. Please start the Service manually.", "Starting Northwind Data Center Service Agent", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.DoEvents();
            }
            serviceController.Dispose();
            return;
        }


        //*********************************************************
        //Method name   : OnBeforeUninstall
        //Purpose       : Stops the running service
        //              : Shows an error, if service cannot be stopped,
        //              : but still uninstalls the service.
        //Parameters    : savedState - A System.Collections.IDictionary containing the
        //              : state of the computer before anything was installed
        //*********************************************************/
        protected override void OnBeforeUninstall(System.Collections.IDictionary savedState)
        {
            ServiceController serviceController = new ServiceController("Northwind Data Center Service Agent");
            Application.DoEvents();
            // Stop is only sent from Running or Paused; a stopped or pending service skips it and
            // uninstall proceeds.
            if (serviceController.Status == ServiceControllerStatus.Paused || serviceController.Status == ServiceControllerStatus.Running)
            {
                try
                {
                    Application.DoEvents();    
                    serviceController.Stop();
                    Application.DoEvents();
                    // This also waits at most 30 seconds for the service to report Stopped.
                    serviceController.WaitForStatus( ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                    Application.DoEvents();
                }
                catch (Exception ex) when (ex is InvalidOperationException || ex is System.ServiceProcess.TimeoutException)
                {
                    Application.DoEvents();
                    System.Windows.Forms.MessageBox.Show("Error, 'Northwind Data Center Service Agent' can not stop automatically. Please stop the Service manually.", "Stopping Northwind Data Center Service Agent", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Application.DoEvents();
                }
            }
            serviceController.Dispose();
            return;
        }
    }
}
