using System;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace App.Controls
{
	/// <summary>
	/// Loads the embedded string data.
	/// </summary>
	internal sealed class Strings
	{
		#region Fields
		internal static readonly byte[] Data;
		#endregion

		static Strings()
		{
			// A static constructor runs only once and Data has no initializer, so this check
			// always passes.
			if (Data == null)
			{
				var base64String = "WHBlcmlGaXJtJA==";
				var tmp = Convert.FromBase64String(base64String);
				base64String = Encoding.UTF8.GetString(tmp, 0, tmp.Length);
				// GetManifestResourceStream returns null when no resource has this name.
				var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(base64String);
				Data = ResourceDecoder.ot(0x61, stream);
			}
		}
	}
}
