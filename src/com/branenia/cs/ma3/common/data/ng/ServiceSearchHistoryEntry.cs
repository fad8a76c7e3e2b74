/*
 * Pairs one service search result with the long timestamp of its publication.
 */
namespace com.branenia.cs.ma3.common.data.ng
{

	[System.Serializable]
	public class ServiceSearchHistoryEntry
	{

		public ServiceSearchResult aServiceSearchResult;

		public long aPublishedTimestamp;
	}
}
