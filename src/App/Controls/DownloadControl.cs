using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace App.Controls
{
	/// <summary>
	/// A control that shows a single firmware download.
	/// </summary>
	internal sealed partial class DownloadControl : UserControl
	{
		#region Fields

		private static string s_text1;

		private static string s_text2;

		private static string s_text3;

		private static string s_text4;

		private FirmwareFetcher m_fetcher;

		private Sound m_failedSound;

		private Sound m_repeatSound;

		private Sound m_completedSound;

		private DownloadSession m_session;

		/// <summary>
		/// The stopwatch of this download.
		/// </summary>
		private Stopwatch m_stopwatch;

		private TimeSpan m_remaining;

		private System.Media.SoundPlayer m_soundPlayer;

		private string m_outputPath;

		private FileStream m_outputStream;

		private long m_contentLength;

		private long m_offset;

		private long m_bytesWritten;

		private int m_chunkStart;

		private int m_chunkEnd;

		private int m_chunkIndex;

		private ChunkStream[] m_chunkStreams;

		private FileStream[] m_streams;

		/// <summary>
		/// The firmware associated with this download.
		/// </summary>
		private readonly ListEntry m_firmware;

		/// <summary>
		/// The path of the output file for this download.
		/// </summary>
		private readonly string m_localPath;

		/// <summary>
		/// Whether this download was started in manual mode.
		/// </summary>
		private readonly bool m_manualMode;

		/// <summary>
		/// The status code of this download.
		/// </summary>
		private XperiFirm.DownloadStatus m_statusCode;

		/// <summary>
		/// The status text of this download.
		/// </summary>
		private string m_statusText;

		/// <summary>
		/// The state code of this download.
		/// </summary>
		private DownloadState m_stateCode;

		/// <summary>
		/// The component list of this control.
		/// </summary>
		private IContainer m_components;

		private am m_frame;

		private Button m_firstButton;

		private Button m_secondButton;

		/// <summary>
		/// The label of the download status.
		/// </summary>
		private Label m_statusLabel;

		private ProgressBar m_progressBar;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes this <see cref="DownloadControl"/> instance.
		/// </summary>
		/// <param name="firmware">
		/// The firmware to download.
		/// </param>
		/// <param name="localPath">
		/// The local path of the file.
		/// </param>
		/// <param name="manualMode">
		/// Whether the download runs in manual mode.
		/// </param>
		public DownloadControl(ListEntry firmware, string localPath, bool manualMode)
		{
			m_firmware = firmware;
			m_localPath = localPath;
			m_manualMode = manualMode;
			// InitializeComponent() runs after the three readonly fields are assigned, so it can
			// already read the firmware, the path and the mode.
			InitializeComponent();
		}

		/// <summary>
		/// Initializes this <see cref="DownloadControl"/> instance.
		/// </summary>
		/// <param name="firmware">
		/// The firmware to download.
		/// </param>
		/// <param name="localPath">
		/// The local path of the file.
		/// </param>
		/// <param name="state">
		/// The state code of this download.
		/// </param>
		/// <param name="status">
		/// The status text of this download.
		/// </param>
		public DownloadControl(ListEntry firmware, string localPath, XperiFirm.DownloadStatus state, string status)
		{
			m_firmware = firmware;
			m_localPath = localPath;
			// This constructor restores a download in a given status. m_manualMode is never
			// assigned here, so it stays false.
			InitializeComponent();
			StatusCode = state;
			// The text is kept only when it has visible characters. Null, empty or whitespace-only
			// text leaves StatusText and the label unchanged.
			if (!string.IsNullOrWhiteSpace(status))
			{
				m_statusLabel.Text = StatusText = status;
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the firmware associated with this download.
		/// </summary>
		public ListEntry Firmware
		{
			get
			{
				return m_firmware;
			}
		}

		/// <summary>
		/// Gets the path of the output file for this download.
		/// </summary>
		public string LocalPath
		{
			get
			{
				return m_localPath;
			}
		}

		/// <summary>
		/// Gets whether this download was started in manual mode.
		/// </summary>
		public bool ManualMode
		{
			get
			{
				return m_manualMode;
			}
		}

		/// <summary>
		/// Gets the status code of this download.
		/// </summary>
		public XperiFirm.DownloadStatus StatusCode
		{
			get
			{
				return m_statusCode;
			}

			private set
			{
				m_statusCode = value;
			}
		}

		/// <summary>
		/// Gets the status text of this download.
		/// </summary>
		public string StatusText
		{
			get
			{
				return m_statusText;
			}

			private set
			{
				m_statusText = value;
			}
		}

		/// <summary>
		/// Gets the state code of this download.
		/// </summary>
		public DownloadState StateCode
		{
			get
			{
				return m_stateCode;
			}

			private set
			{
				m_stateCode = value;
			}
		}
		#endregion

		#region Overriden methods

		/// <inheritdoc/>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// The rounded border is drawn from ClientRectangle, so it must be repainted whenever
			// the size changes.
			Invalidate();
		}

		/// <inheritdoc/>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// The whole surface is cleared first so that no border from an earlier status or size
			// stays visible.
			e.Graphics.Clear(BackColor);

			Pen borderPen;
			// The border colour follows the status: red for Failed, green for Completed, light
			// gray for any other value.
			switch (StatusCode)
			{
				case XperiFirm.DownloadStatus.Failed:
				{
					borderPen = Pens.Red;
					break;
				}

				case XperiFirm.DownloadStatus.Completed:
				{
					borderPen = Pens.Green;
					break;
				}

				default:
				{
					borderPen = Pens.LightGray;
					break;
				}
			}

			// Width and height are reduced by one so the right and bottom edges fall inside the
			// client area. A 200x60 control is outlined from 0,0 to 199,59.
			GraphicsHelper.DrawRoundedRectangle(
				e.Graphics,
				borderPen,
				0f,
				0f,
				ClientRectangle.Width - 1,
				ClientRectangle.Height - 1,
				10f);
		}

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			// Components are released only on the Dispose path. A finalizer call goes straight to
			// the base class.
			if (disposing)
			{
				if (m_components != null)
				{
					m_components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Local classes

		/// <summary>
		/// Holds the request, response and copy buffer of a download.
		/// </summary>
		private sealed class DownloadSession
		{
			/// <summary>
			/// Shared by every DownloadSession instance. Nothing in this class changes it.
			/// </summary>
			public static int Counter;

			/// <summary>
			/// The request sent to the server.
			/// </summary>
			private HttpWebRequest m_request;

			/// <summary>
			/// The response from the server.
			/// </summary>
			private HttpWebResponse m_response;

			/// <summary>
			/// The buffer to copy data from response to output.
			/// </summary>
			private readonly byte[] m_buffer = new byte[1024];

			/// <summary>
			/// Gets or sets the request sent to the server.
			/// </summary>
			public HttpWebRequest Request
			{
				get
				{
					return m_request;
				}

				set
				{
					m_request = value;
				}
			}

			/// <summary>
			/// Gets or sets the response from the server.
			/// </summary>
			public HttpWebResponse Response
			{
				get
				{
					return m_response;
				}

				set
				{
					m_response = value;
				}
			}

			/// <summary>
			/// Gets the buffer to copy data from <see cref="Response"/> to output.
			/// </summary>
			public byte[] Buffer
			{
				get
				{
					return m_buffer;
				}
			}

			/// <summary>
			/// Gets whether a request has been set.
			/// </summary>
			public bool IsReady
			{
				get
				{
					// True as soon as Request is set, even while Response is still null.
					return Request != null;
				}
			}
		}

		/// <summary>
		/// Encapsulates a file stream and the index of the chunk it writes.
		/// </summary>
		internal sealed class ChunkStream
		{
			/// <summary>
			/// The stream that writes download content.
			/// </summary>
			private readonly FileStream m_stream;

			/// <summary>
			/// The index of the chunk.
			/// </summary>
			private readonly int m_chunkIndex;

			/// <summary>
			/// Initializes this <see cref="ChunkStream"/> instance.
			/// </summary>
			/// <param name="stream">
			/// The stream that writes download content to disk.
			/// </param>
			/// <param name="chunkIndex">
			/// The index of the chunk.
			/// </param>
			public ChunkStream(FileStream stream, int chunkIndex)
			{
				// Pairs a stream with its chunk index so that chunks can be matched to their
				// streams.
				m_stream = stream;
				m_chunkIndex = chunkIndex;
			}

			/// <summary>
			/// Gets the <see cref="System.IO.FileStream"/> that writes download content to disk.
			/// </summary>
			public FileStream FileStream
			{
				get
				{
					return m_stream;
				}
			}

			/// <summary>
			/// Gets the index of the chunk.
			/// </summary>
			public int ChunkIndex
			{
				get
				{
					return m_chunkIndex;
				}
			}
		}
		#endregion
	}
}
