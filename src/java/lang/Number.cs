/*
 * Empty abstract base for numeric wrappers such as Long.
 */
using System;

namespace java.lang
{
	[Serializable]
	public abstract class Number
	{
		protected Number()
		{
		}
	}
}
