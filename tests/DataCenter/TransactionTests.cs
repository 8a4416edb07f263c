/*
 * Sends device command packets through DeviceLine.Send to the gate, shop and lot devices, and
 * checks each reply against rows read back with SqlStandIn. Payloads are assembled with
 * DeviceLine.Bytes from plain numbers, BCD fields and ASCII text; card numbers and times travel as
 * BCD. Every test shares the byTime field. Requests that are handled answer with the NAK response
 * carrying data, while an entry the database cannot store is answered with See_CommandID_NAK;
 * refusals inside a command come back as a one-byte code.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using CalroVia;
using Tests.Database;
using Xunit;
using Command = CalroVia.CCalviTroPacket.CalviTroCommand;
using Response = CalroVia.CCalviTroPacket.CalviTroResponse;

namespace Tests.DataCenter
{
    /// <summary>Device transactions, from a packet injected at the device server to the row and the reply.</summary>
    public class TransactionTests
    {
        /// <summary>
        /// Six BCD bytes holding a date and time; the stored Date and Time asserted below are taken
        /// from them.
        /// </summary>
        private static readonly byte[] byTime = DeviceLine.Bcd(261213083005, 6);

        [Fact]
        public void A_card_entry_is_stored_and_the_device_gets_the_holders_names_and_its_image_chunks_are_stored_whole()
        {
            using (DeviceLine cLine = new DeviceLine())
            {
                SqlStandIn.Run("INSERT INTO tblCardHolder (CardID, FirstName, LastName) VALUES (12345678, 'Ada', 'Lovelace')");
                // The card number as five BCD bytes, then the time, then two trailing bytes.
                byte[] byEntry = DeviceLine.Bytes(DeviceLine.Bcd(12345678, 5), byTime, 0, 0);
                CCalviTroPacket cReply = cLine.Send(DeviceLine.usGate, Command.UPLOAD_INOUT_CONTROL_DATA, byEntry);

                Assert.Equal(Response.NAK, cReply.enResponseID);
                // The reply comes from transmitter 0xFFFF.
                Assert.Equal(0xFFFF, cReply.usTransmitterID);
                // The reply repeats the entry and then adds each name with a length byte before
                // it: 3 for the first name and 8 for the last.
                Assert.Equal(DeviceLine.Bytes(byEntry, 3, Encoding.ASCII.GetBytes("Ada"), 8, Encoding.ASCII.GetBytes("Lovelace")), cReply.byData);
                DataRow drEntry = SqlStandIn.Query("SELECT * FROM vewInOutData").Rows.Cast<DataRow>().Single();
                Assert.Equal(12345678L, drEntry["CardID"]);
                Assert.Equal("2026/12/13", drEntry["Date"]);
                Assert.Equal("08:30:05", drEntry["Time"]);
                Assert.Equal("Gate 1", drEntry["DeviceName"]);

                byte[] byImage = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
                // The 3000 image bytes go in two chunks of 1000 and 2000, the packets marked 2,0
                // and 2,1.
                cLine.Send(DeviceLine.usGate, Command.UPLOAD_INOUT_CONTROL_CAPTURED_IMAGE, DeviceLine.Bytes(DeviceLine.Bcd(12345678, 5), byTime, 2, 0, byImage.Take(1000).ToArray()), false);
                cLine.Send(DeviceLine.usGate, Command.UPLOAD_INOUT_CONTROL_CAPTURED_IMAGE, DeviceLine.Bytes(DeviceLine.Bcd(12345678, 5), byTime, 2, 1, byImage.Skip(1000).ToArray()), false);
                Assert.True(TestSupport.WaitFor(() => SqlStandIn.Query("SELECT * FROM vewInOutData").Rows[0]["CapturedImage"] is byte[]));
                // The stored image must equal all 3000 bytes, so the chunks must be joined in
                // order.
                Assert.Equal(byImage, (byte[])SqlStandIn.Query("SELECT * FROM vewInOutData").Rows[0]["CapturedImage"]);
            }
        }

        [Fact]
        public void An_unknown_card_is_stored_without_names_and_an_entry_that_cannot_be_stored_is_refused()
        {
            using (DeviceLine cLine = new DeviceLine())
            {
                byte[] byEntry = DeviceLine.Bytes(DeviceLine.Bcd(555, 5), byTime, 1, 0);
                CCalviTroPacket cReply = cLine.Send(DeviceLine.usGate, Command.UPLOAD_INOUT_CONTROL_DATA, byEntry);
                Assert.Equal(Response.NAK, cReply.enResponseID);
                // Because the card has no holder row, both name lengths are 0.
                Assert.Equal(DeviceLine.Bytes(byEntry, 0, 0), cReply.byData);

                // The same entry sent again cannot be stored and is refused, as is an entry
                // without its two trailing bytes, so only the first row exists.
                Assert.Equal(Response.See_CommandID_NAK, cLine.Send(DeviceLine.usGate, Command.UPLOAD_INOUT_CONTROL_DATA, byEntry).enResponseID);
                Assert.Equal(Response.See_CommandID_NAK, cLine.Send(DeviceLine.usGate, Command.UPLOAD_INOUT_CONTROL_DATA, DeviceLine.Bytes(DeviceLine.Bcd(555, 5), byTime)).enResponseID);
                Assert.Equal(1, SqlStandIn.Query("SELECT * FROM vewInOutData").Rows.Count);
            }
        }

        private static byte[] Payment(long lCardID, int nAmount)
        {
            // The amount goes as four big-endian bytes: 1200 gives 0, 0, 4, 176.
            return DeviceLine.Bytes(1, DeviceLine.Bcd(lCardID, 5), byTime, nAmount >> 24, (nAmount >> 16) & 0xFF, (nAmount >> 8) & 0xFF, nAmount & 0xFF, 0, 0x00, 1, 0, 0);
        }

        [Fact]
        public void An_electronic_purse_payment_charges_the_account_and_returns_the_balance_and_a_refused_one_does_not()
        {
            using (DeviceLine cLine = new DeviceLine())
            {
                SqlStandIn.Run("INSERT INTO tblCardHolder (CardID, FirstName, LastName, Credit) VALUES (777, 'Bo', 'Li', 5000)");
                CCalviTroPacket cReply = cLine.Send(DeviceLine.usShop, Command.GET_CARD_INFORMATION_UNDER_NEGATIVE_CONDITION, Payment(777, 1200));
                Assert.Equal(Response.NAK, cReply.enResponseID);
                // The balance 5000 - 1200 = 3800 comes back as the two bytes 14 and 216, followed
                // by the two names, each with its length before it.
                Assert.Equal(DeviceLine.Bytes(1, 0, 0, 3800 >> 8, 3800 & 0xFF, 0, 2, Encoding.ASCII.GetBytes("Bo"), 2, Encoding.ASCII.GetBytes("Li")), cReply.byData);
                // The purse row records the charge as a negative price.
                Assert.Equal(-1200L, SqlStandIn.Query("SELECT * FROM vewElectronicPurseData").Rows[0]["Price"]);

                // 9000 is more than the 3800 left and is refused with code 48; card 999 has no
                // holder and gets code 4. Neither payment changes the credit.
                Assert.Equal(new byte[] { 48 }, cLine.Send(DeviceLine.usShop, Command.GET_CARD_INFORMATION_UNDER_NEGATIVE_CONDITION, Payment(777, 9000)).byData);
                Assert.Equal(new byte[] { 4 }, cLine.Send(DeviceLine.usShop, Command.GET_CARD_INFORMATION_UNDER_NEGATIVE_CONDITION, Payment(999, 100)).byData);
                Assert.Equal(3800L, SqlStandIn.Query("SELECT * FROM tblCardHolder").Rows[0]["Credit"]);
            }
        }

        private static byte[] ParkingEntry(long lCardID, long lTime)
        {
            // The car number goes as eight ASCII bytes with its length before it, then eight zero
            // bytes, also with length 8.
            return DeviceLine.Bytes(2, DeviceLine.Bcd(lCardID, 5), DeviceLine.Bcd(lTime, 6), 0, 7, 0, 0, 0, 0, 0, 0, 0, 0, 8, Encoding.ASCII.GetBytes("12B34500"), 8, new byte[8], 0);
        }

        [Fact]
        public void A_parking_entry_and_exit_are_stored_with_the_stay_and_the_charge()
        {
            using (DeviceLine cLine = new DeviceLine())
            {
                SqlStandIn.Run("INSERT INTO tblCardHolder (CardID, FirstName, LastName, ParkingCredit) VALUES (4242, 'Cy', 'Ng', 10000)");
                // The first entry is answered 128 and the same card five minutes later 130, after
                // which one open stay remains, the one from 08:00:00.
                Assert.Equal(new byte[] { 128 }, cLine.Send(DeviceLine.usLot, Command.PAYING_PARK_COMMAND, ParkingEntry(4242, 261213080000)).byData);
                Assert.Equal(new byte[] { 130 }, cLine.Send(DeviceLine.usLot, Command.PAYING_PARK_COMMAND, ParkingEntry(4242, 261213080500)).byData);
                DataRow drStay = SqlStandIn.Query("SELECT * FROM vewParkingData WHERE (InUsed = 1)").Rows.Cast<DataRow>().Single();
                Assert.Equal("08:00:00", drStay["InTime"]);
                Assert.Equal("12B34500", drStay["CarNumber"]);

                // This exit comes 150 minutes after the entry.
                CCalviTroPacket cReply = cLine.Send(DeviceLine.usLot, Command.PAYING_PARK_COMMAND, DeviceLine.Bytes(3, DeviceLine.Bcd(4242, 5), DeviceLine.Bcd(261213103000, 6), 0, 1, 0, 0, 0));
                Assert.Equal(Response.NAK, cReply.enResponseID);
                Assert.Equal(176, cReply.byData[0]);
                DataRow drLeft = SqlStandIn.Query("SELECT * FROM vewParkingData").Rows.Cast<DataRow>().Single();
                Assert.Equal(150, drLeft["Duration"]);
                // The 3000 charged for the 150-minute stay is taken from the parking credit, 10000
                // - 3000 = 7000, and the stay is closed with InUsed 0.
                Assert.Equal(3000L, drLeft["Price"]);
                Assert.Equal((short)0, drLeft["InUsed"]);
                Assert.Equal(7000L, SqlStandIn.Query("SELECT * FROM tblCardHolder").Rows[0]["ParkingCredit"]);

                // A second exit, with no stay left open, gets code 177.
                Assert.Equal(new byte[] { 177 }, cLine.Send(DeviceLine.usLot, Command.PAYING_PARK_COMMAND, DeviceLine.Bytes(3, DeviceLine.Bcd(4242, 5), DeviceLine.Bcd(261213110000, 6), 0, 1, 0, 0, 0)).byData);
            }
        }

        [Fact]
        public void A_parking_user_logs_in_and_the_lot_settings_are_read()
        {
            using (DeviceLine cLine = new DeviceLine())
            {
                SqlStandIn.Run("INSERT INTO tblParkingUser (UserCode, UserName, Password) VALUES (17, 'Gate Keeper', '1234')");
                // User code 17 is sent with password bytes 1, 2, 3, 4 padded by four 0xFF; the
                // reply ends with the user name and its length, 11.
                Assert.Equal(DeviceLine.Bytes(6, 9, 11, Encoding.ASCII.GetBytes("Gate Keeper")), cLine.Send(DeviceLine.usLot, Command.PAYING_PARK_COMMAND, DeviceLine.Bytes(1, 0, 17, 1, 2, 3, 4, 0xFF, 0xFF, 0xFF, 0xFF)).byData);
                // A wrong password is answered with code 8 and records no login, so the login view
                // holds one row.
                Assert.Equal(new byte[] { 8 }, cLine.Send(DeviceLine.usLot, Command.PAYING_PARK_COMMAND, DeviceLine.Bytes(1, 0, 17, 9, 9, 9, 9, 0xFF, 0xFF, 0xFF, 0xFF)).byData);
                Assert.Equal(1, SqlStandIn.Query("SELECT * FROM vewParkingUserLoginData").Rows.Count);

                // Sent with no data; the reply ends with the lot name and its length, 7.
                Assert.Equal(DeviceLine.Bytes(80, 0, 100, 0, 15, 0, 0, 0, 0, 7, Encoding.ASCII.GetBytes("Parking")), cLine.Send(DeviceLine.usLot, Command.READ_PARKING_TABLE_SETTINGS, null).byData);
            }
        }

        [Fact]
        public void A_credit_table_record_is_stored_and_acknowledged_and_the_end_of_the_table_is_answered()
        {
            using (DeviceLine cLine = new DeviceLine())
            {
                // Two lines in one packet: each is stored and acknowledged to the device.
                CCalviTroPacket cReply = cLine.Send(DeviceLine.usGate, Command.DOWNLOAD_IN_OUT_CONTROL_CREDIT_TABLE, DeviceLine.Bytes(1, 110, 0, DeviceLine.Bcd(31, 5), byTime, 1, 0, DeviceLine.Bcd(32, 5), byTime, 1, 0));
                Assert.Equal(Response.NAK, cReply.enResponseID);
                // Each stored line sends its own packet back to the gate, so two lines give two
                // packets.
                Assert.True(TestSupport.WaitFor(() => { lock (cLine.aToDevices) return cLine.aToDevices.Count(c => c.usReceiverID == DeviceLine.usGate) == 2; }));
                Assert.Equal(new[] { 31L, 32L }, SqlStandIn.Query("SELECT * FROM vewInOutData ORDER BY CardID").Rows.Cast<DataRow>().Select(r => (long)r["CardID"]));

                // A line already stored is done; one the database cannot store (a 13th month) is
                // refused, for the device to send again, as is such a line of a counter's credit.
                Assert.Equal(Response.NAK, cLine.Send(DeviceLine.usGate, Command.DOWNLOAD_IN_OUT_CONTROL_CREDIT_TABLE, DeviceLine.Bytes(1, 110, 0, DeviceLine.Bcd(31, 5), byTime, 1, 0)).enResponseID);
                byte[] byNoSuchDate = DeviceLine.Bcd(261313083005, 6);
                Assert.Equal(Response.See_CommandID_NAK, cLine.Send(DeviceLine.usGate, Command.DOWNLOAD_IN_OUT_CONTROL_CREDIT_TABLE, DeviceLine.Bytes(1, 110, 0, DeviceLine.Bcd(33, 5), byNoSuchDate, 1, 0)).enResponseID);
                Assert.Equal(Response.See_CommandID_NAK, cLine.Send(DeviceLine.usGate, Command.DOWNLOAD_IN_OUT_CONTROL_CREDIT_TABLE, DeviceLine.Bytes(1, 130, 0, DeviceLine.Bcd(33, 5), byNoSuchDate, 0, 0, 0, 100, 0, 1, 0)).enResponseID);
                // A lone 0 ends the table, and it is acknowledged.
                Assert.Equal(Response.NAK, cLine.Send(DeviceLine.usGate, Command.DOWNLOAD_IN_OUT_CONTROL_CREDIT_TABLE, new byte[] { 0 }).enResponseID);
            }
        }

        [Fact]
        public void A_device_linked_to_a_camera_gets_its_snapshot_stored()
        {
            byte[] bySnapshot = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            HttpListener cCamera;
            // The camera serves bySnapshot over HTTP and is stopped only after the line has been
            // disposed.
            using (DeviceLine cLine = new DeviceLine(TestSupport.Camera(bySnapshot, out cCamera)))
            {
                CARRAYLIST aLinks = new CARRAYLIST();
                PADataCenterCommon.CDevicesCamerasLinkProperties cLink = new PADataCenterCommon.CDevicesCamerasLinkProperties();
                cLink.sDeviceName = "Gate 1";
                cLink.enDeviceType = SoltaBex.DeviceType.InOutControl;
                // StoreData links the stored entries of Gate 1 to Camera 1.
                cLink.enPacketType = PADataCenterCommon.CDevicesCamerasLinkProperties.EPacketType.StoreData;
                cLink.sCameraName = "Camera 1";
                aLinks.Add(cLink);
                object oMessage = null;
                // The link file is written after the line is running, and the entry that follows
                // is still served by it.
                new PADataCenterCommon.CDevicesCamerasLink().WriteDevicesCamerasLinkPropertiesFile(System.Windows.Forms.Application.StartupPath, aLinks, ref oMessage);

                cLine.Send(DeviceLine.usGate, Command.UPLOAD_INOUT_CONTROL_DATA, DeviceLine.Bytes(DeviceLine.Bcd(88, 5), byTime, 0, 0));
                Assert.True(TestSupport.WaitFor(() => SqlStandIn.Query("SELECT * FROM vewInOutDataImage").Rows.Count == 1));
                DataRow drImage = SqlStandIn.Query("SELECT * FROM vewInOutDataImage").Rows[0];
                Assert.Equal("Camera 1", drImage["CameraName"]);
                // The whole snapshot must land in CapturedImage2 of the image view, in a row
                // carrying the camera name.
                Assert.Equal(bySnapshot, (byte[])drImage["CapturedImage2"]);
            }
            cCamera.Stop();
        }
    }
}
