/*
 * Loads native libraries and resolves their exported functions on Windows, Linux and macOS,
 * choosing the OS call at run time. Windows uses kernel32 LoadLibraryW and GetProcAddress, and the
 * other systems use dlopen and dlsym. Resolved addresses are wrapped as managed delegates of the
 * caller's chosen type.
 */
using System;
using System.Runtime.InteropServices;

namespace PlatformAPI.Desktop.Utils
{
	internal static class FunctionLoader 
	{		
		#region Cross-platform LoadLibrary
		/// <summary>
		/// GetProcAddress exists only in an ANSI form, so ExactSpelling stops the runtime from
		/// searching for A- or W-suffixed names.
		/// </summary>
		[DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

		[DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr LoadLibraryW(string lpszLib);
		
		public static IntPtr LoadLibrary(string name)
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				return LoadLibraryW(name);
			}
			else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
			{
				return Linux.dlopen(name, 1);
			}
			else
			{
				// Any OS not matched as Windows or Linux takes this path.
				return Mac.dlopen(name, 1);
			}
		}

		public static T LoadFunction<T>(IntPtr library, string name)
		{
			// A zero handle means the library did not load; default(T) is null for delegate types,
			// so the caller's fields initialize without throwing.
			if (library == IntPtr.Zero)
			{
				return default(T);
			}

			IntPtr func;
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				func = GetProcAddress(library, name);
			}
			else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
			{
				func = Linux.dlsym(library, name);
			}
			else
			{
				func = Mac.dlsym(library, name);
			}
			// A missing symbol in a loaded library throws, unlike a missing library, which only
			// yields null delegates.
			if (func == IntPtr.Zero)
			{
				throw new EntryPointNotFoundException(name);
			}
			return Marshal.GetDelegateForFunctionPointer<T>(func);
		}
		#endregion

		#region Unix Helper Classes
		private static class Linux
		{
			/// <summary>
			/// Bound to libdl.so.2 by exact name; on a system without that file, the first call
			/// throws DllNotFoundException.
			/// </summary>
			[DllImport("libdl.so.2")]
			public static extern IntPtr dlopen(string path, int flags);

			[DllImport("libdl.so.2")]
			public static extern IntPtr dlsym(IntPtr handle, string symbol);
		}

		private static class Mac
		{
			[DllImport("/usr/lib/libSystem.dylib")]
			public static extern IntPtr dlopen(string path, int flags);

			[DllImport("/usr/lib/libSystem.dylib")]
			public static extern IntPtr dlsym(IntPtr handle, string symbol);
		}
		#endregion
	}
}
