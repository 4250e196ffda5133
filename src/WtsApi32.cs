/*
 * Declares native Wtsapi32.dll virtual channel functions; the handle returned by the open call is
 * what the write, read and close calls take.
 */
using System;
using System.Runtime.InteropServices;

namespace LordeVan.Utilities
{
    class WtsApi32
    {
        /// <summary>
        /// The channel name is passed as an ANSI string.
        /// </summary>
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSVirtualChannelOpen")]
        public static extern IntPtr WTSVirtualChannelOpen(IntPtr server, int sessionId, [MarshalAs(UnmanagedType.LPStr)] string virtualName);

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error give the error code after a false return.
        /// </summary>
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSVirtualChannelWrite", SetLastError = true)]
        public static extern bool WTSVirtualChannelWrite(IntPtr channelHandle, byte[] buffer, int length, ref int bytesWritten);

        [DllImport("Wtsapi32.dll", EntryPoint = "WTSVirtualChannelRead", SetLastError = true)]
        public static extern bool WTSVirtualChannelRead(IntPtr channelHandle, byte[] buffer, int length, ref int bytesReaded);

        [DllImport("Wtsapi32.dll", EntryPoint = "WTSVirtualChannelClose")]
        public static extern bool WTSVirtualChannelClose(IntPtr channelHandle);
    }
}
