/*
 * Hashes text with MD5 and returns 32 lowercase hex digits, two per byte; the one-argument form
 * uses UTF-8 and gives the same result as Encrypt.Md5 for the same input.
 */
using System.Security.Cryptography;
using System.Text;

namespace TALVITOR.CommonTool.Algorithms
{
    public static class MD5Helper
    {
        /// <summary>
        /// MD5 的小写十六进制串，默认 UTF-8
        /// </summary>
        public static string ComputeMD5Hash(string text)
        {
            return ComputeMD5Hash(text, Encoding.UTF8);
        }

        public static string ComputeMD5Hash(string text, Encoding encoding)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                // A null text makes GetBytes throw before any hashing; an empty string still
                // hashes to a full 32-digit result.
                foreach (var b in md5.ComputeHash(encoding.GetBytes(text)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
