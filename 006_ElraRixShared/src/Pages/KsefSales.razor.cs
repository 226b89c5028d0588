/*
 * Renders a Blazor page that lists KSeF sales invoices from the database, with filter controls, a
 * results table, per-row actions and a details dialog, all built by hand in BuildRenderTree.
 * Filter changes and the refresh button call LoadDataAsync, which creates a fresh database
 * context, applies the chosen filters and replaces the sales list that the next render draws. Row
 * actions open an HTML preview, queue an email with the visualization attached, or reset a failed
 * invoice to New. Each action marks its row through a nullable id field, so only that row's button
 * shows a spinner. Email and reset outcomes share the two banner message fields shown above the
 * table.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using ElraRix.Data;
using ElraRix.KSeF.Services;
using ElraRix.Shared.Services;
using ElraRix.WorkerLib.Email.Services;
using ElraRix.WorkerLib.Email.Models;
using Microsoft.AspNetCore.Components.Forms;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using ElraRix.Utils;

namespace ElraRix.Shared.Pages
{
    /// <summary>
    /// The router reads this attribute to make the component reachable at /ksef-sales, even though
    /// the component builds its markup in code.
    /// </summary>
    [Route("/ksef-sales")]
    public class KsefSales : ComponentBase
    {
        /// <summary>
        /// Each data operation creates and disposes its own context from this factory. No context
        /// is held across renders or shared between the load and reset paths.
        /// </summary>
        [Inject] private IDbContextFactory<KsefDbContext> DbFactory { get; set; } = default!;
        [Inject] private IKsefVisualizationService VisualizationService { get; set; } = default!;
        [Inject] private IHtmlPreviewService HtmlPreviewService { get; set; } = default!;
        [Inject] private IEmailQueueService EmailQueueService { get; set; } = default!;
        [Inject] private ILogger<KsefSales> Logger { get; set; } = default!;

        /// <summary>
        /// These fields are bound to the three filter controls. An empty string means the filter is
        /// off, which is what the "Wszystkie" options and a cleared text box send back.
        /// </summary>
        private string selectedProcessingStatus = "";
        private string selectedKsefStatus = "";
        private string searchText = "";
        /// <summary>
        /// Stays null until the first LoadDataAsync completes, and the render uses that to show the
        /// loading text. An empty list shows the no-invoices notice instead.
        /// </summary>
        private List<KsefSale>? sales;
        /// <summary>
        /// When set, the details dialog is rendered for this instance. ShowDetails stores the row's
        /// own object, so LoadDataAsync does not replace it when it builds a new list.
        /// </summary>
        private KsefSale? selectedSale;
        /// <summary>
        /// Id of the row whose preview is being generated. Only one id is held, so at most one
        /// preview button shows the spinner and is disabled at a time.
        /// </summary>
        private Guid? generatingPreviewForId;
        private Guid? sendingEmailForId;
        /// <summary>
        /// Banner texts shown above the table. ResetInvoiceStatus also writes its outcome here, so
        /// the email and reset actions share the same two banners.
        /// </summary>
        private string? emailSuccessMessage;
        private string? emailErrorMessage;
        private Guid? resettingStatusForId;
        /// <summary>
        /// Hold reset outcomes. The render reads only the email message fields, and
        /// ResetInvoiceStatus copies these values into them.
        /// </summary>
        private string? resetSuccessMessage;
        private string? resetErrorMessage;

        /// <summary>
        /// Sequence numbers passed to the builder are literal constants tied to each source
        /// position, because the renderer diffs consecutive render trees by them. Inside the
        /// foreach loop every row therefore reuses the same numbers. Open and Close calls must stay
        /// balanced, since each CloseElement ends the most recently opened element or component.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // PageTitle takes its text through a ChildContent fragment, so the title is passed as
            // a RenderFragment lambda that writes into its own builder.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "KSEF Sales")));
            builder.CloseComponent();

            // AddMarkupContent inserts its string as raw HTML, while AddContent writes encoded
            // text. In this method only fixed strings are passed to AddMarkupContent; every
            // invoice value goes through AddContent or AddAttribute.
            builder.AddMarkupContent(3, "<h1>Faktury KSEF</h1>");
            builder.AddMarkupContent(4, "<p>Lista faktur wysłanych do systemu KSEF.</p>");

            // Filtry
            builder.OpenElement(5, "div");
            // Bootstrap classes lay the four controls out as one row of equal quarter-width
            // columns.
            builder.AddAttribute(6, "class", "mb-3");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "col-md-3");
            builder.AddMarkupContent(11, "<label for=\"statusFilter\" class=\"form-label\">Status przetwarzania:</label>");
            builder.OpenElement(12, "select");
            builder.AddAttribute(13, "id", "statusFilter");
            builder.AddAttribute(14, "class", "form-select");
            // The value attribute plus the binder on onchange form a two-way binding. FormatValue
            // renders the current field, and the binder converts the chosen option's string back
            // before the lambda runs.
            builder.AddAttribute(15, "value", BindConverter.FormatValue(selectedProcessingStatus));
            // Each change stores the new value, with null becoming "", and reloads the list
            // straight away without waiting for the refresh button.
            builder.AddAttribute(16, "onchange", EventCallback.Factory.CreateBinder(this, new Func<string?, Task>(async value =>
            {
                selectedProcessingStatus = value ?? "";
                await LoadDataAsync();
            }), selectedProcessingStatus));
            // SetUpdatesAttributeName tells the renderer that this onchange handler updates the
            // value attribute, so the rendered value stays in step with what the browser shows.
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(17, "option");
            // AddAttribute with no value gives this option an empty value, which maps to "" and
            // turns the processing-status filter off.
            builder.AddAttribute(18, "value");
            builder.AddContent(19, "Wszystkie");
            builder.CloseElement();
            builder.OpenElement(20, "option");
            // The option values come from the enum. LoadDataAsync parses whatever string comes
            // back with Enum.TryParse and leaves the filter off if parsing fails.
            builder.AddAttribute(21, "value", InvoiceProcessingStatus.New);
            builder.AddContent(22, "Nowe");
            builder.CloseElement();
            builder.OpenElement(23, "option");
            builder.AddAttribute(24, "value", InvoiceProcessingStatus.Sending);
            builder.AddContent(25, "Wysyłanie");
            builder.CloseElement();
            builder.OpenElement(26, "option");
            builder.AddAttribute(27, "value", InvoiceProcessingStatus.Sent);
            builder.AddContent(28, "Wysłane");
            builder.CloseElement();
            builder.OpenElement(29, "option");
            builder.AddAttribute(30, "value", InvoiceProcessingStatus.Accepted);
            builder.AddContent(31, "Zaakceptowane");
            builder.CloseElement();
            builder.OpenElement(32, "option");
            builder.AddAttribute(33, "value", InvoiceProcessingStatus.Rejected);
            builder.AddContent(34, "Odrzucone");
            builder.CloseElement();
            builder.OpenElement(35, "option");
            builder.AddAttribute(36, "value", InvoiceProcessingStatus.Error);
            builder.AddContent(37, "Błąd");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "col-md-3");
            builder.AddMarkupContent(40, "<label for=\"ksefStatusFilter\" class=\"form-label\">Status KSEF:</label>");
            builder.OpenElement(41, "select");
            builder.AddAttribute(42, "id", "ksefStatusFilter");
            builder.AddAttribute(43, "class", "form-select");
            builder.AddAttribute(44, "value", BindConverter.FormatValue(selectedKsefStatus));
            builder.AddAttribute(45, "onchange", EventCallback.Factory.CreateBinder(this, new Func<string?, Task>(async value =>
            {
                selectedKsefStatus = value ?? "";
                await LoadDataAsync();
            }), selectedKsefStatus));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(46, "option");
            builder.AddAttribute(47, "value");
            builder.AddContent(48, "Wszystkie");
            builder.CloseElement();
            builder.OpenElement(49, "option");
            // "null" here is a sentinel string, not a null value. LoadDataAsync matches it
            // literally and keeps only rows with no KsefStatus.
            builder.AddAttribute(50, "value", "null");
            builder.AddContent(51, "Brak statusu");
            builder.CloseElement();
            builder.OpenElement(52, "option");
            // "200" falls through to the numeric branch of LoadDataAsync, which keeps rows whose
            // KsefStatus equals 200 exactly. A row with 201 would not match.
            builder.AddAttribute(53, "value", "200");
            builder.AddContent(54, "200 (Sukces)");
            builder.CloseElement();
            builder.OpenElement(55, "option");
            // "error" keeps rows with a status of 300 or more, as the label says. The reset button
            // uses a different threshold of 400.
            builder.AddAttribute(56, "value", "error");
            builder.AddContent(57, "Błędy (≥300)");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "col-md-3");
            builder.AddMarkupContent(60, "<label for=\"searchFilter\" class=\"form-label\">Wyszukaj:</label>");
            builder.OpenElement(61, "input");
            builder.AddAttribute(62, "id", "searchFilter");
            builder.AddAttribute(63, "type", "text");
            builder.AddAttribute(64, "class", "form-control");
            builder.AddAttribute(65, "placeholder", "Numer faktury, nabywca, NIP...");
            // The text filter fires only on onchange, which browsers raise when the box loses
            // focus or Enter is pressed, not on each keystroke. Each committed edit therefore
            // costs one query.
            builder.AddAttribute(66, "value", BindConverter.FormatValue(searchText));
            builder.AddAttribute(67, "onchange", EventCallback.Factory.CreateBinder(this, new Func<string?, Task>(async value =>
            {
                searchText = value ?? "";
                await LoadDataAsync();
            }), searchText));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "col-md-3 d-flex align-items-end");
            builder.OpenElement(70, "button");
            builder.AddAttribute(71, "class", "btn btn-primary w-100");
            // Create wraps the parameterless LoadDataAsync as the click handler. The mouse event
            // argument is discarded, and the component re-renders once the returned task finishes.
            builder.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadDataAsync));
            builder.AddMarkupContent(73, "<i class=\"bi bi-arrow-clockwise\"></i> Odśwież");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            // Komunikaty
            if (!string.IsNullOrEmpty(emailSuccessMessage))
            {
                // Shown only for non-empty text. The close button has no data-bs-dismiss
                // attribute; it just nulls the field, and the EventCallback's re-render removes
                // the alert.
                builder.OpenElement(74, "div");
                builder.AddAttribute(75, "class", "alert alert-success alert-dismissible fade show");
                builder.AddAttribute(76, "role", "alert");
                builder.AddMarkupContent(77, "<i class=\"bi bi-check-circle\"></i> ");
                builder.AddContent(78, emailSuccessMessage);
                builder.OpenElement(79, "button");
                builder.AddAttribute(80, "type", "button");
                builder.AddAttribute(81, "class", "btn-close");
                builder.AddAttribute(82, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { emailSuccessMessage = null; }));
                builder.CloseElement();
                builder.CloseElement();
            }

            if (!string.IsNullOrEmpty(emailErrorMessage))
            {
                // Same pattern for failures. Both email and reset errors land here, because
                // ResetInvoiceStatus mirrors its messages into emailErrorMessage.
                builder.OpenElement(83, "div");
                builder.AddAttribute(84, "class", "alert alert-danger alert-dismissible fade show");
                builder.AddAttribute(85, "role", "alert");
                builder.AddMarkupContent(86, "<i class=\"bi bi-exclamation-triangle\"></i> ");
                builder.AddContent(87, emailErrorMessage);
                builder.OpenElement(88, "button");
                builder.AddAttribute(89, "type", "button");
                builder.AddAttribute(90, "class", "btn-close");
                builder.AddAttribute(91, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { emailErrorMessage = null; }));
                builder.CloseElement();
                builder.CloseElement();
            }

            // Lista faktur
            if (sales == null)
            {
                // Null means no load has finished yet, for example while OnInitializedAsync is
                // still awaiting the first query.
                builder.AddMarkupContent(92, "<p><em>Ładowanie...</em></p>");
            }
            else if (!sales.Any())
            {
                // Reached when the filters matched nothing or the table holds no rows. In that
                // case no table and no count are drawn.
                builder.AddMarkupContent(93, "<div class=\"alert alert-info\"><i class=\"bi bi-info-circle\"></i> Brak faktur do wyświetlenia.</div>");
            }
            else
            {
                builder.OpenElement(94, "div");
                builder.AddAttribute(95, "class", "mb-2");
                builder.OpenElement(96, "span");
                builder.AddAttribute(97, "class", "text-muted");
                builder.AddContent(98, "Znaleziono faktur: ");
                builder.OpenElement(99, "strong");
                // This is the count of the loaded list after filtering; there is no paging.
                builder.AddContent(100, sales.Count);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(101, "div");
                builder.AddAttribute(102, "class", "table-responsive");
                builder.OpenElement(103, "table");
                builder.AddAttribute(104, "class", "table table-striped table-hover");
                // The header is fixed markup. The nine column widths sum to 100 percent, and the
                // action column also gets a 120px minimum width.
                builder.AddMarkupContent(105,
                    "<thead><tr>" +
                    "<th style=\"width: 12%\">Numer faktury</th>" +
                    "<th style=\"width: 10%\">Data utworzenia</th>" +
                    "<th style=\"width: 10%\">Status przetwarzania</th>" +
                    "<th style=\"width: 15%\">Nabywca</th>" +
                    "<th style=\"width: 10%\">NIP nabywcy</th>" +
                    "<th style=\"width: 12%\">Numer KSEF</th>" +
                    "<th style=\"width: 10%\">Data KSEF</th>" +
                    "<th style=\"width: 8%\">Status</th>" +
                    "<th style=\"width: 13%; min-width: 120px;\">Akcje</th>" +
                    "</tr></thead>");
                builder.OpenElement(106, "tbody");

                // Every row reuses sequence numbers 107 to 166, and rows carry no key. The diff
                // therefore matches rows by position, so a reload that reorders rows updates the
                // existing DOM rows in place.
                foreach (var sale in sales)
                {
                    builder.OpenElement(107, "tr");

                    builder.OpenElement(108, "td");
                    builder.AddContent(109, sale.InvoiceNumber);
                    builder.CloseElement();

                    builder.OpenElement(110, "td");
                    // Which FormatDateTime overload runs depends on the declared type of
                    // CreateTime. Both produce "yyyy-MM-dd HH:mm:ss", and only the nullable one
                    // can return the dash.
                    builder.AddContent(111, FormatDateTime(sale.CreateTime));
                    builder.CloseElement();

                    builder.OpenElement(112, "td");
                    builder.OpenElement(113, "span");
                    // The badge colour comes from the processing status, while its text comes from
                    // ProcessingStatusText on the entity.
                    builder.AddAttribute(114, "class", "badge " + GetProcessingStatusBadgeClass(sale.ProcessingStatus));
                    builder.AddContent(115, sale.ProcessingStatusText);
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(116, "td");
                    builder.OpenElement(117, "small");
                    builder.AddAttribute(118, "class", "text-break");
                    builder.AddContent(119, sale.BuyerName);
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(120, "td");
                    builder.AddContent(121, sale.BuyerVatId);
                    builder.CloseElement();

                    builder.OpenElement(122, "td");
                    builder.OpenElement(123, "small");
                    builder.AddAttribute(124, "class", "text-break");
                    builder.AddContent(125, sale.KsefNumber);
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(126, "td");
                    builder.AddContent(127, FormatDateTime(sale.KsefAcquisitionDate));
                    builder.CloseElement();

                    builder.OpenElement(128, "td");
                    builder.OpenElement(129, "span");
                    // The KSeF status badge takes its colour from the numeric ranges in
                    // GetStatusBadgeClass and its text from FormatStatus. A missing status shows
                    // as a grey "N/A".
                    builder.AddAttribute(130, "class", "badge " + GetStatusBadgeClass(sale.KsefStatus));
                    builder.AddContent(131, FormatStatus(sale.KsefStatus));
                    builder.CloseElement();
                    builder.CloseElement();

                    // Akcje
                    builder.OpenElement(132, "td");
                    builder.AddAttribute(133, "style", "white-space: nowrap;");
                    builder.OpenElement(134, "div");
                    builder.AddAttribute(135, "class", "btn-group");
                    builder.AddAttribute(136, "role", "group");

                    builder.OpenElement(137, "button");
                    builder.AddAttribute(138, "class", "btn btn-sm btn-outline-primary");
                    // The lambda captures this row's sale, because the foreach variable is scoped
                    // to each iteration. Each button therefore acts on its own row.
                    builder.AddAttribute(139, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowDetails(sale)));
                    builder.AddAttribute(140, "title", "Szczegóły");
                    builder.AddMarkupContent(141, "<i class=\"bi bi-eye\"></i>");
                    builder.AddMarkupContent(142, "<span class=\"d-none d-lg-inline ms-1\">Szczegóły</span>");
                    builder.CloseElement();

                    // Preview is offered only when XML is present and the invoice is not Rejected.
                    // This test accepts whitespace-only XML, but GenerateInvoiceHtmlAsync checks
                    // again and treats it as missing.
                    if (!string.IsNullOrEmpty(sale.KsefXml) && sale.ProcessingStatus != InvoiceProcessingStatus.Rejected)
                    {
                        // Compares the in-flight id with this row, so only the row being worked on
                        // swaps its icon for a spinner and disables its button.
                        var isGenerating = generatingPreviewForId == sale.IdKsefSale;
                        builder.OpenElement(143, "button");
                        builder.AddAttribute(144, "class", "btn btn-sm btn-outline-success");
                        builder.AddAttribute(145, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GenerateAndShowPreview(sale)));
                        builder.AddAttribute(146, "title", "Podgląd HTML");
                        // A bool attribute is rendered only when true, so false leaves the button
                        // enabled instead of writing disabled="False".
                        builder.AddAttribute(147, "disabled", isGenerating);
                        if (isGenerating)
                        {
                            builder.AddMarkupContent(148, "<span class=\"spinner-border spinner-border-sm\" role=\"status\" aria-hidden=\"true\"></span>");
                        }
                        else
                        {
                            builder.AddMarkupContent(149, "<i class=\"bi bi-file-earmark-code\"></i>");
                        }
                        builder.AddMarkupContent(150, "<span class=\"d-none d-lg-inline ms-1\">Podgląd</span>");
                        builder.CloseElement();
                    }

                    // CanSendEmail deserializes the row's XML on every render, once per listed
                    // invoice, to find a contact email. Rows without one get no Email button.
                    if (CanSendEmail(sale))
                    {
                        var isSending = sendingEmailForId == sale.IdKsefSale;
                        builder.OpenElement(151, "button");
                        builder.AddAttribute(152, "class", "btn btn-sm btn-outline-info");
                        builder.AddAttribute(153, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SendInvoiceEmail(sale)));
                        builder.AddAttribute(154, "title", "Wyślij email do nabywcy");
                        builder.AddAttribute(155, "disabled", isSending);
                        if (isSending)
                        {
                            builder.AddMarkupContent(156, "<span class=\"spinner-border spinner-border-sm\" role=\"status\" aria-hidden=\"true\"></span>");
                        }
                        else
                        {
                            builder.AddMarkupContent(157, "<i class=\"bi bi-envelope\"></i>");
                        }
                        builder.AddMarkupContent(158, "<span class=\"d-none d-lg-inline ms-1\">Email</span>");
                        builder.CloseElement();
                    }

                    // Reset appears for failed processing states or a KSeF status of 400 or more.
                    // This includes Rejected rows, which show no preview or email button.
                    if (CanResetStatus(sale))
                    {
                        var isResetting = resettingStatusForId == sale.IdKsefSale;
                        builder.OpenElement(159, "button");
                        builder.AddAttribute(160, "class", "btn btn-sm btn-outline-warning");
                        builder.AddAttribute(161, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ResetInvoiceStatus(sale)));
                        builder.AddAttribute(162, "title", "Wyczyść status i pozwól na ponowne wysłanie");
                        builder.AddAttribute(163, "disabled", isResetting);
                        if (isResetting)
                        {
                            builder.AddMarkupContent(164, "<span class=\"spinner-border spinner-border-sm\" role=\"status\" aria-hidden=\"true\"></span>");
                        }
                        else
                        {
                            builder.AddMarkupContent(165, "<i class=\"bi bi-arrow-counterclockwise\"></i>");
                        }
                        builder.AddMarkupContent(166, "<span class=\"d-none d-lg-inline ms-1\">Reset</span>");
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                    builder.CloseElement();

                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Okno szczegółów
            if (selectedSale != null)
            {
                // The component draws the dialog itself rather than relying on Bootstrap's script.
                // "show d-block" makes it visible, and the inline translucent background takes the
                // place of the backdrop. The dialog exists only while selectedSale is set.
                builder.OpenElement(167, "div");
                builder.AddAttribute(168, "class", "modal fade show d-block");
                builder.AddAttribute(169, "tabindex", "-1");
                builder.AddAttribute(170, "style", "background-color: rgba(0,0,0,0.5);");
                builder.OpenElement(171, "div");
                builder.AddAttribute(172, "class", "modal-dialog modal-xl modal-dialog-scrollable");
                builder.OpenElement(173, "div");
                builder.AddAttribute(174, "class", "modal-content");

                builder.OpenElement(175, "div");
                builder.AddAttribute(176, "class", "modal-header");
                builder.OpenElement(177, "h5");
                builder.AddAttribute(178, "class", "modal-title");
                builder.AddContent(179, "Szczegóły faktury: ");
                // The invoice number is written as encoded text after the fixed heading label.
                builder.AddContent(180, selectedSale.InvoiceNumber);
                builder.CloseElement();
                builder.OpenElement(181, "button");
                builder.AddAttribute(182, "type", "button");
                builder.AddAttribute(183, "class", "btn-close");
                builder.AddAttribute(184, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDetails));
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(185, "div");
                builder.AddAttribute(186, "class", "modal-body");
                builder.OpenElement(187, "div");
                builder.AddAttribute(188, "class", "row");

                // Informacje podstawowe
                builder.OpenElement(189, "div");
                builder.AddAttribute(190, "class", "col-md-6");
                builder.AddMarkupContent(191, "<h6 class=\"border-bottom pb-2\">Informacje podstawowe</h6>");
                builder.OpenElement(192, "dl");
                builder.AddAttribute(193, "class", "row");

                builder.AddMarkupContent(194, "<dt class=\"col-sm-5\">ID:</dt>");
                builder.OpenElement(195, "dd");
                builder.AddAttribute(196, "class", "col-sm-7");
                builder.OpenElement(197, "small");
                builder.AddAttribute(198, "class", "text-break");
                // AddContent converts the Guid key to its text form for display.
                builder.AddContent(199, selectedSale.IdKsefSale);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(200, "<dt class=\"col-sm-5\">Numer faktury:</dt>");
                builder.OpenElement(201, "dd");
                builder.AddAttribute(202, "class", "col-sm-7");
                builder.AddContent(203, selectedSale.InvoiceNumber);
                builder.CloseElement();

                builder.AddMarkupContent(204, "<dt class=\"col-sm-5\">Data wystawienia faktury:</dt>");
                builder.OpenElement(205, "dd");
                builder.AddAttribute(206, "class", "col-sm-7");
                builder.AddContent(207, FormatDate(selectedSale.InvoiceIssueDate));
                builder.CloseElement();

                builder.AddMarkupContent(208, "<dt class=\"col-sm-5\">Data importu danych:</dt>");
                builder.OpenElement(209, "dd");
                builder.AddAttribute(210, "class", "col-sm-7");
                builder.AddContent(211, FormatDateTime(selectedSale.CreateTime));
                builder.CloseElement();

                builder.AddMarkupContent(212, "<dt class=\"col-sm-5\">Status przetwarzania:</dt>");
                builder.OpenElement(213, "dd");
                builder.AddAttribute(214, "class", "col-sm-7");
                builder.OpenElement(215, "span");
                builder.AddAttribute(216, "class", "badge " + GetProcessingStatusBadgeClass(selectedSale.ProcessingStatus));
                builder.AddContent(217, selectedSale.ProcessingStatusText);
                builder.CloseElement();
                builder.CloseElement();

                // Sent and accepted times appear only when set. The KSeF dates further down are
                // always shown and fall back to a dash.
                if (selectedSale.SentTime.HasValue)
                {
                    builder.AddMarkupContent(218, "<dt class=\"col-sm-5\">Data wysłania:</dt>");
                    builder.OpenElement(219, "dd");
                    builder.AddAttribute(220, "class", "col-sm-7");
                    builder.AddContent(221, FormatDateTime(selectedSale.SentTime));
                    builder.CloseElement();
                }

                if (selectedSale.AcceptedTime.HasValue)
                {
                    builder.AddMarkupContent(222, "<dt class=\"col-sm-5\">Data akceptacji:</dt>");
                    builder.OpenElement(223, "dd");
                    builder.AddAttribute(224, "class", "col-sm-7");
                    builder.AddContent(225, FormatDateTime(selectedSale.AcceptedTime));
                    builder.CloseElement();
                }

                // The error message appears in a danger box only when it is non-empty. A reset
                // clears it, so after a reset this entry disappears from an open dialog.
                if (!string.IsNullOrEmpty(selectedSale.ErrorMessage))
                {
                    builder.AddMarkupContent(226, "<dt class=\"col-sm-5\">Komunikat błędu:</dt>");
                    builder.OpenElement(227, "dd");
                    builder.AddAttribute(228, "class", "col-sm-7");
                    builder.OpenElement(229, "div");
                    builder.AddAttribute(230, "class", "alert alert-danger mb-0");
                    builder.OpenElement(231, "small");
                    builder.AddContent(232, selectedSale.ErrorMessage);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();

                // Dane nabywcy i informacje KSeF
                builder.OpenElement(233, "div");
                builder.AddAttribute(234, "class", "col-md-6");
                builder.AddMarkupContent(235, "<h6 class=\"border-bottom pb-2\">Dane nabywcy</h6>");
                builder.OpenElement(236, "dl");
                builder.AddAttribute(237, "class", "row");

                builder.AddMarkupContent(238, "<dt class=\"col-sm-5\">Nazwa:</dt>");
                builder.OpenElement(239, "dd");
                builder.AddAttribute(240, "class", "col-sm-7");
                builder.AddContent(241, selectedSale.BuyerName);
                builder.CloseElement();

                builder.AddMarkupContent(242, "<dt class=\"col-sm-5\">NIP:</dt>");
                builder.OpenElement(243, "dd");
                builder.AddAttribute(244, "class", "col-sm-7");
                builder.AddContent(245, selectedSale.BuyerVatId);
                builder.CloseElement();

                builder.CloseElement();

                builder.AddMarkupContent(246, "<h6 class=\"border-bottom pb-2 mt-3\">Informacje KSEF</h6>");
                builder.OpenElement(247, "dl");
                builder.AddAttribute(248, "class", "row");

                builder.AddMarkupContent(249, "<dt class=\"col-sm-5\">Numer KSEF:</dt>");
                builder.OpenElement(250, "dd");
                builder.AddAttribute(251, "class", "col-sm-7");
                builder.OpenElement(252, "small");
                builder.AddAttribute(253, "class", "text-break");
                builder.AddContent(254, selectedSale.KsefNumber);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(255, "<dt class=\"col-sm-5\">Numer referencyjny:</dt>");
                builder.OpenElement(256, "dd");
                builder.AddAttribute(257, "class", "col-sm-7");
                builder.OpenElement(258, "small");
                builder.AddAttribute(259, "class", "text-break");
                builder.AddContent(260, selectedSale.KsefRefNumber);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(261, "<dt class=\"col-sm-5\">Sesja:</dt>");
                builder.OpenElement(262, "dd");
                builder.AddAttribute(263, "class", "col-sm-7");
                builder.OpenElement(264, "small");
                builder.AddAttribute(265, "class", "text-break");
                builder.AddContent(266, selectedSale.KsefSessionRefNumber);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(267, "<dt class=\"col-sm-5\">Hash faktury:</dt>");
                builder.OpenElement(268, "dd");
                builder.AddAttribute(269, "class", "col-sm-7");
                builder.OpenElement(270, "small");
                builder.AddAttribute(271, "class", "text-break");
                builder.AddContent(272, selectedSale.KsefInvoiceHash);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(273, "<dt class=\"col-sm-5\">Data nadania numeru:</dt>");
                builder.OpenElement(274, "dd");
                builder.AddAttribute(275, "class", "col-sm-7");
                builder.AddContent(276, FormatDateTime(selectedSale.KsefAcquisitionDate));
                builder.CloseElement();

                builder.AddMarkupContent(277, "<dt class=\"col-sm-5\">Data przyjęcia:</dt>");
                builder.OpenElement(278, "dd");
                builder.AddAttribute(279, "class", "col-sm-7");
                builder.AddContent(280, FormatDateTime(selectedSale.KsefInvoicingDate));
                builder.CloseElement();

                builder.AddMarkupContent(281, "<dt class=\"col-sm-5\">Data arch. trwałej:</dt>");
                builder.OpenElement(282, "dd");
                builder.AddAttribute(283, "class", "col-sm-7");
                builder.AddContent(284, FormatDateTime(selectedSale.KsefPermanentStorageDate));
                builder.CloseElement();

                builder.AddMarkupContent(285, "<dt class=\"col-sm-5\">Tryb wystawienia:</dt>");
                builder.OpenElement(286, "dd");
                builder.AddAttribute(287, "class", "col-sm-7");
                builder.AddContent(288, selectedSale.KsefInvoicingMode);
                builder.CloseElement();

                builder.AddMarkupContent(289, "<dt class=\"col-sm-5\">Status KSEF:</dt>");
                builder.OpenElement(290, "dd");
                builder.AddAttribute(291, "class", "col-sm-7");
                builder.OpenElement(292, "span");
                builder.AddAttribute(293, "class", "badge " + GetStatusBadgeClass(selectedSale.KsefStatus));
                builder.AddContent(294, FormatStatus(selectedSale.KsefStatus));
                builder.CloseElement();
                builder.CloseElement();

                // The UPO link is rendered only for a non-empty URL and opens in a new tab. The
                // stored value is used as the href as it is.
                if (!string.IsNullOrEmpty(selectedSale.KsefUpoUrl))
                {
                    builder.AddMarkupContent(295, "<dt class=\"col-sm-5\">URL UPO:</dt>");
                    builder.OpenElement(296, "dd");
                    builder.AddAttribute(297, "class", "col-sm-7");
                    builder.OpenElement(298, "a");
                    builder.AddAttribute(299, "href", selectedSale.KsefUpoUrl);
                    builder.AddAttribute(300, "target", "_blank");
                    builder.AddAttribute(301, "class", "btn btn-sm btn-outline-primary");
                    builder.AddMarkupContent(302, "<i class=\"bi bi-download\"></i> Pobierz UPO");
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();

                // The raw XML goes into a pre block through AddContent, so its tags are encoded
                // and shown as literal text rather than read as markup. Height is capped at 400px
                // with scrolling.
                if (!string.IsNullOrEmpty(selectedSale.KsefXml))
                {
                    builder.OpenElement(303, "div");
                    builder.AddAttribute(304, "class", "mt-3");
                    builder.AddMarkupContent(305, "<h6 class=\"border-bottom pb-2\">XML faktury</h6>");
                    builder.OpenElement(306, "div");
                    builder.AddAttribute(307, "class", "alert alert-secondary");
                    builder.OpenElement(308, "pre");
                    builder.AddAttribute(309, "class", "mb-0");
                    builder.AddAttribute(310, "style", "max-height: 400px; overflow-y: auto; font-size: 0.85rem;");
                    builder.AddContent(311, selectedSale.KsefXml);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // The UPO text is shown the same way, in its own box capped at 300px, whenever it
                // is non-empty.
                if (!string.IsNullOrEmpty(selectedSale.KsefUpo))
                {
                    builder.OpenElement(312, "div");
                    builder.AddAttribute(313, "class", "mt-3");
                    builder.AddMarkupContent(314, "<h6 class=\"border-bottom pb-2\">UPO (Urzędowe Poświadczenie Odbioru)</h6>");
                    builder.OpenElement(315, "div");
                    builder.AddAttribute(316, "class", "alert alert-info");
                    builder.OpenElement(317, "pre");
                    builder.AddAttribute(318, "class", "mb-0");
                    builder.AddAttribute(319, "style", "max-height: 300px; overflow-y: auto; font-size: 0.85rem;");
                    builder.AddContent(320, selectedSale.KsefUpo);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();

                // Both close controls, the header X and this footer button, call CloseDetails. The
                // overlay itself has no click handler.
                builder.OpenElement(321, "div");
                builder.AddAttribute(322, "class", "modal-footer");
                builder.OpenElement(323, "button");
                builder.AddAttribute(324, "type", "button");
                builder.AddAttribute(325, "class", "btn btn-secondary");
                builder.AddAttribute(326, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDetails));
                builder.AddContent(327, "Zamknij");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Generuje i wyświetla w nowej karcie podgląd wizualizacji HTML faktury
        /// </summary>
        private async Task GenerateAndShowPreview(KsefSale sale)
        {
            try
            {
                // The id is set and a render is requested before the first await, so the spinner
                // can show while generation runs.
                generatingPreviewForId = sale.IdKsefSale;
                StateHasChanged();

                Logger.LogInformation(
                    "Generowanie podglądu dla faktury {InvoiceNumber} (ID: {InvoiceId})",
                    sale.InvoiceNumber, sale.IdKsefSale);

                // Null or empty HTML means GenerateInvoiceHtmlAsync has already logged the reason.
                // Here only a warning is added and nothing is opened; the user sees no banner.
                var html = await GenerateInvoiceHtmlAsync(sale);

                if (string.IsNullOrEmpty(html))
                {
                    Logger.LogWarning("Nie udało się wygenerować HTML dla faktury {InvoiceId}", sale.IdKsefSale);
                    return;
                }

                // Otwórz w nowej karcie
                await HtmlPreviewService.OpenPreviewAsync(html, sale.InvoiceNumber ?? "Faktura");
            }
            catch (Exception ex)
            {
                // Exceptions from the preview step are only logged. The user sees nothing but the
                // spinner ending.
                Logger.LogError(ex, "Błąd podczas generowania podglądu dla faktury {InvoiceId}", sale.IdKsefSale);
            }
            finally
            {
                // The finally block clears the id in every outcome, including the early return, so
                // the button is enabled again.
                generatingPreviewForId = null;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Generuje HTML wizualizacji faktury
        /// </summary>
        private async Task<string?> GenerateInvoiceHtmlAsync(KsefSale sale)
        {
            try
            {
                // Whitespace-only XML counts as missing here and returns null before the
                // visualization service is called.
                if (string.IsNullOrWhiteSpace(sale.KsefXml))
                {
                    Logger.LogWarning("Faktura {InvoiceId} nie ma XML", sale.IdKsefSale);
                    return null;
                }

                // Exceptions from the service are caught and turned into null, so callers see a
                // failure only as a null result.
                return await VisualizationService.GenerateVisualizationHtmlAsync(sale);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Błąd podczas generowania HTML dla faktury {InvoiceId}", sale.IdKsefSale);
                return null;
            }
        }

        /// <summary>
        /// Pobiera adres email nabywcy z XML faktury
        /// </summary>
        private string? GetBuyerEmailFromXml(string? xml)
        {
            // Null or blank input returns null before any serializer work.
            if (string.IsNullOrWhiteSpace(xml))
                return null;

            try
            {
                // A new XmlSerializer for Faktura is built on each call, and the whole XML string
                // is deserialized only to read contact data.
                var serializer = new XmlSerializer(typeof(Faktura));
                using var reader = new StringReader(xml);
                var faktura = serializer.Deserialize(reader) as Faktura;

                // The "as" cast yields null if the result is not a Faktura. A null anywhere along
                // Podmiot2 and DaneKontaktowe, or an empty array, also means no email.
                if (faktura?.Podmiot2?.DaneKontaktowe == null || faktura.Podmiot2.DaneKontaktowe.Length == 0)
                    return null;

                // Szukaj adresu email w danych kontaktowych nabywcy
                foreach (var daneKontaktowe in faktura.Podmiot2.DaneKontaktowe)
                {
                    // The first entry with a non-blank Email wins. For entries with Email blank, X
                    // and Y, in that order, the method returns X.
                    if (!string.IsNullOrWhiteSpace(daneKontaktowe.Email))
                        return daneKontaktowe.Email;
                }

                return null;
            }
            catch (Exception ex)
            {
                // Parse failures, such as malformed XML or a root element that does not match
                // Faktura, are logged as warnings and reported as no email. In the table, such a
                // row then gets no Email button.
                Logger.LogWarning(ex, "Błąd podczas parsowania XML faktury w celu wyciągnięcia emaila nabywcy");
                return null;
            }
        }

        /// <summary>
        /// Wysyła fakturę w formie załącznika HTML do nabywcy emailem
        /// </summary>
        private async Task SendInvoiceEmail(KsefSale sale)
        {
            // Both banners are cleared first so a previous outcome does not linger beside the new
            // one.
            emailSuccessMessage = null;
            emailErrorMessage = null;

            try
            {
                // Marks this row as sending and requests a render, so the button shows a spinner
                // during the steps below.
                sendingEmailForId = sale.IdKsefSale;
                StateHasChanged();

                // Pobierz email nabywcy z XML
                var buyerEmail = GetBuyerEmailFromXml(sale.KsefXml);
                // The address is looked up again even though CanSendEmail found one at render
                // time. If it is blank now, an error banner is set and the finally block
                // re-renders.
                if (string.IsNullOrWhiteSpace(buyerEmail))
                {
                    emailErrorMessage = "Nie znaleziono adresu email nabywcy w danych faktury.";
                    return;
                }

                Logger.LogInformation(
                    "Wysyłanie faktury {InvoiceNumber} emailem do {Email}",
                    sale.InvoiceNumber, buyerEmail);

                // Generuj wizualizację HTML faktury
                var html = await GenerateInvoiceHtmlAsync(sale);
                // A failed visualization leaves only this generic error banner. The cause is in
                // the log written by GenerateInvoiceHtmlAsync.
                if (string.IsNullOrEmpty(html))
                {
                    emailErrorMessage = "Nie udało się wygenerować wizualizacji faktury.";
                    return;
                }

                // Konwertuj HTML na załącznik
                var htmlBytes = Encoding.UTF8.GetBytes(html);
                // Slashes and backslashes become underscores; all other characters are kept. For
                // example, "FV/12\A" gives "FV_12_A.html", and a null number gives "faktura.html".
                var fileName = $"{(sale.InvoiceNumber ?? "faktura").Replace("/", "_").Replace("\\", "_")}.html";

                // Przygotuj treść emaila
                string subject;
                string bodyHtml;
                string bodyText;

                // A blank KsefNumber selects the offline wording, which tells the buyer that a
                // further notice with the KSeF number will follow. Otherwise the message quotes
                // the number and its acquisition date.
                if (string.IsNullOrWhiteSpace(sale.KsefNumber))
                {
                    // Faktura bez numeru KSeF (wystawiona offline)
                    subject = $"Faktura {sale.InvoiceNumber} - tryb offline";
                    // In the offline text, the issue-date line is filled from CreateTime,
                    // formatted as yyyy-MM-dd HH:mm:ss.
                    bodyHtml = $@"
                        <html>
                        <body style='font-family: Arial, sans-serif;'>
                            <h2>Szanowni Państwo,</h2>
                            <p>W załączniku przesyłamy fakturę nr <strong>{sale.InvoiceNumber}</strong>.</p>
                            <div style='background: #fff3cd; padding: 15px; border-radius: 4px; border-left: 4px solid #ffc107; margin: 15px 0;'>
                                <strong>Uwaga:</strong> Faktura została wystawiona w trybie offline i oczekuje na przesłanie do Krajowego Systemu e-Faktur (KSeF).
                                Po zarejestrowaniu w KSeF otrzymają Państwo dodatkowe powiadomienie z numerem KSeF.
                            </div>
                            <p>Data wystawienia: {sale.CreateTime:yyyy-MM-dd HH:mm:ss}</p>
                            <br/>
                            <p>Z poważaniem</p>
                            <hr style='margin-top: 30px; border: none; border-top: 1px solid #ccc;'/>
                            <p style='font-size: 11px; color: #666;'>
                                Ta wiadomość została wygenerowana automatycznie przez system ElraRix.
                            </p>
                        </body>
                        </html>";
                    // The plain-text body carries the same content as the HTML body for mail
                    // clients that do not render HTML. An edit to one should be mirrored in the
                    // other.
                    bodyText = $@"Szanowni Państwo,

W załączniku przesyłamy fakturę nr {sale.InvoiceNumber}.

UWAGA: Faktura została wystawiona w trybie offline i oczekuje na przesłanie do Krajowego Systemu e-Faktur (KSeF).
Po zarejestrowaniu w KSeF otrzymają Państwo dodatkowe powiadomienie z numerem KSeF.

Data wystawienia: {sale.CreateTime:yyyy-MM-dd HH:mm:ss}

Z poważaniem

---
Ta wiadomość została wygenerowana automatycznie przez system ElraRix.";
                }
                else
                {
                    // The subject carries the KSeF number. In the body, a missing acquisition date
                    // prints as a dash.
                    subject = $"Faktura {sale.InvoiceNumber} - numer KSeF: {sale.KsefNumber}";
                    bodyHtml = $@"
                        <html>
                        <body style='font-family: Arial, sans-serif;'>
                            <h2>Szanowni Państwo,</h2>
                            <p>W załączniku przesyłamy fakturę nr <strong>{sale.InvoiceNumber}</strong>.</p>
                            <p>Faktura została zarejestrowana w Krajowym Systemie e-Faktur (KSeF) pod numerem:</p>
                            <p style='font-size: 14px; font-family: monospace; background: #f5f5f5; padding: 10px; border-radius: 4px;'>
                                {sale.KsefNumber}
                            </p>
                            <p>Data rejestracji w KSeF: {sale.KsefAcquisitionDate?.ToString("yyyy-MM-dd HH:mm:ss") ?? "—"}</p>
                            <br/>
                            <p>Z poważaniem</p>
                            <hr style='margin-top: 30px; border: none; border-top: 1px solid #ccc;'/>
                            <p style='font-size: 11px; color: #666;'>
                                Ta wiadomość została wygenerowana automatycznie przez system ElraRix.
                            </p>
                        </body>
                        </html>";
                    bodyText = $@"Szanowni Państwo,

W załączniku przesyłamy fakturę nr {sale.InvoiceNumber}.

Faktura została zarejestrowana w Krajowym Systemie e-Faktur (KSeF) pod numerem:
{sale.KsefNumber}

Data rejestracji w KSeF: {sale.KsefAcquisitionDate?.ToString("yyyy-MM-dd HH:mm:ss") ?? "—"}

Z poważaniem

---
Ta wiadomość została wygenerowana automatycznie przez system ElraRix.";
                }

                // Utwórz żądanie wysłania maila
                var emailRequest = new EmailRequest
                {
                    ToEmail = buyerEmail,
                    Subject = subject,
                    BodyHtml = bodyHtml,
                    BodyText = bodyText,
                    Attachments = new List<EmailAttachment>
                    {
                        new EmailAttachment
                        {
                            // The attachment is the same HTML used for the preview, encoded as
                            // UTF-8 bytes and then Base64 for the request, with a text/html
                            // content type.
                            FileName = fileName,
                            ContentType = "text/html",
                            ContentBase64 = Convert.ToBase64String(htmlBytes)
                        }
                    },
                    Priority = EmailPriority.Normal
                };

                // Dodaj do kolejki
                var queuedEmailId = await EmailQueueService.EnqueueEmailAsync(emailRequest);

                // EnqueueEmailAsync only queues the message. The returned id is logged, and the
                // success text says the mail will be sent, not that it was delivered.
                Logger.LogInformation(
                    "Faktura {InvoiceNumber} dodana do kolejki email (ID: {EmailId})",
                    sale.InvoiceNumber, queuedEmailId);

                emailSuccessMessage = $"Faktura została dodana do kolejki wysyłki. Email zostanie wysłany na adres: {buyerEmail}";
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Błąd podczas wysyłania faktury {InvoiceNumber} emailem", sale.InvoiceNumber);
                // Any exception in the steps above ends up here, and its message is shown to the
                // user in the error banner.
                emailErrorMessage = $"Błąd podczas wysyłania: {ex.Message}";
            }
            finally
            {
                // Clearing the id in finally restores the button on every path, including the
                // early returns for a missing address or missing HTML.
                sendingEmailForId = null;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Sprawdza czy faktura może być wysłana emailem (ma XML i email nabywcy)
        /// </summary>
        private bool CanSendEmail(KsefSale sale)
        {
            // Nie można wysyłać faktur odrzuconych
            if (sale.ProcessingStatus == InvoiceProcessingStatus.Rejected)
                return false;

            // Wystarczy, że faktura ma XML z adresem email nabywcy
            if (string.IsNullOrWhiteSpace(sale.KsefXml))
                return false;

            // Rejected and XML-less invoices are refused before any parsing. Otherwise the answer
            // rests on GetBuyerEmailFromXml, so XML that cannot be parsed also gives false.
            var buyerEmail = GetBuyerEmailFromXml(sale.KsefXml);
            return !string.IsNullOrWhiteSpace(buyerEmail);
        }

        /// <summary>
        /// Starts the first load during initialization. The first render happens before the load
        /// completes, with sales still null.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // If this load throws, the exception is not caught inside LoadDataAsync.
            await LoadDataAsync();
        }

        /// <summary>
        /// Builds a query from the current filter fields and replaces sales with the result. The
        /// method does not call StateHasChanged; the re-render comes from the event handling or
        /// lifecycle that called it.
        /// </summary>
        private async Task LoadDataAsync()
        {
            // The context lives only for this call. "await using" disposes it when the method
            // ends, so the returned entities are no longer attached to a live context.
            await using var context = await DbFactory.CreateDbContextAsync();

            // Each filter adds a Where clause to the IQueryable, and all of them run together as
            // one database query at ToListAsync.
            var query = context.KsefSales.AsQueryable();

            // Filtr według statusu przetwarzania
            if (!string.IsNullOrEmpty(selectedProcessingStatus) &&
                Enum.TryParse<InvoiceProcessingStatus>(selectedProcessingStatus, out var status))
            {
                // An unparseable value leaves this filter off rather than matching nothing.
                query = query.Where(s => s.ProcessingStatus == status);
            }

            // Filtr według statusu KSeF
            if (!string.IsNullOrEmpty(selectedKsefStatus))
            {
                // The sentinel values are checked before the numeric parse. A value that is
                // neither sentinel and also fails short.TryParse adds no condition.
                if (selectedKsefStatus == "null")
                {
                    query = query.Where(s => s.KsefStatus == null);
                }
                else if (selectedKsefStatus == "error")
                {
                    // For example, rows with status 200 or no status are excluded, while rows with
                    // 301 or 500 are kept.
                    query = query.Where(s => s.KsefStatus != null && s.KsefStatus >= 300);
                }
                else if (short.TryParse(selectedKsefStatus, out var ksefStatus))
                {
                    // Exact match on the parsed short value.
                    query = query.Where(s => s.KsefStatus == ksefStatus);
                }
            }

            // Filtr filtry tekstowego
            if (!string.IsNullOrEmpty(searchText))
            {
                // The search text is trimmed and lowercased once, and each column is lowercased as
                // well. For example, "  AB " becomes "ab" and matches a buyer name containing "Ab"
                // or "aB".
                var search = searchText.Trim().ToLower();
                // Each column is null-checked before ToLower, so null columns are skipped. A row
                // matches if any of the five columns contains the text.
                query = query.Where(s =>
                    (s.InvoiceNumber != null && s.InvoiceNumber.ToLower().Contains(search)) ||
                    (s.BuyerName != null && s.BuyerName.ToLower().Contains(search)) ||
                    (s.BuyerVatId != null && s.BuyerVatId.ToLower().Contains(search)) ||
                    (s.KsefNumber != null && s.KsefNumber.ToLower().Contains(search)) ||
                    (s.KsefRefNumber != null && s.KsefRefNumber.ToLower().Contains(search)));
            }

            // Returns the newest records first by CreateTime. The whole filtered set is loaded,
            // with no row limit.
            sales = await query
                .OrderByDescending(s => s.CreateTime)
                .ToListAsync();

            
        }


        private void ShowDetails(KsefSale sale)
        {
            // Only stores the instance; there is no database read, so the dialog shows the data as
            // loaded, including the XML already in memory.
            selectedSale = sale;
        }

        private void CloseDetails()
        {
            // Clearing the selection removes the dialog on the next render.
            selectedSale = null;
        }

        /// <summary>
        /// Sprawdza czy faktura ma status końcowy błędu (Rejected), co umożliwia reset i ponowne wysłanie
        /// </summary>
        private bool CanResetStatus(KsefSale sale)
        {
            // Reset jest dostępny tylko dla statusów końcowych błędów
            return sale.ProcessingStatus == InvoiceProcessingStatus.Rejected ||
                   sale.ProcessingStatus == InvoiceProcessingStatus.Error ||
                   sale.ProcessingStatus == InvoiceProcessingStatus.VerificationError ||
                   (sale.KsefStatus.HasValue && sale.KsefStatus.Value >= 400);
        }

        /// <summary>
        /// Resetuje status faktury, przygotowując ją do ponownego wysłania
        /// </summary>
        private async Task ResetInvoiceStatus(KsefSale sale)
        {
            try
            {
                // Marks the row and clears old reset messages but requests no render here. The
                // spinner appears once the handler yields at its first await.
                resettingStatusForId = sale.IdKsefSale;
                resetSuccessMessage = null;
                resetErrorMessage = null;

                // A fresh context is used so the update is applied to a tracked copy loaded by
                // key, not to the list's own object.
                await using var context = await DbFactory.CreateDbContextAsync();
                
                // FindAsync looks the row up by primary key. A row deleted since the list was
                // loaded returns null.
                var invoiceToReset = await context.KsefSales.FindAsync(sale.IdKsefSale);

                // A missing row produces an error banner, and the early return still runs the
                // finally block.
                if (invoiceToReset == null)
                {
                    resetErrorMessage = $"Nie znaleziono faktury o ID {sale.IdKsefSale}";
                    emailErrorMessage = resetErrorMessage;
                    return;
                }

                // Resetuj status i dane KSeF do stanu New
                invoiceToReset.ProcessingStatus = InvoiceProcessingStatus.New;
                // Only processing status, KSeF status, error text, sent time, reference number,
                // session reference and hash are cleared. KsefNumber, the KSeF dates, the XML and
                // the UPO keep their values.
                invoiceToReset.KsefStatus = null;
                invoiceToReset.ErrorMessage = null;
                invoiceToReset.SentTime = null;
                invoiceToReset.KsefRefNumber = null;
                invoiceToReset.KsefSessionRefNumber = null;
                invoiceToReset.KsefInvoiceHash = null;
                
                // A single SaveChangesAsync writes all the changes. If it throws, the catch sets
                // an error banner and the local object below stays unchanged.
                await context.SaveChangesAsync();

                // Aktualizuj lokalny obiekt
                sale.ProcessingStatus = InvoiceProcessingStatus.New;
                // The same fields are set on the list's own object, so the table and an open
                // dialog show the reset without a reload. These assignments must stay in step with
                // the database assignments above.
                sale.KsefStatus = null;
                sale.ErrorMessage = null;
                sale.SentTime = null;
                sale.KsefRefNumber = null;
                sale.KsefSessionRefNumber = null;
                sale.KsefInvoiceHash = null;

                resetSuccessMessage = $"Status faktury {sale.InvoiceNumber} został zresetowany. Faktura jest gotowa do ponownego wysłania.";
                // The success text is copied into emailSuccessMessage because that is the field
                // the render shows.
                emailSuccessMessage = resetSuccessMessage;
            }
            catch (Exception ex)
            {
                resetErrorMessage = "Błąd podczas resetowania statusu: " + ex.Message;
                // The failure text, including the exception message, goes to the shared error
                // banner.
                emailErrorMessage = resetErrorMessage;
            }
            finally
            {
                // Always clears the spinner and requests a render, whether the reset succeeded,
                // found no row or failed.
                resettingStatusForId = null;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Maps each status to a Bootstrap background class. Rejected, Error and VerificationError
        /// share bg-danger, Accepted and Verified share bg-success, and any value outside the
        /// listed members gets a light badge with dark text.
        /// </summary>
        private string GetProcessingStatusBadgeClass(InvoiceProcessingStatus status)
        {
            return status switch
            {
                InvoiceProcessingStatus.New => "bg-info",
                InvoiceProcessingStatus.Sending => "bg-warning text-dark",
                InvoiceProcessingStatus.Sent => "bg-primary",
                InvoiceProcessingStatus.Accepted => "bg-success",
                InvoiceProcessingStatus.Rejected => "bg-danger",
                InvoiceProcessingStatus.Error => "bg-danger",
                InvoiceProcessingStatus.VerificationPending => "bg-secondary",
                InvoiceProcessingStatus.Verified => "bg-success",
                InvoiceProcessingStatus.VerificationError => "bg-danger",
                _ => "bg-light text-dark"
            };
        }

        /// <summary>
        /// Reads the KSeF status as HTTP-style code ranges. The tests run in ascending order, so
        /// each one needs only an upper bound.
        /// </summary>
        private string GetStatusBadgeClass(short? status)
        {
            // No status gives grey, which goes with the "N/A" text from FormatStatus.
            if (!status.HasValue)
                return "bg-secondary";

            // Zakresy statusów HTTP
            if (status.Value < 200)
                return "bg-info";      // 1xx - informacyjne
            // 200 is tested on its own before the general 2xx check, but both give bg-success, so
            // 200 and 204 look the same.
            if (status.Value == 200)
                return "bg-success";     // 200 - sukces
            if (status.Value < 300)
                return "bg-success";    // 2xx - sukces
            if (status.Value < 400)
                return "bg-warning text-dark"; // 3xx - przekierowanie
            // Everything from 400 up, such as 404 or 500, is red. A 302 hits the branch above and
            // is yellow, while 150 or any negative value is blue.
            return "bg-danger";              // 4xx/5xx - błąd
        }

        private string FormatStatus(short? status)
        {
            // Prints the number in decimal, or "N/A" when there is no status.
            return status?.ToString() ?? "N/A";
        }

        /// <summary>
        /// Date only, as yyyy-MM-dd; the dialog uses it for the invoice issue date.
        /// </summary>
        private string FormatDate(DateTime? dateTime)
        {
            return dateTime?.ToString("yyyy-MM-dd") ?? "—";
        }

        /// <summary>
        /// Null gives an em dash, so date cells with no value show a dash instead of staying empty.
        /// </summary>
        private string FormatDateTime(DateTime? dateTime)
        {
            return dateTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? "—";
        }

        /// <summary>
        /// Overload for non-nullable values, with the same format and no null case.
        /// </summary>
        private string FormatDateTime(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
