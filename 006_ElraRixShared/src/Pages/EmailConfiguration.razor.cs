/*
 * Code-behind for a Blazor page that lists, creates, edits, saves, activates, deletes and
 * test-sends SMTP email configurations. The list comes from the configuration service into
 * configurations, while the form edits a separate working object, currentConfiguration, and
 * editMode switches the page between the list and the form. Saving checks required fields locally,
 * persists through the service and then reloads the list. Test sending passes the current form
 * state to the sender service. Handlers clear the old messages first and turn exceptions into
 * errorMessage instead of rethrowing, and the busy flags are reset in finally blocks.
 */
using Microsoft.AspNetCore.Components;
using ElraRix.Data;
using ElraRix.WorkerLib.Email.Services;
using ElraRix.WorkerLib.Email.Models;

namespace ElraRix.Shared.Pages
{
	public partial class EmailConfiguration
	{
		[Inject]
		private IEmailSenderService EmailSenderService { get; set; } = default!;

		[Inject]
		private IEmailConfigurationService EmailConfigurationService { get; set; } = default!;

		/// <summary>
		/// Replaced as a whole on each successful reload; if a reload throws, the previous list
		/// stays in place.
		/// </summary>
		private List<ElraRix.Data.EmailConfiguration> configurations = new();
		/// <summary>
		/// Working copy bound to the form and never an element of configurations, so edits reach
		/// the list only through save and reload.
		/// </summary>
		private ElraRix.Data.EmailConfiguration currentConfiguration = new();
		/// <summary>
		/// Starts true so the first render, before OnInitializedAsync finishes, shows the loading
		/// state rather than an empty list.
		/// </summary>
		private bool isLoading = true;
		private bool editMode = false;
		private bool isSaving = false;
		private bool isTesting = false;
		private string? errorMessage;
		private string? successMessage;
		private string activeTab = "basic";
		private string testRecipient = "";
		/// <summary>
		/// Null means no test has run since the form was opened or since the last test started.
		/// </summary>
		private EmailTestResult? testResult;

		protected override async Task OnInitializedAsync()
		{
			await LoadConfigurationsAsync();
		}

		private async Task LoadConfigurationsAsync()
		{
			try
			{
				isLoading = true;
				errorMessage = null;
				configurations = await EmailConfigurationService.GetAllConfigurationsAsync();
			}
			catch (Exception ex)
			{
				errorMessage = $"Błąd podczas ładowania konfiguracji: {ex.Message}";
			}
			finally
			{
				isLoading = false;
			}
		}

		private void CreateNew()
		{
			// New configurations pair port 587 with StartTls and a 30 second timeout, and are
			// created inactive, so activation happens through SetActiveConfiguration.
			currentConfiguration = new ElraRix.Data.EmailConfiguration
			{
				SmtpPort = 587,
				AuthType = SmtpAuthType.Basic,
				EncryptionType = SmtpEncryptionType.StartTls,
				TimeoutSeconds = 30,
				IsActive = false
			};
			editMode = true;
			activeTab = "basic";
			errorMessage = null;
			successMessage = null;
			testResult = null;
		}

		private async Task SaveConfiguration()
		{
			try
			{
				// The validation returns below are inside the try block, so the finally block
				// still resets isSaving when a check fails.
				isSaving = true;
				errorMessage = null;
				successMessage = null;

				// Walidacja
				if (string.IsNullOrWhiteSpace(currentConfiguration.Name))
				{
					errorMessage = "Nazwa konfiguracji jest wymagana";
					return;
				}

				if (string.IsNullOrWhiteSpace(currentConfiguration.SmtpHost))
				{
					errorMessage = "Host SMTP jest wymagany";
					return;
				}

				if (string.IsNullOrWhiteSpace(currentConfiguration.DefaultFromEmail))
				{
					errorMessage = "Domyślny adres email nadawcy jest wymagany";
					return;
				}

				// Walidacja autoryzacji
				if (currentConfiguration.AuthType == SmtpAuthType.Basic)
				{
					if (string.IsNullOrWhiteSpace(currentConfiguration.Username) ||
						string.IsNullOrWhiteSpace(currentConfiguration.Password))
					{
						errorMessage = "Dla autoryzacji podstawowej wymagane są login i hasło";
						return;
					}
				}

				if (currentConfiguration.AuthType == SmtpAuthType.OAuth2)
				{
					if (string.IsNullOrWhiteSpace(currentConfiguration.OAuth2ClientId) ||
						string.IsNullOrWhiteSpace(currentConfiguration.OAuth2ClientSecret))
					{
						errorMessage = "Dla OAuth2 wymagane są Client ID i Client Secret";
						return;
					}
				}

				var saved = await EmailConfigurationService.SaveConfigurationAsync(currentConfiguration);
				// The form stays open after saving, so copying the returned Id back keeps it tied
				// to the stored record.
				currentConfiguration.Id = saved.Id;
				
				await LoadConfigurationsAsync();
				successMessage = "Konfiguracja została zapisana pomyślnie.";
			}
			catch (Exception ex)
			{
				errorMessage = $"Błąd podczas zapisywania konfiguracji: {ex.Message}";
			}
			finally
			{
				isSaving = false;
			}
		}

