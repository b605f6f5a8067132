/*
 * Checks the tweak list against Explorer policy values in the current user's registry. The test
 * seeds values, confirms that the checkboxes reflect them, flips several rows, applies the change
 * and reads the written values back. Reopening the tweaks afterwards shows that the rows are read
 * again from the registry.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace syteren.Tests
{
	public class TweakTests
	{
		/// <summary>
		/// Policy key under the current user that the tweak rows read and write.
		/// </summary>
		private const string Explorer = @"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer";

		/// <summary>
		/// Matches by prefix, so tests can name a row by the start of its label; callers run it
		/// inside App.Ui.
		/// </summary>
		private static ListViewItem Row(ListView list, string start)
		{
			foreach (ListViewItem item in list.Items)
				if (item.Text.StartsWith(start))
					return item;
			return null;
		}

		[Fact]
		public void RowsFollowTheRegistryAndApplyNowWritesThem()
		{
			RegistryKey policies = Registry.CurrentUser.CreateSubKey(Explorer);
			policies.SetValue("NoClose", 1);
			policies.SetValue("NoViewOnDrive", 0);
			policies.SetValue("NoDriveTypeAutoRun", 255);
			// A blocked program left after an earlier one was unblocked, so "1" is free.
			policies.CreateSubKey("DisallowRun").SetValue("2", "notepad.exe");

			App.Ui(() => App.Form.m_btnTweaks.PerformClick());
			ListView list = App.Field<ListView>(typeof(TweakUI), "m_Lvtweak");
			App.Ui(() =>
			{
				// With the seeded values, NoClose 1 and NoDriveTypeAutoRun 255 show as checked and
				// NoViewOnDrive 0 as unchecked.
				Assert.True(Row(list, "Hide shutdown").Checked);
				Assert.False(Row(list, "Do Not allow to open Program Drive").Checked);
				Assert.True(Row(list, "Disable Auto Run").Checked);
				Row(list, "Hide shutdown").Checked = false;
				Row(list, "Do Not allow to open Program Drive").Checked = true;
				Row(list, "Do Not allow to use web browsers").Checked = true;
				Row(list, "Disable Auto Run").Checked = false;
				Row(list, "Make PC shutdown faster").Checked = true;
			});
			App.Click(App.Field<Button>(typeof(TweakUI), "m_btnTweak"));
			Assert.StartsWith("All changes will affect", App.Answer());
			// Read afresh: under Mono, a key the program closed after writing reads empty through
			// other handles of the same name.
			App.Until(() => 0.Equals(Registry.CurrentUser.OpenSubKey(Explorer).GetValue("NoClose")));
			policies = Registry.CurrentUser.OpenSubKey(Explorer);
			// Applying writes 4 for the program drive and 145 for AutoRun and turns DisallowRun
			// on, and the browser names join the existing notepad entry.
			Assert.Equal(4, policies.GetValue("NoViewOnDrive"));
			Assert.Equal(145, policies.GetValue("NoDriveTypeAutoRun"));
			Assert.Equal(1, policies.GetValue("DisallowRun"));
			Assert.Equal(new[] { "IEXPLORE.EXE", "chrome.exe", "firefox.exe", "notepad.exe" }, Values(policies.OpenSubKey("DisallowRun")));
			RegistryKey desktop = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop");
			// Faster shutdown is stored as strings under Control Panel\Desktop.
			Assert.Equal("1", desktop.GetValue("AutoEndTasks"));
			Assert.Equal("10000", desktop.GetValue("WaitToKillAppTimeout"));

			App.Ui(() => App.Form.m_btnTweaks.PerformClick());
			App.Ui(() => Assert.True(Row(list, "Make PC shutdown faster").Checked));
		}

		/// <summary>
		/// Gathers every value of the key as a string and sorts them ordinally, so upper-case names
		/// come first and the order of the value names doesn't matter; a non-string value would
		/// fail the cast.
		/// </summary>
		private static string[] Values(RegistryKey key)
		{
			System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
			foreach (string name in key.GetValueNames())
				values.Add((string)key.GetValue(name));
			values.Sort(System.StringComparer.Ordinal);
			return values.ToArray();
		}
	}
}
