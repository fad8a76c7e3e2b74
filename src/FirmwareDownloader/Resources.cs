using System.Drawing;
using System.IO;

namespace FirmwareDownloader
{
	/// <summary>
	/// The images, icon and sound of the windows. The art is not in the project: each is a blank
	/// placeholder of the size its image list or control takes, and the sound is a short silence.
	/// </summary>
	internal static class Resources
	{
		internal static Bitmap ic_smartphone { get { return new Bitmap(24, 24); } }
		internal static Bitmap ic_tablet { get { return new Bitmap(24, 24); } }
		internal static Bitmap ic_dot { get { return new Bitmap(14, 24); } }
		internal static Bitmap ic_new { get { return new Bitmap(14, 24); } }
		internal static Bitmap ic_global { get { return new Bitmap(24, 24); } }
		internal static Bitmap ic_america { get { return new Bitmap(24, 24); } }
		internal static Bitmap ic_au { get { return new Bitmap(24, 24); } }
		internal static Bitmap ic_br { get { return new Bitmap(24, 24); } }
		internal static Bitmap ic_ca { get { return new Bitmap(24, 24); } }
		internal static Bitmap ic_cn { get { return new Bitmap(24, 24); } }
		internal static Bitmap ic_cn_tw { get { return new Bitmap(24, 24); } }
		internal static Bitmap ic_jp { get { return new Bitmap(24, 24); } }
		internal static Bitmap ic_tw { get { return new Bitmap(24, 24); } }
		internal static Bitmap ic_us { get { return new Bitmap(24, 24); } }
		internal static Bitmap busy { get { return new Bitmap(16, 16); } }
		internal static Bitmap idle { get { return new Bitmap(16, 16); } }
		internal static Bitmap donate { get { return new Bitmap(119, 50); } }
		internal static Icon icon { get { return Icon.FromHandle(new Bitmap(16, 16).GetHicon()); } }

		/// <summary>
		/// A tenth of a second of silence as a WAV: 8 kHz, 16-bit mono PCM.
		/// </summary>
		internal static Stream done
		{
			get
			{
				MemoryStream stream = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write("RIFF".ToCharArray());
				writer.Write(36 + 1600);
				writer.Write("WAVEfmt ".ToCharArray());
				writer.Write(16);
				writer.Write((short)1);
				writer.Write((short)1);
				writer.Write(8000);
				writer.Write(16000);
				writer.Write((short)2);
				writer.Write((short)16);
				writer.Write("data".ToCharArray());
				writer.Write(1600);
				writer.Write(new byte[1600]);
				stream.Position = 0;
				return stream;
			}
		}
	}
}
