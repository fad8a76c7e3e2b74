/*
 * Serializable description of one configured service: ids, code, type, names, domain, flags,
 * identifiers, a last-modified time and named configuration attributes.
 */
using java.util;


namespace com.branenia.cs.ma3.common.data.serviceclient
{

	[System.Serializable]
	public class DataServiceComposition
	{

		public long aServiceId;

		public long aConfigurationId;

		/// <summary>
		/// Values may be any DataConfigurationAttribute subclass; the boolean, string and file
		/// subclasses each declare aAttributeValue with their own type.
		/// </summary>
		public Map<string, DataConfigurationAttribute> aAttributes;

		public string aCode;

		public string aServiceType;

		public string aServiceName;

		public string aServiceDescription;

		public long aDomainId;

		public string aDomainName;

		public long aPidfId;

		public bool aIsOnlineOnly;

		public bool aIsTestVersion;

		public DataIdentifier[] aDataIdentifiers;

		public long aLastModified;
	}
}
