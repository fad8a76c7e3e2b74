using System.Net;

namespace FirmwareDownloader.Download
{
	/// <summary>
	/// The state of one download request: the request, its response and the read buffer.
	/// </summary>
	public sealed class RequestState
	{
		public RequestState()
		{
			Byte_0 = new byte[1024];
		}

		public HttpWebRequest HttpWebRequest_0 { get; set; }

		public HttpWebResponse HttpWebResponse_0 { get; set; }

		public byte[] Byte_0 { get; private set; }

		/// <summary>
		/// Aborts the running request, if there is one, and says whether there was.
		/// </summary>
		public bool method_0()
		{
			if (HttpWebRequest_0 == null)
			{
				return false;
			}
			HttpWebRequest_0.Abort();
			return true;
		}

		/// <summary>
		/// Forgets the finished request.
		/// </summary>
		public void method_1()
		{
			HttpWebRequest_0 = null;
			HttpWebResponse_0 = null;
		}
	}
}
