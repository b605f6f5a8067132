/*
 * Reports the number and total size of files in each Skype account's chatsync folder, and of
 * cookie files whose names contain "google". It also deletes the Skype files. Each read method
 * totals on the calling thread, then uses Invoke on UIcleaner.m_tvSys1 to post one tree update
 * followed by one progress step. cleanSkype posts only the clean progress step.
 */
using System;
using System.IO;

namespace syteren
{
	/// <summary>
	/// Counts and deletes Skype's chat history (the chatsync folder of each account) and counts
	/// the Google Toolbar's cookies.
	/// </summary>
	class ChatCleaner
	{
		private delegate void UpdateProgressbar();
		private delegate void UpdateChat(string child, int count, string size, int index);

		private static string SkypePath
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Skype"; }
		}

		public static bool checkInstallSkype()
		{
			return Directory.Exists(SkypePath);
		}

		/// <summary>
		/// Account folders are the subfolders of the Skype folder; a missing one gives none.
		/// </summary>
		private static string[] ChatFolders()
		{
			try
			{
				string[] dirs = Directory.GetDirectories(SkypePath);
				for (int i = 0; i < dirs.Length; i++)
				{
					// Each account subfolder, say ...\Skype\account1, becomes
					// ...\Skype\account1\chatsync; the array is changed in place.
					dirs[i] += "\\chatsync";
				}
				return dirs;
			}
			catch
			{
				return new string[0];
			}
		}

		public static void readSkype()
		{
			int count = 0;
			long size = 0;
			foreach (string dir in ChatFolders())
			{
				// size goes by ref, so it keeps a running byte total across all accounts, while
				// count adds up folder by folder.
				count += Utils.CountFiles(dir, "*", ref size);
			}
			UIcleaner.m_tvSys1.Invoke(new UpdateChat(UIcleaner.ChatUpdate), new object[] { "Skype", count, Utils.GetFileSize(size), 10 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
		}

		public static void cleanSkype()
		{
			foreach (string dir in ChatFolders())
			{
				Utils.DeleteFiles(dir, "*");
			}
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
		}

		public static void readGToolbarCookie()
		{
			long size = 0;
			int count = Utils.CountFiles(Environment.GetFolderPath(Environment.SpecialFolder.Cookies), "*google*", ref size);
			UIcleaner.m_tvSys1.Invoke(new UpdateChat(UIcleaner.ChatUpdate), new object[] { "Google Toolbar", count, Utils.GetFileSize(size), 11 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
		}
	}
}
