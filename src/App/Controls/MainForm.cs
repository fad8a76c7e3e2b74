using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace App.Controls
{
	/// <summary>
	/// The main form of the application.
	/// </summary>
	internal sealed class MainForm : Form
	{
		#region Fields

		/// <summary>
		/// Static, so all MainForm instances share it. It starts at 0.
		/// </summary>
		public static int SelectedIndex = 0;

		/// <summary>
		/// Loads images and sounds.
		/// </summary>
		private readonly LogoLoader m_logoLoader;

		private Control m_menuParent;

		private readonly ImageList m_mainImages;

		private readonly ImageList m_modelImages;

		private readonly ImageList m_networkImages;

		private FlatTreeNode m_mainNode;

		private FlatTreeNode m_modelNode;

		private FlatTreeNode m_firmwareNode;

		/// <summary>
		/// The component list of this Form.
		/// </summary>
		private IContainer m_components;

		private System.Windows.Forms.StatusStrip m_statusStrip;

		private System.Windows.Forms.ToolStripStatusLabel m_versionLabel;

		private System.Windows.Forms.ToolStripStatusLabel m_infoLabel;

		private System.Windows.Forms.PictureBox m_backgroundPicture;

		private System.Windows.Forms.PictureBox m_settingsPicture;

		private System.Windows.Forms.Label m_messageLabel;

		private FlatTreeView m_modelTree;

		private SortableListView m_firmwareList;

		private AlignedColumnHeader m_column1;

		private AlignedColumnHeader m_column2;

		private AlignedColumnHeader m_column3;

		private AlignedColumnHeader m_column4;

		private System.Windows.Forms.PictureBox m_downloadPicture;

		private System.Windows.Forms.Label m_countLabel;

		private ItemPanel m_itemPanel;

		private ak m_firstMenu;

		private ak m_secondMenu;

		private System.Windows.Forms.PictureBox m_sourcePicture;
		#endregion

		#region Overriden methods

		/// <inheritdoc/>
		protected override void OnLoad(EventArgs e)
		{
			// Start() is called before base.OnLoad, so loading begins before any Load event handler runs.
			m_logoLoader.Start();
			base.OnLoad(e);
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
	}
}
