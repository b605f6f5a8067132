/*
 * Runs the Registry page's scan over seeded invalid entries, checks the listed problems, then
 * removes them with and without a backup and checks what the registry keeps. ScanNow switches to
 * the page, sets each category box ticked or not, presses Scan Now and returns the result list's
 * rows after the finish message. Scan builds paths in a scan folder of the Windows directory,
 * where the files that valid entries point to are created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace syteren.Tests
{
	/// <summary>
	/// The Registry page on the entries tests/registry.reg seeds.
	/// </summary>
	public class RegScannerTests
	{
		private static string Scan(string root)
		{
			return Path.Combine(Environment.GetEnvironmentVariable("SystemRoot"), "scan", root);
		}

		private static UIRegCleaner Page
		{
			// The boxes and buttons are instance fields of the page read from the form's
			// m_regCleaner field, while the result list and panels are read statically.
			get { return App.Field<UIRegCleaner>(typeof(Form1), "m_regCleaner", App.Form); }
		}

		/// <summary>
		/// Ticks the named category boxes only, presses Scan Now and waits for the scan to finish.
		/// </summary>
		private static List<string[]> ScanNow(params string[] boxes)
		{
			App.Ui(() => App.Form.m_btnRegistry.PerformClick());
			App.Ui(() =>
			{
				foreach (string box in new[] { "m_cbxAppPth", "m_cbxDlls", "m_cbxFonts", "m_cbxDrvs", "m_cbxActiveX", "m_cbxFileType", "m_cbxAddRemove", "m_cbxStartup", "m_cbxHelp", "m_cbxMUI" })
					App.Field<CheckBox>(typeof(UIRegCleaner), box, Page).Checked = Array.IndexOf(boxes, box) >= 0;
			});
			App.Click(App.Field<PictureBox>(typeof(UIRegCleaner), "m_BtnScanNow", Page));
			Assert.Equal("Scanning process finish..", App.Answer());
			return App.Rows(UIRegCleaner.m_ErrListVw);
		}

		private static string[] Row(string type, string value, string key)
		{
			// The key column is lower-cased so that listed key names compare without regard to
			// case; the listed rows get the same treatment before comparing.
			return new[] { type, value, key.ToLowerInvariant() };
		}

		[Fact]
		public void ScanListsTheInvalidEntriesAndFixRemovesThem()
		{
			// Files named by the valid entries are created so only the bad entries get listed;
			// Scan("") is the folder itself.
			Directory.CreateDirectory(Scan(""));
			foreach (string file in new[] { "valid.dll", "valid.exe", "valid.hlp" })
				File.WriteAllText(Scan(file), "");
			File.WriteAllText(Path.Combine(Environment.GetEnvironmentVariable("SystemRoot"), "Fonts", "valid.ttf"), "");
			File.WriteAllText(Path.Combine(Environment.GetEnvironmentVariable("SystemRoot"), "system32", "valid.drv"), "");
			string cv = @"HKEY_LOCAL_MACHINE\software\microsoft\windows\currentversion\";

			List<string[]> rows = ScanNow("m_cbxAppPth", "m_cbxDlls", "m_cbxFonts", "m_cbxDrvs", "m_cbxActiveX", "m_cbxFileType", "m_cbxAddRemove", "m_cbxStartup", "m_cbxHelp", "m_cbxMUI");
			List<string[]> expected = new List<string[]>
			{
				Row("ActiveX class issues", "\"" + Scan("missing.exe") + "\" -automation", @"HKEY_CLASSES_ROOT\clsid\{00000000-0000-0000-0000-000000000bad}"),
				Row("Add/Remove programs issues", Scan("missing.exe") + " -x", cv + @"uninstall\bad"),
				Row("Add/Remove programs issues", "nameless", cv + @"uninstall\nameless"),
				Row("Add/Remove programs issues", "orphan", cv + @"app management\arpcache\orphan"),
				Row("Unused File Extensions", "nofile", @"HKEY_CLASSES_ROOT\.bad"),
				Row("Unused File Extensions", ".empty", @"HKEY_CLASSES_ROOT\.empty"),
				Row("Application Paths", Scan("missing.exe"), cv + @"app paths\bad.exe"),
				Row("shared Dll Files", Scan("missing.dll"), cv + "shareddlls"),
				Row("Font locations", "Bad (TrueType)", @"HKEY_LOCAL_MACHINE\software\microsoft\windows nt\currentversion\fonts"),
				Row("Driver locations", "msacm.bad", @"HKEY_LOCAL_MACHINE\software\microsoft\windows nt\currentversion\drivers32"),
				Row("Help Files locations", "missing.hlp", @"HKEY_LOCAL_MACHINE\software\microsoft\windows\help"),
				Row("Help Files locations", "missing.chm", @"HKEY_LOCAL_MACHINE\software\microsoft\windows\html help"),
				Row("Startup locations", "BadRun", cv + "run"),
				Row("Startup locations", "BadOnce", @"HKEY_CURRENT_USER\software\microsoft\windows\currentversion\runonce"),
				Row("Startup locations", "BadShort", @"HKEY_CURRENT_USER\software\microsoft\windows\currentversion\runonce"),
				Row("MUI Files", Scan("missing.exe"), @"HKEY_CURRENT_USER\software\microsoft\windows\shellnoroam\muicache"),
			};
			// Both lists are lower-cased in the key column and sorted by their joined text, so the
			// comparison ignores list order and key case.
			foreach (string[] row in rows)
				row[2] = row[2].ToLowerInvariant();
			Comparison<string[]> order = (a, b) => string.CompareOrdinal(string.Join("|", a), string.Join("|", b));
			expected.Sort(order);
			rows.Sort(order);
			Assert.Equal(expected, rows);
			// The error count label must show as many problems as the list holds.
			Assert.Equal(expected.Count.ToString(), App.Ui(() => App.Field<Label>(typeof(UIRegCleaner), "m_lblErr").Text));

			// BadRun unticked; Cancel changes nothing, and the next Fix Now asks again.
			App.Ui(() => UIRegCleaner.m_ErrListVw.Items.Cast<ListViewItem>().First(i => i.SubItems[1].Text == "BadRun").Checked = false);
			App.Click(App.Field<PictureBox>(typeof(UIRegCleaner), "m_BtnSyteRen"));
			Assert.Equal("Do you want to backup before fix the problems?", App.Answer("Cancel"));
			App.Until(() => App.Form.Enabled);
			// Cancel keeps every found problem in m_ErrList, the unticked one included.
			Assert.Equal(expected.Count, App.Field<MyCollection>(typeof(UIRegCleaner), "m_ErrList").Count);
			string mrfix = Path.Combine(App.Home, "MrFix");
			Directory.CreateDirectory(mrfix);
			// Old backups are deleted so the one file found afterwards is the backup this run
			// made.
			foreach (string old in Directory.GetFiles(mrfix, "mf*.reg"))
				File.Delete(old);
			App.Click(App.Field<PictureBox>(typeof(UIRegCleaner), "m_BtnSyteRen"));
			Assert.Equal("Do you want to backup before fix the problems?", App.Answer("Yes"));
			// Answers OK to each dialog until the success message arrives.
			while (!App.Answer("OK").StartsWith("Removed problems successfully!")) { }
			App.Until(() => App.Form.Enabled && UIRegCleaner.m_pnlScan.Visible);
			string backupFile = Directory.GetFiles(mrfix, "mf*.reg")[0];
			string backup = File.ReadAllText(backupFile);
			File.Delete(backupFile);
			// The backup holds only ticked entries: BadOnce is in it, the unticked BadRun is not,
			// and BadRun stays in the Run key.
			Assert.Contains("\"BadOnce\"=", backup);
			Assert.DoesNotContain("BadRun", backup);
			Assert.Equal(new[] { "BadRun", "GoodRun" }, Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").GetValueNames().OrderBy(n => n));

			// A Startup-only rescan finds just BadRun; answering No removes it without a backup.
			Assert.Equal(new[] { new[] { "Startup locations", "BadRun", cv + "run" } }, ScanNow("m_cbxStartup"));
			App.Click(App.Field<PictureBox>(typeof(UIRegCleaner), "m_BtnSyteRen"));
			Assert.Equal("Do you want to backup before fix the problems?", App.Answer("No"));
			while (!App.Answer("OK").StartsWith("Removed problems successfully!")) { }
			App.Until(() => App.Form.Enabled && UIRegCleaner.m_pnlScan.Visible);

			// The valid neighbour of each removed entry must survive.
			Assert.Null(Registry.ClassesRoot.OpenSubKey(@"CLSID\{00000000-0000-0000-0000-000000000BAD}"));
			Assert.NotNull(Registry.ClassesRoot.OpenSubKey(@"CLSID\{00000000-0000-0000-0000-00000000600D}"));
			Assert.Null(Registry.ClassesRoot.OpenSubKey(".empty"));
			Assert.Equal(new[] { "good" }, Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall").GetSubKeyNames());
			Assert.Equal(new[] { "Good (TrueType)" }, Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts").GetValueNames());
			Assert.Equal(new[] { "GoodRun" }, Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").GetValueNames());

			// Nothing invalid is left; a ticked category with nothing in it still ends the scan.
			Assert.Empty(ScanNow("m_cbxAppPth", "m_cbxDlls", "m_cbxFonts", "m_cbxDrvs", "m_cbxActiveX", "m_cbxFileType", "m_cbxAddRemove", "m_cbxStartup", "m_cbxHelp", "m_cbxMUI"));
			App.Until(() => App.Field<Label>(typeof(UIRegCleaner), "m_lbl1").Visible);
			Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Drivers32");
			// With Drivers32 deleted entirely, a drivers scan must still finish and list nothing.
			Assert.Empty(ScanNow("m_cbxDrvs"));
		}

		[Fact]
		public void ScanNowWithNoBoxTickedAsksForOne()
		{
			App.Ui(() => App.Form.m_btnRegistry.PerformClick());
			App.Ui(() =>
			{
				// Unticks every CheckBox one level below the panel's child controls, whatever its
				// name.
				foreach (Control c in UIRegCleaner.m_pnlScan.Controls)
					foreach (Control box in c.Controls)
						if (box is CheckBox)
							((CheckBox)box).Checked = false;
			});
			App.Click(App.Field<PictureBox>(typeof(UIRegCleaner), "m_BtnScanNow", Page));
			Assert.Equal("Please check checkbox!!", App.Answer());
		}
	}
}
