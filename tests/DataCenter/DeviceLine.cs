/*
 * Sets up a running data center service wired to a device server that holds three devices and one
 * camera, and lets a test act as a device. The constructor attaches a fresh database, writes
 * settings naming a free monitoring port and the device server's port, loads the device list and
 * starts the server. It then starts the service and waits until the service has read all four
 * entries. Send clears the replies recorded so far, injects a packet as if from a device and
 * returns the first recorded reply addressed to that device. Dispose halts the service, stops the
 * server and deletes the settings files from the startup folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalroVia;
using Tests.Database;

namespace Tests.DataCenter
{
    /// <summary>
    /// The data center service started behind the licence, with the product's database attached
    /// at the SQL Server stand-in and the device server stand-in holding three devices and a camera:
    /// packets injected as from a device, and the replies the devices get.
    /// </summary>
    class DeviceLine : IDisposable
    {
        /// <summary>
        /// These IDs match the device numbers in the list the constructor writes.
        /// </summary>
        public const ushort usGate = 1100, usShop = 1200, usLot = 1300;
        public readonly DeviceServer.CDeviceServer cServer = new DeviceServer.CDeviceServer();
        public readonly ServiceHost cService;
        /// <summary>
        /// Every packet the server sends to a device, appended on the server's thread, so every
        /// read and write takes its lock.
        /// </summary>
        public readonly List<CCalviTroPacket> aToDevices = new List<CCalviTroPacket>();

        public DeviceLine(string sCameraUri = "http://127.0.0.1:1/snapshot.jpg")
        {
            SqlStandIn.AttachFresh();
            ushort usDeviceServerPort = TestSupport.FreePort();
            ServiceHost.WriteSettings(TestSupport.FreePort(), usDeviceServerPort);
            string sList = Path.Combine(TestSupport.TempFolder(), "list.txt");
            // Each device line gives an ID, a type, a transport and a name; the camera line
            // carries the URI passed to the constructor.
            File.WriteAllLines(sList, new[] { "device|1100|InOutControl|TCP|Gate 1", "device|1200|ElectronicPurse|TCP|Shop", "device|1300|Parking|TCP|Lot", "camera|1|Camera 1|" + sCameraUri + "|||" });
            cServer.ReadList(sList);
            // Subscribed before Start so no packet sent to a device is missed.
            cServer.PacketToDevice += c => { lock (aToDevices) aToDevices.Add(c); };
            cServer.Start(usDeviceServerPort);

            cService = new ServiceHost();
            cService.StartBehindLicence();
            object oDeviceService = cService.Part<PADataCenter.CDeviceServiceConnection>("cDeviceServiceConnection");
            // Reads the service's private device and camera lists by reflection and waits for
            // three and one, so a test does not send before the service knows the devices.
            TestSupport.WaitFor(() => ((CARRAYLIST)ServiceHost.Field(oDeviceService, "aDeviceProperty")).Count == 3 && ((CARRAYLIST)ServiceHost.Field(oDeviceService, "aCameraProperty")).Count == 1);
        }

        public void Dispose()
        {
            // The service is halted before the server stops, so it is no longer connected when the
            // server goes away.
            cService.Halt();
            cServer.Stop();
            TestSupport.DeleteStartupFiles("ServiceOptions.xml", "NetworkConnectionProperties.xml", "DevicesCamerasLinkProperties.xml",
                "SynchronizationTimeTableProperties.xml", "SynchronizationProperties.xml", "ScheduleTasksItems.xml");
        }

        /// <summary>A card number or a time as the devices send it: two decimal digits a byte.</summary>
        public static byte[] Bcd(long lValue, int nBytes)
        {
            byte[] byBcd = new byte[nBytes];
            // Fills from the last byte, two decimal digits per byte: Bcd(1234, 3) gives 0x00,
            // 0x12, 0x34; digits beyond the given width are dropped.
            for (int i = nBytes - 1; i >= 0; i--, lValue /= 100)
            {
                byBcd[i] = (byte)(lValue % 100 / 10 * 16 + lValue % 10);
            }
            return byBcd;
        }

        public static byte[] Bytes(params object[] oParts)
        {
            // Each part is either a byte array taken whole or one value converted to a single
            // byte; Convert.ToByte throws for values outside 0 to 255.
            return oParts.SelectMany(o => o is byte[] ? (byte[])o : new[] { Convert.ToByte(o) }).ToArray();
        }

        /// <summary>Sends a device's packet and returns the reply that device gets, or null.</summary>
        public CCalviTroPacket Send(ushort usDevice, CCalviTroPacket.CalviTroCommand enCommand, byte[] byData, bool bReplyExpected = true,
            CCalviTroPacket.CalviTroResponse enResponse = CCalviTroPacket.CalviTroResponse.ACK)
        {
            // Clearing first means a reply found later belongs to this send.
            lock (aToDevices) aToDevices.Clear();
            CCalviTroPacket cPacket = new CCalviTroPacket();
            cPacket.usTransmitterID = usDevice;
            cPacket.usReceiverID = 0xFFFF;
            cPacket.enCommandID = enCommand;
            cPacket.enResponseID = enResponse;
            cPacket.byData = byData;
            // Builds byPacket from the fields set above, so it must run after them and before the
            // injection.
            cPacket.CompositePacket();
            cServer.Inject(cPacket.byPacket.ReadAllToByte());
            CCalviTroPacket cReply = null;
            // Waits 10 seconds when a reply is expected and 1.5 seconds otherwise; after a timeout
            // cReply is still null.
            TestSupport.WaitFor(() => { lock (aToDevices) cReply = aToDevices.FirstOrDefault(c => c.usReceiverID == usDevice); return cReply != null; }, bReplyExpected ? 10000 : 1500);
            return cReply;
        }
    }
}
