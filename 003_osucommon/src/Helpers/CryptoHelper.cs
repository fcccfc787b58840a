using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace osu_common.Helpers
{
    public static class CryptoHelper
    {
        public static readonly MD5 md5Hasher = MD5.Create();
        public static readonly Encoding utf8Encoding = Encoding.UTF8;
        public static readonly NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

        /// <summary>
        /// The MD5 hash of the string's UTF-8 bytes, as 32 lower-case hex digits.
        /// </summary>
        public static string GetMd5String(string instr)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(instr)))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
