// Stand-in for the Windows Script Host object model (IWshRuntimeLibrary: WshShell,
// WshShellClass, IWshShortcut), with only the members the program calls. CreateShortcut reads a
// real .lnk file in the Shell Link binary format: the target from LinkInfo's local base path,
// the description and working directory from its StringData.
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
	public interface IWshShortcut
	{
		string TargetPath { get; }
		string WorkingDirectory { get; }
		string Description { get; }
	}

	public interface WshShell
	{
		object CreateShortcut(string PathLink);
	}

	public class WshShellClass : WshShell
	{
		/// <summary>
		/// A missing or unreadable file gives a shortcut with empty fields, as a new one would be.
		/// </summary>
		public object CreateShortcut(string PathLink)
		{
			ShellLink link = new ShellLink();
			if (File.Exists(PathLink))
			{
				try
				{
					link.Read(File.ReadAllBytes(PathLink));
				}
				catch (ArgumentOutOfRangeException)
				{
				}
				catch (IndexOutOfRangeException)
				{
				}
			}
			return link;
		}
	}

	internal class ShellLink : IWshShortcut
	{
		private const int HasLinkTargetIDList = 0x1;
		private const int HasLinkInfo = 0x2;
		private const int HasName = 0x4;
		private const int HasRelativePath = 0x8;
		private const int HasWorkingDir = 0x10;
		private const int IsUnicode = 0x80;
		private const int VolumeIDAndLocalBasePath = 0x1;

		public string TargetPath { get; private set; }
		public string WorkingDirectory { get; private set; }
		public string Description { get; private set; }

		public ShellLink()
		{
			TargetPath = "";
			WorkingDirectory = "";
			Description = "";
		}

		internal void Read(byte[] data)
		{
			if (data.Length < 76 || BitConverter.ToInt32(data, 0) != 0x4C)
				return;
			int flags = BitConverter.ToInt32(data, 20);
			int pos = 76;
			if ((flags & HasLinkTargetIDList) != 0)
				pos += 2 + BitConverter.ToUInt16(data, pos);
			if ((flags & HasLinkInfo) != 0)
			{
				int infoSize = BitConverter.ToInt32(data, pos);
				int infoFlags = BitConverter.ToInt32(data, pos + 8);
				if ((infoFlags & VolumeIDAndLocalBasePath) != 0)
				{
					string basePath = AnsiString(data, pos + BitConverter.ToInt32(data, pos + 16));
					string suffix = AnsiString(data, pos + BitConverter.ToInt32(data, pos + 24));
					TargetPath = basePath + suffix;
				}
				pos += infoSize;
			}
			bool unicode = (flags & IsUnicode) != 0;
			if ((flags & HasName) != 0)
				Description = StringData(data, ref pos, unicode);
			if ((flags & HasRelativePath) != 0)
				StringData(data, ref pos, unicode);
			if ((flags & HasWorkingDir) != 0)
				WorkingDirectory = StringData(data, ref pos, unicode);
		}

		private static string AnsiString(byte[] data, int start)
		{
			int end = Array.IndexOf(data, (byte)0, start);
			return Encoding.Default.GetString(data, start, end - start);
		}

		private static string StringData(byte[] data, ref int pos, bool unicode)
		{
			int count = BitConverter.ToUInt16(data, pos);
			pos += 2;
			int bytes = unicode ? count * 2 : count;
			string s = (unicode ? Encoding.Unicode : Encoding.Default).GetString(data, pos, bytes);
			pos += bytes;
			return s;
		}
	}
}
