using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace syteren
{
	/// <summary>
	/// The registry scanner behind the Registry page. Each InitX lists what ScanX will check and
	/// tells UIRegCleaner.SetCount one step per entry plus one for the category, so a category
	/// with nothing in it still finishes the scan. Each ScanX takes exactly those steps and hands
	/// every invalid entry to UIRegCleaner.StoreInvalidErr. All calls that touch controls go
	/// through Invoke on UIRegCleaner.m_progressbar, and nothing throws out of a Scan.
	/// </summary>
	class RegScanner
	{
		public static bool m_boolStopNow = false;
		/// <summary>
		/// Invalid entries found by this scan; UIRegCleaner resets it at scan start.
		/// </summary>
		public static int error = 0;

		private delegate void UpdateProgressbar();
		private delegate void UpdateScanText(string s);
		private delegate void SetCount(int count);
		private delegate void UpdateErrorCount(int count);
		private delegate void StoreInvalidErr(RegistryKey key, string valueErr, string type, string errtype);

		/// <summary>
		/// One entry to check: a subkey or a value (Name) of Key.
		/// </summary>
		private class Entry
		{
			public RegistryKey Key;
			public string Name;
		}

		private static Dictionary<string, List<Entry>> m_entries = new Dictionary<string, List<Entry>>();

		private const string ActiveX = "ActiveX class issues";
		private const string AddRemove = "Add/Remove programs issues";
		private const string Extensions = "Unused File Extensions";
		private const string AppPath = "Application Paths";
		private const string Dlls = "shared Dll Files";
		private const string Fonts = "Font locations";
		private const string Driver = "Driver locations";
		private const string Help = "Help Files locations";
		private const string Startup = "Startup locations";
		private const string MUI = "MUI Files";

		private const string CurrentVersion = @"SOFTWARE\Microsoft\Windows\CurrentVersion";
		private const string NTCurrentVersion = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

		#region Init

		public static void InitActiveX()
		{
			Init(ActiveX, false, Registry.ClassesRoot.OpenSubKey("CLSID"));
		}

		public static void InitAddRemove()
		{
			Init(AddRemove, false, Registry.LocalMachine.OpenSubKey(CurrentVersion + @"\Uninstall"), Registry.LocalMachine.OpenSubKey(CurrentVersion + @"\App Management\ARPCache"));
		}

		public static void InitExtensions()
		{
			List<Entry> entries = new List<Entry>();
			foreach (string name in Registry.ClassesRoot.GetSubKeyNames())
			{
				if (name.StartsWith("."))
					entries.Add(new Entry { Key = Registry.ClassesRoot, Name = name });
			}
			Prepare(Extensions, entries);
		}

		public static void InitAppPath()
		{
			Init(AppPath, false, Registry.LocalMachine.OpenSubKey(CurrentVersion + @"\App Paths"));
		}

		public static void InitDlls()
		{
			Init(Dlls, true, Registry.LocalMachine.OpenSubKey(CurrentVersion + @"\SharedDLLs"));
		}

		public static void InitFonts()
		{
			Init(Fonts, true, Registry.LocalMachine.OpenSubKey(NTCurrentVersion + @"\Fonts"));
		}

		public static void InitDriver()
		{
			Init(Driver, true, Registry.LocalMachine.OpenSubKey(NTCurrentVersion + @"\Drivers32"));
		}

		public static void InitHelp()
		{
			Init(Help, true, Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\Help"), Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\HTML Help"));
		}

		public static void InitStartup()
		{
			Init(Startup, true, Registry.LocalMachine.OpenSubKey(CurrentVersion + @"\Run"), Registry.LocalMachine.OpenSubKey(CurrentVersion + @"\RunOnce"), Registry.CurrentUser.OpenSubKey(CurrentVersion + @"\Run"), Registry.CurrentUser.OpenSubKey(CurrentVersion + @"\RunOnce"));
		}

		public static void InitMUI()
		{
			if (versionchecker.IsVista())
				Init(MUI, true, Registry.CurrentUser.OpenSubKey(@"Software\Classes\Local Settings\Software\Microsoft\Windows\Shell\MuiCache"));
			else
				Init(MUI, true, Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\ShellNoRoam\MUICache"));
		}

		/// <summary>
		/// Lists the values (or subkeys) of each key; a missing key adds nothing.
		/// </summary>
		private static void Init(string type, bool values, params RegistryKey[] keys)
		{
			List<Entry> entries = new List<Entry>();
			foreach (RegistryKey key in keys)
			{
				if (key == null)
					continue;
				foreach (string name in values ? key.GetValueNames() : key.GetSubKeyNames())
					entries.Add(new Entry { Key = key, Name = name });
			}
			Prepare(type, entries);
		}

		private static void Prepare(string type, List<Entry> entries)
		{
			m_entries[type] = entries;
			UIRegCleaner.m_progressbar.Invoke(new SetCount(UIRegCleaner.SetCount), new object[] { entries.Count + 1 });
		}

		#endregion

		#region Scan

		public static void ScanActiveX()
		{
			Scan(ActiveX, "key", delegate(Entry e)
			{
				RegistryKey clsid = e.Key.OpenSubKey(e.Name);
				foreach (string server in new string[] { "InprocServer32", "LocalServer32" })
				{
					string file = DefaultValue(clsid.OpenSubKey(server));
					if (FileMissing(file))
						return file;
				}
				return null;
			});
		}

		public static void ScanAddRemove()
		{
			Scan(AddRemove, "key", delegate(Entry e)
			{
				RegistryKey key = e.Key.OpenSubKey(e.Name);
				if (e.Key.Name.ToLowerInvariant().EndsWith("arpcache"))
				{
					if (Registry.LocalMachine.OpenSubKey(CurrentVersion + @"\Uninstall\" + e.Name) == null)
						return e.Name;
					string file = SlowInfoCacheName(key.GetValue("SlowInfoCache") as byte[]);
					return FileMissing(file) ? file : null;
				}
				string name = key.GetValue("DisplayName") as string;
				string uninstall = key.GetValue("UninstallString") as string;
				string location = key.GetValue("InstallLocation") as string;
				if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(uninstall))
					return e.Name;
				if (FileMissing(uninstall))
					return uninstall;
				if (!string.IsNullOrEmpty(location) && !Utils.FolderExist(location))
					return location;
				return null;
			});
		}

		public static void ScanExtensions()
		{
			Scan(Extensions, "key", delegate(Entry e)
			{
				RegistryKey key = e.Key.OpenSubKey(e.Name);
				if (key.ValueCount == 0 && key.SubKeyCount == 0)
					return e.Name;
				string progId = DefaultValue(key);
				if (!string.IsNullOrEmpty(progId) && Registry.ClassesRoot.OpenSubKey(progId) == null)
					return progId;
				return null;
			});
		}

		public static void ScanAppPath()
		{
			Scan(AppPath, "key", delegate(Entry e)
			{
				RegistryKey key = e.Key.OpenSubKey(e.Name);
				string file = DefaultValue(key);
				string folder = key.GetValue("Path") as string;
				if (FileMissing(file))
					return file;
				if (!string.IsNullOrEmpty(folder) && !Utils.FolderExist(Environment.ExpandEnvironmentVariables(folder)))
					return folder;
				return null;
			});
		}

		public static void ScanDlls()
		{
			Scan(Dlls, "value", delegate(Entry e)
			{
				return FileMissing(e.Name) ? e.Name : null;
			});
		}

		public static void ScanFonts()
		{
			Scan(Fonts, "value", delegate(Entry e)
			{
				string file = e.Key.GetValue(e.Name) as string;
				if (string.IsNullOrEmpty(file))
					return null;
				if (Path.GetFileName(file) == file)
					file = Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("SystemRoot"), "Fonts"), file);
				return Utils.FileExists(file) ? null : e.Name;
			});
		}

		public static void ScanDriver()
		{
			Scan(Driver, "value", delegate(Entry e)
			{
				string file = e.Key.GetValue(e.Name) as string;
				if (string.IsNullOrEmpty(file))
					return null;
				if (Path.GetFileName(file) == file)
					return Utils.SearchPath(file, Path.Combine(Environment.GetEnvironmentVariable("SystemRoot"), "system32")) ? null : e.Name;
				return Utils.FileExists(file) ? null : e.Name;
			});
		}

		public static void ScanHelpFiles()
		{
			Scan(Help, "value", delegate(Entry e)
			{
				string folder = e.Key.GetValue(e.Name) as string;
				if (string.IsNullOrEmpty(folder))
					return null;
				return Utils.FileExists(Path.Combine(Environment.ExpandEnvironmentVariables(folder), e.Name)) ? null : e.Name;
			});
		}

		public static void ScanStartup()
		{
			Scan(Startup, "value", delegate(Entry e)
			{
				return FileMissing(e.Key.GetValue(e.Name) as string) ? e.Name : null;
			});
		}

		public static void ScanMUI()
		{
			Scan(MUI, "value", delegate(Entry e)
			{
				if (e.Name.StartsWith("@") || e.Name.IndexOfAny(new char[] { '\\', '/' }) < 0)
					return null;
				return Utils.FileExists(e.Name) ? null : e.Name;
			});
		}

		/// <summary>
		/// One step per entry and one for the category. check returns what is wrong with an
		/// entry, or null; an entry that cannot be read is passed over. A "key" error hands over
		/// the entry's own key, a "value" error the key holding the value, named by valueErr.
		/// </summary>
		private static void Scan(string type, string errtype, Func<Entry, string> check)
		{
			foreach (Entry e in m_entries[type])
			{
				if (m_boolStopNow)
					break;
				string err = null;
				try
				{
					UIRegCleaner.m_progressbar.Invoke(new UpdateScanText(UIRegCleaner.UpdateScanText), new object[] { e.Key.Name + "\\" + e.Name });
					err = check(e);
					if (err != null)
					{
						error++;
						RegistryKey key = errtype == "key" ? e.Key.OpenSubKey(e.Name) : e.Key;
						UIRegCleaner.m_progressbar.Invoke(new StoreInvalidErr(UIRegCleaner.StoreInvalidErr), new object[] { key, errtype == "key" ? err : e.Name, type, errtype });
						UIRegCleaner.m_progressbar.Invoke(new UpdateErrorCount(UIRegCleaner.UpdateErrorCount), new object[] { error });
					}
				}
				catch
				{
				}
				UIRegCleaner.m_progressbar.Invoke(new UpdateProgressbar(UIRegCleaner.UpdateProgressbar));
			}
			UIRegCleaner.m_progressbar.Invoke(new UpdateProgressbar(UIRegCleaner.UpdateProgressbar));
		}

		#endregion

		private static string DefaultValue(RegistryKey key)
		{
			return key == null ? null : key.GetValue("") as string;
		}

		/// <summary>
		/// True when a command line names a program or file that is not found. Arguments and
		/// environment variables are taken off first; an empty command names nothing.
		/// </summary>
		private static bool FileMissing(string command)
		{
			if (string.IsNullOrEmpty(command) || command.Trim() == "")
				return false;
			string path = Utils.RemoveInvlidPath2(Environment.ExpandEnvironmentVariables(command.Trim()));
			return path != "rundll32" && !Utils.FileExists(path);
		}

		/// <summary>
		/// The program file an ARPCache entry's SlowInfoCache names, or null when it names none.
		/// </summary>
		private static string SlowInfoCacheName(byte[] data)
		{
			if (data == null)
				return null;
			byte[] buffer = new byte[Marshal.SizeOf(typeof(Utils.SlowInfoCache))];
			Array.Copy(data, buffer, Math.Min(data.Length, buffer.Length));
			GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			try
			{
				Utils.SlowInfoCache info = (Utils.SlowInfoCache)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(Utils.SlowInfoCache));
				return info.HasName == 0 ? null : info.Name;
			}
			finally
			{
				handle.Free();
			}
		}
	}
}
