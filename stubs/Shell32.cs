// Stand-in for the Windows Shell's COM automation types (Shell32: Shell, Folder, FolderItems,
// FolderItem), with only the members the program calls. The Recycle Bin namespace lists a real
// folder here: the freedesktop trash, LocalApplicationData/Trash/files.
using System;
using System.Collections.Generic;
using System.IO;

namespace Shell32
{
	public enum ShellSpecialFolderConstants
	{
		ssfBITBUCKET = 10
	}

	public class Shell
	{
		/// <summary>
		/// The folder standing for the Recycle Bin; the trash's info files live beside it.
		/// </summary>
		public static string RecycleBinPath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Trash", "files"); }
		}

		/// <summary>
		/// The program asks only for ssfBITBUCKET, the Recycle Bin.
		/// </summary>
		public Folder NameSpace(object vDir)
		{
			return new Folder(RecycleBinPath);
		}
	}

	public class Folder
	{
		private readonly string m_path;

		internal Folder(string path)
		{
			m_path = path;
		}

		public FolderItems Items()
		{
			List<FolderItem> items = new List<FolderItem>();
			if (Directory.Exists(m_path))
			{
				foreach (string entry in Directory.GetFileSystemEntries(m_path))
					items.Add(new FolderItem(entry));
			}
			return new FolderItems(items);
		}

		/// <summary>
		/// Column 3 is the size as Explorer shows it: whole kilobytes, rounded up ("12 KB").
		/// </summary>
		public string GetDetailsOf(object vItem, int iColumn)
		{
			FolderItem item = (FolderItem)vItem;
			return iColumn == 3 ? string.Format("{0:N0} KB", (item.Size + 1023) / 1024) : "";
		}
	}

	public class FolderItems
	{
		private readonly List<FolderItem> m_items;

		internal FolderItems(List<FolderItem> items)
		{
			m_items = items;
		}

		public int Count
		{
			get { return m_items.Count; }
		}

		public FolderItem Item(object index)
		{
			return m_items[Convert.ToInt32(index)];
		}
	}

	public class FolderItem
	{
		internal FolderItem(string path)
		{
			Path = path;
		}

		public string Path { get; private set; }

		/// <summary>
		/// A folder's size is that of all the files below it.
		/// </summary>
		internal long Size
		{
			get
			{
				if (File.Exists(Path))
					return new FileInfo(Path).Length;
				long size = 0;
				foreach (string file in Directory.GetFiles(Path, "*", SearchOption.AllDirectories))
					size += new FileInfo(file).Length;
				return size;
			}
		}
	}
}
