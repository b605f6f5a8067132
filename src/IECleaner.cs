/*
 * Scans and clears Internet Explorer data for the current user: the temporary internet files and
 * history folders, the TypedURLs registry values, the cookies folder, and the cache and cookie
 * index.dat files. Readers report a label, count and formatted size to UIcleaner.IEUpdate, then
 * step UIcleaner.UpdateProgressbar. Cleaners step UIcleaner.UpdateCleanProgressbar, all through
 * UIcleaner.m_tvSys1.Invoke. The index.dat readers scan raw bytes for URL and cookie strings into
 * static sorted lists that they share, so they run one after the other. Files that cannot be
 * deleted at once are handed to MoveFileEx for removal at the next restart.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace syteren
{
	class IECleaner
	{
		private delegate void UpdateProgressbar();
		/// <summary>
		/// Signature of UIcleaner.IEUpdate; the last argument is passed through as given.
		/// </summary>
		private delegate void UpdateIE(string child, int count, string size, int index);
		private delegate void UpdateClean();

		#region DeleteIndex.dat

		/// <summary>
		/// Read once, when the class is first used; the two temp copy paths below are built from
		/// it.
		/// </summary>
		private static string TempDir = System.Environment.GetEnvironmentVariable("TEMP");
		/// <summary>
		/// Content.IE5 under the internet cache folder; the cache index.dat is read and deleted
		/// there in place.
		/// </summary>
		private static string CacheDir = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache) + @"\Content.IE5";
		private static string CacheIndexDat = Path.Combine(CacheDir, "index.dat");
		private static string CacheIndexDatCopy = Path.Combine(TempDir, "cacheindex.dat");
		private static string CookiesDir = Environment.GetFolderPath(Environment.SpecialFolder.Cookies);
		private static string CookieIndexDat = Environment.GetFolderPath(Environment.SpecialFolder.Cookies) + @"\index.dat";
		private static string CookieIndexDatCopy = Path.Combine(TempDir, "cookieindex.dat");
		/// <summary>
		/// MoveFileEx flag: with a null new name, the file is queued for deletion at the next
		/// system restart instead of being moved.
		/// </summary>
		private const int MOVEFILE_DELAY_UNTIL_REBOOT = 0x4;
		/// <summary>
		/// Each list stores the same string as key and value, so it works as a sorted set with
		/// ContainsKey catching duplicates. links holds the strings from whichever index.dat was
		/// read last. The other three split the cache links into images, scheme-and-host prefixes
		/// and the rest.
		/// </summary>
		private static SortedList<string, string> links = new SortedList<string, string>();
		private static SortedList<string, string> shortlinks = new SortedList<string, string>();
		private static SortedList<string, string> imagelinks = new SortedList<string, string>();
		private static SortedList<string, string> otherlinks = new SortedList<string, string>();

		/// <summary>
		/// Win32 MoveFileEx, called only from MarkFileToDeleteOnReboot; its return value is
		/// ignored.
		/// </summary>
		[DllImport("kernel32.dll")]
		static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, int dwFlags);

		#endregion
		//IE Readers
		#region IE readers

		//Temporary Internet Files
		public static void readCache()
		{
			// Counts and sizes the internet cache files, skipping .dat and .ini files and any that
			// Utils.FileIsLocked reports as locked, the same filter ClearFolder applies before
			// deleting. The extension test is case-sensitive, so a name ending .DAT is counted.
			int count = 0;
			long size = 0;

			DirectoryInfo diPath;
			FileInfo[] rgFiles;

			try
			{
				diPath = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache));
				rgFiles = Utils.GetFiles(diPath, "*.*").ToArray();

				foreach (FileInfo fi in rgFiles)
				{
					if (Path.GetExtension(fi.Name) != ".dat" && Path.GetExtension(fi.Name) != ".ini" && !Utils.FileIsLocked(fi.FullName))
					{
						count++;
						size += fi.Length;
					}
				}
			}
			catch
			{
			}

			// Reported after the catch, so a failed scan still shows its partial or zero count and
			// steps the bar.
			UIcleaner.m_tvSys1.Invoke(new UpdateIE(UIcleaner.IEUpdate), new object[] { "Temporary Internet Files", count, Utils.GetFileSize(size), 1 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
		}

		public static void clearCache()
		{
			DirectoryInfo diPath = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache));
			ClearFolder(diPath);
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
		}

		//Internet History
		public static void readHistory()
		{
			// Same tally as readCache over the history folder, except locked files are counted
			// too, while the ClearFolder run by clearHistory leaves them.
			int count = 0;
			long size = 0;

			DirectoryInfo diPath;
			FileInfo[] rgFiles;

			try
			{
				diPath = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.History));
				rgFiles = Utils.GetFiles(diPath, "*.*").ToArray();

				foreach (FileInfo fi in rgFiles)
				{
					if (Path.GetExtension(fi.Name) != ".dat" && Path.GetExtension(fi.Name) != ".ini")
					{
						count++;
						size += fi.Length;
					}
				}

			}
			catch
			{
			}

			UIcleaner.m_tvSys1.Invoke(new UpdateIE(UIcleaner.IEUpdate), new object[] { "Internet History Files", count, Utils.GetFileSize(size), 1 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));

		}

		public static void clearHistory()
		{
			DirectoryInfo diPath = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.History));
			ClearFolder(diPath);
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
		}

		private static void readRecursive(DirectoryInfo diPath, string parent, string child, int index)
		{
			FileInfo[] rgFiles;
			rgFiles = diPath.GetFiles();

			foreach (FileInfo fi in rgFiles)
			{
				if (Path.GetExtension(fi.Name) != ".dat" && (Path.GetExtension(fi.Name) != ".ini"))
				{
				}
			}

			DirectoryInfo[] rgDir = diPath.GetDirectories();

			foreach (DirectoryInfo idir in rgDir)
			{
				readRecursive(idir, parent, child, index);
			}
		}

		/// <summary>
		/// Walks the tree depth-first, deleting only files that pass the same filter as readCache,
		/// and keeps every folder. Each call has its own try, so a throw from one fi.Delete stops
		/// the rest of that folder and all its subfolders, while the caller goes on with its next
		/// sibling.
		/// </summary>
		public static void ClearFolder(DirectoryInfo diPath)
		{
			try
			{
				foreach (FileInfo fi in diPath.GetFiles())
				{
					if (Path.GetExtension(fi.Name) != ".dat" && Path.GetExtension(fi.Name) != ".ini" && !Utils.FileIsLocked(fi.FullName))
					{
						fi.Delete();
					}
				}

				DirectoryInfo[] rgDir = diPath.GetDirectories();

				foreach (DirectoryInfo di in rgDir)
				{
					ClearFolder(di);
				}
			}
			catch
			{
			}
		}

		//Typed URLs
		public static void readtypedURL()
		{
			// Counts the value names under the current user's TypedURLs key; each value is read
			// and discarded. When the key is absent, OpenSubKey gives null, the loop throws, and 0
			// is reported.
			int count = 0;
			long size = 0;

			try
			{
				RegistryKey regkey;
				regkey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\TypedURLs");
				foreach (string name in regkey.GetValueNames())
				{
					regkey.GetValue(name);
					count++;
				}
				regkey.Close();
			}
			catch
			{
			}

			UIcleaner.m_tvSys1.Invoke(new UpdateIE(UIcleaner.IEUpdate), new object[] { "Typed URLs", count, Utils.GetFileSize(size), 1 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));

		}

		/// <summary>
		/// Opens the key writable and deletes each value, leaving the key itself. A DeleteValue
		/// failure ends the loop, keeping later values and skipping Close. With a missing key, the
		/// null throws and only the progress step runs.
		/// </summary>
		public static void cleartypedURL()
		{
			RegistryKey regkey;
			regkey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\TypedURLs", true);

			try
			{
				foreach (string name in regkey.GetValueNames())
				{
					regkey.DeleteValue(name);
				}
				regkey.Close();
			}
			catch
			{
			}

			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));

		}

		#endregion

		#region Index.dat

		/// <summary>
		/// Removes both index.dat files, each either now or, if the delete throws, at the next
		/// restart, then steps the clean progress once for both.
		/// </summary>
		public static void DeleteIndexDat()
		{
			deleteIndexDat(CacheIndexDat);
			deleteIndexDat(CookieIndexDat);
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
		}

		private static void deleteIndexDat(string fileName)
		{
			// A missing file gets an error message box and is not queued for deletion.
			if (!File.Exists(fileName))
			{
				MessageBox.Show("The file " + fileName + " does not exist!", "File error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			try
			{
				File.Delete(fileName);
			}
			catch
			{
				// Any exception from File.Delete falls back to a deletion queued for the next
				// restart.
				MarkFileToDeleteOnReboot(fileName);
			}
		}

		private static void MarkFileToDeleteOnReboot(string fileName)
		{
			MoveFileEx(fileName, null, MOVEFILE_DELAY_UNTIL_REBOOT);
		}

		/// <summary>
		/// Fills two rows: the cache index is parsed where it lies and the cookie index from its
		/// temp copy, and the bar steps once for both. The two readers run in turn because each
		/// clears and refills the shared links list.
		/// </summary>
		public static void ReadIndexDat()
		{
			readCacheIndexDat(CacheIndexDat, "Internet Explorer", "index.dat(cache)", 1);
			// The cookie index is read from a copy in the temp folder, overwritten on each scan,
			// not in place; the copy is removed when the form closes. With no readable index there
			// is no copy, and the row counts 0.
			try
			{
				File.Copy(CookieIndexDat, CookieIndexDatCopy, true);
			}
			catch
			{
				// File.Delete does not throw for a file that is absent, so this only removes a
				// stale copy left by an earlier scan.
				File.Delete(CookieIndexDatCopy);
			}
			readCookiesIndexDat(CookieIndexDatCopy, "Internet Explorer", "index.dat(cookies)", 2);
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
		}

		/// <summary>
		/// Reads the whole file with FileShare.ReadWrite, which lets the open succeed while another
		/// process has it open for writing. Every distinct string starting with http goes into
		/// links; a second pass sorts them. The reported count is the number of distinct host
		/// prefixes, and size stays 0.
		/// </summary>
		private static void readCacheIndexDat(string fileName, string parent, string child, int index)
		{
			int count = 0;
			long size = 0;

			try
			{
				links.Clear();

				Stream str = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				byte[] data = new byte[str.Length];
				str.Read(data, 0, data.Length);
				str.Close();

				string trimmed = " \0";
				// The bound keeps data[i+3] inside the array.
				for (int i = 0; i < data.Length - 4; i++)
				{
					if (data[i+0] == 'h' && data[i+1] == 't' && data[i+2] == 't' && data[i+3] == 'p')
					{
						string str1 = "";
						for (int j = i; j < data.Length; j++)
						{
							switch (data[j])
							{
								case (byte) '%':
								case (byte) '?':
									break;

								default:
									if (data[j] <= 127)
									{
										str1 += (char) data[j];
										continue;
									}
									break;
							}

							// Scanning resumes after the stop byte, so text inside a copied link
							// is not matched again. A string of 4 chars or fewer is only the http
							// marker and is dropped.
							i = j;
							if (str1.Length <= 4)
								break;
							str1 = str1.ToLower().Trim(trimmed.ToCharArray());
							if (links.ContainsKey(str1))
								break;

							links.Add(str1, str1);
							break;
						}
					}
				}

				shortlinks.Clear();
				imagelinks.Clear();
				otherlinks.Clear();
				bool bImage = false;

				foreach (string s in links.Keys)
				{
					string cleansed = s.ToLower().Trim(trimmed.ToCharArray());
					int idx = cleansed.IndexOf("\0");
					if (idx > 0)
					{
						cleansed = cleansed.Substring(0, idx);
					}

					bImage = false;

					// Image links are recognised by extension and set apart; they add nothing to
					// the count.
					if (cleansed.EndsWith(".bmp") || cleansed.EndsWith(".ico") || cleansed.EndsWith(".jpg") || cleansed.EndsWith(".gif") || cleansed.EndsWith(".png"))
					{
						if (!imagelinks.ContainsKey(cleansed))
						{
							imagelinks.Add(cleansed, cleansed);
							bImage = true;
						}
					}

					if (!bImage)
					{
						//short links
						int protocol = cleansed.IndexOf(":");
						if (protocol > 0)
						{
							int domain = cleansed.IndexOf("/", Math.Min(protocol + 3, cleansed.Length));
							if (domain >= 0)
							{
								string domainname = cleansed.Substring(0, domain);
								if (!shortlinks.ContainsKey(domainname))
								{
									shortlinks.Add(domainname, domainname);
									count++;
								}
							}
						}
						else
						{
							// Reached when the text has no colon; such links are kept apart and
							// not counted.
							if (!otherlinks.ContainsKey(cleansed))
								otherlinks.Add(cleansed, cleansed);
						}
					}
				}
			}
			catch
			{
			}

			UIcleaner.m_tvSys1.Invoke(new UpdateIE(UIcleaner.IEUpdate), new object[] { "Cache Index.dat files", count, Utils.GetFileSize(size), 1 });
		}

		/// <summary>
		/// Parses the cookie index copy the same way but matches the 7 bytes Cookie: and counts
		/// each distinct string collected from there, with the same stop bytes. Strings of 7 chars
		/// or fewer hold only the marker and are dropped. A missing copy makes the FileStream
		/// throw, and 0 is reported.
		/// </summary>
		private static void readCookiesIndexDat(string fileName, string parent, string child, int index)
		{
			int count = 0;
			long size = 0;
			try
			{
				links.Clear();

				Stream str = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				byte[] data = new byte[str.Length];
				str.Read(data, 0, data.Length);
				str.Close();

				string trimmed = " \0";
				for (int i = 0; i < data.Length - 7; i++)
				{
					if (data[i + 0] == 'C' && data[i + 1] == 'o' && data[i + 2] == 'o' && data[i + 3] == 'k' && data[i + 4] == 'i' && data[i + 5] == 'e' && data[i + 6] == ':')
					{
						string str1 = "";
						for (int j = i; j < data.Length; j++)
						{
							switch (data[j])
							{
								case (byte) '%':
								case (byte) '?':
									break;

								default:
									if (data[j] <= 127)
									{
										str1 += (char) data[j];
										continue;
									}
									break;
							}

							i = j;

							if (str1.Length <= 7)
								break;
							str1 = str1.ToLower().Trim(trimmed.ToCharArray());
							if (links.ContainsKey(str1))
								break;

							links.Add(str1, str1);
							count++;
							break;
						}
					}
				}
			}
			catch
			{
			}

			UIcleaner.m_tvSys1.Invoke(new UpdateIE(UIcleaner.IEUpdate), new object[] { "Cookies Index.dat files", count, Utils.GetFileSize(size), 1 });
		}

		/// <summary>
		/// Removes both temp copies; one that cannot be deleted now is queued for deletion at
		/// restart, and one that does not exist is left alone.
		/// </summary>
		public static void Main_FormClosing()
		{
			try
			{
				if (File.Exists(CacheIndexDatCopy))
				{
					File.Delete(CacheIndexDatCopy);
				}
			}
			catch
			{
				MarkFileToDeleteOnReboot(CacheIndexDatCopy);
			}

			try
			{
				if (File.Exists(CookieIndexDatCopy))
				{
					File.Delete(CookieIndexDatCopy);
				}
			}
			catch
			{
				MarkFileToDeleteOnReboot(CookieIndexDatCopy);
			}
		}
		#endregion

		/// <summary>
		/// Counts and sizes every file in the cookies folder except .dat files. There is no try
		/// here, so an exception from Utils.GetFiles or a file reaches the caller and nothing is
		/// reported.
		/// </summary>
		public static void readCookies()
		{
			int count = 0;
			long size = 0;

			DirectoryInfo diPath = new DirectoryInfo(CookiesDir);
			FileInfo[] rgFiles = Utils.GetFiles(diPath, "*.*").ToArray();

			foreach (FileInfo fi in rgFiles)
			{
				if (Path.GetExtension(fi.Name) != ".dat")
				{
					count++;
					size += fi.Length;
				}
			}
			UIcleaner.m_tvSys1.Invoke(new UpdateIE(UIcleaner.IEUpdate), new object[] { "Internet Cookies", count, Utils.GetFileSize(size), 1 });
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
		}

		/// <summary>
		/// Deletes each file directly in the cookies folder with no extension filter, so index.dat
		/// is tried too; each failure is skipped and subfolders are not touched.
		/// </summary>
		public static void cleanCookies()
		{
			DirectoryInfo diPath = new DirectoryInfo(CookiesDir);
			FileInfo[] rgFiles = diPath.GetFiles();

			foreach (FileInfo fi in rgFiles)
			{
				try
				{
					fi.Delete();
				}
				catch
				{
				}
			}
			UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
		}
	}
}
