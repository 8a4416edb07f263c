using System;
using CalroVia;
using SoltaBex;

namespace PADataCenterCommon
{
    /// <summary>
    /// Links a device and one kind of its packets to a camera, whose snapshot is stored with the
    /// transaction.
    /// </summary>
    public class CDevicesCamerasLinkProperties
    {
        /// <summary>
        /// The packets that can take a snapshot: in/out data, the purse checks, and the parking
        /// login, entry and exit.
        /// </summary>
        public enum EPacketType : byte
        {
            StoreData,
            CheckAccount,
            CheckPassword,
            CheckFingerPrint,
            Login,
            VehicleInput,
            VehicleOutput,
        }

        public string sDeviceName;
        public DeviceType enDeviceType;
        public EPacketType enPacketType;
        public string sCameraName;
        public bool bReplaceCapturedImage;

        public CDevicesCamerasLinkProperties()
        {
            sDeviceName = "";
            enDeviceType = DeviceType.Unspecified;
            enPacketType = EPacketType.StoreData;
            sCameraName = "";
            bReplaceCapturedImage = false;
        }
    }

    /// <summary>
    /// The devices-cameras link file, with CServiceCommon's rules.
    /// </summary>
    public class CDevicesCamerasLink
    {
        private const string sFile = "DevicesCamerasLinkProperties";

        public bool CheckDevicesCamerasLinkPropertiesFileExist(string sPath, ref Object oMessage)
        {
            return CXMLManagement.ForList(sPath, sFile, null, typeof(CDevicesCamerasLinkProperties)).FileExist(ref oMessage);
        }

        public bool ReadDevicesCamerasLinkPropertiesFile(string sPath, CARRAYLIST DevicesCamerasLinkProperties, ref Object oMessage)
        {
            return CXMLManagement.ForList(sPath, sFile, DevicesCamerasLinkProperties, typeof(CDevicesCamerasLinkProperties)).Read(ref oMessage);
        }

        public bool WriteDevicesCamerasLinkPropertiesFile(string sPath, CARRAYLIST DevicesCamerasLinkProperties, ref Object oMessage)
        {
            return CXMLManagement.ForList(sPath, sFile, DevicesCamerasLinkProperties, typeof(CDevicesCamerasLinkProperties)).Write(ref oMessage);
        }
    }
}
