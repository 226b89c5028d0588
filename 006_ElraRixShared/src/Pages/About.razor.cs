/*
 * Gathers version, runtime and storage-path details about the running app for the about page, and
 * lets the user open the logs folder. Each property is recomputed on every read. The open-folder
 * result is kept in a message and an alert class, which stay set until the details section is
 * toggled again.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using ElraRix.Shared.Services;
using ElraRix.WorkerLib;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace ElraRix.Shared.Pages
{
	[Route("/about")]
	public partial class About
	{
		private bool showTechnicalDetails;
		/// <summary>
		/// Stays null until a folder-open attempt sets it. ToggleTechnicalDetails resets it to
		/// null.
		/// </summary>
		private string openFolderMessage;
		private string openFolderAlertClass = "alert-info";

		#region Properties

		private string AppVersion => GetAppVersion();
		private string AssemblyVersion => GetAssemblyVersion();
		private string InformationalVersion => GetInformationalVersion();
		private string RuntimeVersion => RuntimeInformation.FrameworkDescription;
		private string FrameworkDescription => RuntimeInformation.FrameworkDescription;
		private string OSDescription => RuntimeInformation.OSDescription;
		private string Architecture => RuntimeInformation.OSArchitecture.ToString();
		private string AppDirectory => AppContext.BaseDirectory;
		private string DatabasePath => KsefEnvironmentConfig.GetDatabasePath();
		private string LogsPath => KsefEnvironmentConfig.GetLogsPath();
		private string AppDataPath => KsefEnvironmentConfig.GetAppDataPath();
		private string InvoicesPath => KsefEnvironmentConfig.GetInvoicesPath();

		#endregion

		#region Event Handlers

		private void ToggleTechnicalDetails()
		{
			showTechnicalDetails = !showTechnicalDetails;
			// Clearing here means a result from an earlier folder-open attempt is not still shown
			// after the section is hidden or shown again.
			openFolderMessage = null;
		}

		private async Task OpenLogsFolder()
		{
			try
			{
				// A false result is treated as an unsupported platform and shown as a warning. A
				// thrown exception is shown as an error with its message.
				var success = await FolderLauncherService.OpenFolderAsync(LogsPath);
				if (success)
				{
					openFolderMessage = "Folder z logami został otwarty.";
					openFolderAlertClass = "alert-success";
				}
				else
				{
					openFolderMessage = "Nie można otworzyć folderu na tej platformie.";
					openFolderAlertClass = "alert-warning";
				}
			}
			catch (Exception ex)
			{
				openFolderMessage = $"Błąd: {ex.Message}";
				openFolderAlertClass = "alert-danger";
			}
		}

		#endregion

		#region Private Methods

		private string GetAppVersion()
		{
			var version = Assembly.GetExecutingAssembly().GetName().Version;
			return version != null ? $"{version.Major}.{version.Minor}.{version.Build}" : "1.0.0";
		}

		private string GetAssemblyVersion()
		{
			return Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? "Nieznana";
		}

		private string GetInformationalVersion()
		{
			var attribute = Assembly.GetExecutingAssembly()
				.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
			// When the informational attribute is absent, this falls back to the full four-part
			// assembly version, or "Nieznana" if that is missing too.
			return attribute?.InformationalVersion ?? GetAssemblyVersion();
		}

		#endregion
	}
}
