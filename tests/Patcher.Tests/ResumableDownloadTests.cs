/*
 * Checks ResumableDownload. Prepare returns the offset at which a partial file can continue and
 * keeps a .meta file beside it with the entry's identity. DownloadAsync hashes a file that is
 * already complete without making a request.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Patcher.Tests
{
    public class ResumableDownloadTests
    {
        /// <summary>
        /// Expects 10 bytes with fixed SHA256 and MD5 strings, which Prepare compares across calls.
        /// </summary>
        private static PatchFile Entry()
        {
            return new PatchFile { Name = "a.bin", Size = 10, SizeSpecified = true, SHA256 = new string('A', 64), Hash = new string('B', 32) };
        }

        [Fact]
        public void PrepareResumesFromSavedLengthWhenIdentityMatches()
        {
            using (var root = new TempDirectory())
            {
                string path = root.File("a.bin.part");
                // No partial file exists yet, so the offset is 0. This call also records the
                // identity that the next call compares with.
                Assert.Equal(0, ResumableDownload.Prepare(Entry(), path));
                File.WriteAllBytes(path, new byte[4]);

                // The identity is unchanged and 4 of 10 bytes are saved, so the download resumes
                // at 4 and keeps the file.
                Assert.Equal(4, ResumableDownload.Prepare(Entry(), path));
                Assert.True(File.Exists(path));
            }
        }

        [Theory]
        [InlineData("identity changed")]
        [InlineData("size unknown")]
        [InlineData("longer than size")]
        public void PrepareStartsOverAndDeletesThePartialFile(string change)
        {
            using (var root = new TempDirectory())
            {
                string path = root.File("a.bin.part");
                ResumableDownload.Prepare(Entry(), path);
                var entry = Entry();
                // 11 bytes exceed the size of 10, so the saved data cannot be a prefix of the
                // file.
                File.WriteAllBytes(path, new byte[change == "longer than size" ? 11 : 4]);
                if (change == "identity changed") entry.SHA256 = new string('C', 64);
                if (change == "size unknown") entry.SizeSpecified = false;

                // In each case the offset is 0 and the partial file is deleted, while the .meta
                // file remains.
                Assert.Equal(0, ResumableDownload.Prepare(entry, path));
                Assert.False(File.Exists(path));
                Assert.True(File.Exists(path + ".meta"));
            }
        }

        [Fact]
        public async Task CompleteSavedFileIsHashedWithoutRequest()
        {
            using (var root = new TempDirectory())
            {
                byte[] data = Encoding.ASCII.GetBytes("0123456789");
                string path = root.File("a.bin.part");
                File.WriteAllBytes(path, data);

                // A null client with a saved length of 10 equal to Size means only hashing
                // happens. The entry's hashes don't match these bytes, yet the call returns the
                // computed values without throwing.
                var hashes = await ResumableDownload.DownloadAsync(null, Entry(), "client/a.bin", path, data.Length,
                    TimeSpan.FromSeconds(1), CancellationToken.None, (received, expected, speed) => { });

                Assert.Equal(10, hashes.Size);
                Assert.Equal(Convert.ToHexStringLower(MD5.HashData(data)), hashes.MD5);
                // The hashes come back as lowercase hex strings.
                Assert.Equal(Convert.ToHexStringLower(SHA256.HashData(data)), hashes.SHA256);
            }
        }
    }
}
