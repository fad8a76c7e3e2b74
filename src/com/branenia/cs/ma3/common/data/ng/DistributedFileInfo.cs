/*
 * Describes a file stored in parts: its content id, total length, checksum, chunk size and the
 * ordered list of part descriptions.
 */
using java.util;


namespace com.branenia.cs.ma3.common.data.ng
{

	[System.Serializable]
	public class DistributedFileInfo
	{

		public long aFileContentInfoId;

		public long aLength;

		public long aChecksum;

		public long aChunkSize;

		public List<DistributedFilePartInfo> aFileParts;
	}
}
