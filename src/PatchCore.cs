/*
 * Keeps an XML cache of each file's size, last-write time and SHA-256/MD5 digests, keyed by
 * relative path, plus plain data types for progress, results and hashes. Load moves an older
 * root-level cache file into the UserData folder, then deserializes the cache with DTDs prohibited
 * and returns an empty cache if reading fails. Find and Set go through a case-insensitive index
 * that RebuildIndex keeps in step with the serialized Entries list. RemoveMissing drops entries
 * whose paths are not in a given set, and Save writes a temporary file before swapping it into
 * place.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace Patcher
{
    [Serializable]
    public sealed class PatchCacheEntry
    {
        /// <summary>
        /// Lookup key. The index compares it ignoring case, so paths differing only in case share
        /// one entry.
        /// </summary>
        public string Path { get; set; }
        public long Size { get; set; }
        /// <summary>
        /// Holds FileInfo.LastWriteTimeUtc.Ticks, which counts 100-nanosecond intervals.
        /// </summary>
        public long LastWriteUtcTicks { get; set; }
        /// <summary>
        /// Set stores an empty string here instead of null, and MD5 is handled the same way.
        /// </summary>
        public string SHA256 { get; set; }
        public string MD5 { get; set; }
    }

    [Serializable]
    public sealed class PatchCache
    {
        private const string CacheDirectoryName = "UserData";
        private const string CacheFileName = "ixdedex_cache.xml";
        private const string LegacyCacheFileName = ".zennetec-patch-cache.xml";

        /// <summary>
        /// Entries is what gets serialized. After RebuildIndex it holds at most one entry per path,
        /// ignoring case.
        /// </summary>
        public List<PatchCacheEntry> Entries { get; set; }

        /// <summary>
        /// Index holds the same entry objects as Entries, so an entry changed through Find or Set
        /// is what Save writes.
        /// </summary>
        [XmlIgnore]
        private Dictionary<string, PatchCacheEntry> Index { get; set; }

        public PatchCache()
        {
            Entries = new List<PatchCacheEntry>();
            RebuildIndex();
        }

        public static PatchCache Load(string rootDirectory)
        {
            var cachePath = GetCachePath(rootDirectory);
            MigrateLegacyCache(rootDirectory, cachePath);

            if (!File.Exists(cachePath))
            {
                return new PatchCache();
            }

            try
            {
                var serializer = new XmlSerializer(typeof(PatchCache));
                // Limits the document to 16 * 1024 * 1024 = 16,777,216 characters. A larger or
                // DTD-bearing file throws, and the catch turns that into an empty cache.
                var settings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    XmlResolver = null,
                    MaxCharactersInDocument = 16 * 1024 * 1024
                };

                using (var input = File.OpenRead(cachePath))
                using (var reader = XmlReader.Create(input, settings))
                {
                    var cache = serializer.Deserialize(reader) as PatchCache;
                    if (cache == null)
                    {
                        return new PatchCache();
                    }

                    // The deserializer fills Entries after the constructor has already built Index
                    // from an empty list, so the index must be rebuilt here, which also removes
                    // duplicate paths.
                    cache.RebuildIndex();
                    return cache;
                }
            }
            catch
            {
                return new PatchCache();
            }
        }

        public PatchCacheEntry Find(string relativePath)
        {
            PatchCacheEntry entry;
            // Returns null when the path is absent. A null path throws from the dictionary.
            return Index.TryGetValue(relativePath, out entry) ? entry : null;
        }

        public void Set(string relativePath, FileInfo file, string sha256, string md5)
        {
            PatchCacheEntry entry;
            if (!Index.TryGetValue(relativePath, out entry))
            {
                entry = new PatchCacheEntry { Path = relativePath };
                Entries.Add(entry);
                Index[relativePath] = entry;
            }

            // Refresh makes Length and the write time reflect the file as it is now, not a state
            // the FileInfo captured earlier.
            file.Refresh();
            entry.Size = file.Length;
            entry.LastWriteUtcTicks = file.LastWriteTimeUtc.Ticks;
            entry.SHA256 = sha256 ?? string.Empty;
            entry.MD5 = md5 ?? string.Empty;
        }

        public void RemoveMissing(IEnumerable<string> manifestPaths)
        {
            // Matches case-insensitively, like the index, so "Data/A.bin" keeps an entry stored as
            // "data/a.bin".
            var valid = new HashSet<string>(manifestPaths, StringComparer.OrdinalIgnoreCase);
            Entries.RemoveAll(entry => entry == null ||
                                       string.IsNullOrWhiteSpace(entry.Path) ||
                                       !valid.Contains(entry.Path));
            // Rebuilding stops Index from still handing out entries that were just removed from
            // Entries.
            RebuildIndex();
        }

        public void Save(string rootDirectory)
        {
            var cachePath = GetCachePath(rootDirectory);
            var tempPath = cachePath + ".tmp";
            var serializer = new XmlSerializer(typeof(PatchCache));
            var settings = new XmlWriterSettings
            {
                Indent = true,
                Encoding = new UTF8Encoding(false)
            };

            // Serializing into the temporary file first means a failure here leaves the existing
            // cache file untouched. FileMode.Create overwrites any leftover temporary file.
            using (var output = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None))
            using (var writer = XmlWriter.Create(output, settings))
            {
                serializer.Serialize(writer, this);
            }

            if (File.Exists(cachePath))
            {
                try
                {
                    // A null backup name keeps no backup copy, and true tells Replace to ignore
                    // metadata-merge errors.
                    File.Replace(tempPath, cachePath, null, true);
                }
                catch (PlatformNotSupportedException)
                {
                    // The fallback deletes the cache and then moves the new file in, so for a
                    // moment no cache file exists.
                    File.Delete(cachePath);
                    File.Move(tempPath, cachePath);
                }
                catch (IOException)
                {
                    File.Delete(cachePath);
                    File.Move(tempPath, cachePath);
                }
            }
            else
            {
                File.Move(tempPath, cachePath);
            }
        }

        private void RebuildIndex()
        {
            if (Entries == null)
            {
                Entries = new List<PatchCacheEntry>();
            }

            // Example: for entries "a.dat" then "A.DAT", the key is "a.dat" (taken from the first
            // in the group) and the value is the later "A.DAT" entry.
            Index = Entries
                .Where(entry => entry != null && !string.IsNullOrWhiteSpace(entry.Path))
                .GroupBy(entry => entry.Path, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(group => group.Key, group => group.Last(), StringComparer.OrdinalIgnoreCase);

            // Replaces Entries with the deduplicated values, so Save never writes the dropped
            // duplicates.
            Entries = Index.Values.ToList();
        }

        private static string GetCachePath(string rootDirectory)
        {
            var cacheDirectory = System.IO.Path.Combine(rootDirectory, CacheDirectoryName);
            // Runs on Load as well as Save, so even loading creates the UserData folder.
            Directory.CreateDirectory(cacheDirectory);
            return System.IO.Path.Combine(cacheDirectory, CacheFileName);
        }

        private static void MigrateLegacyCache(string rootDirectory, string destination)
        {
            var legacyPath = System.IO.Path.Combine(rootDirectory, LegacyCacheFileName);
            if (!File.Exists(legacyPath))
            {
                return;
            }

            try
            {
                // An existing new-location cache wins. The legacy file is deleted, not merged.
                if (File.Exists(destination))
                {
                    File.Delete(legacyPath);
                }
                else
                {
                    File.Move(legacyPath, destination);
                }
            }
            catch
            {
                // The cache can be rebuilt safely if migration is not possible.
            }
        }
    }

    public sealed class PatchProgress
    {
        public string FileName { get; set; }
        public string Message { get; set; }
        public int FilePercent { get; set; }
        public int CompletedFiles { get; set; }
        public int TotalFiles { get; set; }
        public long BytesPerSecond { get; set; }
        public long BytesReceived { get; set; }
        public long TotalBytes { get; set; }
    }

    public sealed class PatchResult
    {
        public int CheckedFiles { get; set; }
        public int DownloadedFiles { get; set; }
        public long DownloadedBytes { get; set; }
    }

    internal sealed class FileHashes
    {
        public string MD5 { get; set; }
        public string SHA256 { get; set; }
        public long Size { get; set; }
    }
}
