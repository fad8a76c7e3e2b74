using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace App.Controls
{
	/// <summary>
	/// Gives the int value of a message parameter.
	/// </summary>
	internal static class MessageHelper
	{
		public static int adc(IntPtr value)
		{
			return (int)value.ToInt64();
		}
	}

	/// <summary>
	/// Holds the null node that clears a node reference.
	/// </summary>
	internal static class NodeHolder
	{
		public static readonly TreeNode acf = null;
	}

	/// <summary>
	/// Tells whether two colours differ.
	/// </summary>
	internal static class ColorHelper
	{
		public static bool acz(Color left, Color right)
		{
			return left != right;
		}
	}

	/// <summary>
	/// Gives a node's tag caption, or null when the node has no tag.
	/// </summary>
	internal static class TagHelper
	{
		public static string aeq(object tag)
		{
			return tag == null ? null : tag.ToString();
		}
	}

	/// <summary>
	/// Holds the font used while a node is in no tree.
	/// </summary>
	internal static class FontHolder
	{
		public static readonly Font aea = Control.DefaultFont;
	}

	/// <summary>
	/// Casts a web request to the HTTP request it is.
	/// </summary>
	internal static class da
	{
		public static HttpWebRequest abu(WebRequest request)
		{
			return (HttpWebRequest)request;
		}
	}
}
