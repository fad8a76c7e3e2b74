// Stand-in (stubs/): a Java class of the firmware service, same package, name and fields as the
// program's src/com class, so that the stand-in's answers are real Java serialization.
package com.branenia.cs.ma3.common.data.serviceclient;

public class DataScriptListInfo implements java.io.Serializable {
	public long aServiceId;
	public long aDomainId;
	public String aServiceName;
	public String aDomainName;
	public long aScriptId;
	public String aScriptName;
	public String aClientDescription;
	public boolean aOnlineOnly;
	public boolean aIsTestScript;
	public String aExcecutionExpression;
	public DataIdentifier[] aIdentifiers;
	public long aSecurityPass;
	public long aCreatedDate;
	public long aLastModifiedDate;
	public boolean aIsTessService;
}
