/*
 * Checks PatchCache. It records size, last write time in UTC ticks, SHA256 and MD5 by relative
 * path, saves them to UserData/ixdedex_cache.xml and loads them back. Lookups ignore case. A cache
 * file under the legacy name in the root is moved into UserData on load, and unreadable XML yields
 * an empty cache rather than an error.
 */
using System.IO;
using Xunit;

namespace Patcher.Tests
{
    public class PatchCacheTests
    {
        private static FileInfo WriteFile(TempDirectory root, string name)
        {
            string path = root.File(name);
            File.WriteAllText(path, name);
            return new FileInfo(path);
        }

        [Fact]
        public void SavedEntryLoadsAndIsFoundIgnoringCase()
        {
            using (var root = new TempDirectory())
            {
                var file = WriteFile(root, "a.bin");
                var cache = new PatchCache();
                // Set reads size and write time from the FileInfo itself and stores the two hash
                // strings as given.
                cache.Set("pack/a.bin", file, "sha", "md5");
                cache.Save(root.Path);

                // The path is looked up in upper case to show that matching ignores case.
                var entry = PatchCache.Load(root.Path).Find("PACK/A.BIN");

                Assert.NotNull(entry);
                Assert.Equal(file.Length, entry.Size);
                Assert.Equal(file.LastWriteTimeUtc.Ticks, entry.LastWriteUtcTicks);
                Assert.Equal("sha", entry.SHA256);
                Assert.Equal("md5", entry.MD5);
            }
        }

        [Fact]
        public void RemoveMissingDropsPathsNoLongerListed()
        {
            using (var root = new TempDirectory())
            {
                var cache = new PatchCache();
                cache.Set("a.bin", WriteFile(root, "a.bin"), "sha", "md5");
                cache.Set("b.bin", WriteFile(root, "b.bin"), "sha", "md5");

                // RemoveMissing keeps only entries whose path is in the given list, matching
                // "A.BIN" to "a.bin" regardless of case.
                cache.RemoveMissing(new[] { "A.BIN" });

                Assert.NotNull(cache.Find("a.bin"));
                Assert.Null(cache.Find("b.bin"));
                Assert.Single(cache.Entries);
            }
        }

        [Fact]
        public void LegacyCacheInRootIsMovedToUserDataAndRead()
        {
            using (var root = new TempDirectory())
            {
                var cache = new PatchCache();
                cache.Set("a.bin", WriteFile(root, "a.bin"), "sha", "md5");
                cache.Save(root.Path);
                string current = Path.Combine(root.Path, "UserData", "ixdedex_cache.xml");
                string legacy = root.File(".zennetec-patch-cache.xml");
                // Leaves the saved cache only under the legacy name in the root, with nothing in
                // UserData, so Load must find and move it.
                File.Move(current, legacy);

                Assert.NotNull(PatchCache.Load(root.Path).Find("a.bin"));
                Assert.False(File.Exists(legacy));
                Assert.True(File.Exists(current));
            }
        }

        [Fact]
        public void DamagedCacheLoadsEmpty()
        {
            using (var root = new TempDirectory())
            {
                Directory.CreateDirectory(root.File("UserData"));
                // Truncated XML whose elements are never closed.
                File.WriteAllText(Path.Combine(root.Path, "UserData", "ixdedex_cache.xml"), "<PatchCache><Entries><PatchCacheEntry>");

                Assert.Empty(PatchCache.Load(root.Path).Entries);
            }
        }
    }
}
