using System.ComponentModel;
using System.Windows.Forms;

namespace App.Controls
{
	/// <summary>
	/// A <see cref="Form"/> to delete selected items.
	/// </summary>
	internal sealed partial class RemoveModelsForm : Form
	{
		#region Fields

		/// <summary>
		/// The component list of this form.
		/// </summary>
		private IContainer m_components;

		private Panel m_itemsPanel;

		private Label m_label;

		private Button m_button1;

		private Button m_button2;

		private Button m_button3;

		private Button m_button4;

		private Button m_button5;

		private Button m_button6;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes this <see cref="RemoveModelsForm"/> instance.
		/// </summary>
		public RemoveModelsForm()
		{
			InitializeComponent();
		}
		#endregion

		#region Overriden methods

		/// <inheritdoc/>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			// base.OnClosing runs first and this clear is unconditional, so the panel is emptied
			// even when a handler cancels the close.
			m_itemsPanel.Controls.Clear();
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
