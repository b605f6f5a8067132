// Stand-in for Windows's regedit.exe, as the program starts it:
//   regedit /E <file> "<key>"   writes the key with its subkeys and values to file as .reg 5.00 text
//   regedit /I /S <file>        imports such a file into the registry
//   regedit                     prints the LastKey stored for regedit's next start
// It runs in a process of its own, on the registry Microsoft.Win32.Registry gives it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Win32;

class RegEdit
{
	const string Header = "Windows Registry Editor Version 5.00";

	static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			// The program stores LastKey just before it starts regedit, and Mono writes a
			// process's registry changes to its files three seconds later.
			System.Threading.Thread.Sleep(4000);
			RegistryKey applet = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Applets\Regedit");
			Console.WriteLine("regedit: " + (applet == null ? "" : applet.GetValue("LastKey")));
			return 0;
		}
		if (args[0].ToUpperInvariant() == "/E" && args.Length >= 3)
		{
			RegistryKey key = Open(args[2], false);
			if (key == null)
				return 1;
			StringBuilder sb = new StringBuilder(Header + "\r\n");
			Export(key, sb);
			File.WriteAllText(args[1], sb.ToString(), Encoding.Unicode);
			return 0;
		}
		Import(args[args.Length - 1]);
		Registry.CurrentUser.Flush();
		Registry.LocalMachine.Flush();
		return 0;
	}

	static RegistryKey Root(string name)
	{
		switch (name.ToUpperInvariant())
		{
			case "HKEY_CLASSES_ROOT": return Registry.ClassesRoot;
			case "HKEY_CURRENT_USER": return Registry.CurrentUser;
			case "HKEY_LOCAL_MACHINE": return Registry.LocalMachine;
		}
		return null;
	}

	static RegistryKey Open(string path, bool create)
	{
		int cut = path.IndexOf('\\');
		RegistryKey root = Root(cut < 0 ? path : path.Substring(0, cut));
		if (root == null || cut < 0)
			return root;
		string sub = path.Substring(cut + 1);
		return create ? root.CreateSubKey(sub) : root.OpenSubKey(sub, true);
	}

	static void Export(RegistryKey key, StringBuilder sb)
	{
		sb.Append("\r\n[" + key.Name + "]\r\n");
		foreach (string name in key.GetValueNames())
		{
			sb.Append(name == "" ? "@" : Quote(name));
			sb.Append("=" + Data(key, name) + "\r\n");
		}
		foreach (string sub in key.GetSubKeyNames())
			Export(key.OpenSubKey(sub), sb);
	}

	static string Quote(string s)
	{
		return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
	}

	static string Data(RegistryKey key, string name)
	{
		object value = key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
		switch (key.GetValueKind(name))
		{
			case RegistryValueKind.String:
				return Quote((string)value);
			case RegistryValueKind.DWord:
				return "dword:" + ((int)value).ToString("x8");
			case RegistryValueKind.ExpandString:
				return Hex("hex(2):", Encoding.Unicode.GetBytes((string)value + "\0"));
			case RegistryValueKind.MultiString:
				return Hex("hex(7):", Encoding.Unicode.GetBytes(string.Join("\0", (string[])value) + "\0\0"));
			case RegistryValueKind.QWord:
				return Hex("hex(b):", BitConverter.GetBytes((long)value));
			default:
				return Hex("hex:", value as byte[] ?? new byte[0]);
		}
	}

	static string Hex(string prefix, byte[] bytes)
	{
		string[] parts = new string[bytes.Length];
		for (int i = 0; i < bytes.Length; i++)
			parts[i] = bytes[i].ToString("x2");
		return prefix + string.Join(",", parts);
	}

	/// <summary>
	/// Reads [key] sections ([-key] deletes one) and their "name"=data or @=data lines; "name"=-
	/// deletes a value. Lines ending in a backslash continue on the next.
	/// </summary>
	static void Import(string file)
	{
		RegistryKey key = null;
		string pending = "";
		foreach (string raw in File.ReadAllLines(file))
		{
			string line = pending + raw.Trim();
			if (line.EndsWith("\\") && !line.StartsWith("["))
			{
				pending = line.Substring(0, line.Length - 1);
				continue;
			}
			pending = "";
			if (line.StartsWith("[-") && line.EndsWith("]"))
			{
				string path = line.Substring(2, line.Length - 3);
				int cut = path.LastIndexOf('\\');
				RegistryKey parent = Open(path.Substring(0, cut), false);
				if (parent != null)
					parent.DeleteSubKeyTree(path.Substring(cut + 1), false);
				key = null;
			}
			else if (line.StartsWith("[") && line.EndsWith("]"))
				key = Open(line.Substring(1, line.Length - 2), true);
			else if (key != null && (line.StartsWith("\"") || line.StartsWith("@")))
				SetValue(key, line);
		}
	}

	static void SetValue(RegistryKey key, string line)
	{
		string name = "";
		int pos = 1;
		if (line[0] == '"')
		{
			name = Unquote(line, ref pos);
		}
		if (pos >= line.Length || line[pos] != '=')
			return;
		string data = line.Substring(pos + 1);
		if (data == "-")
			key.DeleteValue(name, false);
		else if (data.StartsWith("\""))
		{
			int p = 1;
			key.SetValue(name, Unquote(data, ref p), RegistryValueKind.String);
		}
		else if (data.StartsWith("dword:"))
			key.SetValue(name, unchecked((int)uint.Parse(data.Substring(6), NumberStyles.HexNumber)), RegistryValueKind.DWord);
		else if (data.StartsWith("hex"))
		{
			int colon = data.IndexOf(':');
			string kind = data.Substring(0, colon);
			List<byte> bytes = new List<byte>();
			foreach (string b in data.Substring(colon + 1).Split(','))
				if (b.Trim() != "")
					bytes.Add(byte.Parse(b.Trim(), NumberStyles.HexNumber));
			byte[] raw = bytes.ToArray();
			switch (kind)
			{
				case "hex(2)":
					key.SetValue(name, Encoding.Unicode.GetString(raw).TrimEnd('\0'), RegistryValueKind.ExpandString);
					break;
				case "hex(7)":
					key.SetValue(name, Encoding.Unicode.GetString(raw).TrimEnd('\0').Split('\0'), RegistryValueKind.MultiString);
					break;
				case "hex(b)":
					key.SetValue(name, BitConverter.ToInt64(raw, 0), RegistryValueKind.QWord);
					break;
				default:
					key.SetValue(name, raw, RegistryValueKind.Binary);
					break;
			}
		}
	}

	/// <summary>
	/// Reads a quoted string starting after its opening quote at pos, undoing \\ and \"; any other
	/// backslash stays. pos ends after the closing quote.
	/// </summary>
	static string Unquote(string s, ref int pos)
	{
		StringBuilder sb = new StringBuilder();
		for (; pos < s.Length && s[pos] != '"'; pos++)
		{
			if (s[pos] == '\\' && pos + 1 < s.Length && (s[pos + 1] == '\\' || s[pos + 1] == '"'))
				pos++;
			sb.Append(s[pos]);
		}
		pos++;
		return sb.ToString();
	}
}
