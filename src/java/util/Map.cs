namespace java.util
{
	/// <summary>
	/// Java's java.util.Map: the generic form is read through IDictionary.
	/// </summary>
	public interface Map
	{
	}
	public interface Map<TKey, TValue> : System.Collections.Generic.IDictionary<TKey, TValue>
	{
	}
}
