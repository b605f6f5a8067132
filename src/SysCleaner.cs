/*
 * Measures and clears system-wide clutter: the Recycle Bin, the user and Windows temp folders, the
 * Recent items folder and .log files in the Windows directory. The file-based read methods skip
 * files that Utils.FileIsLocked reports as in use. Every read method sends its label, count,
 * formatted size and index 3 to UIcleaner.SysUpdate, then advances UIcleaner.UpdateProgressbar.
 * Clear methods delete through Utils.ClearFolder, the Shell API or a direct loop, then advance
 * UIcleaner.UpdateCleanProgressbar. Read methods swallow errors so their UI updates still run.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace syteren
{
    class SysCleaner
    {
        /// <summary>
        /// Bit flags for SHEmptyRecycleBin, combined with |. Each flag has its own bit, so any mix
        /// is valid.
        /// </summary>
        [Flags]
        enum RecycleFlags
        {
            SHERB_NOCONFIRMATION = 0x00000001,
            SHERB_NOPROGRESSUI = 0x00000002,
            SHERB_NOSOUND = 0x00000004
        }
        /// <summary>
        /// Win32 call that empties the Recycle Bin. A null root path covers the bins of all drives.
        /// </summary>
        [DllImport("Shell32.dll")]
        static extern int SHEmptyRecycleBin(IntPtr hwnd,
        string pszRootPath, RecycleFlags dwFlags);

        public static void readRecycleBin()
        {
            int count = 0;
            long size = 0;
            try
            {
                // Opens the special Recycle Bin namespace through Shell32 COM interop, because bin
                // items are read through the shell rather than as FileInfo objects. The count is
                // the number of items. Each item's size comes from the text of its detail column
                // 3, which Utils.ConvertBytes turns into bytes.
                Shell32.Shell oShell = new Shell32.Shell();
                Shell32.Folder oFolder = oShell.NameSpace(Shell32.ShellSpecialFolderConstants.ssfBITBUCKET);
                // Items() is fetched again on each pass, both for the loop bound and for the item.
                for (int nCounter = 0; nCounter < oFolder.Items().Count; nCounter++)
                {
                    Shell32.FolderItem oFI = oFolder.Items().Item(nCounter);
                    string FileSize = oFolder.GetDetailsOf(oFI, 3);
                    size += Utils.ConvertBytes(FileSize);

                    count++;
                }
            }
            catch
            {
            }

            UIcleaner.m_tvSys1.Invoke(new UpdateSys(UIcleaner.SysUpdate), new object[] { "Recycle Bin", count, Utils.GetFileSize(size), 3 });
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
        }
        public static void ClearRecycleBin()
        {
            // No confirmation dialog, progress window or sound, so the call does not wait on the
            // user.
            const RecycleFlags dwFlags = RecycleFlags.SHERB_NOPROGRESSUI | RecycleFlags.SHERB_NOSOUND | RecycleFlags.SHERB_NOCONFIRMATION;
            SHEmptyRecycleBin(IntPtr.Zero, null, dwFlags);
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
        }

        public static void readTemp()
        {
            int count = 0;
            long size = 0;
            string temp = Path.GetTempPath();
            DirectoryInfo td = new DirectoryInfo(temp);
            try
            {
                // Files the helper reports as locked are left out of both the count and the size.
                foreach (FileInfo fi in Utils.GetFiles(td, "*.*"))
                {     
                    if (!Utils.FileIsLocked(fi.FullName))
                    {
                        count++;
                        size += fi.Length;
                    }
                }
            }
            catch
            {
            }
          
                UIcleaner.m_tvSys1.Invoke(new UpdateSys(UIcleaner.SysUpdate), new object[] { "User Temp Files", count, Utils.GetFileSize(size), 3 });
                UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
        }
        public static void cleanTemp()
        {
            // Takes the folder from the TEMP environment variable and hands the whole folder to
            // Utils.ClearFolder.
            string tempPath = Environment.GetEnvironmentVariable("TEMP");
            DirectoryInfo td = new DirectoryInfo(tempPath);
            Utils.ClearFolder(td);
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
        }

        public static void readWndTemp()
        {
            int count = 0;
            long size = 0;
            // The Windows temp folder is SystemRoot plus \Temp; for example, C:\Windows gives
            // C:\Windows\Temp.
            string wdir = Environment.GetEnvironmentVariable("SystemRoot");
            wdir += "\\Temp";
            DirectoryInfo td = new DirectoryInfo(wdir);
            try
            {
                foreach (FileInfo fi in Utils.GetFiles(td, "*.*"))
                {

                    if (!Utils.FileIsLocked(fi.FullName))
                    {
                        count++;
                        size += fi.Length;
                    }
                }
            }
            catch
            {
            }

            UIcleaner.m_tvSys1.Invoke(new UpdateSys(UIcleaner.SysUpdate), new object[] { "Window Temp Files", count, Utils.GetFileSize(size), 3 });
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
        }
        public static void cleanWndTemp()
        {
            string tempPath = Environment.GetEnvironmentVariable("SystemRoot");
            tempPath += "\\Temp";
            DirectoryInfo td = new DirectoryInfo(tempPath);
            Utils.ClearFolder(td);
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
        }

        public static void readRecent()
        {
            int count = 0;
            long size = 0;
            // The Recent items folder comes from SpecialFolder.Recent, and locked entries are
            // skipped as in readTemp.
            string redir = Environment.GetFolderPath(Environment.SpecialFolder.Recent);
            DirectoryInfo rd = new DirectoryInfo(redir);
            try
            {
                foreach (FileInfo fi in Utils.GetFiles(rd, "*.*"))
                {
                    if (!Utils.FileIsLocked(fi.FullName))
                    {
                        count++;
                        size += fi.Length;
                    }
                }
            }
            catch
            {
            }
            UIcleaner.m_tvSys1.Invoke(new UpdateSys(UIcleaner.SysUpdate), new object[] { "Recent Documents", count, Utils.GetFileSize(size), 3 });
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
        }
        public static void clearRecent()
        {
            string redir = Environment.GetFolderPath(Environment.SpecialFolder.Recent);
            DirectoryInfo rd = new DirectoryInfo(redir);
            Utils.ClearFolder(rd);
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
        }

        public static void readWindowLog()
        {
            int count = 0;
            long size = 0;
            string dir = Environment.GetEnvironmentVariable("SystemRoot");
            DirectoryInfo di = new DirectoryInfo(dir);
            try
            {
                // Only files matching *.log under SystemRoot are counted, and locked ones are
                // skipped.
                foreach (FileInfo fi in Utils.GetFiles(di, "*.log"))
                {
                    if (!Utils.FileIsLocked(fi.FullName))
                    { 
                        count++;
                        size += fi.Length;
                    }
                }
            }
            catch
            {
            }
            UIcleaner.m_tvSys1.Invoke(new UpdateSys(UIcleaner.SysUpdate), new object[] { "Window log files", count, Utils.GetFileSize(size), 3 });
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
        }
        public static void clearWindowLog()
        {
            string dir = Environment.GetEnvironmentVariable("SystemRoot");
            DirectoryInfo td = new DirectoryInfo(dir);
            try
            {
                // Locked logs cannot be removed now, so they are scheduled through
                // Utils.MarkFileToDeleteOnReboot. The others first have their attributes reset to
                // Normal, which clears read-only so Delete does not fail on it. Any exception ends
                // the loop and leaves the later files.
                foreach (FileInfo fi in Utils.GetFiles(td, "*.log"))
                {
                    if (Utils.FileIsLocked(fi.FullName))
                        Utils.MarkFileToDeleteOnReboot(fi.FullName);
                    else
                    {
                        File.SetAttributes(fi.FullName, FileAttributes.Normal);
                        fi.Delete();
                    }
                }
            }
            catch
            {
            }
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
        }

        delegate void UpdateClean();
        /// <summary>
        /// Its signature matches UIcleaner.SysUpdate, so that method can be wrapped for Invoke.
        /// </summary>
        delegate void UpdateSys(string child, int count, string size, int index);
        delegate void UpdateProgressbar();

    }
}
