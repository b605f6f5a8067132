/*
 * Reports and removes Safari data under the roaming application data folder. The Cookies folder is
 * counted and emptied, while history and form values are single files, each reported as one item
 * with its size. Each read ends in Report, which posts a tree update and a progress step through
 * Invoke on UIcleaner.m_tvSys1.
 */
using System;
using System.IO;

namespace syteren
{
	/// <summary>
	/// Counts and deletes Safari's cookies, history and saved form values. The clean methods send
	/// no progress step; UIcleaner's cleanSafari* wrappers do.
	/// </summary>
	class SafariCleaner
	{
		private delegate void UpdateProgressbar();
		private delegate void UpdateSafari(string child, int count, string size, int index);

		private static string SafariPath
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Apple Computer\\Safari"; }
		}

		public static bool checkInstall()
		{
			return Directory.Exists(SafariPath);
		}

		public static void readCookies()
		{
			long size = 0;
			int count = Utils.CountFiles(SafariPath + "\\Cookies", "*", ref size);
			Report("Internet Cookies", count, size);
		}

		public static void cleancookie()
		{
			Utils.DeleteFiles(SafariPath + "\\Cookies", "*");
		}

		public static void readHistory()
		{
			ReportFile("Internet History", SafariPath + "\\History.plist");
		}

		public static void cleanHistory()
		{
			File.Delete(SafariPath + "\\History.plist");
		}

		public static void readFormInformation()
		{
			ReportFile("Form Information", SafariPath + "\\Form Values");
		}

		public static void cleanFormInformation()
		{
			File.Delete(SafariPath + "\\Form Values");
		}

		private static void ReportFile(string child, string path)
		{
			// A file that exists counts as 1 item of its Length bytes. A missing one reports 0 and
			// 0, so the tree still gets its update and progress step.
			FileInfo fi = new FileInfo(path);
			if (fi.Exists)
				Report(child, 1, fi.Length);
			else
				Report(child, 0, 0);
		}

		private static void Report(string child, int count, long size)
		{
			UIcleaner.m_tvSys1.Invoke(new UpdateSafari(UIcleaner.SafariUpdate), new object[] { child, count, Utils.GetFileSize(size), 13 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
		}
	}
}
