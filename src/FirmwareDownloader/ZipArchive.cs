using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace FirmwareDownloader
{
	/// <summary>
	/// Reads a zip file's entries, over System.IO.Compression.
	/// </summary>
	public sealed class ZipArchive : IDisposable
	{
		private readonly System.IO.Compression.ZipArchive archive;

		private ZipArchive(Stream stream)
		{
			archive = new System.IO.Compression.ZipArchive(stream, ZipArchiveMode.Read);
		}

		/// <summary>
		/// Opens the zip file for reading; the file is closed on Dispose. Entries are always read
		/// as they are asked for, whatever streaming says.
		/// </summary>
		public static ZipArchive OpenOnFile(string path, FileMode mode, FileAccess access, FileShare share, bool streaming)
		{
			return new ZipArchive(new FileStream(path, mode, access, share));
		}

		public IEnumerable<ZipFileInfo> Files
		{
			get
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					if (entry.Name.Length > 0)
					{
						yield return new ZipFileInfo(entry);
					}
				}
			}
		}

		public void Dispose()
		{
			archive.Dispose();
		}

		/// <summary>
		/// An entry of the zip file.
		/// </summary>
		public sealed class ZipFileInfo
		{
			private readonly ZipArchiveEntry entry;

			internal ZipFileInfo(ZipArchiveEntry entry)
			{
				this.entry = entry;
			}

			/// <summary>
			/// The entry's path inside the zip file.
			/// </summary>
			public string Name
			{
				get
				{
					return entry.FullName;
				}
			}

			/// <summary>
			/// Opens the entry's bytes for reading.
			/// </summary>
			public Stream GetStream(FileMode mode, FileAccess access)
			{
				return entry.Open();
			}
		}
	}
}
