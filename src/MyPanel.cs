using System.Windows.Forms;

namespace syteren
{
	/// <summary>
	/// Panel drawn double-buffered.
	/// </summary>
	public class MyPanel : Panel
	{
		public MyPanel()
		{
			this.DoubleBuffered = true;
		}
	}
}
