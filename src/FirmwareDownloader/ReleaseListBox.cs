using System.Windows.Forms;

namespace FirmwareDownloader
{
	/// <summary>
	/// The release list.
	/// </summary>
	public sealed class ReleaseListBox : ListBox
	{
	}
}
