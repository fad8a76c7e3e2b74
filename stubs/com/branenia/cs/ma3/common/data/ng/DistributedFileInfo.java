// Stand-in (stubs/): a Java class of the firmware service, same package, name and fields as the
// program's src/com class, so that the stand-in's answers are real Java serialization.
package com.branenia.cs.ma3.common.data.ng;

public class DistributedFileInfo implements java.io.Serializable {
	public long aFileContentInfoId;
	public long aLength;
	public long aChecksum;
	public long aChunkSize;
	public java.util.List<DistributedFilePartInfo> aFileParts;
}
