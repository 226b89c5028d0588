/*
 * Renders a Blazor page that loads the background-process interval configuration from an injected
 * service, lets the user edit five interval values in a validated form, and saves them back. On
 * initialization LoadConfigurationAsync fills the configuration field, and the render method uses
 * that field and isLoading to choose between a spinner, the form, or nothing. Every input writes
 * straight into that shared object, so the badges built by FormatInterval follow the edits. A
 * valid submit runs SaveConfiguration, which saves and then reloads the object. ResetToDefaults
 * swaps in the service's default object without saving, and the errorMessage and successMessage
 * fields drive the dismissible alerts shown above the form.
 */
#pragma warning disable 1591

namespace ElraRix.Shared.Pages
{
    using System;
    using System.Threading.Tasks;
    using System.ComponentModel.DataAnnotations;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.JSInterop;
    using global::ElraRix.WorkerLib.Services;
    using global::ElraRix.Data;
#nullable enable
    /// <summary>
    /// The page is reachable at /background-services. It keeps no settings of its own beyond the
    /// object loaded from ConfigService, so every value shown comes from that service or from the
    /// user's edits to it.
    /// </summary>
    [global::Microsoft.AspNetCore.Components.RouteAttribute(@"/background-services")]
    public class BackgroundServiceConfigPage : ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Output order is fixed: browser title, heading and allowed-range text, optional error
        /// alert, optional success alert, then the spinner, the form or nothing. The integer passed
        /// to each builder call is a sequence number that the renderer uses to diff one render
        /// against the next. Each number must stay a distinct constant for its call site, so new
        /// content needs new numbers rather than renumbering by position.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // PageTitle takes its text as child content. The title reads "background process
            // configuration", the same text as the visible heading below.
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(0);
            __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(2, "Konfiguracja procesów w tle");
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(3, "\r\n\r\n");
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "container-fluid mt-4");
            __builder.AddMarkupContent(6, "<h3><i class=\"bi bi-gear-wide-connected\"></i> Konfiguracja procesów w tle</h3>\r\n    ");
            __builder.OpenElement(7, "p");
            __builder.AddAttribute(8, "class", "text-muted");
            __builder.AddMarkupContent(9, "\r\n        Ustaw interwały czasowe dla procesów działających w tle. \r\n        Dozwolony zakres: ");
            // The range is the model's MIN_INTERVAL_SECONDS to MAX_INTERVAL_SECONDS, shown here, in
            // every input's min/max and in the information card below.
            __builder.AddContent(10, BackgroundServiceConfiguration.MIN_INTERVAL_SECONDS);
            __builder.AddContent(11, " - ");
            __builder.AddContent(12, BackgroundServiceConfiguration.MAX_INTERVAL_SECONDS);
            __builder.AddMarkupContent(13, " sekund.\r\n    ");
            __builder.CloseElement();
            // Load and save failures both report here. The alert stays until it is dismissed, a
            // new load or save starts, or ResetToDefaults runs, each of which sets errorMessage to
            // null.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                __builder.OpenElement(14, "div");
                __builder.AddAttribute(15, "class", "alert alert-danger alert-dismissible fade show");
                __builder.AddAttribute(16, "role", "alert");
                __builder.AddMarkupContent(17, "<i class=\"bi bi-exclamation-triangle-fill\"></i> ");
                __builder.AddContent(18, errorMessage);
                __builder.AddMarkupContent(19, "\r\n            ");
                __builder.OpenElement(20, "button");
                __builder.AddAttribute(21, "type", "button");
                __builder.AddAttribute(22, "class", "btn-close");
                // Dismissal only clears the field. Because the callback is created with this page
                // as receiver, the page re-renders after the lambda runs, and the check above then
                // leaves the alert out entirely.
                __builder.AddAttribute(23, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                                                                                  () => errorMessage = null
                ));
                __builder.CloseElement();
                __builder.CloseElement();
            }
            // Only SaveConfiguration sets successMessage, and only after both the save and the
            // reload succeed. The next save, ResetToDefaults, or the close button below clears it.
            if (!string.IsNullOrEmpty(successMessage))
            {
                __builder.OpenElement(24, "div");
                __builder.AddAttribute(25, "class", "alert alert-success alert-dismissible fade show");
                __builder.AddAttribute(26, "role", "alert");
                __builder.AddMarkupContent(27, "<i class=\"bi bi-check-circle-fill\"></i> ");
                __builder.AddContent(28, successMessage);
                __builder.AddMarkupContent(29, "\r\n            ");
                __builder.OpenElement(30, "button");
                __builder.AddAttribute(31, "type", "button");
                __builder.AddAttribute(32, "class", "btn-close");
                __builder.AddAttribute(33, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                                                                                () => successMessage = null
                ));
                __builder.CloseElement();
                __builder.CloseElement();
            }
            // isLoading starts true, so the first render, which happens before OnInitializedAsync
            // finishes, shows the spinner. If loading threw or the service returned null,
            // configuration stays null: neither branch runs and only the error alert above, if
            // any, is shown.
            if (isLoading)
            {
                __builder.AddMarkupContent(34, "<div class=\"text-center p-5\"><div class=\"spinner-border text-primary\" role=\"status\"><span class=\"visually-hidden\">Ładowanie...</span></div></div>");
            }
            else if (configuration != null)
            {
                // The form's model is the configuration object itself, so edits change it before
                // any save. When ResetToDefaults or a reload replaces the object, the next render
                // hands EditForm the new instance and the inputs show its values.
                __builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(35);
                __builder.AddComponentParameter(36, "Model", 
                         configuration
                );
                // SaveConfiguration runs only when the DataAnnotations validator reports the model
                // as valid. An invalid form never reaches the service. The limits passed to
                // each input are only HTML min/max attributes for the browser. Any check on the
                // submitted values comes from annotations on the model.
                __builder.AddComponentParameter(37, "OnValidSubmit", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, 
                                                                     SaveConfiguration
                ));
                __builder.AddAttribute(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) => {
                    // DataAnnotationsValidator attaches the model's validation attributes to the
                    // form's EditContext. The ValidationMessage under each input then shows the
                    // errors for that one field.
                    __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(39);
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(40, "\r\n            \r\n            \r\n            ");
                    __builder2.OpenElement(41, "div");
                    __builder2.AddAttribute(42, "class", "card mb-4");
                    __builder2.AddMarkupContent(43, "<div class=\"card-header bg-primary text-white\"><h5 class=\"mb-0\"><i class=\"bi bi-search\"></i> Skaner faktur (pluginy)</h5></div>\r\n                ");
                    __builder2.OpenElement(44, "div");
                    __builder2.AddAttribute(45, "class", "card-body");
                    __builder2.OpenElement(46, "div");
                    __builder2.AddAttribute(47, "class", "row mb-3");
                    __builder2.OpenElement(48, "div");
                    __builder2.AddAttribute(49, "class", "col-md-6");
                    __builder2.AddMarkupContent(50, "<label class=\"form-label\">Interwał skanowania</label>\r\n                            ");
                    __builder2.OpenElement(51, "div");
                    __builder2.AddAttribute(52, "class", "input-group");
                    // Scanner interval input, bound both ways: the current value, a callback that
                    // writes a changed value back to ScannerIntervalSeconds, and an expression
                    // naming that property so validation can tie errors to it. The same pattern
                    // repeats for each of the five intervals.
                    __Blazor.ElraRix.Shared.Pages.BackgroundServiceConfigPage.TypeInference.CreateInputNumber_0<int>(__builder2, 53, 54, "form-control", 55, 
                                                                                           BackgroundServiceConfiguration.MIN_INTERVAL_SECONDS
                    , 56, 
                                                       BackgroundServiceConfiguration.MAX_INTERVAL_SECONDS
                    , 57, 
                                                                                configuration.ScannerIntervalSeconds
                    , 58, Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred(this, __value => configuration.ScannerIntervalSeconds = __value, configuration.ScannerIntervalSeconds), 59, () => configuration.ScannerIntervalSeconds);
                    __builder2.AddMarkupContent(60, "\r\n                                ");
                    __builder2.AddMarkupContent(61, "<span class=\"input-group-text\">sekund</span>");
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(62, "\r\n                            ");
                    __builder2.AddMarkupContent(63, "<small class=\"form-text text-muted\">\r\n                                Jak często skanować źródła faktur przez pluginy (domyślnie: 300s = 5 min)\r\n                            </small>\r\n                            ");
                    // The expression selects ScannerIntervalSeconds, so this message shows only
                    // that field's validation errors, not errors from the other inputs.
                    __Blazor.ElraRix.Shared.Pages.BackgroundServiceConfigPage.TypeInference.CreateValidationMessage_1<int>(__builder2, 64, 65, () => configuration.ScannerIntervalSeconds);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(66, "\r\n                        ");
                    __builder2.OpenElement(67, "div");
                    __builder2.AddAttribute(68, "class", "col-md-6 d-flex align-items-center");
                    __builder2.OpenElement(69, "span");
                    __builder2.AddAttribute(70, "class", "badge bg-info fs-6");
                    __builder2.AddMarkupContent(71, "<i class=\"bi bi-clock\"></i> ");
                    // The badge is recomputed on every render from the bound value. It therefore
                    // follows each accepted edit: 300 shows as "5 min" and 90 as "1 min 30 sek".
                    __builder2.AddContent(72, 
                                                 FormatInterval(configuration.ScannerIntervalSeconds)
                    );
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(73, "\r\n\r\n            \r\n            ");
                    __builder2.OpenElement(74, "div");
                    __builder2.AddAttribute(75, "class", "card mb-4");
                    // KSeF sending card. It holds three separately bound intervals (send, status
                    // check, UPO download) laid out in three columns, each with its own validation
                    // message.
                    __builder2.AddMarkupContent(76, "<div class=\"card-header bg-success text-white\"><h5 class=\"mb-0\"><i class=\"bi bi-send\"></i> Wysyłka faktur do KSeF</h5></div>\r\n                ");
                    __builder2.OpenElement(77, "div");
                    __builder2.AddAttribute(78, "class", "card-body");
                    __builder2.OpenElement(79, "div");
                    __builder2.AddAttribute(80, "class", "row mb-3");
                    __builder2.OpenElement(81, "div");
                    __builder2.AddAttribute(82, "class", "col-md-4");
                    __builder2.AddMarkupContent(83, "<label class=\"form-label\">Interwał wysyłki</label>\r\n                            ");
                    __builder2.OpenElement(84, "div");
                    __builder2.AddAttribute(85, "class", "input-group");
                    __Blazor.ElraRix.Shared.Pages.BackgroundServiceConfigPage.TypeInference.CreateInputNumber_2<int>(__builder2, 86, 87, "form-control", 88, 
                                                                                           BackgroundServiceConfiguration.MIN_INTERVAL_SECONDS
                    , 89, 
                                                       BackgroundServiceConfiguration.MAX_INTERVAL_SECONDS
                    , 90, 
                                                                                configuration.SenderSendIntervalSeconds
                    , 91, Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred(this, __value => configuration.SenderSendIntervalSeconds = __value, configuration.SenderSendIntervalSeconds), 92, () => configuration.SenderSendIntervalSeconds);
                    __builder2.AddMarkupContent(93, "\r\n                                ");
                    __builder2.AddMarkupContent(94, "<span class=\"input-group-text\">sekund</span>");
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(95, "\r\n                            ");
                    __builder2.AddMarkupContent(96, "<small class=\"form-text text-muted\">\r\n                                Wysyłka nowych faktur (domyślnie: 120s = 2 min)\r\n                            </small>\r\n                            ");
                    __Blazor.ElraRix.Shared.Pages.BackgroundServiceConfigPage.TypeInference.CreateValidationMessage_3<int>(__builder2, 97, 98, () => configuration.SenderSendIntervalSeconds);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(99, "\r\n                        ");
                    __builder2.OpenElement(100, "div");
                    __builder2.AddAttribute(101, "class", "col-md-4");
                    __builder2.AddMarkupContent(102, "<label class=\"form-label\">Interwał sprawdzania statusów</label>\r\n                            ");
                    __builder2.OpenElement(103, "div");
                    __builder2.AddAttribute(104, "class", "input-group");
                    __Blazor.ElraRix.Shared.Pages.BackgroundServiceConfigPage.TypeInference.CreateInputNumber_4<int>(__builder2, 105, 106, "form-control", 107, 
                                                                                           BackgroundServiceConfiguration.MIN_INTERVAL_SECONDS
                    , 108, 
                                                       BackgroundServiceConfiguration.MAX_INTERVAL_SECONDS
                    , 109, 
                                                                                configuration.SenderCheckIntervalSeconds
                    , 110, Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred(this, __value => configuration.SenderCheckIntervalSeconds = __value, configuration.SenderCheckIntervalSeconds), 111, () => configuration.SenderCheckIntervalSeconds);
                    __builder2.AddMarkupContent(112, "\r\n                                ");
                    __builder2.AddMarkupContent(113, "<span class=\"input-group-text\">sekund</span>");
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(114, "\r\n                            ");
                    __builder2.AddMarkupContent(115, "<small class=\"form-text text-muted\">\r\n                                Sprawdzanie statusów wysłanych (domyślnie: 60s = 1 min)\r\n                            </small>\r\n                            ");
                    __Blazor.ElraRix.Shared.Pages.BackgroundServiceConfigPage.TypeInference.CreateValidationMessage_5<int>(__builder2, 116, 117, () => configuration.SenderCheckIntervalSeconds);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(118, "\r\n                        ");
                    __builder2.OpenElement(119, "div");
                    __builder2.AddAttribute(120, "class", "col-md-4");
                    __builder2.AddMarkupContent(121, "<label class=\"form-label\">Interwał pobierania UPO</label>\r\n                            ");
                    __builder2.OpenElement(122, "div");
                    __builder2.AddAttribute(123, "class", "input-group");
                    __Blazor.ElraRix.Shared.Pages.BackgroundServiceConfigPage.TypeInference.CreateInputNumber_6<int>(__builder2, 124, 125, "form-control", 126, 
                                                                                           BackgroundServiceConfiguration.MIN_INTERVAL_SECONDS
                    , 127, 
                                                       BackgroundServiceConfiguration.MAX_INTERVAL_SECONDS
                    , 128, 
                                                                                configuration.SenderUpoIntervalSeconds
                    , 129, Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred(this, __value => configuration.SenderUpoIntervalSeconds = __value, configuration.SenderUpoIntervalSeconds), 130, () => configuration.SenderUpoIntervalSeconds);
                    __builder2.AddMarkupContent(131, "\r\n                                ");
                    __builder2.AddMarkupContent(132, "<span class=\"input-group-text\">sekund</span>");
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(133, "\r\n                            ");
                    __builder2.AddMarkupContent(134, "<small class=\"form-text text-muted\">\r\n                                Pobieranie UPO (domyślnie: 300s = 5 min)\r\n                            </small>\r\n                            ");
                    __Blazor.ElraRix.Shared.Pages.BackgroundServiceConfigPage.TypeInference.CreateValidationMessage_7<int>(__builder2, 135, 136, () => configuration.SenderUpoIntervalSeconds);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(137, "\r\n                    ");
                    __builder2.OpenElement(138, "div");
                    __builder2.AddAttribute(139, "class", "row");
                    __builder2.OpenElement(140, "div");
                    __builder2.AddAttribute(141, "class", "col-12");
                    __builder2.OpenElement(142, "div");
                    // Summary row for the three KSeF intervals. The labels read sending, statuses
                    // and UPO, and each badge passes its own property through FormatInterval, so a
                    // change to one input alters only its badge.
                    __builder2.AddAttribute(143, "class", "d-flex gap-3");
                    __builder2.OpenElement(144, "span");
                    __builder2.AddAttribute(145, "class", "badge bg-info");
                    __builder2.AddMarkupContent(146, "<i class=\"bi bi-clock\"></i> Wysyłka: ");
                    __builder2.AddContent(147, 
                                                                     FormatInterval(configuration.SenderSendIntervalSeconds)
                    );
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(148, "\r\n                                ");
                    __builder2.OpenElement(149, "span");
                    __builder2.AddAttribute(150, "class", "badge bg-info");
                    __builder2.AddMarkupContent(151, "<i class=\"bi bi-clock\"></i> Statusy: ");
                    __builder2.AddContent(152, 
                                                                     FormatInterval(configuration.SenderCheckIntervalSeconds)
                    );
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(153, "\r\n                                ");
                    __builder2.OpenElement(154, "span");
                    __builder2.AddAttribute(155, "class", "badge bg-info");
                    __builder2.AddMarkupContent(156, "<i class=\"bi bi-clock\"></i> UPO: ");
                    __builder2.AddContent(157, 
                                                             FormatInterval(configuration.SenderUpoIntervalSeconds)
                    );
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(158, "\r\n\r\n            \r\n            ");
                    __builder2.OpenElement(159, "div");
                    __builder2.AddAttribute(160, "class", "card mb-4");
                    // Email card. Its single interval, EmailSendIntervalSeconds, follows the same
                    // input, validation and badge pattern as the scanner card.
                    __builder2.AddMarkupContent(161, "<div class=\"card-header bg-warning text-dark\"><h5 class=\"mb-0\"><i class=\"bi bi-envelope\"></i> Wysyłka email</h5></div>\r\n                ");
                    __builder2.OpenElement(162, "div");
                    __builder2.AddAttribute(163, "class", "card-body");
                    __builder2.OpenElement(164, "div");
                    __builder2.AddAttribute(165, "class", "row mb-3");
                    __builder2.OpenElement(166, "div");
                    __builder2.AddAttribute(167, "class", "col-md-6");
                    __builder2.AddMarkupContent(168, "<label class=\"form-label\">Interwał wysyłki maili</label>\r\n                            ");
                    __builder2.OpenElement(169, "div");
                    __builder2.AddAttribute(170, "class", "input-group");
                    __Blazor.ElraRix.Shared.Pages.BackgroundServiceConfigPage.TypeInference.CreateInputNumber_8<int>(__builder2, 171, 172, "form-control", 173, 
                                                                                           BackgroundServiceConfiguration.MIN_INTERVAL_SECONDS
                    , 174, 
                                                       BackgroundServiceConfiguration.MAX_INTERVAL_SECONDS
                    , 175, 
                                                                                configuration.EmailSendIntervalSeconds
                    , 176, Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred(this, __value => configuration.EmailSendIntervalSeconds = __value, configuration.EmailSendIntervalSeconds), 177, () => configuration.EmailSendIntervalSeconds);
                    __builder2.AddMarkupContent(178, "\r\n                                ");
                    __builder2.AddMarkupContent(179, "<span class=\"input-group-text\">sekund</span>");
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(180, "\r\n                            ");
                    __builder2.AddMarkupContent(181, "<small class=\"form-text text-muted\">\r\n                                Jak często sprawdzać kolejkę email (domyślnie: 60s = 1 min)\r\n                            </small>\r\n                            ");
                    __Blazor.ElraRix.Shared.Pages.BackgroundServiceConfigPage.TypeInference.CreateValidationMessage_9<int>(__builder2, 182, 183, () => configuration.EmailSendIntervalSeconds);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(184, "\r\n                        ");
                    __builder2.OpenElement(185, "div");
                    __builder2.AddAttribute(186, "class", "col-md-6 d-flex align-items-center");
                    __builder2.OpenElement(187, "span");
                    __builder2.AddAttribute(188, "class", "badge bg-info fs-6");
                    __builder2.AddMarkupContent(189, "<i class=\"bi bi-clock\"></i> ");
                    __builder2.AddContent(190, 
                                                 FormatInterval(configuration.EmailSendIntervalSeconds)
                    );
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(191, "\r\n\r\n            \r\n            ");
                    __builder2.OpenElement(192, "div");
                    __builder2.AddAttribute(193, "class", "d-flex justify-content-between");
                    __builder2.OpenElement(194, "button");
                    __builder2.AddAttribute(195, "type", "button");
                    __builder2.AddAttribute(196, "class", "btn btn-outline-secondary");
                    // This button is type "button", so it never submits the form or triggers
                    // validation. It replaces the model with the service's defaults in memory
                    // only, and nothing is persisted until the user presses save.
                    __builder2.AddAttribute(197, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                                      ResetToDefaults
                    ));
                    __builder2.AddMarkupContent(198, "<i class=\"bi bi-arrow-counterclockwise\"></i> Przywróć domyślne\r\n                ");
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(199, "\r\n                ");
                    __builder2.OpenElement(200, "button");
                    // As a submit button it makes EditForm validate first. SaveConfiguration runs
                    // only if validation passes.
                    __builder2.AddAttribute(201, "type", "submit");
                    __builder2.AddAttribute(202, "class", "btn btn-primary");
                    // The button is disabled while isSaving is true, which blocks a second submit
                    // while the save and reload are still awaited. During that time a small
                    // spinner is shown before the icon.
                    __builder2.AddAttribute(203, "disabled", 
                                           isSaving
                    );
                    if (isSaving)
                    {
                        __builder2.AddMarkupContent(204, "<span class=\"spinner-border spinner-border-sm me-2\"></span>");
                    }
                    __builder2.AddMarkupContent(205, "<i class=\"bi bi-save\"></i> Zapisz konfigurację\r\n                ");
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }
                ));
                __builder.CloseComponent();
                
         // configuration is non-null in this branch. The modification line is left out while
         // ModifiedAt still holds its type's default value, for example when the object carries no
         // timestamp. Otherwise it is shown as year-month-day with 24-hour time including seconds.
         if (configuration.ModifiedAt != default)
        {
                __builder.OpenElement(206, "div");
                __builder.AddAttribute(207, "class", "mt-4");
                __builder.OpenElement(208, "small");
                __builder.AddAttribute(209, "class", "text-muted");
                __builder.AddMarkupContent(210, "<i class=\"bi bi-clock-history\"></i> Ostatnia modyfikacja: ");
                __builder.AddContent(211, 
                                      configuration.ModifiedAt.ToString("yyyy-MM-dd HH:mm:ss")
                );
                __builder.CloseElement();
                __builder.CloseElement();
        }
                // Information card. It notes that running processes pick up changes automatically
                // after a number of cycles; the page itself only saves through the service and
                // sends no signal to those processes. It also repeats the allowed range.
                __builder.OpenElement(212, "div");
                __builder.AddAttribute(213, "class", "card mt-4");
                __builder.AddMarkupContent(214, "<div class=\"card-header bg-light\"><h6 class=\"mb-0\"><i class=\"bi bi-info-circle\"></i> Informacje</h6></div>\r\n            ");
                __builder.OpenElement(215, "div");
                __builder.AddAttribute(216, "class", "card-body");
                __builder.OpenElement(217, "ul");
                __builder.AddAttribute(218, "class", "mb-0");
                __builder.AddMarkupContent(219, "<li>Zmiany zostaną zastosowane automatycznie w ciągu kilku minut (procesy odświeżają konfigurację co 10 cykli).</li>\r\n                    ");
                __builder.OpenElement(220, "li");
                __builder.AddMarkupContent(221, "Dozwolony zakres interwałów: ");
                __builder.OpenElement(222, "strong");
                __builder.AddContent(223, BackgroundServiceConfiguration.MIN_INTERVAL_SECONDS);
                __builder.AddContent(224, " - ");
                __builder.AddContent(225, BackgroundServiceConfiguration.MAX_INTERVAL_SECONDS);
                __builder.AddContent(226, " sekund");
                __builder.CloseElement();
                __builder.AddContent(227, ".");
                __builder.CloseElement();
                __builder.AddMarkupContent(228, "\r\n                    ");
                // Email archive cleanup is described as fixed at every 24 hours. The model exposes
                // no field for it here, so the page has no input for it.
                __builder.AddMarkupContent(229, "<li>Czyszczenie archiwum email wykonywane jest automatycznie co 24 godziny i nie jest konfigurowalne.</li>");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            // Closes the outer container div opened at the top. The alerts, the spinner, the form
            // and the cards all render inside it.
            __builder.CloseElement();
        }
        #pragma warning restore 1998
       
    /// <summary>
    /// The framework sets this property before the lifecycle methods run, so the default!
    /// initializer only satisfies nullable analysis and the value is never read as null.
    /// </summary>
    [Inject]
    private IBackgroundServiceConfigurationService ConfigService { get; set; } = default!;

    /// <summary>
    /// The object being edited. It is null until the first successful load, and it is replaced by a
    /// load, by the reload after a save, and by ResetToDefaults. The form, inputs and badges all
    /// read it directly.
    /// </summary>
    private BackgroundServiceConfiguration? configuration;
    /// <summary>
    /// Starts true so that the first render, before loading completes, shows the spinner instead of
    /// an empty page.
    /// </summary>
    private bool isLoading = true;
    /// <summary>
    /// True only between the start and end of SaveConfiguration. It disables the submit button and
    /// shows its spinner.
    /// </summary>
    private bool isSaving;
    private string? errorMessage;
    private string? successMessage;

    /// <summary>
    /// Runs once when the page is first initialized. The framework renders again after the awaited
    /// load completes, which replaces the spinner with the form or with the error alert.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadConfigurationAsync();
    }

    /// <summary>
    /// Called only from OnInitializedAsync. On failure, configuration keeps its previous value,
    /// which is null on the first load, so the form does not appear.
    /// </summary>
    private async Task LoadConfigurationAsync()
    {
        try
        {
            isLoading = true;
            errorMessage = null;
            configuration = await ConfigService.GetConfigurationAsync();
        }
        catch (Exception ex)
        {
            // The exception's message is appended to a fixed "error loading configuration" prefix
            // and shown in the red alert.
            errorMessage = $"Błąd ładowania konfiguracji: {ex.Message}";
        }
        finally
        {
            // The finally block clears the spinner on both success and failure, so the page never
            // stays stuck in the loading state.
            isLoading = false;
        }
    }

    /// <summary>
    /// Reached only through the form's valid-submit callback, so the model has already passed its
    /// annotation checks when this runs.
    /// </summary>
    private async Task SaveConfiguration()
    {
        // Without a loaded configuration there is nothing to save, and the method returns without
        // touching any message.
        if (configuration == null) return;

        try
        {
            // The flags are set and old alerts cleared before the first await, so the render that
            // occurs while the save is pending shows a disabled button and no stale messages.
            isSaving = true;
            errorMessage = null;
            successMessage = null;

            // The save is followed by a fresh read from the service, and that result replaces the
            // model. The form then shows exactly what the service returns after the save,
            // including the ModifiedAt line under the form.
            await ConfigService.SaveConfigurationAsync(configuration);
            
            // Odśwież dane
            configuration = await ConfigService.GetConfigurationAsync();
            
            // Reached only when both the save and the reload succeed. If either throws, the catch
            // block reports it under the save-error text, and in the reload case the edited object
            // stays as the model.
            successMessage = "Konfiguracja została zapisana. Zmiany zostaną zastosowane automatycznie.";
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd zapisu konfiguracji: {ex.Message}";
        }
        finally
        {
            // The finally block re-enables the submit button and hides its spinner whether the
            // save succeeded or failed.
            isSaving = false;
        }
    }

    /// <summary>
    /// Runs synchronously and calls no save. The form switches to the default object returned by
    /// the service, and both alerts are cleared so no old result appears next to the unsaved
    /// defaults.
    /// </summary>
    private void ResetToDefaults()
    {
        configuration = ConfigService.GetDefaultConfiguration();
        successMessage = null;
        errorMessage = null;
    }

    /// <summary>
    /// Builds the short label used in the badges from a number of seconds. Examples: 45 gives "45
    /// sek", 120 gives "2 min", and 150 gives "2 min 30 sek".
    /// </summary>
    private string FormatInterval(int seconds)
    {
        // Any value below 60 is returned as plain seconds, including zero and negative numbers, so
        // -5 gives "-5 sek".
        if (seconds < 60)
            return $"{seconds} sek";
        
        // Integer division and remainder split the value. For example, 150 gives minutes 2 and
        // remainingSeconds 30, and the remainder decides whether the seconds part is appended.
        var minutes = seconds / 60;
        var remainingSeconds = seconds % 60;
        
        if (remainingSeconds == 0)
            return $"{minutes} min";
        
        return $"{minutes} min {remainingSeconds} sek";
    }

    }
}
#pragma warning restore 1591
