namespace com.branenia.cs.ma3.common.data.serviceclient
{

	/// <summary>
	/// Abstract base of the configuration attributes in DataServiceComposition.aAttributes.
	/// </summary>
	[System.Serializable]
	public abstract class DataConfigurationAttribute
	{

		protected DataConfigurationAttribute()
		{
		}
	}
}
