using System;
using System.ComponentModel;
using System.Windows.Forms;
using XperiFirm;

namespace App.Controls
{
	/// <summary>
	/// A <see cref="Form"/> to input download path.
	/// </summary>
	internal sealed class EnterDownloadPathForm : Form
	{
		#region Fields

		/// <summary>
		/// The firmware to download.
		/// </summary>
		private readonly ListEntry m_firmware;

		/// <summary>
		/// Whether the next form is shown when this <see cref="EnterDownloadPathForm"/> gets closed.
		/// </summary>
		private bool m_openOnClose;

		/// <summary>
		/// The component list of this form.
		/// </summary>
		private IContainer m_components;

		private TextBox m_pathTextBox;

		private Button m_browseButton;

		private FolderBrowserDialog m_folderBrowserDialog;
		#endregion

		#region Overriden methods

		/// <inheritdoc/>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);

			// This runs after base.OnClosed has raised Closed, and only when m_openOnClose was
			// set.
			if (m_openOnClose)
			{
				// Show is modeless, so this form finishes closing while the next form opens with
				// the same firmware.
				new t(m_firmware).Show();
			}
		}

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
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
	}
}
