/*
 * Builds the lines of a system-information display from the HKLM registry and the Environment
 * class. Each getter substitutes a fallback text when its value is missing or empty, and the
 * private reader returns null both for an absent key and for a value that is not a string.
 */
using System;
using Microsoft.Win32;

namespace syteren
{
	/// <summary>
	/// The lines of the System Information box, from Environment and the registry.
	/// </summary>
	class systemInfo
	{
		public static string GetOSName()
		{
			string name = ReadString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");
			return string.IsNullOrEmpty(name) ? Environment.OSVersion.VersionString : name;
		}

		public static string GetOSProductType()
		{
			return Environment.Is64BitOperatingSystem ? " 64-bit" : " 32-bit";
		}

		public static string GetOSServicePack()
		{
			string sp = Environment.OSVersion.ServicePack;
			return string.IsNullOrEmpty(sp) ? "No Service Pack" : sp;
		}

		public static string GetProcessorInfo()
		{
			string name = ReadString(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString");
			if (string.IsNullOrEmpty(name))
				name = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
			// Example: 8 logical processors and the name "  Intel Core i5 " give "8 x Intel Core
			// i5", with the padding trimmed.
			return Environment.ProcessorCount + " x " + (string.IsNullOrEmpty(name) ? "processor" : name.Trim());
		}

		private static string ReadString(string subkey, string valueName)
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(subkey);
			if (key == null)
				return null;
			string value = key.GetValue(valueName) as string;
			key.Close();
			return value;
		}
	}
}
