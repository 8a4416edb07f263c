/*
 * Windows service that hosts the data center. The constructor creates the device-service
 * connection, the synchronization manager, the remoting server, the scheduled tasks manager and
 * the lock checker, and wires their events. OnStart only starts status monitoring and asks the
 * license form to evaluate the license. The RegisterNewProduct callback, for the expected product
 * name, starts the remaining components and attaches the remote-call handlers. Synchronization
 * events go to the device connection. Device responses and status changes are pushed to remote
 * clients. A lost lock stops the service, and custom commands trigger rereads or recalculations.
 */
using System;
using System.ServiceProcess;
using System.ComponentModel;
using System.Windows.Forms;
using GetStarted;
using LicenseManager;
using CalroVia;
using PADataCenterCommon;
using System.Diagnostics;
using SoltaBex;
using PADataCenter;

namespace EllaDex
{
    public class srvMain : ServiceBase
    {
        private IContainer components;
        private CDeviceServiceConnection cDeviceServiceConnection;
        private CSynchronizationManagement cSynchronizationManagement;
        private CClientServerRemotingServer cClientServerRemotingServer;
        private CScheduleTasksManagement cScheduleTasksManagement;
        private CLockAliveCheck cLockAliveCheck;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// CanShutdown true makes Windows call OnShutdown at system shutdown. AutoLog false stops
        /// the base class from writing its own start/stop event log entries. ServiceName must match
        /// the installed service name.
        /// </summary>
        private void InitializeComponent()
        {
            AutoLog = false;
            CanShutdown = true;
            ServiceName = "srvMain";
        }

        public srvMain()
        {
            this.InitializeComponent();

            this.cDeviceServiceConnection = new CDeviceServiceConnection();
            this.cDeviceServiceConnection.DevicesResponseEvent += new CDeviceServiceConnection.DDevicesResponse(this.cDeviceServiceConnection_DevicesResponseEvent);
            this.cDeviceServiceConnection.ServiceStatusEvent += new CDeviceServiceConnection.DServiceStatus(this.cDeviceServiceConnection_ServiceStatusEvent);

           
            this.cSynchronizationManagement = new CSynchronizationManagement();
            // These handlers run after the manager's own empty ones and do the actual forwarding
            // to the device connection.
            this.cSynchronizationManagement.SynchronizeDevicesEvent += new CSynchronizationManagement.DSynchronizeDevices(this.cSynchronizationManagement_SynchronizeDevicesEvent);
            this.cSynchronizationManagement.SynchronizeTotalEvent += new CSynchronizationManagement.DSynchronizeDevices(this.cSynchronizationManagement_SynchronizeTotalEvent);
            this.cClientServerRemotingServer = new CClientServerRemotingServer();

            this.cScheduleTasksManagement = new CScheduleTasksManagement();

            this.cLockAliveCheck = new CLockAliveCheck();
            this.cLockAliveCheck.LockIsConnected += new EventHandler(this.cLockAliveCheck_LockIsConnected);
            this.cLockAliveCheck.LockIsLost += new EventHandler(this.cLockAliveCheck_LockIsLost);
        }

