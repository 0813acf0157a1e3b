/*
 * Binds the Steamworks flat C API at run time. The platform's steam_api library is loaded once,
 * when the class is first touched, and each exported function is looked up by name and exposed as
 * a Cdecl delegate field. If the library fails to load, every delegate field is null and
 * IsSteamAvailable is false, so callers must check that property before invoking anything. The
 * interface functions take, as their first argument, the pointer returned by SteamUserStats or
 * SteamUser.
 */
using System;
using System.Runtime.InteropServices;

namespace PlatformAPI.Desktop.Steam
{
	internal static class SteamAPI 
	{
		#region LoadSteamLib
		/// <summary>
		/// Picks the file name by OS and, on Windows, by process bitness; an OS that is neither
		/// Windows nor Linux gets the macOS name. A library that cannot be found yields
		/// IntPtr.Zero.
		/// </summary>
		private static IntPtr LoadSteamLib()
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				if (Environment.Is64BitProcess)
				{
					return Utils.FunctionLoader.LoadLibrary("steam_api64.dll");
				}
				return Utils.FunctionLoader.LoadLibrary("steam_api.dll");
			}
			else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
			{
				return Utils.FunctionLoader.LoadLibrary("libsteam_api.so");
			}
			else
			{
				return Utils.FunctionLoader.LoadLibrary("libsteam_api.dylib");
			}
		}
		#endregion

		#region FacepunchSteamAPI Internals

		/// <summary>
		/// Determines whether Steamworks is in a state where it can be used.
		/// </summary>
		internal static bool IsSteamAvailable
		{
			// True only when LoadSteamLib got a handle; it says nothing about whether
			// SteamAPI_Init later succeeds.
			get { return steamLib != IntPtr.Zero; }
		}

		/// <summary>
		/// Must stay above every delegate field. Static initializers run in text order, and a field
		/// placed before this one would see IntPtr.Zero and stay null even when the library loads.
		/// </summary>
		private static readonly IntPtr steamLib = LoadSteamLib();

		// All interop methods are in here.

		// General Methods, Steam API 099
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal delegate bool steamapi_init();
		/// <summary>
		/// With the library loaded, a missing export throws EntryPointNotFoundException inside the
		/// static initializer. The runtime reports that as TypeInitializationException on first use
		/// of SteamAPI, and the class stays unusable for the rest of the process. MarshalAs I1
		/// reads the native result as a one-byte bool.
		/// </summary>
		internal static readonly steamapi_init Init = Utils.FunctionLoader.LoadFunction<steamapi_init>(
			SteamAPI.steamLib,
			"SteamAPI_Init"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void steamapi_runcallbacks();
		internal static readonly steamapi_runcallbacks RunCallbacks = Utils.FunctionLoader.LoadFunction<steamapi_runcallbacks>(
			SteamAPI.steamLib,
			"SteamAPI_RunCallbacks"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal delegate bool steamapi_restartappifnecessary(uint appId);
		/// <summary>
		/// Takes the unsigned app id and, like the other bool-returning delegates here, reads the
		/// result as a one-byte bool.
		/// </summary>
		internal static readonly steamapi_restartappifnecessary RestartAppIfNecessary = Utils.FunctionLoader.LoadFunction<steamapi_restartappifnecessary>(
			SteamAPI.steamLib,
			"SteamAPI_RestartAppIfNecessary"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void steamapi_shutdown();
		internal static readonly steamapi_shutdown Shutdown = Utils.FunctionLoader.LoadFunction<steamapi_shutdown>(
			SteamAPI.steamLib,
			"SteamAPI_Shutdown"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate int steamapi_gethsteampipe();
		/// <summary>
		/// Returns the pipe handle as an int; that value is the pipe argument the ManualDispatch
		/// delegates below take.
		/// </summary>
		internal static readonly steamapi_gethsteampipe SteamAPI_GetHSteamPipe = Utils.FunctionLoader.LoadFunction<steamapi_gethsteampipe>(
			SteamAPI.steamLib,
			"SteamAPI_GetHSteamPipe"
		);

		// ISteamUserStats, Steam API 099
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate IntPtr steamapi_steamuserstats();
		/// <summary>
		/// The symbol name fixes interface version 012, and this export must exist in the loaded
		/// library or type initialization fails. The pointer it returns is the cptr argument for
		/// every SteamUserStats_ delegate below.
		/// </summary>
		internal static readonly steamapi_steamuserstats SteamUserStats = Utils.FunctionLoader.LoadFunction<steamapi_steamuserstats>(
			SteamAPI.steamLib,
			"SteamAPI_SteamUserStats_v012"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal delegate bool steamapi_clearachievement(
			IntPtr cptr,
			[MarshalAs(UnmanagedType.LPStr)] string achievement
		);
		/// <summary>
		/// Achievement and stat names are marshaled as LPStr, a null-terminated
		/// single-byte-character string built from the managed string on each call.
		/// </summary>
		internal static readonly steamapi_clearachievement SteamUserStats_ClearAchievement = Utils.FunctionLoader.LoadFunction<steamapi_clearachievement>(
			SteamAPI.steamLib,
			"SteamAPI_ISteamUserStats_ClearAchievement"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal delegate bool steamapi_storestats(IntPtr cptr);
		/// <summary>
		/// Values written through the Set delegates are sent on by this call; the bool result only
		/// reports whether the store request was made.
		/// </summary>
		internal static readonly steamapi_storestats SteamUserStats_StoreStats = Utils.FunctionLoader.LoadFunction<steamapi_storestats>(
			SteamAPI.steamLib,
			"SteamAPI_ISteamUserStats_StoreStats"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal delegate bool steamapi_getachievement(
			IntPtr cptr,
			[MarshalAs(UnmanagedType.LPStr)] string achievement,
			ref bool achieved
		);
		/// <summary>
		/// The achieved flag comes back through the ref parameter; the bool return only reports
		/// whether the lookup itself worked.
		/// </summary>
		internal static readonly steamapi_getachievement SteamUserStats_GetAchievement = Utils.FunctionLoader.LoadFunction<steamapi_getachievement>(
			SteamAPI.steamLib,
			"SteamAPI_ISteamUserStats_GetAchievement"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal delegate bool steamapi_setachievement(
			IntPtr cptr,
			[MarshalAs(UnmanagedType.LPStr)] string achievement
		);
		internal static readonly steamapi_setachievement SteamUserStats_SetAchievement = Utils.FunctionLoader.LoadFunction<steamapi_setachievement>(
			SteamAPI.steamLib,
			"SteamAPI_ISteamUserStats_SetAchievement"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal delegate bool steamapi_setstati(
			IntPtr cptr,
			[MarshalAs(UnmanagedType.LPStr)] string stat,
			int nData
		);
		/// <summary>
		/// A managed int is 32 bits, matching the Int32 export this binds.
		/// </summary>
		internal static readonly steamapi_setstati SteamUserStats_SetStatInt = Utils.FunctionLoader.LoadFunction<steamapi_setstati>(
			SteamAPI.steamLib,
			"SteamAPI_ISteamUserStats_SetStatInt32"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal delegate bool steamapi_setstatf(
			IntPtr cptr,
			[MarshalAs(UnmanagedType.LPStr)] string stat,
			float fData
		);
		internal static readonly steamapi_setstatf SteamUserStats_SetStatFloat = Utils.FunctionLoader.LoadFunction<steamapi_setstatf>(
			SteamAPI.steamLib,
			"SteamAPI_ISteamUserStats_SetStatFloat"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal delegate bool steamapi_getstati(
			IntPtr cptr,
			[MarshalAs(UnmanagedType.LPStr)] string stat,
			ref int nData
		);
		/// <summary>
		/// Reads into nData by ref; the export is the Int32 variant, so this parameter has to stay
		/// int.
		/// </summary>
		internal static readonly steamapi_getstati SteamUserStats_GetStatInt = Utils.FunctionLoader.LoadFunction<steamapi_getstati>(
			SteamAPI.steamLib,
			"SteamAPI_ISteamUserStats_GetStatInt32"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal delegate bool steamapi_getstatf(
			IntPtr cptr,
			[MarshalAs(UnmanagedType.LPStr)] string stat,
			ref float fData
		);
		internal static readonly steamapi_getstatf SteamUserStats_GetStatFloat = Utils.FunctionLoader.LoadFunction<steamapi_getstatf>(
			SteamAPI.steamLib,
			"SteamAPI_ISteamUserStats_GetStatFloat"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal delegate bool steamapi_requestcurrentstats(IntPtr cptr);
		/// <summary>
		/// Reads of stats and achievements depend on the data this request fetches; the return only
		/// says whether the request was sent.
		/// </summary>
		internal static readonly steamapi_requestcurrentstats SteamUserStats_RequestCurrentStats = Utils.FunctionLoader.LoadFunction<steamapi_requestcurrentstats>(
			SteamAPI.steamLib,
			"SteamAPI_ISteamUserStats_RequestCurrentStats"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal delegate bool steamapi_resetallstats(
			IntPtr cptr,
			bool achievementsToo
		);
		/// <summary>
		/// achievementsToo decides whether achievements are cleared along with the stats.
		/// </summary>
		internal static readonly steamapi_resetallstats SteamUserStats_ResetAllStats =Utils.FunctionLoader.LoadFunction<steamapi_resetallstats>(
			SteamAPI.steamLib,
			"SteamAPI_ISteamUserStats_ResetAllStats"
		);

		// ISteamUser, Steam API 099
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate IntPtr steamapi_steamuser();
		/// <summary>
		/// Version 021 accessor; its pointer is the cptr for SteamUser_GetSteamID, which returns
		/// the 64-bit id as a ulong.
		/// </summary>
		internal static readonly steamapi_steamuser SteamUser = Utils.FunctionLoader.LoadFunction<steamapi_steamuser>(
			SteamAPI.steamLib,
			"SteamAPI_SteamUser_v021"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate ulong steamapi_getsteamid(IntPtr cptr);
		internal static readonly steamapi_getsteamid SteamUser_GetSteamID = Utils.FunctionLoader.LoadFunction<steamapi_getsteamid>(
			SteamAPI.steamLib,
			"SteamAPI_ISteamUser_GetSteamID"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void steamapi_manualdispatch_init();
		/// <summary>
		/// These let the caller pump callbacks itself: RunFrame on the pipe, then GetNextCallback
		/// repeatedly, calling FreeLastCallback after each call that returned true before fetching
		/// the next message.
		/// </summary>
		internal static readonly steamapi_manualdispatch_init SteamAPI_ManualDispatch_Init =Utils.FunctionLoader.LoadFunction<steamapi_manualdispatch_init>(
			SteamAPI.steamLib,
			"SteamAPI_ManualDispatch_Init"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void steamapi_manualdispatch_runframe(int pipe);
		internal static readonly steamapi_manualdispatch_runframe SteamAPI_ManualDispatch_RunFrame = Utils.FunctionLoader.LoadFunction<steamapi_manualdispatch_runframe>(
			SteamAPI.steamLib,
			"SteamAPI_ManualDispatch_RunFrame"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal delegate bool steamapi_manualdispatch_getnextcallback(int pipe, ref CallbackMessage message);
		/// <summary>
		/// CallbackMessage is filled through ref, so its managed layout has to match the native
		/// struct for the fields to read correctly.
		/// </summary>
		internal static readonly steamapi_manualdispatch_getnextcallback SteamAPI_ManualDispatch_GetNextCallback = Utils.FunctionLoader.LoadFunction<steamapi_manualdispatch_getnextcallback>(
			SteamAPI.steamLib,
			"SteamAPI_ManualDispatch_GetNextCallback"
		);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void steamapi_manualdispatch_freelastcallback(int pipe);
		internal static readonly steamapi_manualdispatch_freelastcallback SteamAPI_ManualDispatch_FreeLastCallback = Utils.FunctionLoader.LoadFunction<steamapi_manualdispatch_freelastcallback>(
			SteamAPI.steamLib,
			"SteamAPI_ManualDispatch_FreeLastCallback"
		);
		#endregion
	}
}
