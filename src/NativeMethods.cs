/*
 * Declares the user32, shell32 and kernel32 calls the panel uses for focus, global hot keys, icon
 * extraction and launching, and adds a helper that frees managed memory and then shrinks the
 * process working set.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QStarter
{
	/// <summary>
	/// Win32 calls used by the panel.
	/// </summary>
	public static class NativeMethods
	{
		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		/// <summary>
		/// modifiers takes the Win32 MOD flags (Alt 1, Ctrl 2, Shift 4); the same id is needed by
		/// UnregisterHotKey.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool RegisterHotKey(IntPtr hWnd, int id, int modifiers, Keys key);

		[DllImport("user32.dll")]
		public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

		[DllImport("user32.dll")]
		public static extern int PrivateExtractIcons(string file, int index, int cx, int cy, IntPtr[] icons, int[] ids, int count, int flags);

		[DllImport("user32.dll")]
		public static extern bool DestroyIcon(IntPtr icon);

		[DllImport("shell32.dll")]
		public static extern IntPtr ShellExecute(IntPtr hWnd, string verb, string file, string parameters, string directory, int show);

		[DllImport("kernel32.dll")]
		static extern bool SetProcessWorkingSetSize(IntPtr process, int minimumSize, int maximumSize);

		// Collects garbage, then trims the working set (Windows only).
		public static void ClearMemory()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
			if (Environment.OSVersion.Platform == PlatformID.Win32NT) {
				// Passing -1 for both sizes asks Windows to remove as many pages as it can.
				SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, -1, -1);
			}
		}
	}
}
