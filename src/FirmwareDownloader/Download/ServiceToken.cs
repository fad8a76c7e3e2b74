using System;
using System.Security.Cryptography;
using System.Text;

namespace FirmwareDownloader.Download
{
	/// <summary>
	/// Makes the token the firmware service expects after a file's path.
	/// </summary>
	public static class ServiceToken
	{
		/// <summary>
		/// The lower-case hex MD5 of the path's UTF-8 bytes.
		/// </summary>
		public static string Compute(string path)
		{
			using (MD5 md5 = MD5.Create())
			{
				return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(path))).Replace("-", string.Empty).ToLowerInvariant();
			}
		}
	}
}
