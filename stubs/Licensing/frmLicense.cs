// Stand-in for the outside licence dialog GetStarted.frmLicense. Its evaluation always refuses:
// it clears the product list and registers no product, so a licensed product never starts.
using System;

namespace GetStarted
{
    public class frmLicense
    {
        /// <summary>What a registered licence grants a product.</summary>
        public class CLicenseProperties : EventArgs
        {
            public string Product { get; set; }
            public bool CheckDeviceCount { get; set; }
            public int NumberOfDevice { get; set; }
            public bool UseHardwareLock { get; set; }
            public string HardwareLockKey { get; set; }
            public string ProductSerialNumber { get; set; }
        }

        public event EventHandler ClearProductList;
        public event EventHandler RegisterNewProduct;

        /// <summary>Refuses: no licence is ever found, so RegisterNewProduct is never raised.</summary>
        public void EvaluateLicense()
        {
            if (ClearProductList != null)
            {
                ClearProductList(this, EventArgs.Empty);
            }
        }
    }
}
