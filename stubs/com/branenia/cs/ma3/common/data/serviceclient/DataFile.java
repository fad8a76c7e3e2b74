// Stand-in (stubs/): a Java class of the firmware service, same package, name and fields as the
// program's src/com class, so that the stand-in's answers are real Java serialization.
package com.branenia.cs.ma3.common.data.serviceclient;

public class DataFile implements java.io.Serializable {
	public long aFileId;
	public long aFileVersionId;
	public String aFileName;
	public String aFileVersionName;
	public String aFileDescription;
	public String aFilePresentation;
	public String aFileSecurityTag;
	public String aFileTypeTag;
	public long aFileContentInfoId;
	public DataFileProperty[] aFileProperties;
	public long aFileContentLength;
	public long aFileLastUpdate;
	public long aFileVersionLastUpdate;
}
