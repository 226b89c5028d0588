/*
 * Renders and manages the list of bank accounts for one seller configuration as a Blazor component
 * built by hand with RenderTreeBuilder instead of Razor markup. The parent passes
 * SellerConfigurationId. OnParametersSetAsync loads that seller's accounts from
 * ISellerConfigurationService into bankAccounts whenever the id changes. Button handlers change
 * shared fields such as editingAccount, the loading and saving flags, and the two message strings.
 * Each handler calls the service and then reloads the list, and the next render reflects the new
 * state. At most one account is edited at a time, always through a copy held in editingAccount
 * until it is saved or cancelled.
 */
using System.Linq.Expressions;
using ElraRix.Data;
using ElraRix.WorkerLib;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace ElraRix.Shared.Components
{
    public class BankAccountsEditor : ComponentBase
    {
        [Inject]
        private ISellerConfigurationService SellerConfigurationService { get; set; } = null!;

        [Parameter]
        public int SellerConfigurationId { get; set; }

        /// <summary>
        /// The cached list of accounts for the current seller. It is replaced as a whole on each
        /// load, never patched in place. Its Count drives the 100-account limit in RenderAddButton
        /// and AddNewAccount.
        /// </summary>
        private List<KsefBankAccount> bankAccounts = new();
        /// <summary>
        /// Remembers which id was last loaded, so that repeated parameter sets with the same id do
        /// not reload and do not discard an edit in progress.
        /// </summary>
        private int _previousSellerConfigurationId = 0;
        
        /// <summary>
        /// Holds the account shown in the form, or null when no form is open. It is always a fresh
        /// object, from AddNewAccount or EditAccount, never an item of bankAccounts.
        /// </summary>
        private KsefBankAccount? editingAccount = null;
        private bool isLoadingAccounts = false;
        private bool isSavingAccount = false;
        private string? errorMessage = null;
        private string? successMessage = null;

        /// <summary>
        /// Sequence numbers must stay constant for each call site so that Blazor's diffing matches
        /// frames between renders. Each helper therefore runs inside its own OpenRegion, which lets
        /// it number its frames from 0 without clashing with this method's numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "bank-accounts-editor");

            // Both alerts are always rendered through regions, even when empty. Their dismiss
            // lambdas only null the field, and the EventCallback bound to this component triggers
            // the re-render that removes the alert.
            RenderAlert(builder, 2, errorMessage, "alert-danger", () => errorMessage = null);
            RenderAlert(builder, 3, successMessage, "alert-success", () => successMessage = null);

            // Without a saved configuration (id 0 or less) there is nothing to attach accounts to.
            // In that case only a warning is shown, telling the user to save the seller
            // configuration first.
            if (SellerConfigurationId > 0)
            {
                // While an account is being edited, the form takes the place of the add button, so
                // a second new account cannot be started alongside it. The list stays visible
                // below in both cases.
                if (editingAccount != null)
                {
                    builder.OpenRegion(4);
                    RenderEditForm(builder, editingAccount);
                    builder.CloseRegion();
                }
                else
                {
                    builder.OpenRegion(5);
                    RenderAddButton(builder);
                    builder.CloseRegion();
                }

                builder.OpenRegion(6);
                RenderAccountList(builder);
                builder.CloseRegion();
            }
            else
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "alert alert-warning");
                builder.AddContent(9, "Zapisz najpierw konfigurację sprzedawcy, aby móc dodać rachunki bankowe.");
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Wraps the output in a region keyed by the caller's sequence number. When the message is
        /// null or empty, the region is opened and closed with nothing in it, which keeps the frame
        /// layout stable.
        /// </summary>
        private void RenderAlert(RenderTreeBuilder builder, int sequence, string? message, string alertClass, Action dismiss)
        {
            builder.OpenRegion(sequence);
            if (!string.IsNullOrEmpty(message))
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", $"alert {alertClass} alert-dismissible fade show");
                builder.AddAttribute(2, "role", "alert");
                builder.AddContent(3, message);
                builder.OpenElement(4, "button");
                builder.AddAttribute(5, "type", "button");
                builder.AddAttribute(6, "class", "btn-close");
                builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, dismiss));
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseRegion();
        }

        /// <summary>
        /// Every input writes straight into the given account object, which is editingAccount, a
        /// copy, through ValueChanged lambdas. The stored list stays untouched until
        /// SaveBankAccount runs. An Id of 0 marks an account not yet saved and selects the "new
        /// account" heading.
        /// </summary>
        private void RenderEditForm(RenderTreeBuilder builder, KsefBankAccount account)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card mb-3");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.OpenElement(4, "h6");
            builder.AddContent(5, account.Id == 0 ? "Nowy rachunek bankowy" : "Edycja rachunku bankowego");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-body");

            // Account number and SWIFT
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "row mb-3");
            // Only the account number is flagged as required, and the flag only draws the
            // asterisk. The real check is the whitespace test in SaveBankAccount. The maxlength
            // values are passed as strings and become HTML attributes, so they limit typing in the
            // browser only.
            RenderTextField(builder, 10, "col-md-8", "Numer rachunku", true, "34", "np. PL 1234 5678 9012 3456 7890 1234",
                () => account.NrRB, value => account.NrRB = value, () => account.NrRB);
            RenderTextField(builder, 11, "col-md-4", "Kod SWIFT", false, "11", "np. PKOPPLPW",
                () => account.SWIFT, value => account.SWIFT = value, () => account.SWIFT);
            builder.CloseElement();

            // Bank name and own account type
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "row mb-3");
            RenderTextField(builder, 14, "col-md-6", "Nazwa banku", false, "256", null,
                () => account.NazwaBanku, value => account.NazwaBanku = value, () => account.NazwaBanku);
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "col-md-6");
            builder.OpenElement(17, "label");
            builder.AddAttribute(18, "class", "form-label");
            builder.AddContent(19, "Typ rachunku własnego");
            builder.CloseElement();
            // The select is bound to a nullable enum. The first option, with an empty value,
            // stands for "not applicable" and leaves RachunekWlasnyBanku without a value, while
            // the other three options map to the enum members.
            builder.OpenComponent<InputSelect<BankOwnAccountType?>>(20);
            builder.AddAttribute(21, "class", "form-select");
            builder.AddAttribute(22, "Value", account.RachunekWlasnyBanku);
            builder.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<BankOwnAccountType?>(this, value => account.RachunekWlasnyBanku = value));
            // Input components need ValueExpression to identify the bound field. It must point at
            // the same property that Value and ValueChanged use.
            builder.AddAttribute(24, "ValueExpression", (Expression<Func<BankOwnAccountType?>>)(() => account.RachunekWlasnyBanku));
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(optionsBuilder =>
            {
                optionsBuilder.OpenElement(0, "option");
                optionsBuilder.AddAttribute(1, "value", "");
                optionsBuilder.AddContent(2, "-- Nie dotyczy --");
                optionsBuilder.CloseElement();
                RenderOption(optionsBuilder, 3, BankOwnAccountType.DebtAcquisition, "Nabycie wierzytelności");
                RenderOption(optionsBuilder, 4, BankOwnAccountType.PaymentCollection, "Pobór należności");
                RenderOption(optionsBuilder, 5, BankOwnAccountType.OwnEconomy, "Gospodarka własna");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Description
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "row mb-3");
            RenderTextField(builder, 28, "col-md-12", "Opis rachunku", false, "256", "np. Rachunek główny, Rachunek walutowy EUR",
                () => account.OpisRachunku, value => account.OpisRachunku = value, () => account.OpisRachunku);
            builder.CloseElement();

            // Default account checkbox
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "row mb-3");
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "col-md-12");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "form-check");
            builder.OpenComponent<InputCheckbox>(35);
            builder.AddAttribute(36, "class", "form-check-input");
            // A fixed id is enough to link the label to the checkbox, because only one edit form
            // is rendered at a time.
            builder.AddAttribute(37, "id", "isDefaultAccount");
            builder.AddAttribute(38, "Value", account.IsDefault);
            // Ticking this box only marks the copy. SaveBankAccount then asks the service to make
            // the account the default after saving it.
            builder.AddAttribute(39, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => account.IsDefault = value));
            builder.AddAttribute(40, "ValueExpression", (Expression<Func<bool>>)(() => account.IsDefault));
            builder.CloseComponent();
            builder.OpenElement(41, "label");
            builder.AddAttribute(42, "class", "form-check-label");
            builder.AddAttribute(43, "for", "isDefaultAccount");
            builder.AddContent(44, "Rachunek domyślny");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Action buttons
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "d-flex justify-content-end gap-2");
            builder.OpenElement(47, "button");
            builder.AddAttribute(48, "type", "button");
            builder.AddAttribute(49, "class", "btn btn-secondary btn-sm");
            // Cancelling drops the copy, and the list is left exactly as loaded.
            builder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelEditAccount));
            builder.AddContent(51, "Anuluj");
            builder.CloseElement();
            builder.OpenElement(52, "button");
            builder.AddAttribute(53, "type", "button");
            builder.AddAttribute(54, "class", "btn btn-primary btn-sm");
            builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveBankAccount));
            // While a save is pending, the button is disabled and a spinner is shown. This is what
            // stops double submission, because Blazor renders once when the async handler yields
            // and again when it completes.
            builder.AddAttribute(56, "disabled", isSavingAccount);
            if (isSavingAccount)
            {
                builder.AddMarkupContent(57, "<span class=\"spinner-border spinner-border-sm me-2\"></span>");
            }
            builder.AddContent(58, "Zapisz rachunek");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Emits one labelled InputText inside a column div, all inside a region positioned by the
        /// sequence argument. For example, sequence 10 places the account-number field, and its
        /// inner frames are numbered 0 to 15 locally. getValue is read at render time, so the field
        /// shows the copy's current value.
        /// </summary>
        private void RenderTextField(RenderTreeBuilder builder, int sequence, string columnClass, string label, bool required,
            string maxLength, string? placeholder, Func<string?> getValue, Action<string?> setValue, Expression<Func<string?>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", columnClass);
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", "form-label");
            builder.AddContent(4, label);
            if (required)
            {
                builder.AddContent(5, " ");
                builder.OpenElement(6, "span");
                builder.AddAttribute(7, "class", "text-danger");
                builder.AddContent(8, "*");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.OpenComponent<InputText>(9);
            builder.AddAttribute(10, "class", "form-control");
            builder.AddAttribute(11, "maxlength", maxLength);
            // The placeholder attribute is added only when one is given. The bank-name field
            // passes null and gets none.
            if (placeholder != null)
            {
                builder.AddAttribute(12, "placeholder", placeholder);
            }
            builder.AddAttribute(13, "Value", getValue());
            builder.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<string?>(this, setValue));
            builder.AddAttribute(15, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Static because it reads no component state. Each option gets its own region so that
        /// callers can give it a single sequence number.
        /// </summary>
        private static void RenderOption(RenderTreeBuilder builder, int sequence, BankOwnAccountType value, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "option");
            builder.AddAttribute(1, "value", value);
            builder.AddContent(2, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderAddButton(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mb-3");
            // 100 accounts is the most this component lets a seller have. At the limit, a warning
            // replaces the button. Below it, the button shows the count, so with 3 accounts it
            // reads "(3/100)".
            if (bankAccounts.Count >= 100)
            {
                builder.AddMarkupContent(2, "<div class=\"alert alert-warning\"><i class=\"bi bi-exclamation-triangle\"></i> Osiągnięto maksymalną liczbę rachunków bankowych (100) dla tego sprzedawcy.</div>");
            }
            else
            {
                builder.OpenElement(3, "button");
                builder.AddAttribute(4, "type", "button");
                builder.AddAttribute(5, "class", "btn btn-success btn-sm");
                builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewAccount));
                builder.AddMarkupContent(7, "<i class=\"bi bi-plus-circle\"></i> Dodaj rachunek bankowy (");
                builder.AddContent(8, bankAccounts.Count);
                builder.AddContent(9, "/100)");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// The branches are checked in priority order. A pending load shows only a spinner, an
        /// empty or null list shows a hint, and otherwise a table is drawn. The null check covers a
        /// service call that returns null.
        /// </summary>
        private void RenderAccountList(RenderTreeBuilder builder)
        {
            if (isLoadingAccounts)
            {
                builder.AddMarkupContent(0, "<div class=\"text-center\"><div class=\"spinner-border spinner-border-sm\" role=\"status\"><span class=\"visually-hidden\">Ładowanie...</span></div></div>");
            }
            else if (bankAccounts == null || !bankAccounts.Any())
            {
                builder.AddMarkupContent(1, "<div class=\"alert alert-info\">Brak rachunków bankowych. Dodaj pierwszy rachunek.</div>");
            }
            else
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "table-responsive");
                builder.OpenElement(4, "table");
                builder.AddAttribute(5, "class", "table table-sm table-striped");
                builder.AddMarkupContent(6, "<thead><tr><th>Domyślny</th><th>Numer rachunku</th><th>Bank</th><th>Opis</th><th>Akcje</th></tr></thead>");
                builder.OpenElement(7, "tbody");
                // Every row uses the same sequence number 8 inside its own region, and no @key is
                // set. Blazor therefore matches rows by position, so rows can be reused for
                // different accounts after a reload.
                foreach (var account in bankAccounts)
                {
                    builder.OpenRegion(8);
                    RenderAccountRow(builder, account);
                    builder.CloseRegion();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Each button's lambda captures this row's account. Because a foreach variable is fresh
        /// per iteration, every button acts on its own account rather than the last one. The
        /// default account is highlighted and gets a badge instead of the "set default" button.
        /// </summary>
        private void RenderAccountRow(RenderTreeBuilder builder, KsefBankAccount account)
        {
            builder.OpenElement(0, "tr");
            builder.AddAttribute(1, "class", account.IsDefault ? "table-primary" : "");

            builder.OpenElement(2, "td");
            if (account.IsDefault)
            {
                builder.AddMarkupContent(3, "<span class=\"badge bg-primary\">Domyślny</span>");
            }
            else
            {
                builder.OpenElement(4, "button");
                builder.AddAttribute(5, "type", "button");
                builder.AddAttribute(6, "class", "btn btn-sm btn-primary");
                builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetDefaultAccount(account.Id)));
                builder.AddMarkupContent(8, "<i class=\"bi bi-check-circle-fill\"></i> Ustaw domyślny");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(9, "td");
            builder.OpenElement(10, "small");
            builder.AddAttribute(11, "class", "font-monospace");
            builder.AddContent(12, account.NrRB);
            builder.CloseElement();
            // The SWIFT line is shown only when a code is present. An empty string is treated the
            // same as null.
            if (!string.IsNullOrEmpty(account.SWIFT))
            {
                builder.AddMarkupContent(13, "<br>");
                builder.OpenElement(14, "small");
                builder.AddAttribute(15, "class", "text-muted");
                builder.AddContent(16, "SWIFT: ");
                builder.AddContent(17, account.SWIFT);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(18, "td");
            builder.AddContent(19, account.NazwaBanku);
            builder.CloseElement();

            builder.OpenElement(20, "td");
            builder.AddContent(21, account.OpisRachunku);
            builder.CloseElement();

            builder.OpenElement(22, "td");
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "d-flex gap-2 flex-wrap");
            builder.OpenElement(25, "button");
            builder.AddAttribute(26, "type", "button");
            builder.AddAttribute(27, "class", "btn btn-warning btn-sm");
            builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditAccount(account)));
            builder.AddMarkupContent(29, "<i class=\"bi bi-pencil-fill\"></i> Edytuj");
            builder.CloseElement();
            builder.OpenElement(30, "button");
            builder.AddAttribute(31, "type", "button");
            builder.AddAttribute(32, "class", "btn btn-danger btn-sm");
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteAccount(account.Id)));
            builder.AddMarkupContent(34, "<i class=\"bi bi-trash-fill\"></i> Usuń");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Example sequence: parameter 5 after 0 loads seller 5. A later set with 5 again does
        /// nothing, which keeps any open form. Then 7 loads seller 7, and 0 clears the list, closes
        /// the form and resets the remembered id, so returning to 5 loads again. A negative id
        /// matches neither branch, and state is left as it was.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Load accounts only when SellerConfigurationId changes from a different value
            if (SellerConfigurationId > 0 && SellerConfigurationId != _previousSellerConfigurationId)
            {
                // The id is recorded before the await. A parameter set arriving while the load is
                // in flight with the same id therefore sees it as already loaded.
                _previousSellerConfigurationId = SellerConfigurationId;
                await LoadBankAccountsAsync();
            }
            else if (SellerConfigurationId == 0)
            {
                bankAccounts = new List<KsefBankAccount>();
                editingAccount = null;
                _previousSellerConfigurationId = 0;
            }
        }

        /// <summary>
        /// Sets the loading flag so that a render during the await shows the spinner. On failure it
        /// keeps the previous bankAccounts and puts the exception text in errorMessage instead of
        /// throwing, so callers continue after a failed reload. The finally block clears the flag
        /// on both paths.
        /// </summary>
        private async Task LoadBankAccountsAsync()
        {
            try
            {
                isLoadingAccounts = true;
                errorMessage = null;
                bankAccounts = await SellerConfigurationService.GetBankAccountsAsync(SellerConfigurationId);
            }
            catch (Exception ex)
            {
                errorMessage = $"Błąd podczas ładowania rachunków: {ex.Message}";
            }
            finally
            {
                isLoadingAccounts = false;
            }
        }

        private void AddNewAccount()
        {
            // The same 100 limit as in RenderAddButton, checked again at the moment of the action
            // against the cached count.
            if (bankAccounts.Count >= 100)
            {
                errorMessage = "Osiągnięto maksymalną liczbę rachunków bankowych (100) dla tego sprzedawcy.";
                return;
            }

            // The new account is tied to the current seller and has Id 0, which the form reads as
            // "new". It is marked default only when the cached list is empty, so the first account
            // added becomes the default unless the user unticks it.
            editingAccount = new KsefBankAccount
            {
                SellerConfigurationId = SellerConfigurationId,
                IsDefault = !bankAccounts.Any() // First account is default by default
            };
            errorMessage = null;
            successMessage = null;
        }

        private void EditAccount(KsefBankAccount account)
        {
            // Create a copy to avoid modifying the original until saved
            editingAccount = new KsefBankAccount
            {
                Id = account.Id,
                SellerConfigurationId = account.SellerConfigurationId,
                NrRB = account.NrRB,
                SWIFT = account.SWIFT,
                RachunekWlasnyBanku = account.RachunekWlasnyBanku,
                NazwaBanku = account.NazwaBanku,
                OpisRachunku = account.OpisRachunku,
                IsDefault = account.IsDefault,
                CreatedAt = account.CreatedAt
            };
            errorMessage = null;
            successMessage = null;
        }

        /// <summary>
        /// Only the error is cleared. A success message from an earlier action stays visible.
        /// </summary>
        private void CancelEditAccount()
        {
            editingAccount = null;
            errorMessage = null;
        }

        /// <summary>
        /// Steps run in order: validate, save, set default if ticked, reload, report success, then
        /// close the form. If a step throws, the form and the copy stay open with an error so the
        /// user can retry, although a save that already succeeded is not undone. The early return
        /// for an empty number still runs finally, which re-enables the button.
        /// </summary>
        private async Task SaveBankAccount()
        {
            if (editingAccount == null) return;

            try
            {
                isSavingAccount = true;
                errorMessage = null;
                successMessage = null;

                // Validate required fields
                if (string.IsNullOrWhiteSpace(editingAccount.NrRB))
                {
                    errorMessage = "Numer rachunku bankowego jest wymagany.";
                    return;
                }

                await SellerConfigurationService.SaveBankAccountAsync(editingAccount);
                
                // If this account should be default, set it as default
                if (editingAccount.IsDefault)
                {
                    // Uses editingAccount.Id as it stands after the save call. For an existing
                    // account, this is the id it was loaded with.
                    await SellerConfigurationService.SetDefaultBankAccountAsync(editingAccount.Id);
                }

                // Reload accounts
                await LoadBankAccountsAsync();

                successMessage = "Rachunek bankowy został zapisany pomyślnie.";
                editingAccount = null;
            }
            catch (Exception ex)
            {
                errorMessage = $"Błąd podczas zapisywania rachunku: {ex.Message}";
            }
            finally
            {
                isSavingAccount = false;
            }
        }

        /// <summary>
        /// Calls the service with the chosen row's id and then reloads, so the highlighted row
        /// comes from stored data rather than from a local change. There is no saving flag here, so
        /// the row's button stays clickable while the call runs.
        /// </summary>
        private async Task SetDefaultAccount(int accountId)
        {
            try
            {
                errorMessage = null;
                successMessage = null;

                await SellerConfigurationService.SetDefaultBankAccountAsync(accountId);
                await LoadBankAccountsAsync();

                successMessage = "Rachunek został ustawiony jako domyślny.";
            }
            catch (Exception ex)
            {
                errorMessage = $"Błąd podczas ustawiania domyślnego rachunku: {ex.Message}";
            }
        }

        /// <summary>
        /// Deletes at once, with no confirmation step, and then reloads the list. An open edit form
        /// is left as it is. As in SetDefaultAccount, a reload failure shows its own error next to
        /// the success message.
        /// </summary>
        private async Task DeleteAccount(int accountId)
        {
            try
            {
                errorMessage = null;
                successMessage = null;

                await SellerConfigurationService.DeleteBankAccountAsync(accountId);
                await LoadBankAccountsAsync();

                successMessage = "Rachunek został usunięty.";
            }
            catch (Exception ex)
            {
                errorMessage = $"Błąd podczas usuwania rachunku: {ex.Message}";
            }
        }
    }
}
