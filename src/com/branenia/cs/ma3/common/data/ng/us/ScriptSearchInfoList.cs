/*
 * Serializable wrapper around an ordered list of script search matches.
 */
using java.util;


namespace com.branenia.cs.ma3.common.data.ng.us
{

	[System.Serializable]
	public class ScriptSearchInfoList
	{

		public List<ScriptSearchInfo> aScripts;
	}
}
