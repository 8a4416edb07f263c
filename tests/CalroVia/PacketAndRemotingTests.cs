/*
 * Checks the CCalviTroPacket byte layout by composing and extracting packets. It also checks the
 * host-to-client callbacks of CClientServerRemoteService, and how CIPBasedCameraSupport builds its
 * URL and reports errors. Composed bytes are handed to a second packet to extract, and the
 * remoting tests register lambdas per callback type to see what reaches them.
 */
using System.Collections.Generic;
using System.Net;
using CalroVia;
using SoltaBex;
using Xunit;

namespace Tests.CalroViaParts
{
    public class PacketAndRemotingTests
    {
        /// <summary>
        /// Composes the packet, gives its bytes to a fresh packet and extracts them, so every field
        /// checked afterwards came through the byte form.
        /// </summary>
        private static CCalviTroPacket RoundTrip(CCalviTroPacket cPacket)
        {
            Assert.True(cPacket.CompositePacket());
            CCalviTroPacket cRead = new CCalviTroPacket();
            cRead.byPacket = cPacket.byPacket;
            Assert.True(cRead.ExtractPacket());
            return cRead;
        }

        [Fact]
        public void Packets_with_and_without_the_header_read_back_their_fields_and_data()
        {
            CCalviTroPacket cPacket = new CCalviTroPacket();
            cPacket.usTransmitterID = 0x0412;
            cPacket.usReceiverID = 1;
            cPacket.byDeviceID = 7;
            cPacket.enCommandID = CCalviTroPacket.CalviTroCommand.UPLOAD_INOUT_CONTROL_DATA;
            cPacket.enResponseID = CCalviTroPacket.CalviTroResponse.ACK;
            cPacket.byData = new byte[] { 1, 2, 3 };
            Assert.True(cPacket.CompositePacket());
            // The expected bytes start with 0x0412 and 1, each low byte first, then the device ID
            // 7. The three data bytes come last, after eight header bytes.
            Assert.Equal(new byte[] { 0x12, 0x04, 0x01, 0x00, 0x07, 0x64, 0x00, 0x10, 1, 2, 3 }, cPacket.byPacket.ReadAllToByte());

            CCalviTroPacket cRead = RoundTrip(cPacket);
            // The read side is expected to report the written UPLOAD_INOUT_CONTROL_DATA and ACK
            // under the names gStoreInOutControlDataToDatabase and Ack.
            Assert.Equal(CCalviTroPacket.CalviTroCommand.gStoreInOutControlDataToDatabase, cRead.enCommandID);
            Assert.Equal(CCalviTroPacket.CalviTroResponse.Ack, cRead.enResponseID);
            Assert.Equal((ushort)1, cRead.usReceiverID);
            Assert.Equal(new byte[] { 1, 2, 3 }, cRead.byData);

            // A packet from transmitter 1023 with only data set. The data must survive the round
            // trip, and missing data must come back as null.
            CCalviTroPacket cShort = new CCalviTroPacket();
            cShort.usTransmitterID = 1023;
            cShort.byData = new byte[] { 9 };
            Assert.Equal(new byte[] { 9 }, RoundTrip(cShort).byData);
            cShort.byData = null;
            Assert.Null(RoundTrip(cShort).byData);
        }

        [Fact]
        public void A_headed_packet_shorter_than_its_header_does_not_extract()
        {
            CCalviTroPacket cPacket = new CCalviTroPacket();
            // Four bytes, fewer than the eight header bytes the headed packet above carries before
            // its data.
            cPacket.byPacket = new CARRAYLIST(new byte[] { 0x00, 0x04, 1, 2 });
            Assert.False(cPacket.ExtractPacket());
        }

