/*
 * Boxed long wrapper that implements IConvertible and the comparison interfaces by forwarding to
 * the wrapped value. Conversions go through System.Convert, so narrowing ones are range-checked
 * rather than truncated.
 */
using System;
using System.Runtime.CompilerServices;

namespace java.lang
{
	[Serializable]
	public class Long : Number, IComparable<long>, IComparable, IConvertible, IEquatable<long>, IFormattable
	{
		/// <summary>
		/// Set only by the constructors; the parameterless one leaves it at 0.
		/// </summary>
		private long value;
		public Long()
		{
			value = 0L;
		}
		public Long(long val)
		{
			value = val;
		}
		public override string ToString()
		{
			return value.ToString();
		}
		public string ToString(IFormatProvider provider)
		{
			return value.ToString(provider);
		}

		public string ToString(string format, IFormatProvider formatProvider)
		{
		return value.ToString(format, formatProvider);
		}
		public bool Equals(long other)
		{
			return value.Equals(other);
		}
		/// <summary>
		/// Delegates to long.CompareTo(object): a boxed long compares by value, null returns 1, and
		/// other types throw ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			return value.CompareTo(obj);
		}
		public int CompareTo(long other)
		{
			return value.CompareTo(other);
		}
		public TypeCode GetTypeCode()
		{
			return TypeCode.Int64;
		}
		/// <summary>
		/// Any nonzero value, negative included, gives true.
		/// </summary>
		public bool ToBoolean(IFormatProvider provider)
		{
			return value != 0L;
		}
		/// <summary>
		/// Throws OverflowException outside 0..255, for example for 300 or -1.
		/// </summary>
		public byte ToByte(IFormatProvider provider)
		{
			return Convert.ToByte(value);
		}
		public char ToChar(IFormatProvider provider)
		{
			return Convert.ToChar(value);
		}

		/// <summary>
		/// Convert.ToDateTime(long) throws InvalidCastException for every value.
		/// </summary>
		public DateTime ToDateTime(IFormatProvider provider)
		{
		return Convert.ToDateTime(value);
		}
		public decimal ToDecimal(IFormatProvider provider)
		{
			return Convert.ToDecimal(value);
		}
		/// <summary>
		/// Magnitudes above 2^53 may round, e.g. 9007199254740993 becomes 9007199254740992.
		/// </summary>
		public double ToDouble(IFormatProvider provider)
		{
			return Convert.ToDouble(value);
		}
		public short ToInt16(IFormatProvider provider)
		{
			return Convert.ToInt16(value);
		}
		public int ToInt32(IFormatProvider provider)
		{
			return Convert.ToInt32(value);
		}
		public long ToInt64(IFormatProvider provider)
		{
			return value;
		}
		public sbyte ToSByte(IFormatProvider provider)
		{
			return Convert.ToSByte(value);
		}
		public float ToSingle(IFormatProvider provider)
		{
			return Convert.ToSingle(value);
		}
		/// <summary>
		/// The provider is not passed on, so Convert.ChangeType uses the current culture where
		/// culture matters.
		/// </summary>
		public object ToType(Type conversionType, IFormatProvider provider)
		{
			return Convert.ChangeType(value, conversionType);
		}
		public ushort ToUInt16(IFormatProvider provider)
		{
			return Convert.ToUInt16(value);
		}
		public uint ToUInt32(IFormatProvider provider)
		{
			return Convert.ToUInt32(value);
		}
		public ulong ToUInt64(IFormatProvider provider)
		{
			return Convert.ToUInt64(value);
		}
	}
}
