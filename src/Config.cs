/*
 * Compile-time constants for the launcher: the names of the game, updater, settings and file-list
 * files, two web addresses, a network timeout and a download attempt count.
 */
namespace Patcher
{
	internal static class Config
	{
		public const string HomepageURL = "https://zennetec.example/";
		public const string ConfigurationEXE = "config.exe";
		public const string PatchserverURL = "https://ph.zennetec.example/";
		public const string BinaryName = "zennetec.ru.exe";
		public const string UpdaterName = "zennetec.ru_update_patch.exe";
		public const string PatchlistName = "filelist.xml";
		public const int NetworkTimeoutSeconds = 30;
		public const int DownloadAttempts = 3;
	}
}
