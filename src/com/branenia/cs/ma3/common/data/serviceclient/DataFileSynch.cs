/*
 * File synch result carrying file and version ids, update times, content id and length, a security
 * tag and an int release status; DataFileSynchSecure extends it.
 */
namespace com.branenia.cs.ma3.common.data.serviceclient
{

	[System.Serializable]
	public class DataFileSynch : DataFileSynchResult
	{

		public long aFileId;

		public long aFileVersionId;

		public long aFileLastUpdated;

		public long aFileVersionLastUpdated;

		public long aFileContentInfoId;

		public long aFileContentLength;

		public string aFileSecurityTag;

		public int aFileReleaseStatus;
	}
}