		private void EditConfiguration(ElraRix.Data.EmailConfiguration config)
		{
			// Copies every field into a new object so edits in the form leave the listed item
			// untouched until saved, and CancelEdit can drop them.
			currentConfiguration = new ElraRix.Data.EmailConfiguration
			{
				Id = config.Id,
				Name = config.Name,
				Description = config.Description,
				SmtpHost = config.SmtpHost,
				SmtpPort = config.SmtpPort,
				AuthType = config.AuthType,
				EncryptionType = config.EncryptionType,
				Username = config.Username,
				Password = config.Password,
				OAuth2ClientId = config.OAuth2ClientId,
				OAuth2ClientSecret = config.OAuth2ClientSecret,
				OAuth2RefreshToken = config.OAuth2RefreshToken,
				OAuth2AccessToken = config.OAuth2AccessToken,
				OAuth2TokenExpiresAt = config.OAuth2TokenExpiresAt,
				DefaultFromEmail = config.DefaultFromEmail,
				DefaultFromName = config.DefaultFromName,
				IsActive = config.IsActive,
				TimeoutSeconds = config.TimeoutSeconds,
				CreatedAt = config.CreatedAt,
				UpdatedAt = config.UpdatedAt
			};
			editMode = true;
			activeTab = "basic";
			errorMessage = null;
			successMessage = null;
			testResult = null;
		}

		/// <summary>
		/// Unlike BackToList, this discards the working copy and keeps successMessage. BackToList
		/// keeps currentConfiguration and clears successMessage.
		/// </summary>
		private void CancelEdit()
		{
			currentConfiguration = new ElraRix.Data.EmailConfiguration();
			editMode = false;
			errorMessage = null;
			testResult = null;
		}

		private void BackToList()
		{
			editMode = false;
			errorMessage = null;
			successMessage = null;
			testResult = null;
		}

		private async Task SetActiveConfiguration(int configId)
		{
			try
			{
				errorMessage = null;
				successMessage = null;
				
				await EmailConfigurationService.SetActiveConfigurationAsync(configId);
				await LoadConfigurationsAsync();
				
				successMessage = "Konfiguracja została ustawiona jako aktywna.";
			}
			catch (Exception ex)
			{
				errorMessage = $"Błąd podczas ustawiania aktywnej konfiguracji: {ex.Message}";
			}
		}

		private async Task DeleteConfiguration(int configId)
		{
			try
			{
				errorMessage = null;
				successMessage = null;
				
				// The name is looked up before deleting because the reload removes the entry. If
				// the Id is not in the cached list, the generic message is used.
				var configToDelete = configurations.FirstOrDefault(c => c.Id == configId);
				
				await EmailConfigurationService.DeleteConfigurationAsync(configId);
				await LoadConfigurationsAsync();
				
				if (configToDelete != null)
				{
					successMessage = $"Konfiguracja \"{configToDelete.Name}\" została usunięta.";
				}
				else
				{
					successMessage = "Konfiguracja została usunięta.";
				}
			}
			catch (Exception ex)
			{
				errorMessage = $"Błąd podczas usuwania konfiguracji: {ex.Message}";
			}
		}

		private async Task SendTestEmail()
		{
			try
			{
				isTesting = true;
				errorMessage = null;
				testResult = null;

				if (string.IsNullOrWhiteSpace(testRecipient))
				{
					errorMessage = "Podaj adres odbiorcy testowego";
					return;
				}

				// Tests the configuration exactly as it is in the form, whether or not it has been
				// saved.
				testResult = await EmailSenderService.TestConfigurationAsync(currentConfiguration, testRecipient);
			}
			catch (Exception ex)
			{
				errorMessage = $"Błąd podczas testu wysyłki: {ex.Message}";
			}
			finally
			{
				isTesting = false;
			}
		}

		/// <summary>
		/// The discard arms cover enum values outside the named members, for example a cast
		/// integer.
		/// </summary>
		private string GetAuthTypeName(SmtpAuthType authType) => authType switch
		{
			SmtpAuthType.None => "Brak",
			SmtpAuthType.Basic => "Login/Hasło",
			SmtpAuthType.OAuth2 => "OAuth2",
			_ => "Nieznany"
		};

		private string GetAuthTypeBadgeColor(SmtpAuthType authType) => authType switch
		{
			SmtpAuthType.None => "secondary",
			SmtpAuthType.Basic => "primary",
			SmtpAuthType.OAuth2 => "info",
			_ => "secondary"
		};

		private string GetEncryptionTypeName(SmtpEncryptionType encryptionType) => encryptionType switch
		{
			SmtpEncryptionType.None => "Brak",
			SmtpEncryptionType.Ssl => "SSL/TLS",
			SmtpEncryptionType.StartTls => "STARTTLS",
			SmtpEncryptionType.Auto => "Auto",
			_ => "Nieznany"
		};

		/// <summary>
		/// Ssl and StartTls share the success colour, None is flagged as danger, and Auto as
		/// warning.
		/// </summary>
		private string GetEncryptionTypeBadgeColor(SmtpEncryptionType encryptionType) => encryptionType switch
		{
			SmtpEncryptionType.None => "danger",
			SmtpEncryptionType.Ssl => "success",
			SmtpEncryptionType.StartTls => "success",
			SmtpEncryptionType.Auto => "warning",
			_ => "secondary"
		};

		/// <summary>
		/// The port hints match the defaults in CreateNew, where StartTls goes with 587.
		/// </summary>
		private string GetEncryptionTypeDescription(SmtpEncryptionType encryptionType) => encryptionType switch
		{
			SmtpEncryptionType.None => "Brak szyfrowania (niezalecane dla internetu)",
			SmtpEncryptionType.Ssl => "Pełne szyfrowanie SSL/TLS (port 465)",
			SmtpEncryptionType.StartTls => "Szyfrowanie STARTTLS (port 587, zalecane)",
			SmtpEncryptionType.Auto => "Automatyczne wykrywanie na podstawie portu",
			_ => ""
		};
	}
}
