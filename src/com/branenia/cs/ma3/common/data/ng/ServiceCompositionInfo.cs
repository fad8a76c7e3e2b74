/*
 * Service content that bundles one service composition with a set of plain file records and a set
 * of distributed file descriptions.
 */
using com.branenia.cs.ma3.common.data.serviceclient;
using java.util;


namespace com.branenia.cs.ma3.common.data.ng
{

	[System.Serializable]
	public class ServiceCompositionInfo : ServiceContent
	{

		public DataServiceComposition aServiceComposition;

		public Set<DataFile> aFiles;

		public Set<DistributedFileInfo> aDistributedFileInfos;
	}
}
