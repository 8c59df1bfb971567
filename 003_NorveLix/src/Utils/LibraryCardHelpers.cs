using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace NorveLix.Utils
{
    /// <summary>
    /// Where a lecture stands in a store purchase, as the server reports it in PurchaseState
    /// (0 none, 1 pending, 2 completed, 3 failed).
    /// </summary>
    public enum InAppPurchaseState
    {
        Purchasing = 1,
        Purchased = 2,
        Failed = 3
    }

    /// <summary>
    /// Facts about the app assembly the pages need to name its embedded resources.
    /// </summary>
    public static class Basepage
    {
        /// <summary>
        /// The app assembly's name, the prefix of its embedded resource names.
        /// </summary>
        public static string AssemblyName => typeof(Basepage).GetTypeInfo().Assembly.GetName().Name;
    }

    /// <summary>
    /// The key that renews protected image links (the UTKey parameter): the current UTC time,
    /// AES-encrypted with CryptoKey (base64, 32 bytes) and CryptoToken (base64 IV, 16 bytes).
    /// Both are empty until the app is configured with them, and then links are left as they are.
    /// </summary>
    public static class BaseLinkPaths
    {
        /// <summary>
        /// The IV, base64 (24 characters when set).
        /// </summary>
        public static string CryptoToken { get; set; } = string.Empty;

        /// <summary>
        /// The key, base64 (44 characters when set).
        /// </summary>
        public static string CryptoKey { get; set; } = string.Empty;

        /// <summary>
        /// A fresh UTKey value, URL-escaped.
        /// </summary>
        public static string GetUTKeyParamValue()
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Convert.FromBase64String(CryptoKey);
                aes.IV = Convert.FromBase64String(CryptoToken);
                var plain = Encoding.UTF8.GetBytes(DateTime.UtcNow.ToString("o"));
                var cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                return Uri.EscapeDataString(Convert.ToBase64String(cipher));
            }
        }
    }
}
