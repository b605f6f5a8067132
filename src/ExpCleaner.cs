/*
 * Reports and erases per-user history kept in the registry under HKEY_CURRENT_USER: search
 * assistant entries and the stream, last-visited, open/save and run MRU lists. Each category has a
 * read method that counts entries and a clean method that deletes them, and all follow one shape:
 * open the key, walk its values (or its subkeys for open/save), close it, and swallow any
 * exception. A read method then posts its label and count to UIcleaner.ExpUpdate through
 * UIcleaner.m_tvSys1.Invoke and advances UIcleaner.UpdateProgressbar. A clean method only advances
 * UIcleaner.UpdateCleanProgressbar. The progress call runs even when the key is missing or a step
 * fails.
 */
using System.IO;
using Microsoft.Win32;

namespace syteren
{
    class ExpCleaner
    {
        /// <summary>
        /// Counts the value names of the search assistant key, one value per entry. When the key
        /// does not exist, OpenSubKey returns null and the first GetValueNames call throws. The
        /// empty catch absorbs that, so the count reported is 0.
        /// </summary>
        public static void readSearchResult()
        {
            int count = 0;
            long size = 0;
            RegistryKey rk = Registry.CurrentUser. 
                OpenSubKey("Software\\Microsoft\\Search Assistant\\ACMru\\5603");
            try
            {
                foreach (string s in rk.GetValueNames())
                {
                    count++;        
                }
                rk.Close();
            }
            catch
            {
            }
            // The arguments follow UpdateExp's order: label, count, size text and index 4, which
            // every read method in this class passes. The progress update comes after the category
            // update.
            UIcleaner.m_tvSys1.Invoke(new UpdateExp(UIcleaner.ExpUpdate), new object[] { "Search History", count, Utils.GetFileSize(size), 4 });
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
        }
        /// <summary>
        /// Opens the same key writable (second argument true) so DeleteValue is allowed. With a
        /// read-only handle, each delete would throw. Values are deleted one by one, and the first
        /// failing delete ends the loop through the catch, leaving the rest in place.
        /// </summary>
        public static void cleanSearch()
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Search Assistant\\ACMru\\5603", true);
            try
            {

                foreach (string s in rk.GetValueNames())
                {
                    rk.DeleteValue(s);
                }
                rk.Close();
            }
            catch
            {
            }
            // Only the clean progress is advanced. No count is reported after deleting.
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
        }

