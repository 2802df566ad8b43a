using System;
using System.Security.Cryptography;
using System.Text;

namespace RC
{
    public static class CryptUtility
    {
        /// <summary>
        /// Lower-case hex MD5 of the UTF-8 text.
        /// </summary>
        public static string Md5Sum(string text)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
            StringBuilder result = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                result.Append(b.ToString("x2"));
            }
            return result.ToString();
        }

        /// <summary>
        /// A stable int made from the first four bytes of the MD5 of the id: the same id always
        /// gives the same number, on every run and device.
        /// </summary>
        public static int Md5IntByString(string id)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(id ?? string.Empty));
            return BitConverter.ToInt32(hash, 0);
        }
    }
}
