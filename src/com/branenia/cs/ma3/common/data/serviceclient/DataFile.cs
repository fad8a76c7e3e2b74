/*
 * Serializable description of one file version: file and version ids and names, description,
 * presentation and tag strings, content id and length, properties, and update times as longs.
 */
namespace com.branenia.cs.ma3.common.data.serviceclient
{

	[System.Serializable]
	public class DataFile
	{

		public long aFileId;

		public long aFileVersionId;

		public string aFileName;

		public string aFileVersionName;

		public string aFileDescription;

		public string aFilePresentation;

		public string aFileSecurityTag;

		public string aFileTypeTag;

		/// <summary>
		/// Same name and type as DistributedFileInfo.aFileContentInfoId.
		/// </summary>
		public long aFileContentInfoId;

		public DataFileProperty[] aFileProperties;

		public long aFileContentLength;

		public long aFileLastUpdate;

		public long aFileVersionLastUpdate;
	}
}
