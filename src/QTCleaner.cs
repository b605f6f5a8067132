/*
 * Checks for and empties the QuickTime downloads folder under the user profile. readDownload
 * counts the files and sums their lengths, reports them to UIcleaner.MediaUpdate with index 7, and
 * advances the read progress. clearDownload deletes the same files and advances the clean
 * progress.
 */
using System;
using System.IO;

namespace syteren
{
    class QTCleaner
    {
        /// <summary>
        /// Returns true only when the QuickTime data folder under USERPROFILE exists. Nothing
        /// inside the folder is checked.
        /// </summary>
        public static bool checkInstall()
        {
            string s = Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE"), "Local Settings\\Application Data\\Apple Computer\\QuickTime");
            if (Directory.Exists(s))
                return true;
            else return false;
        }

        public static void readDownload()
        {
            int count = 0;
            long size = 0;
            try
            {
                string wdir = Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE"), "Local Settings\\Application Data\\Apple Computer\\QuickTime\\downloads");
                DirectoryInfo di = new DirectoryInfo(wdir);
                // A missing folder throws here and counts 0.
                foreach (FileInfo fi in Utils.GetFiles(di, "*.*"))
                {
                    count++;
                    // Lengths are summed in bytes and formatted once, by Utils.GetFileSize, when
                    // reported.
                    size += fi.Length;
                }
            }
            catch
            {
            }

            UIcleaner.m_tvSys1.Invoke(new UpdateQT(UIcleaner.MediaUpdate), new object[] { "QuickTime", count, Utils.GetFileSize(size), 7 });
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));

        }
        public static void clearDownload()
        {
            string wdir = Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE"), "Local Settings\\Application Data\\Apple Computer\\QuickTime\\downloads");
            DirectoryInfo di = new DirectoryInfo(wdir);
            try
            {
                foreach (FileInfo fi in Utils.GetFiles(di, "*.*"))
                {
                    // Each delete has its own try, so one undeletable file does not stop the
                    // others.
                    try
                    {
                        fi.Delete();
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
        }

        delegate void UpdateQT(string child, int count, string size, int index);
        delegate void UpdateProgressbar();
    }
}
