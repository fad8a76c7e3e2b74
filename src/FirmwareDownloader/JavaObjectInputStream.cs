using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using java.io;

namespace FirmwareDownloader
{
	/// <summary>
	/// Reads a Java Object Serialization Stream, as java.io.ObjectOutputStream writes it, into the
	/// types of src/com and src/java, found by their Java class names. Fields are set by name; a
	/// class written with its own writeObject has its ReadObject hook called, whose primitives come
	/// big-endian from block data.
	/// </summary>
	public sealed class JavaObjectInputStream : ObjectInputStream
	{
		private const byte TC_NULL = 0x70;

		private const byte TC_REFERENCE = 0x71;

		private const byte TC_CLASSDESC = 0x72;

		private const byte TC_OBJECT = 0x73;

		private const byte TC_STRING = 0x74;

		private const byte TC_ARRAY = 0x75;

		private const byte TC_BLOCKDATA = 0x77;

		private const byte TC_ENDBLOCKDATA = 0x78;

		private const byte TC_BLOCKDATALONG = 0x7A;

		private const byte TC_LONGSTRING = 0x7C;

		private const int BaseWireHandle = 0x7E0000;

		private const byte SC_WRITE_METHOD = 0x01;

		private static Dictionary<string, Type> javaTypes;

		private readonly List<object> handles = new List<object>();

		private int pushedBack = -1;

		private int blockLeft;

		private object currentObject;

		private ClassDesc currentDesc;

		public JavaObjectInputStream(Stream stream) : base(stream)
		{
			if (ReadRaw(2) != 0xACED || ReadRaw(2) != 5)
			{
				throw new InvalidDataException("Not a Java serialization stream.");
			}
		}

		/// <summary>
		/// Maps the Java class names to the types of src/com and src/java (the plain type where a
		/// generic one stands beside it), and java.lang.String to string.
		/// </summary>
		public static void RegisterTypes()
		{
			Dictionary<string, Type> types = new Dictionary<string, Type>();
			types["java.lang.String"] = typeof(string);
			foreach (Type type in typeof(JavaObjectInputStream).Assembly.GetTypes())
			{
				if (type.Namespace != null && (type.Namespace.StartsWith("java.") || type.Namespace.StartsWith("com.")) && !type.IsGenericTypeDefinition)
				{
					types[type.FullName] = type;
				}
			}
			javaTypes = types;
		}

		public override object ReadObject()
		{
			return ReadContent(null);
		}

		/// <summary>
		/// Reads the fields of the class the current hook belongs to.
		/// </summary>
		public override void DefaultReadObject()
		{
			object target = currentObject;
			ClassDesc desc = currentDesc;
			for (int i = 0; i < desc.FieldNames.Length; i++)
			{
				FieldInfo field = FindField(target.GetType(), desc.FieldNames[i]);
				object value = ReadValue(desc.FieldTypes[i], field == null ? null : field.FieldType);
				if (field != null)
				{
					field.SetValue(target, value);
				}
			}
		}

		/// <summary>
		/// Reads a string with an 8-byte length.
		/// </summary>
		public override string ReadLongString()
		{
			return ReadUtf(ReadRaw(8));
		}

		public override int ReadInt32()
		{
			return (int)ReadBlock(4);
		}

		public override float ReadSingle()
		{
			return BitConverter.ToSingle(BitConverter.GetBytes((int)ReadBlock(4)), 0);
		}

		/// <summary>
		/// Reads one content item; expected is the type of the field it fills, from which a
		/// generic collection takes its element types.
		/// </summary>
		private object ReadContent(Type expected)
		{
			byte tc = ReadByteRaw();
			switch (tc)
			{
			case TC_NULL:
				return null;
			case TC_REFERENCE:
				return handles[(int)ReadRaw(4) - BaseWireHandle];
			case TC_STRING:
				return NewHandle(ReadUtf(ReadRaw(2)));
			case TC_LONGSTRING:
				return NewHandle(ReadLongString());
			case TC_OBJECT:
				return ReadNewObject(expected);
			case TC_ARRAY:
				return ReadNewArray();
			default:
				throw new InvalidDataException("Unexpected type code 0x" + tc.ToString("X2") + " in the Java stream.");
			}
		}

