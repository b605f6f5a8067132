/*
 * Tests registry-side features: the startup manager moving entries between the Run key and
 * Software\mrfix\startup, deleteReg removing one value or a whole key, the backup written before
 * removal and its restore through the Restore page, and the Restore list's column sorter. Export
 * reads a key back through regedit in a separate process to check what the restore wrote.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace syteren.Tests
{
	public class RegistryTests
	{
		private const string Run = @"Software\Microsoft\Windows\CurrentVersion\Run";

		/// <summary>
		/// Left-clicks the startup list's row for name, then the Disable/Enable button.
		/// </summary>
		private static void Toggle(ListView list, string name)
		{
			// The row is selected by a real mouse click 5 pixels inside its bounds, so the list's
			// own click handling picks the entry the button then acts on.
			System.Drawing.Rectangle bounds = App.Ui(() => Find(list, name).Bounds);
			App.MouseClick(list, MouseButtons.Left, bounds.X + 5, bounds.Y + 5);
			App.Ui(() => App.Field<Button>(typeof(startup), "m_btnDisable").PerformClick());
		}

		private static ListViewItem Find(ListView list, string name)
		{
			// Matches the name column, SubItems[1]; the first column holds the state text,
			// "enabled" or "disabled".
			foreach (ListViewItem item in list.Items)
				if (item.SubItems[1].Text == name)
					return item;
			return null;
		}

		[Fact]
		public void StartupManagerDisablesEnablesAndDeletes()
		{
			Registry.CurrentUser.CreateSubKey(Run).SetValue("TestApp", @"C:\apps\test.exe /min");
			App.Ui(() => App.Form.m_btnTools.PerformClick());
			UITool tool = App.Field<UITool>(typeof(Form1), "m_tool", App.Form);
			App.Ui(() => App.Field<Button>(typeof(UITool), "m_btnStartUp", tool).PerformClick());
			ListView list = startup.m_ListVew;
			Assert.Equal("enabled", App.Ui(() => Find(list, "TestApp").Text));

			Toggle(list, "TestApp");
			Assert.Equal("disabled", App.Ui(() => Find(list, "TestApp").Text));
			// Disabling moves the value, command line unchanged, from Run to
			// Software\mrfix\startup.
			Assert.Equal(@"C:\apps\test.exe /min", Registry.CurrentUser.OpenSubKey(@"Software\mrfix\startup").GetValue("TestApp"));
			Assert.Null(Registry.CurrentUser.OpenSubKey(Run).GetValue("TestApp"));

			Toggle(list, "TestApp");
			Assert.Equal("enabled", App.Ui(() => Find(list, "TestApp").Text));
			// Enabling removes it from that store again.
			Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\mrfix\startup").GetValue("TestApp"));

			System.Drawing.Rectangle bounds = App.Ui(() => Find(list, "TestApp").Bounds);
			App.MouseClick(list, MouseButtons.Left, bounds.X + 5, bounds.Y + 5);
			App.Ui(() => App.Field<Button>(typeof(startup), "m_btnDelete").PerformClick());
			Assert.Null(App.Ui(() => Find(list, "TestApp")));
			Assert.Null(Registry.CurrentUser.OpenSubKey(Run).GetValue("TestApp"));

			// A disabled entry is deleted from where it is kept.
			Registry.CurrentUser.CreateSubKey(@"Software\mrfix\startup").SetValue("OffApp", @"C:\apps\off.exe");
			// parseAllRegistrys reloads the list so the entry written straight into the store
			// appears as a row.
			App.Ui(() => startup.parseAllRegistrys());
			bounds = App.Ui(() => Find(list, "OffApp").Bounds);
			App.MouseClick(list, MouseButtons.Left, bounds.X + 5, bounds.Y + 5);
			App.Click(App.Field<Button>(typeof(startup), "m_btnDelete"));
			// Polls until the row is gone rather than checking once.
			App.Until(() => Find(list, "OffApp") == null);
			Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\mrfix\startup").GetValue("OffApp"));
		}

		private static RegError Error(RegistryKey key, string value, string errtype)
		{
			RegError err = new RegError();
			err.hKey = key;
			err.Value = value;
			err.errtype = errtype;
			return err;
		}

		[Fact]
		public void DeleteRegRemovesAKeyWithItsSubkeysOrOneValue()
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\DelTest\Sub");
			key.CreateSubKey(@"Deeper\Deepest").SetValue("a", "1");
			key.SetValue("keep", "1");
			key.SetValue("drop", "2");

			// With errtype "value" only the named value goes; keep stays.
			RegistryTransaction.deleteReg(Error(key, "drop", "value"));
			Assert.Equal(new[] { "keep" }, key.GetValueNames());

			// With errtype "key" the key goes with its nested subkeys, while its parent remains.
			RegistryTransaction.deleteReg(Error(key, "", "key"));
			Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\DelTest\Sub"));
			Assert.NotNull(Registry.CurrentUser.OpenSubKey(@"Software\DelTest"));
		}

		/// <summary>
		/// A fresh read of the registry files, by the regedit stand-in in a process of its own.
		/// </summary>
		private static string Export(string key)
		{
			string file = Path.GetTempFileName();
			Process p = Process.Start("regedit.exe", "/E " + file + " \"" + key + "\"");
			p.WaitForExit();
			return File.ReadAllText(file);
		}

		private const string Quux = "\"C:\\Program Files\\Quux\\quuxagent.exe\" --bg";
		/// <summary>
		/// Escaped is Quux as a .reg file writes a string: backslashes doubled, inner quotes
		/// escaped, and the whole wrapped in quotes.
		/// </summary>
		private const string Escaped = "\"\\\"C:\\\\Program Files\\\\Quux\\\\quuxagent.exe\\\" --bg\"";

		[Fact]
		public void BackupWritesTheRemovedEntriesAndRestorePutsThemBack()
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\BackupTest\Gone");
			key.SetValue("path", @"C:\x\y.exe");
			key.CreateSubKey("Child").SetValue("n", 7);
			RegistryKey values = Registry.CurrentUser.CreateSubKey(@"Software\BackupTest\Values");
			values.SetValue("text", Quux);
			values.SetValue("number", 10);
			values.SetValue("stay", "1");
			MyCollection col = new MyCollection();
			// One whole-key error and two value errors; the key error is stored under the key's
			// full name.
			col.Add(key.Name, Error(key, "", "key"));
			col.Add("text", Error(values, "text", "value"));
			col.Add("number", Error(values, "number", "value"));
			// regedit reads the registry files from a process of its own.
			foreach (RegistryKey k in new[] { key, key.OpenSubKey("Child"), values })
				k.Flush();

			// ExportKeyList runs on its own thread because it raises a dialog this thread must
			// answer; Join waits for it to end.
			Thread fix = new Thread(() => backup.ExportKeyList(col));
			fix.Start();
			Assert.StartsWith("Removed problems successfully!", App.Answer("OK"));
			fix.Join();

			Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\BackupTest\Gone"));
			// The listed key is gone and only the unlisted value stays beside it.
			Assert.Equal(new[] { "stay" }, values.GetValueNames());
			string[] backups = Directory.GetFiles(Path.Combine(App.Home, "MrFix"), "mf*.reg");
			string text = File.ReadAllText(backups[backups.Length - 1]);
			// Hours, minutes and seconds take two digits each, so no two times give one name.
			Assert.Matches(@"^mf\d{6}" + DateTime.Now.ToShortDateString().Replace("/", "") + @"\.reg$", Path.GetFileName(backups[backups.Length - 1]));
			Assert.StartsWith("Windows Registry Editor Version 5.00", text);
			Assert.Contains(@"[hkey_current_user\software\backuptest\gone\child]", text.ToLowerInvariant());
			Assert.Contains("\"text\"=" + Escaped, text);
			// Number 10 is written in hex, as dword:0000000a.
			Assert.Contains("\"number\"=dword:0000000a", text);
			values.Flush();

			// Restore page: the backup is listed; select it and press Restore.
			App.Ui(() => App.Form.m_btnRestore.PerformClick());
			ListView list = App.Field<ListView>(typeof(UIBackup), "m_lvwBk");
			App.Ui(() =>
			{
				// Selects only the row named after the new backup.
				foreach (ListViewItem item in list.Items)
					item.Selected = item.Text == Path.GetFileName(backups[backups.Length - 1]);
			});
			App.Click(App.Field<PictureBox>(typeof(UIBackup), "m_btnRetore", App.Field<UIBackup>(typeof(Form1), "m_backup", App.Form)));
			Assert.Equal("Restored successfully!", App.Answer("OK"));

			string now = Export(@"HKEY_CURRENT_USER\Software\BackupTest");
			Assert.Contains("\"path\"=\"C:\\\\x\\\\y.exe\"", now);
			Assert.Contains("\"n\"=dword:00000007", now);
			// The restored string must equal Quux exactly, hence the line end right after its
			// escaped form.
			Assert.Contains("\"text\"=" + Escaped + "\r\n", now);
			Assert.Contains("\"number\"=dword:0000000a", now);
		}

		[Fact]
		public void RestoreListSortsSizeByNumberAndDateByDate()
		{
			ListViewColumnSorter sorter = new ListViewColumnSorter();
			// In text order "1495" would come before "437", so sorting column 1 must compare
			// numbers to give 437, 1495, 2078.
			ListViewItem[] rows = new[] { new[] { "b.reg", "1495", new DateTime(2026, 1, 5).ToString() }, new[] { "c.reg", "2078", new DateTime(2026, 12, 13).ToString() }, new[] { "a.reg", "437", new DateTime(2024, 12, 1).ToString() } }.Select(r => new ListViewItem(r)).ToArray();
			sorter.Order = SortOrder.Ascending;
			// Each column sorted ascending must give a, b, c: names by text, sizes by number,
			// dates by time.
			foreach (int column in new[] { 0, 1, 2 })
			{
				sorter.SortColumn = column;
				Array.Sort(rows, sorter);
				Assert.Equal(new[] { "a.reg", "b.reg", "c.reg" }, rows.Select(i => i.Text));
			}
		}
	}
}
