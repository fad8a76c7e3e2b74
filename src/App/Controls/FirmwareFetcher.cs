using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Xml;

namespace App.Controls
{
	/// <summary>
	/// A <see cref="BackgroundWorker"/> that fetches the file list of a firmware.
	/// </summary>
	internal sealed class FirmwareFetcher : BackgroundWorker
	{
		#region Fields

		/// <summary>
		/// The firmware to modify.
		/// </summary>
		private readonly ListEntry m_firmware;

		/// <summary>
		/// The <see cref="FirmwareWebClient"/> to use.
		/// </summary>
		private readonly FirmwareWebClient m_client = new FirmwareWebClient();
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes this <see cref="FirmwareFetcher"/> instance.
		/// </summary>
		/// <param name="firmware">
		/// The firmware to modify.
		/// </param>
		public FirmwareFetcher(ListEntry firmware)
		{
			m_firmware = firmware;
			// Cancellation is checked only once, after the whole file list has been built.
			WorkerSupportsCancellation = true;
		}
		#endregion

		#region Properties 

		/// <summary>
		/// Gets the firmware to modify.
		/// </summary>
		public ListEntry Firmware
		{
			get
			{
				return m_firmware;
			}
		}
		#endregion

		#region Methods

		/// <inheritdoc/>
		protected override void OnDoWork(DoWorkEventArgs e)
		{
			// Files is replaced before any network call, so readers see this value while the fetch
			// runs or if it throws.
			Firmware.Files = ef.acy;

			XmlDocument data = new XmlDocument();
			// Network, XML and Parse errors are not caught here. BackgroundWorker reports them as
			// the Error of RunWorkerCompleted.
			data.LoadXml(m_client.DownloadString(Firmware.DataUrl));
			var list = new System.Collections.Generic.List<FileEntry>();

			foreach (XmlNode node in data.SelectNodes(Strings.mf(5252)))
			{
				string fileName = node.SelectSingleNode(Strings.mf(5359)).InnerText;
				// Entries whose file name starts with this prefix are skipped entirely.
				if (!fileName.StartsWith(Strings.mf(5368)))
				{
					long id = long.Parse(node.Attributes[Strings.mf(5387)].Value);
					// Underscores become hyphens and the name is lowercased, with the original
					// extension kept. For example, "Foo_Bar" with ".bin" becomes "foo-bar.bin".
					fileName = node.SelectSingleNode(Strings.mf(5408)).InnerText.Replace('_', '-').ToLowerInvariant() + Path.GetExtension(fileName);
					bool sign = bool.Parse(node.SelectSingleNode(Strings.mf(5425)).InnerText);
					// HtmlDecode turns entities such as &amp; back into characters before the URL
					// is requested.
					string metaDataUrl = WebUtility.HtmlDecode(node.SelectSingleNode(Strings.mf(5440)).Attributes[Strings.mf(5449)].Value);

					XmlDocument metaDocument = new XmlDocument();
					metaDocument.LoadXml(m_client.DownloadString(metaDataUrl));

					XmlNode metaData = metaDocument.SelectSingleNode(Strings.mf(5458));
					// The file length is the sum of all chunk lengths. Chunks of 100 and 50 give
					// 150.
					long metaLength = 0;

					// If the digest node is missing, an empty string is used instead.
					string metaDigest = metaData.SelectSingleNode(Strings.mf(5481))?.InnerText
						?? string.Empty;

					var metaChunks = new System.Collections.Generic.List<FileEntry.Chunk>();

					foreach (XmlNode chunk in metaData.SelectNodes(Strings.mf(5504)))
					{
						int index = int.Parse(chunk.Attributes[Strings.mf(5525)].Value);
						long length = long.Parse(chunk.SelectSingleNode(Strings.mf(5538)).InnerText);
						metaLength += length;
						string digest = chunk.SelectSingleNode(Strings.mf(5481))?.InnerText
							?? string.Empty;
						string url = WebUtility.HtmlDecode(chunk.SelectSingleNode(Strings.mf(5440)).Attributes[Strings.mf(5449)].Value);
						metaChunks.Add(new FileEntry.Chunk(index, length, digest, url));
					}

					// Only lists with more than one chunk are sorted.
					if (metaChunks.Count > 1)
					{
						metaChunks.Sort(new FileEntry.ChunkComparer());
					}

					list.Add(new FileEntry(id, fileName, metaLength, metaDigest, metaChunks.ToArray(), sign));
				}
			}

			list.Sort(new FileEntry.Comparer());
			// Files is swapped in with a single assignment once the list is complete.
			Firmware.Files = list.ToArray();

			// Cancellation does not undo the work. Files has already been written.
			if (CancellationPending)
			{
				e.Cancel = true;
			}
		}
		#endregion
	}
}
