using System;
using System.Collections.Generic;
using com.branenia.cs.ma3.common.data.ng;
using com.branenia.cs.ma3.common.data.ng.us;
using com.branenia.cs.ma3.common.data.serviceclient;

namespace FirmwareDownloader
{
	/// <summary>
	/// A release of a CDA, made from one script of the service's search result.
	/// </summary>
	public sealed class Release
	{
		/// <summary>
		/// Takes release, revision and network from the script's revision identifiers, and each
		/// file from the content's distributed file info of the same content id.
		/// </summary>
		public Release(ScriptSearchInfo script, ServiceCompositionInfo content)
		{
			foreach (DataIdentifier identifier in script.aRevisionIdentifiers)
			{
				switch (identifier.aIdentifierCategory)
				{
				case "Release":
					Version = identifier.aIdentifierValue;
					break;
				case "Revision":
					Revision = identifier.aIdentifierValue;
					break;
				case "Network":
					Network = identifier.aIdentifierValue;
					break;
				}
			}
			List<FirmwareFile> files = new List<FirmwareFile>();
			foreach (DataFile file in script.aDataFiles)
			{
				foreach (DistributedFileInfo info in content.aDistributedFileInfos)
				{
					if (info.aFileContentInfoId == file.aFileContentInfoId)
					{
						files.Add(new FirmwareFile(file, info));
					}
				}
			}
			Files = files.ToArray();
		}

		public override string ToString()
		{
			return Version;
		}

		public string Version;

		public string Revision;

		public string Network;

		public FirmwareFile[] Files;

		public static class VersionOrder
		{
			/// <summary>
			/// Orders release strings part by part ('.' between parts): numeric parts as numbers,
			/// others as text, so an empty string comes first.
			/// </summary>
			public static int Compare(string x, string y)
			{
				string[] left = x.Split('.');
				string[] right = y.Split('.');
				for (int i = 0; i < left.Length && i < right.Length; i++)
				{
					long leftNumber;
					long rightNumber;
					int result = long.TryParse(left[i], out leftNumber) && long.TryParse(right[i], out rightNumber) ? leftNumber.CompareTo(rightNumber) : string.CompareOrdinal(left[i], right[i]);
					if (result != 0)
					{
						return result;
					}
				}
				return left.Length.CompareTo(right.Length);
			}
		}
	}
}
