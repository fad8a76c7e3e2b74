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
			Buffer = new byte[1024];
		}

		public HttpWebRequest Request { get; set; }

		public HttpWebResponse Response { get; set; }

		public byte[] Buffer { get; private set; }

		/// <summary>
		/// Aborts the running request, if there is one, and says whether there was.
		/// </summary>
		public bool Abort()
		{
			if (Request == null)
			{
				return false;
			}
			Request.Abort();
			return true;
		}

		/// <summary>
		/// Forgets the finished request.
		/// </summary>
		public void Clear()
		{
			Request = null;
			Response = null;
		}
	}
}
