/*
 * Brings a client directory in line with a server manifest over HTTP and handles first-run
 * configuration. RunAsync drives the flow: it fetches and validates the manifest, deletes listed
 * files, creates directories, and checks local files by hash, reusing cached hashes while size and
 * write time still match, to build a pending list. It then downloads each pending file to a
 * temporary sibling, verifies it and swaps it in, removes retired archives and saves the cache.
 * Each manifest path passes NormalizeRelativePath and ResolveSafePath before any disk access.
 * FirstRunConfiguration keeps a small state file so the configuration program opens once and a
 * default locale.cfg exists afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Patcher
{
    public sealed class PatchEngine : IDisposable
    {
        /// <summary>
        /// Serves as both the FileStream buffer size and the read chunk size when hashing local
        /// files (128 KiB).
        /// </summary>
        private const int BufferSize = 131072;

        /// <summary>
        /// Values match the Win32 MOVEFILE_REPLACE_EXISTING and MOVEFILE_WRITE_THROUGH flags that
        /// ReplaceFile passes to MoveFileEx.
        /// </summary>
        [Flags]
        private enum MoveFileFlags : uint
        {
            ReplaceExisting = 1,
            WriteThrough = 8
        }

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool MoveFileEx(string existingFileName, string newFileName, MoveFileFlags flags);

        /// <summary>
        /// Absolute path that always ends in a separator, so prefix checks cannot match a sibling:
        /// with a root of C:\Game\, C:\GameX\file fails the test.
        /// </summary>
        private readonly string rootDirectory;
        private readonly HttpClient httpClient;
        private readonly IProgress<PatchProgress> progress;
        /// <summary>
        /// Used both as HttpClient.Timeout for a whole request and as the idle timeout for each
        /// read passed to NetworkTransfer and ResumableDownload.
        /// </summary>
        private readonly TimeSpan networkTimeout;

        /// <summary>
        /// Uses the configured server URL and a 30-second timeout.
        /// </summary>
        public PatchEngine(string rootDirectory, IProgress<PatchProgress> progress)
            : this(rootDirectory, progress, new Uri(Config.PatchserverURL), TimeSpan.FromSeconds(30))
        {
        }

        internal PatchEngine(string rootDirectory, IProgress<PatchProgress> progress, Uri patchserverUrl, TimeSpan networkTimeout)
        {
            // ServicePointManager is static, so this setting applies to every later connection in
            // the process and not only to this client.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // Both C:\Game and C:\Game\ become C:\Game\.
            this.rootDirectory = Path.GetFullPath(rootDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            this.progress = progress;
            this.networkTimeout = networkTimeout;
            // The handler decompresses gzip and deflate responses, so size limits counted while
            // copying apply to decompressed bytes.
            var handler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
                UseProxy = true
            };
            httpClient = new HttpClient(handler)
            {
                BaseAddress = patchserverUrl,
                Timeout = networkTimeout
            };
            httpClient.DefaultRequestHeaders.UserAgent.ParseAdd("ZENNETEC-Patcher/2.0");
        }

        /// <summary>
        /// Every file is checked before any download starts, so the download phase's completed
        /// count begins at the number of files found current. Retired archives are deleted and the
        /// cache is saved only after all pending files are installed; an exception or cancellation
        /// before then leaves the cache unsaved. Returns the number of files checked, the number
        /// downloaded and the bytes downloaded.
        /// </summary>
        public async Task<PatchResult> RunAsync(CancellationToken cancellationToken)
        {
            Report(Localization.T("ManifestLabel"), Localization.T("FetchingManifest"), 0, 0, 0, 0, 0, 0);
            var manifest = await DownloadManifestAsync(cancellationToken).ConfigureAwait(false);
            ValidateManifest(manifest);
            // locale.cfg is filtered out of the delete list, so the manifest cannot remove it.
            DeleteObsoleteFiles(manifest.DeleteFiles.Where(file => !IsUserLocaleConfig(file.Name)));
            CreateRequiredDirectories(manifest.PatchDirectories);

            var cache = PatchCache.Load(rootDirectory);
            var pending = new List<PatchFile>();
            var total = manifest.PatchFiles.Count;
            var checkedFiles = 0;
            foreach (var patchFile in manifest.PatchFiles)
            {
                cancellationToken.ThrowIfCancellationRequested();
                checkedFiles++;
                // An existing locale.cfg is counted as checked but is never hashed or queued. When
                // it is missing, it goes through the normal check and can be downloaded.
                if (IsUserLocaleConfig(patchFile.Name) && File.Exists(ResolveSafePath("locale.cfg")))
                {
                    continue;
                }
                // While a file is being checked, the completed count is one less than checkedFiles
                // because that file is not finished yet.
                Report(patchFile.Name, Localization.T("CheckingFile", patchFile.Name), 0, checkedFiles - 1, total, 0, 0, 0);
                if (!await IsCurrentAsync(patchFile, cache, cancellationToken).ConfigureAwait(false))
                {
                    pending.Add(patchFile);
                    continue;
                }
                Report(patchFile.Name, Localization.T("FileCurrent", patchFile.Name), 100, checkedFiles, total, 0, 0, 0);
            }

            long downloadedBytes = 0;
            var downloadedFiles = 0;
            // Files found current count as completed: with 10 files and 3 pending, the download
            // phase starts at 7 of 10.
            var completed = total - pending.Count;
            foreach (var patchFile in pending)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var size = await DownloadAndInstallAsync(patchFile, completed, total, cache, cancellationToken).ConfigureAwait(false);
                downloadedBytes += size;
                downloadedFiles++;
                completed++;
                Report(patchFile.Name, Localization.T("FileUpdated", patchFile.Name), 100, completed, total, 0, 0, 0);
            }

            cancellationToken.ThrowIfCancellationRequested();
            // Player files such as configs, user data and screenshots are filtered out here.
            // ValidateManifest only skips them during its checks.
            DeleteObsoleteFiles(manifest.RetireFiles.Where(file => !IsProtectedPlayerFile(file.Name)));
            // Drops cache entries for paths that are no longer in the manifest before the cache is
            // saved.
            cache.RemoveMissing(manifest.PatchFiles.Select(file => NormalizeRelativePath(file.Name)));
            cache.Save(rootDirectory);

            Report(Localization.T("Done"), downloadedFiles == 0 ? Localization.T("ClientCurrent") : Localization.T("ClientUpdated"), 100, total, total, 0, 0, 0);
            return new PatchResult { CheckedFiles = checkedFiles, DownloadedFiles = downloadedFiles, DownloadedBytes = downloadedBytes };
        }

        /// <summary>
        /// Makes up to three attempts, waiting 500 ms after the first failure and 1000 ms after the
        /// second. The last error becomes the inner exception of the final IOException.
        /// </summary>
        private async Task<PatchList> DownloadManifestAsync(CancellationToken cancellationToken)
        {
            Exception lastError = null;
            for (var attempt = 1; attempt <= 3; attempt++)
            {
                try
                {
                    // The seconds-since-epoch query value makes the request URL change from one
                    // second to the next.
                    var url = "filelist/" + Uri.EscapeDataString("filelist.xml") + "?v=" + GetUnixTimeSeconds();
                    using (var response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false))
                    {
                        response.EnsureSuccessStatusCode();
                        // A declared Content-Length above 10 MiB fails before any body is read.
                        // The same limit passed to CopyAsync also covers responses that declare no
                        // length.
                        if (response.Content.Headers.ContentLength.HasValue && response.Content.Headers.ContentLength.Value > 10 * 1024 * 1024)
                            throw new InvalidDataException(Localization.T("ManifestTooLarge"));

                        using (var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                        using (var contents = new MemoryStream())
                        {
                            await NetworkTransfer.CopyAsync(stream, contents, networkTimeout, cancellationToken, 10 * 1024 * 1024).ConfigureAwait(false);
                            // Rewinds the buffer so the XML parser reads the downloaded bytes from
                            // the start.
                            contents.Position = 0;
                            return PatchList.LoadFromXml(contents);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Caller cancellation propagates immediately, without a retry. An
                    // OperationCanceledException while the caller's token is still live comes from
                    // a timeout, so it is logged and retried as a TimeoutException.
                    cancellationToken.ThrowIfCancellationRequested();
                    lastError = ex is OperationCanceledException ? new TimeoutException("The update server did not respond in time.", ex) : ex;
                    App.Log("Manifest attempt " + attempt + "/3: " + lastError);
                }
                if (attempt < 3)
                    await Task.Delay(TimeSpan.FromMilliseconds(500 * attempt), cancellationToken).ConfigureAwait(false);
            }
            throw new IOException(Localization.T("ManifestDownloadFailed"), lastError);
        }

        /// <summary>
        /// Runs the cheapest test first. A missing file, or one whose size differs from a declared
        /// size, fails without hashing. A cache entry whose size, last-write ticks and stored
        /// hashes all match passes without reading the file. Otherwise the file is hashed on a
        /// worker thread and, if the hashes match, its cache entry is refreshed.
        /// </summary>
        private async Task<bool> IsCurrentAsync(PatchFile patchFile, PatchCache cache, CancellationToken cancellationToken)
        {
            var relativePath = NormalizeRelativePath(patchFile.Name);
            var fullPath = ResolveSafePath(relativePath);
            var info = new FileInfo(fullPath);
            if (!info.Exists || (patchFile.SizeSpecified && info.Length != patchFile.Size))
                return false;

            var entry = cache.Find(relativePath);
            // A file changed since it was cached fails the size or ticks test and falls through to
            // full hashing.
            if (entry != null && entry.Size == info.Length && entry.LastWriteUtcTicks == info.LastWriteTimeUtc.Ticks
                && HashMatches(patchFile, entry.SHA256, entry.MD5))
                return true;

            var hashes = await Task.Run(() => CalculateHashes(fullPath, cancellationToken), cancellationToken).ConfigureAwait(false);
            if (!HashMatches(patchFile, hashes.SHA256, hashes.MD5))
                return false;
            cache.Set(relativePath, info, hashes.SHA256, hashes.MD5);
            return true;
        }

        /// <summary>
        /// Downloads one file with up to three attempts, verifies it and swaps it into place, then
        /// returns the verified byte count. Waits between attempts are 750 ms and 1500 ms. The
        /// partial file is kept after an ordinary network failure, so the next attempt can start
        /// past zero, but it is discarded when verification fails.
        /// </summary>
        private async Task<long> DownloadAndInstallAsync(PatchFile patchFile, int completedFiles, int totalFiles, PatchCache cache, CancellationToken cancellationToken)
        {
            var relativePath = NormalizeRelativePath(patchFile.Name);
            var targetPath = ResolveSafePath(relativePath);
            var parentDirectory = Path.GetDirectoryName(targetPath);
            if (!Directory.Exists(parentDirectory))
                Directory.CreateDirectory(parentDirectory);
            // The temporary file sits in the target's directory, so the final MoveFileEx stays on
            // the same volume.
            var temporaryPath = targetPath + ".zennetec.part";

            Exception lastError = null;
            for (var attempt = 1; attempt <= 3; attempt++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    var hashes = await DownloadToTemporaryFileAsync(patchFile, relativePath, temporaryPath, completedFiles, totalFiles, cancellationToken).ConfigureAwait(false);
                    // Size is compared only when the manifest declares one. The hash check always
                    // runs and prefers SHA-256 when the manifest has it.
                    if ((patchFile.SizeSpecified && hashes.Size != patchFile.Size) || !HashMatches(patchFile, hashes.SHA256, hashes.MD5))
                    {
                        ResumableDownload.Discard(temporaryPath);
                        throw new InvalidDataException(Localization.T("ChecksumMismatch"));
                    }
                    // The replace happens before the .meta sidecar is removed and before the cache
                    // records the new file's size and write time.
                    ReplaceFile(temporaryPath, targetPath);
                    TryDelete(temporaryPath + ".meta");
                    cache.Set(relativePath, new FileInfo(targetPath), hashes.SHA256, hashes.MD5);
                    return hashes.Size;
                }
                catch (Exception ex)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Any InvalidDataException, including a checksum mismatch, throws away the
                    // partial file so the next attempt starts from zero.
                    if (ex is InvalidDataException) ResumableDownload.Discard(temporaryPath);
                    lastError = ex is OperationCanceledException ? new TimeoutException("The update server did not respond in time.", ex) : ex;
                    App.Log("Download " + relativePath + " attempt " + attempt + "/3: " + lastError);
                    // Failures that ResumableDownload classifies as local end the method at once,
                    // with no further attempts.
                    if (ResumableDownload.IsLocalFailure(lastError))
                        throw new IOException(Localization.T("FileUpdateFailed", relativePath) + "\r\n" + DownloadMessages.Failure(lastError), lastError);
                    // Reports the number of the next attempt, for example 2 of 3 after the first
                    // failure.
                    if (attempt < 3)
                        Report(relativePath, Localization.T("RetryDownload", relativePath, attempt + 1, 3), 0, completedFiles, totalFiles, 0, 0, 0);
                }
                if (attempt < 3)
                    await Task.Delay(TimeSpan.FromMilliseconds(750 * attempt), cancellationToken).ConfigureAwait(false);
            }
            throw new IOException(Localization.T("FileUpdateFailed", relativePath) + "\r\n" + DownloadMessages.Failure(lastError), lastError);
        }

        /// <summary>
        /// Prepare returns the byte offset to start from, and any value above zero selects the
        /// resume message. Each path segment is escaped separately so slashes stay separators:
        /// data/my file.pak requests client/data/my%20file.pak.
        /// </summary>
        private async Task<FileHashes> DownloadToTemporaryFileAsync(PatchFile patchFile, string relativePath, string temporaryPath, int completedFiles, int totalFiles, CancellationToken cancellationToken)
        {
            var start = ResumableDownload.Prepare(patchFile, temporaryPath);
            var message = start > 0 ? DownloadMessages.T("Resume", relativePath) : Localization.T("DownloadingFile", relativePath);
            var segments = relativePath.Split('/').Select(Uri.EscapeDataString);
            var requestUrl = "client/" + string.Join("/", segments);
            App.Log("Download " + relativePath + " continuing at " + start + " bytes.");
            return await ResumableDownload.DownloadAsync(httpClient, patchFile, requestUrl, temporaryPath, start, networkTimeout, cancellationToken, (received, expected, speed) =>
            {
                // Per-file percent is received*100/expected, capped at 100: 512 of 2048 bytes
                // gives 25. With no expected size, it stays 0.
                Report(relativePath, message, expected > 0 ? (int)Math.Min(100, received * 100 / expected) : 0, completedFiles, totalFiles, speed, received, expected);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads the file once and feeds each block to both MD5 and SHA-256, so either checksum is
        /// available to HashMatches. Cancellation is checked after each read. The empty
        /// TransformFinalBlock calls complete both digests so their Hash values can be read.
        /// Returns lowercase hex digests and the byte count.
        /// </summary>
        private static FileHashes CalculateHashes(string path, CancellationToken cancellationToken)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, BufferSize, FileOptions.SequentialScan))
            using (HashAlgorithm md5 = MD5.Create(), sha256 = SHA256.Create())
            {
                var buffer = new byte[BufferSize];
                long size = 0;
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    md5.TransformBlock(buffer, 0, read, buffer, 0);
                    sha256.TransformBlock(buffer, 0, read, buffer, 0);
                    size += read;
                }
                md5.TransformFinalBlock(new byte[0], 0, 0);
                sha256.TransformFinalBlock(new byte[0], 0, 0);
                return new FileHashes { MD5 = ToHex(md5.Hash), SHA256 = ToHex(sha256.Hash), Size = size };
            }
        }

        /// <summary>
        /// Entries whose file does not exist are skipped, so repeating the deletion is harmless.
        /// </summary>
        private void DeleteObsoleteFiles(IEnumerable<DeleteFile> files)
        {
            foreach (var deleteFile in files ?? Enumerable.Empty<DeleteFile>())
            {
                var markerPath = ResolveSafePath(NormalizeRelativePath(deleteFile.Name));
                if (!File.Exists(markerPath))
                    continue;
                // Checks the file and each parent directory below the root for reparse points such
                // as symbolic links or junctions. Finding one aborts the whole run with an
                // IOException.
                for (var candidate = markerPath; candidate != null && candidate.StartsWith(rootDirectory, StringComparison.OrdinalIgnoreCase); candidate = Path.GetDirectoryName(candidate))
                {
                    if ((File.GetAttributes(candidate) & FileAttributes.ReparsePoint) != 0)
                        throw new IOException("Refusing archive cleanup through a reparse point: " + deleteFile.Name);
                }
                var attributes = File.GetAttributes(markerPath);
                // The read-only flag is cleared first because File.Delete rejects read-only files.
                if ((attributes & FileAttributes.ReadOnly) != 0)
                    File.SetAttributes(markerPath, attributes & ~FileAttributes.ReadOnly);
                File.Delete(markerPath);
            }
        }

        /// <summary>
        /// Directory.CreateDirectory succeeds when the directory already exists, so listed
        /// directories may be present already.
        /// </summary>
        private void CreateRequiredDirectories(IEnumerable<PatchDirectory> directories)
        {
            foreach (var directory in directories ?? Enumerable.Empty<PatchDirectory>())
                Directory.CreateDirectory(ResolveSafePath(NormalizeRelativePath(directory.Name)));
        }

        /// <summary>
        /// Null lists become empty ones so later steps can enumerate them. Each patch file must be
        /// non-null and unique by normalized name, ignoring case. A declared size must not be
        /// negative, and the entry needs a 64-character SHA-256 or 32-character MD5 hex checksum.
        /// Any violation throws before anything on disk changes.
        /// </summary>
        private static void ValidateManifest(PatchList manifest)
        {
            if (manifest.PatchFiles == null) manifest.PatchFiles = new List<PatchFile>();
            if (manifest.PatchDirectories == null) manifest.PatchDirectories = new List<PatchDirectory>();
            if (manifest.DeleteFiles == null) manifest.DeleteFiles = new List<DeleteFile>();
            if (manifest.RetireFiles == null) manifest.RetireFiles = new List<DeleteFile>();

            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var patchFile in manifest.PatchFiles)
            {
                if (patchFile == null)
                    throw new InvalidDataException(Localization.T("ManifestEmptyFile"));
                var normalized = NormalizeRelativePath(patchFile.Name);
                if (!seen.Add(normalized))
                    throw new InvalidDataException(Localization.T("ManifestDuplicateFile", normalized));
                if (patchFile.SizeSpecified && patchFile.Size < 0)
                    throw new InvalidDataException(Localization.T("ManifestBadSize", normalized));
                if (!IsHex(patchFile.SHA256, 64) && !IsHex(patchFile.Hash, 32))
                    throw new InvalidDataException(Localization.T("ManifestMissingChecksum", normalized));
            }
            // Player files in the retire list are skipped during validation here and filtered out
            // later in RunAsync.
            var optionalFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var deleteFile in manifest.RetireFiles)
            {
                if (deleteFile == null)
                    throw new InvalidDataException("Empty retired archive");
                var normalized = NormalizeRelativePath(deleteFile.Name);
                if (IsProtectedPlayerFile(normalized))
                    continue;
                // A retired archive must be a direct child of pack/, use only letters, digits,
                // underscore and dot, be at most 125 characters long and not end in a dot.
                // pack/old_data.bin passes; pack/sub/x.bin and pack/a b.bin fail.
                if (!normalized.StartsWith("pack/", StringComparison.OrdinalIgnoreCase)
                    || normalized.Count(c => c == '/') != 1
                    || normalized.Length > 125
                    || normalized.Substring(5).Any(c => !((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '_' || c == '.'))
                    || normalized.EndsWith("."))
                    throw new InvalidDataException("Unsafe retired archive path: " + normalized);
                // Rejects duplicate retire entries and any that name a patch file, which RunAsync
                // would otherwise delete right after installing it.
                if (!optionalFiles.Add(normalized) || seen.Contains(normalized))
                    throw new InvalidDataException("Retired archive overlaps a required file: " + normalized);
            }
        }

        /// <summary>
        /// Comparison is done in lower case: UserData/save.dat and Config.INI are protected, as are
        /// .bak and .old copies of .cfg and .ini files.
        /// </summary>
        private static bool IsProtectedPlayerFile(string value)
        {
            var normalized = NormalizeRelativePath(value).ToLowerInvariant();
            return normalized.EndsWith(".cfg") || normalized.EndsWith(".ini") || normalized.EndsWith(".cfg.bak")
                || normalized.EndsWith(".ini.bak") || normalized.EndsWith(".cfg.old") || normalized.EndsWith(".ini.old")
                || normalized == "channel.inf" || normalized == "bgm/lastplay.inf"
                || new[] { "userdata/", "start_guide/", "farm_statistics/", "screenshot/", "screenshots/" }.Any(normalized.StartsWith);
        }

        /// <summary>
        /// GetFullPath collapses the combined path before the prefix test, and any result outside
        /// rootDirectory throws InvalidDataException. The prefix comparison ignores case.
        /// </summary>
        private string ResolveSafePath(string relativePath)
        {
            var fullPath = Path.GetFullPath(Path.Combine(rootDirectory, relativePath.Replace('/', Path.DirectorySeparatorChar)));
            if (!fullPath.StartsWith(rootDirectory, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException(Localization.T("ManifestUnsafePath", relativePath));
            return fullPath;
        }

        /// <summary>
        /// Trims the value and turns backslashes into slashes, then rejects rooted paths, any
        /// colon, and empty, '.' or '..' segments. " data\a.pak " becomes "data/a.pak", while
        /// data//a.pak, ../a.pak and C:/a.pak all throw.
        /// </summary>
        private static string NormalizeRelativePath(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                throw new InvalidDataException(Localization.T("ManifestEmptyPath"));
            var normalized = value.Trim().Replace('\\', '/');
            if (normalized.StartsWith("/", StringComparison.Ordinal) || normalized.Contains(":")
                || normalized.Split('/').Any(part => part.Length == 0 || part == "." || part == ".."))
                throw new InvalidDataException(Localization.T("ManifestUnsafePath", value));
            return normalized;
        }

        /// <summary>
        /// Matches only locale.cfg at the root, ignoring case. An invalid path throws here rather
        /// than returning false.
        /// </summary>
        private static bool IsUserLocaleConfig(string value)
        {
            return string.Equals(NormalizeRelativePath(value), "locale.cfg", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses SHA-256 whenever the manifest's SHA-256 value is well-formed, and otherwise
        /// compares MD5 against the Hash field. A matching MD5 does not override a well-formed
        /// SHA-256 that differs. Case is ignored, so uppercase manifest digests match ToHex output.
        /// </summary>
        private static bool HashMatches(PatchFile file, string sha256, string md5)
        {
            if (IsHex(file.SHA256, 64))
                return string.Equals(file.SHA256, sha256, StringComparison.OrdinalIgnoreCase);
            return string.Equals(file.Hash, md5, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uri.IsHexDigit accepts both upper- and lowercase letters.
        /// </summary>
        private static bool IsHex(string value, int length)
        {
            if (string.IsNullOrWhiteSpace(value) || value.Length != length)
                return false;
            foreach (var c in value)
            {
                if (!Uri.IsHexDigit(c))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Whole seconds since the Unix epoch; fractions are dropped by the cast.
        /// </summary>
        private static long GetUnixTimeSeconds()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// Two lowercase hex digits per byte, so a 32-byte SHA-256 digest gives the 64 characters
        /// IsHex expects.
        /// </summary>
        private static string ToHex(byte[] bytes)
        {
            var builder = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
                builder.Append(b.ToString("x2"));
            return builder.ToString();
        }

        /// <summary>
        /// MoveFileEx replaces an existing target and, with write-through, returns only after the
        /// move is flushed to disk. On failure it throws a Win32Exception carrying the last Win32
        /// error code.
        /// </summary>
        private static void ReplaceFile(string source, string destination)
        {
            if (!MoveFileEx(source, destination, MoveFileFlags.ReplaceExisting | MoveFileFlags.WriteThrough))
                throw new Win32Exception(Marshal.GetLastWin32Error(), Localization.T("WindowsReplaceFailed", Path.GetFileName(destination)));
        }

        /// <summary>
        /// Errors are ignored, so a leftover file does not fail the update.
        /// </summary>
        private static void TryDelete(string path)
        {
            try { if (File.Exists(path)) File.Delete(path); } catch { }
        }

        /// <summary>
        /// Clamps values before reporting: a filePercent of 130 becomes 100 and negative counts
        /// become 0. Does nothing when no progress sink was given.
        /// </summary>
        private void Report(string fileName, string message, int filePercent, int completedFiles, int totalFiles, long bytesPerSecond = 0, long bytesReceived = 0, long totalBytes = 0)
        {
            if (progress == null)
                return;
            progress.Report(new PatchProgress
            {
                FileName = fileName,
                Message = message,
                FilePercent = Math.Max(0, Math.Min(100, filePercent)),
                CompletedFiles = Math.Max(0, completedFiles),
                TotalFiles = Math.Max(0, totalFiles),
                BytesPerSecond = Math.Max(0, bytesPerSecond),
                BytesReceived = Math.Max(0, bytesReceived),
                TotalBytes = Math.Max(0, totalBytes)
            });
        }

        /// <summary>
        /// An HttpClient built on a handler disposes that handler as well.
        /// </summary>
        public void Dispose()
        {
            httpClient.Dispose();
        }
    }

    /// <summary>
    /// The state file holds "pending" or "opened". Prepare writes pending only when neither the
    /// state file nor locale.cfg exists, and OpenIfRequiredAsync acts on pending once.
    /// </summary>
    internal static class FirstRunConfiguration
    {
        private static string StatePath(string rootDirectory)
        {
            return Path.Combine(rootDirectory, "UserData", "zennetec_first_setup.state");
        }

        public static void Prepare(string rootDirectory)
        {
            var path = StatePath(rootDirectory);
            if (File.Exists(path) || File.Exists(Path.Combine(rootDirectory, "locale.cfg")))
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "pending", Encoding.ASCII);
        }

        /// <summary>
        /// Returns true only when it started the configuration program and waited for it to exit.
        /// Without a pending state, it only ensures locale.cfg exists. A pending state with
        /// locale.cfg already present is simply marked opened.
        /// </summary>
        public static async Task<bool> OpenIfRequiredAsync(string rootDirectory, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var path = StatePath(rootDirectory);
            if (!File.Exists(path) || File.ReadAllText(path, Encoding.ASCII) != "pending")
            {
                EnsureLocaleConfig(rootDirectory);
                return false;
            }
            if (File.Exists(Path.Combine(rootDirectory, "locale.cfg")))
            {
                File.WriteAllText(path, "opened", Encoding.ASCII);
                return false;
            }
            cancellationToken.ThrowIfCancellationRequested();
            var startInfo = new ProcessStartInfo
            {
                FileName = Path.Combine(rootDirectory, "config.exe"),
                WorkingDirectory = rootDirectory,
                UseShellExecute = true
            };
            using (var process = Process.Start(startInfo))
            {
                if (process == null)
                    throw new InvalidOperationException("The configuration process was not created.");
                // The state is marked opened before waiting, so a cancelled wait does not reopen
                // the program next time. In that case this method does not create locale.cfg.
                File.WriteAllText(path, "opened", Encoding.ASCII);
                App.Log("First client download complete; configuration opened once.");
                // Polls every 250 ms. Cancellation stops the waiting but does not end the started
                // process.
                while (!process.HasExited)
                    await Task.Delay(250, cancellationToken);
            }
            EnsureLocaleConfig(rootDirectory);
            return true;
        }

        /// <summary>
        /// Writes the default text to a uniquely named temporary file and moves it into place.
        /// File.Move does not overwrite, so if locale.cfg appeared in the meantime the IOException
        /// is swallowed and the existing file is kept. The finally block removes the temporary file
        /// whenever the move did not happen.
        /// </summary>
        public static void EnsureLocaleConfig(string rootDirectory)
        {
            var localePath = Path.Combine(rootDirectory, "locale.cfg");
            if (File.Exists(localePath))
                return;
            var temporaryPath = localePath + ".zennetec-default-" + Guid.NewGuid().ToString("N");
            try
            {
                File.WriteAllText(temporaryPath, "1252 en\r\n", Encoding.ASCII);
                try
                {
                    File.Move(temporaryPath, localePath);
                }
                catch (IOException)
                {
                    if (!File.Exists(localePath))
                        throw;
                }
            }
            finally
            {
                if (File.Exists(temporaryPath))
                    File.Delete(temporaryPath);
            }
        }

    }
}
