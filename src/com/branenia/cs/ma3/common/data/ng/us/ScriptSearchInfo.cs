/*
 * Script search match: a script listing with sets of required identifiers, revision identifiers
 * and data files.
 */
using com.branenia.cs.ma3.common.data.serviceclient;
using java.util;


namespace com.branenia.cs.ma3.common.data.ng.us
{

	[System.Serializable]
	public class ScriptSearchInfo
	{

		public Set<DataIdentifier> aRequiredIdentifiers;

		public Set<DataIdentifier> aRevisionIdentifiers;

		public DataScriptListInfo aDataScriptListInfo;

		public Set<DataFile> aDataFiles;
	}
}
