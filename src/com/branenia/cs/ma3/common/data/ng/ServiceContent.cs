namespace com.branenia.cs.ma3.common.data.ng
{

	/// <summary>
	/// Abstract base of the content a search result entry holds for each script.
	/// </summary>
	[System.Serializable]
	public abstract class ServiceContent
	{

		protected ServiceContent()
		{
		}
	}
}
