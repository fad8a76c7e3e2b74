/*
 * One search result entry: a list of script search matches plus service content mapped from boxed
 * java.lang.Long keys.
 */
using com.branenia.cs.ma3.common.data.ng.us;
using java.util;


namespace com.branenia.cs.ma3.common.data.ng
{

	[System.Serializable]
	public class ServiceSearchResultEntry
	{

		public ScriptSearchInfoList aScriptSearchInfoList;

		public Map<java.lang.Long, ServiceContent> aServiceContent;
	}
}
