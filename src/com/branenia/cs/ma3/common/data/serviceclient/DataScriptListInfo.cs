/*
 * Serializable listing entry for one script: owning service and domain ids and names, script id
 * and name, boolean flags, an execution expression string, identifiers, a pass value, and creation
 * and modification times as longs.
 */
namespace com.branenia.cs.ma3.common.data.serviceclient
{

	[System.Serializable]
	public class DataScriptListInfo
	{

		public long aServiceId;

		public long aDomainId;

		public string aServiceName;

		public string aDomainName;

		public long aScriptId;

		public string aScriptName;

		public string aClientDescription;

		public bool aOnlineOnly;

		public bool aIsTestScript;

		public string aExcecutionExpression;

		public DataIdentifier[] aIdentifiers;

		public long aSecurityPass;

		public long aCreatedDate;

		public long aLastModifiedDate;

		public bool aIsTessService;
	}
}
