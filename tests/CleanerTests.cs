/*
 * Drives the Cleaner page for each category it cleans: a test plants files, current-user registry
 * values or SQLite rows where the page looks, ticks just the matching tree rows through
 * Cleaner.Scan, checks the count and size columns of the result rows, then runs Cleaner.Clean and
 * checks the planted data is gone. Database and Count seed and read back SQLite tables, and Values
 * writes numbered string values under a key. Since Scan rebuilds the trees first, data planted
 * before it can add a program's node.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace syteren.Tests
{
	public class CleanerTests
	{
		/// <summary>
		/// Creates the folder, a table with an integer key and a name column, and rows copies of
		/// the name "x" by rerunning one parameterized insert. The table must not exist yet, since
		/// a plain create table fails on an existing one; that is why places.sqlite is deleted
		/// before being seeded again.
		/// </summary>
		private static void Database(string path, string table, int rows)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + path))
			{
				cn.Open();
				using (SQLiteCommand cmd = cn.CreateCommand())
				{
					cmd.CommandText = "create table " + table + " (id integer primary key, name text)";
					cmd.ExecuteNonQuery();
					cmd.CommandText = "insert into " + table + " (name) values (@name)";
					cmd.Parameters.AddWithValue("@name", "x");
					for (int i = 0; i < rows; i++)
						cmd.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// System.Data.SQLite returns count(*) as a 64-bit integer, hence the cast to long.
		/// </summary>
		private static long Count(string path, string table)
		{
			using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + path))
			{
				cn.Open();
				using (SQLiteCommand cmd = cn.CreateCommand())
				{
					cmd.CommandText = "select count(*) from " + table;
					return (long)cmd.ExecuteScalar();
				}
			}
		}

		/// <summary>
		/// Opens or creates the key and sets count string values v0, v1 and so on; a count of 3
		/// gives v0 to v2, which a scan reports as "3 files".
		/// </summary>
		private static RegistryKey Values(string key, int count)
		{
			RegistryKey rk = Registry.CurrentUser.CreateSubKey(key);
			for (int i = 0; i < count; i++)
				rk.SetValue("v" + i, "item " + i);
			return rk;
		}

		[Fact]
		public void UserTempFilesAreCountedAndCleaned()
		{
			string dir = Path.Combine(Path.GetTempPath(), "scan");
			// Other files may already sit in the temp folder, so the count below only has to be at
			// least 3, read from the number at the start of text like "3 files".
			App.Files(dir, 3, 1024);

			var rows = Cleaner.Scan("m_tvSys1", "System", "User Temp Files");
			Assert.True(int.Parse(Cleaner.Row(rows, "User Temp Files")[1].Split(' ')[0]) >= 3);

			Cleaner.Clean();
			// GetFiles throws on a missing folder, so Clean must empty the folder, not remove it;
			// the same holds for each folder checked this way below.
			Assert.Empty(Directory.GetFiles(dir));

			// Nothing ticked: the scan still ends, with nothing to clean and Back to leave by.
			Assert.Empty(Cleaner.Scan("m_tvSys1", "System"));
			// Polls until Back shows, rather than checking once.
			App.Until(() => App.Field<PictureBox>(typeof(UIcleaner), "m_btnBack").Visible);
		}

		[Fact]
		public void WindowsTempAndLogFilesAreCountedAndCleaned()
		{
			string root = Environment.GetEnvironmentVariable("SystemRoot");
			// Two 10-byte files give "20 Bytes" and two 512-byte .log files give 1024 bytes, shown
			// as "1 KB".
			App.Files(Path.Combine(root, "Temp"), 2, 10);
			App.Files(Path.Combine(root, "Logs"), 2, 512, ".log");
			// A folder that can't be read, as Windows always has, is passed over.
			string locked = Path.Combine(root, "Temp", "Protected");
			Directory.CreateDirectory(locked);
			// Removes all permissions from the subfolder before the scan and the clean reach it.
			Process.Start("chmod", "0 \"" + locked + "\"").WaitForExit();

			var rows = Cleaner.Scan("m_tvSys1", "System", "Window Temp Files", "Window Log Files");
			Assert.Equal(new[] { "Window Temp Files", "2 files", "20 Bytes" }, Cleaner.Row(rows, "Window Temp Files"));
			Assert.Equal(new[] { "Window log files", "2 files", "1 KB" }, Cleaner.Row(rows, "Window log files"));

			Cleaner.Clean();
			// GetFiles lists only top-level files, so the unreadable subfolder left in Temp does
			// not fail this check.
			Assert.Empty(Directory.GetFiles(Path.Combine(root, "Temp")));
			Assert.Empty(Directory.GetFiles(Path.Combine(root, "Logs")));
			Process.Start("chmod", "755 \"" + locked + "\"").WaitForExit();
		}

		[Fact]
		public void RecycleBinFilesAreCountedAndEmptied()
		{
			string trash = Path.Combine(App.LocalAppData, "Trash");
			// The row must report only the two 3000-byte files in files, 6000 bytes shown as "6
			// KB"; the .trashinfo files in info are not counted, yet both folders must be emptied.
			App.Files(Path.Combine(trash, "files"), 2, 3000);
			App.Files(Path.Combine(trash, "info"), 2, 10, ".trashinfo");

			var rows = Cleaner.Scan("m_tvSys1", "System", "Recyclebin");
			Assert.Equal(new[] { "Recycle Bin", "2 files", "6 KB" }, Cleaner.Row(rows, "Recycle Bin"));

			Cleaner.Clean();
			Assert.Empty(Directory.GetFiles(Path.Combine(trash, "files")));
			Assert.Empty(Directory.GetFiles(Path.Combine(trash, "info")));
		}

		[Fact]
		public void ExplorerEntriesAreCountedAndCleaned()
		{
			string explorer = @"Software\Microsoft\Windows\CurrentVersion\Explorer\";
			// Each key gets a different number of values so the rows can be told apart; the txt
			// and * subkeys of OpenSaveMRU hold 2 each and add up to the "4 files" expected for
			// Open Saved Locations.
			Values(@"Software\Microsoft\Search Assistant\ACMru\5603", 1);
			Values(explorer + "StreamMRU", 2);
			Values(explorer + @"ComDlg32\LastVisitedMRU", 3);
			Values(explorer + @"ComDlg32\OpenSaveMRU\txt", 2);
			Values(explorer + @"ComDlg32\OpenSaveMRU\*", 2);
			Values(explorer + "RunMRU", 4);

			// Rows are ticked by tree label but looked up by the title the result list gives them,
			// and the two can differ, as with Open Save and Open Saved Locations.
			var rows = Cleaner.Scan("m_tvSys2", "Explorer Registry Entries", "Search History", "Stream MRU", "Visited Locations", "Open Save Locations", "Run History");
			Assert.Equal("1 files", Cleaner.Row(rows, "Search History")[1]);
			Assert.Equal("2 files", Cleaner.Row(rows, "Stream MRU")[1]);
			Assert.Equal("3 files", Cleaner.Row(rows, "Visited Locations")[1]);
			Assert.Equal("4 files", Cleaner.Row(rows, "Open Saved Locations")[1]);
			Assert.Equal("4 files", Cleaner.Row(rows, "Run History")[1]);

			Cleaner.Clean();
			Assert.Equal(0, Registry.CurrentUser.OpenSubKey(explorer + "RunMRU").ValueCount);
			Assert.Equal(0, Registry.CurrentUser.OpenSubKey(explorer + "StreamMRU").ValueCount);
			Assert.Empty(Registry.CurrentUser.OpenSubKey(explorer + @"ComDlg32\OpenSaveMRU").GetSubKeyNames());
		}

		[Fact]
		public void TypedUrlsAreCountedAndCleaned()
		{
			Values(@"Software\Microsoft\Internet Explorer\TypedURLs", 3);

			var rows = Cleaner.Scan("m_tvApp1", "Internet Explorer", "typed URLs");
			Assert.Equal("3 files", Cleaner.Row(rows, "Typed URLs")[1]);

			Cleaner.Clean();
			Assert.Equal(0, Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\TypedURLs").ValueCount);

			// No index.dat can be found here: the scan ends with none counted.
			rows = Cleaner.Scan("m_tvApp1", "Internet Explorer", "Index.dat");
			Assert.Equal("0 files", Cleaner.Row(rows, "Cookies Index.dat files")[1]);
		}

		[Fact]
		public void FirefoxProfileIsCountedAndEmptied()
		{
			string profile = Path.Combine(App.AppData, "Mozilla", "Firefox", "Profiles", "t1.default");
			// Databases are planted under roaming AppData and the cache under local AppData, both
			// in one t1.default profile.
			string cache = Path.Combine(App.LocalAppData, "Mozilla", "Firefox", "Profiles", "t1.default", "Cache");
			Database(Path.Combine(profile, "cookies.sqlite"), "moz_cookies", 3);
			// Three, four and two rows keep the cookie, history and download counts apart; the two
			// 2048-byte cache files make 4096 bytes, "4 KB".
			Database(Path.Combine(profile, "places.sqlite"), "moz_places", 4);
			Database(Path.Combine(profile, "downloads.sqlite"), "moz_downloads", 2);
			App.Files(cache, 2, 2048);

			var rows = Cleaner.Scan("m_tvApp1", "Mozilla Firefox", "cache", "cookies", "history", "download history");
			Assert.Equal(new[] { "Internet Cache", "2 files", "4 KB" }, Cleaner.Row(rows, "Internet Cache"));
			Assert.Equal("3 files", Cleaner.Row(rows, "Internet Cookies")[1]);
			Assert.Equal("4 files", Cleaner.Row(rows, "Internet History")[1]);
			Assert.Equal("2 files", Cleaner.Row(rows, "Download History")[1]);

			Cleaner.Clean();
			// Count would fail on a missing table, so Clean must empty the tables, not delete the
			// database files.
			Assert.Equal(0, Count(Path.Combine(profile, "cookies.sqlite"), "moz_cookies"));
			Assert.Equal(0, Count(Path.Combine(profile, "places.sqlite"), "moz_places"));
			Assert.Equal(0, Count(Path.Combine(profile, "downloads.sqlite"), "moz_downloads"));
			Assert.Empty(Directory.GetFiles(cache));

			// Without downloads.sqlite, as in recent versions, the scan and the clean still end.
			File.Delete(Path.Combine(profile, "downloads.sqlite"));
			File.Delete(Path.Combine(profile, "places.sqlite"));
			Database(Path.Combine(profile, "places.sqlite"), "moz_places", 1);
			rows = Cleaner.Scan("m_tvApp1", "Mozilla Firefox", "history", "download history");
			Assert.Equal("1 files", Cleaner.Row(rows, "Internet History")[1]);
			Assert.Equal("0 files", Cleaner.Row(rows, "Download History")[1]);
			Cleaner.Clean();
			Assert.Equal(0, Count(Path.Combine(profile, "places.sqlite"), "moz_places"));
			// Clean must not create downloads.sqlite when it is missing.
			Assert.False(File.Exists(Path.Combine(profile, "downloads.sqlite")));
		}

		[Fact]
		public void ChromeDataIsCountedAndEmptied()
		{
			string data = Path.Combine(App.LocalAppData, "Google", "Chrome", "User Data", "Default");
			Database(Path.Combine(data, "Cookies"), "cookies", 2);
			Database(Path.Combine(data, "History"), "urls", 3);
			// Chrome's History file holds the downloads table beside urls, so one default row is
			// added there for the "1 files" download count.
			using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + Path.Combine(data, "History")))
			{
				cn.Open();
				new SQLiteCommand("create table downloads (id integer primary key); insert into downloads default values;", cn).ExecuteNonQuery();
			}
			App.Files(Path.Combine(data, "Cache"), 3, 100);

			Cleaner.Rebuild();
			// The planted User Data must make the Google Chrome node appear once the trees are
			// rebuilt.
			Assert.True(Cleaner.Shown("m_tvApp1", "Google Chrome"));
			var rows = Cleaner.Scan("m_tvApp1", "Google Chrome", "cache", "cookies", "history", "download history");
			Assert.Equal(new[] { "Internet Cache", "3 files", "300 Bytes" }, Cleaner.Row(rows, "Internet Cache"));
			Assert.Equal("2 files", Cleaner.Row(rows, "Internet Cookies")[1]);
			Assert.Equal("3 files", Cleaner.Row(rows, "Internet History")[1]);
			Assert.Equal("1 files", Cleaner.Row(rows, "Download History")[1]);

			Cleaner.Clean();
			Assert.Equal(0, Count(Path.Combine(data, "Cookies"), "cookies"));
			Assert.Equal(0, Count(Path.Combine(data, "History"), "urls"));
			Assert.Equal(0, Count(Path.Combine(data, "History"), "downloads"));
			Assert.Empty(Directory.GetFiles(Path.Combine(data, "Cache")));
		}

		[Fact]
		public void MediaPlayersAreCountedAndCleaned()
		{
			string profile = Environment.GetEnvironmentVariable("USERPROFILE");
			// Two recent files and one recent URL make the "3 files" of the Window media player
			// row.
			Values(@"Software\Microsoft\MediaPlayer\Player\RecentFileList", 2);
			Values(@"Software\Microsoft\MediaPlayer\Player\RecentURLList", 1);
			string real = Path.Combine(App.AppData, "Real", "RealPlayer");
			Directory.CreateDirectory(real);
			File.WriteAllBytes(Path.Combine(real, "cookies.txt"), new byte[50]);
			// Without QuickTime, RealPlayer keeps its own icon.
			Cleaner.Rebuild();
			// The QuickTime folder is planted only after this check, so here the tree is built
			// without it.
			Assert.Equal(8, App.Ui(() => Cleaner.Tree("m_tvApp2").Nodes[0].Nodes[1].ImageIndex));
			string flash = Path.Combine(App.AppData, "Macromedia", "Flash Player");
			// Two .sol files under #SharedObjects and one in the macromedia.com settings folder
			// make "3 files, 300 Bytes"; keep.txt is not counted and must survive, hence the
			// single file left at the end.
			App.Files(Path.Combine(flash, "#SharedObjects", "X1", "site"), 2, 100, ".sol");
			App.Files(Path.Combine(flash, "macromedia.com", "support", "flashplayer", "sys"), 1, 100, ".sol");
			File.WriteAllBytes(Path.Combine(flash, "#SharedObjects", "keep.txt"), new byte[1]);
			string quicktime = Path.Combine(profile, "Local Settings", "Application Data", "Apple Computer", "QuickTime", "downloads");
			App.Files(quicktime, 2, 100);

			var rows = Cleaner.Scan("m_tvApp2", "Multimedia players", "Window media player", "QuickTime Player", "RealPlayer", "Flash Player");
			Assert.Equal("3 files", Cleaner.Row(rows, "Window media player")[1]);
			Assert.Equal(new[] { "QuickTime", "2 files", "200 Bytes" }, Cleaner.Row(rows, "QuickTime"));
			Assert.Equal(new[] { "RealPlayer", "1 files", "50 Bytes" }, Cleaner.Row(rows, "RealPlayer"));
			Assert.Equal(new[] { "Flash Player", "3 files", "300 Bytes" }, Cleaner.Row(rows, "Flash Player"));

			Cleaner.Clean();
			Assert.Equal(0, Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\MediaPlayer\Player\RecentFileList").ValueCount);
			Assert.Empty(Directory.GetFiles(quicktime));
			Assert.Empty(Directory.GetFiles(real));
			Assert.Single(Directory.GetFiles(flash, "*", SearchOption.AllDirectories));
		}

		[Fact]
		public void SkypeAndSafariAreShownOnlyWhenInstalled()
		{
			string skype = Path.Combine(App.AppData, "Skype");
			string safari = Path.Combine(App.AppData, "Apple Computer", "Safari");
			// Removing both folders first makes the rebuilt tree hide Skype and Safari; Scan
			// rebuilds again after they are planted, so their rows can be ticked then.
			if (Directory.Exists(skype)) Directory.Delete(skype, true);
			if (Directory.Exists(safari)) Directory.Delete(safari, true);
			Cleaner.Rebuild();
			Assert.False(Cleaner.Shown("m_tvApp2", "Skype"));
			Assert.False(Cleaner.Shown("m_tvApp2", "Safari"));

			// Two files a level deeper under one account's chatsync and one under another's, 100
			// bytes each, make "3 files, 300 Bytes".
			App.Files(Path.Combine(skype, "alice", "chatsync", "ab"), 2, 100);
			App.Files(Path.Combine(skype, "bob", "chatsync"), 1, 100);
			App.Files(Path.Combine(safari, "Cookies"), 2, 10);
			File.WriteAllBytes(Path.Combine(safari, "History.plist"), new byte[30]);
			File.WriteAllBytes(Path.Combine(safari, "Form Values"), new byte[40]);

			var rows = Cleaner.Scan("m_tvApp2", "Internet and chat", "Skype");
			Assert.Equal(new[] { "Skype", "3 files", "300 Bytes" }, Cleaner.Row(rows, "Skype"));
			Cleaner.Clean();
			Assert.Empty(Directory.GetFiles(skype, "*", SearchOption.AllDirectories));

			rows = Cleaner.Scan("m_tvApp2", "Safari", "cookies", "history", "form information");
			Assert.Equal(new[] { "Internet Cookies", "2 files", "20 Bytes" }, Cleaner.Row(rows, "Internet Cookies"));
			Assert.Equal(new[] { "Internet History", "1 files", "30 Bytes" }, Cleaner.Row(rows, "Internet History"));
			Assert.Equal(new[] { "Form Information", "1 files", "40 Bytes" }, Cleaner.Row(rows, "Form Information"));
			Cleaner.Clean();
			Assert.Empty(Directory.GetFiles(safari, "*", SearchOption.AllDirectories));
		}
	}
}
