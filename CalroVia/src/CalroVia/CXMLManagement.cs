/*
 * Maps settings objects to XML files and back by reflection: each public instance field becomes an
 * element named after the field, holding its invariant-culture text. A constructor or one of the
 * static factories fixes the file path and either a list with its element type or a single object.
 * The public per-kind methods and the settings classes of PADataCenterCommon then call the shared
 * FileExist, Write and Read, which branch only on whether an element type was set. Write builds
 * the whole document in memory and saves it in one step. Read converts every value first and only
 * then changes the caller's object or list.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace CalroVia
{
    /// <summary>
    /// Reads and writes one settings file kind in the folder it is given. Each kind has its own
    /// XML file; every public field of a settings object is one element named after the field.
    /// Read fills the caller's object or list, Write saves it, Check...Exist tells whether the file
    /// is there. Whenever a method returns false, oMessage holds the reason ("" when there is
    /// nothing to report, as for a file that does not exist yet).
    /// </summary>
    public class CXMLManagement
    {
        #region " General Variable Declarations "

        /// <summary>
        /// Full path: the folder given joined with the kind and ".xml", for example
        /// "CamerasProperties.xml".
        /// </summary>
        private string sFileName;
        /// <summary>
        /// The caller's list, which Read fills in place; it is set only for list kinds.
        /// </summary>
        private CARRAYLIST aItems;
        /// <summary>
        /// Element type of a list kind; null marks a settings kind, and Write and Read choose their
        /// branch on it.
        /// </summary>
        private Type tItemType;
        /// <summary>
        /// The caller's single settings object, set only for settings kinds; Read changes its
        /// fields in place.
        /// </summary>
        private object oSettings;

        #endregion

        #region " Constructors "

        /// <summary>
        /// Used only by ForList and ForSettings, which set the fields right after.
        /// </summary>
        private CXMLManagement()
        {
        }

        public CXMLManagement(string sPath, CARRAYLIST DeviceConnectionProperties)
            : this("DeviceConnectionProperties", sPath, DeviceConnectionProperties)
        {
        }

        /// <summary>
        /// The same element type can be kept under another kind; the kind is both the file name and
        /// the name of the root element.
        /// </summary>
        public CXMLManagement(string sKind, string sPath, CARRAYLIST DeviceConnectionProperties)
        {
            SetList(sPath, sKind, DeviceConnectionProperties, typeof(CDeviceConnectionProperties));
        }

        /// <summary>
        /// The bool only selects this overload; the file kind follows from the overload, not from
        /// the value passed.
        /// </summary>
        public CXMLManagement(string sPath, CARRAYLIST StaticIDProperties, bool bStaticID)
        {
            SetList(sPath, "StaticIDProperties", StaticIDProperties, typeof(CStaticIDProperties));
        }

        /// <summary>
        /// The bools only select this overload; their values play no part.
        /// </summary>
        public CXMLManagement(string sPath, CARRAYLIST CamerasProperties, bool bCameras, bool bCamerasProperties)
        {
            SetList(sPath, "CamerasProperties", CamerasProperties, typeof(CCamerasProperties));
        }

        public CXMLManagement(string sPath, CARRAYLIST FaceRecognitionConnectionProperties, bool bFace, bool bRecognition, bool bConnection)
        {
            SetList(sPath, "FaceRecognitionConnectionProperties", FaceRecognitionConnectionProperties, typeof(CFaceRecognitionConnectionProperties));
        }

        public CXMLManagement(string sPath, CServiceOptions ServiceOptions)
        {
            SetSettings(sPath, "ServiceOptions", ServiceOptions);
        }

        public CXMLManagement(string sPath, CNetworkConnectionProperties NetworkConnectionProperties)
        {
            SetSettings(sPath, "NetworkConnectionProperties", NetworkConnectionProperties);
        }

        public CXMLManagement(string sPath, CAgentServiceProperties AgentServiceProperties)
        {
            SetSettings(sPath, "AgentServiceProperties", AgentServiceProperties);
        }

        private void SetList(string sPath, string sKind, CARRAYLIST aList, Type tElementType)
        {
            // For example, folder "Cfg" and kind "ServiceOptions" give "Cfg\ServiceOptions.xml" on
            // Windows.
            sFileName = Path.Combine(sPath, sKind + ".xml");
            aItems = aList;
            tItemType = tElementType;
        }

        private void SetSettings(string sPath, string sKind, object oObject)
        {
            // tItemType stays null here, which makes Write and Read treat the file as a single
            // object.
            sFileName = Path.Combine(sPath, sKind + ".xml");
            oSettings = oObject;
        }

        #endregion

        #region " File kinds "

        /// <summary>
        /// Each of these methods uses the file and object fixed at construction, not the kind in
        /// its name: on an instance built for cameras, WriteStaticIDPropertiesFile still writes
        /// CamerasProperties.xml.
        /// </summary>
        public bool WriteDeviceConnectionPropertiesFile(ref Object oMessage) { return Write(ref oMessage); }
        public bool ReadDeviceConnectionPropertiesFile(ref Object oMessage) { return Read(ref oMessage); }
        public bool CheckDeviceConnectionPropertiesFileExist(ref Object oMessage) { return FileExist(ref oMessage); }

        public bool WriteStaticIDPropertiesFile(ref Object oMessage) { return Write(ref oMessage); }
        public bool ReadStaticIDPropertiesFile(ref Object oMessage) { return Read(ref oMessage); }
        public bool CheckStaticIDPropertiesFileExist(ref Object oMessage) { return FileExist(ref oMessage); }

        public bool WriteServiceOptionsFile(ref Object oMessage) { return Write(ref oMessage); }
        public bool ReadServiceOptionsFile(ref Object oMessage) { return Read(ref oMessage); }
        public bool CheckServiceOptionsFileExist(ref Object oMessage) { return FileExist(ref oMessage); }

        public bool WriteNetworkConnectionPropertyFile(ref Object oMessage) { return Write(ref oMessage); }
        public bool ReadNetworkConnectionPropertyFile(ref Object oMessage) { return Read(ref oMessage); }
        public bool CheckNetworkConnectionPropertyFileExist(ref Object oMessage) { return FileExist(ref oMessage); }

        public bool WriteAgentServicePropertiesFile(ref Object oMessage) { return Write(ref oMessage); }
        public bool ReadAgentServicePropertiesFile(ref Object oMessage) { return Read(ref oMessage); }
        public bool CheckAgentServicePropertiesFileExist(ref Object oMessage) { return FileExist(ref oMessage); }

        public bool WriteCamerasPropertiesFile(ref Object oMessage) { return Write(ref oMessage); }
        public bool ReadCamerasPropertiesFile(ref Object oMessage) { return Read(ref oMessage); }
        public bool CheckCamerasPropertiesFileExist(ref Object oMessage) { return FileExist(ref oMessage); }

        public bool WriteFaceRecognitionConnectionPropertiesFile(ref Object oMessage) { return Write(ref oMessage); }
        public bool ReadFaceRecognitionConnectionPropertiesFile(ref Object oMessage) { return Read(ref oMessage); }
        public bool CheckFaceRecognitionConnectionPropertiesFileExist(ref Object oMessage) { return FileExist(ref oMessage); }

        #endregion

        #region " Shared file rules "

        /// <summary>
        /// The same rules serve the other settings files of the suite (PADataCenterCommon), each
        /// with its own file name and element type.
        /// </summary>
        internal static CXMLManagement ForList(string sPath, string sKind, CARRAYLIST aList, Type tElementType)
        {
            // A null list is enough when only FileExist will be called, as the Check...Exist
            // methods of PADataCenterCommon do.
            CXMLManagement cXMLManagement = new CXMLManagement();
            cXMLManagement.SetList(sPath, sKind, aList, tElementType);
            return cXMLManagement;
        }

        internal static CXMLManagement ForSettings(string sPath, string sKind, object oObject)
        {
            // A null object is enough when only FileExist will be called.
            CXMLManagement cXMLManagement = new CXMLManagement();
            cXMLManagement.SetSettings(sPath, sKind, oObject);
            return cXMLManagement;
        }

        internal bool FileExist(ref Object oMessage)
        {
            try
            {
                if (File.Exists(sFileName))
                {
                    return true;
                }
                // A missing file is not an error: false with an empty message, so callers can tell
                // "not written yet" from a failure by the message.
                oMessage = "";
            }
            catch (Exception ex)
            {
                // Only an exception leaves a non-empty message.
                oMessage = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// A list kind writes one element per item, a settings kind the fields of its object.
        /// </summary>
        internal bool Write(ref Object oMessage)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // The root is named after the file, for example "ServiceOptions" for
                // ServiceOptions.xml.
                XmlElement xmlRoot = xmlDocument.CreateElement(Path.GetFileNameWithoutExtension(sFileName));
                xmlDocument.AppendChild(xmlRoot);
                if (tItemType == null)
                {
                    WriteFields(xmlDocument, xmlRoot, oSettings);
                }
                else
                {
                    // One element per item, in list order, named after the element type, for
                    // example CCamerasProperties; an empty list gives a root with no children.
                    for (int i = 0; i < aItems.Count; i++)
                    {
                        XmlElement xmlItem = xmlDocument.CreateElement(tItemType.Name);
                        xmlRoot.AppendChild(xmlItem);
                        WriteFields(xmlDocument, xmlItem, aItems[i]);
                    }
                }
                // Save replaces any existing file, and it is reached only after every element is
                // built, so a failure while converting leaves the old file as it was.
                xmlDocument.Save(sFileName);
                return true;
            }
            catch (Exception ex)
            {
                oMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Every value of the file is converted before the caller's object or list is touched, so
        /// a file that fails to read leaves them as they were. A list is emptied and then holds one
        /// new object per item of the file.
        /// </summary>
        internal bool Read(ref Object oMessage)
        {
            try
            {
                // oMessage is passed through, so a missing file returns false with the "" that
                // FileExist set.
                if (!FileExist(ref oMessage))
                {
                    return false;
                }
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(sFileName);
                if (tItemType == null)
                {
                    // ReadFields converts all values before SetFields writes any of them.
                    SetFields(oSettings, ReadFields(xmlDocument.DocumentElement, oSettings.GetType()));
                    return true;
                }
                ArrayList aRead = new ArrayList();
                // Only child elements named after the element type count as items; any others are
                // ignored.
                foreach (XmlNode xmlItem in xmlDocument.DocumentElement.SelectNodes(tItemType.Name))
                {
                    // Needs a public parameterless constructor; fields absent from the element
                    // keep the values that constructor gives.
                    object oItem = Activator.CreateInstance(tItemType);
                    SetFields(oItem, ReadFields(xmlItem, tItemType));
                    aRead.Add(oItem);
                }
                // The list changes only here, after every item has been converted, so a bad value
                // met earlier leaves it untouched.
                aItems.Clear();
                for (int i = 0; i < aRead.Count; i++)
                {
                    aItems.Add(aRead[i]);
                }
                return true;
            }
            catch (Exception ex)
            {
                oMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Enumerations are kept as their numbers, so combined values survive as well.
        /// </summary>
        private static void WriteFields(XmlDocument xmlDocument, XmlElement xmlParent, object oObject)
        {
            foreach (FieldInfo fieldInfo in oObject.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object oValue = fieldInfo.GetValue(oObject);
                // A null field gets no element, so on reading it keeps whatever value the object
                // already has.
                if (oValue == null)
                {
                    continue;
                }
                if (fieldInfo.FieldType.IsEnum)
                {
                    // For example, EPacketType.VehicleInput, whose underlying type is byte, is
                    // written as 5.
                    oValue = Convert.ChangeType(oValue, Enum.GetUnderlyingType(fieldInfo.FieldType));
                }
                XmlElement xmlField = xmlDocument.CreateElement(fieldInfo.Name);
                // Invariant culture keeps the text independent of machine settings: true becomes
                // "True" and 1.5 becomes "1.5", never "1,5".
                string sText = Convert.ToString(oValue, CultureInfo.InvariantCulture);
                // An empty string leaves the element without text; reading it back gives InnerText
                // "" again.
                if (sText.Length > 0)
                {
                    xmlField.InnerText = sText;
                }
                xmlParent.AppendChild(xmlField);
            }
        }

        /// <summary>
        /// The values of the fields that the node holds, converted; fields it lacks keep theirs.
        /// </summary>
        private static Hashtable ReadFields(XmlNode xmlParent, Type tType)
        {
            Hashtable aValues = new Hashtable();
            foreach (FieldInfo fieldInfo in tType.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // The first child element with the field's name; when there is none, the field is
                // left out of the table and keeps its current value.
                XmlNode xmlField = xmlParent.SelectSingleNode(fieldInfo.Name);
                if (xmlField == null)
                {
                    continue;
                }
                if (fieldInfo.FieldType.IsEnum)
                {
                    // The text is parsed as the underlying number and then cast, so numbers that
                    // name no member, such as combined values, are kept as they are.
                    object oNumber = Convert.ChangeType(xmlField.InnerText, Enum.GetUnderlyingType(fieldInfo.FieldType), CultureInfo.InvariantCulture);
                    aValues[fieldInfo] = Enum.ToObject(fieldInfo.FieldType, oNumber);
                }
                else
                {
                    // Parsing uses the same invariant culture as WriteFields, so "True" gives
                    // true; a text that does not convert throws, and Read turns that into its
                    // message.
                    aValues[fieldInfo] = Convert.ChangeType(xmlField.InnerText, fieldInfo.FieldType, CultureInfo.InvariantCulture);
                }
            }
            return aValues;
        }

        private static void SetFields(object oObject, Hashtable aValues)
        {
            // Keys are FieldInfo objects and each field is set on its own, so the order of the
            // table does not matter.
            foreach (DictionaryEntry deValue in aValues)
            {
                ((FieldInfo)deValue.Key).SetValue(oObject, deValue.Value);
            }
        }

        #endregion
    }
}
