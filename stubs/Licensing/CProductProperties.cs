// Stand-in for the outside licence component LicenseManager.CProductProperties: the description
// of a product that the licence dialog lists. It holds the values only.
using System;
using System.Drawing;

namespace LicenseManager
{
    [Serializable]
    public class CProductProperties
    {
        public string Product { get; set; }
        public string ProductID { get; set; }
        public string Title { get; set; }
        public string Version { get; set; }
        public string FileVersion { get; set; }
        public string Culture { get; set; }
        public string Company { get; set; }
        public string Copyright { get; set; }
        public string ProductDependency { get; set; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public Icon ProductIcon { get; set; }
        public Image ProductImage { get; set; }

        public CProductProperties()
        {
        }
    }
}
