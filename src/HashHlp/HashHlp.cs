/*
 * Hashes a string's UTF-8 bytes with SHA-512 and returns either the raw 64 bytes or uppercase hex
 * text.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace HashHlp
{
    class HashHlp
    {
        /// <summary>
        /// 采用SHA512哈希
        /// </summary>
        /// <param name="inputString"></param>
        public static byte[] GetHash(string inputString)
        {
            HashAlgorithm algorithm = SHA512.Create();
            return algorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
        }

        public static string GetHashString(string inputString)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in GetHash(inputString))
                sb.Append(b.ToString("X2"));

            return sb.ToString();
        }
    }
}
