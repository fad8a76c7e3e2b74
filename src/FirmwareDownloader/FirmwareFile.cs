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
			ulong_0 = (ulong)info.aFileContentInfoId;
			ulong_1 = (ulong)info.aLength;
			ulong_2 = (ulong)info.aChunkSize;
			uint_0 = (uint)info.aChecksum;
			string_0 = file.aFileName;
			gclass14_0 = new Part[info.aFileParts.Count];
			for (int i = 0; i < gclass14_0.Length; i++)
			{
				gclass14_0[i] = new Part(info.aFileParts[i]);
			}
		}

		/// <summary>
		/// The id the service knows the file by.
		/// </summary>
		public ulong ulong_0;

		public ulong ulong_1;

		/// <summary>
		/// The length of each part but the last.
		/// </summary>
		public ulong ulong_2;

		public uint uint_0;

		public string string_0;

		public Part[] gclass14_0;

		/// <summary>
		/// A part of a file, downloaded on its own.
		/// </summary>
		public sealed class Part
		{
			public Part(DistributedFilePartInfo part)
			{
				ulong_0 = (ulong)part.aLength;
				uint_0 = (uint)part.aChecksum;
			}

			public ulong ulong_0;

			public uint uint_0;
		}
	}
}
