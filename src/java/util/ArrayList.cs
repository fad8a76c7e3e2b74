/*
 * Java-style ArrayList built on System.Collections.Generic.List<T>, with a non-generic object
 * version; ReadObject refills it from an ObjectInputStream.
 */
using System;
using java.io;

namespace java.util
{
	[Serializable]
	public class ArrayList : ArrayList<Object>
	{
		public ArrayList()
		{
		}

		public ArrayList(int capacity) : base(capacity)
		{
		}

		public ArrayList(System.Collections.Generic.IEnumerable<Object> collection) : base(collection)
		{
		}
	}
	[Serializable]
	public class ArrayList<T> : System.Collections.Generic.List<T>, List<T>, List
	{
		protected int size;

		public ArrayList()
		{
		}
		public ArrayList(int capacity) : base(capacity)
		{
		}
		public ArrayList(System.Collections.Generic.IEnumerable<T> collection) : base(collection)
		{
		}
		protected void ReadObject(ObjectInputStream stream)
		{
			stream.DefaultReadObject();
			// This int is discarded; the loop count comes from the size field, so with size at 0
			// nothing is read.
			stream.ReadInt32();
			for (int i = 0; i < size; i++)
			{
				Add((T)stream.ReadObject());
			}
		}
		protected void WriteObject()
		{
		}
	}
}
