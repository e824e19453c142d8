/*
 * Resumes patch file downloads and turns their failures into localized messages.
 * ResumableDownload.Prepare compares a ".meta" sidecar, holding the file's size and hashes, with
 * the current manifest entry to decide whether a partial file may be continued, and returns the
 * byte offset that DownloadAsync resumes from. DownloadAsync rehashes the saved prefix, asks the
 * server for the rest with a range request, validates the reply, appends and hashes the new bytes
 * while reporting progress, and returns MD5 and SHA-256 of the whole file. DownloadMessages maps
 * exceptions to busy, disk-space, write, integrity or network texts. App.Log records diagnostics,
 * and TaskbarProgress mirrors progress on the taskbar button, switching itself off after its first
 * failure.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Threading;

namespace Patcher
{
    /// <summary>
    /// The application that App.xaml starts with MainWindow, and the log that the "Details" text
    /// of DownloadMessages sends the player to.
    /// </summary>
    public partial class App : System.Windows.Application
    {
        private static readonly object LogSync = new object();
        /// <summary>
        /// Appends one timestamped line to syserr/ixdedex.log in the client folder, creating the
        /// folder. Calls come from background threads, so writes are serialised; a failure to log
        /// never throws.
        /// </summary>
        internal static void Log(string message)
        {
            try
            {
                // The folder is resolved against the application base directory rather than the
                // working directory, so the log lands beside the executable however the patcher
                // was started.
                string directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "syserr");
                lock (LogSync)
                {
                    Directory.CreateDirectory(directory);
                    // Invariant culture fixes the timestamp layout to millisecond precision
                    // whatever the player's regional settings are.
                    File.AppendAllText(Path.Combine(directory, "ixdedex.log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + " " + message + Environment.NewLine);
                }
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// Holds no state in memory; the resume state lives on disk as the partial payload at path plus
    /// its path.meta sidecar.
    /// </summary>
    internal static class ResumableDownload
    {
        /// <summary>
        /// Used both as the FileStream buffer size and as the largest chunk read or hashed at a
        /// time.
        /// </summary>
        private const int BufferSize = 128 * 1024;
        /// <summary>
        /// Free space that must remain on the volume after the rest of a download is written;
        /// CheckSpace refuses to start otherwise.
        /// </summary>
        private const long DiskReserve = 16L * 1024 * 1024;
        /// <summary>
        /// SetLastError lets CheckSpace read the Win32 error code when the call fails; "available"
        /// is the space usable by the calling user.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern bool GetDiskFreeSpaceEx(string directory, out ulong available, out ulong total, out ulong free);
        /// <summary>
        /// Joins size (or "unknown"), SHA-256 and the second hash with newlines, lowercased so the
        /// comparison ignores hash casing; for example size 1000, SHA256 "AB12", Hash null gives
        /// "1000\nab12\n".
        /// </summary>
        private static string Identity(PatchFile file)
        {
            return (file.SizeSpecified ? file.Size.ToString(System.Globalization.CultureInfo.InvariantCulture) : "unknown") + "\n" +
                   (file.SHA256 ?? "").ToLowerInvariant() + "\n" + (file.Hash ?? "").ToLowerInvariant();
        }
        /// <summary>
        /// Returns the offset to pass to DownloadAsync. Resume is allowed only when the size is
        /// known, both files exist, the sidecar is under 512 bytes, its text equals the current
        /// identity and the partial file is no longer than the size; for example size 1000, a
        /// 400-byte partial and a matching sidecar return 400.
        /// </summary>
        internal static long Prepare(PatchFile file, string path)
        {
            // An old or changed partial payload must not be append-resumed with
            // a newer identity. New files carry the resume identity immediately.
            string meta = path + ".meta";
            if (file.SizeSpecified && File.Exists(path) && File.Exists(meta) &&
                new FileInfo(meta).Length < 512 && File.ReadAllText(meta) == Identity(file) &&
                new FileInfo(path).Length <= file.Size)
                return new FileInfo(path).Length;
            // On any mismatch the stale payload and sidecar are removed and the new identity is
            // written at once, so even a download that fails straight away can be resumed against
            // the right manifest entry.
            Discard(path);
            File.WriteAllText(meta, Identity(file));
            return File.Exists(path) ? new FileInfo(path).Length : 0;
        }
        /// <summary>
        /// Deletes payload and sidecar together so a leftover sidecar can never vouch for a
        /// different file.
        /// </summary>
        internal static void Discard(string path) { File.Delete(path); File.Delete(path + ".meta"); }
        /// <summary>
        /// Decides whether a failure lies on the local machine rather than the network: access
        /// denied, the private disk-space error, or an IOException or Win32Exception whose code is
        /// in the list. The code is NativeErrorCode for Win32Exception and the low 16 bits of
        /// HResult otherwise; Failure uses this to choose the "Write" message.
        /// </summary>
        internal static bool IsLocalFailure(Exception error)
        {
            int code = error is System.ComponentModel.Win32Exception werror ? werror.NativeErrorCode : (error.HResult & 0xffff);
            return error is UnauthorizedAccessException || error is DiskSpaceException ||
                   ((error is IOException || error is System.ComponentModel.Win32Exception) &&
                    (code == 3 || code == 5 || code == 19 || code == 21 || code == 23 || code == 29 ||
                     code == 30 || code == 31 || code == 32 || code == 33 || code == 39 ||
                     code == 112 || code == 206 || code == 1117));
        }
        /// <summary>
        /// Checks free space on the volume holding path's directory. A failed query is rethrown as
        /// a Win32Exception carrying the last error.
        /// </summary>
        internal static void CheckSpace(string path, long remaining)
        {
            if (!GetDiskFreeSpaceEx(Path.GetDirectoryName(path), out ulong available, out ulong total, out _))
                throw new System.ComponentModel.Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            // Throws when remaining is negative, exceeds what is available, or would leave less
            // than DiskReserve; for example 1 GiB remaining with 1.01 GiB available leaves about
            // 10 MiB, below 16 MiB, so it throws. The needed figure in the message adds 0.015625
            // GiB, which is DiskReserve expressed in GiB.
            if (remaining < 0 || (ulong)remaining > available || (ulong)(long)available - (ulong)remaining < (ulong)DiskReserve)
                throw new DiskSpaceException(DownloadMessages.T("Space", path,
                    Math.Max(0, remaining) / 1024.0 / 1024 / 1024 + 0.015625, available / 1024.0 / 1024 / 1024));
        }
        /// <summary>
        /// Derives from IOException so handlers of general I/O errors still catch it, and
        /// IsLocalFailure treats it as local; Failure recognises it by type name and shows its
        /// message unchanged.
        /// </summary>
        private sealed class DiskSpaceException : IOException
        {
            internal DiskSpaceException(string message) : base(message) { }
        }
        /// <summary>
        /// offset must come from Prepare. The progress callback receives bytes so far, expected
        /// total (0 when unknown) and smoothed bytes per second.
        /// </summary>
        internal static async System.Threading.Tasks.Task<FileHashes> DownloadAsync(
            System.Net.Http.HttpClient client, PatchFile file, string url, string path,
            long offset, TimeSpan idleTimeout, CancellationToken token, Action<long, long, long> progress)
        {
            // A partial file that already reaches the manifest size is only hashed and no request
            // is sent.
            if (file.SizeSpecified && offset == file.Size && File.Exists(path))
                return await HashExistingAsync(path, token).ConfigureAwait(false);
            // Keep every stream wait outside the WPF synchronization context.
            CheckSpace(path, file.SizeSpecified ? file.Size - offset : 0);
            // OpenOrCreate does not truncate, so the saved prefix stays readable for rehashing;
            // FileShare.None keeps other processes from changing it during the download.
            using (FileStream output = new FileStream(path, FileMode.OpenOrCreate,
                   FileAccess.ReadWrite, FileShare.None, BufferSize, true))
            using (System.Security.Cryptography.HashAlgorithm md5 = System.Security.Cryptography.MD5.Create())
            using (System.Security.Cryptography.HashAlgorithm sha256 = System.Security.Cryptography.SHA256.Create())
            {
                byte[] buffer = new byte[BufferSize];
                // Counts bytes of the saved prefix fed into both hashes so far.
                long prefix = 0;
                // First report shows the resumed position before any network traffic, with speed
                // 0.
                progress(offset, file.SizeSpecified ? file.Size : 0, 0);
                // Only the already persisted byte range is prehashed, in
                // bounded chunks.
                while (prefix < offset)
                {
                    // The read length is capped at the bytes still missing from the prefix, so the
                    // hashes cover exactly offset bytes and the stream ends positioned at offset
                    // for the appends.
                    int read = await output.ReadAsync(buffer, 0,
                        (int)Math.Min(buffer.Length, offset - prefix), token).ConfigureAwait(false);
                    // A file shorter than offset after Prepare means it was altered in between;
                    // resuming would produce wrong hashes.
                    if (read == 0) throw new IOException("The saved download changed while opening it.");
                    md5.TransformBlock(buffer, 0, read, buffer, 0);
                    sha256.TransformBlock(buffer, 0, read, buffer, 0);
                    prefix += read;
                }
                using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url))
                {
                    // Request the raw bytes so a returned range matches the
                    // saved file.
                    request.Headers.AcceptEncoding.ParseAdd("identity");
                    // Asks for "bytes=offset-", the open-ended tail of the file.
                    if (offset > 0) request.Headers.Range = new System.Net.Http.Headers.RangeHeaderValue(offset, null);
                    // ResponseHeadersRead returns once the headers arrive, so the body is streamed
                    // in chunks rather than buffered whole in memory.
                    using (var response = await client.SendAsync(request,
                        System.Net.Http.HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false))
                {
                    // A 416 becomes InvalidDataException, which Failure reports as an integrity
                    // problem rather than a network one.
                    if (response.StatusCode == System.Net.HttpStatusCode.RequestedRangeNotSatisfiable)
                        throw new InvalidDataException("The server rejected the saved download range.");
                    response.EnsureSuccessStatusCode();
                    // Without a manifest size the total comes from Content-Length; 0 means unknown
                    // and switches off the size checks below.
                    long expected = file.SizeSpecified ? file.Size : (response.Content.Headers.ContentLength ?? 0);
                    if (response.StatusCode == System.Net.HttpStatusCode.PartialContent)
                    {
                        var range = response.Content.Headers.ContentRange;
                        // A declared Content-Length must match the returned range.
                        long? contentLength = response.Content.Headers.ContentLength;
                        // The returned range must start exactly at offset, lie inside the total
                        // length, match the manifest size and agree with Content-Length. For
                        // offset 400 and size 1000 only "bytes 400-999/1000" with a Content-Length
                        // of 600 or none passes.
                        if (range == null || range.Unit != "bytes" ||
                            !range.HasRange || !range.HasLength || range.From != offset || range.To < offset || range.To >= range.Length ||
                            (file.SizeSpecified && range.Length != file.Size) ||
                            (contentLength != null && contentLength != range.To - range.From + 1))
                            throw new InvalidDataException("The server returned an invalid download range.");
                        // The total length declared by Content-Range becomes the expected size.
                        expected = range.Length.Value;
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // A 200 reply means the server ignored the range and sends the whole file,
                        // so the download restarts from byte 0.
                        offset = 0;
                        // The restart needs room for the whole file, not just the remainder
                        // checked earlier.
                        CheckSpace(path, expected);
                        if (file.SizeSpecified && response.Content.Headers.ContentLength != null &&
                            response.Content.Headers.ContentLength.Value != file.Size)
                            throw new InvalidDataException("The server file size differs from the manifest.");
                    }
                    else throw new InvalidDataException("Unexpected status for a file download.");
                    using (Stream input = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    {
                        // A 200 fallback restarts from zero. Never hash
                        // prewritten bytes as though no prefix existed.
                        if (offset == 0) { md5.Initialize(); sha256.Initialize(); output.Position = 0; }
                        // Truncates anything past the resume point, such as saved bytes beyond
                        // offset, or the whole old payload after a 200 restart.
                        output.SetLength(offset);
                        // received counts from the resume point, so progress and the final size
                        // include the saved prefix.
                        long received = offset;
                        long lastReport = 0;
                        // Together with lastReport this bounds the window over which the current
                        // speed is measured.
                        long bytesAtLastReport = offset;
                        Stopwatch timer = Stopwatch.StartNew();
                        double speed = 0;
                        progress(received, expected, 0);
                        int count;
                        // The loop ends when NetworkTransfer.ReadAsync returns 0 for the end of
                        // the body.
                        while ((count = await NetworkTransfer.ReadAsync(input, buffer, idleTimeout, token).ConfigureAwait(false)) > 0)
                        {
                            // Checked before writing, so bytes beyond the expected size never
                            // reach the file; skipped when the size is unknown.
                            if (expected > 0 && count > expected - received)
                                throw new InvalidDataException("The download exceeds the expected file size.");
                            await output.WriteAsync(buffer, 0, count, token).ConfigureAwait(false);
                            md5.TransformBlock(buffer, 0, count, buffer, 0);
                            sha256.TransformBlock(buffer, 0, count, buffer, 0);
                            received += count;
                            long now = timer.ElapsedMilliseconds;
                            // Progress is reported at most once every 250 ms to keep callback
                            // traffic low.
                            if (now - lastReport >= 250)
                            {
                                // Bytes since the last report divided by elapsed seconds; for
                                // example 500,000 bytes over 250 ms gives 2,000,000 bytes per
                                // second.
                                double instant = (received - bytesAtLastReport) * 1000.0 / (now - lastReport);
                                // Damp single-read bursts enough to keep the
                                // estimate readable without hiding sustained
                                // slowdowns. The first sample needs no history.
                                speed = speed <= 0 ? instant : speed * 0.75 + instant * 0.25;
                                // With a previous speed of 1,000,000 and an instant rate of
                                // 2,000,000 the reported value is 1,250,000.
                                progress(received, expected, (long)speed);
                                lastReport = now;
                                bytesAtLastReport = received;
                            }
                        }
                        // Flushed before the length check so that everything received is on disk
                        // even when that check throws, keeping it available for a later resume.
                        await output.FlushAsync(token).ConfigureAwait(false);
                        // A body shorter than expected leaves the partial file in place; with an
                        // unknown size (expected 0) no completeness check is possible.
                        if (expected > 0 && received != expected)
                            throw new IOException("The connection ended before the complete file arrived.");
                        // Finishing with an empty block completes both hashes over every byte fed
                        // in, prefix included.
                        md5.TransformFinalBlock(new byte[0], 0, 0);
                        sha256.TransformFinalBlock(new byte[0], 0, 0);
                        // Size is the total file length, not just the bytes received in this call.
                        return new FileHashes { Size = received, MD5 = Hex(md5.Hash), SHA256 = Hex(sha256.Hash) };
                    }
                }
            }
        }
        }
        /// <summary>
        /// Hashes an already complete file from the start, used when the saved partial already has
        /// the manifest size.
        /// </summary>
        private static async System.Threading.Tasks.Task<FileHashes> HashExistingAsync(string path, CancellationToken token)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None, BufferSize, true))
            using (System.Security.Cryptography.HashAlgorithm md5 = System.Security.Cryptography.MD5.Create())
            using (System.Security.Cryptography.HashAlgorithm sha256 = System.Security.Cryptography.SHA256.Create())
            {
                byte[] buffer = new byte[BufferSize];
                int count;
                while ((count = await stream.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false)) > 0)
                {
                    md5.TransformBlock(buffer, 0, count, buffer, 0);
                    sha256.TransformBlock(buffer, 0, count, buffer, 0);
                }
                md5.TransformFinalBlock(new byte[0], 0, 0);
                sha256.TransformFinalBlock(new byte[0], 0, 0);
                // stream.Length is the file's full length, matching what DownloadAsync reports as
                // Size for a completed download.
                return new FileHashes { Size = stream.Length, MD5 = Hex(md5.Hash), SHA256 = Hex(sha256.Hash) };
            }
        }
        /// <summary>
        /// Converts the hash to lowercase hex without separators, e.g. bytes AB CD become "abcd",
        /// the same casing that Identity uses for comparison.
        /// </summary>
        private static string Hex(byte[] value) { return BitConverter.ToString(value).Replace("-", "").ToLowerInvariant(); }
    }
    /// <summary>
    /// Supplies the user-facing download texts and picks one for a given exception.
    /// </summary>
    internal static class DownloadMessages
    {
        // Each row holds its key followed by one text per entry of Codes.
        private static readonly string[] Codes = { "ru","en","de","fr","es","it","pl","ro","tr","pt","cs","hu" };
        /// <summary>
        /// Keys are Space, Resume, Network, Write, Busy, Integrity and Details; every row must keep
        /// one text per language, in the order of Codes, or T will show text in the wrong language.
        /// </summary>
        private static readonly string[][] Text = {
            new[]{"Space",
"Недостаточно места для {0}. Нужно ещё {1:F2} ГиБ, доступно {2:F2} ГиБ. Освободите место и повторите; старые паки пока нужны.",
"Not enough space for {0}. Another {1:F2} GiB is required; {2:F2} GiB is available. Free space and retry; the old packs are still needed.",
"Nicht genug Platz für {0}. Noch {1:F2} GiB benötigt, {2:F2} GiB verfügbar. Speicher freigeben und erneut versuchen; alte Pakete werden noch benötigt.",
"Espace insuffisant pour {0}. Il faut encore {1:F2} Gio ; {2:F2} Gio disponibles. Libérez de l’espace et réessayez ; les anciens packs sont encore nécessaires.",
"Espacio insuficiente para {0}. Se necesitan otros {1:F2} GiB; hay {2:F2} GiB. Libera espacio y reintenta; los paquetes antiguos aún son necesarios.",
"Spazio insufficiente per {0}. Servono altri {1:F2} GiB; disponibili {2:F2} GiB. Libera spazio e riprova; i vecchi pacchetti servono ancora.",
"Za mało miejsca dla {0}. Potrzeba jeszcze {1:F2} GiB; dostępne {2:F2} GiB. Zwolnij miejsce i ponów; stare pakiety są nadal potrzebne.",
"Spațiu insuficient pentru {0}. Mai sunt necesari {1:F2} GiB; disponibili {2:F2} GiB. Eliberează spațiu și reîncearcă; pachetele vechi sunt încă necesare.",
"{0} için alan yetersiz. {1:F2} GiB daha gerekli; {2:F2} GiB kullanılabilir. Yer açıp yeniden dene; eski paketler hâlâ gerekli.",
"Espaço insuficiente para {0}. São necessários mais {1:F2} GiB; disponíveis {2:F2} GiB. Liberta espaço e repete; os pacotes antigos ainda são necessários.",
"Nedostatek místa pro {0}. Je potřeba dalších {1:F2} GiB; dostupných {2:F2} GiB. Uvolni místo a opakuj; staré balíčky jsou stále potřeba.",
"Nincs elég hely: {0}. Még {1:F2} GiB szükséges; {2:F2} GiB elérhető. Szabadíts fel helyet és próbáld újra; a régi csomagok még szükségesek." },
            new[]{"Resume","Докачка {0}","Resuming {0}","Download fortsetzen: {0}","Reprise de {0}","Reanudando {0}","Ripresa di {0}","Wznawianie {0}","Reluare {0}","{0} sürdürülüyor","A retomar {0}","Pokračování {0}","Folytatás: {0}"},
            new[]{"Network","Загрузка прервалась. Скачанная часть сохранена; нажмите «Повторить» для докачки. Причина: {0}","Download interrupted. The partial file was saved; press Retry to resume. Reason: {0}","Download unterbrochen. Der geladene Teil ist gespeichert; Erneut versuchen setzt fort. Grund: {0}","Téléchargement interrompu. La partie reçue est conservée ; Réessayer reprend le téléchargement. Cause : {0}","Descarga interrumpida. La parte descargada se conserva; pulsa Reintentar para continuar. Motivo: {0}","Download interrotto. La parte ricevuta è salvata; premi Riprova per continuare. Motivo: {0}","Pobieranie przerwane. Część pliku zachowano; naciśnij Ponów, aby kontynuować. Powód: {0}","Descărcare întreruptă. Partea primită a fost păstrată; apasă Reîncearcă pentru a continua. Cauza: {0}","İndirme kesildi. İndirilen bölüm kaydedildi; sürdürmek için Yeniden dene düğmesine bas. Neden: {0}","Transferência interrompida. A parte recebida foi guardada; repete para continuar. Motivo: {0}","Stahování přerušeno. Stažená část je uložena; pokračuj tlačítkem Opakovat. Důvod: {0}","A letöltés megszakadt. A letöltött rész megmaradt; az Újra gombbal folytatható. Ok: {0}"},
            new[]{"Write","Windows не смог записать файл. Проверьте свободное место и доступ к папке клиента. Причина: {0}","Windows could not write the file. Check free space and access to the client folder. Reason: {0}","Windows konnte die Datei nicht schreiben. Freien Platz und Ordnerzugriff prüfen. Grund: {0}","Windows ne peut pas écrire le fichier. Vérifiez l’espace libre et l’accès au dossier du client. Cause : {0}","Windows no pudo escribir el archivo. Comprueba el espacio libre y el acceso a la carpeta del cliente. Motivo: {0}","Windows non può scrivere il file. Controlla lo spazio libero e l’accesso alla cartella del client. Motivo: {0}","Windows nie może zapisać pliku. Sprawdź wolne miejsce i dostęp do folderu klienta. Powód: {0}","Windows nu a putut scrie fișierul. Verifică spațiul liber și accesul la folderul clientului. Cauza: {0}","Windows dosyayı yazamadı. Boş alanı ve istemci klasörü erişimini kontrol et. Neden: {0}","O Windows não conseguiu gravar o ficheiro. Verifica o espaço livre e o acesso à pasta do cliente. Motivo: {0}","Windows nemohl zapsat soubor. Zkontroluj volné místo a přístup ke složce klienta. Důvod: {0}","A Windows nem tudta írni a fájlt. Ellenőrizd a szabad helyet és a kliensmappa elérését. Ok: {0}"},
            new[]{"Busy","Файл занят другой программой. Закройте игру и повторите обновление. Причина: {0}","The file is in use by another program. Close the game and retry the update. Reason: {0}","Eine andere Anwendung nutzt die Datei. Spiel schließen und Update wiederholen. Grund: {0}","Le fichier est utilisé par un autre programme. Fermez le jeu et réessayez. Cause : {0}","Otro programa está usando el archivo. Cierra el juego y reintenta. Motivo: {0}","Un altro programma usa il file. Chiudi il gioco e riprova. Motivo: {0}","Inny program używa pliku. Zamknij grę i ponów aktualizację. Powód: {0}","Fișierul este folosit de alt program. Închide jocul și reîncearcă. Cauza: {0}","Dosya başka bir programda kullanılıyor. Oyunu kapatıp güncellemeyi yeniden dene. Neden: {0}","Outro programa está a usar o ficheiro. Fecha o jogo e repete a atualização. Motivo: {0}","Soubor používá jiný program. Zavři hru a opakuj aktualizaci. Důvod: {0}","A fájlt másik program használja. Zárd be a játékot és próbáld újra. Ok: {0}"},
            new[]{"Integrity","Проверка целостности не пройдена. Повреждённая загрузка удалена; повторите обновление. Причина: {0}","Integrity verification failed. The damaged download was removed; retry the update. Reason: {0}","Integritätsprüfung fehlgeschlagen. Beschädigter Download entfernt; Update wiederholen. Grund: {0}","La vérification d’intégrité a échoué. Le téléchargement endommagé a été supprimé ; réessayez. Cause : {0}","Falló la verificación de integridad. Se eliminó la descarga dañada; reintenta. Motivo: {0}","Verifica d’integrità fallita. Il download danneggiato è stato rimosso; riprova. Motivo: {0}","Weryfikacja integralności nieudana. Uszkodzone pobranie usunięto; ponów. Powód: {0}","Verificarea integrității a eșuat. Descărcarea deteriorată a fost eliminată; reîncearcă. Cauza: {0}","Bütünlük doğrulaması başarısız. Bozuk indirme silindi; yeniden dene. Neden: {0}","A verificação de integridade falhou. A transferência danificada foi removida; repete. Motivo: {0}","Kontrola integrity selhala. Poškozené stahování bylo odstraněno; opakuj aktualizaci. Důvod: {0}","Az épségellenőrzés sikertelen. A sérült letöltést eltávolítottuk; próbáld újra. Ok: {0}"},
            new[]{"Details","{0}\r\n\r\nПодробности: syserr/ixdedex.log","{0}\r\n\r\nDetails: syserr/ixdedex.log","{0}\r\n\r\nDetails: syserr/ixdedex.log","{0}\r\n\r\nDétails : syserr/ixdedex.log","{0}\r\n\r\nDetalles: syserr/ixdedex.log","{0}\r\n\r\nDettagli: syserr/ixdedex.log","{0}\r\n\r\nSzczegóły: syserr/ixdedex.log","{0}\r\n\r\nDetalii: syserr/ixdedex.log","{0}\r\n\r\nAyrıntılar: syserr/ixdedex.log","{0}\r\n\r\nDetalhes: syserr/ixdedex.log","{0}\r\n\r\nPodrobnosti: syserr/ixdedex.log","{0}\r\n\r\nRészletek: syserr/ixdedex.log"}
        };
        /// <summary>
        /// Finds the row whose first entry equals key and formats the text for the current language
        /// with the current culture, so decimals in the Space text follow local conventions.
        /// </summary>
        internal static string T(string key, params object[] args)
        {
            // Language position in Codes; the matching text sits one column further, after the
            // key. For "de", index 2 selects item[3].
            int index = Array.IndexOf(Codes, Localization.CurrentLanguage.Code);
            // An unlisted language falls back to index 1, the English column.
            if (index < 0) index = 1;
            foreach (string[] item in Text) if (item[0] == key) return string.Format(System.Globalization.CultureInfo.CurrentCulture, item[index + 1], args);
            // An unknown key throws rather than returning an empty message.
            throw new ArgumentException("Unknown download message: " + key);
        }
        /// <summary>
        /// Checks run in a fixed order: busy file, disk space, other local failures, integrity, and
        /// finally network, which also covers anything unrecognised.
        /// </summary>
        internal static string Failure(Exception error)
        {
            // The innermost exception supplies the reason text shown to the player.
            Exception root = error;
            while (root.InnerException != null) root = root.InnerException;
            // The code comes from the outer exception, not the root, and is derived the same way
            // as in IsLocalFailure.
            int code = error is System.ComponentModel.Win32Exception werror ? werror.NativeErrorCode : (error.HResult & 0xffff);
            // These two codes are tested before IsLocalFailure, which also lists them, so they get
            // the more specific "Busy" text rather than "Write".
            if (code == 32 || code == 33) return T("Busy", root.Message);
            if (error.GetType().Name == "DiskSpaceException") // Avoid exposing the private class.
                return error.Message;
            // Disk-space errors never reach here, because the previous check already returned
            // their own message.
            if (ResumableDownload.IsLocalFailure(error)) return T("Write", root.Message);
            // Range, size and server-status problems raised as InvalidDataException by
            // DownloadAsync are reported as integrity failures.
            if (error is InvalidDataException) return T("Integrity", root.Message);
            return T("Network", root.Message);
        }
    }
    /// <summary>Owns ITaskbarList3 so the rest of the patcher does not depend on shell interop.</summary>
    internal static partial class TaskbarProgress
    {
        /// <summary>
        /// COM calls these methods by vtable slot, so their order must match the shell interface
        /// exactly; methods the code never uses still have to be declared to keep later slots
        /// aligned.
        /// </summary>
        [System.Runtime.InteropServices.ComImport,
         System.Runtime.InteropServices.Guid("EA1AFB91-9E28-4B86-90E9-9E9F8A5EEA84"),
         System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        private interface ITaskbarList3
        {
            void HrInit();
            void AddTab(IntPtr window);
            void DeleteTab(IntPtr window);
            void ActivateTab(IntPtr window);
            void SetActiveAlt(IntPtr window);
            void MarkFullscreenWindow(IntPtr window, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)] bool fullscreen);
            void SetProgressValue(IntPtr window, ulong completed, ulong total);
            void SetProgressState(IntPtr window, TaskbarProgressState state);
            void RegisterTab(IntPtr tab, IntPtr mainWindow);
            void UnregisterTab(IntPtr tab);
            void SetTabOrder(IntPtr tab, IntPtr insertBefore);
            void SetTabActive(IntPtr tab, IntPtr mainWindow, uint reserved);
            void ThumbBarAddButtons(IntPtr window, uint buttonCount, IntPtr buttons);
            void ThumbBarUpdateButtons(IntPtr window, uint buttonCount, IntPtr buttons);
            void ThumbBarSetImageList(IntPtr window, IntPtr imageList);
            void SetOverlayIcon(IntPtr window, IntPtr icon, string description);
            void SetThumbnailTooltip(IntPtr window, string tip);
            void SetThumbnailClip(IntPtr window, IntPtr clip);
        }

        /// <summary>The shell's TaskbarList coclass, created through COM.</summary>
        [System.Runtime.InteropServices.ComImport,
         System.Runtime.InteropServices.Guid("56FDF344-FD6D-11d0-958A-006097C9A090"),
         System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
        private class CTaskbarList
        {
        }

        /// <summary>
        /// Created lazily by GetInstance and shared by every window afterwards.
        /// </summary>
        private static ITaskbarList3 taskbar;
        /// <summary>
        /// Set by any failed call; from then on GetInstance returns null and all progress calls
        /// become no-ops.
        /// </summary>
        private static bool unavailable;
        /// <summary>
        /// Guards creation of the shared COM object against concurrent first calls.
        /// </summary>
        private static readonly object Sync = new object();
        /// <summary>
        /// Exceptions are swallowed, so a taskbar problem never interrupts the download it is
        /// reporting on.
        /// </summary>
        public static void SetState(System.Windows.Window window, TaskbarProgressState state)
        {
            try
            {
                var list = GetInstance();
                if (list != null) list.SetProgressState(GetHandle(window), state);
            }
            catch { unavailable = true; }
        }

        /// <summary>
        /// Negative completed values become 0 and total is raised to at least 1, so the shell never
        /// receives a zero total.
        /// </summary>
        public static void SetValue(System.Windows.Window window, int completed, int total)
        {
            try
            {
                var list = GetInstance();
                if (list == null) return;
                IntPtr handle = GetHandle(window);
                // The state is switched to Normal before each value, so a call to SetValue also
                // leaves a paused, error or indeterminate display.
                list.SetProgressState(handle, TaskbarProgressState.Normal);
                list.SetProgressValue(handle, (ulong)Math.Max(0, completed), (ulong)Math.Max(1, total));
            }
            catch { unavailable = true; }
        }

        private static ITaskbarList3 GetInstance()
        {
            // Older Windows versions below 6.1 and an earlier failure both skip COM entirely.
            if (unavailable || Environment.OSVersion.Version < new Version(6, 1)) return null;
            // The unlocked fast path returns the existing instance; the lock below is only taken
            // while it has not been created yet.
            if (taskbar != null) return taskbar;
            lock (Sync)
            {
                // Checked again under the lock so two threads racing here create only one
                // instance.
                if (taskbar == null && !unavailable)
                {
                    taskbar = (ITaskbarList3)new CTaskbarList();
                    // The object is initialised once, right after creation, before any other call
                    // is made on it.
                    taskbar.HrInit();
                }
                return taskbar;
            }
        }

        private static IntPtr GetHandle(System.Windows.Window window)
        {
            // The handle is read fresh on every call from the window's interop helper rather than
            // cached.
            return new System.Windows.Interop.WindowInteropHelper(window).Handle;
        }
    }
}
