using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using IWshRuntimeLibrary;
using Microsoft.Win32;

namespace syteren
{
	/// <summary>
	/// Uninstaller tool, all static like startup and startmenu. It lists the programs that came
	/// with an uninstaller (Uninstall keys of HKLM and HKCU) and, from the start menu, the ones
	/// that did not. Uninstall runs a program's UninstallString; a program without one is handed
	/// to UnNormalUninstaller, which searches the registry for what it left behind.
	/// </summary>
	class UnInstallerTool
	{
		/// <summary>
		/// AppType of a program found in an Uninstall key, and of one found only in the start menu.
		/// </summary>
		private const string Normal = "normal";
		private const string UnNormal = "unnormal";

		private static string[] m_Hives = { "HKEY_LOCAL_MACHINE", "HKEY_CURRENT_USER" };
		private const string UninstallKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
		private static string _programs_folder = "Start Menu\\Programs";
		private static String[] _programs_path = { Environment.GetEnvironmentVariable("ALLUSERSPROFILE"), Environment.GetEnvironmentVariable("USERPROFILE") };

		public static Panel m_UnInsallPanel = new Panel();
		public static myListView m_ListVew = new myListView();
		private static ImageList m_ImgList = new ImageList();
		private static Icon m_IconDefult = null;
		private static Button m_btnUninstall = new Button();
		private static ColumnHeader colHead = new ColumnHeader();
		/// <summary>
		/// The programs in list order; the row index is the index here.
		/// </summary>
		private static ArrayList m_Apps = new ArrayList();

		private delegate void AddApp(InstallApplication app);
		private delegate void Reload();

