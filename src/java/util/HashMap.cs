/*
 * Java-style HashMap built on Dictionary, plus an object-keyed version; ReadObject rebuilds
 * entries from an ObjectInputStream.
 */
using System;
using java.io;

namespace java.util
{
	[Serializable]
	public class HashMap : HashMap<Object, Object>
	{
		public HashMap()
		{
		}
	}
	[Serializable]
	public class HashMap<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>, Map<TKey, TValue>, Map
	{
		protected float loadFactor;

		protected int threshold;
		public HashMap()
		{
		}
		protected void ReadObject(ObjectInputStream stream)
		{
			stream.DefaultReadObject();
			stream.ReadInt32();
			// The int before this one is skipped; this one gives the pair count, and each key is
			// read before its value.
			int count = stream.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				// Dictionary.Add throws ArgumentException on a repeated key and
				// ArgumentNullException on a null key.
				Add((TKey)stream.ReadObject(), (TValue)stream.ReadObject());
			}
		}
		protected void WriteObject()
		{
		}
	}
}
