/*
 * Abstract reader that adds three abstract hooks to the BinaryReader primitives; subclasses supply
 * them, and the collection ReadObject methods call ReadObject and DefaultReadObject.
 */
using System;
using System.IO;

namespace java.io
{
	public abstract class ObjectInputStream : BinaryReader
	{
		public abstract Object ReadObject();
		public abstract void DefaultReadObject();
		public abstract string ReadLongString();
		public ObjectInputStream(Stream stream) : base(stream)
		{
		}
	}
}
