/*
 * Java-style HashSet backed by List<T>, so elements keep insertion order and Add does no
 * uniqueness check; ReadObject refills it from a stream.
 */
using System;
using java.io;

namespace java.util
{
	[Serializable]
	public class HashSet : HashSet<Object>
	{
		public HashSet()
		{
		}
		public HashSet(int capacity) : base(capacity)
		{
		}
		public HashSet(System.Collections.Generic.IEnumerable<Object> collection) : base(collection)
		{
		}
	}
	[Serializable]
	public class HashSet<T> : System.Collections.Generic.List<T>, Set<T>, Set
	{
		public HashSet()
		{
		}
		public HashSet(int capacity) : base(capacity)
		{
		}
		public HashSet(System.Collections.Generic.IEnumerable<T> collection) : base(collection)
		{
		}
		protected void ReadObject(ObjectInputStream stream)
		{
			stream.DefaultReadObject();
			// Capacity is preset from the stream; a negative value makes List<T>.Capacity throw
			// ArgumentOutOfRangeException.
			this.Capacity = stream.ReadInt32();
			// The float after the capacity is read only to advance the stream.
			stream.ReadSingle();
			int count = stream.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Add((T)stream.ReadObject());
			}
		}
		protected void WriteObject()
		{
		}
	}
}
