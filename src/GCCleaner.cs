/*
 * Reports and clears Chrome data in the Default profile. Cache files are counted and deleted on
 * disk, while cookies, history and downloads are rows in its SQLite files, counted with count(*)
 * and removed with DELETE. Every read goes through Report, which posts one tree update and one
 * progress step through Invoke on UIcleaner.m_tvSys1. Every clear posts one clean progress step.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace syteren
{
	/// <summary>
	/// Counts and clears Google Chrome's cache, cookies, history and download list in the Default
	/// profile of its user data folder.
	/// </summary>
	class GCCleaner
	{
		private delegate void UpdateProgressbar();
		private delegate void UpdateGC(string child, int count, string size, int index);

		private static string UserData
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Google\\Chrome\\User Data"; }
		}

		public static bool checkInstall()
		{
			return Directory.Exists(UserData);
		}

		public static void readCache()
		{
			long size = 0;
			int count = Utils.CountFiles(UserData + "\\Default\\Cache", "*", ref size);
			Report("Internet Cache", count, size);
		}

		public static void clearCache()
		{
			Utils.DeleteFiles(UserData + "\\Default\\Cache", "*");
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
		}

		public static void readCookies()
		{
			// Database rows carry no byte size, so they are reported with a size of 0; history and
			// downloads both read the History file.
			Report("Internet Cookies", CountRows("Cookies", "cookies"), 0);
		}

		public static void clearCookies()
		{
			DeleteRows("Cookies", "cookies");
		}

		public static void readHistory()
		{
			Report("Internet History", CountRows("History", "urls"), 0);
		}

		public static void cleanHistory()
		{
			DeleteRows("History", "urls");
		}

		public static void readDownload()
		{
			Report("Download History", CountRows("History", "downloads"), 0);
		}

		public static void clearDownload()
		{
			DeleteRows("History", "downloads");
		}

		private static void Report(string child, int count, long size)
		{
			UIcleaner.m_tvSys1.Invoke(new UpdateGC(UIcleaner.GCUpdate), new object[] { child, count, Utils.GetFileSize(size), 0 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
		}

		/// <summary>
		/// Rows of table in the profile's database file; a missing file or table counts 0. The
		/// file is checked first, because opening a missing one would create it.
		/// </summary>
		private static int CountRows(string database, string table)
		{
			int count = 0;
			string path = UserData + "\\Default\\" + database;
			try
			{
				if (File.Exists(path))
				{
					using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + path))
					using (SQLiteCommand selCommand = cn.CreateCommand())
					{
						selCommand.CommandText = "select count(*) from " + table + ";";
						cn.Open();
						// ExecuteScalar returns the count as an object, hence the conversion. Any
						// failure, such as a missing table, falls to the empty catch and leaves 0.
						count = Convert.ToInt32(selCommand.ExecuteScalar());
					}
				}
			}
			catch
			{
			}
			return count;
		}

		private static void DeleteRows(string database, string table)
		{
			string path = UserData + "\\Default\\" + database;
			try
			{
				if (File.Exists(path))
				{
					using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + path))
					using (SQLiteCommand delCommand = cn.CreateCommand())
					{
						delCommand.CommandText = "DELETE from " + table + ";";
						cn.Open();
						delCommand.ExecuteNonQuery();
					}
				}
			}
			catch
			{
			}
			// This is sent after the try, so a missing file or a failed delete still advances the
			// clean progress by one step.
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
		}
	}
}
