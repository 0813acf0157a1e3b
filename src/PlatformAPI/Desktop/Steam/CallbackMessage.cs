using System;
using System.Runtime.InteropServices;

namespace PlatformAPI.Desktop.Steam
{
    /// <summary>
    /// Used for the Steam server messages.
    /// Based on Steamworks SDK.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct CallbackMessage
    {
        /// <summary>
        /// Field order and Pack = 4 must match the native Steamworks callback message layout;
        /// reordering or resizing a field breaks marshalling.
        /// </summary>
        public int steamUser;
        public CallbackType type;
        /// <summary>
        /// Points to callback data of dataSize bytes; its meaning depends on type.
        /// </summary>
        public IntPtr data;
        public int dataSize;
    }
}
