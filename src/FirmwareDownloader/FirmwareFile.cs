using com.branenia.cs.ma3.common.data.ng;
using com.branenia.cs.ma3.common.data.serviceclient;

namespace FirmwareDownloader
{
	/// <summary>
	/// A file of a release. Lengths and CRC-32s are those of the encrypted bytes.
	/// </summary>
	public sealed class FirmwareFile
	{
		public FirmwareFile(DataFile file, DistributedFileInfo info)
		{
			Id = (ulong)info.aFileContentInfoId;
			Length = (ulong)info.aLength;
			ChunkSize = (ulong)info.aChunkSize;
			Crc32 = (uint)info.aChecksum;
			Name = file.aFileName;
			Parts = new Part[info.aFileParts.Count];
			for (int i = 0; i < Parts.Length; i++)
			{
				Parts[i] = new Part(info.aFileParts[i]);
			}
		}

		/// <summary>
		/// The id the service knows the file by.
		/// </summary>
		public ulong Id;

		public ulong Length;

		/// <summary>
		/// The length of each part but the last.
		/// </summary>
		public ulong ChunkSize;

		public uint Crc32;

		public string Name;

		public Part[] Parts;

		/// <summary>
		/// A part of a file, downloaded on its own.
		/// </summary>
		public sealed class Part
		{
			public Part(DistributedFilePartInfo part)
			{
				Length = (ulong)part.aLength;
				Crc32 = (uint)part.aChecksum;
			}

			public ulong Length;

			public uint Crc32;
		}
	}
}
