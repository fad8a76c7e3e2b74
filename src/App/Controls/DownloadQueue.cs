using System.Collections.Specialized;
using System.IO;

namespace App.Controls
{
	/// <summary>
	/// Holds the state of the download queue.
	/// </summary>
	internal static class DownloadQueue
	{
		#region Fields

		private static string s_text1;

		private static string s_text2;

		private static int s_value1;

		private static int s_value2;

		private static int s_value3;

		private static int s_value4;

		private static RemoveModelsForm s_removeForm;

		private static bool s_flag;

		/// <summary>
		/// Fixed when the type is first used. It depends on ProgramConstants.DataDirectory having been
		/// initialised.
		/// </summary>
		private static readonly string s_filePath = Path.Combine(ProgramConstants.DataDirectory, Strings.mf(4304));

		/// <summary>
		/// OrderedDictionary keeps insertion order and also allows lookup by key.
		/// </summary>
		private static readonly OrderedDictionary s_items = new OrderedDictionary();
		#endregion

		#region Properties

		/// <summary>
		/// Gets the number of queued items.
		/// </summary>
		public static int Count
		{
			get
			{
				return s_items.Count;
			}
		}
		#endregion
	}
}
