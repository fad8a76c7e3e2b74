namespace java.util
{
	/// <summary>
	/// Java's java.util.List: the generic form is read through IList.
	/// </summary>
	public interface List
	{
	}
	public interface List<T> : System.Collections.Generic.IList<T>
	{
	}
}
