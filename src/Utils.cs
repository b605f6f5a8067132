/*
 * Static helpers that check, clean and measure files and path-like command strings, plus kernel32
 * calls for PATH searching and delete-at-reboot. FileExists is the main existence test: it strips
 * leading quotes, rejects illegal characters through FindAnyIllegalChars, then tries File.Exists,
 * the PATH search and the ServicePackFiles folder in turn; IconExists feeds it after cutting off
 * an icon index. GetFiles walks a folder tree and backs CountFiles and DeleteFiles, while
 * ClearFolder empties a tree and uses FileIsLocked to choose between deleting now and
 * MarkFileToDeleteOnReboot. The class holds no state, so the methods can be called in any order.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Text;


namespace syteren
{
    class Utils
    {
        // dwFlags for MoveFileEx
        const int MOVEFILE_DELAY_UNTIL_REBOOT = 0x00000004;
       
        /// <summary>
        /// Declaration to support the SearchPath method.
        /// </summary>
        [DllImport("kernel32.dll", CharSet= System.Runtime.InteropServices.CharSet.Unicode, SetLastError=true)]
        public static extern int SearchPath(string strPath, string strFileName, string strExtension, uint nBufferLength, System.Text.StringBuilder strBuffer, string strFilePart);

        ///<summary>
        ///Mark a file to delete on next reboot
        ///</summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, int dwFlags);

        ///<param name="fileName">File to delete</param>
        public static void MarkFileToDeleteOnReboot(string fileName)
        {
            // A null new name with the delay-until-reboot flag registers the file for deletion at
            // the next restart instead of moving it; the Boolean result of MoveFileEx is not
            // passed back to the caller.
            MoveFileEx(fileName, null, MOVEFILE_DELAY_UNTIL_REBOOT);
        }
       
        /// <summary>
        /// Format a byte count as a readable size.
        /// </summary>
        public static string GetFileSize(long Bytes)
        {
            // Units are binary (1073741824 = 1024^3), tested from largest down so each size lands
            // in the biggest unit it reaches. The "##.##" format rounds to two decimals and drops
            // trailing zeros, e.g. 1536 bytes gives 1.5 → "1.5 KB" and 5000000 bytes gives 4.768…
            // → "4.77 MB".
            if (Bytes >= 1073741824)
            {
                Decimal size = Decimal.Divide(Bytes, 1073741824);
                return String.Format("{0:##.##}", size) + " GB";
            }
            else if (Bytes >= 1048576)
            {
                Decimal size = Decimal.Divide(Bytes, 1048576);
                return String.Format("{0:##.##}", size) + " MB";
            }
            else if (Bytes >= 1024)
            {
                Decimal size = Decimal.Divide(Bytes, 1024);
                return String.Format("{0:##.##}", size) + " KB";
            }
            else if (Bytes > 0 & Bytes < 1024)
            {
                // Counts from 1 to 1023 are shown unscaled, e.g. 512 → "512 Bytes".
                Decimal size = Bytes;
                return String.Format("{0:##.##}", size) + " Bytes";
            }
            else
            {
                // Zero and negative counts both end up here.
                return "0 Bytes";
            }
        }

        /// <summary>
        /// Parses a kilobyte figure such as "1,234 KB" into bytes: the text is cut at the first 'k'
        /// or space, commas are removed and the number is multiplied by 1024, so "1,234 KB" →
        /// "1,234" → "1234" → 1263616.
        /// </summary>
        public static long ConvertBytes(string size)
        {
            long retVal = 0;
            try
            {
                char[] charArray = new char[2];
                charArray[0] = 'k';
                charArray[1] = ' ';
                // Lower-casing first lets 'K' match as well as 'k'.
                int iPos = size.ToLower().IndexOfAny(charArray);
                // A match at index 0 is not cut, so only characters after at least one digit end
                // the number.
                if (iPos > 0)
                {
                    size = size.Substring(0, iPos);
                }

                // Removes thousands separators, which Convert.ToInt64 would otherwise reject.
                size = Regex.Replace(size, ",", "");
                retVal = Convert.ToInt64(size) * 1024;
            }
            catch
            {
            }
            // Null input, text that is not an integer or any other failure gives 0, the same as a
            // real "0 KB".
            return retVal;
        }

        /// <summary>
        /// Write data to log file
        /// </summary>       
        public static void FileAppend(string path, string text)
        {
            // File.AppendText creates the file if it is missing, and the writer is closed after
            // each line, so separate calls add lines one after another.
            StreamWriter sw = File.AppendText(path);
            sw.WriteLine(text);
            sw.Close();
        }

        public static bool ValueNameExists(string[] valueNames, string valueName)
        {
            // Comparison is case-insensitive by lower-casing both sides; a null entry in the array
            // or a null valueName throws.
            foreach (string item in valueNames)
            {
                if (item.ToLower() == valueName.ToLower())
                    return true;
            }
            return false;
        }

        public static bool IconExists(string strIconPath)
        {
            if (string.IsNullOrEmpty(strIconPath))
                return false;
            // Icon references may carry ",index" after the file name, e.g. "C:\App\app.exe,0";
            // only the part before the first comma is checked.
            string strIconFile = strIconPath.Trim().ToLower();
            // To ignore the icon index
            int commaIndex = strIconFile.IndexOf(',');
            if (commaIndex > -1)
                strIconFile = strIconFile.Substring(0, commaIndex);
            if (FileExists(strIconFile))
                return true;
            else
                return false;
        }


        /// <summary>
        /// Method to check the existence of a file.
        /// strPath - can be a file name or path name.
        /// </summary>
        public static bool FileExists(string strPath)
        {
            string strFilePath = strPath;

            if (string.IsNullOrEmpty(strPath))
                return false;

            //remove quotes
            if (strFilePath[0] == '"')
            {
                int i = 0;
                // Only runs when the text starts with a quote, and removes at most the first two
                // quote characters, so "C:\Tools\a.exe" wrapped in quotes becomes C:\Tools\a.exe.
                for (int j = 1; i < strFilePath.Length && j <= 2; i++)
                {
                    if (strFilePath[i] == '"')
                    {
                        strFilePath = strFilePath.Remove(i, 1);
                        j++;
                    }
                }
            }

            // Rejecting paths with characters illegal for a folder or file name comes before any
            // file system or kernel32 call receives them.
            if (FindAnyIllegalChars(strFilePath))
                return false;
            
            // first check for the physical existance of the file
            if ( File.Exists(strFilePath))
                return true;
            // now search the file in all the paths specified in the PATH environment variable
            if ( SearchPath(strFilePath))
                return true;
            // now search the file in the XP service pack folder
            string winXPpath = Environment.ExpandEnvironmentVariables("%windir%" + "\\ServicePackFiles\\i386");
            // Passing the folder as the search path makes SearchPath look only there, not along
            // PATH.
            if ( SearchPath(strFilePath , winXPpath)  )
                return true;
            else
                return false;

        }

        /// <summary>
        /// Splits at the last directory separator and checks the folder part against invalid path
        /// characters and the file part against the stricter invalid file name characters. For
        /// "C:\dir\a?b.exe" the folder "C:\dir" passes but "a?b.exe" contains '?', so the result is
        /// true. With no separator the whole string gets only the path check.
        /// </summary>
        public static bool FindAnyIllegalChars(string path)
        {
            string folderPath = path;
             string filename = "";
             int index = 0;

             //find offset of filename
             if ((index = path.LastIndexOf(Path.DirectorySeparatorChar)) >= 0)
             {
                 folderPath = path.Substring(0, index);

                 // A trailing separator leaves filename empty, so only the folder part is tested.
                 if ((index >= 0) && ((index + 1) < path.Length))
                     filename = path.Substring(index + 1);
             }
             if (folderPath.IndexOfAny(Path.GetInvalidPathChars()) != -1)
             {
                 return true;
             }
             else
             {

                 if (!string.IsNullOrEmpty(filename) && (filename.IndexOfAny(Path.GetInvalidFileNameChars()) != -1))
                 {
                     return true;
                 }
             }
             
             return false;
        }


        /// <summary>
        /// Method to search a file in al the paths specified in the PATH environment variable.
        /// </summary>
        public static bool SearchPath(string strFilePath)
        {
            // Build a buffer that will accept the output from SearchPath.
            System.Text.StringBuilder strbFileNameBuffer = new System.Text.StringBuilder(260);

            // Call the SearchPath method to search the PATH environment variable for the file.
            if ( SearchPath(null, strFilePath, null, 260, strbFileNameBuffer, null) != 0 )  
                return true;
            else
                return false;
        }

        /// <summary>
        /// Method to search a file in the given path.
        /// </summary>
        public static bool SearchPath(string strFile,string strPath )
        {
            // Build a buffer that will accept the output from SearchPath.
            System.Text.StringBuilder strbFileNameBuffer = new System.Text.StringBuilder(260);

            // Call the SearchPath method to search the given path for the file.
            if ( SearchPath(strPath, strFile , null, 260, strbFileNameBuffer, null) != 0 )
                return true;
            else
                return false;
        }


        /// <summary>
        /// Returns a similarity score from 0 to 100: each position of the shorter string adds
        /// 100/longer length when the character matches the same position in the longer string, or
        /// half that when the character occurs in the longer string past its first position. For
        /// "abc" and "abd", l = 33.33 and two positional matches give 66.67; 'c' is absent, so
        /// nothing more is added.
        /// </summary>
        public static double compareStrings(string s1, string s2)
        {

            double Res = 0;
            double l = 0;

            string Lng = "";
            string Hold = "";

            // With equal lengths s2 becomes the longer string; two empty strings never enter the
            // loop and return 0, and a null argument throws.
            if (s1.Length > s2.Length)
            {
                l = 100 / ((double)s1.Length);
                Lng = s1;
                Hold = s2;
            }
            else
            {
                l = 100 / ((double)s2.Length);
                Lng = s2;
                Hold = s1;
            }

            for (int i = 1; i <= Hold.Length; i++)
            {
                // Mid uses 1-based positions; i never exceeds Hold's length, and Lng is at least
                // as long, so both calls stay in range.
                if (Mid(Hold, i, 1) == Mid(Lng, i, 1))
                {
                    Res += l;
                }
                else if (Lng.IndexOf(Mid(Hold, i, 1)) > 0)
                {
                    // IndexOf > 0 excludes a match at index 0, e.g. "ab" against "ba" scores only
                    // 25: 'a' is found at index 1 of "ba", 'b' only at index 0.
                    Res += l / 2;
                }
            }
            return Res;
        }

        private static String Mid(String s, int a, int b)
        {
            // Converts the 1-based start to Substring's 0-based index; out-of-range values throw
            // ArgumentOutOfRangeException.
            return s.Substring(a - 1, b);
        }

        /// <summary>
        /// True when the shorter string occurs anywhere inside the longer one, using IndexOf's
        /// case-sensitive current-culture comparison; strings of equal length must match as a
        /// whole, and null or empty input gives false.
        /// </summary>
        public static bool compare(string s1, string s2)
        {
            string Lng = "";
            string Hold = "";
            bool res = false;

            if (string.IsNullOrEmpty(s1) || string.IsNullOrEmpty(s2))
                return res;

            if (s1.Length > s2.Length)
            {
                Lng = s1;
                Hold = s2;
            }
            else
            {
                Lng = s2;
                Hold = s1;
            }
            int index = Lng.IndexOf(Hold);

            if (index >= 0)
            {
                res = true;
            }

            return res;
        }

        /// <summary>
        /// Unlike compare, this is one-way and case-insensitive: s1 must occur inside s2, e.g.
        /// ("Tool", "My Tool Kit") is true while ("My Tool Kit", "Tool") is false because s1 is
        /// longer.
        /// </summary>
        public static bool compare1(string s1, string s2)
        {
            if (string.IsNullOrEmpty(s1) || string.IsNullOrEmpty(s2))
                return false;

            if (s1.Length > s2.Length)
                return false;

            s1 = s1.ToLower();
            s2 = s2.ToLower();

            int index = s2.IndexOf(s1);

            if (index >= 0)
            {
               return true;
            }
            else
                return false;
       
        }

         
        /// <summary>
        /// Returns the last backslash-separated segment after dropping one trailing backslash, e.g.
        /// "C:\Program Files\App\" → "App" and "C:\" → "C:"; a null path throws.
        /// </summary>
        public static string GetWorkingDirectory(string sPath) 
        {
            if (sPath.EndsWith("\\"))
            {
                int i = sPath.LastIndexOf("\\");
                sPath = sPath.Remove(i);
            }
            string[] s = sPath.Split('\\');
            if (s.Length > 0)
                return s[s.Length - 1];
            else
                return s[0];
        }

        public static string GetMyDocumentsDir()
        {
            // SpecialFolder.Personal is the current user's Documents folder.
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        public static string GetDirectoryName(string path)
        {
            // Path.GetDirectoryName returns null for a root such as "C:\" or a null path, so
            // callers must handle null.
            return Path.GetDirectoryName(path);

        }

        public static string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }


        public static bool checkDuplicate(List<string> RegList, string keyName)
         {
             // An exact, case-sensitive match is required, so keys differing only in case count as
             // different.
             return RegList.Exists(s => s == keyName);
         }

        public static string removeblank(string s)
        {
            // Only the space character is removed; tabs and other whitespace stay.
            Regex re = new Regex(@" ");
            s = re.Replace(s, "");
            return s;
        }

        public static string removeblankStartEnd(string s)
        {
            // Trim removes every kind of leading and trailing whitespace, unlike removeblank.
            s = s.Trim();
            return s;
        }

        public static bool FileIsLocked(string strFullFileName)
        {
            bool blnReturn = false;
            FileStream fs;
            try
            {
                // Opening with FileShare.None fails with an IOException, such as a sharing
                // violation, while another process holds the file, which is taken as locked.
                fs = File.Open(strFullFileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None);
                fs.Close();
            }
            catch (System.IO.IOException)
            {
                // Only IOException is caught, so UnauthorizedAccessException and other errors
                // propagate to the caller.
                blnReturn = true;
            }
            return blnReturn;
        }


        // delete content in folder
        public static void ClearFolder(DirectoryInfo diPath)

        {
            //Conditional block for checking folder\file existance
            try
            {
                // Files are handled before subfolders; a file in use is scheduled for deletion at
                // reboot instead of raising an error.
                foreach (FileInfo fi in diPath.GetFiles())
                {
                    //If the File is being used, mark for delete.
                    if (FileIsLocked(fi.FullName))
                    {
                        MarkFileToDeleteOnReboot(fi.FullName);
                    }
                    else
                    {                      
                        // Resetting attributes to Normal clears read-only flags that would
                        // otherwise make Delete fail.
                        File.SetAttributes(fi.FullName, FileAttributes.Normal);
                        fi.Delete();
                    }

                }

                foreach (DirectoryInfo di in diPath.GetDirectories())
                {
                    // The recursion empties each subfolder but never deletes the folders
                    // themselves. An exception in a folder abandons the rest of that folder's
                    // work, but because each level has its own catch, the parent carries on with
                    // its next subfolder.
                    ClearFolder(di);
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// The files below dir whose names match pattern. A subfolder that can't be read is left
        /// out and the rest are listed; a dir that is missing or can't be read throws.
        /// </summary>
        public static List<FileInfo> GetFiles(DirectoryInfo dir, string pattern)
        {
            // The pattern is applied in each folder separately; results list a folder's own files
            // first, then each subfolder's files depth-first. Errors other than
            // UnauthorizedAccessException in a subfolder still propagate.
            List<FileInfo> files = new List<FileInfo>(dir.GetFiles(pattern));
            foreach (DirectoryInfo sub in dir.GetDirectories())
            {
                try
                {
                    files.AddRange(GetFiles(sub, pattern));
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            return files;
        }

        /// <summary>
        /// Counts the files below dir whose names match pattern and adds their lengths to size. A
        /// missing or unreadable folder counts 0.
        /// </summary>
        public static int CountFiles(string dir, string pattern, ref long size)
        {
            int count = 0;
            try
            {
                // GetFiles builds the whole list before counting starts, so a failure there leaves
                // count 0 and size unchanged. The size is added to the caller's value, not reset:
                // two matches of 100 and 300 bytes with size 1000 passed in return 2 and leave
                // size at 1400.
                foreach (FileInfo fi in GetFiles(new DirectoryInfo(dir), pattern))
                {
                    count++;
                    size += fi.Length;
                }
            }
            catch
            {
            }
            return count;
        }

        /// <summary>
        /// Deletes the files below dir whose names match pattern; the folders stay.
        /// </summary>
        public static void DeleteFiles(string dir, string pattern)
        {
            try
            {
                // The list is complete before the first delete; a delete that fails ends the loop,
                // later files are kept and no error reaches the caller.
                foreach (FileInfo fi in GetFiles(new DirectoryInfo(dir), pattern))
                {
                    File.SetAttributes(fi.FullName, FileAttributes.Normal);
                    fi.Delete();
                }
            }
            catch
            {
            }
        }

        // Word wrap

        public static string GetWrappedText(string Text, int LineLength)
        {
            // Only "\r\n" pairs are removed; lone '\n' or '\r' characters stay in the text.
            Text = Text.Replace("\r\n", "");    // get rid of pre-existing word wrapping
            int pos = Text.Length;
            int i = 0;
            StringBuilder sb = new StringBuilder();
            // LineLength must be positive: 0 throws DivideByZeroException. The loop runs while at
            // least one full line of text remains unconsumed.
            while ((pos - i) / LineLength >= 1) // while we have more 'chunks' of text than the width size
            {
                // The break point is the last comma, space or colon within the next LineLength
                // characters; the separator itself is dropped from the output. For "aaa bbb ccc"
                // with LineLength 5 the lines are "aaa", "bbb" and then the remainder "ccc".
                int splitpos = Text.Substring(i, LineLength).LastIndexOfAny(new char[] { ',', ' ', ':' });
                if (splitpos < 0)
                {
                    // With no separator in the window the word is split hard at LineLength
                    // characters.
                    sb.AppendLine(Text.Substring(i, LineLength));
                    i += LineLength;
                    continue;
                }
                sb.AppendLine(Text.Substring(i, splitpos));
                i += splitpos + 1;
            }
            // The final piece is shorter than LineLength and gets no trailing newline.
            sb.Append(Text.Substring(i));   // append the final missing text chunk
            return sb.ToString();

        }

        public static string GetRoot(string path)
        {
            // Returns the text before the first backslash, e.g. "HKEY_LOCAL_MACHINE\Software\X" →
            // "HKEY_LOCAL_MACHINE"; a string without a backslash throws
            // ArgumentOutOfRangeException.
            return path.Substring(0, path.IndexOf("\\"));
        }

        public static string GetSubstringWithoutroot(string path)
        {
            // Without a backslash IndexOf returns -1, so the whole string comes back.
            return path.Substring(path.IndexOf("\\") + 1);
        }

        /// <summary>
        /// Reduces a command string to a file path: strips invalid characters and edge quotes, dots
        /// and backslashes, drops a rundll32 prefix, then cuts the file name after its extension.
        /// For "C:\App\tool.exe -silent" the folder is "C:\App", the name "tool.exe -silent" is cut
        /// at the space after the dot and the result is "C:\App\tool.exe".
        /// </summary>
        public static string RemoveInvalidPath(string path)
        {
            foreach (char invalidChar in Path.GetInvalidPathChars())
            {
                path = path.Replace(invalidChar.ToString(), "");
            }

            // Trimming happens before the rundll32 checks, so a quoted command starting with
            // rundll32 still matches.
            char[] endchars = { '\\','.','"' };
            path = path.TrimStart(endchars);
            path = path.TrimEnd(endchars);
            string folderPath = path;
            string filename = "";
            // The 13 and 9 below are "rundll32.exe" and "rundll32" plus one following separator;
            // Math.Min keeps Remove in range for the bare word. For "rundll32.exe
            // shell32.dll,Control_RunDLL" what remains is "shell32.dll,Control_RunDLL", which is
            // later cut to "shell32.dll".
            int index = 0;

            //remove rundll
            if (path.ToLower().StartsWith("rundll32.exe"))
                    path = path.Remove(0, Math.Min(13, path.Length));
            else if (path.ToLower().StartsWith("rundll32"))
                    path = path.Remove(0, Math.Min(9, path.Length));
            string RundllStr = Environment.ExpandEnvironmentVariables(@"%SystemRoot%\system32\rundll32.exe");   
            // The expanded full path is matched case-sensitively, and the removal also drops the
            // separator after it.
            if (path.StartsWith(RundllStr))
                    path = path.Remove(0, Math.Min(RundllStr.Length + 1, path.Length));

            //find offset of filename
             if ((index = path.LastIndexOf(Path.DirectorySeparatorChar)) >= 0)
            {
                folderPath = path.Substring(0, index);

                if ((index >= 0) && ((index + 1) < path.Length))
                    filename = path.Substring(index + 1);
            }
            else
            {
                // With no separator the whole string is the file name, and Path.Combine with an
                // empty folder returns just that name.
                folderPath = "";
                filename = path;
            }

             //remove other invalid chars
            if (!string.IsNullOrEmpty(filename))
            {              
                   //invalid chars
                   foreach (char invalidChar in Path.GetInvalidFileNameChars())
                   {
                       filename = filename.Replace(invalidChar.ToString(), "");
                   }

                   //special chars
                   int iDotPos = filename.IndexOf('.');
                   char[] charArray = { ' ', '-', '_', ',' };
                   // When the name has no dot, iDotPos is -1 and the search starts at 0, so "my
                   // app" is cut to "my".
                   index = filename.IndexOfAny(charArray, iDotPos + 1);
                   if (index >= 0)
                   {
                       if (index > iDotPos)
                       {
                           filename = filename.Substring(0, index);
                       }
                   }

                   // Any comma left in the name ends it, dropping arguments such as an icon or
                   // entry-point suffix.
                   index = filename.IndexOf(',');
                   if (index >= 0)
                   {
                       filename = filename.Substring(0, index);
                   }
            }

            return Path.Combine(folderPath, filename);
        }


        /// <summary>
        /// Any rundll32 form collapses to just "rundll32". Otherwise the string is cut at the first
        /// space, '-', '_' or ',' after the first dot followed by "exe" or "dll", so
        /// "C:\Tools\app.exe /s" → "C:\Tools\app.exe".
        /// </summary>
        public static string RemoveInvlidPath2(string path)
        {
            string filetype = "";
            //remove rundll
            if (path.ToLower().StartsWith("rundll32.exe"))
                path = "rundll32";
            else if (path.ToLower().StartsWith("rundll32"))
                path = "rundll32";
            string RundllStr = Environment.ExpandEnvironmentVariables(@"%SystemRoot%\system32\rundll32.exe");
            if (path.StartsWith(RundllStr))
                path = "rundll32";

            int index = path.IndexOf('.');
            // If no dot is followed by exe or dll, the loop ends with index at -1 and the later
            // search starts at the beginning of the string.
            for (; index >= 0; index = path.IndexOf('.', index + 1))
            {
                // Math.Min keeps the slice inside the string when fewer than three characters
                // follow the dot.
                filetype = path.Substring(index + 1, Math.Min(3, path.Length - index - 1));
                if (filetype.Contains("exe") || filetype.Contains("dll"))
                    break;
            }

            char[] charArray = { ' ', '-', '_', ',' };
            int res = path.IndexOfAny(charArray, index + 1);
            if (res >= 0)
            {
                path = path.Substring(0, res);
            }
            return path;
        }


        public static bool FolderExist(string path)
        {
            // Surrounding quotes, dots and backslashes are trimmed before the test, so a quoted
            // "C:\Data\" is checked as C:\Data.
            char[] endchars = { '\\', '.', '"' };
            path = path.TrimStart(endchars);
            path = path.TrimEnd(endchars);            
            
            if (Directory.Exists(path))
                return true;
            return false;
        }

        /// <summary>
        /// Returns true when the string has two or more colons, e.g. "C:\x C:\y", or contains any
        /// of the listed punctuation, e.g. "my_app.exe"; "C:\a.exe" returns false.
        /// </summary>
        public static bool CheckFile(string path)
        {
            int res = path.IndexOf(':');
            int count = 0;

            for (; res >= 0; res = path.IndexOf(':', res + 1))
            {
               count++;
            }

            if (count >= 2)
                return true;

            char[] charArray = { '"','_', '-', '&', '%', '@', '$', '#', '<', '>' }; 
            int index = path.IndexOfAny(charArray);
            if (index >= 0)
            {
                return true;
            }
       
            return false;
        }

        public static bool CheckEXE(string file)
        {
            // Any dot anywhere makes the result true; the extension itself is not examined, so
            // "readme.txt" passes too.
            int index = file.IndexOf('.');
            if (index < 0)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Sequential layout with Unicode strings fixes the unmanaged field order and sizes for
        /// marshaling; Name is an inline buffer of 262 UTF-16 characters, so longer strings are
        /// truncated when marshaled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SlowInfoCache
        {
            public uint cbSize;
            public uint HasName;
            public Int64 InstallSize;
            /// <summary>
            /// A Win32 FILETIME split into low and high 32-bit parts.
            /// </summary>
            public System.Runtime.InteropServices.ComTypes.FILETIME LastUsed;
            public uint Frequency;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 262)]
            public string Name;
        }



    }
}
