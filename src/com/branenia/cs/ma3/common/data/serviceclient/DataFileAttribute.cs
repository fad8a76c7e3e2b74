/*
 * Configuration attribute whose value is a file synch record, which may also be a
 * DataFileSynchSecure.
 */
namespace com.branenia.cs.ma3.common.data.serviceclient
{

	[System.Serializable]
	public class DataFileAttribute : DataConfigurationAttribute
	{

		public DataFileSynch aAttributeValue;
	}
}
