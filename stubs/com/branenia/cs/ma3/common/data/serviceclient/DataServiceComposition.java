// Stand-in (stubs/): a Java class of the firmware service, same package, name and fields as the
// program's src/com class, so that the stand-in's answers are real Java serialization.
package com.branenia.cs.ma3.common.data.serviceclient;

public class DataServiceComposition implements java.io.Serializable {
	public long aServiceId;
	public long aConfigurationId;
	public java.util.Map<String, DataConfigurationAttribute> aAttributes;
	public String aCode;
	public String aServiceType;
	public String aServiceName;
	public String aServiceDescription;
	public long aDomainId;
	public String aDomainName;
	public long aPidfId;
	public boolean aIsOnlineOnly;
	public boolean aIsTestVersion;
	public DataIdentifier[] aDataIdentifiers;
	public long aLastModified;
}
