/*
 * One part of a split file, holding its index, length and checksum.
 */
namespace com.branenia.cs.ma3.common.data.ng
{

	[System.Serializable]
	public class DistributedFilePartInfo
	{

		public int aIndex;

		public long aLength;

		public long aChecksum;
	}
}
