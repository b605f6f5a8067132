namespace syteren
{
	/// <summary>
	/// Placeholder: the registry scanner's members as UIRegCleaner calls them; the scans
	/// themselves come with the registry scanner issue.
	/// </summary>
	class RegScanner
	{
		public static bool m_boolStopNow = false;
		public static int error = 0;

		public static void InitActiveX() { }
		public static void ScanActiveX() { }
		public static void InitAddRemove() { }
		public static void ScanAddRemove() { }
		public static void InitExtensions() { }
		public static void ScanExtensions() { }
		public static void InitAppPath() { }
		public static void ScanAppPath() { }
		public static void InitDlls() { }
		public static void ScanDlls() { }
		public static void InitFonts() { }
		public static void ScanFonts() { }
		public static void InitDriver() { }
		public static void ScanDriver() { }
		public static void InitHelp() { }
		public static void ScanHelpFiles() { }
		public static void InitStartup() { }
		public static void ScanStartup() { }
		public static void InitMUI() { }
		public static void ScanMUI() { }
	}
}
