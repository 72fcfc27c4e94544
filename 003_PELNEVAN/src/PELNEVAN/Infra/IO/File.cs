using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;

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
				return BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "").ToLowerInvariant();
			}
		}

		/// <summary>
		/// Downloads url to destPath; true when the file arrived.
		/// </summary>
		public static bool DownloadFileHttp(string url, string destPath)
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(destPath));
				using (WebClient client = new WebClient())
				{
					client.DownloadFile(url, destPath);
				}
				return System.IO.File.Exists(destPath);
			}
			catch (Exception)
			{
				if (System.IO.File.Exists(destPath))
					System.IO.File.Delete(destPath);
				return false;
			}
		}
	}
}
