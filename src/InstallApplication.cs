/*
 * Plain holder for one installed program's details, set through public fields: name, registry key,
 * icon, type, uninstall command, install location.
 */
using Microsoft.Win32;
using System.Windows.Forms;



namespace syteren
{
    public class InstallApplication
    {
        public string AppName;   
        public RegistryKey regKey;
        public string IconPath;
        public string hostKeyName;

        public string AppType;
        public string UninstallString;
        public string InstallLocation;
        public InstallApplication()
        {
        }
    }
}
