/*
 * Holds user-interface text for twelve languages as key-to-text tables, picks one of them, and
 * turns text keys into display strings for the rest of the program. Initialize runs when called
 * directly or on the first read of CurrentLanguage. It takes the code saved in a text file under
 * the UserData folder beside the executable, else the operating system's install language, and
 * resolves it to a table, with English as the last resort. SelectLanguage switches tables later
 * and writes the chosen code back to that file, so the next start's Initialize reads it. Both set
 * the calling thread's culture to the chosen code, and T formats its arguments with that culture.
 * The tables are built once, by the static initializer of languages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Patcher
{
    /// <summary>
    /// Every member is static, so currentLanguage is one selection that every caller of T sees. The
    /// culture set by ApplyCulture belongs only to the thread that ran Initialize or
    /// SelectLanguage. On other threads, T formats with whatever culture those threads already
    /// have.
    /// </summary>
    internal static class Localization
    {
        /// <summary>
        /// Folder name joined to the application base directory in GetLanguageFilePath.
        /// SaveLanguage creates the folder when it is missing, so it does not have to exist
        /// beforehand.
        /// </summary>
        private const string UserDataDirectoryName = "UserData";
        /// <summary>
        /// File that holds nothing but the selected language code as plain text, such as "de".
        /// LoadSavedLanguage trims the whole content, so a trailing newline added by hand still
        /// matches.
        /// </summary>
        private const string LanguageFileName = "ixdedexer_language.txt";

        /// <summary>
        /// Filled once by CreateLanguages, and nothing shown here adds or removes entries
        /// afterwards. Its order is the order Languages exposes: Russian first, English second.
        /// FindLanguage returns the first entry whose code matches, so a repeated code would hide
        /// every later entry with that code.
        /// </summary>
        private static readonly List<LanguageDefinition> languages = CreateLanguages();
        /// <summary>
        /// Null until Initialize or SelectLanguage assigns it, and nothing here sets it back to
        /// null. So Initialize does its work at most once, and does none at all if SelectLanguage
        /// ran first.
        /// </summary>
        private static LanguageDefinition currentLanguage;

        /// <summary>
        /// Returns a read-only wrapper over the shared list, made anew on each read. Callers can
        /// enumerate the tables and pass a Code to SelectLanguage, but they cannot add or remove
        /// entries.
        /// </summary>
        public static IList<LanguageDefinition> Languages
        {
            get { return languages.AsReadOnly(); }
        }

        /// <summary>
        /// The first read triggers Initialize, so code that only calls T still gets a language
        /// without an explicit startup call. Later reads return the stored selection unchanged.
        /// </summary>
        public static LanguageDefinition CurrentLanguage
        {
            get
            {
                if (currentLanguage == null)
                    Initialize();
                return currentLanguage;
            }
        }

        /// <summary>
        /// Chooses the starting language in this order: saved code, then system language, then
        /// English. It applies the matching culture but never writes the file; only SelectLanguage
        /// saves. A second call, or a call made after SelectLanguage, returns at once without
        /// reading the saved file.
        /// </summary>
        public static void Initialize()
        {
            // Because of this guard, the culture is applied only on the thread that makes the
            // first successful call.
            if (currentLanguage != null)
                return;

            // A saved code wins over the system language even when the system language also has a
            // table. A missing file or a read error gives null here.
            string code = LoadSavedLanguage();
            // Only an absent, empty or whitespace-only saved value falls through to detection. A
            // saved but unknown code, such as "xx", skips detection and ends at the English
            // fallback on the next line.
            if (string.IsNullOrWhiteSpace(code))
                code = DetectSystemLanguage();

            // DetectSystemLanguage already returns a supported code or "en", so the "en" fallback
            // only matters for a saved code that matches no table. Because CreateLanguages always
            // adds "en", currentLanguage is non-null after this line. Example: saved "XX" →
            // FindLanguage gives null → English table.
            currentLanguage = FindLanguage(code) ?? FindLanguage("en");
            // Passes the table's own Code rather than the raw input. Example: a saved "DE" matches
            // table "de", so CreateSpecificCulture receives "de".
            ApplyCulture(currentLanguage.Code);
        }

        /// <summary>
        /// The steps run in this order so that a failed save, which is only logged, still leaves
        /// the new language and culture in effect for the rest of the session.
        /// </summary>
        public static void SelectLanguage(string code)
        {
            LanguageDefinition language = FindLanguage(code);
            // An unknown, null or blank code is ignored without any signal. The current language,
            // thread culture and saved file all stay as they were.
            if (language == null)
                return;

            // Replacing the shared field makes later T calls on any thread use the new table.
            // Strings that earlier T calls already returned keep their old text until the caller
            // asks for them again.
            currentLanguage = language;
            // Changes the culture only on the calling thread; other threads keep theirs.
            ApplyCulture(language.Code);
            // Saves the table's code, for example "fr" even when the caller passed "FR".
            // LoadSavedLanguage then returns that code on the next start.
            SaveLanguage(language.Code);
        }

        /// <summary>
        /// Passes an empty array, which makes the other overload skip string.Format. Braces in the
        /// text, such as "{0}" in FileFormat, therefore come back literally instead of raising
        /// FormatException for a missing argument.
        /// </summary>
        public static string T(string key)
        {
            return T(key, new object[0]);
        }

        /// <summary>
        /// Resolves a key in three steps: the current table, then the English table, then the key
        /// itself. A missing translation therefore shows English, and a missing key shows its own
        /// name, rather than failing. Example: T("TotalFormat", 3, 10) with English selected gives
        /// "Total: 3 of 10 files".
        /// </summary>
        public static string T(string key, params object[] arguments)
        {
            string value;
            // Reading CurrentLanguage here runs Initialize on first use. Keys compare ordinally,
            // so "play" does not find "Play".
            if (!CurrentLanguage.Strings.TryGetValue(key, out value))
            {
                // Looked up again on every miss rather than kept, so each fallback costs one more
                // scan of the language list.
                LanguageDefinition english = FindLanguage("en");
                // When neither table has the key, the key string itself becomes the text. If
                // arguments follow, that key is then used as the format string.
                if (english == null || !english.Strings.TryGetValue(key, out value))
                    value = key;
            }

            // A null or empty argument array returns the raw text. Otherwise the text must not use
            // a placeholder index beyond the arguments given, or string.Format throws
            // FormatException; RetryDownload uses {0}, {1} and {2}, so it needs three arguments.
            // CurrentCulture is the calling thread's culture, so a double 2.5 prints as "2,5"
            // under de-DE and "2.5" under en-US.
            if (arguments != null && arguments.Length > 0)
                return string.Format(CultureInfo.CurrentCulture, value, arguments);

            // Text reached without arguments is returned unchanged, including any literal braces.
            return value;
        }

        /// <summary>
        /// Maps a language code to its table, or returns null when no table matches.
        /// </summary>
        private static LanguageDefinition FindLanguage(string code)
        {
            // Null, empty and whitespace-only codes return null before the search, so code.Trim
            // below never runs on null.
            if (String.IsNullOrWhiteSpace(code))
                return null;

            // Scans the tables in the order CreateLanguages added them and stops at the first
            // match.
            return languages.Find(delegate(LanguageDefinition language)
            {
                // Matching ignores case and surrounding whitespace in the input, so " Pt " finds
                // "pt". Region forms are not reduced, so "pt-BR" finds nothing.
                return String.Equals(language.Code, code.Trim(), StringComparison.OrdinalIgnoreCase);
            });
        }

        /// <summary>
        /// Returns the operating system's install-language code if a table exists for it, and "en"
        /// otherwise.
        /// </summary>
        private static string DetectSystemLanguage()
        {
            // InstalledUICulture is the language the operating system was installed with, not the
            // current user's display language or the thread culture. The two-letter name drops the
            // region, so "de-AT" gives "de".
            string code = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;
            // Example: a Japanese install gives "ja", which has no table, so the method returns
            // "en".
            if (FindLanguage(code) != null)
                return code;

            return "en";
        }

        /// <summary>
        /// Returns the trimmed saved code, or null when the file is missing or cannot be read. An
        /// empty file gives "", which Initialize treats like a missing file.
        /// </summary>
        private static string LoadSavedLanguage()
        {
            try
            {
                string path = GetLanguageFilePath();
                return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
            }
            catch
            {
                // Every exception ends here as null, whether it comes from building the path,
                // checking for the file or reading it. An unreadable file therefore makes
                // Initialize fall back to detection instead of stopping startup.
                return null;
            }
        }

        /// <summary>
        /// Writes the code so the next Initialize restores it. A failure is only logged and does
        /// not undo the switch SelectLanguage has already made.
        /// </summary>
        private static void SaveLanguage(string code)
        {
            try
            {
                string path = GetLanguageFilePath();
                // Creates UserData when it is absent and does nothing when it exists. Without this
                // step, WriteAllText would fail on the first save.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // Replaces any previous content with the bare code, without a newline.
                File.WriteAllText(path, code);
            }
            catch (Exception err)
            {
                // Passes the exception message to App.Log. The exception goes no further, so
                // callers of SelectLanguage never see a save failure.
                App.Log("Could not save launcher language: " + err.Message);
            }
        }

        /// <summary>
        /// The path depends on the application base directory, not on a user profile. Every user of
        /// one installation therefore shares one saved language, and saving needs write access to
        /// that folder.
        /// </summary>
        private static string GetLanguageFilePath()
        {
            return Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory,
                UserDataDirectoryName,
                LanguageFileName);
        }

        /// <summary>
        /// Turns a language code into a specific culture and makes it both the formatting culture
        /// and the UI culture of the calling thread.
        /// </summary>
        private static void ApplyCulture(string code)
        {
            // An unknown culture name throws CultureNotFoundException, a subclass of
            // ArgumentException. It is swallowed below, so the thread keeps its previous culture
            // while the text table still changes.
            try
            {
                // CreateSpecificCulture turns a neutral code into a regional culture, for example
                // "de" into de-DE, which gives number and date formatting a region's conventions.
                CultureInfo culture = CultureInfo.CreateSpecificCulture(code);
                // CurrentCulture drives number, date and casing rules in string.Format and similar
                // calls, including the formatting T does. CurrentUICulture selects which resources
                // ResourceManager looks up.
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// Builds one table from alternating key and value arguments. The loop stops when fewer
        /// than two items remain, so an odd final key is dropped. Assigning through the indexer
        /// lets a repeated key replace the earlier value instead of throwing. Example: D("A", "1",
        /// "A", "2", "B") gives {A: "2"}.
        /// </summary>
        private static Dictionary<string, string> D(params string[] pairs)
        {
            // Ordinal comparison keeps key matching exact and case-sensitive, independent of the
            // thread culture that ApplyCulture changes.
            var result = new Dictionary<string, string>(StringComparer.Ordinal);
            for (int i = 0; i + 1 < pairs.Length; i += 2)
                result[pairs[i]] = pairs[i + 1];
            return result;
        }

        /// <summary>
        /// Builds every table in one call. A key missing from a table falls back to English in T,
        /// so a new key must at least go into the "en" entry to avoid showing the raw key. In every
        /// language, a key may only use placeholder indices that its callers supply.
        /// </summary>
        private static List<LanguageDefinition> CreateLanguages()
        {
            var result = new List<LanguageDefinition>();

            // Russian is added first, so Languages lists it first. "ru" is the string FindLanguage
            // matches and SaveLanguage writes. Values such as ReadyIntro contain "\r\n" line
            // breaks, including a trailing one.
            result.Add(new LanguageDefinition("ru", "Русский", D(
                "OfficialClient", "ОФИЦИАЛЬНЫЙ КЛИЕНТ",
                "Website", "САЙТ", "WebsiteTip", "Открыть game-portal.example",
                "Settings", "НАСТРОЙКИ", "SettingsTip", "Настройки игры",
                "Minimize", "Свернуть", "Close", "Закрыть",
                "ServerOnline", "СЕРВЕР ДОСТУПЕН",
                "Tagline", "Классическая MMORPG · Новые приключения",
                "UpdateCenter", "ЦЕНТР ОБНОВЛЕНИЙ", "FileWaiting", "Файл: ожидание",
                "FileFormat", "Файл: {0}", "TotalFormat", "Всего: {0} из {1} файлов",
                "ClientAutoCheck", "Клиент автоматически проверяется перед запуском",
                "CheckClient", "ПРОВЕРИТЬ ФАЙЛЫ", "Play", "ЗАПУСТИТЬ ИГРУ", "Checking", "ПРОВЕРКА КЛИЕНТА",
                "Retry", "ПОВТОРИТЬ",
                "ReadyIntro", "ZENNETEC · game-portal.example\r\nЦентр обновлений готов к работе.\r\n",
                "SettingsNotFound", "Файл настроек игры не найден: {0}",
                "WebsiteOpenFailed", "Не удалось открыть сайт.",
                "CheckDoneCurrent", "Проверка завершена: клиент актуален.",
                "UpdateDone", "Готово: обновлено файлов — {0}, загружено — {1}.",
                "UpdateErrorLog", "Ошибка обновления: {0}",
                "UpdateErrorDetails", "{0}\r\n\r\nПроверьте подключение к интернету и права записи в папку клиента.",
                "UpdateErrorTitle", "Ошибка обновления", "GameNotFound", "Файл игры не найден: {0}", "ErrorTitle", "Ошибка",
                "GameStarting", "Игра запускается.", "GameStartFailed", "Не удалось запустить игру.\r\n{0}",
                "VersionAvailable", "Доступна новая версия патчера {0}.",
                "VersionCheckFailed", "Проверка версии патчера недоступна: {0}",
                "AlreadyRunning", "Патчер уже запущен.",
                "UnexpectedError", "Произошла непредвиденная ошибка.\r\n{0}",
                "UnexpectedErrorTitle", "ZENNETEC — ошибка",
                "ManifestLabel", "Список обновлений", "FetchingManifest", "Получение актуального списка файлов…",
                "CheckingFile", "Проверка {0}", "FileCurrent", "{0} — актуален", "FileUpdated", "{0} — обновлён", "Done", "Готово",
                "ClientCurrent", "Клиент уже обновлён.", "ClientUpdated", "Обновление клиента завершено.",
                "ManifestTooLarge", "Список обновлений имеет недопустимый размер.",
                "ManifestDownloadFailed", "Не удалось получить список обновлений.",
                "DownloadedSizeMismatch", "Размер загруженного файла не совпадает с manifest.",
                "ChecksumMismatch", "Контрольная сумма загруженного файла не совпадает.",
                "RetryDownload", "Повтор загрузки {0} ({1}/{2})",
                "FileUpdateFailed", "Не удалось безопасно обновить файл {0}.", "DownloadingFile", "Загрузка {0}",
                "ManifestEmptyFile", "Manifest содержит пустую запись файла.",
                "ManifestDuplicateFile", "Manifest содержит дубликат файла: {0}",
                "ManifestBadSize", "Некорректный размер файла: {0}",
                "ManifestMissingChecksum", "Для файла отсутствует корректная контрольная сумма: {0}",
                "ManifestUnsafePath", "Недопустимый путь в manifest: {0}",
                "ManifestEmptyPath", "Manifest содержит пустой путь.",
                "WindowsReplaceFailed", "Windows не смог атомарно заменить {0}.",
                "Byte", "Б", "Kilobyte", "КБ", "Megabyte", "МБ", "Gigabyte", "ГБ")));

            // English is the table T falls back to for keys missing elsewhere and the language
            // Initialize ends on when nothing else matches. Its key set therefore decides which
            // keys can ever resolve to real text.
            result.Add(new LanguageDefinition("en", "English", D(
                "OfficialClient", "OFFICIAL CLIENT",
                "Website", "WEBSITE", "WebsiteTip", "Open game-portal.example",
                "Settings", "SETTINGS", "SettingsTip", "Game settings",
                "Minimize", "Minimize", "Close", "Close",
                "ServerOnline", "SERVER ONLINE",
                "Tagline", "Classic MMORPG · New adventures",
                "UpdateCenter", "UPDATE CENTER", "FileWaiting", "File: waiting",
                "FileFormat", "File: {0}", "TotalFormat", "Total: {0} of {1} files",
                "ClientAutoCheck", "The client is checked automatically before launch",
                "CheckClient", "CHECK FILES", "Play", "START GAME", "Checking", "CHECKING CLIENT",
                "Retry", "RETRY",
                "ReadyIntro", "ZENNETEC · game-portal.example\r\nThe update center is ready.\r\n",
                "SettingsNotFound", "Game settings file not found: {0}",
                "WebsiteOpenFailed", "Could not open the website.",
                "CheckDoneCurrent", "Check complete: the client is up to date.",
                "UpdateDone", "Done: {0} files updated, {1} downloaded.",
                "UpdateErrorLog", "Update error: {0}",
                "UpdateErrorDetails", "{0}\r\n\r\nCheck your internet connection and write access to the client folder.",
                "UpdateErrorTitle", "Update error", "GameNotFound", "Game file not found: {0}", "ErrorTitle", "Error",
                "GameStarting", "Starting the game.", "GameStartFailed", "Could not start the game.\r\n{0}",
                "VersionAvailable", "A new launcher version {0} is available.",
                "VersionCheckFailed", "Launcher version check is unavailable: {0}",
                "AlreadyRunning", "The launcher is already running.",
                "UnexpectedError", "An unexpected error occurred.\r\n{0}",
                "UnexpectedErrorTitle", "ZENNETEC — error",
                "ManifestLabel", "Update list", "FetchingManifest", "Getting the latest file list…",
                "CheckingFile", "Checking {0}", "FileCurrent", "{0} — up to date", "FileUpdated", "{0} — updated", "Done", "Done",
                "ClientCurrent", "The client is already up to date.", "ClientUpdated", "Client update complete.",
                "ManifestTooLarge", "The update list is too large.",
                "ManifestDownloadFailed", "Could not get the update list.",
                "DownloadedSizeMismatch", "The downloaded file size does not match the manifest.",
                "ChecksumMismatch", "The downloaded file checksum does not match.",
                "RetryDownload", "Retrying {0} ({1}/{2})", "FileUpdateFailed", "Could not safely update file {0}.", "DownloadingFile", "Downloading {0}",
                "ManifestEmptyFile", "The manifest contains an empty file entry.",
                "ManifestDuplicateFile", "The manifest contains a duplicate file: {0}",
                "ManifestBadSize", "Invalid file size: {0}",
                "ManifestMissingChecksum", "No valid checksum for file: {0}",
                "ManifestUnsafePath", "Invalid path in manifest: {0}",
                "ManifestEmptyPath", "The manifest contains an empty path.",
                "WindowsReplaceFailed", "Windows could not atomically replace {0}.",
                "Byte", "B", "Kilobyte", "KB", "Megabyte", "MB", "Gigabyte", "GB")));

            // German: "de" becomes de-DE in ApplyCulture. Word order can move a placeholder
            // without changing its index, as in CheckingFile "{0} wird geprüft", so callers pass
            // the same arguments as for English.
            result.Add(new LanguageDefinition("de", "Deutsch", D(
                "OfficialClient", "OFFIZIELLER CLIENT",
                "Website", "WEBSEITE", "WebsiteTip", "game-portal.example öffnen",
                "Settings", "EINSTELLUNGEN", "SettingsTip", "Spieleinstellungen",
                "Minimize", "Minimieren", "Close", "Schließen",
                "ServerOnline", "SERVER ONLINE",
                "Tagline", "Klassisches MMORPG · Neue Abenteuer",
                "UpdateCenter", "UPDATE-CENTER", "FileWaiting", "Datei: Warten",
                "FileFormat", "Datei: {0}", "TotalFormat", "Gesamt: {0} von {1} Dateien",
                "ClientAutoCheck", "Der Client wird vor dem Start automatisch geprüft",
                "CheckClient", "DATEIEN PRÜFEN",
                "Play", "SPIEL STARTEN", "Checking", "CLIENT WIRD GEPRÜFT", "Retry", "ERNEUT VERSUCHEN",
                "ReadyIntro", "ZENNETEC · game-portal.example\r\nDas Update-Center ist bereit.\r\n",
                "SettingsNotFound", "Spieleinstellungsdatei nicht gefunden: {0}",
                "WebsiteOpenFailed", "Die Webseite konnte nicht geöffnet werden.",
                "CheckDoneCurrent", "Prüfung abgeschlossen: Der Client ist aktuell.",
                "UpdateDone", "Fertig: {0} Dateien aktualisiert, {1} heruntergeladen.",
                "UpdateErrorLog", "Update-Fehler: {0}",
                "UpdateErrorDetails", "{0}\r\n\r\nPrüfe die Internetverbindung und die Schreibrechte im Client-Ordner.",
                "UpdateErrorTitle", "Update-Fehler", "GameNotFound", "Spieldatei nicht gefunden: {0}", "ErrorTitle", "Fehler",
                "GameStarting", "Das Spiel wird gestartet.", "GameStartFailed", "Das Spiel konnte nicht gestartet werden.\r\n{0}",
                "VersionAvailable", "Eine neue Launcher-Version {0} ist verfügbar.",
                "VersionCheckFailed", "Die Launcher-Versionsprüfung ist nicht verfügbar: {0}",
                "AlreadyRunning", "Der Launcher läuft bereits.",
                "UnexpectedError", "Ein unerwarteter Fehler ist aufgetreten.\r\n{0}",
                "UnexpectedErrorTitle", "ZENNETEC — Fehler",
                "ManifestLabel", "Update-Liste", "FetchingManifest", "Aktuelle Dateiliste wird abgerufen…",
                "CheckingFile", "{0} wird geprüft", "FileCurrent", "{0} — aktuell", "FileUpdated", "{0} — aktualisiert", "Done", "Fertig",
                "ClientCurrent", "Der Client ist bereits aktuell.", "ClientUpdated", "Client-Update abgeschlossen.",
                "ManifestTooLarge", "Die Update-Liste ist zu groß.",
                "ManifestDownloadFailed", "Die Update-Liste konnte nicht abgerufen werden.",
                "DownloadedSizeMismatch", "Die Größe der heruntergeladenen Datei stimmt nicht mit dem Manifest überein.",
                "ChecksumMismatch", "Die Prüfsumme der heruntergeladenen Datei stimmt nicht überein.",
                "RetryDownload", "Erneuter Download von {0} ({1}/{2})", "FileUpdateFailed", "Datei {0} konnte nicht sicher aktualisiert werden.", "DownloadingFile", "{0} wird heruntergeladen",
                "ManifestEmptyFile", "Das Manifest enthält einen leeren Dateieintrag.",
                "ManifestDuplicateFile", "Das Manifest enthält eine doppelte Datei: {0}",
                "ManifestBadSize", "Ungültige Dateigröße: {0}",
                "ManifestMissingChecksum", "Keine gültige Prüfsumme für Datei: {0}",
                "ManifestUnsafePath", "Ungültiger Pfad im Manifest: {0}",
                "ManifestEmptyPath", "Das Manifest enthält einen leeren Pfad.",
                "WindowsReplaceFailed", "Windows konnte {0} nicht atomar ersetzen.",
                "Byte", "B", "Kilobyte", "KB", "Megabyte", "MB", "Gigabyte", "GB")));

            // French uses different size units ("o", "Ko", "Mo", "Go"), so code that shows sizes
            // takes its units from the Byte to Gigabyte keys. TotalFormat also moves {1} after the
            // noun while keeping {0} as the first argument.
            result.Add(new LanguageDefinition("fr", "Français", D(
                "OfficialClient", "CLIENT OFFICIEL",
                "Website", "SITE", "WebsiteTip", "Ouvrir game-portal.example",
                "Settings", "PARAMÈTRES", "SettingsTip", "Paramètres du jeu",
                "Minimize", "Réduire", "Close", "Fermer",
                "ServerOnline", "SERVEUR EN LIGNE",
                "Tagline", "MMORPG classique · Nouvelles aventures",
                "UpdateCenter", "CENTRE DE MISE À JOUR", "FileWaiting", "Fichier : en attente",
                "FileFormat", "Fichier : {0}", "TotalFormat", "Total : {0} fichier(s) sur {1}",
                "ClientAutoCheck", "Le client est vérifié automatiquement avant le lancement",
                "CheckClient", "VÉRIFIER LES FICHIERS",
                "Play", "LANCER LE JEU", "Checking", "VÉRIFICATION DU CLIENT", "Retry", "RÉESSAYER",
                "ReadyIntro", "ZENNETEC · game-portal.example\r\nLe centre de mise à jour est prêt.\r\n",
                "SettingsNotFound", "Fichier de paramètres du jeu introuvable : {0}",
                "WebsiteOpenFailed", "Impossible d’ouvrir le site.",
                "CheckDoneCurrent", "Vérification terminée : le client est à jour.",
                "UpdateDone", "Terminé : {0} fichier(s) mis à jour, {1} téléchargé(s).",
                "UpdateErrorLog", "Erreur de mise à jour : {0}",
                "UpdateErrorDetails", "{0}\r\n\r\nVérifiez votre connexion Internet et les droits d’écriture dans le dossier du client.",
                "UpdateErrorTitle", "Erreur de mise à jour", "GameNotFound", "Fichier du jeu introuvable : {0}", "ErrorTitle", "Erreur",
                "GameStarting", "Lancement du jeu.", "GameStartFailed", "Impossible de lancer le jeu.\r\n{0}",
                "VersionAvailable", "Une nouvelle version {0} du lanceur est disponible.",
                "VersionCheckFailed", "La vérification de la version du lanceur est indisponible : {0}",
                "AlreadyRunning", "Le lanceur est déjà ouvert.",
                "UnexpectedError", "Une erreur inattendue s’est produite.\r\n{0}",
                "UnexpectedErrorTitle", "ZENNETEC — erreur",
                "ManifestLabel", "Liste des mises à jour", "FetchingManifest", "Récupération de la liste des fichiers…",
                "CheckingFile", "Vérification de {0}", "FileCurrent", "{0} — à jour", "FileUpdated", "{0} — mis à jour", "Done", "Terminé",
                "ClientCurrent", "Le client est déjà à jour.", "ClientUpdated", "Mise à jour du client terminée.",
                "ManifestTooLarge", "La liste des mises à jour est trop volumineuse.",
                "ManifestDownloadFailed", "Impossible d’obtenir la liste des mises à jour.",
                "DownloadedSizeMismatch", "La taille du fichier téléchargé ne correspond pas au manifeste.",
                "ChecksumMismatch", "La somme de contrôle du fichier téléchargé ne correspond pas.",
                "RetryDownload", "Nouvelle tentative pour {0} ({1}/{2})", "FileUpdateFailed", "Impossible de mettre à jour le fichier {0} en toute sécurité.", "DownloadingFile", "Téléchargement de {0}",
                "ManifestEmptyFile", "Le manifeste contient une entrée de fichier vide.",
                "ManifestDuplicateFile", "Le manifeste contient un fichier en double : {0}",
                "ManifestBadSize", "Taille de fichier incorrecte : {0}",
                "ManifestMissingChecksum", "Aucune somme de contrôle valide pour le fichier : {0}",
                "ManifestUnsafePath", "Chemin incorrect dans le manifeste : {0}",
                "ManifestEmptyPath", "Le manifeste contient un chemin vide.",
                "WindowsReplaceFailed", "Windows n’a pas pu remplacer {0} de façon atomique.",
                "Byte", "o", "Kilobyte", "Ko", "Megabyte", "Mo", "Gigabyte", "Go")));

            // Spanish: like every table here, UpdateErrorDetails starts with "{0}" followed by two
            // line breaks, so the caller's message shows above the advice text.
            result.Add(new LanguageDefinition("es", "Español", D(
                "OfficialClient", "CLIENTE OFICIAL",
                "Website", "SITIO WEB", "WebsiteTip", "Abrir game-portal.example",
                "Settings", "AJUSTES", "SettingsTip", "Ajustes del juego",
                "Minimize", "Minimizar", "Close", "Cerrar",
                "ServerOnline", "SERVIDOR DISPONIBLE",
                "Tagline", "MMORPG clásico · Nuevas aventuras",
                "UpdateCenter", "CENTRO DE ACTUALIZACIONES", "FileWaiting", "Archivo: en espera",
                "FileFormat", "Archivo: {0}", "TotalFormat", "Total: {0} de {1} archivos",
                "ClientAutoCheck", "El cliente se comprueba automáticamente antes de iniciar",
                "CheckClient", "COMPROBAR ARCHIVOS",
                "Play", "INICIAR JUEGO", "Checking", "COMPROBANDO CLIENTE", "Retry", "REINTENTAR",
                "ReadyIntro", "ZENNETEC · game-portal.example\r\nEl centro de actualizaciones está listo.\r\n",
                "SettingsNotFound", "No se encontró el archivo de ajustes del juego: {0}",
                "WebsiteOpenFailed", "No se pudo abrir el sitio web.",
                "CheckDoneCurrent", "Comprobación finalizada: el cliente está actualizado.",
                "UpdateDone", "Listo: {0} archivos actualizados, {1} descargados.",
                "UpdateErrorLog", "Error de actualización: {0}",
                "UpdateErrorDetails", "{0}\r\n\r\nComprueba la conexión a Internet y los permisos de escritura en la carpeta del cliente.",
                "UpdateErrorTitle", "Error de actualización", "GameNotFound", "No se encontró el archivo del juego: {0}", "ErrorTitle", "Error",
                "GameStarting", "Iniciando el juego.", "GameStartFailed", "No se pudo iniciar el juego.\r\n{0}",
                "VersionAvailable", "Hay una nueva versión {0} del launcher.",
                "VersionCheckFailed", "La comprobación de versión del launcher no está disponible: {0}",
                "AlreadyRunning", "El launcher ya está abierto.",
                "UnexpectedError", "Se produjo un error inesperado.\r\n{0}",
                "UnexpectedErrorTitle", "ZENNETEC — error",
                "ManifestLabel", "Lista de actualizaciones", "FetchingManifest", "Obteniendo la lista de archivos actual…",
                "CheckingFile", "Comprobando {0}", "FileCurrent", "{0} — actualizado", "FileUpdated", "{0} — actualizado", "Done", "Listo",
                "ClientCurrent", "El cliente ya está actualizado.", "ClientUpdated", "Actualización del cliente completada.",
                "ManifestTooLarge", "La lista de actualizaciones es demasiado grande.",
                "ManifestDownloadFailed", "No se pudo obtener la lista de actualizaciones.",
                "DownloadedSizeMismatch", "El tamaño del archivo descargado no coincide con el manifiesto.",
                "ChecksumMismatch", "La suma de comprobación del archivo descargado no coincide.",
                "RetryDownload", "Reintentando {0} ({1}/{2})", "FileUpdateFailed", "No se pudo actualizar de forma segura el archivo {0}.",
                "DownloadingFile", "Descargando {0}",
                "ManifestEmptyFile", "El manifiesto contiene una entrada de archivo vacía.",
                "ManifestDuplicateFile", "El manifiesto contiene un archivo duplicado: {0}",
                "ManifestBadSize", "Tamaño de archivo no válido: {0}",
                "ManifestMissingChecksum", "Falta una suma de comprobación válida para el archivo: {0}",
                "ManifestUnsafePath", "Ruta no válida en el manifiesto: {0}",
                "ManifestEmptyPath", "El manifiesto contiene una ruta vacía.",
                "WindowsReplaceFailed", "Windows no pudo reemplazar atómicamente {0}.",
                "Byte", "B", "Kilobyte", "KB", "Megabyte", "MB", "Gigabyte", "GB")));

            // Italian: GameStartFailed and UnexpectedError put {0} on a new line after the
            // sentence, so a multi-line message passed by the caller starts below it.
            result.Add(new LanguageDefinition("it", "Italiano", D(
                "OfficialClient", "CLIENT UFFICIALE",
                "Website", "SITO", "WebsiteTip", "Apri game-portal.example",
                "Settings", "IMPOSTAZIONI", "SettingsTip", "Impostazioni di gioco",
                "Minimize", "Riduci", "Close", "Chiudi",
                "ServerOnline", "SERVER DISPONIBILE",
                "Tagline", "MMORPG classico · Nuove avventure",
                "UpdateCenter", "CENTRO AGGIORNAMENTI", "FileWaiting", "File: in attesa",
                "FileFormat", "File: {0}", "TotalFormat", "Totale: {0} di {1} file",
                "ClientAutoCheck", "Il client viene controllato automaticamente prima dell’avvio",
                "CheckClient", "CONTROLLA I FILE",
                "Play", "AVVIA IL GIOCO", "Checking", "CONTROLLO DEL CLIENT", "Retry", "RIPROVA",
                "ReadyIntro", "ZENNETEC · game-portal.example\r\nIl centro aggiornamenti è pronto.\r\n",
                "SettingsNotFound", "File delle impostazioni di gioco non trovato: {0}",
                "WebsiteOpenFailed", "Impossibile aprire il sito.",
                "CheckDoneCurrent", "Controllo completato: il client è aggiornato.",
                "UpdateDone", "Fatto: {0} file aggiornati, {1} scaricati.",
                "UpdateErrorLog", "Errore di aggiornamento: {0}",
                "UpdateErrorDetails", "{0}\r\n\r\nControlla la connessione Internet e i permessi di scrittura nella cartella del client.",
                "UpdateErrorTitle", "Errore di aggiornamento", "GameNotFound", "File di gioco non trovato: {0}", "ErrorTitle", "Errore",
                "GameStarting", "Avvio del gioco.", "GameStartFailed", "Impossibile avviare il gioco.\r\n{0}",
                "VersionAvailable", "È disponibile una nuova versione {0} del launcher.",
                "VersionCheckFailed", "Il controllo della versione del launcher non è disponibile: {0}",
                "AlreadyRunning", "Il launcher è già in esecuzione.",
                "UnexpectedError", "Si è verificato un errore imprevisto.\r\n{0}",
                "UnexpectedErrorTitle", "ZENNETEC — errore",
                "ManifestLabel", "Elenco aggiornamenti", "FetchingManifest", "Recupero dell’elenco file aggiornato…",
                "CheckingFile", "Controllo di {0}", "FileCurrent", "{0} — aggiornato", "FileUpdated", "{0} — aggiornato", "Done", "Fatto",
                "ClientCurrent", "Il client è già aggiornato.", "ClientUpdated", "Aggiornamento del client completato.",
                "ManifestTooLarge", "L’elenco degli aggiornamenti è troppo grande.",
                "ManifestDownloadFailed", "Impossibile ottenere l’elenco degli aggiornamenti.",
                "DownloadedSizeMismatch", "La dimensione del file scaricato non corrisponde al manifest.",
                "ChecksumMismatch", "Il checksum del file scaricato non corrisponde.",
                "RetryDownload", "Nuovo tentativo per {0} ({1}/{2})", "FileUpdateFailed", "Impossibile aggiornare in sicurezza il file {0}.", "DownloadingFile", "Download di {0}",
                "ManifestEmptyFile", "Il manifest contiene una voce file vuota.",
                "ManifestDuplicateFile", "Il manifest contiene un file duplicato: {0}",
                "ManifestBadSize", "Dimensione file non valida: {0}",
                "ManifestMissingChecksum", "Checksum valido assente per il file: {0}",
                "ManifestUnsafePath", "Percorso non valido nel manifest: {0}",
                "ManifestEmptyPath", "Il manifest contiene un percorso vuoto.",
                "WindowsReplaceFailed", "Windows non ha potuto sostituire atomicamente {0}.",
                "Byte", "B", "Kilobyte", "KB", "Megabyte", "MB", "Gigabyte", "GB")));

            // Polish: UpdateDone places {0} and {1} after their verbs. {0} is still the updated
            // count and {1} the downloaded value, as in English, so the argument order at the call
            // stays the same.
            result.Add(new LanguageDefinition("pl", "Polski", D(
                "OfficialClient", "OFICJALNY KLIENT",
                "Website", "STRONA", "WebsiteTip", "Otwórz game-portal.example",
                "Settings", "USTAWIENIA", "SettingsTip", "Ustawienia gry",
                "Minimize", "Minimalizuj", "Close", "Zamknij",
                "ServerOnline", "SERWER DOSTĘPNY",
                "Tagline", "Klasyczne MMORPG · Nowe przygody",
                "UpdateCenter", "CENTRUM AKTUALIZACJI", "FileWaiting", "Plik: oczekiwanie",
                "FileFormat", "Plik: {0}", "TotalFormat", "Łącznie: {0} z {1} plików",
                "ClientAutoCheck", "Klient jest automatycznie sprawdzany przed uruchomieniem",
                "CheckClient", "SPRAWDŹ PLIKI",
                "Play", "URUCHOM GRĘ", "Checking", "SPRAWDZANIE KLIENTA", "Retry", "PONÓW",
                "ReadyIntro", "ZENNETEC · game-portal.example\r\nCentrum aktualizacji jest gotowe.\r\n",
                "SettingsNotFound", "Nie znaleziono pliku ustawień gry: {0}",
                "WebsiteOpenFailed", "Nie udało się otworzyć strony.",
                "CheckDoneCurrent", "Sprawdzanie zakończone: klient jest aktualny.",
                "UpdateDone", "Gotowe: zaktualizowano {0} plików, pobrano {1}.",
                "UpdateErrorLog", "Błąd aktualizacji: {0}",
                "UpdateErrorDetails", "{0}\r\n\r\nSprawdź połączenie z Internetem i uprawnienia zapisu w folderze klienta.",
                "UpdateErrorTitle", "Błąd aktualizacji", "GameNotFound", "Nie znaleziono pliku gry: {0}", "ErrorTitle", "Błąd",
                "GameStarting", "Uruchamianie gry.", "GameStartFailed", "Nie udało się uruchomić gry.\r\n{0}",
                "VersionAvailable", "Dostępna jest nowa wersja launchera {0}.",
                "VersionCheckFailed", "Sprawdzanie wersji launchera jest niedostępne: {0}",
                "AlreadyRunning", "Launcher jest już uruchomiony.",
                "UnexpectedError", "Wystąpił nieoczekiwany błąd.\r\n{0}",
                "UnexpectedErrorTitle", "ZENNETEC — błąd",
                "ManifestLabel", "Lista aktualizacji", "FetchingManifest", "Pobieranie aktualnej listy plików…",
                "CheckingFile", "Sprawdzanie {0}", "FileCurrent", "{0} — aktualny", "FileUpdated", "{0} — zaktualizowany", "Done", "Gotowe",
                "ClientCurrent", "Klient jest już aktualny.", "ClientUpdated", "Aktualizacja klienta zakończona.",
                "ManifestTooLarge", "Lista aktualizacji jest zbyt duża.",
                "ManifestDownloadFailed", "Nie udało się pobrać listy aktualizacji.",
                "DownloadedSizeMismatch", "Rozmiar pobranego pliku nie zgadza się z manifestem.",
                "ChecksumMismatch", "Suma kontrolna pobranego pliku jest niezgodna.",
                "RetryDownload", "Ponowne pobieranie {0} ({1}/{2})", "FileUpdateFailed", "Nie udało się bezpiecznie zaktualizować pliku {0}.",
                "DownloadingFile", "Pobieranie {0}",
                "ManifestEmptyFile", "Manifest zawiera pusty wpis pliku.",
                "ManifestDuplicateFile", "Manifest zawiera zduplikowany plik: {0}",
                "ManifestBadSize", "Nieprawidłowy rozmiar pliku: {0}",
                "ManifestMissingChecksum", "Brak prawidłowej sumy kontrolnej pliku: {0}",
                "ManifestUnsafePath", "Nieprawidłowa ścieżka w manifeście: {0}",
                "ManifestEmptyPath", "Manifest zawiera pustą ścieżkę.",
                "WindowsReplaceFailed", "System Windows nie mógł atomowo zastąpić {0}.",
                "Byte", "B", "Kilobyte", "KB", "Megabyte", "MB", "Gigabyte", "GB")));

            // Romanian text uses diacritics such as ș and ă written directly in the source, so
            // this file must keep an encoding that preserves them.
            result.Add(new LanguageDefinition("ro", "Română", D(
                "OfficialClient", "CLIENT OFICIAL",
                "Website", "SITE", "WebsiteTip", "Deschide game-portal.example",
                "Settings", "SETĂRI", "SettingsTip", "Setările jocului",
                "Minimize", "Minimizează", "Close", "Închide",
                "ServerOnline", "SERVER DISPONIBIL",
                "Tagline", "MMORPG clasic · Aventuri noi",
                "UpdateCenter", "CENTRU DE ACTUALIZĂRI", "FileWaiting", "Fișier: în așteptare",
                "FileFormat", "Fișier: {0}", "TotalFormat", "Total: {0} din {1} fișiere",
                "ClientAutoCheck", "Clientul este verificat automat înainte de pornire",
                "CheckClient", "VERIFICĂ FIȘIERELE",
                "Play", "PORNEȘTE JOCUL", "Checking", "SE VERIFICĂ CLIENTUL", "Retry", "REÎNCEARCĂ",
                "ReadyIntro", "ZENNETEC · game-portal.example\r\nCentrul de actualizări este pregătit.\r\n",
                "SettingsNotFound", "Fișierul de setări al jocului nu a fost găsit: {0}",
                "WebsiteOpenFailed", "Site-ul nu a putut fi deschis.",
                "CheckDoneCurrent", "Verificare finalizată: clientul este actualizat.",
                "UpdateDone", "Gata: {0} fișiere actualizate, {1} descărcate.",
                "UpdateErrorLog", "Eroare de actualizare: {0}",
                "UpdateErrorDetails", "{0}\r\n\r\nVerifică conexiunea la Internet și permisiunile de scriere în dosarul clientului.",
                "UpdateErrorTitle", "Eroare de actualizare", "GameNotFound", "Fișierul jocului nu a fost găsit: {0}", "ErrorTitle", "Eroare",
                "GameStarting", "Jocul pornește.", "GameStartFailed", "Jocul nu a putut fi pornit.\r\n{0}",
                "VersionAvailable", "Este disponibilă o nouă versiune a launcherului: {0}.",
                "VersionCheckFailed", "Verificarea versiunii launcherului nu este disponibilă: {0}",
                "AlreadyRunning", "Launcherul rulează deja.",
                "UnexpectedError", "A apărut o eroare neașteptată.\r\n{0}",
                "UnexpectedErrorTitle", "ZENNETEC — eroare",
                "ManifestLabel", "Lista de actualizări", "FetchingManifest", "Se obține lista actuală de fișiere…",
                "CheckingFile", "Se verifică {0}", "FileCurrent", "{0} — actualizat", "FileUpdated", "{0} — actualizat", "Done", "Gata",
                "ClientCurrent", "Clientul este deja actualizat.", "ClientUpdated", "Actualizarea clientului s-a încheiat.",
                "ManifestTooLarge", "Lista de actualizări este prea mare.",
                "ManifestDownloadFailed", "Lista de actualizări nu a putut fi obținută.",
                "DownloadedSizeMismatch", "Dimensiunea fișierului descărcat nu corespunde manifestului.",
                "ChecksumMismatch", "Suma de control a fișierului descărcat nu corespunde.",
                "RetryDownload", "Se reîncearcă {0} ({1}/{2})", "FileUpdateFailed", "Fișierul {0} nu a putut fi actualizat în siguranță.", "DownloadingFile", "Se descarcă {0}",
                "ManifestEmptyFile", "Manifestul conține o intrare de fișier goală.",
                "ManifestDuplicateFile", "Manifestul conține un fișier duplicat: {0}",
                "ManifestBadSize", "Dimensiune de fișier nevalidă: {0}",
                "ManifestMissingChecksum", "Lipsește o sumă de control validă pentru fișierul: {0}",
                "ManifestUnsafePath", "Cale nevalidă în manifest: {0}",
                "ManifestEmptyPath", "Manifestul conține o cale goală.",
                "WindowsReplaceFailed", "Windows nu a putut înlocui atomic {0}.",
                "Byte", "B", "Kilobyte", "KB", "Megabyte", "MB", "Gigabyte", "GB")));

            // Turkish: ApplyCulture turns "tr" into tr-TR. Under that culture, culture-sensitive
            // casing maps "i" to "İ" on the thread, which changes ToUpper and case-insensitive
            // culture comparisons elsewhere. The ordinal key lookup in T is not affected.
            result.Add(new LanguageDefinition("tr", "Türkçe", D(
                "OfficialClient", "RESMÎ İSTEMCİ",
                "Website", "WEB SİTESİ", "WebsiteTip", "game-portal.example adresini aç",
                "Settings", "AYARLAR", "SettingsTip", "Oyun ayarları",
                "Minimize", "Küçült", "Close", "Kapat",
                "ServerOnline", "SUNUCU AÇIK",
                "Tagline", "Klasik MMORPG · Yeni maceralar",
                "UpdateCenter", "GÜNCELLEME MERKEZİ", "FileWaiting", "Dosya: bekleniyor",
                "FileFormat", "Dosya: {0}", "TotalFormat", "Toplam: {0}/{1} dosya",
                "ClientAutoCheck", "İstemci başlamadan önce otomatik olarak kontrol edilir",
                "CheckClient", "DOSYALARI KONTROL ET",
                "Play", "OYUNU BAŞLAT", "Checking", "İSTEMCİ KONTROL EDİLİYOR", "Retry", "TEKRAR DENE",
                "ReadyIntro", "ZENNETEC · game-portal.example\r\nGüncelleme merkezi hazır.\r\n",
                "SettingsNotFound", "Oyun ayarları dosyası bulunamadı: {0}",
                "WebsiteOpenFailed", "Web sitesi açılamadı.",
                "CheckDoneCurrent", "Kontrol tamamlandı: istemci güncel.",
                "UpdateDone", "Tamamlandı: {0} dosya güncellendi, {1} indirildi.",
                "UpdateErrorLog", "Güncelleme hatası: {0}",
                "UpdateErrorDetails", "{0}\r\n\r\nİnternet bağlantısını ve istemci klasöründeki yazma izinlerini kontrol et.",
                "UpdateErrorTitle", "Güncelleme hatası", "GameNotFound", "Oyun dosyası bulunamadı: {0}", "ErrorTitle", "Hata",
                "GameStarting", "Oyun başlatılıyor.", "GameStartFailed", "Oyun başlatılamadı.\r\n{0}",
                "VersionAvailable", "Launcher’ın yeni {0} sürümü mevcut.",
                "VersionCheckFailed", "Launcher sürüm kontrolü kullanılamıyor: {0}",
                "AlreadyRunning", "Launcher zaten çalışıyor.",
                "UnexpectedError", "Beklenmeyen bir hata oluştu.\r\n{0}",
                "UnexpectedErrorTitle", "ZENNETEC — hata",
                "ManifestLabel", "Güncelleme listesi", "FetchingManifest", "Güncel dosya listesi alınıyor…",
                "CheckingFile", "{0} kontrol ediliyor", "FileCurrent", "{0} — güncel", "FileUpdated", "{0} — güncellendi", "Done", "Tamamlandı",
                "ClientCurrent", "İstemci zaten güncel.", "ClientUpdated", "İstemci güncellemesi tamamlandı.",
                "ManifestTooLarge", "Güncelleme listesi çok büyük.",
                "ManifestDownloadFailed", "Güncelleme listesi alınamadı.",
                "DownloadedSizeMismatch", "İndirilen dosya boyutu manifest ile eşleşmiyor.",
                "ChecksumMismatch", "İndirilen dosyanın sağlama toplamı eşleşmiyor.",
                "RetryDownload", "{0} yeniden indiriliyor ({1}/{2})", "FileUpdateFailed", "{0} dosyası güvenli şekilde güncellenemedi.", "DownloadingFile", "{0} indiriliyor",
                "ManifestEmptyFile", "Manifest boş bir dosya girdisi içeriyor.",
                "ManifestDuplicateFile", "Manifest yinelenen bir dosya içeriyor: {0}",
                "ManifestBadSize", "Geçersiz dosya boyutu: {0}",
                "ManifestMissingChecksum", "Dosya için geçerli sağlama toplamı yok: {0}",
                "ManifestUnsafePath", "Manifestte geçersiz yol: {0}",
                "ManifestEmptyPath", "Manifest boş bir yol içeriyor.",
                "WindowsReplaceFailed", "Windows {0} dosyasını atomik olarak değiştiremedi.",
                "Byte", "B", "Kilobyte", "KB", "Megabyte", "MB", "Gigabyte", "GB")));

            // Portuguese: TotalFormat keeps "{0} de {1}", the same argument order as English.
            result.Add(new LanguageDefinition("pt", "Português", D(
                "OfficialClient", "CLIENTE OFICIAL",
                "Website", "SITE", "WebsiteTip", "Abrir game-portal.example",
                "Settings", "DEFINIÇÕES", "SettingsTip", "Definições do jogo",
                "Minimize", "Minimizar", "Close", "Fechar",
                "ServerOnline", "SERVIDOR ONLINE",
                "Tagline", "MMORPG clássico · Novas aventuras",
                "UpdateCenter", "CENTRO DE ATUALIZAÇÕES", "FileWaiting", "Ficheiro: em espera",
                "FileFormat", "Ficheiro: {0}", "TotalFormat", "Total: {0} de {1} ficheiros",
                "ClientAutoCheck", "O cliente é verificado automaticamente antes de iniciar",
                "CheckClient", "VERIFICAR FICHEIROS",
                "Play", "INICIAR JOGO", "Checking", "A VERIFICAR O CLIENTE", "Retry", "TENTAR NOVAMENTE",
                "ReadyIntro", "ZENNETEC · game-portal.example\r\nO centro de atualizações está pronto.\r\n",
                "SettingsNotFound", "Ficheiro de definições do jogo não encontrado: {0}",
                "WebsiteOpenFailed", "Não foi possível abrir o site.",
                "CheckDoneCurrent", "Verificação concluída: o cliente está atualizado.",
                "UpdateDone", "Concluído: {0} ficheiros atualizados, {1} transferidos.",
                "UpdateErrorLog", "Erro de atualização: {0}",
                "UpdateErrorDetails", "{0}\r\n\r\nVerifica a ligação à Internet e as permissões de escrita na pasta do cliente.",
                "UpdateErrorTitle", "Erro de atualização", "GameNotFound", "Ficheiro do jogo não encontrado: {0}", "ErrorTitle", "Erro",
                "GameStarting", "A iniciar o jogo.", "GameStartFailed", "Não foi possível iniciar o jogo.\r\n{0}",
                "VersionAvailable", "Está disponível uma nova versão {0} do launcher.",
                "VersionCheckFailed", "A verificação da versão do launcher não está disponível: {0}",
                "AlreadyRunning", "O launcher já está em execução.",
                "UnexpectedError", "Ocorreu um erro inesperado.\r\n{0}",
                "UnexpectedErrorTitle", "ZENNETEC — erro",
                "ManifestLabel", "Lista de atualizações", "FetchingManifest", "A obter a lista de ficheiros atual…",
                "CheckingFile", "A verificar {0}", "FileCurrent", "{0} — atualizado", "FileUpdated", "{0} — atualizado", "Done", "Concluído",
                "ClientCurrent", "O cliente já está atualizado.", "ClientUpdated", "Atualização do cliente concluída.",
                "ManifestTooLarge", "A lista de atualizações é demasiado grande.",
                "ManifestDownloadFailed", "Não foi possível obter a lista de atualizações.",
                "DownloadedSizeMismatch", "O tamanho do ficheiro transferido não corresponde ao manifesto.",
                "ChecksumMismatch", "A soma de verificação do ficheiro transferido não corresponde.",
                "RetryDownload", "A repetir a transferência de {0} ({1}/{2})", "FileUpdateFailed", "Não foi possível atualizar o ficheiro {0} em segurança.", "DownloadingFile", "A transferir {0}",
                "ManifestEmptyFile", "O manifesto contém uma entrada de ficheiro vazia.",
                "ManifestDuplicateFile", "O manifesto contém um ficheiro duplicado: {0}",
                "ManifestBadSize", "Tamanho de ficheiro inválido: {0}",
                "ManifestMissingChecksum", "Falta uma soma de verificação válida para o ficheiro: {0}",
                "ManifestUnsafePath", "Caminho inválido no manifesto: {0}",
                "ManifestEmptyPath", "O manifesto contém um caminho vazio.",
                "WindowsReplaceFailed", "O Windows não conseguiu substituir atomicamente {0}.",
                "Byte", "B", "Kilobyte", "KB", "Megabyte", "MB", "Gigabyte", "GB")));

            // Czech uses the language code "cs", which is what TwoLetterISOLanguageName gives for
            // a Czech install, so DetectSystemLanguage can find this table.
            result.Add(new LanguageDefinition("cs", "Čeština", D(
                "OfficialClient", "OFICIÁLNÍ KLIENT",
                "Website", "WEB", "WebsiteTip", "Otevřít game-portal.example",
                "Settings", "NASTAVENÍ", "SettingsTip", "Nastavení hry",
                "Minimize", "Minimalizovat", "Close", "Zavřít",
                "ServerOnline", "SERVER JE ONLINE",
                "Tagline", "Klasické MMORPG · Nová dobrodružství",
                "UpdateCenter", "CENTRUM AKTUALIZACÍ", "FileWaiting", "Soubor: čekání",
                "FileFormat", "Soubor: {0}", "TotalFormat", "Celkem: {0} z {1} souborů",
                "ClientAutoCheck", "Klient je před spuštěním automaticky zkontrolován",
                "CheckClient", "ZKONTROLOVAT SOUBORY",
                "Play", "SPUSTIT HRU", "Checking", "KONTROLA KLIENTA", "Retry", "ZKUSIT ZNOVU",
                "ReadyIntro", "ZENNETEC · game-portal.example\r\nCentrum aktualizací je připraveno.\r\n",
                "SettingsNotFound", "Soubor nastavení hry nebyl nalezen: {0}",
                "WebsiteOpenFailed", "Web se nepodařilo otevřít.",
                "CheckDoneCurrent", "Kontrola dokončena: klient je aktuální.",
                "UpdateDone", "Hotovo: aktualizováno {0} souborů, staženo {1}.",
                "UpdateErrorLog", "Chyba aktualizace: {0}",
                "UpdateErrorDetails", "{0}\r\n\r\nZkontrolujte připojení k internetu a oprávnění k zápisu do složky klienta.",
                "UpdateErrorTitle", "Chyba aktualizace", "GameNotFound", "Soubor hry nebyl nalezen: {0}", "ErrorTitle", "Chyba",
                "GameStarting", "Hra se spouští.", "GameStartFailed", "Hru se nepodařilo spustit.\r\n{0}",
                "VersionAvailable", "Je dostupná nová verze launcheru {0}.",
                "VersionCheckFailed", "Kontrola verze launcheru není dostupná: {0}",
                "AlreadyRunning", "Launcher je již spuštěn.",
                "UnexpectedError", "Došlo k neočekávané chybě.\r\n{0}",
                "UnexpectedErrorTitle", "ZENNETEC — chyba",
                "ManifestLabel", "Seznam aktualizací", "FetchingManifest", "Získávání aktuálního seznamu souborů…",
                "CheckingFile", "Kontrola {0}", "FileCurrent", "{0} — aktuální", "FileUpdated", "{0} — aktualizován", "Done", "Hotovo",
                "ClientCurrent", "Klient je již aktuální.", "ClientUpdated", "Aktualizace klienta dokončena.",
                "ManifestTooLarge", "Seznam aktualizací je příliš velký.",
                "ManifestDownloadFailed", "Seznam aktualizací se nepodařilo získat.",
                "DownloadedSizeMismatch", "Velikost staženého souboru neodpovídá manifestu.",
                "ChecksumMismatch", "Kontrolní součet staženého souboru nesouhlasí.",
                "RetryDownload", "Opakované stahování {0} ({1}/{2})", "FileUpdateFailed", "Soubor {0} se nepodařilo bezpečně aktualizovat.", "DownloadingFile", "Stahování {0}",
                "ManifestEmptyFile", "Manifest obsahuje prázdný záznam souboru.",
                "ManifestDuplicateFile", "Manifest obsahuje duplicitní soubor: {0}",
                "ManifestBadSize", "Neplatná velikost souboru: {0}",
                "ManifestMissingChecksum", "Chybí platný kontrolní součet souboru: {0}",
                "ManifestUnsafePath", "Neplatná cesta v manifestu: {0}",
                "ManifestEmptyPath", "Manifest obsahuje prázdnou cestu.",
                "WindowsReplaceFailed", "Systém Windows nemohl atomicky nahradit {0}.",
                "Byte", "B", "Kilobyte", "KB", "Megabyte", "MB", "Gigabyte", "GB")));

            // Hungarian: TotalFormat writes "{0}/{1}" but still needs both arguments, in the same
            // order as the other tables.
            result.Add(new LanguageDefinition("hu", "Magyar", D(
                "OfficialClient", "HIVATALOS KLIENS",
                "Website", "WEBOLDAL", "WebsiteTip", "game-portal.example megnyitása",
                "Settings", "BEÁLLÍTÁSOK", "SettingsTip", "Játékbeállítások",
                "Minimize", "Kis méret", "Close", "Bezárás",
                "ServerOnline", "SZERVER ONLINE",
                "Tagline", "Klasszikus MMORPG · Új kalandok",
                "UpdateCenter", "FRISSÍTÉSI KÖZPONT", "FileWaiting", "Fájl: várakozás",
                "FileFormat", "Fájl: {0}", "TotalFormat", "Összesen: {0}/{1} fájl",
                "ClientAutoCheck", "A kliens indítás előtt automatikusan ellenőrzésre kerül",
                "CheckClient", "FÁJLOK ELLENŐRZÉSE",
                "Play", "JÁTÉK INDÍTÁSA", "Checking", "KLIENS ELLENŐRZÉSE", "Retry", "ÚJRA",
                "ReadyIntro", "ZENNETEC · game-portal.example\r\nA frissítési központ készen áll.\r\n",
                "SettingsNotFound", "A játék beállítási fájlja nem található: {0}",
                "WebsiteOpenFailed", "A weboldal nem nyitható meg.",
                "CheckDoneCurrent", "Ellenőrzés kész: a kliens naprakész.",
                "UpdateDone", "Kész: {0} fájl frissítve, {1} letöltve.",
                "UpdateErrorLog", "Frissítési hiba: {0}",
                "UpdateErrorDetails", "{0}\r\n\r\nEllenőrizd az internetkapcsolatot és a kliens mappájának írási jogosultságát.",
                "UpdateErrorTitle", "Frissítési hiba", "GameNotFound", "A játék fájlja nem található: {0}", "ErrorTitle", "Hiba",
                "GameStarting", "A játék indul.", "GameStartFailed", "A játék nem indítható.\r\n{0}",
                "VersionAvailable", "Elérhető a launcher új, {0} verziója.",
                "VersionCheckFailed", "A launcher verzióellenőrzése nem érhető el: {0}",
                "AlreadyRunning", "A launcher már fut.",
                "UnexpectedError", "Váratlan hiba történt.\r\n{0}",
                "UnexpectedErrorTitle", "ZENNETEC — hiba",
                "ManifestLabel", "Frissítési lista", "FetchingManifest", "A legújabb fájllista lekérése…",
                "CheckingFile", "{0} ellenőrzése", "FileCurrent", "{0} — naprakész", "FileUpdated", "{0} — frissítve", "Done", "Kész",
                "ClientCurrent", "A kliens már naprakész.", "ClientUpdated", "A kliens frissítése befejeződött.",
                "ManifestTooLarge", "A frissítési lista túl nagy.",
                "ManifestDownloadFailed", "A frissítési lista nem kérhető le.",
                "DownloadedSizeMismatch", "A letöltött fájl mérete nem egyezik a manifesttel.",
                "ChecksumMismatch", "A letöltött fájl ellenőrző összege nem egyezik.",
                "RetryDownload", "{0} újbóli letöltése ({1}/{2})", "FileUpdateFailed", "A(z) {0} fájl nem frissíthető biztonságosan.", "DownloadingFile", "{0} letöltése",
                "ManifestEmptyFile", "A manifest üres fájlbejegyzést tartalmaz.",
                "ManifestDuplicateFile", "A manifest duplikált fájlt tartalmaz: {0}",
                "ManifestBadSize", "Érvénytelen fájlméret: {0}",
                "ManifestMissingChecksum", "Nincs érvényes ellenőrző összeg ehhez a fájlhoz: {0}",
                "ManifestUnsafePath", "Érvénytelen útvonal a manifestben: {0}",
                "ManifestEmptyPath", "A manifest üres útvonalat tartalmaz.",
                "WindowsReplaceFailed", "A Windows nem tudta atomikusan lecserélni ezt: {0}.",
                "Byte", "B", "Kilobyte", "KB", "Megabyte", "MB", "Gigabyte", "GB")));

            // The list keeps insertion order. languages holds this instance, so this is the order
            // Languages shows and FindLanguage searches.
            return result;
        }
    }
}
