/*
 * Points Regedit at a registry key by storing it, prefixed with "My Computer\", as the LastKey
 * value in Regedit's applet settings under HKCU.
 */
using Microsoft.Win32;

namespace syteren
{
    class shellUtilities
    {
        //HKEY_CLASSES_ROOT
        //  HKEY_CURRENT_USER
        //          LastKey = My Computer\HKEY_CLASSES_ROOT
        public static void LoadKey2Regedit(string key)
        {
            RegistryKey MyReg = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Applets\Regedit");
            MyReg.SetValue("LastKey", "My Computer\\" + key);
            MyReg.Close();
        }

    }
}
