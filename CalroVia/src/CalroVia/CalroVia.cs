/*
 * Gives the program one stateless entry point for reading, writing and checking each of its
 * settings files. Every method builds a fresh CXMLManagement from the folder path and a settings
 * object, then returns the bool result of that object's matching Read, Write or Check method.
 * oMessage is passed through by reference so the caller can report any text it carries. The
 * constructor overload is picked by the type of the settings object and, for CARRAYLIST lists, by
 * how many trailing false arguments follow it. CAgentLiveTest holds nothing beyond an empty
 * constructor.
 */
using System;
using System.Windows.Forms;

using SoltaBex;

namespace CalroVia
{
    /// <summary>
    /// Has no fields, so every call is independent and one instance behaves the same as many.
    /// </summary>
    public class CServiceCommon
    {
        #region " Constructors "

        /// <summary>
        /// Nothing to set up.
        /// </summary>
        public CServiceCommon()
        {
        }

        #endregion


        #region " DeviceConnection "

        /// <summary>
        /// With just a path and a CARRAYLIST, the plain device connection form of CXMLManagement is
        /// used, and the read below uses the same form.
        /// </summary>
        public bool WriteDeviceConnectionPropertiesFile(string sPath, CARRAYLIST DeviceConnectionProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, DeviceConnectionProperties);
            return cXMLManagement.WriteDeviceConnectionPropertiesFile(ref oMessage);
        }
        public bool ReadDeviceConnectionPropertiesFile(string sPath, CARRAYLIST DeviceConnectionProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, DeviceConnectionProperties);
            return cXMLManagement.ReadDeviceConnectionPropertiesFile(ref oMessage);
        }
        /// <summary>
        /// Only existence is checked, so no list is needed. The null is held in a CARRAYLIST
        /// variable so the call binds to the same constructor overload as the read and write
        /// methods, because a bare null would match several overloads.
        /// </summary>
        public bool CheckDeviceConnectionPropertiesFileExist(string sPath, ref Object oMessage)
        {
            CARRAYLIST CDeviceConnectionProperties = null;
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, CDeviceConnectionProperties);
            return cXMLManagement.CheckDeviceConnectionPropertiesFileExist(ref oMessage);
        }


        /// <summary>
        /// Passes the name CardRWConnectionProperties ahead of the path and then calls the device
        /// connection methods, so this list goes through the same code under that name.
        /// </summary>
        public bool WriteCardRWConnectionPropertiesFile(string sPath, CARRAYLIST DeviceConnectionProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement("CardRWConnectionProperties", sPath, DeviceConnectionProperties);
            return cXMLManagement.WriteDeviceConnectionPropertiesFile(ref oMessage);
        }
        public bool ReadCardRWConnectionPropertiesFile(string sPath, CARRAYLIST DeviceConnectionProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement("CardRWConnectionProperties", sPath, DeviceConnectionProperties);
            return cXMLManagement.ReadDeviceConnectionPropertiesFile(ref oMessage);
        }
        /// <summary>
        /// Existence check under the CardRWConnectionProperties name, using a typed null as in
        /// CheckDeviceConnectionPropertiesFileExist.
        /// </summary>
        public bool CheckCardRWConnectionPropertiesFileExist(string sPath, ref Object oMessage)
        {
            CARRAYLIST CDeviceConnectionProperties = null;
            CXMLManagement cXMLManagement = new CXMLManagement("CardRWConnectionProperties", sPath, CDeviceConnectionProperties);
            return cXMLManagement.CheckDeviceConnectionPropertiesFileExist(ref oMessage);
        }

        
        /// <summary>
        /// Same arrangement as the CardRW methods, under the name
        /// GuardAndPatrolDeviceConnectionProperties.
        /// </summary>
        public bool WriteGuardAndPatrolDeviceConnectionPropertiesFile(string sPath, CARRAYLIST DeviceConnectionProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement("GuardAndPatrolDeviceConnectionProperties", sPath, DeviceConnectionProperties);
            return cXMLManagement.WriteDeviceConnectionPropertiesFile(ref oMessage);
        }
        public bool ReadGuardAndPatrolDeviceConnectionPropertiesFile(string sPath, CARRAYLIST DeviceConnectionProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement("GuardAndPatrolDeviceConnectionProperties", sPath, DeviceConnectionProperties);
            return cXMLManagement.ReadDeviceConnectionPropertiesFile(ref oMessage);
        }
        /// <summary>
        /// Existence check under the GuardAndPatrolDeviceConnectionProperties name, again using a
        /// typed null to reach the named overload.
        /// </summary>
        public bool CheckGuardAndPatrolDeviceConnectionPropertiesFileExist(string sPath, ref Object oMessage)
        {
            CARRAYLIST CDeviceConnectionProperties = null;
            CXMLManagement cXMLManagement = new CXMLManagement("GuardAndPatrolDeviceConnectionProperties", sPath, CDeviceConnectionProperties);
            return cXMLManagement.CheckDeviceConnectionPropertiesFileExist(ref oMessage);
        }

        #endregion


        #region " StaticIDProperties "

        /// <summary>
        /// The single false argument sets this CARRAYLIST call apart from the device connection
        /// form. Read, write and check all pass it, so they use the same overload.
        /// </summary>
        public bool WriteStaticIDPropertiesFile(string sPath, CARRAYLIST StaticIDProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, StaticIDProperties, false);
            return cXMLManagement.WriteStaticIDPropertiesFile(ref oMessage);
        }
        public bool ReadStaticIDPropertiesFile(string sPath, CARRAYLIST StaticIDProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, StaticIDProperties, false);
            return cXMLManagement.ReadStaticIDPropertiesFile(ref oMessage);
        }
        /// <summary>
        /// Existence check with a typed null and the same trailing false as read and write.
        /// </summary>
        public bool CheckStaticIDPropertiesFileExist(string sPath, ref Object oMessage)
        {
            CARRAYLIST CStaticIDProperties = null;
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, CStaticIDProperties, false);
            return cXMLManagement.CheckStaticIDPropertiesFileExist(ref oMessage);
        }

        #endregion


        #region " ServiceOptions "

        /// <summary>
        /// A CServiceOptions argument selects the service options form. CMessageReport passes its
        /// existing options object to the read method and keeps using that object afterwards.
        /// </summary>
        public bool WriteServiceOptionsFile(string sPath, CServiceOptions ServiceOptions, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, ServiceOptions);
            return cXMLManagement.WriteServiceOptionsFile(ref oMessage);
        }
        public bool ReadServiceOptionsFile(string sPath, CServiceOptions ServiceOptions, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, ServiceOptions);
            return cXMLManagement.ReadServiceOptionsFile(ref oMessage);
        }
        /// <summary>
        /// The typed null picks the CServiceOptions overload. CMessageReport calls this before each
        /// read and logs oMessage when it returns false.
        /// </summary>
        public bool CheckServiceOptionsFileExist(string sPath, ref Object oMessage)
        {
            CServiceOptions CServiceOptions = null;
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, CServiceOptions);
            return cXMLManagement.CheckServiceOptionsFileExist(ref oMessage);
        }

        #endregion

        #region " NetworkConnectionProperty "

        /// <summary>
        /// Network settings travel as a single CNetworkConnectionProperties object, not as a
        /// CARRAYLIST list.
        /// </summary>
        public bool WriteNetworkConnectionPropertyFile(string sPath, CNetworkConnectionProperties NetworkConnectionProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, NetworkConnectionProperties);
            return cXMLManagement.WriteNetworkConnectionPropertyFile(ref oMessage);
        }
        public bool ReadNetworkConnectionPropertyFile(string sPath, CNetworkConnectionProperties NetworkConnectionProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, NetworkConnectionProperties);
            return cXMLManagement.ReadNetworkConnectionPropertyFile(ref oMessage);
        }
        /// <summary>
        /// The typed null reaches the network connection overload for the existence check.
        /// </summary>
        public bool CheckNetworkConnectionPropertyFileExist(string sPath, ref Object oMessage)
        {
            CNetworkConnectionProperties CNetworkConnectionProperties = null;
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, CNetworkConnectionProperties);
            return cXMLManagement.CheckNetworkConnectionPropertyFileExist(ref oMessage);
        }
        #endregion

        #region " AgentServiceProperties "

        /// <summary>
        /// CMessageReport reads this file from the program's startup folder when it is constructed
        /// and again whenever RefreshAgentServiceProperties runs.
        /// </summary>
        public bool WriteAgentServicePropertiesFile(string sPath, CAgentServiceProperties AgentServiceProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, AgentServiceProperties);
            return cXMLManagement.WriteAgentServicePropertiesFile(ref oMessage);
        }
        public bool ReadAgentServicePropertiesFile(string sPath, CAgentServiceProperties AgentServiceProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, AgentServiceProperties);
            return cXMLManagement.ReadAgentServicePropertiesFile(ref oMessage);
        }
        /// <summary>
        /// The typed null reaches the agent properties overload for the existence check.
        /// </summary>
        public bool CheckAgentServicePropertiesFileExist(string sPath, ref Object oMessage)
        {
            CAgentServiceProperties CAgentServiceProperties = null;
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, CAgentServiceProperties);
            return cXMLManagement.CheckAgentServicePropertiesFileExist(ref oMessage);
        }
        #endregion

        #region " CamerasProperties "

        /// <summary>
        /// Two trailing false arguments set the camera list apart from the device connection and
        /// static ID forms, which take zero and one.
        /// </summary>
        public bool WriteCamerasPropertiesFile(string sPath, CARRAYLIST CamerasProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, CamerasProperties, false, false);
            return cXMLManagement.WriteCamerasPropertiesFile(ref oMessage);
        }
        public bool ReadCamerasPropertiesFile(string sPath, CARRAYLIST CamerasProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, CamerasProperties, false, false);
            return cXMLManagement.ReadCamerasPropertiesFile(ref oMessage);
        }
        public bool CheckCamerasPropertiesFileExist(string sPath, ref Object oMessage)
        {
            CARRAYLIST CamerasProperties = null;
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, CamerasProperties, false, false);
            return cXMLManagement.CheckCamerasPropertiesFileExist(ref oMessage);
        }

        #endregion

        #region " FaceRecognitionConnectionProperties "

        /// <summary>
        /// Three trailing false arguments select the face recognition form; read, write and check
        /// all pass the same three.
        /// </summary>
        public bool WriteFaceRecognitionConnectionPropertiesFile(string sPath, CARRAYLIST FaceRecognitionConnectionProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, FaceRecognitionConnectionProperties, false, false, false);
            return cXMLManagement.WriteFaceRecognitionConnectionPropertiesFile(ref oMessage);
        }
        public bool ReadFaceRecognitionConnectionPropertiesFile(string sPath, CARRAYLIST FaceRecognitionConnectionProperties, ref Object oMessage)
        {
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, FaceRecognitionConnectionProperties, false, false, false);
            return cXMLManagement.ReadFaceRecognitionConnectionPropertiesFile(ref oMessage);
        }
        public bool CheckFaceRecognitionConnectionPropertiesFileExist(string sPath, ref Object oMessage)
        {
            CARRAYLIST FaceRecognitionConnectionProperties = null;
            CXMLManagement cXMLManagement = new CXMLManagement(sPath, FaceRecognitionConnectionProperties, false, false, false);
            return cXMLManagement.CheckFaceRecognitionConnectionPropertiesFileExist(ref oMessage);
        }

        #endregion
    }

    //***********************************************************
    public class CAgentLiveTest
    {
        /// <summary>
        /// Creates an instance with no state; the class declares nothing else.
        /// </summary>
        public CAgentLiveTest()
        {
        }
    }
}
