/*
 * Checks how download failures become user texts and how exceptions are sorted into local and
 * network faults. DownloadMessages.Failure picks a text key from the exception's type or Win32
 * code and fills it with the innermost exception's message. ResumableDownload.IsLocalFailure
 * separates disk or permission errors from transfer errors.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using Xunit;

namespace Patcher.Tests
{
    public class DownloadMessagesTests
    {
        /// <summary>
        /// Builds an IOException whose HResult carries the code in the Win32 facility form
        /// 0x8007xxxx, the way a file API error would. For example, code 32 gives 0x80070020.
        /// </summary>
        private static IOException Win32Io(int code)
        {
            return new IOException("io " + code, unchecked((int)0x80070000) | code);
        }

        [Fact]
        public void FailureChoosesTextByCauseWithInnermostMessage()
        {
            Assert.Equal(DownloadMessages.T("Busy", "io 32"), DownloadMessages.Failure(Win32Io(32)));
            Assert.Equal(DownloadMessages.T("Busy", "io 33"), DownloadMessages.Failure(Win32Io(33)));
            Assert.Equal(DownloadMessages.T("Write", "denied"), DownloadMessages.Failure(new UnauthorizedAccessException("denied")));
            Assert.Equal(DownloadMessages.T("Integrity", "bad"), DownloadMessages.Failure(new InvalidDataException("bad")));
            // The HttpRequestException's own "outer" text is skipped, and the nested IOException's
            // "reset" is what gets shown.
            Assert.Equal(DownloadMessages.T("Network", "reset"),
                DownloadMessages.Failure(new HttpRequestException("outer", new IOException("reset"))));
            Assert.StartsWith("Download unterbrochen.", DownloadMessages.T("Network", "reset"));
        }

        [Fact]
        public void TThrowsForUnknownKey()
        {
            // Unlike Localization.T, an unknown key here throws instead of falling back to the
            // key.
            Assert.Throws<ArgumentException>(() => DownloadMessages.T("NoSuchKey"));
        }

        [Fact]
        public void IsLocalFailureTellsLocalCodesFromNetworkErrors()
        {
            Assert.True(ResumableDownload.IsLocalFailure(Win32Io(112)));
            Assert.True(ResumableDownload.IsLocalFailure(new Win32Exception(5)));
            Assert.True(ResumableDownload.IsLocalFailure(new UnauthorizedAccessException()));
            // A plain IOException has no Win32 code in its HResult, so this error counts as a
            // network fault.
            Assert.False(ResumableDownload.IsLocalFailure(new IOException("The connection ended.")));
            Assert.False(ResumableDownload.IsLocalFailure(new HttpRequestException("refused")));
        }
    }
}