        /// <summary>
        /// Same count-and-report pattern as readSearchResult, applied to the Explorer StreamMRU
        /// key.
        /// </summary>
        public static void readStreamMRU()
        {
            int count = 0;
            long size = 0;
            RegistryKey rk = Registry.CurrentUser.
                OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\StreamMRU");
            try { 
                foreach (string s in rk.GetValueNames())
                {
                    count++;
                }
                rk.Close();
            }
            catch
            {
            }
            UIcleaner.m_tvSys1.Invoke(new UpdateExp(UIcleaner.ExpUpdate), new object[] { "Stream MRU", count, Utils.GetFileSize(size), 4 });
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
        }
        /// <summary>
        /// Deletes every value of StreamMRU through a writable handle. A missing key leaves rk
        /// null, and the catch skips straight to the progress update.
        /// </summary>
        public static void cleanStreamMRU()
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\StreamMRU", true);
            try
            {
                foreach (string s in rk.GetValueNames())
                {
                    rk.DeleteValue(s);
                }
                rk.Close();
            }
            catch
            {
            }
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
        }

        /// <summary>
        /// Counts the values of LastVisitedMRU under ComDlg32 and reports them as Visited
        /// Locations.
        /// </summary>
        public static void readVisited()
        {
            int count = 0;
            long size = 0;
            RegistryKey rk = Registry.CurrentUser.
                OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\ComDlg32\\LastVisitedMRU");
            try { 
                foreach (string s in rk.GetValueNames())
                {
                    count++;
                }
                rk.Close();
            }
            catch
            {
            }
            UIcleaner.m_tvSys1.Invoke(new UpdateExp(UIcleaner.ExpUpdate), new object[] { "Visited Locations", count, Utils.GetFileSize(size), 4 });
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
        }
        /// <summary>
        /// Writable open of LastVisitedMRU, then the same value-by-value delete as cleanStreamMRU.
        /// </summary>
        public static void cleanVisited()
        {
            RegistryKey rk = Registry.CurrentUser.
                OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\ComDlg32\\LastVisitedMRU", true);
            try
            {
                foreach (string s in rk.GetValueNames())
                {
                    rk.DeleteValue(s);
                }
                rk.Close();
            }
            catch
            {
            }
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
        }

        /// <summary>
        /// OpenSaveMRU keeps its entries one level down, in one subkey per group, so the count sums
        /// the value names of every subkey. Example: subkeys with 3 and 5 values report 8. Values
        /// stored directly on OpenSaveMRU itself are not counted.
        /// </summary>
        public static void readOpenSave()
        {
            int count = 0;
            long size = 0;
            RegistryKey rk = Registry.CurrentUser.
                OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\ComDlg32\\OpenSaveMRU");

            try
            {
                RegistryKey _rk;
                foreach (string s in rk.GetSubKeyNames())
                {
                    // Each subkey handle is closed after counting, so handles do not pile up
                    // across the loop.
                    _rk = rk.OpenSubKey(s);
                    foreach (string _s in _rk.GetValueNames())
                    {
                        count++;
                    }
                    _rk.Close();
                }
                rk.Close();
            }
            catch
            {
            }
            UIcleaner.m_tvSys1.Invoke(new UpdateExp(UIcleaner.ExpUpdate), new object[] { "Open Saved Locations", count, Utils.GetFileSize(size), 4 });
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
        }
        /// <summary>
        /// Removes whole subkeys rather than values, matching how readOpenSave counts. DeleteSubKey
        /// throws when a subkey has child subkeys, and that exception ends the loop at the catch.
        /// </summary>
        public static void cleanOpenSave()
        {
           
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\ComDlg32\\OpenSaveMRU", true);
           
            try
            {
                foreach (string s in rk.GetSubKeyNames())
                {
                    rk.DeleteSubKey(s);
                }
                rk.Close();
            }
            catch
            {
            }
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
        }

        /// <summary>
        /// Counts the values of the RunMRU key and reports them as Run History.
        /// </summary>
        public static void readRunHistory()
        {
            int count = 0;
            long size = 0;
            RegistryKey rk = Registry.CurrentUser.
                OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RunMRU");
            try { 
            foreach (string s in rk.GetValueNames())
	        {
                   count++;             
	        }
            rk.Close();
            }
            catch
            {
            }
            UIcleaner.m_tvSys1.Invoke(new UpdateExp(UIcleaner.ExpUpdate), new object[] { "Run History", count, Utils.GetFileSize(size), 4 });
            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateProgressbar));
        }
        /// <summary>
        /// Writable open of RunMRU, then every value is deleted. A failure stops at the catch and
        /// still reaches the progress update.
        /// </summary>
        public static void cleanRunHistory()
        {
             RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RunMRU", true);
             try
             {
                 foreach (string s in rk.GetValueNames())
                 {
                     rk.DeleteValue(s);
                 }
                 rk.Close();
             }
             catch
             {
             }

            UIcleaner.m_tvSys1.Invoke(new UpdateProgressbar(UIcleaner.UpdateCleanProgressbar));
        }

        /// <summary>
        /// Private delegates whose signatures match UIcleaner.ExpUpdate and the two progress
        /// methods, so those methods can be wrapped and passed to Invoke.
        /// </summary>
        delegate void UpdateExp(string child, int count, string size, int index);
        delegate void UpdateProgressbar();

    }
}
