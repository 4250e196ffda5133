/*
 * Checks what CloudFileTransfer and ImageUtility send to a remote desktop client. Each test points
 * WTSAPI32_CHANNEL_DIR at a fresh temporary directory, then reads each channel's output back from
 * "<channel>.out" there or supplies the client's reply in "<channel>.in". A URL goes out as plain
 * UTF-16 text. PDFs and files arrive base64 encoded, and a file carries a one-byte flag and a
 * 100-byte name field before its content.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using LordeVan.Utilities.CloudUtils;
using Xunit;

namespace LordeVan.Utilities.Tests
{
    public sealed class RemoteDesktopTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own directory. The "N"
        /// format writes the GUID as 32 hex digits with no hyphens.
        /// </summary>
        private readonly string _channels = Path.Combine(Path.GetTempPath(), "wts-" + Guid.NewGuid().ToString("N"));

        public RemoteDesktopTests()
        {
            Directory.CreateDirectory(_channels);
            // The variable applies to the whole process and is set before any transfer call runs.
            Environment.SetEnvironmentVariable("WTSAPI32_CHANNEL_DIR", _channels);
        }

        public void Dispose()
        {
            Directory.Delete(_channels, true);
        }

        /// <summary>
        /// What arrived on a channel: UTF-16 text, base64-decoded where the sender encoded it.
        /// </summary>
        private string Received(string channel)
        {
            return Encoding.Unicode.GetString(File.ReadAllBytes(Path.Combine(_channels, channel + ".out")));
        }

        [Fact]
        public void UrlAndPdfArriveOnTheirChannels()
        {
            byte[] pdf = Encoding.ASCII.GetBytes("%PDF-1.4 test");
            new CloudFileTransfer().OpenInBrowserOnRDPClient("https://portal.example/orders/7");
            new CloudFileTransfer().pushPdfToRDPClient(ref pdf);

            Assert.Equal("https://portal.example/orders/7", Received("Browser"));
            Assert.Equal(pdf, Convert.FromBase64String(Received("PDF")));

            // Deleting the first output means the next read sees only what ImageUtility wrote.
            File.Delete(Path.Combine(_channels, "PDF.out"));
            new ImageUtility().pushPdfToRDPClient(ref pdf);
            Assert.Equal(pdf, Convert.FromBase64String(Received("PDF")));
        }

        [Fact]
        public void FilesArriveWithFlagAndFixedSizeName()
        {
            byte[] file = { 1, 2, 3, 250 };
            // The name after the directory is 60 + 4 = 64 characters, more than the 50 UTF-16
            // characters a 100-byte field holds.
            string longName = "/exports/" + new string('r', 60) + ".csv";
            new CloudFileTransfer().pushFileToRDPClient(ref file, longName, true);

            byte[] message = Convert.FromBase64String(Received("FILE"));
            Assert.Equal(1, message[0]);
            // The directory is dropped and the 64-character name is cut to its last 50 characters:
            // 46 "r"s plus ".csv", so the extension survives.
            Assert.Equal(new string('r', 46) + ".csv", Encoding.Unicode.GetString(message, 1, 100));
            Assert.Equal(file, message.Skip(101).ToArray());

            File.Delete(Path.Combine(_channels, "FILE.out"));
            new ImageUtility().pushFileToRDPClient(ref file, "a.txt", false);
            message = Convert.FromBase64String(Received("FILE"));
            Assert.Equal(0, message[0]);
            // A short name is padded with NUL characters to fill the 100 bytes, hence the trim.
            Assert.Equal("a.txt", Encoding.Unicode.GetString(message, 1, 100).TrimEnd('\0'));
            Assert.Equal(file, message.Skip(101).ToArray());
        }

        [Fact]
        public void TransferCapabilityNeedsTheClientsExactAnswer()
        {
            string reply = Path.Combine(_channels, "CT.in");
            // The reply must be this exact UTF-16 text; the shorter "Great" below gives false.
            File.WriteAllBytes(reply, Encoding.Unicode.GetBytes("Great Success!"));
            Assert.True(new CloudFileTransfer().testCloudTransferCapabilities());
            Assert.Equal("Testing", Received("CT"));

            File.WriteAllBytes(reply, Encoding.Unicode.GetBytes("Great"));
            Assert.False(new CloudFileTransfer().testCloudTransferCapabilities());
            // No answer at all within the second the read waits.
            Assert.False(new CloudFileTransfer().testCloudTransferCapabilities());
        }
    }
}
