// Stand-in (stubs/): a Java class of the firmware service, same package, name and fields as the
// program's src/com class, so that the stand-in's answers are real Java serialization.
package com.branenia.cs.ma3.common.data.ng;

public class DistributedFilePartInfo implements java.io.Serializable {
	public int aIndex;
	public long aLength;
	public long aChecksum;
}
