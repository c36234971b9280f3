// Stand-in for the Paddle licensing SDK, which no package registry serves. It stands in for a
// licence server and always refuses: no product is ever activated, every activation answers
// Unverified, and deactivating the never-activated product answers "Bad method call".
using System;
using PaddleSDK.Product;

namespace PaddleSDK
{
    public class Paddle
    {
        public static Paddle Instance { get; private set; }

        public PaddleProduct Product { get; private set; }

        public static void Configure(string publicKey, string vendorId, string productId, PaddleProductConfig productConfig)
        {
            Instance = new Paddle { Product = new PaddleProduct() };
        }
    }
}

namespace PaddleSDK.Analytics
{
    public class AnalyticsHelper
    {
        // The stand-in sends nothing, so there is no tracking to turn off.
        public void DisableTracking()
        {
        }
    }
}

namespace PaddleSDK.Product
{
    public enum VerificationState
    {
        Verified,
        Unverified,
        UnableToVerify
    }

    public class PaddleProductConfig
    {
        public string ProductName { get; set; }
        public string VendorName { get; set; }
    }

    public class PaddleProduct
    {
        public bool Activated => false;

        public string ActivationEmail => null;

        public void ActivateWithEmail(string email, string licenseKey, Action<VerificationState, string> callback)
        {
            callback(VerificationState.Unverified, "This stand-in for the licence server verifies no licence");
        }

        public void Deactivate(Action<bool, string> callback)
        {
            callback(false, "Bad method call");
        }

        public void DestroyActivation()
        {
        }
    }
}
