// Stands in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security) and the generated key classes
// GooglePlayTangle/AppleTangle, which here hand over opaque bytes: the store stand-in's key for this run.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }

    public class InvalidReceiptDataException : IAPSecurityException { }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public string transactionID { get; internal set; }
        public string purchaseToken { get; internal set; }
    }

    public class CrossPlatformValidator
    {
        readonly byte[] m_googleKey;

        /// <summary>
        /// The Apple certificate and bundle id are ignored here. Unity IAP's validator also checks
        /// Apple receipts and the bundle id.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { m_googleKey = googlePublicKey; }

        /// <summary>Checks the signature over the Payload's json and parses it; a receipt altered on its way throws.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            string json, signature;
            try
            {
                using var r = JsonDocument.Parse(unityIAPReceipt);
                using var p = JsonDocument.Parse(r.RootElement.GetProperty("Payload").GetString());
                json = p.RootElement.GetProperty("json").GetString();
                signature = p.RootElement.GetProperty("signature").GetString();
            }
            catch (Exception) { throw new InvalidReceiptDataException(); }
            // Unity IAP verifies an RSA signature with Google's public key. This stub recomputes
            // the HMAC the store stub made.
            if (Convert.ToBase64String(HMACSHA256.HashData(m_googleKey, Encoding.UTF8.GetBytes(json))) != signature)
                throw new IAPSecurityException("Receipt signature does not match");
            using var d = JsonDocument.Parse(json);
            var e = d.RootElement;
            return new IPurchaseReceipt[] { new GooglePlayReceipt {
                productID = e.GetProperty("productId").GetString(),
                purchaseDate = DateTimeOffset.FromUnixTimeMilliseconds(e.GetProperty("purchaseTime").GetInt64()).UtcDateTime,
                transactionID = e.GetProperty("orderId").GetString(),
                purchaseToken = e.GetProperty("purchaseToken").GetString() } };
        }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data() { return StoreStandIn.Key; }
    }

    public static class AppleTangle
    {
        static readonly byte[] s_data = RandomNumberGenerator.GetBytes(32);
        public static byte[] Data() { return s_data; }
    }
}
