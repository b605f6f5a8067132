/*
 * Reads and writes Windows registry values for shell, crash, shutdown and storage settings, mostly
 * in pairs: a check method returns the current state as a string, and a set method writes a new
 * one, usually passing an int status straight through as a DWORD. The check methods for
 * Policies\Explorer values create the Explorer subkey when it is missing, and the DisallowRun
 * checks also create DisallowRun. Several set methods open those paths directly, so on a machine
 * where they don't exist yet the matching check has to run first. The DisallowRun methods share
 * m_copyList, which each clears and refills from the listed value data before testing or adding
 * program names. Failures are mostly caught: check methods with a try block show a warning box and
 * return an empty string, while many set methods swallow exceptions without any message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;

namespace syteren
{
    class tweak
    {
        /// <summary>
        /// Scratch list shared by every DisallowRun method. Each call clears it before filling it
        /// from the DisallowRun value data, so its contents only describe the most recent call and
        /// must not be relied on between calls.
        /// </summary>
        private static List<string> m_copyList = new List<string>();

        /// <summary>
        /// Returns the Administrator entry of the UserList key as a string. Checking has a side
        /// effect: when the entry is absent it is first written as DWORD 0, so the read that
        /// follows always finds a value.
        /// </summary>
        public static string checkAdminshow() {
            Object admin = null;	
			try 
			{
                // The key is opened writable because of the SetValue below. A missing UserList key
                // leaves key null, and the resulting exception lands in the catch, which shows the
                // warning and returns an empty string.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon\SpecialAccounts\UserList", true);
                if (!Utils.ValueNameExists(key.GetValueNames(), "Administrator"))
                {
                    key.SetValue("Administrator", 0);
                }
                admin = key.GetValue("Administrator");
                key.Close();
			}
            catch
            {
                MessageBox.Show("This setting not available in this PC!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return string.Empty;
			}
			return admin.ToString();
		}

        /// <summary>
        /// Writes status unchanged as the Administrator DWORD. Failures such as a missing key or
        /// denied HKLM access only show the warning box.
        /// </summary>
        public static void showAdminaccount(int status)
        {
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon\SpecialAccounts\UserList", true);
                key.SetValue("Administrator", status);
                key.Close();
            }
            catch
            {
                MessageBox.Show("This setting not available in this PC!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Maps FontSmoothingType to "1" or "0": a stored 2 gives "1", while 0 or 1 gives "0".
        /// There is no try block, so a missing key or value, or data that is not a DWORD, raises an
        /// exception to the caller.
        /// </summary>
        public static string checkClearType() {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop");
            Object m = key.GetValue("FontSmoothingType");
            key.Close();
            // The unboxing cast only succeeds for DWORD data, since a DWORD is read back as a
            // boxed int.
            if ((int)m > 1) {
                return "1";
            }
            return "0";
        }

        /// <summary>
        /// Only status 1 writes anything, setting FontSmoothingType to 2. Any other status, such as
        /// 0, leaves the stored value as it was.
        /// </summary>
        public static void setClearType(int status)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop", true);
            if (status == 1)
            {
                key.SetValue("FontSmoothingType", 2);
            }
            key.Close();
        }

        /// <summary>
        /// AutoReboot as a string, such as "1" for the DWORD autoRebootCrash writes; null when it
        /// is missing.
        /// </summary>
        public static string checkautoReboot()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\CrashControl");
            Object a = key.GetValue("AutoReboot");
            key.Close();
            return a == null ? null : a.ToString();
        }

        /// <summary>
        /// Writes status as the AutoReboot DWORD under CrashControl. There is no try block, so a
        /// missing key or a lack of HKLM write access raises an exception to the caller.
        /// </summary>
        public static void autoRebootCrash(int status)
        {	
			RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\CrashControl", true);
            key.SetValue("AutoReboot", status);
            key.Close();
		}

        /// <summary>
        /// Reports only whether a value named ThumbnailSize exists, whatever its data, so a stored
        /// 96 still gives true.
        /// </summary>
        public static Boolean checkThumbnail() {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer");
            bool exists = Utils.ValueNameExists(key.GetValueNames(), "ThumbnailSize");
            key.Close();
            if (exists)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes ThumbnailSize as DWORD 256, which makes checkThumbnail return true from then on.
        /// </summary>
        public static void makebiggerThumbnail() {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer", true);
            key.SetValue("ThumbnailSize",256);
            key.Close();
        }

        /// <summary>
        /// Returns DoReport as a string. A missing key or value raises an exception to the caller,
        /// because nothing here catches it.
        /// </summary>
        public static string checkErrreport() {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\PCHealth\ErrorReporting");
            Object c = key.GetValue("DoReport");
            key.Close();
            return c.ToString();
        }

        /// <summary>
        /// Writes status as the DoReport DWORD, which checkErrreport then returns as text, for
        /// example 1 becomes "1".
        /// </summary>
        public static void reportErrOnceCrash(int status) {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\PCHealth\ErrorReporting", true);
            key.SetValue("DoReport", status);
            key.Close();
        }

        /// <summary>
        /// Returns AutoRun under the Cdrom service key as text. A missing key or value throws
        /// inside the try, so the result is an empty string with no message.
        /// </summary>
        public static string checkAutoplay()
        {
            Object autoPlay = null;
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Cdrom");
                autoPlay = key.GetValue("AutoRun");
                key.Close();
                return autoPlay.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The key is opened outside the try, but a missing Cdrom key only yields null here. The
        /// SetValue inside the try then fails, and the warning is shown.
        /// </summary>
        public static void setAutoplay(int status)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Cdrom", true);
                try
                {
                    key.SetValue("AutoRun", status);
                    key.Close();
                }
                catch
                {
                    MessageBox.Show("This setting not available in this PC!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
        }

        public static void checkRecycle() {
        }

        /// <summary>
        /// Writes NoTrayItemsDisplay under HKCU Explorer itself. setNotrayIcon and checkNotrayIcon
        /// use the Policies\Explorer subkey instead, so the two pairs read and write separate
        /// values.
        /// </summary>
        public static void DisplayNotificationIcons(int status)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer", true);
            key.SetValue("NoTrayItemsDisplay", status);
            key.Close();
        }

        /// <summary>
        /// Opens the key writable even though it only reads. A missing Explorer key raises an
        /// exception to the caller.
        /// </summary>
        public static string checkDisplayNotificationIcons()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer", true);
            Object value = key.GetValue("NoTrayItemsDisplay");
            key.Close();
            // "0" when the value was never set, as the Policies checks give.
            return value == null ? "0" : value.ToString();
        }

        /// <summary>
        /// The number after the highest numbered value name in DisallowRun, 1 when there is none,
        /// so a new entry never reuses the name of one still listed.
        /// </summary>
        private static int NextDisallowName(RegistryKey k)
        {
            int next = 1;
            foreach (string name in k.GetValueNames())
            {
                int n;
                // Names that are not integers are skipped. With names "a" and "2" the result is 3;
                // with only "a" it stays 1.
                if (int.TryParse(name, out n) && n >= next)
                    next = n + 1;
            }
            return next;
        }

        /// <summary>
        /// Returns "1" only when Utils.checkDuplicate reports all three browser names in the
        /// DisallowRun data, and "0" otherwise. The check does not look at the DisallowRun flag
        /// stored in Explorer. It creates Explorer and DisallowRun when missing, which
        /// setDisallowBrowsers depends on.
        /// </summary>
        public static string checkDisallowBrowsers()
        {
			try
			{
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies", true);
				RegistryKey k = null;
				RegistryKey kk = null;
                m_copyList.Clear();
                // Subkey names are passed to the same helper used for value names, to test whether
                // Explorer already exists before deciding between creating and opening it.
                if (!Utils.ValueNameExists(key.GetSubKeyNames(), "Explorer"))
                {
                    k = key.CreateSubKey("Explorer");
                }
                else
                {
                    k = key.OpenSubKey("Explorer", true);
                }
				if ( !Utils.ValueNameExists(k.GetSubKeyNames(), "DisallowRun" ))
				{
					kk = k.CreateSubKey( "DisallowRun" );
				}
				else
				{
					kk = k.OpenSubKey( "DisallowRun", true);
                }
                foreach (string kName in kk.GetValueNames())
                {
                    // The unnamed default value has an empty name and is skipped. Every other
                    // entry's data is cast to string.
                    if (!string.IsNullOrEmpty(kName))
                    {
                        m_copyList.Add((string)kk.GetValue(kName));
                    }
                }
                kk.Close(); k.Close(); key.Close();
                // Each of the three names must be found for "1". A list holding only chrome.exe
                // and firefox.exe gives "0".
                if (Utils.checkDuplicate(m_copyList, "firefox.exe") && Utils.checkDuplicate(m_copyList, "chrome.exe") && Utils.checkDuplicate(m_copyList, "IEXPLORE.EXE"))
                {
                    return "1";
                }
                return "0";
			}
			catch
            {
                MessageBox.Show("Do Not Allow browser Fails to gerate!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return string.Empty;
			}
		}

        /// <summary>
        /// Status 1 appends any missing browser names to DisallowRun. Any other status deletes
        /// every entry whose data matches one of the browsers. Both paths also write the
        /// DisallowRun flag in Explorer as 1. If Explorer or DisallowRun does not exist, the null
        /// key throws, and the empty catch hides the failure, so checkDisallowBrowsers must have
        /// run first.
        /// </summary>
        public static void setDisallowBrowsers(int status)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer", true);
                RegistryKey k = key.OpenSubKey("DisallowRun", true);
                // Sets the DisallowRun flag on the Explorer key itself, not inside the subkey of
                // the same name. The flag is written as 1 even when status asks for removal.
                key.SetValue("DisallowRun", 1);
                m_copyList.Clear();
                foreach (string kName in k.GetValueNames())
                {
                    if (!string.IsNullOrEmpty(kName))
                    {
                        m_copyList.Add((string)k.GetValue(kName));
                    }
                }
                // New value names continue after the highest numbered one, so none is reused even
                // when earlier removals left gaps. With entries "1" and "3", the added names are
                // "4", "5", "6".
                int j = NextDisallowName(k);
                if (status == 1)
                {
                    // Each add is guarded against an existing entry and pushes the name into
                    // m_copyList, so a second call with status 1 adds nothing new.
                    if (!Utils.checkDuplicate(m_copyList, "firefox.exe"))
                    {
                        k.SetValue(j.ToString(), "firefox.exe");
                        m_copyList.Add("firefox.exe"); j++;
                    }
                    if (!Utils.checkDuplicate(m_copyList, "chrome.exe"))
                    {
                        k.SetValue(j.ToString(), "chrome.exe");
                        m_copyList.Add("chrome.exe"); j++;
                    }
                    if (!Utils.checkDuplicate(m_copyList, "IEXPLORE.EXE"))
                    {
                        k.SetValue(j.ToString(), "IEXPLORE.EXE");
                        m_copyList.Add("IEXPLORE.EXE"); j++;
                    }
                }
                else
                {
                    // GetValueNames returns an array, so deleting values inside this loop does not
                    // disturb the enumeration.
                    foreach (string kName in k.GetValueNames())
                    {
                        if (!string.IsNullOrEmpty(kName))
                        {
                            String Brow = (string)k.GetValue(kName);
                            // Contains is case-sensitive and matches substrings. "firefox" removes
                            // any data that contains it, while "iexplore.exe" in lower case would
                            // stay.
                            if (Brow.Contains("firefox") || Brow.Contains("chrome.exe") || Brow.Contains("IEXPLORE"))
                            {
                                k.DeleteValue(kName);
                            }
                        }
                    }
                }
                k.Close(); key.Close();
            }
            catch
            {
            }
		}

        /// <summary>
        /// Same flow as checkDisallowBrowsers, but the result is "1" when regedit.exe is among the
        /// DisallowRun data. Like that method, it creates Explorer and DisallowRun when they are
        /// missing, so setDisallowRegedit can open them.
        /// </summary>
        public static string checkDisallowRegEdit()
        {
			try
			{
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies", true);
				RegistryKey k = null;
				RegistryKey kk = null;
				m_copyList.Clear();
                if (!Utils.ValueNameExists(key.GetSubKeyNames(), "Explorer"))
                {
                    k = key.CreateSubKey("Explorer");
                }
                else
                {
                    k = key.OpenSubKey("Explorer", true);
                }
				if ( !Utils.ValueNameExists(k.GetSubKeyNames(), "DisallowRun" ))
				{
					kk = k.CreateSubKey( "DisallowRun" );
				}
				else
				{ 
					kk = k.OpenSubKey( "DisallowRun", true);
				}
				foreach (string kName in kk.GetValueNames())
				{
					if (!string.IsNullOrEmpty(kName))
					{
						m_copyList.Add((string)kk.GetValue(kName));
					}
				}
                kk.Close(); k.Close(); key.Close();
                if (Utils.checkDuplicate(m_copyList, "regedit.exe"))
                {
                    return "1";
                }
                return "0";
			}
			catch
            {
                MessageBox.Show("Do Not Allow regedit Fails to gerate!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return string.Empty;
			}
		}

        /// <summary>
        /// Status 1 adds regedit.exe under the next free numbered name. Any other status deletes
        /// each entry whose data contains "regedit.exe". The Explorer DisallowRun flag is set to 1
        /// in both cases, and missing keys fail silently.
        /// </summary>
        public static void setDisallowRegedit(int status)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer", true);
                RegistryKey k = key.OpenSubKey("DisallowRun", true);
                key.SetValue("DisallowRun", 1);
                m_copyList.Clear();
                foreach (string kName in k.GetValueNames())
                {
                    if (!string.IsNullOrEmpty(kName))
                    {
                        m_copyList.Add((string)k.GetValue(kName));
                    }
                }
                // Numbering continues after the highest numbered name, as in setDisallowBrowsers.
                int j = NextDisallowName(k);
                if (status == 1)
                {
                    // The duplicate check keeps a second call from adding a second regedit.exe
                    // entry.
                    if (!Utils.checkDuplicate(m_copyList, "regedit.exe"))
                    {
                        k.SetValue(j.ToString(), "regedit.exe");
                        m_copyList.Add("regedit.exe"); j++;
                    }
                }
                else
                {
                    foreach (string kName in k.GetValueNames())
                    {
                        if (!string.IsNullOrEmpty(kName))
                        {
                            String reged = (string)k.GetValue(kName);
                            // Matching is case-sensitive, so data written as "REGEDIT.EXE" is not
                            // removed.
                            if (reged.Contains("regedit.exe"))
                            {
                                k.DeleteValue(kName);
                            }
                        }
                    }
                }
                k.Close(); key.Close();
            }
            catch{}
		}

        /// <summary>
        /// Creates Policies\Explorer if absent, so SetNoClose can open it later. Returns NoClose as
        /// text, or "0" when the value is not there.
        /// </summary>
        public static string checkNoClose()
        {
			try
			{
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies", true);
                Object value = null;
                RegistryKey k = null;
                if (!Utils.ValueNameExists(key.GetSubKeyNames(), "Explorer"))
                {
                    k = key.CreateSubKey("Explorer");
                }
                else
                {
                    k = key.OpenSubKey("Explorer", true);
                }
                // Testing for the name before reading separates "never set" from a set value, so
                // an absent value reads as "0" instead of throwing on null.
                if (Utils.ValueNameExists(k.GetValueNames(), "NoClose"))
                {
                    value = k.GetValue("NoClose");
                    return value.ToString();
                }
				return "0";
			}
			catch
            {
                MessageBox.Show("Hide shutdown Fails to gerate!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return string.Empty;
			}
		}

        /// <summary>
        /// Writes status as the NoClose DWORD. A missing Policies\Explorer key makes this a silent
        /// no-op because the catch is empty.
        /// </summary>
        public static void SetNoClose(int status)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer", true);
                key.SetValue("NoClose", status);
                key.Close();
            }
            catch
            {
            }
		}

        /// <summary>
        /// Same create-then-read pattern as checkNoClose, applied to NoStartMenuMorePrograms, with
        /// "0" when the value is absent.
        /// </summary>
        public static string checkStartMenuPrograms()
        {
			try
			{
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies", true);
                Object value = null;
                RegistryKey k = null;
                if (!Utils.ValueNameExists(key.GetSubKeyNames(), "Explorer"))
                {
                    k = key.CreateSubKey("Explorer");
                }
                else
                {
                    k = key.OpenSubKey("Explorer", true);
                }
                if (Utils.ValueNameExists(k.GetValueNames(), "NoStartMenuMorePrograms"))
                {
                    value = k.GetValue("NoStartMenuMorePrograms");
                    return value.ToString();
                }
				return "0";
			}
			catch
            {
                MessageBox.Show("Hide start menu program Fails to gerate!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return string.Empty;
			}
		}

        /// <summary>
        /// Writes NoStartMenuMorePrograms and ignores every failure, including a missing Explorer
        /// key.
        /// </summary>
        public static void setStartMenuPrograms(int status)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer", true);
                key.SetValue("NoStartMenuMorePrograms",status);
                key.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns AutoEndTasks, first writing it as the string "0" when absent. Because of the as
        /// cast, data stored as a DWORD reads back as null rather than text. Any failure leaves the
        /// initial empty string.
        /// </summary>
        public static string checkNonreponse()
        {
            String NonReponse = "";
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop", true);
                if (!Utils.ValueNameExists(key.GetValueNames(), "AutoEndTasks"))
                {
                    key.SetValue("AutoEndTasks", "0");
                }
                NonReponse = key.GetValue("AutoEndTasks") as string;
                key.Close();
            }
            catch
            {
            }
            return NonReponse;
		}

        /// <summary>
        /// status is stored as AutoEndTasks as given. "1", as checkNonreponse reads it, selects the
        /// short timeouts: 10000 ms = 10 s for apps and services at shutdown. Any other
        /// status uses 20000 ms = 20 s.
        /// </summary>
        public static void closeNonreponse(String status)
        {
            try
			{
				RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop", true);
                // Both keys are opened before any write. A null HKLM key only fails at the service
                // timeout write, after AutoEndTasks and the two desktop values have already been
                // stored, so those earlier writes remain.
                RegistryKey k = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control", true);
                key.SetValue("AutoEndTasks", status);
                // The comparison is exact string equality, so " 1" or "true" takes the 20 s
                // branch.
                if (status == "1")
                {
                    key.SetValue("WaitToKillAppTimeout","10000");
                    // HungAppTimeout is 5000 ms in both branches, so only the two wait-to-kill
                    // timeouts depend on status.
                    key.SetValue("HungAppTimeout","5000");
                    k.SetValue("WaitToKillServiceTimeout","10000");
                }
                else
                {
                    // Here the two desktop timeouts are passed as ints and so are stored as
                    // DWORDs, while the service timeout and the other branch's values are stored
                    // as strings.
                    key.SetValue("WaitToKillAppTimeout",20000);
                    key.SetValue("HungAppTimeout", 5000);
                    k.SetValue("WaitToKillServiceTimeout","20000");
                }
				key.Close();
                k.Close();
			}
			catch
            {
                MessageBox.Show("This setting not available in this PC!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

        /// <summary>
        /// Reads NoTrayItemsDisplay from Policies\Explorer, creating Explorer first if needed, and
        /// returns "0" when the value is absent.
        /// </summary>
        public static string checkNotrayIcon()
        {
			try
			{
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies", true);
                Object value = null;
                RegistryKey k = null;
                if (!Utils.ValueNameExists(key.GetSubKeyNames(), "Explorer"))
                {
                    k = key.CreateSubKey("Explorer");
                }
                else
                {
                    k = key.OpenSubKey("Explorer", true);
                }
                if (Utils.ValueNameExists(k.GetValueNames(), "NoTrayItemsDisplay"))
                {
                    value = k.GetValue("NoTrayItemsDisplay");
                    return value.ToString();
                }
				return "0";
			}
			catch
            {
                MessageBox.Show("Hide Notification Fails to gerate!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return string.Empty;
			}
		}

        /// <summary>
        /// Writes the Policies\Explorer NoTrayItemsDisplay value. This is separate from the
        /// Explorer value that DisplayNotificationIcons writes.
        /// </summary>
        public static void setNotrayIcon(int value)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer", true);
                key.SetValue("NoTrayItemsDisplay", value);
                key.Close();
            }
            catch
            {
            }
		}

        /// <summary>
        /// Same create-then-read pattern for NoDesktop, with "0" when the value is unset and an
        /// empty string plus a warning on failure.
        /// </summary>
        public static string checkNoDesktop()
        {
			try
			{
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies", true);
                Object value = null;
                RegistryKey k = null;
                if (!Utils.ValueNameExists(key.GetSubKeyNames(), "Explorer"))
                {
                    k = key.CreateSubKey("Explorer");
                }
                else
                {
                    k = key.OpenSubKey("Explorer", true);
                }
                if (Utils.ValueNameExists(k.GetValueNames(), "NoDesktop"))
                {
                    value = k.GetValue("NoDesktop");
                    return value.ToString();
                }
				return "0";
			}
			catch
            {
                MessageBox.Show("Hide desktop Fails to gerate!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return string.Empty;
			}
		}

        /// <summary>
        /// Writes NoDesktop as given. Failures are caught and produce no message.
        /// </summary>
        public static void setNoDesktop(int value)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer", true);
                key.SetValue("NoDesktop", value);
                key.Close();
            }
            catch
            {
            }
		}

        /// <summary>
        /// Reads NukeOnDelete from the HKLM BitBucket key. When BitBucket is missing, it creates
        /// the key and writes 0 first, so a fresh key reads "0". If the key exists without the
        /// value, delete stays null, ToString throws, and the catch returns an empty string after
        /// the warning.
        /// </summary>
        public static string checkDelete()
        {
			Object delete = null;
			try
			{
				RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer", true);
				RegistryKey k = null;
				if (!Utils.ValueNameExists(key.GetSubKeyNames(), "BitBucket"))
				{
					k = key.CreateSubKey("BitBucket");
					k.SetValue("NukeOnDelete", 0);
					delete = k.GetValue("NukeOnDelete");
				}
				else
				{
					// Reopens BitBucket by its full path from the root instead of through key. The
					// effect is the same writable handle.
					k = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\BitBucket", true);
					delete = k.GetValue("NukeOnDelete");
				}
				key.Close();
				k.Close();
				return delete.ToString();
			}
			catch 
            {
                MessageBox.Show("Permanent delete Fails to gerate!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return string.Empty;
			}
		}

        /// <summary>
        /// Reads NukeOnDelete from each per-volume subkey. The result is the value of the last
        /// subkey enumerated, or an empty string when the Volume key is missing or has none.
        /// </summary>
        public static string checkVistaDelete()
        {
            Object delete = null;
			try
			{
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\BitBucket\Volume", true);
                RegistryKey keyR = null;
                foreach (string StartGUID in key.GetSubKeyNames())
                {
                    keyR = key.OpenSubKey( StartGUID );
                    delete = keyR.GetValue("NukeOnDelete");
                    keyR.Close();
                }
                key.Close();
            }
			catch
            {
                MessageBox.Show("Permanent delete Fails to gerate!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			// Empty, so the row is left out, when no volume gave a value.
			return Convert.ToString(delete);
		}
		
		/// <summary>
		/// Writes status as NukeOnDelete into every per-volume subkey under HKCU. The
		/// GetSubKeyNames call sits inside the try, so a missing Volume key, which leaves key null,
		/// ends in the warning. A failure part way leaves earlier volumes already changed.
		/// </summary>
		public static void VistaDelete(int status)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\BitBucket\Volume", true);
            RegistryKey keyR = null;
			try
            {
                foreach (string StartGUID in key.GetSubKeyNames())
                {
                    keyR = key.OpenSubKey( StartGUID, true );
                    keyR.SetValue("NukeOnDelete", status);
                    keyR.Close();
                }
                key.Close();
			}
            catch
            {
                MessageBox.Show("This setting not available in this PC!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

        /// <summary>
        /// Writes NukeOnDelete on the HKLM BitBucket key that checkDelete creates when missing. A
        /// null key throws inside the try and shows the warning.
        /// </summary>
        public static void permanentDelete(int status)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\BitBucket", true);
            try
            {
                key.SetValue("NukeOnDelete", status);
                key.Close();
            }
            catch
            {
                MessageBox.Show("This setting not available in this PC!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
		}

        /// <summary>
        /// Reads NoViewOnDrive from Policies\Explorer, creating Explorer if needed. Returns "0"
        /// when unset or an empty string after a warning.
        /// </summary>
        public static string checkSysDriveView()
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies", true);
                Object value = null;
                RegistryKey k = null;
                if (!Utils.ValueNameExists(key.GetSubKeyNames(), "Explorer"))
                {
                    k = key.CreateSubKey("Explorer");
                }
                else
                {
                    k = key.OpenSubKey("Explorer", true);
                }
                if (Utils.ValueNameExists(k.GetValueNames(), "NoViewOnDrive"))
                {
                    value = k.GetValue("NoViewOnDrive");
                    return value.ToString();
                }
                return "0";
            }
            catch
            {
                MessageBox.Show("Do Not Allow program drives fail to gerate!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return string.Empty;
            }
        }

        /// <summary>
        /// Stores value unchanged as NoViewOnDrive. Any failure is ignored.
        /// </summary>
        public static void SetSysDriveView(int value)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer", true);
                key.SetValue("NoViewOnDrive", value);
                key.Close();
            }
            catch
            {
            }
		}

        /// <summary>
        /// Same create-then-read pattern for NoControlPanel, with "0" when the value is absent.
        /// </summary>
        public static string checkControlPanel()
        {
			try
			{
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies", true);
                Object value = null;
                RegistryKey k = null;
                if (!Utils.ValueNameExists(key.GetSubKeyNames(), "Explorer"))
                {
                    k = key.CreateSubKey("Explorer");
                }
                else
                {
                    k = key.OpenSubKey("Explorer", true);
                }
                if (Utils.ValueNameExists(k.GetValueNames(), "NoControlPanel"))
                {
                    value = k.GetValue("NoControlPanel");
                    return value.ToString();
                }
				return "0";
			}
			catch
            {
                MessageBox.Show("Do Not Allow Control panel fails to gerate!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return string.Empty;
			}
		}

        /// <summary>
        /// Writes NoControlPanel as given and ignores every failure.
        /// </summary>
        public static void setControlPanel(int value)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer", true);
                key.SetValue("NoControlPanel", value);
                key.Close();
            }
            catch
            {
            }
		}

        /// <summary>
        /// Reads WriteProtect under StorageDevicePolicies. When that key is missing, it creates the
        /// key and writes 0, so the first check on a machine returns "0". An existing key without
        /// the value makes ToString throw, which ends in the warning and an empty string.
        /// </summary>
        public static string checkUSB()
        {
            Object writeProtect = null;
			try
			{
                RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control", true);
                RegistryKey k = null;
                if (!Utils.ValueNameExists(key.GetSubKeyNames(), "StorageDevicePolicies"))
                {
                    k = key.CreateSubKey("StorageDevicePolicies");
                    k.SetValue("WriteProtect", 0);
                    writeProtect = k.GetValue("WriteProtect");
                }
                else
                {
                    k = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\StorageDevicePolicies", true);
                    writeProtect = k.GetValue("WriteProtect");
                }
                k.Close(); key.Close();
                return writeProtect.ToString();
			}
			catch 
            {
                MessageBox.Show("Do not use USB Fails to gerate!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return string.Empty;
			}
		}
		
		/// <summary>
		/// Needs StorageDevicePolicies to exist, which checkUSB guarantees. A null key throws
		/// inside the try and shows the warning.
		/// </summary>
		public static void protectUSB(int status)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\StorageDevicePolicies", true);
            try
            {
                key.SetValue("WriteProtect", status);
                key.Close();
            }
            catch
            {
                MessageBox.Show("This setting not available in this PC!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
		}

        /// <summary>
        /// Reads NoDriveTypeAutoRun from Policies\Explorer as text, creating Explorer first, and
        /// returns "0" when the value is absent.
        /// </summary>
        public static string checkAutoRunAllDrives()
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies", true);
                Object value = null;
                RegistryKey k = null;
                if (!Utils.ValueNameExists(key.GetSubKeyNames(), "Explorer"))
                {
                    k = key.CreateSubKey("Explorer");
                }
                else
                {
                    k = key.OpenSubKey("Explorer", true);
                }
                if (Utils.ValueNameExists(k.GetValueNames(), "NoDriveTypeAutoRun"))
                {
                    value = k.GetValue("NoDriveTypeAutoRun");
                    return value.ToString();
                }
                return "0";
            }
            catch
            {
                MessageBox.Show("Autorun Fails to gerate!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes NoDriveTypeAutoRun as given and ignores every failure.
        /// </summary>
        public static void setAutoRunAllDrives(int value)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer", true);
                key.SetValue("NoDriveTypeAutoRun", value);
                key.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns "1" when wmplayer.exe is among the DisallowRun data, creating Explorer and
        /// DisallowRun along the way as the other DisallowRun checks do.
        /// </summary>
        public static string checkDisallowPlayers()
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies", true);
                RegistryKey k = null;
                RegistryKey kk = null;
                m_copyList.Clear();
                if (!Utils.ValueNameExists(key.GetSubKeyNames(), "Explorer"))
                {
                    k = key.CreateSubKey("Explorer");
                }
                else
                {
                    k = key.OpenSubKey("Explorer", true);
                }
                if (!Utils.ValueNameExists(k.GetSubKeyNames(), "DisallowRun"))
                {
                    kk = k.CreateSubKey("DisallowRun");
                }
                else
                {
                    kk = k.OpenSubKey("DisallowRun", true);
                }
                foreach (string kName in kk.GetValueNames())
                {
                    if (!string.IsNullOrEmpty(kName))
                    {
                        m_copyList.Add((string)kk.GetValue(kName));
                    }
                }
                kk.Close(); k.Close(); key.Close();
                if (Utils.checkDuplicate(m_copyList, "wmplayer.exe"))
                {
                    return "1";
                }
                return "0";
            }
            catch
            {
                MessageBox.Show("Do Not Allow widow media player Fails to gerate!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return string.Empty;
            }
        }

        /// <summary>
        /// Status 1 adds wmplayer.exe once under the next free numbered name. Any other status
        /// deletes every entry whose data contains "wmplayer". The Explorer DisallowRun flag
        /// becomes 1 either way, and missing keys fail silently.
        /// </summary>
        public static void setDisallowPlayers(int status)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer", true);
                RegistryKey k = key.OpenSubKey("DisallowRun", true);
                key.SetValue("DisallowRun", 1);
                m_copyList.Clear();
                foreach (string kName in k.GetValueNames())
                {
                    if (!string.IsNullOrEmpty(kName))
                    {
                        m_copyList.Add((string)k.GetValue(kName));
                    }
                }
                // Numbering continues after the highest numbered name. With "1", "2" and "5",
                // the new name is "6".
                int j = NextDisallowName(k);
                if (status == 1)
                {
                    if (!Utils.checkDuplicate(m_copyList, "wmplayer.exe"))
                    {
                        k.SetValue(j.ToString(), "wmplayer.exe");
                        m_copyList.Add("wmplayer.exe"); j++;
                    }
                }
                else
                {
                    foreach (string kName in k.GetValueNames())
                    {
                        if (!string.IsNullOrEmpty(kName))
                        {
                            String Play = (string)k.GetValue(kName);
                            // The match is a case-sensitive substring test, so any entry
                            // containing "wmplayer", with or without ".exe", is removed.
                            if (Play.Contains("wmplayer"))
                            {
                                k.DeleteValue(kName);
                            }
                        }
                    }
                }
                k.Close(); key.Close();
            }
            catch
            {
            }
		}

	}
}
