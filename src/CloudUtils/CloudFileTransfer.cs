/*
 * Sends data from a Remote Desktop session to the client over named custom virtual channels
 * through Wtsapi32. Each method encodes its payload as UTF-16 bytes, opens the channel by name in
 * the current session, writes once and closes the channel. Only the test method also reads,
 * waiting for a reply. The file pushes Base64-encode their binary content first, so the channel
 * carries text.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using log4net;
using System.IO;
using System.Text;
namespace LordeVan.Utilities.CloudUtils
{
    /// <summary>
    /// <see cref="ICloudFileTransfer"/>
    /// </summary>
    [Guid("E4885CDF-0821-41BD-8CE0-E51B33500735")]
    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true)]
    public class CloudFileTransfer : ICloudFileTransfer, IDisposable
    {
        private bool disposed = false;

        private SafeHandle handle = new SafeFileHandle(IntPtr.Zero, true);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                handle.Dispose();
            }

            disposed = true;
        }

        public bool testCloudTransferCapabilities()
        {
            bool success = false;
            //Collect whatever information you want to send here.  For clarity, it is just sending a string with Unicode encoding
            string msg = "Testing"; //You can encrypt the data if needed.
            byte[] buffer = Encoding.Unicode.GetBytes(msg);
            // A session id of -1 means the current session, and the channel name is marshalled as
            // an ANSI string.
            var channel = WtsApi32.WTSVirtualChannelOpen(IntPtr.Zero, -1, "CT");  //"CT" is the name of the virtual channel.  Max length is 7
            int bytesWritten = 0;
            WtsApi32.WTSVirtualChannelWrite(channel, buffer, buffer.Length, ref bytesWritten);
            byte[] readBuffer = new byte[1024];
            uint bytesRead;
            // A nonzero return means success, the timeout is in milliseconds, and at most 1024
            // bytes, or 512 UTF-16 characters, are taken into the buffer.
            if (0 != WtsApi32.WTSVirtualChannelRead(channel, 1000, readBuffer, (uint)readBuffer.Length, out bytesRead))
            {
                // The result is true only when the reply decodes to exactly this text, and any
                // other reply or a failed read leaves it false.
                success = Encoding.Unicode.GetString(readBuffer, 0, (int)bytesRead).Equals("Great Success!");
            }
            WtsApi32.WTSVirtualChannelClose(channel);
            
            return success;
        }

        public void OpenInBrowserOnRDPClient(string url)
        {
            byte[] buffer = Encoding.Unicode.GetBytes(url);
            var channel = WtsApi32.WTSVirtualChannelOpen(IntPtr.Zero, -1, "Browser");
            int bytesWritten = 0;
            WtsApi32.WTSVirtualChannelWrite(channel, buffer, buffer.Length, ref bytesWritten);
            WtsApi32.WTSVirtualChannelClose(channel);
        }

        public void pushPdfToRDPClient(ref byte[] pdfBytes)
        {
            // Base64 followed by UTF-16 makes the channel carry about 2.7 times the file size,
            // since 3 bytes become 4 characters and those become 8 bytes.
            string file64 = Convert.ToBase64String(pdfBytes);
            byte[] buffer = Encoding.Unicode.GetBytes(file64);
            var channel = WtsApi32.WTSVirtualChannelOpen(IntPtr.Zero, -1, "PDF");
            int bytesWritten = 0;
            WtsApi32.WTSVirtualChannelWrite(channel, buffer, buffer.Length, ref bytesWritten);
            WtsApi32.WTSVirtualChannelClose(channel);
        }

        public void pushFileToRDPClient(ref byte[] fileBytes, string fileName, bool autoSaveAndLaunch)
        {
            // Only the last path segment is sent, so any local directories are dropped.
            fileName = Path.GetFileName(fileName);
            // Names longer than 50 characters are cut while keeping the extension: a 60-character
            // name ending ".pdf" keeps its first 46 characters plus ".pdf". An extension longer
            // than 50 characters is not kept, and the name is cut at 50.
            if (fileName.Length > 50)
            {
                int dot = fileName.LastIndexOf('.');
                var ext = dot >= 0 && fileName.Length - dot <= 50 ? fileName.Substring(dot) : string.Empty;
                fileName = fileName.Substring(0,50 - ext.Length) + ext;
            }
            // Payload before Base64: byte 0 is the flag (1 or 0), bytes 1 to 100 hold the name,
            // and the file bytes follow.
            byte[] flagBytes = new byte[] { Convert.ToByte(autoSaveAndLaunch) };
            // The 50-character limit makes the name fit, since 50 UTF-16 characters are exactly
            // 100 bytes, and a 10-character name fills 20 bytes followed by 80 zero bytes.
            byte[] fileNameBytes = Encoding.Unicode.GetBytes(fileName);
            Array.Resize(ref fileNameBytes, 100); //Number of bytes used for the file name.
            string file64 = Convert.ToBase64String(Combine(Combine(flagBytes, fileNameBytes), fileBytes));
            byte[] buffer = Encoding.Unicode.GetBytes(file64);
            var channel = WtsApi32.WTSVirtualChannelOpen(IntPtr.Zero, -1, "FILE");
            int bytesWritten = 0;
            WtsApi32.WTSVirtualChannelWrite(channel, buffer, buffer.Length, ref bytesWritten);
            WtsApi32.WTSVirtualChannelClose(channel);
        }

        /// <summary>
        /// Returns a new array holding first followed by second, and leaves both inputs unchanged.
        /// </summary>
        public static byte[] Combine(byte[] first, byte[] second)
        {
            byte[] ret = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, ret, 0, first.Length);
            Buffer.BlockCopy(second, 0, ret, first.Length, second.Length);
            return ret;
        }
    }

    /// <summary>
    /// Used for AVD custom virtual channels
    /// </summary>
    
    internal class WtsApi32
    {
        /// <summary>
        /// The handle returned by Open is what Write, Read and Close take.
        /// </summary>
        [DllImport("Wtsapi32.dll")]
        public static extern IntPtr WTSVirtualChannelOpen(IntPtr server, int sessionId, [MarshalAs(UnmanagedType.LPStr)] string virtualName);
        
        [DllImport("Wtsapi32.dll", SetLastError = true)]
        public static extern bool WTSVirtualChannelWrite(IntPtr channelHandle, byte[] buffer, int length, ref int bytesWritten);
        
        [DllImport("Wtsapi32.dll")]
        public static extern int WTSVirtualChannelRead(IntPtr hChannel, uint Timeout, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] 
        Byte[] Buffer, uint BufferSize, out uint BytesRead);

        [DllImport("Wtsapi32.dll")]
        public static extern bool WTSVirtualChannelClose(IntPtr channelHandle);
    }
}