		private object ReadNewObject(Type expected)
		{
			ClassDesc desc = ReadClassDesc();
			object target = Activator.CreateInstance(FindType(desc.Name, expected), true);
			NewHandle(target);
			List<ClassDesc> levels = new List<ClassDesc>();
			for (ClassDesc level = desc; level != null; level = level.Super)
			{
				levels.Insert(0, level);
			}
			object savedObject = currentObject;
			ClassDesc savedDesc = currentDesc;
			currentObject = target;
			foreach (ClassDesc level in levels)
			{
				currentDesc = level;
				if ((level.Flags & SC_WRITE_METHOD) == 0)
				{
					DefaultReadObject();
					continue;
				}
				MethodInfo hook = target.GetType().GetMethod("ReadObject", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(ObjectInputStream) }, null);
				if (hook != null)
				{
					hook.Invoke(target, new object[] { this });
				}
				else
				{
					DefaultReadObject();
				}
				SkipAnnotation();
			}
			currentObject = savedObject;
			currentDesc = savedDesc;
			return target;
		}

		private object ReadNewArray()
		{
			ClassDesc desc = ReadClassDesc();
			Type elementType = ElementType(desc.Name.Substring(1));
			Array array = Array.CreateInstance(elementType, (int)ReadRaw(4));
			NewHandle(array);
			for (int i = 0; i < array.Length; i++)
			{
				array.SetValue(ReadValue(desc.Name[1], elementType), i);
			}
			return array;
		}

		private ClassDesc ReadClassDesc()
		{
			byte tc = ReadByteRaw();
			if (tc == TC_NULL)
			{
				return null;
			}
			if (tc == TC_REFERENCE)
			{
				return (ClassDesc)handles[(int)ReadRaw(4) - BaseWireHandle];
			}
			if (tc != TC_CLASSDESC)
			{
				throw new InvalidDataException("Unexpected type code 0x" + tc.ToString("X2") + " for a class description.");
			}
			ClassDesc desc = new ClassDesc();
			desc.Name = ReadUtf(ReadRaw(2));
			ReadRaw(8);
			NewHandle(desc);
			desc.Flags = ReadByteRaw();
			int count = (int)ReadRaw(2);
			desc.FieldTypes = new char[count];
			desc.FieldNames = new string[count];
			for (int i = 0; i < count; i++)
			{
				desc.FieldTypes[i] = (char)ReadByteRaw();
				desc.FieldNames[i] = ReadUtf(ReadRaw(2));
				if (desc.FieldTypes[i] == 'L' || desc.FieldTypes[i] == '[')
				{
					ReadContent(null);
				}
			}
			SkipAnnotation();
			desc.Super = ReadClassDesc();
			return desc;
		}

		/// <summary>
		/// Reads a field or array element of the given Java type code.
		/// </summary>
		private object ReadValue(char type, Type expected)
		{
			switch (type)
			{
			case 'B':
				return ReadByteRaw();
			case 'C':
				return (char)ReadRaw(2);
			case 'D':
				return BitConverter.Int64BitsToDouble(ReadRaw(8));
			case 'F':
				return BitConverter.ToSingle(BitConverter.GetBytes((int)ReadRaw(4)), 0);
			case 'I':
				return (int)ReadRaw(4);
			case 'J':
				return ReadRaw(8);
			case 'S':
				return (short)ReadRaw(2);
			case 'Z':
				return ReadByteRaw() != 0;
			default:
				return ReadContent(expected);
			}
		}

		/// <summary>
		/// Skips what a writeObject wrote after the data its hook read, up to the end marker.
		/// </summary>
		private void SkipAnnotation()
		{
			Skip(blockLeft);
			blockLeft = 0;
			while (true)
			{
				byte tc = ReadByteRaw();
				if (tc == TC_ENDBLOCKDATA)
				{
					return;
				}
				if (tc == TC_BLOCKDATA)
				{
					Skip(ReadByteRaw());
				}
				else if (tc == TC_BLOCKDATALONG)
				{
					Skip(ReadRaw(4));
				}
				else
				{
					pushedBack = tc;
					ReadContent(null);
				}
			}
		}

