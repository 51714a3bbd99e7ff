/*
 * Forces a full garbage collection and, on Windows NT-family systems, asks the OS to trim the
 * process working set. Any exception is swallowed.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace DaldaRen.Tools
{
	/// <summary>
	/// 释放.NET内存.
	/// </summary>
	public class MemoryManager
	{
		[DllImport("kernel32.dll", ExactSpelling=true, CharSet=CharSet.Ansi, SetLastError=true)]
		private static extern int SetProcessWorkingSetSize(IntPtr process, int minimumWorkingSetSize, int maximumWorkingSetSize);

		///<summary>
		///清理垃圾
		///</summary>
		public static void FlushMemory()
		{
			try
			{
				GC.Collect();
				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				{
					// Passing -1 for both sizes tells Windows to remove as many pages as it can
					// from the working set.
					SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, -1, -1);
				}
			}
			catch {}
		}
	}
}
