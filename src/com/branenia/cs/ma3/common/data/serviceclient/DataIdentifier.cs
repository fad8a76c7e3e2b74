/*
 * Identifier given as a category and value string, with a client description.
 */
namespace com.branenia.cs.ma3.common.data.serviceclient
{

	[System.Serializable]
	public class DataIdentifier
	{

		public string aIdentifierCategory;

		public string aIdentifierValue;

		public string aClientDescription;
	}
}
