/*
 * One file property: a category given by name and tag, plus its string value.
 */
namespace com.branenia.cs.ma3.common.data.serviceclient
{

	[System.Serializable]
	public class DataFileProperty
	{

		public string aFilePropertyCategoryName;

		public string aFilePropertyCategoryTag;

		public string aFilePropertyValue;
	}
}
