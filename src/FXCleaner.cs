/*
 * Checks for a Firefox data folder, then, for the first profile folder matching *.default, counts
 * or removes four kinds of browsing data. These are the files in the profile's Cache folder and
 * the rows of the cookie, history and download tables in its SQLite databases. Each reader reports
 * a label, count and formatted size to UIcleaner.FFUpdate and then steps
 * UIcleaner.UpdateProgressbar. Each cleaner steps UIcleaner.UpdateCleanProgressbar. Both calls go
 * through UIcleaner.m_tvSys1.Invoke, which runs them on the thread that owns that control and
 * waits for them. Every method rebuilds the profile path itself, so the methods share no fields.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;

namespace syteren
{
	class FXCleaner
	{
		/// <summary>
		/// Signature of the parameterless progress callbacks, UpdateProgressbar and
		/// UpdateCleanProgressbar, so Invoke can call them.
		/// </summary>
		private delegate void UpdateProgressbar();
		/// <summary>
		/// Signature of UIcleaner.FFUpdate: label, item count, size text from Utils.GetFileSize,
		/// and an index passed through as given.
		/// </summary>
		private delegate void UpdateFX(string child, int count, string size, int index);
		/// <summary>
		/// Only tests that the roaming Mozilla\Firefox folder exists; it does not look for a
		/// profile, so true does not promise that the readers below find one.
		/// </summary>
		public static bool checkInstall()
		{
			string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			path += "\\Mozilla\\Firefox";
			if (Directory.Exists(path))
			{
				return true;
			}
			return false;
		}
		#region FXCleaner

		#region Reader

		/// <summary>
		/// Counts the files directly in the profile's Cache folder and sums their lengths;
		/// subfolders are not entered, so files in them are neither counted nor sized.
		/// </summary>
		public static void readCache()
		{
			int count = 0;
			long size = 0;

			try
			{
				string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				path += "\\Mozilla\\Firefox\\Profiles\\";
				DirectoryInfo diFix = new DirectoryInfo(path);
				// Cache lives under the local application data folder, the databases under the
				// roaming one. The first matching profile is read; with none, the index throws and
				// the count stays 0.
				DirectoryInfo[] rgdiFix = diFix.GetDirectories("*.default");
				path = path + rgdiFix[0].Name + "\\Cache";

				diFix = new DirectoryInfo(path);
				FileInfo[] rgiFiles = diFix.GetFiles();

				foreach (FileInfo fi in rgiFiles)
				{
					count++;
					size += fi.Length;
				}
			}
			catch
			{
			}

			// Reporting sits after the catch, so the row is updated and the bar steps even when
			// the scan failed, with whatever was tallied before the throw. The trailing 2 reaches
			// FFUpdate as its index argument.
			UIcleaner.m_tvSys1.Invoke(new UpdateFX(UIcleaner.FFUpdate), new object[] { "Internet Cache", count, Utils.GetFileSize(size), 2 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
		}

		/// <summary>
		/// Empties the same Cache folder the reader counts, through ClearFolder, which also removes
		/// subfolders the reader never counted. With no profile the index throws, nothing is
		/// deleted, and the clean progress still steps.
		/// </summary>
		public static void cleanCache()
		{
			try
			{
				string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				path += "\\Mozilla\\Firefox\\Profiles\\";
				DirectoryInfo diFix = new DirectoryInfo(path);
				DirectoryInfo[] rgdiFix = diFix.GetDirectories("*.default");
				path = path + rgdiFix[0].Name + "\\Cache";
				diFix = new DirectoryInfo(path);
				ClearFolder(diFix);
			}
			catch
			{
			}
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
		}

		/// <summary>
		/// Counts the rows of moz_cookies in the profile's cookies.sqlite by stepping a reader
		/// through select *. Only the count is gathered, so size stays 0 and the reported size is
		/// that of 0 bytes.
		/// </summary>
		public static void readCookies()
		{
			int count = 0;
			long size = 0;
			try
			{

				string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				path += "\\Mozilla\\Firefox\\Profiles\\";
				DirectoryInfo diFix = new DirectoryInfo(path);
				DirectoryInfo[] rgdiFix = diFix.GetDirectories("*.default");
				path = path + rgdiFix[0].Name + "\\cookies.sqlite";

				if (File.Exists(path))
				{

					using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + path))
					{
						using (SQLiteCommand selCommand = cn.CreateCommand())
						{
							selCommand.CommandText = "select * from moz_cookies;";
							// Only a SQLiteException from Open or the query gets a message box;
							// other failures, such as a missing profile, fall to the outer empty
							// catch and are silent.
							try
							{
								cn.Open();
								// This using disposes the reader when the loop ends; the command
								// and connection are disposed by the enclosing usings.
								using (SQLiteDataReader dr = selCommand.ExecuteReader())
								while (dr.Read())
								{
									count++;
								}
							}
							catch (SQLiteException e)
							{
								MessageBox.Show(e.ToString(), "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
				}

			}
			catch
			{
			}

			UIcleaner.m_tvSys1.Invoke(new UpdateFX(UIcleaner.FFUpdate), new object[] { "Internet Cookies", count, Utils.GetFileSize(size), 2 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));

		}

		/// <summary>
		/// Deletes every row of moz_cookies in one statement; the database file and its table stay.
		/// A missing cookies.sqlite is skipped without a message.
		/// </summary>
		public static void cleanCookies()
		{
			try
			{
				string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				path += "\\Mozilla\\Firefox\\Profiles\\";
				DirectoryInfo diFix = new DirectoryInfo(path);
				DirectoryInfo[] rgdiFix = diFix.GetDirectories("*.default");
				path = path + rgdiFix[0].Name + "\\cookies.sqlite";

				if (File.Exists(path))
				{

					using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + path))
					{
						using (SQLiteCommand selCommand = cn.CreateCommand())
						{
							selCommand.CommandText = "DELETE from moz_cookies;";
							try
							{
								cn.Open();
								selCommand.ExecuteNonQuery();
							}
							catch (SQLiteException e)
							{
								MessageBox.Show(e.ToString(), "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
				}
			}
			catch
			{
			}

			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
		}

		/// <summary>
		/// Counts rows of moz_places in places.sqlite the same way readCookies counts cookies; size
		/// stays 0 here too.
		/// </summary>
		public static void readHistories()
		{
			int count = 0;
			long size = 0;

			try
			{

				string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				path += "\\Mozilla\\Firefox\\Profiles\\";
				DirectoryInfo diFix = new DirectoryInfo(path);
				DirectoryInfo[] rgdiFix = diFix.GetDirectories("*.default");
				// Same profile rule as readCache. A missing places.sqlite counts 0.
				path = path + rgdiFix[0].Name + "\\places.sqlite";
				// The if guards only the using that follows, so with no places.sqlite the whole
				// connection block is skipped and nothing is opened or created.
				if (File.Exists(path))
				using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + path))
					using (SQLiteCommand selCommand = cn.CreateCommand())
					{
						selCommand.CommandText = "select * from moz_places;";
						try
						{
							cn.Open();
							using (SQLiteDataReader dr = selCommand.ExecuteReader())
							while (dr.Read())
							{
								count++;
							}
						}
						catch (SQLiteException e)
						{
							MessageBox.Show(e.ToString(), "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}

			}
			catch
			{
			}

			UIcleaner.m_tvSys1.Invoke(new UpdateFX(UIcleaner.FFUpdate), new object[] { "Internet History", count, Utils.GetFileSize(size), 2 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
		}

		/// <summary>
		/// Deletes every row of moz_places; as in cleanCookies, SQLite errors show a message box
		/// and any other failure is silent.
		/// </summary>
		public static void clearHistory()
		{
			try
			{
				string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				path += "\\Mozilla\\Firefox\\Profiles\\";
				DirectoryInfo diFix = new DirectoryInfo(path);
				DirectoryInfo[] rgdiFix = diFix.GetDirectories("*.default");
				path = path + rgdiFix[0].Name + "\\places.sqlite";
				if (File.Exists(path))
				using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + path))
					using (SQLiteCommand selCommand = cn.CreateCommand())
					{
						selCommand.CommandText = "DELETE from moz_places;";
						try
						{
							cn.Open();
							selCommand.ExecuteNonQuery();
						}
						catch (SQLiteException e)
						{
							MessageBox.Show(e.ToString(), "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
			}
			catch
			{
			}

			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
		}

		/// <summary>
		/// Counts rows of moz_downloads in downloads.sqlite, with the same profile lookup, file
		/// guard and error handling as readHistories.
		/// </summary>
		public static void readdownlaodHis()
		{
			int count = 0;
			long size = 0;

			try
			{

				string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				path += "\\Mozilla\\Firefox\\Profiles\\";
				DirectoryInfo diFix = new DirectoryInfo(path);
				DirectoryInfo[] rgdiFix = diFix.GetDirectories("*.default");
				// Newer versions have no downloads.sqlite; a missing one counts 0.
				path = path + rgdiFix[0].Name + "\\downloads.sqlite";
				if (File.Exists(path))
				using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + path))
					using (SQLiteCommand selCommand = cn.CreateCommand())
					{
						selCommand.CommandText = "select * from moz_downloads;";
						try
						{
							cn.Open();
							using (SQLiteDataReader dr = selCommand.ExecuteReader())
							while (dr.Read())
							{
								count++;
							}
						}
						catch (SQLiteException e)
						{
							MessageBox.Show(e.ToString(), "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}

			}
			catch
			{
			}

			UIcleaner.m_tvSys1.Invoke(new UpdateFX(UIcleaner.FFUpdate), new object[] { "Download History", count, Utils.GetFileSize(size), 2 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
		}

		/// <summary>
		/// Deletes every row of moz_downloads; a missing file means nothing is opened and only the
		/// clean progress steps.
		/// </summary>
		public static void cleandownloadHis()
		{
			try
			{
				string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				path += "\\Mozilla\\Firefox\\Profiles\\";
				DirectoryInfo diFix = new DirectoryInfo(path);
				DirectoryInfo[] rgdiFix = diFix.GetDirectories("*.default");
				path = path + rgdiFix[0].Name + "\\downloads.sqlite";
				if (File.Exists(path))
				using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + path))
					using (SQLiteCommand selCommand = cn.CreateCommand())
					{
						selCommand.CommandText = "DELETE from moz_downloads;";
						try
						{
							cn.Open();
							selCommand.ExecuteNonQuery();
						}
						catch (SQLiteException e)
						{
							MessageBox.Show(e.ToString(), "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
			}
			catch
			{
			}
			
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
		}

		#endregion

		/// <summary>
		/// Deletes the files at this level, then each subfolder with everything in it; the folder
		/// itself stays. A file or subfolder that can't be deleted is left and the rest go.
		/// </summary>
		private static void ClearFolder(System.IO.DirectoryInfo diPath)
		{

			try
			{
				// If listing this folder fails, for instance because it is missing, the outer
				// catch ends the call and nothing is deleted.
				foreach (FileInfo fi in diPath.GetFiles())
				{
					try
					{
						fi.Delete();
					}
					catch
					{
					}
				}

				DirectoryInfo[] rgDir = diPath.GetDirectories();


				foreach (DirectoryInfo di in rgDir)
				{
					try
					{
						// With recursive true the subfolder and everything under it go in one
						// call; if any part of that throws, the exception is swallowed and the
						// next subfolder is tried.
						System.IO.Directory.Delete(di.FullName, true);
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}
		#endregion

	}
}
