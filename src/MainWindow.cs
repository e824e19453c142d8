/*
 * Runs the borderless launcher window. On load it downloads the updater executable and keeps it
 * only if its assembly version is newer than the one on disk. If the server reports a newer
 * launcher version, it starts the updater with this executable's path and closes; otherwise it
 * runs the patch engine. Progress reports reach UpdateProgress through Progress<T>, which updates
 * the labels, bars, taskbar and log. isBusy stops runs from overlapping, isPatched decides whether
 * Play must patch first, and lifetimeCancellation, cancelled on close, ends pending downloads and
 * waits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Patcher
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Set true only after a patch run completes; cleared when a run starts and when the game
		/// binary is missing, so Play patches again first.
		/// </summary>
		private bool isPatched = false;
		/// <summary>
		/// Set for the length of a patch run and after the game starts, so button handlers and a
		/// second RunPatchAsync return at once.
		/// </summary>
		private bool isBusy = false;
		/// <summary>
		/// Last message written to the log by UpdateProgress, so an identical message in the next
		/// report is not written again.
		/// </summary>
		private string lastProgressMessage;
		/// <summary>
		/// Last progress report, replayed by ApplyLanguage so the progress labels redraw in the
		/// newly chosen language.
		/// </summary>
		private PatchProgress currentProgress;
		private readonly string rootDirectory = AppDomain.CurrentDomain.BaseDirectory;
		/// <summary>
		/// Cancelled in OnClosed; its token goes to the engine, the configuration wait, downloads
		/// and the post-launch delay.
		/// </summary>
		private readonly CancellationTokenSource lifetimeCancellation = new CancellationTokenSource();
		/// <summary>
		/// Localization key of the Play button's current state, kept so a language change
		/// re-translates that state and not just "Play".
		/// </summary>
		private string playButtonKey = "Play";

		public MainWindow()
		{
			// Set before any request so connections made through ServicePointManager negotiate TLS
			// 1.2.
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
			InitializeComponent();
			ApplyLanguage(true);
		}

		private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Walks up the visual tree from the clicked element; a press inside any Button returns
			// early, so buttons keep their clicks instead of starting a window drag.
			DependencyObject origin = e.OriginalSource as DependencyObject;
			while (origin != null)
			{
				if (origin is Button)
					return;
				origin = VisualTreeHelper.GetParent(origin);
			}
			// DragMove throws when the left button is no longer down; that exception is swallowed.
			try
			{
				if (e.LeftButton == MouseButtonState.Pressed)
					DragMove();
			}
			catch
			{
			}
		}

		private void BtnCloseClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void BtnMinimizeClick(object sender, RoutedEventArgs e)
		{
			this.WindowState = WindowState.Minimized;
		}

		private void BtnSettingsClick(object sender, RoutedEventArgs e)
		{
			StartExternal(Config.ConfigurationEXE, Localization.T("SettingsNotFound", Config.ConfigurationEXE));
		}

		private void BtnHomepageClick(object sender, RoutedEventArgs e)
		{
			StartExternal(Config.HomepageURL, Localization.T("WebsiteOpenFailed"));
		}

		private void BtnLanguageClick(object sender, RoutedEventArgs e)
		{
			ContextMenu menu = new ContextMenu();
			menu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
			menu.PlacementTarget = BtnLanguage;
			menu.Background = new SolidColorBrush(Color.FromRgb(18, 21, 24));
			menu.Foreground = new SolidColorBrush(Color.FromRgb(242, 236, 226));
			menu.BorderBrush = new SolidColorBrush(Color.FromRgb(60, 66, 72));
			menu.BorderThickness = new Thickness(1);
			menu.Padding = new Thickness(4);

			foreach (LanguageDefinition language in Localization.Languages)
			{
				// The click handler captures this per-item copy, so each menu item selects its own
				// language.
				string languageCode = language.Code;
				MenuItem item = new MenuItem();
				item.Header = language.Code.ToUpperInvariant() + "   " + language.NativeName;
				item.IsCheckable = true;
				// The item whose code matches the current language, ignoring case, is shown
				// checked.
				item.IsChecked = String.Equals(language.Code, Localization.CurrentLanguage.Code, StringComparison.OrdinalIgnoreCase);
				item.FontFamily = FontFamily;
				item.FontSize = 12;
				item.Padding = new Thickness(10, 6, 16, 6);
				item.Background = Brushes.Transparent;
				item.Foreground = new SolidColorBrush(Color.FromRgb(242, 236, 226));
				item.Click += delegate
				{
					Localization.SelectLanguage(languageCode);
					ApplyLanguage(false);
				};
				menu.Items.Add(item);
			}

			// The menu is attached and opened in code, so a left click shows it below the button.
			BtnLanguage.ContextMenu = menu;
			menu.IsOpen = true;
		}

		private void ApplyLanguage(bool resetLog)
		{
			LanguageDefinition language = Localization.CurrentLanguage;
			LblOfficialClient.Text = Localization.T("OfficialClient");
			LblVersion.Text = "Версия " + Assembly.GetExecutingAssembly().GetName().Version?.ToString();
			BtnHomepage.Content = Localization.T("Website");
			BtnHomepage.ToolTip = Localization.T("WebsiteTip");
			BtnSettings.Content = Localization.T("Settings");
			BtnSettings.ToolTip = Localization.T("SettingsTip");
			BtnLanguage.Content = language.Code.ToUpperInvariant() + "  " + language.NativeName + "  ▾";
			BtnMinimize.ToolTip = Localization.T("Minimize");
			BtnClose.ToolTip = Localization.T("Close");
			LblServerOnline.Text = Localization.T("ServerOnline");
			LblTagline.Text = Localization.T("Tagline");
			LblUpdateCenter.Text = Localization.T("UpdateCenter");
			BtnCheck.Content = Localization.T("CheckClient");
			SetPlayButton(playButtonKey);

			// Before the first report the labels show waiting text and 0 of 0 files.
			if (currentProgress == null)
			{
				LblFile.Content = Localization.T("FileWaiting");
				LblTotal.Content = Localization.T("TotalFormat", 0, 0);
			}
			else
				UpdateProgress(currentProgress);

			// Only the constructor passes true; a later language switch keeps the existing log.
			if (resetLog)
				TextPatchinfo.Text = Localization.T("ReadyIntro");
			App.Log("Launcher language selected: " + language.Code + ".");
		}

		private void SetPlayButton(string key)
		{
			playButtonKey = key;
			BtnPlay.Content = Localization.T(key);
		}

		private async void BtnPlayClick(object sender, RoutedEventArgs e)
		{
			if (isBusy)
				return;
			// RunPatchAsync returns false when first-run configuration was opened, so in that case
			// the game is not started and Play must be pressed again.
			if (!isPatched)
			{
				bool patched = await RunPatchAsync(true);
				if (!patched)
					return;
			}
			await StartGameAsync();
		}

		private async void BtnCheckClick(object sender, RoutedEventArgs e)
		{
			if (isBusy)
				return;
			await RunPatchAsync(true);
		}

		private Task<bool> RunPatchAsync(bool showErrors)
		{
			return RunPatchAsync(showErrors, null);
		}

		/// <summary>
		/// If an engine is passed in, it is used and disposed here; otherwise a new one reports
		/// through a Progress created on the UI thread, so its callbacks run there.
		/// </summary>
		private async Task<bool> RunPatchAsync(bool showErrors, PatchEngine patchEngine)
		{
			if (isBusy)
				return false;
			isBusy = true;
			// Cleared up front so a failed or cancelled run leaves Play needing a patch.
			isPatched = false;
			BtnPlay.IsEnabled = false;
			BtnCheck.IsEnabled = false;
			BtnSettings.IsEnabled = false;
			SetPlayButton("Checking");
			TaskbarProgress.SetState(this, TaskbarProgressState.Indeterminate);

			try
			{
				FirstRunConfiguration.Prepare(rootDirectory);
				Progress<PatchProgress> progress = new Progress<PatchProgress>(UpdateProgress);
				PatchResult result;
				using (PatchEngine engine = patchEngine ?? new PatchEngine(rootDirectory, progress))
				{
					result = await engine.RunAsync(lifetimeCancellation.Token);
				}
				TaskbarProgress.SetState(this, TaskbarProgressState.NoProgress);
				// Runs only after the engine finishes; its result makes this method return false
				// so the game does not start while configuration is open.
				bool configOpened = await FirstRunConfiguration.OpenIfRequiredAsync(rootDirectory, lifetimeCancellation.Token);
				isPatched = true;
				SetPlayButton("Play");
				AppendLog(result.DownloadedFiles == 0
					? Localization.T("CheckDoneCurrent")
					: Localization.T("UpdateDone", result.DownloadedFiles, FormatBytes(result.DownloadedBytes)));
				TaskbarProgress.SetState(this, TaskbarProgressState.NoProgress);
				return !configOpened;
			}
			catch (OperationCanceledException)
			{
				return false;
			}
			catch (Exception ex)
			{
				App.Log("Patch error: " + ex);
				AppendLog(Localization.T("UpdateErrorLog", ex.Message));
				SetPlayButton("Retry");
				TaskbarProgress.SetState(this, TaskbarProgressState.Error);
				// The automatic run from Window_Loaded passes false, so startup failures only
				// reach the log.
				if (showErrors)
					MessageBox.Show(
						DownloadMessages.T("Details", ex.Message),
						Localization.T("UpdateErrorTitle"),
						MessageBoxButton.OK,
						MessageBoxImage.Error);
				return false;
			}
			finally
			{
				// Buttons are enabled again in every outcome, including cancellation.
				isBusy = false;
				BtnPlay.IsEnabled = true;
				BtnCheck.IsEnabled = true;
				BtnSettings.IsEnabled = true;
			}
		}

		/// <summary>
		/// Bars are 580 px wide. Total percent is completed files times 100 divided by total files,
		/// in integer math: 3 of 8 gives 300 / 8 = 37, a bar of 214.6 px. With no total count, it
		/// shows 100 only when the file is at 100%.
		/// </summary>
		private void UpdateProgress(PatchProgress value)
		{
			currentProgress = value;
			LblFile.Content = Localization.T("FileFormat", value.FileName);
			LblFilePercent.Content = value.FilePercent.ToString() + "%";
			LblSpeed.Content = value.BytesPerSecond > 0 ? FormatSpeed(value.BytesPerSecond) : String.Empty;
			ProgressFile.Width = 580d * value.FilePercent / 100d;

			int totalPercent = value.TotalFiles > 0 ? Math.Min(100, (value.CompletedFiles * 100) / value.TotalFiles) : (value.FilePercent == 100 ? 100 : 0);
			LblTotal.Content = Localization.T("TotalFormat", value.CompletedFiles, value.TotalFiles);
			LblTotalPercent.Content = totalPercent.ToString() + "%";
			ProgressTotal.Width = 580d * totalPercent / 100d;
			TaskbarProgress.SetValue(this, totalPercent, 100);

			// A message is logged only when it is not blank and differs from the previous one.
			if (!String.IsNullOrWhiteSpace(value.Message) && !String.Equals(lastProgressMessage, value.Message, StringComparison.Ordinal))
			{
				lastProgressMessage = value.Message;
				AppendLog(value.Message);
			}
		}

		private void AppendLog(string text)
		{
			if (String.IsNullOrWhiteSpace(text))
				return;
			// Trailing whitespace is trimmed and CRLF added, so each message takes exactly one
			// line.
			TextPatchinfo.Text += text.TrimEnd() + "\r\n";
			ScrollText.ScrollToEnd();
		}

		private async Task StartGameAsync()
		{
			string binaryPath = Path.Combine(rootDirectory, Config.BinaryName);
			if (!File.Exists(binaryPath))
			{
				MessageBox.Show(
					Localization.T("GameNotFound", Config.BinaryName),
					Localization.T("ErrorTitle"),
					MessageBoxButton.OK,
					MessageBoxImage.Error);
				// Clearing isPatched makes the next Play press run the patch again.
				isPatched = false;
				return;
			}

			try
			{
				FirstRunConfiguration.EnsureLocaleConfig(rootDirectory);
				Process game = Process.Start(new ProcessStartInfo
				{
					FileName = binaryPath,
					WorkingDirectory = rootDirectory,
					UseShellExecute = true
				});
				// With UseShellExecute, Process.Start can return null when no new process is
				// created; that is treated as a failure.
				if (game == null)
					throw new InvalidOperationException("The game process was not created.");
			}
			catch (Exception ex)
			{
				MessageBox.Show(
					Localization.T("GameStartFailed", ex.Message),
					Localization.T("ErrorTitle"),
					MessageBoxButton.OK,
					MessageBoxImage.Error);
				return;
			}

			AppendLog(Localization.T("GameStarting"));
			// Play stays disabled and isBusy stays set for the five seconds before the window
			// closes; if the window closes first, the delay is cancelled and the method returns.
			isBusy = true;
			BtnPlay.IsEnabled = false;
			try
			{
				await Task.Delay(TimeSpan.FromSeconds(5), lifetimeCancellation.Token);
			}
			catch (OperationCanceledException)
			{
				return;
			}
			Close();
		}

		/// <summary>
		/// Opens a file or address through the shell; any failure shows the given message.
		/// </summary>
		private static void StartExternal(string target, string errorMessage)
		{
			try
			{
				Process.Start(new ProcessStartInfo { FileName = target, UseShellExecute = true });
			}
			catch
			{
				MessageBox.Show(errorMessage, Localization.T("ErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		private async void Window_Loaded(object sender, RoutedEventArgs e)
		{
			App.Log("Window loaded.");
			// True means the updater was started and the window is already closing, so no patch
			// run follows.
			bool restarting = await CheckLauncherUpdateAsync();
			if (restarting)
				return;

			await RunPatchAsync(false);
		}

		private async Task<bool> CheckLauncherUpdateAsync()
		{
			try
			{
				using (HttpClientHandler handler = new HttpClientHandler
				{
					UseProxy = true,
					AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
				})
				using (HttpClient client = new HttpClient(handler))
				{
					client.Timeout = TimeSpan.FromSeconds(30);
					client.DefaultRequestHeaders.UserAgent.ParseAdd("ZENNETEC-Patcher/2.0");
					// The current Unix time in the query makes the address differ each second.
					string versionUrl = "https://ph.zennetec.example/admin/index.php?ajax&version&t=" + GetUnixTimeSeconds();
					string response = await client.GetStringAsync(versionUrl);
					string serverVersion = response.Trim().Split('\n')[0].Trim();
					Version localVersion = Assembly.GetExecutingAssembly().GetName().Version;
					string updaterPath = Path.Combine(rootDirectory, Config.UpdaterName);
					string temporaryPath = updaterPath + ".part";
					// Clears a leftover partial file before the updater is downloaded into it.
					TryDelete(temporaryPath);

					using (HttpResponseMessage updaterResponse = await client.GetAsync(
						"https://ph.zennetec.example/update/" + Config.UpdaterName + "?t=" + GetUnixTimeSeconds(),
						HttpCompletionOption.ResponseHeadersRead,
						lifetimeCancellation.Token))
					{
						updaterResponse.EnsureSuccessStatusCode();
						using (Stream input = await updaterResponse.Content.ReadAsStreamAsync())
						using (FileStream output = new FileStream(temporaryPath, FileMode.Create, FileAccess.Write, FileShare.None, 81920, true))
							await NetworkTransfer.CopyAsync(input, output, TimeSpan.FromSeconds(30), lifetimeCancellation.Token, 16777216L);
					}

					// GetAssemblyName throws if the download is not a valid assembly; the general
					// catch then logs VersionCheckFailed and the patch run continues.
					Version downloadedVersion = AssemblyName.GetAssemblyName(temporaryPath).Version;
					Version currentUpdater = File.Exists(updaterPath)
						? AssemblyName.GetAssemblyName(updaterPath).Version
						: new Version(0, 0, 0, 0);
					// Only a strictly newer version replaces the updater; an equal or older one is
					// discarded.
					if (downloadedVersion > currentUpdater)
					{
						File.Delete(updaterPath);
						File.Move(temporaryPath, updaterPath);
						App.Log("Updater refreshed to " + downloadedVersion + ".");
					}
					else
						TryDelete(temporaryPath);

					if (!Version.TryParse(serverVersion, out Version remoteVersion) || remoteVersion <= localVersion)
						return false;

					AppendLog(Localization.T("VersionAvailable", remoteVersion));
					BtnPlay.IsEnabled = false;
					// The updater gets this executable's full path, quoted, as its single
					// argument; the window then closes and the method returns true.
					Process.Start(new ProcessStartInfo
					{
						FileName = updaterPath,
						Arguments = "\"" + Assembly.GetExecutingAssembly().Location + "\"",
						WorkingDirectory = rootDirectory,
						UseShellExecute = true
					});
					Close();
					return true;
				}
			}
			catch (OperationCanceledException)
			{
				return false;
			}
			catch (Exception ex)
			{
				AppendLog(Localization.T("VersionCheckFailed", ex.Message));
				return false;
			}
			finally
			{
				// Removes the partial file in every outcome; after a successful move it no longer
				// exists.
				TryDelete(Path.Combine(rootDirectory, Config.UpdaterName) + ".part");
			}
		}

		protected override void OnClosed(EventArgs e)
		{
			App.Log("Main window closed.");
			// Cancel runs before Dispose so pending awaits see the cancellation.
			lifetimeCancellation.Cancel();
			lifetimeCancellation.Dispose();
			base.OnClosed(e);
		}

		/// <summary>
		/// Errors are swallowed, so cleanup never interrupts the caller.
		/// </summary>
		private static void TryDelete(string path)
		{
			try
			{
				if (File.Exists(path))
					File.Delete(path);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Divides by 1024 until the value is below 1024 or gigabytes are reached: 1536000 gives
		/// 1500, then 1.4648, shown as "1.46" megabytes. Byte counts have no decimals, and the
		/// current culture's decimal separator is used.
		/// </summary>
		private static string FormatBytes(long bytes)
		{
			string[] suffixes = new string[] { Localization.T("Byte"), Localization.T("Kilobyte"), Localization.T("Megabyte"), Localization.T("Gigabyte") };
			double value = bytes;
			int suffix = 0;
			while (value >= 1024 && suffix < suffixes.Length - 1)
			{
				value /= 1024;
				suffix++;
			}
			return value.ToString(suffix == 0 ? "0" : "0.##") + " " + suffixes[suffix];
		}

		private static long GetUnixTimeSeconds()
		{
			// Whole seconds since 1970-01-01 UTC; any fraction is truncated.
			return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}

		/// <summary>
		/// At least 1 MiB/s shows one decimal in megabytes (1572864 gives "1.5"), at least 1 KiB/s
		/// shows whole kilobytes, and anything lower shows bytes.
		/// </summary>
		private static string FormatSpeed(long bytesPerSecond)
		{
			if (bytesPerSecond >= 1024 * 1024)
				return (((double)bytesPerSecond) / 1024d / 1024d).ToString("0.0") + " " + Localization.T("Megabyte") + "/s";
			if (bytesPerSecond >= 1024)
				return (((double)bytesPerSecond) / 1024d).ToString("0") + " " + Localization.T("Kilobyte") + "/s";
			return bytesPerSecond.ToString() + " " + Localization.T("Byte") + "/s";
		}
	}

	/// <summary>
	/// Values match the state flags of the Windows taskbar progress API (ITaskbarList3).
	/// </summary>
	internal enum TaskbarProgressState
	{
		NoProgress = 0,
		Indeterminate = 1,
		Normal = 2,
		Error = 4,
		Paused = 8
	}
}