        [Fact]
        public void The_service_state_and_a_completed_query_reach_the_callbacks_registered_for_them()
        {
            CClientServerRemoteService cService = new CClientServerRemoteService();
            List<CommunicationsInfo> aStates = new List<CommunicationsInfo>();
            List<CommunicationsInfo> aQueries = new List<CommunicationsInfo>();
            // Each registration is tied to one callback type, so each list should collect only the
            // raises of its own type.
            cService.RegisterHostToClient(info => aStates.Add(info), EHostToClientDelegateType.RefreshDataCenterServiceStatus);
            cService.RegisterHostToClient(info => aQueries.Add(info), EHostToClientDelegateType.QueryComplete);

            CDeviceServiceData cData = new CDeviceServiceData();
            cData.sDeviceName = "Gate 1";
            cData.enDeviceType = DeviceType.InOutControl;
            cData.sResponse = "{message_received_record_done}";
            // Two rounds, so each list is expected to hold two entries. The order in the object
            // arrays gives Value for the status, and TaskType, TaskState and DeviceServiceData for
            // a query.
            for (int i = 0; i < 2; i++)
            {
                cService.RaiseHostToClient(new object[] { (int)CommunicationCurrentState.Connected }, EHostToClientDelegateType.RefreshDataCenterServiceStatus);
                cService.RaiseHostToClient(new object[] { ETaskType.SynchronizationItem, ETaskState.Idle, cData }, EHostToClientDelegateType.QueryComplete);
            }

            Assert.Equal(2, aStates.Count);
            Assert.Equal((int)CommunicationCurrentState.Connected, aStates[0].Value);
            Assert.Equal(2, aQueries.Count);
            Assert.Equal(ETaskType.SynchronizationItem, aQueries[1].TaskType);
            Assert.Equal(ETaskState.Idle, aQueries[1].TaskState);
            Assert.Equal("Gate 1", aQueries[1].DeviceServiceData.sDeviceName);
        }

        [Fact]
        public void A_client_whose_callback_fails_is_dropped()
        {
            CClientServerRemoteService cService = new CClientServerRemoteService();
            int nCalls = 0;
            // The callback fails on its first call. A second raise must not reach it, so nCalls
            // stays 1.
            cService.RegisterHostToClient(info => { nCalls++; throw new System.Exception("gone"); }, EHostToClientDelegateType.RefreshDataCenterServiceStatus);
            cService.RaiseHostToClient(new object[] { 2 }, EHostToClientDelegateType.RefreshDataCenterServiceStatus);
            cService.RaiseHostToClient(new object[] { 2 }, EHostToClientDelegateType.RefreshDataCenterServiceStatus);
            Assert.Equal(1, nCalls);
        }

        [Fact]
        public void A_camera_URL_keeps_the_case_of_the_values_put_in_its_placeholders()
        {
            CCamerasProperties cCamera = new CCamerasProperties();
            // Port is never set, so the expected URL shows 80 in its place. The user name and
            // password keep their mixed case.
            cCamera.sURL = "http://<IP>:<Port>/snapshot.cgi?user=<UserName>&pwd=<Password>";
            cCamera.sIP = "127.0.0.1";
            cCamera.sUserName = "Admin";
            cCamera.sPassword = "Se7Ret";
            string sURL = "";
            Assert.True(new CIPBasedCameraSupport(cCamera).GetURL(ref sURL));
            Assert.Equal("http://127.0.0.1:80/snapshot.cgi?user=Admin&pwd=Se7Ret", sURL);
        }

        [Fact]
        public void A_camera_picture_that_its_handler_fails_on_is_reported_as_an_exception()
        {
            HttpListener cCamera;
            CCamerasProperties cProperties = new CCamerasProperties();
            cProperties.sURL = TestSupport.Camera(new byte[1000], out cCamera);
            CIPBasedCameraSupport cSupport = new CIPBasedCameraSupport(cProperties);
            List<EIPBasedCameraExceptionType> aErrors = new List<EIPBasedCameraExceptionType>();
            // The data handler fails every time, and the test expects that failure to reach the
            // exception event as ReadCallBackFailed.
            cSupport.IPBasedCameraDataReceivedEvent += (sName, streamData) => { throw new System.IO.IOException("The picture cannot be stored."); };
            // Errors arrive from another thread, so the list is locked both here and in the
            // WaitFor check.
            cSupport.IPBasedCameraExceptionEvent += (sName, enException, sMessage) => { lock (aErrors) aErrors.Add(enException); };
            cSupport.Snapshot();
            // Unhandled on the thread pool, the handler's exception would end the whole process.
            Assert.True(TestSupport.WaitFor(() => { lock (aErrors) return aErrors.Count > 0; }));
            Assert.Equal(EIPBasedCameraExceptionType.ReadCallBackFailed, aErrors[0]);
            cCamera.Stop();
        }
    }
}