        /// <summary>
        /// RemoteService exists only after EstablishConnection, so both null checks are needed
        /// before the license is registered. The state travels as an int, and client call failures
        /// are swallowed so status monitoring keeps running.
        /// </summary>
        private void cDeviceServiceConnection_ServiceStatusEvent(CommunicationCurrentState enNewState)
        {
            if (this.cClientServerRemotingServer != null)
            {
                if (this.cClientServerRemotingServer.RemoteService != null)
                {
                    try
                    {
                        this.cClientServerRemotingServer.RemoteService.RaiseHostToClient(new object[] { (int)enNewState }, EHostToClientDelegateType.RefreshDataCenterServiceStatus);
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Each device response is packed into a CDeviceServiceData and sent to clients as a
        /// completed query, tagged as a synchronization item in the idle state.
        /// </summary>
        private void cDeviceServiceConnection_DevicesResponseEvent(string sDeviceName, DeviceType enDeviceType, CCalviTroPacket.CalviTroCommand enCommand, string sResponse)
        {
            if (this.cClientServerRemotingServer != null)
            {
                if (this.cClientServerRemotingServer.RemoteService != null)
                {
                    CDeviceServiceData oNewDataCenterData = new CDeviceServiceData();
                    oNewDataCenterData.sDeviceName = sDeviceName;
                    oNewDataCenterData.enDeviceType = enDeviceType;
                    oNewDataCenterData.enCommand = enCommand;
                    oNewDataCenterData.sResponse = sResponse;

                    try
                    {
                        this.cClientServerRemotingServer.RemoteService.RaiseHostToClient(
                            new object[] { ETaskType.SynchronizationItem, ETaskState.Idle, oNewDataCenterData },
                            EHostToClientDelegateType.QueryComplete);
                    }
                    catch
                    {

                    }
                }
            }
        }

        private void cSynchronizationManagement_SynchronizeTotalEvent(string sItemName, byte[] byData, ETargetType enTargetType, string sTargets, DeviceType enDeviceType, bool bLogMessage, string sFileName)
        {
            // byData is dropped because a total-synchronization request carries no payload.
            this.cDeviceServiceConnection.SynchronizeTotal(sItemName, enTargetType, sTargets, enDeviceType, bLogMessage, sFileName);
        }

        private void cSynchronizationManagement_SynchronizeDevicesEvent(string sItemName, byte[] byData, ETargetType enTargetType, string sTargets, DeviceType enDeviceType, bool bLogMessage, string sFileName)
        {
            this.cDeviceServiceConnection.SynchronizeDevices(sItemName, byData, enTargetType, sTargets, enDeviceType, bLogMessage, sFileName);
        }

        private void cLockAliveCheck_LockIsLost(object sender, EventArgs e)
        {
            // Stopping through the base class goes through OnStop, so every component is shut down
            // as for a normal stop.
            base.Stop();
        }

        private void cLockAliveCheck_LockIsConnected(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Only status monitoring starts here. Device work, synchronization, remoting, schedules
        /// and the lock check wait for the license form's RegisterNewProduct callback.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            this.cDeviceServiceConnection.StartServiceStatusMonitoring();

            frmLicense oNewfrmLicense = new frmLicense();
            oNewfrmLicense.ClearProductList += new EventHandler(this._frmLicense_ClearProductList);
            oNewfrmLicense.RegisterNewProduct += new EventHandler(this._frmLicense_RegisterNewProduct);
            oNewfrmLicense.EvaluateLicense();
        }

        private void _frmLicense_RegisterNewProduct(object sender, EventArgs e)
        {
            // The event arguments are cast to the license form's property type; this assumes the
            // form always raises this event with that type.
            frmLicense.CLicenseProperties oTempLicenseProperties = (frmLicense.CLicenseProperties)e;
            // The check is an exact, case-sensitive match on one product name; registrations for
            // any other product start nothing.
            if (oTempLicenseProperties.Product.Equals("CalviTroDataCenter"))
            {
                if (oTempLicenseProperties.CheckDeviceCount == true)
                {
                    this.cDeviceServiceConnection.Start(oTempLicenseProperties.NumberOfDevice);
                }
                else
                {
                    // When the license does not limit devices, -1 is passed instead of a device
                    // count.
                    this.cDeviceServiceConnection.Start(-1);
                }

                // The synchronization worker starts before the remote handlers are attached, so a
                // remote run or status request always finds a running manager.
                this.cSynchronizationManagement.Start();

                this.cClientServerRemotingServer.EstablishConnection();
                // These handlers must be attached after EstablishConnection, because RemoteService
                // is used directly here.
                this.cClientServerRemotingServer.RemoteService.GetSynchronizationStatusEvent += new CClientServerRemoteService.GetSynchronizationStatusEventDelegate(this.RemoteService_GetSynchronizationStatusEvent);
                this.cClientServerRemotingServer.RemoteService.RunSynchronizationItemEvent += new CClientServerRemoteService.RunSynchronizationItemEventDelegate(this.RemoteService_RunSynchronizationItemEvent);
                this.cClientServerRemotingServer.RemoteService.GetServiceStatusEvent += new CClientServerRemoteService.GetServiceStatusEventDelegate(this.RemoteService_GetServiceStatusEvent);

                this.cScheduleTasksManagement.Start();

                // The lock settings are copied from the license before Start so the first check
                // uses them.
                this.cLockAliveCheck.UseHardwareLock = oTempLicenseProperties.UseHardwareLock;
                this.cLockAliveCheck.HardwareLockKey = oTempLicenseProperties.HardwareLockKey;
                this.cLockAliveCheck.ProductSerialNumber = oTempLicenseProperties.ProductSerialNumber;
                this.cLockAliveCheck.Start();
            }
        }

        private void _frmLicense_ClearProductList(object sender, EventArgs e)
        {

        }

        private void RemoteService_RunSynchronizationItemEvent(string sSynchronizationName, byte[] byData)
        {
            this.cSynchronizationManagement.RunSynchronizationItemEvent(sSynchronizationName, byData);
        }

        private void RemoteService_GetSynchronizationStatusEvent(string sSynchronizationName)
        {
            this.cSynchronizationManagement.GetSynchronizationStatusEvent(sSynchronizationName);
        }

        private void RemoteService_GetServiceStatusEvent()
        {
            this.cDeviceServiceConnection.GetServiceStatus();
        }

        /// <summary>
        /// Stops status monitoring first so no status changes are pushed while the other components
        /// shut down.
        /// </summary>
        protected override void OnStop()
        {
            // Stop Services
            this.cDeviceServiceConnection.StopServiceStatusMonitoring();
            this.cDeviceServiceConnection.Stop();
            this.cSynchronizationManagement.Stop();
            this.cClientServerRemotingServer.ReleaseConnection();
            this.cScheduleTasksManagement.Stop();
            this.cLockAliveCheck.Stop();
        }

        protected override void OnPause()
        {
        }

        protected override void OnContinue()
        {
        }

        /// <summary>
        /// Unlike OnStop, this also disposes the device connection, synchronization manager and
        /// scheduled tasks, and it does not stop status monitoring separately.
        /// </summary>
        protected override void OnShutdown()
        {
            this.cDeviceServiceConnection.Stop();
            this.cDeviceServiceConnection.Dispose();

            this.cSynchronizationManagement.Stop();
            this.cSynchronizationManagement.Dispose();

            this.cClientServerRemotingServer.ReleaseConnection();

            this.cScheduleTasksManagement.Stop();
            this.cScheduleTasksManagement.Dispose();

            this.cLockAliveCheck.Stop();
        }

        protected override void OnCustomCommand(int command)
        {
            // Windows passes custom command codes in the range 128 to 255. The code is cast to
            // CustomServiceCommand, and values with no matching case are ignored.
            switch ((CustomServiceCommand)command)
            {
                case CustomServiceCommand.StartServiceStatusMonitoring:
                    this.cDeviceServiceConnection.StartServiceStatusMonitoring();
                    break;
                case CustomServiceCommand.StopServiceStatusMonitoring:
                    this.cDeviceServiceConnection.StopServiceStatusMonitoring();
                    break;
                case CustomServiceCommand.AboutCalviTroCompany:
                    // WriteEntry registers the "EllaDex.About" source in the Application log if it
                    // does not yet exist; the entry includes the running product version.
                    EventLog oEventLog = new System.Diagnostics.EventLog("Application", ".", "EllaDex.About");
                    string sEntry = "CalviTro Company\r\n" + "\t" + "www.datacenter.example\r\n" + "\t" + "it@datacenter.example\r\n" + "\t" + "Phone Number: +00 000 000 0000\r\n\r\n" + "Version " + Application.ProductVersion + "\r\n";
                    oEventLog.WriteEntry(sEntry, EventLogEntryType.Information, 0);
                    oEventLog.Dispose();
                    break;
                case CustomServiceCommand.RereadSynchronizationItems:
                    // Both reread commands only signal the synchronization worker, which reloads
                    // the files on its own thread.
                    this.cSynchronizationManagement.RereadSynchronizationItems();
                    break;
                case CustomServiceCommand.RereadSynchronizationOptions:
                    this.cSynchronizationManagement.RereadSynchronizationOptions();
                    break;
                case CustomServiceCommand.CalculateConnectionString:
                    // The device connection and the scheduled tasks each recompute their own
                    // connection string from the same command.
                    this.cDeviceServiceConnection.CalculateConnectionString();
                    this.cScheduleTasksManagement.CalculateConnectionString();
                    break;
                case CustomServiceCommand.RereadScheduleItems:
                    this.cScheduleTasksManagement.RereadScheduleItems();
                    break;
            }
        }

        protected override void OnSessionChange(System.ServiceProcess.SessionChangeDescription changeDescription)
        {

        }
    }
}
