using System.IO;
using System.Security.Cryptography;

namespace FirmwareDownloader.Download
{
	/// <summary>
	/// Reads a downloaded firmware file as the gzip bytes it encrypts (AES-128 in CBC mode with
	/// PKCS#7 padding). Disposing it closes the file.
	/// </summary>
	public sealed class DecryptStream : CryptoStream
	{
		private static readonly byte[] Key = { 0x3A, 0x91, 0x5C, 0x07, 0xE2, 0x48, 0xB6, 0x1F, 0x7D, 0x20, 0xC4, 0x69, 0x8E, 0x53, 0xF1, 0x0B };

		private static readonly byte[] IV = { 0x62, 0x0D, 0xA7, 0x34, 0x9B, 0xE5, 0x18, 0x4F, 0xC0, 0x76, 0x2A, 0xD3, 0x85, 0x11, 0x5E, 0xB9 };

		public DecryptStream(Stream file) : base(file, Aes.Create().CreateDecryptor(Key, IV), CryptoStreamMode.Read)
		{
		}
	}
}
