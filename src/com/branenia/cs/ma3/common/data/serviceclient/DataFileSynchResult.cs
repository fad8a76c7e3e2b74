/*
 * Abstract base for file synch results; only subclasses can be created.
 */
namespace com.branenia.cs.ma3.common.data.serviceclient
{

	[System.Serializable]
	public abstract class DataFileSynchResult
	{

		protected DataFileSynchResult()
		{
		}
	}
}
