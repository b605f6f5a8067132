// Managed side of the Windows DLL stand-in (winapi.c): registry handles, SearchPath and the
// Recycle Bin, done with Microsoft.Win32.Registry and System.IO in the calling process.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace WinStubs
{
	public static class WinApi
	{
		private const int ERROR_FILE_NOT_FOUND = 2;
		private const int ERROR_INVALID_HANDLE = 6;

		private static Dictionary<long, RegistryKey> m_keys = new Dictionary<long, RegistryKey>();
		private static long m_next = 1;

		private static RegistryKey Root(string name)
		{
			switch (name.ToUpperInvariant())
			{
				case "HKEY_CLASSES_ROOT": return Registry.ClassesRoot;
				case "HKEY_CURRENT_USER": return Registry.CurrentUser;
				case "HKEY_LOCAL_MACHINE": return Registry.LocalMachine;
			}
			return null;
		}

		private static RegistryKey Key(long handle)
		{
			// Only these three predefined roots are recognised here, unlike Windows, which also
			// predefines other root handles such as HKEY_USERS; those resolve to null, so calls on
			// them fail with an error code.
			switch (handle)
			{
				case 0x80000000: return Registry.ClassesRoot;
				case 0x80000001: return Registry.CurrentUser;
				case 0x80000002: return Registry.LocalMachine;
			}
			RegistryKey key;
			lock (m_keys)
				return m_keys.TryGetValue(handle, out key) ? key : null;
		}

		private static long Add(RegistryKey key)
		{
			if (key == null)
				return 0;
			lock (m_keys)
			{
				m_keys[m_next] = key;
				return m_next++;
			}
		}

		public static long OpenKey(long handle, string subKey)
		{
			RegistryKey key = Key(handle);
			if (key == null)
				return 0;
			return Add(string.IsNullOrEmpty(subKey) ? key : key.OpenSubKey(subKey, true));
		}

		public static void CloseKey(long handle)
		{
			lock (m_keys)
				m_keys.Remove(handle);
		}

		public static long CreateKey(long handle, string subKey)
		{
			RegistryKey key = Key(handle);
			return key == null ? 0 : Add(key.CreateSubKey(subKey));
		}

		public static int SetString(long handle, string name, string data)
		{
			RegistryKey key = Key(handle);
			if (key == null)
				return ERROR_INVALID_HANDLE;
			key.SetValue(name ?? "", data ?? "", RegistryValueKind.String);
			return 0;
		}

		public static int DeleteValue(long handle, string name)
		{
			RegistryKey key = Key(handle);
			if (key == null)
				return ERROR_INVALID_HANDLE;
			if (key.GetValue(name) == null && Array.IndexOf(key.GetValueNames(), name) < 0)
				return ERROR_FILE_NOT_FOUND;
			key.DeleteValue(name);
			return 0;
		}

		/// <summary>
		/// Deletes subKey with its subtree, or the opened key itself when subKey is empty.
		/// </summary>
		public static int DeleteKey(long handle, string subKey)
		{
			RegistryKey key = Key(handle);
			if (key == null)
				return ERROR_FILE_NOT_FOUND;
			if (!string.IsNullOrEmpty(subKey))
			{
				if (key.OpenSubKey(subKey) == null)
					return ERROR_FILE_NOT_FOUND;
				key.DeleteSubKeyTree(subKey);
				return 0;
			}
			int cut = key.Name.LastIndexOf('\\');
			int rootEnd = key.Name.IndexOf('\\');
			if (cut < 0)
				return ERROR_FILE_NOT_FOUND;
			RegistryKey root = Root(key.Name.Substring(0, rootEnd));
			RegistryKey parent = cut == rootEnd ? root : root.OpenSubKey(key.Name.Substring(rootEnd + 1, cut - rootEnd - 1), true);
			parent.DeleteSubKeyTree(key.Name.Substring(cut + 1));
			return 0;
		}

		/// <summary>
		/// With a folder, looks only there; without, in Windows's order: the program's folder, the
		/// current folder, %SystemRoot%\system32, %SystemRoot%, then each PATH folder. Returns the
		/// full path found, or null.
		/// </summary>
		public static string SearchPath(string path, string fileName, string extension)
		{
			if (string.IsNullOrEmpty(fileName))
				return null;
			if (!string.IsNullOrEmpty(extension) && !Path.HasExtension(fileName))
				fileName += extension;
			List<string> dirs = new List<string>();
			if (path != null)
			{
				dirs.Add(path);
			}
			else
			{
				string systemRoot = Environment.GetEnvironmentVariable("SystemRoot") ?? "";
				dirs.Add(AppDomain.CurrentDomain.BaseDirectory);
				dirs.Add(Environment.CurrentDirectory);
				dirs.Add(Path.Combine(systemRoot, "system32"));
				dirs.Add(systemRoot);
				dirs.AddRange((Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator));
			}
			foreach (string dir in dirs)
			{
				try
				{
					string full = Path.GetFullPath(Path.Combine(dir, fileName));
					if (File.Exists(full))
						return full;
				}
				catch (ArgumentException)
				{
				}
			}
			return null;
		}

		/// <summary>
		/// Empties the folder that Shell32 lists as the Recycle Bin, and the trash's info files.
		/// </summary>
		public static int EmptyRecycleBin()
		{
			string files = Shell32.Shell.RecycleBinPath;
			foreach (string dir in new string[] { files, Path.Combine(Path.GetDirectoryName(files), "info") })
			{
				if (!Directory.Exists(dir))
					continue;
				foreach (string file in Directory.GetFiles(dir))
					File.Delete(file);
				foreach (string sub in Directory.GetDirectories(dir))
					Directory.Delete(sub, true);
			}
			return 0;
		}
	}
}