		[DllImport("shell32.dll", EntryPoint = "ExtractIconA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern IntPtr ExtractIcon(int hInst, string lpszExeFileName, int nIconIndex);

		[DllImport("user32.dll")]
		private static extern int GetForegroundWindow();

		private static void InitBmp()
		{
			Assembly thisExe = Assembly.GetExecutingAssembly();
			Stream file = thisExe.GetManifestResourceStream("syteren.Images.Icon_msi.ico");
			m_IconDefult = new Icon(file);
		}

		private static void InitUI()
		{
			m_UnInsallPanel.Location = new Point(85, 50);
			m_UnInsallPanel.Size = new Size(530, 375);
			m_UnInsallPanel.BorderStyle = BorderStyle.None;
			m_UnInsallPanel.BackColor = Color.Transparent;

			m_ImgList.ImageSize = new Size(20, 20);
			m_ImgList.ColorDepth = ColorDepth.Depth32Bit;

			m_ListVew.View = View.Details;
			m_ListVew.HeaderStyle = ColumnHeaderStyle.None;
			m_ListVew.GridLines = true;
			m_ListVew.FullRowSelect = true;
			m_ListVew.MultiSelect = false;
			m_ListVew.Location = new Point(5, 5);
			m_ListVew.Size = new Size(520, 300);
			m_ListVew.SmallImageList = m_ImgList;
			m_UnInsallPanel.Controls.Add(m_ListVew);
			colHead.Width = 499;
			m_ListVew.Columns.Add(colHead);

			m_btnUninstall.Location = new Point(10, 330);
			m_btnUninstall.Size = new Size(90, 35);
			m_btnUninstall.Text = "Uninstall";
			m_btnUninstall.Click += new EventHandler(m_btnUninstall_Click);
			m_UnInsallPanel.Controls.Add(m_btnUninstall);
		}

		public static void Initialize()
		{
			InitBmp();
			InitUI();
		}

		/// <summary>
		/// One program per Uninstall subkey that has a DisplayName.
		/// </summary>
		public static void parseRegistry()
		{
			m_Apps.Clear();
			foreach (string hive in m_Hives)
			{
				RegistryKey root = hive == "HKEY_LOCAL_MACHINE" ? Registry.LocalMachine : Registry.CurrentUser;
				RegistryKey uninstall = root.OpenSubKey(UninstallKey);
				if (uninstall == null)
					continue;
				foreach (string name in uninstall.GetSubKeyNames())
				{
					RegistryKey key = uninstall.OpenSubKey(name);
					string display = key == null ? null : key.GetValue("DisplayName") as string;
					if (string.IsNullOrEmpty(display))
						continue;
					InstallApplication app = new InstallApplication();
					app.AppName = display;
					app.regKey = key;
					app.IconPath = key.GetValue("DisplayIcon") as string;
					app.hostKeyName = hive;
					app.UninstallString = key.GetValue("UninstallString") as string;
					app.InstallLocation = key.GetValue("InstallLocation") as string;
					app.AppType = Normal;
					m_Apps.Add(app);
				}
			}
		}

		public static void populateListView()
		{
			m_ListVew.BeginUpdate();
			m_ListVew.Items.Clear();
			m_ImgList.Images.Clear();
			foreach (InstallApplication app in m_Apps)
			{
				AddItem(app);
			}
			m_ListVew.EndUpdate();
		}

		/// <summary>
		/// One row and one image per program, so the image index is the row index.
		/// </summary>
		private static void AddItem(InstallApplication app)
		{
			IntPtr IconPtr = IntPtr.Zero;
			if (Utils.IconExists(app.IconPath))
				IconPtr = ExtractIcon(GetForegroundWindow(), app.IconPath.Split(',')[0].Trim('"'), 0);
			if (IconPtr != IntPtr.Zero)
				m_ImgList.Images.Add(Icon.FromHandle(IconPtr).ToBitmap());
			else
				m_ImgList.Images.Add(m_IconDefult.ToBitmap());
			ListViewItem item = new ListViewItem(app.AppName);
			item.ImageIndex = m_ImgList.Images.Count - 1;
			m_ListVew.Items.Add(item);
		}

		private static void AddStartMenuApp(InstallApplication app)
		{
			m_Apps.Add(app);
			AddItem(app);
		}

		/// <summary>
		/// Adds, on the list's thread, each start menu program whose shortcut points at an existing
		/// .exe that no listed program's InstallLocation holds.
		/// </summary>
		public static void StartMenuThread()
		{
			ArrayList links = new ArrayList();
			foreach (string path in _programs_path)
			{
				try
				{
					foreach (string file in Directory.GetFiles(Path.Combine(path, _programs_folder), "*.lnk", SearchOption.AllDirectories))
					{
						IWshShortcut link = (IWshShortcut)new WshShellClass().CreateShortcut(file);
						ShortcutDetails slink = new ShortcutDetails();
						slink.Name = Path.GetFileNameWithoutExtension(file);
						slink.Target = link.TargetPath;
						slink.WorkingDirectory = link.WorkingDirectory;
						slink.ShortcutPath = file;
						slink.Description = link.Description;
						slink.Error = !File.Exists(link.TargetPath);
						links.Add(slink);
					}
				}
				catch
				{
				}
			}
			foreach (ShortcutDetails slink in links)
			{
				if (slink.Error || !slink.Target.ToLower().EndsWith(".exe") || Installed(slink))
					continue;
				InstallApplication app = new InstallApplication();
				app.AppName = slink.Name;
				app.InstallLocation = slink.WorkingDirectory;
				app.AppType = UnNormal;
				m_ListVew.Invoke(new AddApp(AddStartMenuApp), new object[] { app });
			}
		}

		/// <summary>
		/// True when a listed program's InstallLocation holds the shortcut's target, or a listed
		/// program already has the target's or the shortcut's name.
		/// </summary>
		private static bool Installed(ShortcutDetails slink)
		{
			foreach (InstallApplication app in (ArrayList)m_Apps.Clone())
			{
				string location = app.InstallLocation;
				if (!string.IsNullOrEmpty(location) && slink.Target.StartsWith(location.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase))
					return true;
				if (string.Equals(app.AppName, Path.GetFileNameWithoutExtension(slink.Target), StringComparison.OrdinalIgnoreCase) || string.Equals(app.AppName, slink.Name, StringComparison.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}

		private static void m_btnUninstall_Click(object sender, EventArgs e)
		{
			if (m_ListVew.SelectedIndices.Count == 0)
			{
				MessageBox.Show("Please Select the program!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			InstallApplication app = (InstallApplication)m_Apps[m_ListVew.SelectedIndices[0]];
			if (app.AppType == Normal && !string.IsNullOrEmpty(app.UninstallString))
			{
				Thread th = new Thread(new ParameterizedThreadStart(RunUninstaller));
				th.Start(app.UninstallString);
			}
			else
			{
				UnNormalUninstaller un = new UnNormalUninstaller();
				un.SetAPP(app);
				un.ShowDialog();
			}
		}

		/// <summary>
		/// Runs the uninstaller and waits for it; then the list is read again. The program is the
		/// quoted part, or the text up to ".exe", or up to the first space; the rest are its
		/// arguments.
		/// </summary>
		private static void RunUninstaller(object command)
		{
			string cmd = ((string)command).Trim();
			int end = cmd.StartsWith("\"") ? cmd.IndexOf('"', 1) + 1 : cmd.ToLower().IndexOf(".exe") + 4;
			if (end <= 3)
				end = cmd.IndexOf(' ') < 0 ? cmd.Length : cmd.IndexOf(' ');
			string program = cmd.Substring(0, end).Trim('"');
			string arguments = cmd.Substring(end).Trim();
			try
			{
				Process.Start(program, arguments).WaitForExit();
			}
			catch
			{
				MessageBox.Show("This program cannot run!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			m_ListVew.Invoke(new Reload(ReadAgain));
		}

		private static void ReadAgain()
		{
			parseRegistry();
			populateListView();
			new Thread(new ThreadStart(StartMenuThread)).Start();
		}
	}
}
