using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace PELNEVAN.Infra.IO
{
    /// <summary>
    /// File helpers of the updater.
    /// </summary>
    public static class File
    {
        /// <summary>
        /// MD5 of the file's content as lower-case hex.
        /// </summary>
        public static string GetMD5Hash(string path)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream fs = System.IO.File.OpenRead(path))
            {
                return ToHex(md5.ComputeHash(fs));
            }
        }

        /// <summary>
        /// MD5 of the text's UTF-8 bytes as lower-case hex.
        /// </summary>
        public static string GetMD5HashOfText(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        /// <summary>
        /// The hash bytes as lower-case hex.
        /// </summary>
        private static string ToHex(byte[] hash)
        {
            return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>
        /// Downloads url to destPath; true when the file arrived.
        /// </summary>
        public static bool DownloadFileHttp(string url, string destPath)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(url, destPath);
                }
                return System.IO.File.Exists(destPath);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
