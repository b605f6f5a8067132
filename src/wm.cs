/*
 * Counts and clears the two Windows Media Player recent-list keys under HKCU, passing UI updates
 * through Invoke on a UIcleaner control. readHistory sums both keys' value counts, with a missing
 * key adding nothing, and reports the total at index 6 with the size formatted from 0 before
 * advancing the scan progress bar. cleanHisory deletes every value but keeps the keys.
 */
using Microsoft.Win32;

namespace syteren
{
	/// <summary>
	/// Counts and removes Windows Media Player's lists of recent files and addresses.
	/// </summary>
	class wm
	{
		private delegate void UpdateProgressbar();
		private delegate void UpdateWM(string child, int count, string size, int index);

		private static string[] m_keys = { "Software\\Microsoft\\MediaPlayer\\Player\\RecentFileList", "Software\\Microsoft\\MediaPlayer\\Player\\RecentURLList" };

		public static void readHistory()
		{
			int count = 0;
			foreach (string key in m_keys)
			{
				RegistryKey rk = Registry.CurrentUser.OpenSubKey(key);
				if (rk != null)
				{
					count += rk.ValueCount;
					rk.Close();
				}
			}
			UIcleaner.m_tvSys1.Invoke(new UpdateWM(UIcleaner.MediaUpdate), new object[] { "Window media player", count, Utils.GetFileSize(0), 6 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
		}

		public static void cleanHisory()
		{
			foreach (string key in m_keys)
			{
				RegistryKey rk = Registry.CurrentUser.OpenSubKey(key, true);
				if (rk != null)
				{
					// GetValueNames returns an array, so deleting values inside the loop does not
					// disturb the iteration.
					foreach (string s in rk.GetValueNames())
					{
						rk.DeleteValue(s);
					}
					rk.Close();
				}
			}
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
		}
	}
}
