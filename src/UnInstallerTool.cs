using System.Drawing;
using System.Windows.Forms;

namespace syteren
{
	/// <summary>
	/// Placeholder: the uninstaller tool's members as UITool calls them; the tool itself comes
	/// with the uninstaller issue.
	/// </summary>
	class UnInstallerTool
	{
		public static Panel m_UnInsallPanel = new Panel();

		public static void Initialize()
		{
			m_UnInsallPanel.Location = new Point(85, 50);
			m_UnInsallPanel.Size = new Size(530, 375);
		}

		public static void parseRegistry() { }
		public static void populateListView() { }
		public static void StartMenuThread() { }
	}
}
