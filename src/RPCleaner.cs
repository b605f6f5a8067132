/*
 * Finds and removes RealPlayer cookie files, the files in the roaming Real\RealPlayer folder whose
 * names start with cookies. readcookie counts them and sums their sizes for UIcleaner.MediaUpdate,
 * passing 8 as its index. clearcokie deletes them one by one. Each then steps its progress bar
 * through UIcleaner.m_tvSys1.Invoke.
 */
using System;
using System.IO;

namespace syteren
{
	class RPCleaner
	{
		private delegate void UpdateProgressbar();
		private delegate void UpdateRP(string child, int count, string size, int index);
		/// <summary>
		/// True only when the Real\RealPlayer folder exists under roaming application data.
		/// </summary>
		public static bool checkInstall()
		{
			string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			path += "\\Real\\RealPlayer";
			if (Directory.Exists(path))
			{
				return true;
			}
			return false;
		}
		public static void readcookie()
		{
			int count = 0;
			long size = 0;

			try
			{
				string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				path += "\\Real\\RealPlayer";
				DirectoryInfo diFix = new DirectoryInfo(path);
				FileInfo[] rgiFiles = diFix.GetFiles("cookies*");
				
				foreach (FileInfo fi in rgiFiles)
				{
					count++;
					size += fi.Length;
				}
				
			}
			catch
			{
			}

			UIcleaner.m_tvSys1.Invoke(new UpdateRP(UIcleaner.MediaUpdate), new object[] { "RealPlayer", count, Utils.GetFileSize(size), 8 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));

		}

		/// <summary>
		/// A missing folder makes GetFiles throw into the outer catch; a file that cannot be
		/// deleted is left while the rest still go, and the clean progress steps either way.
		/// </summary>
		public static void clearcokie()
		{
			string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			path += "\\Real\\RealPlayer";
			DirectoryInfo diFix = new DirectoryInfo(path);
			try
			{
				FileInfo[] rgiFiles = diFix.GetFiles("cookies*");

				foreach (FileInfo fi in rgiFiles)
				{
					try
					{
						fi.Delete();
					}
					catch
					{
					}
				}
			}
			catch
			{
			}

			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
		}

	}
}
