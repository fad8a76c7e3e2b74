using System.Windows.Forms;

namespace ns0
{
	/// <summary>
	/// The release list.
	/// </summary>
	public sealed class GClass6 : ListBox
	{
	}
}
