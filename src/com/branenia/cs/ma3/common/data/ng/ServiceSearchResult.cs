/*
 * Serializable wrapper holding the ordered entries of one service search result.
 */
using java.util;


namespace com.branenia.cs.ma3.common.data.ng
{

	[System.Serializable]
	public class ServiceSearchResult
	{

		public List<ServiceSearchResultEntry> aServiceSearchResultEntryList;
	}
}
