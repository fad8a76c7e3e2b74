using System;
using System.Collections.Generic;
using System.Drawing;

namespace App.Controls
{
	/// <summary>
	/// Loads images and sounds for the main form.
	/// </summary>
	internal sealed class LogoLoader
	{
		#region Fields

		private static string s_text1, s_text2, s_text3, s_text4, s_text5, s_text6, s_text7, s_text8, s_text9;

		/// <summary>
		/// The event parent.
		/// </summary>
		private readonly MainForm m_form;

		private readonly Sound m_sound;

		private Sound m_secondSound;

		private readonly FirmwareWebClient m_client;

		private readonly FirmwareWebClient m_listClient;

		/// <summary>
		/// The image dictionary.
		/// </summary>
		private readonly Dictionary<string, Image> m_images;

		private int m_nextIndex;

		private bool m_isLoaded;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes this <see cref="LogoLoader"/> instance.
		/// </summary>
		/// <param name="form">
		/// The event parent.
		/// </param>
		public LogoLoader(MainForm form)
		{
			m_form = form;
			// Only this sound is created here. m_secondSound stays null until it is assigned
			// elsewhere.
			m_sound = new Sound(ea.act);
			// Two separate clients are used because a single WebClient cannot run concurrent
			// operations.
			m_client = new FirmwareWebClient();
			m_listClient = new FirmwareWebClient();
			m_images = new Dictionary<string, Image>();
		}
		#endregion

		#region Events

		public event EventHandler<LogoLoadedEventArgs> LogoLoaded;

		public event EventHandler<ResourceLoadedEventArgs> ResourceLoaded;
		#endregion

		#region Properties

		/// <summary>
		/// Gets whether <see cref="m_sound"/> is ready.
		/// </summary>
		public bool IsReady
		{
			get
			{
				// Readiness reflects m_sound only, not m_secondSound.
				return m_sound.IsReady;
			}
		}

		/// <summary>
		/// Gets or sets whether the initial images are loaded.
		/// </summary>
		public bool IsLoaded
		{
			get
			{
				return m_isLoaded;
			}

			private set
			{
				m_isLoaded = value;
			}
		}
		#endregion
	}
}
