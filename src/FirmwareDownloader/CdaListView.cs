using System.Windows.Forms;

namespace FirmwareDownloader
{
	/// <summary>
	/// The CDA list: a list shown as details, one full row selected at a time.
	/// </summary>
	public sealed class CdaListView : ListView
	{
		public CdaListView()
		{
			this.View = View.Details;
			this.FullRowSelect = true;
			this.MultiSelect = false;
			this.HideSelection = false;
		}

		/// <summary>
		/// Marks the sorted column and its direction with an arrow after its header text.
		/// </summary>
		public void ShowSortOrder(int column, SortOrder order)
		{
			foreach (ColumnHeader header in this.Columns)
			{
				string text = header.Text.TrimEnd(' ', '▲', '▼');
				header.Text = header.Index != column ? text : text + (order == SortOrder.Ascending ? " ▲" : " ▼");
			}
		}
	}
}
