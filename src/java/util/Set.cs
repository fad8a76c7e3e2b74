namespace java.util
{
	/// <summary>
	/// Java's java.util.Set: the generic form is read through ICollection.
	/// </summary>
	public interface Set
	{
	}
	public interface Set<T> : System.Collections.Generic.ICollection<T>
	{
	}
}