		private void Skip(long count)
		{
			for (long i = 0; i < count; i++)
			{
				ReadByteRaw();
			}
		}

		/// <summary>
		/// Reads a big-endian number from block data.
		/// </summary>
		private long ReadBlock(int size)
		{
			long value = 0;
			for (int i = 0; i < size; i++)
			{
				while (blockLeft == 0)
				{
					byte tc = ReadByteRaw();
					if (tc == TC_BLOCKDATA)
					{
						blockLeft = ReadByteRaw();
					}
					else if (tc == TC_BLOCKDATALONG)
					{
						blockLeft = (int)ReadRaw(4);
					}
					else
					{
						throw new InvalidDataException("Expected block data in the Java stream.");
					}
				}
				blockLeft--;
				value = value << 8 | ReadByteRaw();
			}
			return value;
		}

		/// <summary>
		/// Reads a big-endian number outside block data.
		/// </summary>
		private long ReadRaw(int size)
		{
			long value = 0;
			for (int i = 0; i < size; i++)
			{
				value = value << 8 | ReadByteRaw();
			}
			return value;
		}

		private byte ReadByteRaw()
		{
			int value = pushedBack >= 0 ? pushedBack : BaseStream.ReadByte();
			pushedBack = -1;
			if (value < 0)
			{
				throw new EndOfStreamException();
			}
			return (byte)value;
		}

		/// <summary>
		/// Reads Java's modified UTF-8 of the given length in bytes.
		/// </summary>
		private string ReadUtf(long length)
		{
			StringBuilder text = new StringBuilder();
			while (length > 0)
			{
				int value = ReadByteRaw();
				length--;
				if (value >= 0xE0)
				{
					value = (value & 0x0F) << 12 | (ReadByteRaw() & 0x3F) << 6 | ReadByteRaw() & 0x3F;
					length -= 2;
				}
				else if (value >= 0xC0)
				{
					value = (value & 0x1F) << 6 | ReadByteRaw() & 0x3F;
					length--;
				}
				text.Append((char)value);
			}
			return text.ToString();
		}

		private object NewHandle(object value)
		{
			handles.Add(value);
			return value;
		}

		/// <summary>
		/// The type for a Java class name; where the field to fill is generic, the generic form of
		/// a collection shim, made for the field's element types.
		/// </summary>
		private static Type FindType(string name, Type expected)
		{
			Type type;
			if (!javaTypes.TryGetValue(name, out type))
			{
				throw new InvalidDataException("Unknown Java class " + name + ".");
			}
			if (expected != null && expected.IsGenericType && type.BaseType != null && type.BaseType.IsGenericType)
			{
				Type shim = type.BaseType.GetGenericTypeDefinition().MakeGenericType(expected.GetGenericArguments());
				if (expected.IsAssignableFrom(shim))
				{
					return shim;
				}
			}
			return type;
		}

		/// <summary>
		/// The element type of an array class name without its first '['.
		/// </summary>
		private static Type ElementType(string name)
		{
			switch (name[0])
			{
			case 'B':
				return typeof(byte);
			case 'C':
				return typeof(char);
			case 'D':
				return typeof(double);
			case 'F':
				return typeof(float);
			case 'I':
				return typeof(int);
			case 'J':
				return typeof(long);
			case 'S':
				return typeof(short);
			case 'Z':
				return typeof(bool);
			case '[':
				return ElementType(name.Substring(1)).MakeArrayType();
			default:
				return FindType(name.Substring(1, name.Length - 2), null);
			}
		}

		private static FieldInfo FindField(Type type, string name)
		{
			for (; type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (field != null)
				{
					return field;
				}
			}
			return null;
		}

		/// <summary>
		/// A class description: its name, flags and fields, and that of its superclass.
		/// </summary>
		private sealed class ClassDesc
		{
			public string Name;

			public byte Flags;

			public char[] FieldTypes;

			public string[] FieldNames;

			public ClassDesc Super;
		}
	}
}
