using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace App.Controls
{
	/// <summary>
	/// Holds the shared data lists of the application.
	/// </summary>
	internal static class ModelData
	{
		#region Fields

		/// <summary>
		/// Built once when the type loads. Its first string index, 4348, is also the registry value
		/// name that Settings.SearchOptions uses.
		/// </summary>
		public static readonly Source DefaultSource = new Source(Strings.mf(4348), Strings.mf(4367));

		/// <summary>
		/// Starts empty. Nothing in this class fills it.
		/// </summary>
		public static readonly List<Source> Sources = new List<Source>();

		public static readonly Dictionary<string, Bitmap>[] Images = new Dictionary<string, Bitmap>[3];

		public static readonly Dictionary<string, ColorLabel> ColorLabels = new Dictionary<string, ColorLabel>();

		public static readonly List<RegexLabel> RegexLabels = new List<RegexLabel>();

		public static readonly Dictionary<string, string> Names = new Dictionary<string, string>();

		private static readonly Dictionary<string, string> s_cache = new Dictionary<string, string>();
		#endregion

		#region Local classes

		/// <summary>
		/// A color with a label.
		/// </summary>
		public sealed class ColorLabel
		{
			private readonly Color m_color;

			private readonly string m_label;

			/// <summary>
			/// Both values are fixed here and cannot change afterwards.
			/// </summary>
			public ColorLabel(Color color, string label)
			{
				m_color = color;
				m_label = label;
			}

			public Color Color
			{
				get
				{
					return m_color;
				}
			}

			public string Label
			{
				get
				{
					return m_label;
				}
			}
		}

		/// <summary>
		/// A regular expression with a label.
		/// </summary>
		public sealed class RegexLabel
		{
			private readonly Regex m_regex;

			private readonly string m_label;

			/// <summary>
			/// Both values are fixed here and cannot change afterwards.
			/// </summary>
			public RegexLabel(Regex regex, string label)
			{
				m_regex = regex;
				m_label = label;
			}

			public Regex Regex
			{
				get
				{
					return m_regex;
				}
			}

			public string Label
			{
				get
				{
					return m_label;
				}
			}
		}
		#endregion
	}
}
