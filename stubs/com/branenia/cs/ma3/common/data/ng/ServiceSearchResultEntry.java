// Stand-in (stubs/): a Java class of the firmware service, same package, name and fields as the
// program's src/com class, so that the stand-in's answers are real Java serialization.
package com.branenia.cs.ma3.common.data.ng;

public class ServiceSearchResultEntry implements java.io.Serializable {
	public com.branenia.cs.ma3.common.data.ng.us.ScriptSearchInfoList aScriptSearchInfoList;
	public java.util.Map<Long, ServiceContent> aServiceContent;
}
