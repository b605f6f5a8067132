/*
 * Turns on SeBackupPrivilege and SeRestorePrivilege in the current process token. The token is
 * opened for adjusting and querying, then each privilege name is looked up as a LUID and enabled
 * one at a time.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace syteren
{
	/// <summary>
	/// Enables the process's backup and restore privileges, which registry writes under protected
	/// keys need.
	/// </summary>
	class Permissions
	{
		private const int TOKEN_ADJUST_PRIVILEGES = 0x20;
		private const int TOKEN_QUERY = 0x8;
		private const int SE_PRIVILEGE_ENABLED = 0x2;

		/// <summary>
		/// Pack = 4 puts the 64-bit Luid right after the 4-byte count at offset 4, matching the
		/// native layout whose LUID is two 32-bit halves. The struct holds exactly one privilege.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		private struct TOKEN_PRIVILEGES
		{
			public int PrivilegeCount;
			public long Luid;
			public int Attributes;
		}

		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool OpenProcessToken(IntPtr ProcessHandle, int DesiredAccess, out IntPtr TokenHandle);

		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, out long lpLuid);

		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool AdjustTokenPrivileges(IntPtr TokenHandle, bool DisableAllPrivileges, ref TOKEN_PRIVILEGES NewState, int BufferLength, IntPtr PreviousState, IntPtr ReturnLength);

		public static void SetPrivileges()
		{
			IntPtr hToken;
			OpenProcessToken(Process.GetCurrentProcess().Handle, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, out hToken);
			SetPrivilege(hToken, "SeBackupPrivilege");
			SetPrivilege(hToken, "SeRestorePrivilege");
		}

		private static void SetPrivilege(IntPtr hToken, string privilege)
		{
			TOKEN_PRIVILEGES tp = new TOKEN_PRIVILEGES();
			tp.PrivilegeCount = 1;
			tp.Attributes = SE_PRIVILEGE_ENABLED;
			LookupPrivilegeValue(null, privilege, out tp.Luid);
			// A zero buffer length with a null previous state asks for no copy of the old
			// settings.
			AdjustTokenPrivileges(hToken, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);
		}
	}
}
