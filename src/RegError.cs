/*
 * Plain holder pairing a registry key with a value name and two type strings.
 */
using System.Windows.Forms;
using Microsoft.Win32;

namespace syteren
{
    class RegError
    {
        public RegistryKey hKey;
        public string Value;
        public string type;
        public string errtype;
        public RegError()
        {
        }
    }
}
