// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security) and the tangle classes its
// obfuscator generates into a project: the tangles hold no key data, and the validator accepts only the
// receipts the stand-in store issued (it issues none unless a test has switched it to paid).
using System;

namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public class IAPSecurityException : Exception { }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    // A receipt the stand-in store issued.
    class StandInReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public DateTime purchaseDate { get; set; }
        public string transactionID { get; set; }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (unityIAPReceipt == null || !UnityPurchasing.Issued.TryGetValue(unityIAPReceipt, out IPurchaseReceipt receipt))
                throw new IAPSecurityException();
            return new[] { receipt };
        }
    }
}
