using System.IO;
using System.IO.Hashing;

namespace FirmwareDownloader.Download
{
	/// <summary>
	/// Computes the CRC-32 that the firmware service states for a file and each of its parts.
	/// </summary>
	public sealed class FileChecksum
	{
		/// <summary>
		/// The CRC-32 of the stream's bytes from its position to its end.
		/// </summary>
		public uint Compute(Stream stream)
		{
			Crc32 crc = new Crc32();
			crc.Append(stream);
			return crc.GetCurrentHashAsUInt32();
		}
	}
}
