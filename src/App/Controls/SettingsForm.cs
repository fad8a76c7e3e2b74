using System.ComponentModel;
using System.Windows.Forms;
using XperiFirm;

namespace App.Controls
{
	/// <summary>
	/// A <see cref="Form"/> to configure user preferences.
	/// </summary>
	internal sealed partial class SettingsForm : Form
	{
		#region Fields

		/// <summary>
		/// The component list of this form.
		/// </summary>
		private IContainer m_components;
		private GroupBox m_downloadGroupBox;

		private CheckBox m_deleteTempFilesCheckBox;

		private CheckBox m_uniqueNamesCheckBox;

		private RadioButton m_askDirRadioButton;

		private RadioButton m_manualDirRadioButton;

		private TextBox m_downloadDirTextBox;

		private Button m_browseButton;
		private GroupBox m_connectionGroupBox;

		private CheckBox m_useProxyCheckBox;

		private RadioButton m_autoProxyRadioButton;

		private RadioButton m_manualProxyRadioButton;

		private Label m_proxyHostLabel;

		private TextBox m_proxyHostTextBox;

		private Label m_proxyPortLabel;

		private TextBox m_proxyPortTextBox;

		private CheckBox m_extraOptionCheckBox;

		private Label m_listsHostLabel;

		private TextBox m_listsHostTextBox;

		private Label m_listsPortLabel;

		private TextBox m_listsPortTextBox;

		/// <summary>
		/// The OK button.
		/// </summary>
		private Button m_okButton;

		/// <summary>
		/// The cancel button.
		/// </summary>
		private Button m_cancelButton;

		private FolderBrowserDialog m_folderBrowserDialog;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes this <see cref="SettingsForm"/> instance.
		/// </summary>
		public SettingsForm()
		{
			// Each Settings getter below writes back a default when its value is missing or of the
			// wrong kind, so opening this form can create registry values.
			InitializeComponent();
			if (Settings.DeleteTempFiles)
			{
				// Check boxes are only ever set to true. A false setting leaves the designer
				// default in place.
				m_deleteTempFilesCheckBox.Checked = true;
			}

			if (Settings.UniqueNamesOnly)
			{
				m_uniqueNamesCheckBox.Checked = true;
			}

			m_downloadDirTextBox.Text = Settings.DownloadDirectory;
			// Any value other than Manual selects Ask.
			if (Settings.DownloadDirMode == Settings.DownloadDirModeValue.Manual)
			{
				m_manualDirRadioButton.Checked = true;
			}
			else
			{
				m_askDirRadioButton.Checked = true;
			}

			m_proxyHostTextBox.Text = Settings.ProxyHost;
			// ProxyPort is an int shown as text, whereas ListsPort is already stored as a string.
			m_proxyPortTextBox.Text = Settings.ProxyPort.ToString();
			m_listsHostTextBox.Text = Settings.ListsHost;
			m_listsPortTextBox.Text = Settings.ListsPort;

			if (Settings.UseProxy)
			{
				m_useProxyCheckBox.Checked = true;
			}

			// Any value other than Manual selects Auto.
			if (Settings.ProxyMode == Settings.ProxyModeValue.Manual)
			{
				m_manualProxyRadioButton.Checked = true;
			}
			else
			{
				m_autoProxyRadioButton.Checked = true;
			}

			if (Settings.ExtraOption)
			{
				m_extraOptionCheckBox.Checked = true;
			}
		}
		#endregion

		#region Overriden methods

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
