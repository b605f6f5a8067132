using System.Windows.Forms;

namespace syteren
{
	/// <summary>
	/// ListView drawn double-buffered, so rows added during a scan do not flicker.
	/// </summary>
	public class myListView : ListView
	{
		public myListView()
		{
			this.DoubleBuffered = true;
		}
	}
}
