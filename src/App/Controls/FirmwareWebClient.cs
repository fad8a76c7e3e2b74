using System.Net;

namespace App.Controls
{
	/// <summary>
	/// A <see cref="WebClient"/> that always reloads its requests.
	/// </summary>
	internal sealed class FirmwareWebClient : WebClient
	{
		#region Constructors

		/// <summary>
		/// Initializes this <see cref="FirmwareWebClient"/> instance.
		/// </summary>
		public FirmwareWebClient()
		{ }
		#endregion

		#region Methods

		/// <inheritdoc/>
		protected override WebRequest GetWebRequest(System.Uri address)
		{
			var req = (HttpWebRequest)base.GetWebRequest(address);

			// Turn off automatic decompression.
			req.AutomaticDecompression = DecompressionMethods.None;
			// Reload bypasses any cached copy, so every request goes to the server.
			req.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.Reload);
			// This is set on every request and overrides any proxy assigned to the WebClient
			// itself.
			req.Proxy = WebRequest.DefaultWebProxy;

			return req;
		}
		#endregion
	}
}
