/*
 * Exercises the uninstaller and Start Menu tools through the running form: each test seeds files,
 * shortcuts and registry keys, clicks the tool's buttons through App helpers, then checks the list
 * rows and what was run or deleted. Every read or change of a ListView goes through App.Ui, and
 * App.Until polls until a condition holds. The uninstaller test follows two programs: one that has
 * an uninstall command, and one that only left files, a shortcut and keys behind. The second goes
 * through the search window's Next and Cancel steps.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace syteren.Tests
{
	public class ToolTests
	{
		/// <summary>
		/// Sits beside the folder named by SystemRoot, so a SystemRoot of /root/Windows gives
		/// /root/Programs; both tests put their executables here.
		/// </summary>
		private static string Programs
		{
			get { return Path.Combine(Path.GetDirectoryName(Environment.GetEnvironmentVariable("SystemRoot")), "Programs"); }
		}

		/// <summary>
		/// Returns the first row whose text matches exactly and case-sensitively, or null when
		/// there is none.
		/// </summary>
		private static ListViewItem Find(ListView list, string text)
		{
			return App.Ui(() =>
			{
				foreach (ListViewItem item in list.Items)
					if (item.Text == text)
						return item;
				return null;
			});
		}

		/// <summary>
		/// Deselects every other row as it selects the match, so only rows with this text stay
		/// selected before a button click.
		/// </summary>
		private static void Select(ListView list, string text)
		{
			App.Ui(() =>
			{
				foreach (ListViewItem item in list.Items)
					item.Selected = item.Text == text;
			});
		}

		[Fact]
		public void UninstallerRunsTheUninstallerOrSearchesWhatAProgramLeftBehind()
		{
			Directory.CreateDirectory(Programs);
			string script = Path.Combine(Programs, "uninst.sh");
			string marker = Path.Combine(Programs, "uninstalled.txt");
			// The script writes its first argument into the file named by its second; chmod makes
			// it executable.
			File.WriteAllText(script, "#!/bin/sh\necho \"$1\" > \"$2\"\n");
			Process.Start("chmod", "+x " + script).WaitForExit();
			RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\TestUninst");
			key.SetValue("DisplayName", "Test Uninst");
			// Running this command writes "done" into the marker, which the uninstall click below
			// waits for.
			key.SetValue("UninstallString", script + " done " + marker);
			// LeftApp has no uninstall entry, so only its shortcut can bring it into the list, and
			// the vendor key below is what the leftover search should find.
			string exe = Path.Combine(Programs, "LeftApp", "leftapp.exe");
			Directory.CreateDirectory(Path.GetDirectoryName(exe));
			File.WriteAllText(exe, "");
			App.Shortcut(Path.Combine(Environment.GetEnvironmentVariable("ALLUSERSPROFILE"), "Start Menu", "Programs", "Left", "LeftApp.lnk"), exe, Programs + "\\LeftApp");
			Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LeftSoft\LeftApp").SetValue("Version", "1");
			// A sibling key under the same vendor that must survive the removal.
			Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LeftSoft\Keep").SetValue("Version", "1");
			// A vendor key that can't be read is passed over by the search.
			RegistryKey denied = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DeniedSoft\LeftApp");
			denied.Close();
			string deniedDir = Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "LocalMachine", "software", "deniedsoft");
			// Mode 0 makes the directory holding that key unreadable; it is set back to 755 once
			// the search is done.
			Process.Start("chmod", "0 \"" + deniedDir + "\"").WaitForExit();
			// An installed program with a shortcut of its own name to a file of another name.
			string viewer = Path.Combine(Programs, "BetaViewer", "betaview.exe");
			Directory.CreateDirectory(Path.GetDirectoryName(viewer));
			File.WriteAllText(viewer, "");
			Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\BetaViewer").SetValue("DisplayName", "Beta Viewer");
			App.Shortcut(Path.Combine(Environment.GetEnvironmentVariable("ALLUSERSPROFILE"), "Start Menu", "Programs", "Left", "Beta Viewer.lnk"), viewer, Programs + "\\BetaViewer");

			App.Ui(() => App.Form.m_btnTools.PerformClick());
			ListView list = UnInstallerTool.m_ListVew;
			// The tool may have read the registry before the keys above existed, so the list is
			// rebuilt and the Start Menu scan is run again.
			if (Find(list, "Test Uninst") == null)
			{
				App.Ui(() => { UnInstallerTool.parseRegistry(); UnInstallerTool.populateListView(); });
				UnInstallerTool.StartMenuThread();
			}
			App.Until(() => Find(list, "Test Uninst") != null && Find(list, "LeftApp") != null);
			// A second scan must not add a row for the Beta Viewer shortcut beside its uninstall
			// entry.
			UnInstallerTool.StartMenuThread();
			Assert.Single(App.Rows(list).FindAll(r => r[0] == "Beta Viewer"));

			Select(list, "Test Uninst");
			App.Click(App.Field<Button>(typeof(UnInstallerTool), "m_btnUninstall"));
			App.Until(() => File.Exists(marker));
			Assert.Equal("done", File.ReadAllText(marker).Trim());

			Select(list, "LeftApp");
			App.Click(App.Field<Button>(typeof(UnInstallerTool), "m_btnUninstall"));
			// Without an uninstall command, the click opens the leftover search window, which is
			// found by polling the open forms.
			UnNormalUninstaller un = null;
			App.Until(() => (un = App.Ui(() =>
			{
				foreach (Form f in Application.OpenForms)
					if (f is UnNormalUninstaller)
						return (UnNormalUninstaller)f;
				return null;
			})) != null);
			// Next starts the search, and the prompt it raises is expected to carry the program
			// name.
			App.Ui(() => App.Field<Button>(typeof(UnNormalUninstaller), "button2", un).PerformClick());
			Assert.Equal("LeftApp", App.Answer());
			ListView found = App.Field<ListView>(typeof(UnNormalUninstaller), "m_ListVew", un);
			// The search re-enables Next once it finishes; key paths are compared in lower case so
			// the check doesn't depend on how the rows are cased.
			App.Until(() => App.Ui(() => App.Field<Button>(typeof(UnNormalUninstaller), "button2", un).Enabled));
			Assert.Contains(@"hkey_local_machine\software\leftsoft\leftapp", App.Rows(found).ConvertAll(r => r[0].ToLowerInvariant()));
			Process.Start("chmod", "755 \"" + deniedDir + "\"").WaitForExit();

			// Next removes what the search found, Cancel closes the window.
			App.Ui(() => App.Field<Button>(typeof(UnNormalUninstaller), "button2", un).PerformClick());
			// Only the key found for LeftApp is deleted, the sibling stays, and the last panel is
			// shown.
			Assert.Null(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LeftSoft\LeftApp"));
			Assert.NotNull(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LeftSoft\Keep"));
			Assert.True(App.Ui(() => App.Field<Panel>(typeof(UnNormalUninstaller), "m_pnl3", un).Visible));
			App.Ui(() => App.Field<Button>(typeof(UnNormalUninstaller), "button3", un).PerformClick());
			// Cancel hides the window, which is polled rather than checked at once.
			App.Until(() => !un.Visible);
		}

		[Fact]
		public void StartMenuScannerMarksBrokenShortcutsAndDeletesThem()
		{
			// Shortcuts go in a Tools subfolder of the user's Start Menu; gone.exe is never
			// created, so Broken points at a missing file.
			string menu = Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE"), "Start Menu", "Programs", "Tools");
			string exe = Path.Combine(Programs, "good.exe");
			Directory.CreateDirectory(Programs);
			File.WriteAllText(exe, "");
			App.Shortcut(Path.Combine(menu, "Good.lnk"), exe, Programs);
			App.Shortcut(Path.Combine(menu, "Broken.lnk"), Path.Combine(Programs, "gone.exe"), Programs);
			// Directly in the user's Programs folder, not in a subfolder.
			App.Shortcut(Path.Combine(menu, "..", "Top.lnk"), exe, Programs);

			App.Ui(() => App.Form.m_btnTools.PerformClick());
			UITool tool = App.Field<UITool>(typeof(Form1), "m_tool", App.Form);
			App.Click(App.Field<Button>(typeof(UITool), "m_btnStartMnu", tool));
			// Parsing again picks up the shortcuts created above, in case the tool scanned before
			// they existed.
			App.Ui(() => { startmenu.parseStartMenu(); startmenu.populateListView(); });
			ListView list = startmenu.m_ListVew;
			Assert.NotNull(Find(list, "Good"));
			Assert.NotNull(Find(list, "Top"));
			// A broken shortcut's row is red, and with one broken shortcut the error label reads
			// 1.
			Assert.Equal(System.Drawing.Color.Red, App.Ui(() => Find(list, "Broken").BackColor));
			Assert.NotEqual(System.Drawing.Color.Red, App.Ui(() => Find(list, "Good").BackColor));
			Assert.Equal("1", App.Ui(() => App.Field<Label>(typeof(startmenu), "m_LbErr").Text));

			// Selects the row with a mouse click a little inside its bounds; the fix button then
			// deletes the shortcut file, drops its row and hides the error label.
			System.Drawing.Rectangle bounds = App.Ui(() => Find(list, "Broken").Bounds);
			App.MouseClick(list, MouseButtons.Left, bounds.X + 30, bounds.Y + 5);
			App.Ui(() => App.Field<Button>(typeof(startmenu), "m_btnFix").PerformClick());
			Assert.False(File.Exists(Path.Combine(menu, "Broken.lnk")));
			Assert.Null(Find(list, "Broken"));
			Assert.False(App.Ui(() => App.Field<Label>(typeof(startmenu), "m_LbErr").Visible));
		}
	}
}
