/*
 * Deletes, creates and writes Windows registry keys and values through advapi32 and shlwapi calls,
 * and can save what it deletes to .reg files under the user's Documents folder. A caller passes a
 * collection of RegError entries to backup.clearErrors, which only deletes them, or to
 * backup.ExportKeyList, which first starts a new backup file with GenerateRegFile and then, for
 * each entry, appends its export before deleting it through RegistryTransaction.deleteReg. The
 * static paths strNewFile and sfile are shared by the export methods, so GenerateRegFile and
 * ExportKeyList must set them before any Export method writes. Both loops end by invoking a
 * finishing handler on the progress bar's UI thread.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace syteren
{
	internal class RegistryTransaction
	{

		/// <summary>
		/// Bytes per character in the platform's default string encoding; RegSetValue multiplies
		/// the character count by it to get the byte length that RegSetValueEx expects.
		/// </summary>
		private static int NativeBytesPerCharacter = Marshal.SystemDefaultCharSize;
		/// <summary>
		/// Predefined Windows handle values for the root hives, passed to RegOpenKeyEx as the base
		/// key. A root name that no switch below recognises leaves the opened handle at
		/// IntPtr.Zero.
		/// </summary>
		private static UIntPtr HKEY_CLASSES_ROOT = ((UIntPtr)0x80000000);
		private static UIntPtr HKEY_CURRENT_USER = ((UIntPtr)0x80000001);
		private static UIntPtr HKEY_LOCAL_MACHINE = ((UIntPtr)0x80000002);
		private static UIntPtr HKEY_USERS = ((UIntPtr)0x80000003);

		[DllImport( "advapi32.dll", CharSet=CharSet.Unicode )]
		private static extern int RegSetValueEx( IntPtr keyBase, string valueName, IntPtr reserved, RegistryValueKind type, string data, int rawDataLength );

		[DllImport( "advapi32.dll", CharSet=CharSet.Unicode )]
		private static extern int RegDeleteValue( IntPtr keyHandle, string valueName ); 
		
		[DllImport( "shlwapi.dll", CharSet=CharSet.Unicode )]
		private static extern int SHDeleteKey( IntPtr keyHandle, string subkey );
		
		[DllImport( "advapi32.dll", CharSet=CharSet.Unicode )]
		private static extern int RegCreateKey( IntPtr keyBase, string keyName, out IntPtr keyHandle );
		
		[DllImport("Advapi32.dll")]
		static extern uint RegOpenKeyEx(UIntPtr hKey,string lpSubKey,uint ulOptions, int samDesired, out IntPtr phkResult);
		
		[DllImport("advapi32")]
		static extern int RegCloseKey(IntPtr hKey);

		
		/// <summary>
		/// Dispatches on the entry's errtype text. Only "key" and "value" act; any other text
		/// deletes nothing.
		/// </summary>
		public static void deleteReg(RegError Err)
		{
			switch(Err.errtype)
			{
				case "key":					
					deletekey(Err.hKey.Name);
					break;
				case "value":
					deletevalue(Err.hKey.Name,Err.Value);
					break;
			}
		}
		

		/// <summary>
		/// Expects a full key name that starts with a root name followed by a backslash. For
		/// example, "HKEY_CURRENT_USER\Software\A" gives subkey "Software\A" and root
		/// "HKEY_CURRENT_USER". The name must contain at least one backslash, because sArr[1] is
		/// read.
		/// </summary>
		private static void deletekey(string key)
		{
			int indx = key.IndexOf("\\");
			string subkey = key.Substring(indx + 1);
			string[] sArr = key.Split(new char[]{'\\'});			
			string root = sArr[0].Trim();
			string item = sArr[1].Trim();
			IntPtr hKey = IntPtr.Zero;
			const int KEY_ALL_ACCESS = 0x000F003F | 0x00020000;
			// The key is opened with all-access rights, and SHDeleteKey is then given an empty
			// subkey name, so the call acts on the opened key itself. For HKEY_USERS or any other
			// root nothing is opened or deleted, and hKey stays zero.
			switch (root)
			{
				case "HKEY_LOCAL_MACHINE":
					RegOpenKeyEx(HKEY_LOCAL_MACHINE,subkey,0,KEY_ALL_ACCESS,out hKey);
					SHDeleteKey(hKey,"");
					break;
				case "HKEY_CLASSES_ROOT":
					RegOpenKeyEx(HKEY_CLASSES_ROOT,subkey,0,KEY_ALL_ACCESS,out hKey);
					SHDeleteKey(hKey,"");
					break;
				case "HKEY_CURRENT_USER":
					RegOpenKeyEx(HKEY_CURRENT_USER,subkey,0,KEY_ALL_ACCESS,out hKey);
					SHDeleteKey(hKey,"");
					break;
			}
			RegCloseKey(hKey);
		}
		
		/// <summary>
		/// Splits the full key name with Utils.GetRoot and Utils.GetSubstringWithoutroot, opens
		/// that key, and removes one named value. It returns RegDeleteValue's Win32 status, where 0
		/// means success.
		/// </summary>
		public static int deletevalue(string key, string value)
		{
			string root = Utils.GetRoot(key);
			string subkey = Utils.GetSubstringWithoutroot(key);
			IntPtr hKey = IntPtr.Zero;
			const int KEY_ALL_ACCESS = 0x000F003F | 0x00020000;
			switch (root)
			{
				case "HKEY_LOCAL_MACHINE":					
					RegOpenKeyEx(HKEY_LOCAL_MACHINE,subkey,0,KEY_ALL_ACCESS,out hKey);
					break;
				case "HKEY_CLASSES_ROOT":
					RegOpenKeyEx(HKEY_CLASSES_ROOT,subkey,0,KEY_ALL_ACCESS,out hKey);
					break;
				case "HKEY_CURRENT_USER":
					RegOpenKeyEx(HKEY_CURRENT_USER,subkey,0,KEY_ALL_ACCESS,out hKey);
					break;
			}
			// If the root matched none of the three cases, hKey is still zero when it reaches
			// RegDeleteValue, and the returned status reports the failure.
			int ret = RegDeleteValue( hKey, value );
			RegCloseKey(hKey);
			return ret;
		}
		
		/// <summary>
		/// Unlike the other methods, this one takes the root name, the path under it and the name
		/// of the new child key as separate arguments. Only HKEY_LOCAL_MACHINE and
		/// HKEY_CURRENT_USER are opened.
		/// </summary>
		public static int createReg(string key, string subkey, string newkey)
		{
			IntPtr hKey = IntPtr.Zero;
			const int KEY_ALL_ACCESS = 0x000F003F | 0x00020000;
			switch (key)
			{
				case "HKEY_LOCAL_MACHINE":					
					RegOpenKeyEx(HKEY_LOCAL_MACHINE,subkey,0,KEY_ALL_ACCESS,out hKey);
					break;
				case "HKEY_CURRENT_USER":
					RegOpenKeyEx(HKEY_CURRENT_USER,subkey,0,KEY_ALL_ACCESS,out hKey);
					break;
			}
			
			IntPtr hNewKey = IntPtr.Zero;
			// RegCreateKey opens the child if it already exists and creates it otherwise. The
			// child handle is closed at once, so only the status code is returned.
			int ret = RegCreateKey( hKey, newkey, out hNewKey);
			RegCloseKey(hNewKey);
			RegCloseKey(hKey);
			return ret;
		}
		
		/// <summary>
		/// Arguments are key, then data, then value name. The data is written as REG_SZ with a byte
		/// count of (value.Length + 1) * NativeBytesPerCharacter, the terminating null included; for
		/// example, "abc" with 2-byte chars gives 8.
		/// </summary>
		public static int RegSetValue(string key, string value, string valueName)
		{
			// Only HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER are opened here. The return value is
			// the Win32 status from RegSetValueEx.
			string root = Utils.GetRoot(key);
			string subkey = Utils.GetSubstringWithoutroot(key);
			IntPtr hKey = IntPtr.Zero;
			const int KEY_ALL_ACCESS = 0x000F003F | 0x00020000;
			switch (root)
			{
				case "HKEY_LOCAL_MACHINE":					
					RegOpenKeyEx(HKEY_LOCAL_MACHINE,subkey,0,KEY_ALL_ACCESS,out hKey);
					break;
				case "HKEY_CURRENT_USER":
					RegOpenKeyEx(HKEY_CURRENT_USER,subkey,0,KEY_ALL_ACCESS,out hKey);
					break;
			}
			
			int ret = RegSetValueEx( hKey, valueName, IntPtr.Zero, RegistryValueKind.String, value, (value.Length + 1)  *  NativeBytesPerCharacter );
			RegCloseKey(hKey);
			return ret;
		}
		
		
		
	}
	
	internal class backup
	{
		/// <summary>
		/// ANSI short-path lookup. GetShortFileName uses it to turn a long path into its short
		/// form, which has no spaces, for regedit's command line.
		/// </summary>
		[DllImport("kernel32", EntryPoint="GetShortPathNameA", CharSet=CharSet.Ansi, SetLastError=true, ExactSpelling=true)] 	  	        
		 private static extern int GetShortPathName( 
			[MarshalAs(UnmanagedType.VBByRefStr)] 
			ref String lpszLongPath,
			System.Text.StringBuilder lpszShortPath,
			int cchBuffer);
		
		/// <summary>
		/// Path of the current backup .reg file. GenerateRegFile sets it, and the ExportValue
		/// methods and ReadFromTemp append to it.
		/// </summary>
		private static string strNewFile;
		/// <summary>
		/// Temporary file that regedit /E writes a key export into. ExportKeyList sets it before
		/// ExportKey is called.
		/// </summary>
		private static string sfile;

		private delegate void FinishFixed(); 

		
		/// <summary>
		/// Builds the path Documents\MrFix\startup\mf&lt;value&gt;.reg after passing the name
		/// through Utils.removeblank, and creates the folder if it is missing. The file itself is
		/// not created.
		/// </summary>
		public static string GenerateStartBackup(string value)
		{
			string docPath = Utils.GetMyDocumentsDir();

			string pathFolder = Path.Combine(docPath, "MrFix\\startup");    
			if (!Directory.Exists(pathFolder))
			{
				Directory.CreateDirectory(pathFolder);			
			} 			
			string temp = Utils.removeblank(@"mf" + value + ".reg");
			temp = Path.Combine(pathFolder, temp);
			return temp;
		}
		
		/// <summary>
		/// Returns the first .reg file in the startup folder whose name matches keyName by
		/// Utils.compare, or "" when none matches. Directory.GetFiles throws if the folder does not
		/// exist.
		/// </summary>
		public static string GetResotreFile(string keyName)
		{
			string docPath = Utils.GetMyDocumentsDir();

			string pathFolder = Path.Combine(docPath, "MrFix\\startup");    
			string file = "";
			string[] paths = System.IO.Directory.GetFiles(pathFolder, "*.reg");
			
			foreach (string path in paths)
			{
				if (Utils.compare(Utils.GetFileName(path), keyName))
				{
					file = path;
					break;
				}
			}
			return file;
		}

		public static void GenerateRegFile()
		{
			// m_copyList is cleared here.
			m_copyList.Clear();

			DateTime dt = System.DateTime.Now;
			int hour = dt.Hour;
			int min = dt.Minute;
			int second = dt.Second;
			// Parts are zero-padded, so 1:23:04 gives "012304" and 12:03:04 gives "120304".
			string strH = hour.ToString("00") + min.ToString("00") + second.ToString("00"); 
			// The culture's short date with "/" removed. Separators other than "/" stay in the
			// file name.
			string strD = System.DateTime.Now.ToShortDateString();
			strD = strD.Replace("/","");

			string docPath = Utils.GetMyDocumentsDir();

			string pathFolder = Path.Combine(docPath, "MrFix");    
			if (!Directory.Exists(pathFolder))
			{
				Directory.CreateDirectory(pathFolder);			
			} 			
			string temp = @"mf" + strH + strD + ".reg";
			strNewFile = Path.Combine(pathFolder, temp);
			
		    // GetBytes writes no byte order mark and no line break. The next FileAppend of "" ends
		    // the header line.
		    byte[] byteArray = new UTF8Encoding(true).GetBytes("Windows Registry Editor Version 5.00"); 
			// File.Create truncates any existing file, so two calls within the same second reuse
			// and overwrite one name.
			FileStream stream = File.Create(strNewFile);		  
			stream.Write(byteArray, 0, byteArray.Length);	
			stream.Close();

		}
		
		public static void clearErrors(MyCollection col)
		{
			Permissions.SetPrivileges();
			for (int i = 0; i < col.Count; i++)
			{
				RegError temp = (RegError)col[i].Value;
				RegistryTransaction.deleteReg(temp);
			}
			// Invoke runs FixedAldy on the thread that owns the progress bar and waits for it, so
			// this method can run on a worker thread.
			UIRegCleaner.m_progressbar.Invoke(new FinishFixed(UIRegCleaner.FixedAldy));
		}
		
		public static void ExportKeyList(MyCollection col)
		{
			GenerateRegFile();
			string docPath = Utils.GetMyDocumentsDir();
			string pathFolder = Path.Combine(docPath, "MrFix");   
			sfile = Path.Combine(pathFolder, "temp.reg"); 
			Permissions.SetPrivileges();
			// Each entry is exported before it is deleted, so the backup file captures the data
			// while it still exists.
			for (int i = 0; i < col.Count; i++)
			{
				RegError temp = (RegError)col[i].Value;
				ExportReg(temp);
				RegistryTransaction.deleteReg(temp);
			}
			
			UIRegCleaner.m_progressbar.Invoke(new FinishFixed(UIRegCleaner.FixedAldy));
		}
		
		private static void ExportReg(RegError temp)
		{
			string sz = "";			
			UInt32 u32;
			RegistryValueKind kind;
			switch (temp.errtype)
			{
				case "key":
					ExportKey(temp.hKey);
					break;
				case "value":
					// Only String and DWord values are written. Values of any other kind add
					// nothing to the backup here.
					kind = temp.hKey.GetValueKind(temp.Value);
					switch (kind)
					{
						case RegistryValueKind.String:
							sz = temp.hKey.GetValue(temp.Value) as string;
							ExportValueString(temp.hKey, temp.Value, sz);
							break;
						case RegistryValueKind.DWord:
							u32 = Convert.ToUInt32(temp.hKey.GetValue(temp.Value));
							// Eight lowercase hex digits, zero-padded, as .reg dword lines
							// require; 255 becomes "000000ff".
							string hex = String.Format(@"{0:x8}", u32);
							ExportValueDWord(temp.hKey, temp.Value, hex);
							break;					
					}
					break;
			}		
	
		}
		
		

		
		private static void ExportValueString(RegistryKey rKey, string valueName, string value)
		{
			// .reg syntax escapes backslashes in value names, so a\b becomes a\\b, and backslashes
			// and quotes in string data, so "a\b" becomes \"a\\b\".
			string newValueName = valueName.Replace(@"\", @"\\");
			string newValue = value.Replace(@"\", @"\\").Replace("\"", "\\\"");
			// The empty line ends the header line, or the previous entry, so the following "[key]"
			// starts a new section.
			FileAppend(strNewFile, "");
			FileAppend(strNewFile, "["+  rKey.Name + "]");
			FileAppend(strNewFile, '"' + newValueName + '"' + "=" + '"' + newValue + '"');
		
		}
		
		private static void ExportValueDWord(RegistryKey rKey, string valueName, string value)
		{
			string newValueName = valueName.Replace(@"\", @"\\");
			FileAppend(strNewFile, "");
			FileAppend(strNewFile, "["+  rKey.Name + "]");
			FileAppend(strNewFile, '"' + newValueName + '"' + "=dword:" + value );
		
		}
		
		/// <summary>
		/// Lets regedit export the whole key tree to sfile and then merges that export into the
		/// backup file. FileAppend first makes sure sfile exists, so GetShortPathName can resolve
		/// it.
		/// </summary>
		public static void ExportKey(RegistryKey rKey)
		{
			string snkey = '"' + rKey.Name + '"';
			FileAppend(sfile, "");
			// The key name is quoted because it may contain spaces, and the temp path is converted
			// to its short form for the same reason.
			ShellFile("regedit.exe", "/E " + GetDosPath(sfile) + " " +  snkey, ProcessWindowStyle.Normal);
			ReadFromTemp(sfile);
		}
		/// <summary>
		/// Runs regedit /I /S on the file, waits for it to finish, then invokes RestoreAldy on the
		/// progress bar's thread.
		/// </summary>
		public static void ImportKey(string sInFile)
		{
			ShellFile("regedit.exe", "/I /S " +  GetDosPath(sInFile), ProcessWindowStyle.Normal);
			UIRegCleaner.m_progressbar.Invoke(new FinishFixed(UIRegCleaner.RestoreAldy));
		}
		
		private static List<string> m_copyList = new List<string>();
		/// <summary>
		/// Opens, writes one line and closes on every call, creating the file if needed. Nothing is
		/// kept open between calls.
		/// </summary>
		public static void FileAppend(string path, string text)
		{
			StreamWriter writer = File.AppendText(path);
			writer.WriteLine(text);
			writer.Close();
		}

		/// <summary>
		/// Starts the program with the given arguments, blocks until it exits, and always returns
		/// "".
		/// </summary>
		public static string ShellFile(string path, string arguments, ProcessWindowStyle style)  
		{  
			string returned = "";
		    Process process = new Process();  
		    try {  
		      process.StartInfo.FileName = path;  
		      process.StartInfo.UseShellExecute = false;  
		      process = Process.Start(path, arguments);
		      process.WaitForExit();
		    }  
		    finally {  
		      process.Dispose();  
		    }
		    return returned;
		}
		
		/// <summary>
		/// Copies every line except the regedit header into the backup file, blank lines included,
		/// then deletes the temp file. StreamReader detects the encoding of regedit's output from
		/// its byte order mark.
		/// </summary>
		private static void ReadFromTemp(string path)
		{
			using (StreamReader reader = File.OpenText(path)) 
			{
				string line = "";
				while ((line = reader.ReadLine()) != null) 
				{
					if (line != @"Windows Registry Editor Version 5.00")
					{
						FileAppend(strNewFile, line);
					}
				}
			}
			if (File.Exists(path))
			{
				File.Delete(path);
			}

		}
		
		private static string GetDosPath(string path)
		{
			return GetShortFileName(path);
		}
		
		/// <summary>
		/// GetShortPathName returns the number of characters it wrote, so a failure, which returns
		/// 0, yields "".
		/// </summary>
		private static string GetShortFileName( string path)
		{
		    System.Text.StringBuilder shortFileName = new System.Text.StringBuilder(1024);
		    int result = GetShortPathName(ref path, shortFileName, shortFileName.Capacity);
		    return shortFileName.ToString(0, result);
		}
	}
}
