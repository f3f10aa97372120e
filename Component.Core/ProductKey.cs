using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DeviceId
{
    /// <summary>
    /// Product id of this machine and the parts of a licence key. A key has six dash-separated
    /// parts: the first five are GetKey of the product id, the sixth is the level letter followed
    /// by the expiry date as yyyyMMdd. An empty key is the trial.
    /// </summary>
    public static class ProductKey
    {
        private const string ProductSalt = "SignPdf";

        public static string ProductId()
        {
            string id = new DeviceIdBuilder().AddMachineName().AddMacAddress(true, true).ToString();
            return Groups(new string(id.ToUpperInvariant().Where(char.IsLetterOrDigit).ToArray()), 4);
        }

        public static string GetKey(string productId)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(productId + ProductSalt));
                return Groups(BitConverter.ToString(hash).Replace("-", ""), 5);
            }
        }

        public static string VersionNo(string licenceKey)
        {
            string level = LevelPart(licenceKey);
            return level.Length > 0 ? level.Substring(0, 1).ToUpperInvariant() : "0";
        }

        public static string VersionName(string versionNo)
        {
            return versionNo == "0" ? "Trial" : "Level " + versionNo;
        }

        /// <summary>
        /// The expiry date of the key, or the DateTime default for the trial or an unreadable key.
        /// </summary>
        public static DateTime getdate(string licenceKey)
        {
            string level = LevelPart(licenceKey);
            DateTime date;
            if (level.Length > 1 && DateTime.TryParseExact(level.Substring(1), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return default(DateTime);
        }

        private static string LevelPart(string licenceKey)
        {
            string[] parts = (licenceKey ?? "").Split('-');
            return parts.Length == 6 ? parts[5].Trim() : "";
        }

        private static string Groups(string value, int count)
        {
            return string.Join("-", Enumerable.Range(0, count).Select(i => value.Substring(i * 5, 5)));
        }
    }
}
