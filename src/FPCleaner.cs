/*
 * Counts and deletes .sol files in Flash Player's two storage folders under the roaming
 * application data folder. readCookies sums count and bytes across both folders, then posts the
 * totals and one progress step through Invoke on UIcleaner.m_tvSys1. clearCookies posts only the
 * clean progress step.
 */
using System;
using System.IO;

namespace syteren
{
	/// <summary>
	/// Counts and deletes Flash Player's Local Shared Objects (*.sol), its cookies.
	/// </summary>
	class FPCleaner
	{
		private delegate void UpdateProgressbar();
		private delegate void UpdateFP(string child, int count, string size, int index);

		private static string FlashPath
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Macromedia\\Flash Player"; }
		}

		private static string[] Folders
		{
			get { return new string[] { FlashPath + "\\#SharedObjects", FlashPath + "\\macromedia.com\\support\\flashplayer\\sys" }; }
		}

		public static bool checkInstall()
		{
			return Directory.Exists(FlashPath);
		}

		public static void readCookies()
		{
			int count = 0;
			long size = 0;
			foreach (string dir in Folders)
			{
				// Only *.sol files are counted, the same pattern clearCookies deletes, so the
				// figure shown is what cleaning removes.
				count += Utils.CountFiles(dir, "*.sol", ref size);
			}
			UIcleaner.m_tvSys1.Invoke(new UpdateFP(UIcleaner.MediaUpdate), new object[] { "Flash Player", count, Utils.GetFileSize(size), 9 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
		}

		public static void clearCookies()
		{
			foreach (string dir in Folders)
			{
				Utils.DeleteFiles(dir, "*.sol");
			}
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
		}
	}
}
