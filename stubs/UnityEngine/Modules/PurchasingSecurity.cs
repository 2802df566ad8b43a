// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security). The validator really
// checks a Google Play receipt: the RSA/SHA1 signature of its purchase json against the given public key,
// then the package name against the bundle id. Any failure throws IAPSecurityException.
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        internal GooglePlayReceipt(string productID, string transactionID, DateTime purchaseDate)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.purchaseDate = purchaseDate;
        }

        public string productID { get; }
        public DateTime purchaseDate { get; }
        public string transactionID { get; }
    }

    // The generated key holders. Google Play's key here is the public half of the stand-in store's
    // signing key; there is no Apple root certificate off-device.
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return StandInStore.SigningKey.ExportSubjectPublicKeyInfo();
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class CrossPlatformValidator
    {
        readonly byte[] googlePublicKey;
        readonly string bundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.googlePublicKey = googlePublicKey;
            bundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            JObject receipt;
            JObject payload;
            try
            {
                receipt = JObject.Parse(unityIAPReceipt);
                // Only Google Play receipts pass here. The Apple root certificate given to the
                // constructor is dropped, while Unity's validator also checks Apple receipts.
                if ((string)receipt["Store"] != "GooglePlay")
                {
                    throw new IAPSecurityException("Store not supported: " + (string)receipt["Store"]);
                }
                payload = JObject.Parse((string)receipt["Payload"]);
            }
            catch (JsonException e)
            {
                throw new IAPSecurityException("Invalid receipt: " + e.Message);
            }
            catch (ArgumentException e)
            {
                throw new IAPSecurityException("Invalid receipt: " + e.Message);
            }
            string json = (string)payload["json"];
            string signature = (string)payload["signature"];
            if (json == null || signature == null || !SignatureValid(json, signature))
            {
                throw new IAPSecurityException("Invalid signature");
            }
            JObject purchase = JObject.Parse(json);
            if ((string)purchase["packageName"] != bundleId)
            {
                throw new IAPSecurityException("Invalid bundle id: " + (string)purchase["packageName"]);
            }
            DateTime date = DateTimeOffset.FromUnixTimeMilliseconds((long)purchase["purchaseTime"]).UtcDateTime;
            return new IPurchaseReceipt[] { new GooglePlayReceipt((string)purchase["productId"], (string)purchase["orderId"], date) };
        }

        bool SignatureValid(string json, string signature)
        {
            try
            {
                using (RSA rsa = RSA.Create())
                {
                    rsa.ImportSubjectPublicKeyInfo(googlePublicKey, out _);
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(json), Convert.FromBase64String(signature),
                        HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
                }
            }
            catch (CryptographicException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
