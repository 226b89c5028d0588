/*
 * Renders the seller configuration admin page by building its render tree by hand, switching
 * between a loading spinner, a list of saved configurations and a tabbed edit form. Every element
 * gets the ScopeId attribute so that styles keyed on it reach this markup. The list and form call
 * into the injected ISellerConfigurationService to load, save, activate and delete configurations,
 * and reload the list after each change. The edit form binds its inputs to currentConfiguration, a
 * working copy that is separate from the list entries. Page-level flags (isLoading, editMode,
 * isSaving, activeTab, the messages and validationErrors) decide what each render shows.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ElraRix.Data;
using ElraRix.Shared.Components;
using ElraRix.WorkerLib;

namespace ElraRix.Shared.Pages
{
    [Route("/seller-configuration")]
    public class SellerConfigPage : ComponentBase
    {
        /// <summary>
        /// Value-less attribute attached to every element and embedded in every raw markup string
        /// this page builds. Any stylesheet rule keyed on it only matches markup that carries it,
        /// so a new element or markup string needs it too.
        /// </summary>
        private const string ScopeId = "b-3qqgnnr95h";

        [Inject]
        private ISellerConfigurationService SellerConfigurationService { get; set; } = default!;

        /// <summary>
        /// Rows shown by RenderList. LoadConfigurationsAsync replaces the list after every service
        /// call, and CreateNew reads it to decide whether the new record is the first one.
        /// </summary>
        private List<KsefSellerConfiguration> configurations = new();
        /// <summary>
        /// Working copy bound to the EditForm. It is replaced by a fresh instance in CreateNew,
        /// EditConfiguration and CancelEdit, so edits never touch an item of configurations until
        /// SaveConfiguration reloads the list.
        /// </summary>
        private KsefSellerConfiguration currentConfiguration = new();
        /// <summary>
        /// Starts true so the first render, before OnInitializedAsync finishes, shows the spinner
        /// instead of an empty list.
        /// </summary>
        private bool isLoading = true;
        private bool editMode = false;
        /// <summary>
        /// True only while SaveConfiguration awaits the service. It disables both form buttons and
        /// shows a spinner on the submit button, which blocks a second submit during the save.
        /// </summary>
        private bool isSaving = false;
        private string? errorMessage;
        private string? successMessage;
        /// <summary>
        /// Key of the visible form tab. It must match one of the case labels in RenderFormContent
        /// and the names passed to RenderTab; any other value renders an empty tab body.
        /// </summary>
        private string activeTab = "basic";
        /// <summary>
        /// Set by CreateNew when the list is empty. While true, the IsActive checkbox is disabled
        /// and a note says the record becomes active. SaveConfiguration and EditConfiguration reset
        /// it.
        /// </summary>
        private bool isFirstConfiguration = false;
        /// <summary>
        /// Messages filled by HandleInvalidSubmit. HasErrorsOnTab finds a tab's errors by searching
        /// these texts for the quoted tab name, so both places must keep the same wording.
        /// </summary>
        private List<string> validationErrors = new();

        /// <summary>
        /// Root render: page title, then the two dismissible alerts, then exactly one of spinner,
        /// editor or list, chosen in that order of priority. The alerts use sequence blocks 10–19
        /// and 20–29 and the spinner 30, so the blocks never overlap.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Konfiguracja Sprzedawcy")));
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container-fluid");
            builder.AddAttribute(5, ScopeId);
            builder.AddMarkupContent(6, $"<h3 {ScopeId}>Konfiguracja Sprzedawcy (Podmiot1)</h3>");

            // The lambdas clear the message fields. Because the callback is created with this as
            // receiver, the page re-renders after the click and the alert disappears.
            RenderAlert(builder, 10, "alert-danger", errorMessage, () => errorMessage = null);
            RenderAlert(builder, 20, "alert-success", successMessage, () => successMessage = null);

            if (isLoading)
            {
                builder.AddMarkupContent(30, $"<div class=\"text-center\" {ScopeId}><div class=\"spinner-border\" role=\"status\" {ScopeId}><span class=\"visually-hidden\" {ScopeId}>Ładowanie...</span></div></div>");
            }
            else if (editMode)
            {
                RenderEditor(builder);
            }
            else
            {
                RenderList(builder);
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Emits nothing for a null or empty message, so a cleared field removes its alert. The
        /// element uses sequence numbers seq through seq+9, so callers must space their calls at
        /// least 10 apart.
        /// </summary>
        private void RenderAlert(RenderTreeBuilder builder, int seq, string alertClass, string? message, Action dismiss)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            builder.OpenElement(seq, "div");
            builder.AddAttribute(seq + 1, "class", $"alert {alertClass} alert-dismissible fade show");
            builder.AddAttribute(seq + 2, "role", "alert");
            builder.AddAttribute(seq + 3, ScopeId);
            builder.AddContent(seq + 4, message);
            builder.OpenElement(seq + 5, "button");
            builder.AddAttribute(seq + 6, "type", "button");
            builder.AddAttribute(seq + 7, "class", "btn-close");
            builder.AddAttribute(seq + 8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, dismiss));
            builder.AddAttribute(seq + 9, ScopeId);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Card holding the EditForm. Its header reads "new" when Id is 0, which is the marker for
        /// a record the service has not saved yet.
        /// </summary>
        private void RenderEditor(RenderTreeBuilder builder)
        {
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "card mb-3");
            builder.AddAttribute(42, ScopeId);

            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "card-header");
            builder.AddAttribute(45, ScopeId);
            builder.OpenElement(46, "h5");
            builder.AddAttribute(47, ScopeId);
            builder.AddContent(48, currentConfiguration.Id == 0 ? "Nowa konfiguracja sprzedawcy" : "Edycja konfiguracji sprzedawcy");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "card-body");
            builder.AddAttribute(51, ScopeId);
            builder.OpenComponent<EditForm>(52);
            // currentConfiguration is replaced as a whole in CreateNew and EditConfiguration. The
            // form then receives a different Model object and builds a new EditContext for it.
            builder.AddComponentParameter(53, "Model", currentConfiguration);
            // A submit runs DataAnnotations validation first. Only a passing model reaches
            // SaveConfiguration; a failing one goes to HandleInvalidSubmit.
            builder.AddComponentParameter(54, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveConfiguration));
            builder.AddComponentParameter(55, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInvalidSubmit));
            // The EditContext argument is ignored. The form content reads currentConfiguration and
            // the page fields directly.
            builder.AddAttribute(56, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormContent));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Form body: validator, error summary, tab strip, active tab body, then the action bar.
        /// The DataAnnotationsValidator must sit inside the EditForm so validation uses the model's
        /// attributes.
        /// </summary>
        private void RenderFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            // The summary appears only after a failed submit has filled validationErrors. Every
            // list item reuses sequence numbers 9–11 because each loop pass emits the same code
            // position.
            if (validationErrors.Any())
            {
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "alert alert-warning mb-3");
                builder.AddAttribute(3, ScopeId);
                builder.AddMarkupContent(4, $"<i class=\"bi bi-exclamation-triangle-fill me-2\" {ScopeId}></i>");
                builder.AddMarkupContent(5, $"<strong {ScopeId}>Formularz zawiera błędy:</strong>");
                builder.OpenElement(6, "ul");
                builder.AddAttribute(7, "class", "mb-0 mt-2");
                builder.AddAttribute(8, ScopeId);
                foreach (var error in validationErrors)
                {
                    builder.OpenElement(9, "li");
                    builder.AddAttribute(10, ScopeId);
                    builder.AddContent(11, error);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(12, "ul");
            builder.AddAttribute(13, "class", "nav nav-tabs mb-3");
            builder.AddAttribute(14, "role", "tablist");
            builder.AddAttribute(15, ScopeId);
            // Tabs start at 20 and step by 20 because RenderTab uses 11 sequence numbers (seq to
            // seq+10). Only the basic and address tabs get error highlighting, matching the two
            // tab names HasErrorsOnTab knows.
            RenderTab(builder, 20, "basic", "Dane podstawowe", true);
            RenderTab(builder, 40, "address", "Adres", true);
            RenderTab(builder, 60, "contact", "Dane kontaktowe", false);
            RenderTab(builder, 80, "registry", "Rejestry", false);
            RenderTab(builder, 100, "footer", "Stopka faktury", false);
            RenderTab(builder, 120, "accounts", "Rachunki bankowe", false);
            builder.CloseElement();

            builder.OpenElement(140, "div");
            builder.AddAttribute(141, "class", "tab-content");
            builder.AddAttribute(142, ScopeId);
            // Only the selected tab is rendered, so inputs on other tabs are not in the tree.
            // Their values still live on currentConfiguration and are submitted with it.
            switch (activeTab)
            {
                case "basic":
                    RenderBasicTab(builder);
                    break;
                case "address":
                    RenderAddressTab(builder);
                    break;
                case "contact":
                    RenderContactTab(builder);
                    break;
                case "registry":
                    RenderRegistryTab(builder);
                    break;
                case "footer":
                    RenderFooterTab(builder);
                    break;
                case "accounts":
                    RenderAccountsTab(builder);
                    break;
            }
            builder.CloseElement();

            builder.AddMarkupContent(150, $"<hr {ScopeId}>");
            builder.OpenElement(151, "div");
            builder.AddAttribute(152, "class", "d-flex justify-content-between gap-2");
            builder.AddAttribute(153, ScopeId);

            // type="button" keeps this button and "Anuluj zmiany" from submitting the form; only
            // the "Zapisz" button below is a submit button.
            builder.OpenElement(154, "button");
            builder.AddAttribute(155, "type", "button");
            builder.AddAttribute(156, "class", "btn btn-outline-secondary");
            builder.AddAttribute(157, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BackToList));
            builder.AddAttribute(158, ScopeId);
            builder.AddMarkupContent(159, $"<i class=\"bi bi-arrow-left\" {ScopeId}></i> Powrót do listy");
            builder.CloseElement();

            builder.OpenElement(160, "div");
            builder.AddAttribute(161, "class", "d-flex gap-2");
            builder.AddAttribute(162, ScopeId);

            builder.OpenElement(163, "button");
            builder.AddAttribute(164, "type", "button");
            builder.AddAttribute(165, "class", "btn btn-secondary");
            builder.AddAttribute(166, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelEdit));
            builder.AddAttribute(167, "disabled", isSaving);
            builder.AddAttribute(168, ScopeId);
            builder.AddContent(169, "Anuluj zmiany");
            builder.CloseElement();

            builder.OpenElement(170, "button");
            builder.AddAttribute(171, "type", "submit");
            builder.AddAttribute(172, "class", "btn btn-primary");
            builder.AddAttribute(173, "disabled", isSaving);
            builder.AddAttribute(174, ScopeId);
            // The spinner is shown only during an awaited save, together with the disabled state
            // set just above.
            if (isSaving)
            {
                builder.AddMarkupContent(175, $"<span class=\"spinner-border spinner-border-sm me-2\" {ScopeId}></span>");
            }
            builder.AddContent(176, "Zapisz");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds one tab button whose click only changes activeTab. That event re-renders the form
        /// with the other body. For example, the active "basic" tab with a NIP error gets class
        /// "nav-link active text-danger" plus a warning icon. An inactive "contact" tab stays
        /// "nav-link " because showErrors is false.
        /// </summary>
        private void RenderTab(RenderTreeBuilder builder, int seq, string tabName, string title, bool showErrors)
        {
            var hasErrors = showErrors && HasErrorsOnTab(tabName);
            var cssClass = "nav-link " + (activeTab == tabName ? "active" : "");
            if (showErrors)
            {
                cssClass += " " + (hasErrors ? "text-danger" : "");
            }

            builder.OpenElement(seq, "li");
            builder.AddAttribute(seq + 1, "class", "nav-item");
            builder.AddAttribute(seq + 2, "role", "presentation");
            builder.AddAttribute(seq + 3, ScopeId);
            builder.OpenElement(seq + 4, "button");
            builder.AddAttribute(seq + 5, "class", cssClass);
            builder.AddAttribute(seq + 6, "type", "button");
            // tabName is a parameter, so each lambda captures its own tab key rather than a shared
            // loop variable.
            builder.AddAttribute(seq + 7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => activeTab = tabName));
            builder.AddAttribute(seq + 8, ScopeId);
            if (hasErrors)
            {
                builder.AddMarkupContent(seq + 9, $"<i class=\"bi bi-exclamation-circle-fill me-1\" {ScopeId}></i>");
            }
            builder.AddContent(seq + 10, title);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// NIP, VAT prefix, name, EORI, taxpayer status and the active flag. Each text field uses
        /// 14 sequence numbers (seq to seq+13), hence the steps of 20 between fields. The required
        /// flag only adds the red asterisk; whether a field is actually enforced depends on the
        /// model's validation and on HandleInvalidSubmit.
        /// </summary>
        private void RenderBasicTab(RenderTreeBuilder builder)
        {
            OpenRow(builder, 1000);
            RenderTextField(builder, 1010, "col-md-6", "NIP", true, "20",
                currentConfiguration.Nip, v => currentConfiguration.Nip = v, () => currentConfiguration.Nip,
                showValidation: true);
            RenderTextField(builder, 1030, "col-md-6", "Prefiks podatnika VAT UE", false, "2",
                currentConfiguration.PrefiksPodatnika, v => currentConfiguration.PrefiksPodatnika = v, () => currentConfiguration.PrefiksPodatnika,
                hint: "np. PL (opcjonalne)");
            builder.CloseElement();

            OpenRow(builder, 1050);
            RenderTextField(builder, 1060, "col-md-12", "Nazwa", true, "512",
                currentConfiguration.Nazwa, v => currentConfiguration.Nazwa = v, () => currentConfiguration.Nazwa,
                showValidation: true);
            builder.CloseElement();

            OpenRow(builder, 1080);
            RenderTextField(builder, 1090, "col-md-6", "Numer EORI", false, "256",
                currentConfiguration.NrEORI, v => currentConfiguration.NrEORI = v, () => currentConfiguration.NrEORI);

            builder.OpenElement(1110, "div");
            builder.AddAttribute(1111, "class", "col-md-6");
            builder.AddAttribute(1112, ScopeId);
            builder.AddMarkupContent(1113, LabelMarkup("Status podatnika", false));
            // Nullable enum select, so a configuration may have no taxpayer status. Value,
            // ValueChanged and ValueExpression together are the manual form of a two-way binding.
            builder.OpenComponent<InputSelect<TaxpayerStatus?>>(1114);
            builder.AddComponentParameter(1115, "class", "form-select");
            builder.AddComponentParameter(1116, "Value", currentConfiguration.StatusInfoPodatnika);
            builder.AddComponentParameter(1117, "ValueChanged", EventCallback.Factory.Create<TaxpayerStatus?>(this, v => currentConfiguration.StatusInfoPodatnika = v));
            builder.AddComponentParameter(1118, "ValueExpression", (Expression<Func<TaxpayerStatus?>>)(() => currentConfiguration.StatusInfoPodatnika));
            builder.AddAttribute(1119, "ChildContent", (RenderFragment)RenderStatusOptions);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            OpenRow(builder, 1150);
            builder.OpenElement(1153, "div");
            builder.AddAttribute(1154, "class", "col-md-12");
            builder.AddAttribute(1155, ScopeId);
            builder.OpenElement(1156, "div");
            builder.AddAttribute(1157, "class", "form-check");
            builder.AddAttribute(1158, ScopeId);
            builder.OpenComponent<InputCheckbox>(1159);
            builder.AddComponentParameter(1160, "class", "form-check-input");
            builder.AddComponentParameter(1161, "id", "isActive");
            // Disabled for the first configuration because CreateNew already set IsActive to true,
            // and this keeps the user from unchecking it.
            builder.AddComponentParameter(1162, "disabled", isFirstConfiguration);
            builder.AddComponentParameter(1163, "Value", currentConfiguration.IsActive);
            builder.AddComponentParameter(1164, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => currentConfiguration.IsActive = v));
            builder.AddComponentParameter(1165, "ValueExpression", (Expression<Func<bool>>)(() => currentConfiguration.IsActive));
            builder.CloseComponent();
            builder.AddMarkupContent(1166, $"<label class=\"form-check-label\" for=\"isActive\" {ScopeId}>Aktywna konfiguracja</label>");
            builder.CloseElement();
            if (isFirstConfiguration)
            {
                builder.AddMarkupContent(1167, $"<small class=\"form-text text-success\" {ScopeId}><i class=\"bi bi-info-circle me-1\" {ScopeId}></i> Pierwsza konfiguracja zostanie automatycznie ustawiona jako aktywna</small>");
            }
            else
            {
                builder.AddMarkupContent(1168, HintMarkup("Tylko jedna konfiguracja może być aktywna jednocześnie"));
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(1190, $"<div class=\"alert alert-info mt-3\" {ScopeId}><i class=\"bi bi-info-circle me-2\" {ScopeId}></i> <strong {ScopeId}>Uwaga:</strong> Wymagane jest również uzupełnienie pól na zakładce <strong {ScopeId}>Adres</strong> (Kod kraju, Adres linia 1).</div>");
        }

        /// <summary>
        /// The first option has an empty value and stands for no status. The remaining four map to
        /// TaxpayerStatus members, each in its own 10-number sequence block.
        /// </summary>
        private void RenderStatusOptions(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, $"<option value {ScopeId}>-- Wybierz status --</option>");
            RenderStatusOption(builder, 10, TaxpayerStatus.InLiquidation, "W likwidacji");
            RenderStatusOption(builder, 20, TaxpayerStatus.InRestructuring, "W restrukturyzacji");
            RenderStatusOption(builder, 30, TaxpayerStatus.InBankruptcy, "W upadłości");
            RenderStatusOption(builder, 40, TaxpayerStatus.InheritedEnterprise, "Przedsiębiorstwo w spadku");
        }

        private static void RenderStatusOption(RenderTreeBuilder builder, int seq, TaxpayerStatus status, string text)
        {
            builder.OpenElement(seq, "option");
            // Boxed to object so the general AddAttribute overload is used for the enum value.
            builder.AddAttribute(seq + 1, "value", (object)status);
            builder.AddAttribute(seq + 2, ScopeId);
            builder.AddContent(seq + 3, text);
            builder.CloseElement();
        }

        private void RenderAddressTab(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(2000, $"<h6 {ScopeId}>Adres główny</h6>");

            OpenRow(builder, 2010);
            RenderTextField(builder, 2020, "col-md-3", "Kod kraju", true, "2",
                currentConfiguration.KodKraju, v => currentConfiguration.KodKraju = v, () => currentConfiguration.KodKraju,
                showValidation: true);
            RenderTextField(builder, 2040, "col-md-9", "Adres linia 1", true, "512",
                currentConfiguration.AdresL1, v => currentConfiguration.AdresL1 = v, () => currentConfiguration.AdresL1,
                showValidation: true);
            builder.CloseElement();

            OpenRow(builder, 2060);
            RenderTextField(builder, 2070, "col-md-9", "Adres linia 2", false, "512",
                currentConfiguration.AdresL2, v => currentConfiguration.AdresL2 = v, () => currentConfiguration.AdresL2);
            RenderTextField(builder, 2090, "col-md-3", "GLN", false, "13",
                currentConfiguration.GLN, v => currentConfiguration.GLN = v, () => currentConfiguration.GLN);
            builder.CloseElement();

            builder.AddMarkupContent(2110, $"<hr class=\"my-4\" {ScopeId}>");
            builder.AddMarkupContent(2111, $"<h6 {ScopeId}>Adres korespondencyjny (opcjonalny)</h6>");

            OpenRow(builder, 2120);
            RenderTextField(builder, 2130, "col-md-3", "Kod kraju", false, "2",
                currentConfiguration.KodKrajuKoresp, v => currentConfiguration.KodKrajuKoresp = v, () => currentConfiguration.KodKrajuKoresp);
            RenderTextField(builder, 2150, "col-md-9", "Adres korespondencyjny linia 1", false, "512",
                currentConfiguration.AdresKorespL1, v => currentConfiguration.AdresKorespL1 = v, () => currentConfiguration.AdresKorespL1);
            builder.CloseElement();

            OpenRow(builder, 2170);
            RenderTextField(builder, 2180, "col-md-9", "Adres korespondencyjny linia 2", false, "512",
                currentConfiguration.AdresKorespL2, v => currentConfiguration.AdresKorespL2 = v, () => currentConfiguration.AdresKorespL2);
            RenderTextField(builder, 2200, "col-md-3", "GLN koresp.", false, "13",
                currentConfiguration.GLNKoresp, v => currentConfiguration.GLNKoresp = v, () => currentConfiguration.GLNKoresp);
            builder.CloseElement();
        }

        /// <summary>
        /// Three email/phone pairs, none required. Only the email inputs pass inputType "email";
        /// the phones use the default text input.
        /// </summary>
        private void RenderContactTab(RenderTreeBuilder builder)
        {
            OpenRow(builder, 3000);
            RenderTextField(builder, 3010, "col-md-6", "Email główny", false, "256",
                currentConfiguration.Email, v => currentConfiguration.Email = v, () => currentConfiguration.Email,
                inputType: "email");
            RenderTextField(builder, 3030, "col-md-6", "Telefon główny", false, "16",
                currentConfiguration.Telefon, v => currentConfiguration.Telefon = v, () => currentConfiguration.Telefon);
            builder.CloseElement();

            OpenRow(builder, 3050);
            RenderTextField(builder, 3060, "col-md-6", "Email dodatkowy 1", false, "256",
                currentConfiguration.Email2, v => currentConfiguration.Email2 = v, () => currentConfiguration.Email2,
                inputType: "email");
            RenderTextField(builder, 3080, "col-md-6", "Telefon dodatkowy 1", false, "16",
                currentConfiguration.Telefon2, v => currentConfiguration.Telefon2 = v, () => currentConfiguration.Telefon2);
            builder.CloseElement();

            OpenRow(builder, 3100);
            RenderTextField(builder, 3110, "col-md-6", "Email dodatkowy 2", false, "256",
                currentConfiguration.Email3, v => currentConfiguration.Email3 = v, () => currentConfiguration.Email3,
                inputType: "email");
            RenderTextField(builder, 3130, "col-md-6", "Telefon dodatkowy 2", false, "16",
                currentConfiguration.Telefon3, v => currentConfiguration.Telefon3 = v, () => currentConfiguration.Telefon3);
            builder.CloseElement();
        }

        /// <summary>
        /// Full company name plus KRS, REGON and BDO numbers. These are length-limited by maxlength
        /// and have no validation messages shown.
        /// </summary>
        private void RenderRegistryTab(RenderTreeBuilder builder)
        {
            OpenRow(builder, 4000);
            RenderTextField(builder, 4010, "col-md-12", "Pełna nazwa firmy", false, "256",
                currentConfiguration.PelnaNazwa, v => currentConfiguration.PelnaNazwa = v, () => currentConfiguration.PelnaNazwa,
                hint: "Do rejestrów KRS, REGON, BDO");
            builder.CloseElement();

            OpenRow(builder, 4030);
            RenderTextField(builder, 4040, "col-md-4", "Numer KRS", false, "10",
                currentConfiguration.KRS, v => currentConfiguration.KRS = v, () => currentConfiguration.KRS);
            RenderTextField(builder, 4060, "col-md-4", "Numer REGON", false, "14",
                currentConfiguration.REGON, v => currentConfiguration.REGON = v, () => currentConfiguration.REGON);
            RenderTextField(builder, 4080, "col-md-4", "Numer BDO", false, "9",
                currentConfiguration.BDO, v => currentConfiguration.BDO = v, () => currentConfiguration.BDO);
            builder.CloseElement();
        }

        /// <summary>
        /// Three invoice footer text areas at sequence bases 5000, 5020 and 5040. Only the first
        /// shows the length hint, though all three are capped at 4000 characters.
        /// </summary>
        private void RenderFooterTab(RenderTreeBuilder builder)
        {
            RenderFooterField(builder, 5000, 1,
                currentConfiguration.StopkaFaktury1, v => currentConfiguration.StopkaFaktury1 = v, () => currentConfiguration.StopkaFaktury1,
                hint: "Maksymalnie 4000 znaków");
            RenderFooterField(builder, 5020, 2,
                currentConfiguration.StopkaFaktury2, v => currentConfiguration.StopkaFaktury2 = v, () => currentConfiguration.StopkaFaktury2);
            RenderFooterField(builder, 5040, 3,
                currentConfiguration.StopkaFaktury3, v => currentConfiguration.StopkaFaktury3 = v, () => currentConfiguration.StopkaFaktury3);
        }

        /// <summary>
        /// Bank accounts belong to a saved configuration, so the editor component is shown only
        /// once Id is non-zero. For a new record the user sees a prompt to save first; after
        /// SaveConfiguration copies the returned Id, this branch switches without leaving edit
        /// mode.
        /// </summary>
        private void RenderAccountsTab(RenderTreeBuilder builder)
        {
            if (currentConfiguration.Id == 0)
            {
                builder.AddMarkupContent(6000, $"<div class=\"alert alert-warning\" {ScopeId}><i class=\"bi bi-exclamation-triangle\" {ScopeId}></i> <strong {ScopeId}>Zapisz najpierw podstawowe dane konfiguracji</strong>, aby móc dodać rachunki bankowe. Przejdź do zakładki \"Dane podstawowe\" i kliknij \"Zapisz\".</div>");
            }
            else
            {
                builder.OpenComponent<BankAccountsEditor>(6001);
                builder.AddComponentParameter(6002, "SellerConfigurationId", currentConfiguration.Id);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Opens a row div and leaves it open, so every call must be paired with a CloseElement by
        /// the caller. It uses seq to seq+2.
        /// </summary>
        private static void OpenRow(RenderTreeBuilder builder, int seq)
        {
            builder.OpenElement(seq, "div");
            builder.AddAttribute(seq + 1, "class", "row mb-3");
            builder.AddAttribute(seq + 2, ScopeId);
        }

        /// <summary>
        /// Renders a labelled InputText bound through setValue and the field expression, with an
        /// optional validation message and hint. The field expression lets the EditContext identify
        /// the property, so ValidationMessage shows only that property's errors. With seq 1010 it
        /// uses 1010–1023; seq+6 is skipped when no inputType is given, which is allowed because
        /// sequence numbers only need to be stable and increasing.
        /// </summary>
        private void RenderTextField(RenderTreeBuilder builder, int seq, string columnClass, string label, bool required,
            string maxLength, string? value, Action<string?> setValue, Expression<Func<string?>> field,
            string? inputType = null, bool showValidation = false, string? hint = null)
        {
            builder.OpenElement(seq, "div");
            builder.AddAttribute(seq + 1, "class", columnClass);
            builder.AddAttribute(seq + 2, ScopeId);
            builder.AddMarkupContent(seq + 3, LabelMarkup(label, required));
            builder.OpenComponent<InputText>(seq + 4);
            builder.AddComponentParameter(seq + 5, "class", "form-control");
            if (inputType != null)
            {
                builder.AddComponentParameter(seq + 6, "type", inputType);
            }
            // maxLength is a string because it becomes the HTML maxlength attribute, which stops
            // the browser from accepting longer input.
            builder.AddComponentParameter(seq + 7, "maxlength", maxLength);
            builder.AddComponentParameter(seq + 8, "Value", value);
            builder.AddComponentParameter(seq + 9, "ValueChanged", EventCallback.Factory.Create<string?>(this, setValue));
            builder.AddComponentParameter(seq + 10, "ValueExpression", field);
            builder.CloseComponent();
            if (showValidation)
            {
                builder.OpenComponent<ValidationMessage<string?>>(seq + 11);
                builder.AddComponentParameter(seq + 12, "For", field);
                builder.CloseComponent();
            }
            if (hint != null)
            {
                builder.AddMarkupContent(seq + 13, HintMarkup(hint));
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Same binding pattern as RenderTextField for a three-row text area. The label is built
        /// from the footer number, so 2 gives "Stopka faktury 2". It uses seq to seq+11.
        /// </summary>
        private void RenderFooterField(RenderTreeBuilder builder, int seq, int number,
            string? value, Action<string?> setValue, Expression<Func<string?>> field, string? hint = null)
        {
            builder.OpenElement(seq, "div");
            builder.AddAttribute(seq + 1, "class", "mb-3");
            builder.AddAttribute(seq + 2, ScopeId);
            builder.AddMarkupContent(seq + 3, LabelMarkup($"Stopka faktury {number}", false));
            builder.OpenComponent<InputTextArea>(seq + 4);
            builder.AddComponentParameter(seq + 5, "class", "form-control");
            builder.AddComponentParameter(seq + 6, "rows", "3");
            builder.AddComponentParameter(seq + 7, "maxlength", "4000");
            builder.AddComponentParameter(seq + 8, "Value", value);
            builder.AddComponentParameter(seq + 9, "ValueChanged", EventCallback.Factory.Create<string?>(this, setValue));
            builder.AddComponentParameter(seq + 10, "ValueExpression", field);
            builder.CloseComponent();
            if (hint != null)
            {
                builder.AddMarkupContent(seq + 11, HintMarkup(hint));
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Label text is inserted into raw markup, so callers pass fixed captions. A required label
        /// gets a red asterisk.
        /// </summary>
        private static string LabelMarkup(string label, bool required) =>
            required
                ? $"<label class=\"form-label\" {ScopeId}>{label} <span class=\"text-danger\" {ScopeId}>*</span></label>"
                : $"<label class=\"form-label\" {ScopeId}>{label}</label>";

        private static string HintMarkup(string hint) =>
            $"<small class=\"form-text text-muted\" {ScopeId}>{hint}</small>";

        /// <summary>
        /// List view: an add button, then either an info message or a table with one row per
        /// configuration. The null-or-empty check returns before the table is opened, so no empty
        /// table is rendered.
        /// </summary>
        private void RenderList(RenderTreeBuilder builder)
        {
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "mb-3");
            builder.AddAttribute(102, ScopeId);
            builder.OpenElement(103, "button");
            builder.AddAttribute(104, "class", "btn btn-primary");
            builder.AddAttribute(105, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateNew));
            builder.AddAttribute(106, ScopeId);
            builder.AddMarkupContent(107, $"<i class=\"bi bi-plus-circle\" {ScopeId}></i> Dodaj nową konfigurację");
            builder.CloseElement();
            builder.CloseElement();

            if (configurations == null || !configurations.Any())
            {
                builder.AddMarkupContent(108, $"<div class=\"alert alert-info\" {ScopeId}>Brak konfiguracji sprzedawcy. Dodaj pierwszą konfigurację.</div>");
                return;
            }

            builder.OpenElement(110, "div");
            builder.AddAttribute(111, "class", "table-responsive");
            builder.AddAttribute(112, ScopeId);
            builder.OpenElement(113, "table");
            builder.AddAttribute(114, "class", "table table-striped table-hover");
            builder.AddAttribute(115, ScopeId);
            builder.AddMarkupContent(116,
                $"<thead {ScopeId}><tr {ScopeId}>" +
                $"<th {ScopeId}>Status</th>" +
                $"<th {ScopeId}>NIP</th>" +
                $"<th {ScopeId}>Nazwa</th>" +
                $"<th {ScopeId}>Adres</th>" +
                $"<th {ScopeId}>Rachunki</th>" +
                $"<th {ScopeId}>Ostatnia modyfikacja</th>" +
                $"<th {ScopeId}>Akcje</th>" +
                "</tr></thead>");
            builder.OpenElement(117, "tbody");
            builder.AddAttribute(118, ScopeId);

            // Each row reuses the same sequence numbers 120–179 because they belong to fixed code
            // positions in the loop body. Active rows get the table-success class and a green
            // badge.
            foreach (var config in configurations)
            {
                builder.OpenElement(120, "tr");
                builder.AddAttribute(121, "class", config.IsActive ? "table-success" : "");
                builder.AddAttribute(122, ScopeId);

                builder.OpenElement(123, "td");
                builder.AddAttribute(124, ScopeId);
                builder.AddMarkupContent(125, config.IsActive
                    ? $"<span class=\"badge bg-success\" {ScopeId}>Aktywna</span>"
                    : $"<span class=\"badge bg-secondary\" {ScopeId}>Nieaktywna</span>");
                builder.CloseElement();

                RenderTextCell(builder, 126, config.Nip);
                RenderTextCell(builder, 130, config.Nazwa);

                builder.OpenElement(134, "td");
                builder.AddAttribute(135, ScopeId);
                RenderSmall(builder, 136, config.AdresL1);
                // The second address line and its line break are added only when AdresL2 has text,
                // so single-line addresses show no trailing break.
                if (!string.IsNullOrEmpty(config.AdresL2))
                {
                    builder.AddMarkupContent(139, $"<br {ScopeId}>");
                    RenderSmall(builder, 140, config.AdresL2);
                }
                builder.CloseElement();

                builder.OpenElement(145, "td");
                builder.AddAttribute(146, ScopeId);
                builder.OpenElement(147, "span");
                builder.AddAttribute(148, "class", "badge bg-info");
                builder.AddAttribute(149, ScopeId);
                // Shows how many bank accounts the loaded configuration carries.
                builder.AddContent(150, config.BankAccounts.Count);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(151, "td");
                builder.AddAttribute(152, ScopeId);
                RenderSmall(builder, 153, config.UpdatedAt.ToString("yyyy-MM-dd HH:mm"));
                builder.CloseElement();

                builder.OpenElement(160, "td");
                builder.AddAttribute(161, ScopeId);
                builder.OpenElement(162, "div");
                builder.AddAttribute(163, "class", "d-flex gap-2 flex-wrap");
                builder.AddAttribute(164, ScopeId);
                // The handlers capture the loop's config, so each button acts on its own row.
                // "Aktywuj" appears only on inactive rows because activating an already active one
                // changes nothing in the view.
                RenderActionButton(builder, 165, "btn btn-primary btn-sm", "bi-pencil-fill", "Edytuj",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => EditConfiguration(config)));
                if (!config.IsActive)
                {
                    RenderActionButton(builder, 170, "btn btn-success btn-sm", "bi-check-circle-fill", "Aktywuj",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => SetActiveConfiguration(config.Id)));
                }
                RenderActionButton(builder, 175, "btn btn-danger btn-sm", "bi-trash-fill", "Usuń",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteConfiguration(config.Id)));
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private static void RenderTextCell(RenderTreeBuilder builder, int seq, string? text)
        {
            builder.OpenElement(seq, "td");
            builder.AddAttribute(seq + 1, ScopeId);
            builder.AddContent(seq + 2, text);
            builder.CloseElement();
        }

        private static void RenderSmall(RenderTreeBuilder builder, int seq, string? text)
        {
            builder.OpenElement(seq, "small");
            builder.AddAttribute(seq + 1, ScopeId);
            builder.AddContent(seq + 2, text);
            builder.CloseElement();
        }

        /// <summary>
        /// Button with a Bootstrap icon and caption, using seq to seq+4. Callers space them by 5
        /// (165, 170, 175).
        /// </summary>
        private static void RenderActionButton(RenderTreeBuilder builder, int seq, string cssClass, string icon, string text,
            EventCallback<MouseEventArgs> onClick)
        {
            builder.OpenElement(seq, "button");
            builder.AddAttribute(seq + 1, "class", cssClass);
            builder.AddAttribute(seq + 2, "onclick", onClick);
            builder.AddAttribute(seq + 3, ScopeId);
            builder.AddMarkupContent(seq + 4, $"<i class=\"bi {icon}\" {ScopeId}></i> {text}");
            builder.CloseElement();
        }

        /// <summary>
        /// The first render happens while this await is pending and shows the spinner, since
        /// isLoading starts true.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await LoadConfigurationsAsync();
        }

        /// <summary>
        /// Refreshes configurations from the service. On failure the previous list stays and the
        /// exception message goes into errorMessage. The finally block always clears isLoading, so
        /// the page never stays on the spinner.
        /// </summary>
        private async Task LoadConfigurationsAsync()
        {
            try
            {
                isLoading = true;
                errorMessage = null;
                configurations = await SellerConfigurationService.GetAllConfigurationsAsync();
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

        /// <summary>
        /// Starts a new record with country code "PL". When the list is empty the record is
        /// pre-marked active and isFirstConfiguration locks that choice. Id stays 0, which marks
        /// the record as unsaved for the editor title and the accounts tab.
        /// </summary>
        private void CreateNew()
        {
            isFirstConfiguration = !configurations.Any();
            currentConfiguration = new KsefSellerConfiguration
            {
                KodKraju = "PL",
                IsActive = isFirstConfiguration // Automatycznie ustaw jako aktywna jeśli pierwsza
            };
            editMode = true;
            activeTab = "basic";
            errorMessage = null;
            successMessage = null;
            validationErrors.Clear();
        }

        /// <summary>
        /// Called by EditForm when annotation validation fails. It rebuilds the summary from four
        /// required fields; a whitespace-only value counts as empty. Each message starts with the
        /// quoted tab name that HasErrorsOnTab searches for.
        /// </summary>
        private void HandleInvalidSubmit()
        {
            // Sprawdź które wymagane pola są puste w currentConfiguration i zlokalizuj je w zakładkach
            validationErrors.Clear();

            // Podstawowe (Basic)
            if (string.IsNullOrWhiteSpace(currentConfiguration.Nip))
            {
                validationErrors.Add("Zakładka 'Dane podstawowe': NIP jest wymagany");
            }
            if (string.IsNullOrWhiteSpace(currentConfiguration.Nazwa))
            {
                validationErrors.Add("Zakładka 'Dane podstawowe': Nazwa jest wymagana");
            }

            // Adres
            if (string.IsNullOrWhiteSpace(currentConfiguration.KodKraju))
            {
                validationErrors.Add("Zakładka 'Adres': Kod kraju jest wymagany");
            }
            if (string.IsNullOrWhiteSpace(currentConfiguration.AdresL1))
            {
                validationErrors.Add("Zakładka 'Adres': Adres linia 1 jest wymagany");
            }

            // Forces a re-render so the summary and the red tab markers appear at once.
            StateHasChanged();
        }

        /// <summary>
        /// A tab has errors when any summary message contains its quoted Polish caption. For
        /// example, "Zakładka 'Adres': Kod kraju jest wymagany" marks the address tab. Other tab
        /// names always return false.
        /// </summary>
        private bool HasErrorsOnTab(string tabName) => tabName switch
        {
            "basic" => validationErrors.Any(e => e.Contains("'Dane podstawowe'")),
            "address" => validationErrors.Any(e => e.Contains("'Adres'")),
            _ => false
        };

        /// <summary>
        /// Saves the working copy, then activates it through the service if its IsActive box is
        /// checked, and reloads the list. The page stays in edit mode, so the user can go on to the
        /// bank accounts tab. Any exception stops the sequence and shows its message; isSaving is
        /// cleared in every case.
        /// </summary>
        private async Task SaveConfiguration()
        {
            try
            {
                isSaving = true;
                errorMessage = null;
                successMessage = null;
                validationErrors.Clear();

                var saved = await SellerConfigurationService.SaveConfigurationAsync(currentConfiguration);
                // Copying the returned Id makes a new record count as saved. The editor title, the
                // accounts tab and any later save then use that Id.
                currentConfiguration.Id = saved.Id;

                // Jeśli zaznaczono IsActive, ustaw tę konfigurację jako aktywną
                if (currentConfiguration.IsActive)
                {
                    await SellerConfigurationService.SetActiveConfigurationAsync(currentConfiguration.Id);
                }

                await LoadConfigurationsAsync();
                isFirstConfiguration = false;
                successMessage = "Konfiguracja została zapisana pomyślnie. Możesz teraz dodać rachunki bankowe.";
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

        /// <summary>
        /// Builds a fresh working copy field by field instead of binding the list item. Typing in
        /// the form therefore leaves the list row unchanged until a save reloads it, and leaving
        /// the editor discards the edits.
        /// </summary>
        private void EditConfiguration(KsefSellerConfiguration config)
        {
            isFirstConfiguration = false;
            currentConfiguration = new KsefSellerConfiguration
            {
                Id = config.Id,
                Nip = config.Nip,
                Nazwa = config.Nazwa,
                PrefiksPodatnika = config.PrefiksPodatnika,
                NrEORI = config.NrEORI,
                KodKraju = config.KodKraju,
                AdresL1 = config.AdresL1,
                AdresL2 = config.AdresL2,
                GLN = config.GLN,
                KodKrajuKoresp = config.KodKrajuKoresp,
                AdresKorespL1 = config.AdresKorespL1,
                AdresKorespL2 = config.AdresKorespL2,
                GLNKoresp = config.GLNKoresp,
                Email = config.Email,
                Telefon = config.Telefon,
                Email2 = config.Email2,
                Telefon2 = config.Telefon2,
                Email3 = config.Email3,
                Telefon3 = config.Telefon3,
                StatusInfoPodatnika = config.StatusInfoPodatnika,
                PelnaNazwa = config.PelnaNazwa,
                KRS = config.KRS,
                REGON = config.REGON,
                BDO = config.BDO,
                StopkaFaktury1 = config.StopkaFaktury1,
                StopkaFaktury2 = config.StopkaFaktury2,
                StopkaFaktury3 = config.StopkaFaktury3,
                IsActive = config.IsActive,
                CreatedAt = config.CreatedAt,
                UpdatedAt = config.UpdatedAt
            };
            editMode = true;
            activeTab = "basic";
            errorMessage = null;
            successMessage = null;
            validationErrors.Clear();
        }

        /// <summary>
        /// Leaves the editor and replaces the working copy with an empty instance. successMessage
        /// is left as it is, so a message from a previous save stays visible on the list.
        /// </summary>
        private void CancelEdit()
        {
            currentConfiguration = new KsefSellerConfiguration();
            editMode = false;
            errorMessage = null;
            validationErrors.Clear();
        }

        /// <summary>
        /// Leaves the editor but keeps currentConfiguration. The next CreateNew or
        /// EditConfiguration replaces it before the form is shown again.
        /// </summary>
        private void BackToList()
        {
            editMode = false;
            errorMessage = null;
            successMessage = null;
            validationErrors.Clear();
        }

        /// <summary>
        /// Asks the service to make configId the active configuration, then reloads so the row
        /// colours and badges reflect the new state. Failures are reported through errorMessage.
        /// </summary>
        private async Task SetActiveConfiguration(int configId)
        {
            try
            {
                errorMessage = null;
                successMessage = null;

                await SellerConfigurationService.SetActiveConfigurationAsync(configId);
                await LoadConfigurationsAsync();
                successMessage = "Konfiguracja została ustawiona jako aktywna.";
            }
            catch (Exception ex)
            {
                errorMessage = $"Błąd podczas ustawiania aktywnej konfiguracji: {ex.Message}";
            }
        }

        /// <summary>
        /// Deletes by Id and reloads the list; failures are reported through errorMessage.
        /// </summary>
        private async Task DeleteConfiguration(int configId)
        {
            try
            {
                errorMessage = null;
                successMessage = null;

                // The entry is looked up before deleting, because the reload replaces the list.
                // Its name is still available for the success message, and a plain message is used
                // when the Id is not in the current list.
                var configToDelete = configurations.FirstOrDefault(c => c.Id == configId);
                await SellerConfigurationService.DeleteConfigurationAsync(configId);
                await LoadConfigurationsAsync();

                successMessage = configToDelete != null 
                    ? $"Konfiguracja \"{configToDelete.Nazwa}\" została usunięta."
                    : "Konfiguracja została usunięta.";
            }
            catch (Exception ex)
            {
                errorMessage = $"Błąd podczas usuwania konfiguracji: {ex.Message}";
            }
        }
    }
}
