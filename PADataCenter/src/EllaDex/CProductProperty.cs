using System;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Runtime.Serialization;
using System.Drawing;
using System.Windows.Forms;
using LicenseManager;

namespace EllaDex
{
    [Serializable()]
    public class CProductProperty : CProductProperties, ISerializable
    {
        public CProductProperty()
        {
            this.Product = "CalviTroDataCenter";
            this.ProductID = "CalviTroDataCenterFullVersion";
            this.Title = "CalviTro Data Center Software";
            this.Version = "4.8.1.0";
            this.FileVersion = "4.8.1.0";
            this.Culture = Application.CurrentCulture.DisplayName;
            this.Company = "CalviTro Company";
            this.Copyright = "Copyright © CalviTro Company 1994-2012";
            this.ProductDependency = "";

            // Resources come from the "EllaDex.Properties.EllaDex" table in the executing
            // assembly; with IgnoreCase false, the keys below must match their resource names
            // exactly, including case.
            ResourceManager oResourceManager = new ResourceManager("EllaDex.Properties.EllaDex", Assembly.GetExecutingAssembly());
            oResourceManager.IgnoreCase = false;

            // Each lookup has its own try block. A missing key returns null, so ToString throws,
            // and a resource of the wrong type fails its cast; either way only that one property
            // stays unset and the rest still load.
            try
            {
                this.Text = oResourceManager.GetObject("srvMain").ToString();
            }
            catch
            {
            }
            try
            {
                // The tooltip reads the same "srvMain" resource as Text, so both start with the
                // same string.
                this.ToolTip = oResourceManager.GetObject("srvMain").ToString();
            }
            catch
            {
            }
            try
            {
                this.ProductIcon = ((Icon)oResourceManager.GetObject("srvMain_Icon"));
            }
            catch
            {
            }
            try
            {
                this.ProductImage = ((Image)oResourceManager.GetObject("srvMain_Image"));
            }
            catch
            {
            }
        }

        /// <summary>
        /// GetString and GetValue throw SerializationException when a name is absent, so every key
        /// written by GetObjectData must be present in the stream or deserialization fails.
        /// </summary>
        public CProductProperty(SerializationInfo info, StreamingContext context)
        {
            this.Product = info.GetString("Product");
            this.ProductID = info.GetString("ProductID");
            this.Title = info.GetString("Title");
            this.Version = info.GetString("Version");
            this.FileVersion = info.GetString("FileVersion");
            this.Culture = info.GetString("Culture");
            this.Company = info.GetString("Company");
            this.Copyright = info.GetString("Copyright");
            this.ProductDependency = info.GetString("ProductDependency");
            this.Text = info.GetString("Text");
            this.ToolTip = info.GetString("ToolTip");
            this.ProductIcon = (Icon)info.GetValue("ProductIcon", typeof(Icon));
            this.ProductImage = (Image)info.GetValue("ProductImage", typeof(Image));
        }
        /// <summary>
        /// Key names here must match the serialization constructor one for one; renaming a key on
        /// one side only breaks reading of saved data.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Product", this.Product);
            info.AddValue("ProductID", this.ProductID);
            info.AddValue("Title", this.Title);
            info.AddValue("Version", this.Version);
            info.AddValue("FileVersion", this.FileVersion);
            info.AddValue("Culture", this.Culture);
            info.AddValue("Company", this.Company);
            info.AddValue("Copyright", this.Copyright);
            info.AddValue("ProductDependency", this.ProductDependency);
            info.AddValue("Text", this.Text);
            info.AddValue("ToolTip", this.ToolTip);
            info.AddValue("ProductIcon", this.ProductIcon);
            info.AddValue("ProductImage", this.ProductImage);
        }
    }
}
