/*
 * Serializable list of search results, each paired with a publication timestamp.
 */
using java.util;


namespace com.branenia.cs.ma3.common.data.ng
{

	[System.Serializable]
	public class ServiceSearchHistory
	{

		public List<ServiceSearchHistoryEntry> aServiceSearchHistoryList;
	}
}
