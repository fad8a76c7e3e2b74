/*
 * Java-style LinkedList that stores its elements in a List<T> array; ReadObject reads an element
 * count, then that many objects.
 */
using System;
using java.io;

namespace java.util
{
	[Serializable]
	public class LinkedList : java.util.LinkedList<Object>
	{
		public LinkedList()
		{
		}

		public LinkedList(int capacity) : base(capacity)
		{
		}

		public LinkedList(System.Collections.Generic.IEnumerable<Object> collection) : base(collection)
		{
		}
	}
	[Serializable]
	public class LinkedList<T> : System.Collections.Generic.List<T>, List<T>, List
	{
		public LinkedList()
		{
		}
		public LinkedList(int capacity) : base(capacity)
		{
		}
		public LinkedList(System.Collections.Generic.IEnumerable<T> collection) : base(collection)
		{
		}
		protected void ReadObject(ObjectInputStream stream)
		{
			stream.DefaultReadObject();
			// A zero or negative count reads nothing; each object read is cast to T, and a
			// mismatch throws InvalidCastException.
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
