using System;
using System.Security;
using System.Threading;
using System.Windows.Forms;

namespace App.Controls
{
	/// <summary>
	/// Wraps various program constant fields.
	/// </summary>
	internal static class ProgramConstants
	{
		#region Fields
		public static string TempPath;

		public static string PromptPath;

		public static string ProductName;

		public static string RootDirectory;

		public static string Text1;

		public static string Text2;

		public static string Text3;

		public static string Text4;

		public static string Text5;

		public static string Text6;

		public static int Threshold;

		/// <summary>
		/// Whether this application will terminate.
		/// </summary>
		private static bool s_isExiting;

		private static bool s_debug;

		private static string s_imageDirectory;

		/// <summary>
		/// Contains the product version (as a string) without its last part.
		/// </summary>
		public readonly static string ShortVersion
			= Application.ProductVersion.Substring(0, Application.ProductVersion.LastIndexOf('.'));

		/// <summary>
		/// The data directory.
		/// </summary>
		public readonly static string DataDirectory = System.IO.Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					Strings.mf(5658));

		/// <summary>
		/// Contains the fill color of this application.
		/// </summary>
		public readonly static System.Drawing.Color FillColor
			= System.Drawing.Color.FromArgb(230, 230, 230);

		/// <summary>
		/// Contains the fill brush of this application.
		/// </summary>
		public readonly static System.Drawing.Brush FillBrush = new System.Drawing.SolidBrush(FillColor);

		/// <summary>
		/// The named mutex of this application.
		/// </summary>
		private readonly static Mutex s_mutex = new Mutex(true, string.Concat(
			Strings.mf(5677),
			((System.Runtime.InteropServices.GuidAttribute)System.Reflection.Assembly.GetExecutingAssembly()
						.GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), true)[0]).Value,
			Strings.mf(5680)));
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets whether this application should exit.
		/// </summary>
		public static bool IsExiting
		{
			get
			{
				return s_isExiting;
			}

			private set
			{
				s_isExiting = value;
			}
		}

		public static bool Debug
		{
			get
			{
				return s_debug;
			}

			private set
			{
				s_debug = value;
			}
		}

		/// <summary>
		/// Gets the image directory, or <c>null</c> if it does not exist.
		/// </summary>
		public static string ImageDirectory
		{
			get
			{
				// Existence is checked on every read, so the result turns null if the directory is
				// removed.
				return System.IO.Directory.Exists(s_imageDirectory) ?
						s_imageDirectory
						: null;
			}

			private set
			{
				s_imageDirectory = value;
			}
		}
		#endregion
	}
}
