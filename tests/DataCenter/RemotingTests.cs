/*
 * Checks the service's remote object end to end through the client's remoting class. The test
 * writes one synchronization item for the gate, starts a DeviceLine, connects a client and
 * registers two sink callbacks for query completions and service status. It then runs the item and
 * checks the packet the gate receives, plays the gate's busy answer and checks the completed query
 * the client is told of. Next it asks for the gate's status and the service state, and finally
 * stops the device server to see a state change reach the sink.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalroVia;
using PADataCenterCommon;
using SoltaBex;
using Xunit;

namespace Tests.DataCenter
{
    /// <summary>The service's remote object over IPC, reached as the client reaches it.</summary>
    public class RemotingTests
    {
        [Fact]
        public void A_remote_client_runs_an_item_asks_for_its_status_and_the_service_state_and_is_told_the_results()
        {
            // Written before DeviceLine starts the service, so the Gate item is in place when the
            // service starts.
            TimetableTests.WriteSynchronization(TimetableTests.Item("Gate", ETargetType.StaticID, "1100", DeviceType.Unspecified));
            using (DeviceLine cLine = new DeviceLine())
            {
                List<CommunicationsInfo> aTold = new List<CommunicationsInfo>();
                CallbackSink cSink = new CallbackSink();
                // Both callbacks add to one list, and each wait below picks its entry by
                // DelegateType.
                cSink.CommandResponseEvent += i => { lock (aTold) aTold.Add(i); };
                cSink.DeviceServiceMonitoringEvent += i => { lock (aTold) aTold.Add(i); };
                int nConnected = 0;
                RaldeRio.CClientServerRemotingClient cClient = new RaldeRio.CClientServerRemotingClient();
                cClient.ConnectionEstablishedEvent += (s, e) => nConnected++;
                cClient.EstablishConnection();
                try
                {
                    Assert.True(TestSupport.WaitFor(() => nConnected > 0));
                    // The connection is reported once, not on every tick of the client's worker.
                    System.Threading.Thread.Sleep(500);
                    Assert.Equal(1, nConnected);
                    CClientServerRemoteService cRemote = cClient.RemoteService;
                    cRemote.RegisterHostToClient(cSink.DeviceServiceMonitoring, EHostToClientDelegateType.RefreshDataCenterServiceStatus);
                    cRemote.RegisterHostToClient(cSink.CommandResponse, EHostToClientDelegateType.QueryComplete);
                    // Waits for the first recorded packet sent to the gate with the given command.
                    Func<CCalviTroPacket.CalviTroCommand, CCalviTroPacket> ToGate = enCommand =>
                    {
                        CCalviTroPacket cSent = null;
                        TestSupport.WaitFor(() => { lock (cLine.aToDevices) cSent = cLine.aToDevices.FirstOrDefault(c => c.usReceiverID == DeviceLine.usGate && c.enCommandID == enCommand); return cSent != null; });
                        return cSent;
                    };

                    cRemote.RunSynchronizationItem("Gate", new byte[] { 5 });
                    // The data byte passed to the remote call must arrive unchanged in the packet
                    // sent to the gate.
                    Assert.Equal(new byte[] { 5 }, ToGate(CCalviTroPacket.CalviTroCommand.P_CMD_SYNCHRONIZE).byData);
                    // The device's answer comes back to the client as a completed query.
                    cLine.Send(DeviceLine.usGate, CCalviTroPacket.CalviTroCommand.P_CMD_SYNCHRONIZE, null, false, CCalviTroPacket.CalviTroResponse.DeviceIsBusy);
                    CommunicationsInfo cCompleted = null;
                    Assert.True(TestSupport.WaitFor(() => { lock (aTold) cCompleted = aTold.FirstOrDefault(i => i.DelegateType == EHostToClientDelegateType.QueryComplete); return cCompleted != null; }));
                    Assert.Equal(ETaskType.SynchronizationItem, cCompleted.TaskType);
                    Assert.Equal("Gate 1", cCompleted.DeviceServiceData.sDeviceName);
                    // The response reaches the client as a message key in braces, not as display
                    // text.
                    Assert.Equal("{message_DeviceIsBusy}", cCompleted.DeviceServiceData.sResponse);

                    cRemote.GetSynchronizationStatus("Gate");
                    // Asking for the item's status makes the service send the gate a record
                    // restore command.
                    Assert.NotNull(ToGate(CCalviTroPacket.CalviTroCommand.P_CMD_RECORD_RESTORE_DATA_4M));

                    // The state the service is in reaches the sink registered for it,
                    cRemote.GetServiceStatus();
                    CommunicationsInfo cState = null;
                    Assert.True(TestSupport.WaitFor(() => { lock (aTold) cState = aTold.FirstOrDefault(i => i.DelegateType == EHostToClientDelegateType.RefreshDataCenterServiceStatus); return cState != null; }));
                    // Value carries the service state as an int.
                    Assert.Equal((int)CommunicationCurrentState.Connected, cState.Value);
                    // and so does each change of it: the device server goes away.
                    cLine.cServer.Stop();
                    // Any state other than Connected after the stop passes; the exact state is not
                    // checked.
                    Assert.True(TestSupport.WaitFor(() => { lock (aTold) return aTold.Any(i => i.DelegateType == EHostToClientDelegateType.RefreshDataCenterServiceStatus && i.Value != (int)CommunicationCurrentState.Connected); }));
                }
                finally
                {
                    // Released in finally so the connection ends even when an assertion fails.
                    cClient.ReleaseConnection();
                }
            }
        }
    }
}
