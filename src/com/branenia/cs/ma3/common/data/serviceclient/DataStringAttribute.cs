namespace com.branenia.cs.ma3.common.data.serviceclient
{

	/// <summary>
	/// Configuration attribute carrying a string, found in DataServiceComposition.aAttributes.
	/// </summary>
	[System.Serializable]
	public class DataStringAttribute : DataConfigurationAttribute
	{

		public string aAttributeValue;
	}
}
