/*
 * File synch record that adds one long pass value to DataFileSynch.
 */
namespace com.branenia.cs.ma3.common.data.serviceclient
{

	[System.Serializable]
	public class DataFileSynchSecure : DataFileSynch
	{

		public long aSecurePass;
	}
}
