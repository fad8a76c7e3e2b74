/*
 * Configuration attribute whose value is a single boolean.
 */
namespace com.branenia.cs.ma3.common.data.serviceclient
{

	[System.Serializable]
	public class DataBooleanAttribute : DataConfigurationAttribute
	{

		public bool aAttributeValue;
	}
}
