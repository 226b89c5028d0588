/*
 * Blazor page at /processing-errors that lists stored invoice processing error records, with the
 * markup built by hand in BuildRenderTree instead of Razor. Three select filters and a refresh
 * button feed LoadDataAsync, which queries a fresh context from the factory and replaces the
 * errors list. The render tree then shows a loading note, an empty-state alert or a table, with
 * one row per record drawn by RenderErrorRow. Clicking a row's details button sets selectedError,
 * and the same render pass then appends a modal. Acknowledge and delete each open their own
 * context, save, reload the list and close the modal when it shows the affected record.
 */
using ElraRix.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;

namespace ElraRix.Shared.Pages;

[Route("/processing-errors")]
public class ProcessingErrors : ComponentBase
{
    /// <summary>
    /// Null until the first LoadDataAsync finishes. The render tree shows the loading text for null
    /// and the no-errors alert for an empty list.
    /// </summary>
    private List<KsefInvoiceProcessingError>? errors;
    /// <summary>
    /// Distinct source values for the source dropdown. LoadSourceTypesAsync fills it once during
    /// initialization and later reloads do not refresh it, so it reflects the records present at
    /// first load.
    /// </summary>
    private List<string> sourceTypes = new();
    /// <summary>
    /// When non-null, BuildRenderTree appends the details modal for this record. ShowErrorDetails
    /// sets it and CloseErrorDetails clears it.
    /// </summary>
    private KsefInvoiceProcessingError? selectedError;
    /// <summary>
    /// An empty string means no source filter, and it matches the value of the first option in the
    /// source select.
    /// </summary>
    private string selectedSourceType = "";
    /// <summary>
    /// Only "acknowledged" and "unacknowledged" add a query condition. "all" or any other value
    /// leaves acknowledgement unfiltered.
    /// </summary>
    private string acknowledgedFilter = "all";
    /// <summary>
    /// Empty means every severity. Otherwise it is compared for exact equality with the stored
    /// Severity, so the option values must match the stored text.
    /// </summary>
    private string selectedSeverity = "";

    /// <summary>
    /// Used only by DeleteError, to show the browser's confirm dialog.
    /// </summary>
    [Inject]
    private Microsoft.JSInterop.IJSRuntime JSRuntime { get; set; } = default!;

    /// <summary>
    /// A factory, so each load, acknowledge and delete gets its own short-lived context that is
    /// disposed when that method ends.
    /// </summary>
    [Inject]
    private IDbContextFactory<KsefDbContext> DbFactory { get; set; } = default!;

    /// <summary>
    /// Builds the page in a fixed order: title, filter row, the error list in one of three states,
    /// and the modal if a record is selected. Sequence numbers are literal constants, using 100 to
    /// 156 for rows and 200 onward for the modal, so the diff can match the same positions between
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Invoice Processing Errors")));
        builder.CloseComponent();

        builder.AddMarkupContent(3, "<h1>Błędy przetwarzania faktur</h1>\n");
        builder.AddMarkupContent(4, "<p>Lista błędów podczas przetwarzania plików faktur.</p>\n");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "mb-3");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "row");

        // Source filter
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "col-md-3");
        builder.AddMarkupContent(11, "<label for=\"sourceFilter\" class=\"form-label\">Źródło:</label>");
        builder.OpenElement(12, "select");
        builder.AddAttribute(13, "id", "sourceFilter");
        builder.AddAttribute(14, "class", "form-select");
        // FormatValue, the onchange binder and SetUpdatesAttributeName below form the usual
        // two-way bind pattern. They tell the renderer that the handler changes the value
        // attribute, which keeps the DOM select in step.
        builder.AddAttribute(15, "value", BindConverter.FormatValue(selectedSourceType));
        // Changing the selection stores the new value and reloads the list immediately; there is
        // no separate apply step.
        builder.AddAttribute(16, "onchange", CreateFilterBinder(value => selectedSourceType = value));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(17, "option");
        builder.AddAttribute(18, "value", "");
        builder.AddContent(19, "Wszystkie");
        builder.CloseElement();
        // Adds one option per loaded source. Until LoadSourceTypesAsync completes, this loop adds
        // nothing and only the all option appears.
        foreach (var sourceType in sourceTypes)
        {
            builder.OpenElement(20, "option");
            builder.AddAttribute(21, "value", sourceType);
            builder.AddContent(22, sourceType);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        // Acknowledged status filter
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "col-md-3");
        builder.AddMarkupContent(25, "<label for=\"acknowledgedFilter\" class=\"form-label\">Status:</label>");
        builder.OpenElement(26, "select");
        builder.AddAttribute(27, "id", "acknowledgedFilter");
        builder.AddAttribute(28, "class", "form-select");
        builder.AddAttribute(29, "value", BindConverter.FormatValue(acknowledgedFilter));
        builder.AddAttribute(30, "onchange", CreateFilterBinder(value => acknowledgedFilter = value));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(31, "option");
        builder.AddAttribute(32, "value", "all");
        builder.AddContent(33, "Wszystkie");
        builder.CloseElement();
        builder.OpenElement(34, "option");
        builder.AddAttribute(35, "value", "unacknowledged");
        builder.AddContent(36, "Niepotwierdzono");
        builder.CloseElement();
        builder.OpenElement(37, "option");
        builder.AddAttribute(38, "value", "acknowledged");
        builder.AddContent(39, "Potwierdzono");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Severity filter
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "col-md-3");
        builder.AddMarkupContent(42, "<label for=\"severityFilter\" class=\"form-label\">Dotkliwość:</label>");
        builder.OpenElement(43, "select");
        builder.AddAttribute(44, "id", "severityFilter");
        builder.AddAttribute(45, "class", "form-select");
        builder.AddAttribute(46, "value", BindConverter.FormatValue(selectedSeverity));
        builder.AddAttribute(47, "onchange", CreateFilterBinder(value => selectedSeverity = value));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(48, "option");
        builder.AddAttribute(49, "value", "");
        builder.AddContent(50, "Wszystkie");
        builder.CloseElement();
        builder.OpenElement(51, "option");
        // These option values go unchanged into the severity query, while GetSeverityBadgeClass
        // colours them case-insensitively.
        builder.AddAttribute(52, "value", "Error");
        builder.AddContent(53, "Error");
        builder.CloseElement();
        builder.OpenElement(54, "option");
        builder.AddAttribute(55, "value", "Warning");
        builder.AddContent(56, "Warning");
        builder.CloseElement();
        builder.OpenElement(57, "option");
        builder.AddAttribute(58, "value", "Critical");
        builder.AddContent(59, "Critical");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Refresh button
        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "col-md-3 d-flex align-items-end");
        builder.OpenElement(62, "button");
        builder.AddAttribute(63, "class", "btn btn-primary w-100");
        // Reloads with the current filter values. It does not refresh sourceTypes.
        builder.AddAttribute(64, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadDataAsync));
        builder.AddMarkupContent(65, "<i class=\"bi bi-arrow-clockwise\"></i> Odśwież");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        // Null means the initial load has not finished yet.
        if (errors == null)
        {
            builder.AddMarkupContent(66, "<p><em>Ładowanie...</em></p>");
        }
        else if (!errors.Any())
        {
            builder.AddMarkupContent(67, "<div class=\"alert alert-info\"><i class=\"bi bi-info-circle\"></i> Brak błędów do wyświetlenia.</div>");
        }
        else
        {
            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "mb-2");
            builder.OpenElement(70, "span");
            builder.AddAttribute(71, "class", "text-muted");
            builder.AddContent(72, "Znaleziono błędów: ");
            builder.OpenElement(73, "strong");
            // Shows the number of records after filtering, not the total stored.
            builder.AddContent(74, errors.Count);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "table-responsive");
            builder.OpenElement(77, "table");
            builder.AddAttribute(78, "class", "table table-striped table-hover");
            builder.AddMarkupContent(79,
                "<thead><tr>" +
                "<th style=\"width: 5%\">ID</th>" +
                "<th style=\"width: 10%\">Data i czas</th>" +
                "<th style=\"width: 8%\">Źródło</th>" +
                "<th style=\"width: 12%\">Plik</th>" +
                "<th style=\"width: 28%\">Komunikat błędu</th>" +
                "<th style=\"width: 8%\">Dotkliwość</th>" +
                "<th style=\"width: 10%\">Status</th>" +
                "<th style=\"width: 19%; min-width: 180px;\">Akcje</th>" +
                "</tr></thead>");
            builder.OpenElement(80, "tbody");
            // Rows keep the query's order, newest ErrorTime first.
            foreach (var error in errors)
            {
                RenderErrorRow(builder, error);
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // The modal is rendered after the list in the same tree, so it overlays the table only
        // while a record is selected.
        if (selectedError != null)
        {
            // Copied into a local so the lambdas below keep this record even if selectedError is
            // changed or cleared before they run, for example by CloseErrorDetails.
            var current = selectedError;

            builder.OpenElement(200, "div");
            // The modal is displayed only by these classes and the inline backdrop colour while
            // selectedError is set. No Bootstrap JavaScript is involved, so closing means clearing
            // selectedError.
            builder.AddAttribute(201, "class", "modal fade show d-block");
            builder.AddAttribute(202, "tabindex", "-1");
            builder.AddAttribute(203, "style", "background-color: rgba(0,0,0,0.5);");
            builder.OpenElement(204, "div");
            builder.AddAttribute(205, "class", "modal-dialog modal-lg modal-dialog-scrollable");
            builder.OpenElement(206, "div");
            builder.AddAttribute(207, "class", "modal-content");

            // Header
            builder.OpenElement(208, "div");
            builder.AddAttribute(209, "class", "modal-header");
            builder.OpenElement(210, "h5");
            builder.AddAttribute(211, "class", "modal-title");
            builder.AddContent(212, "Szczegóły błędu #");
            builder.AddContent(213, current.Id);
            builder.CloseElement();
            builder.OpenElement(214, "button");
            builder.AddAttribute(215, "type", "button");
            builder.AddAttribute(216, "class", "btn-close");
            // Both the close cross and the footer's Zamknij button only clear selectedError. Note
            // edits typed in the textarea stay on the in-memory record and are not saved.
            builder.AddAttribute(217, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseErrorDetails));
            builder.CloseElement();
            builder.CloseElement();

            // Body
            builder.OpenElement(218, "div");
            builder.AddAttribute(219, "class", "modal-body");
            builder.OpenElement(220, "dl");
            builder.AddAttribute(221, "class", "row");

            builder.AddMarkupContent(222, "<dt class=\"col-sm-3\">Data i czas:</dt>");
            builder.OpenElement(223, "dd");
            builder.AddAttribute(224, "class", "col-sm-9");
            builder.AddContent(225, current.ErrorTime.ToString("yyyy-MM-dd HH:mm:ss"));
            builder.CloseElement();

            builder.AddMarkupContent(226, "<dt class=\"col-sm-3\">Źródło:</dt>");
            builder.OpenElement(227, "dd");
            builder.AddAttribute(228, "class", "col-sm-9");
            builder.AddContent(229, current.SourceType);
            builder.CloseElement();

            builder.AddMarkupContent(230, "<dt class=\"col-sm-3\">Plik:</dt>");
            builder.OpenElement(231, "dd");
            builder.AddAttribute(232, "class", "col-sm-9");
            builder.AddContent(233, current.FileName);
            builder.CloseElement();

            // The path row, and below it the details and notes rows, are emitted only when their
            // text is non-empty.
            if (!string.IsNullOrEmpty(current.FilePath))
            {
                builder.AddMarkupContent(234, "<dt class=\"col-sm-3\">Ścieżka:</dt>");
                builder.OpenElement(235, "dd");
                builder.AddAttribute(236, "class", "col-sm-9");
                builder.OpenElement(237, "small");
                builder.AddAttribute(238, "class", "text-break");
                builder.AddContent(239, current.FilePath);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.AddMarkupContent(240, "<dt class=\"col-sm-3\">Dotkliwość:</dt>");
            builder.OpenElement(241, "dd");
            builder.AddAttribute(242, "class", "col-sm-9");
            builder.OpenElement(243, "span");
            builder.AddAttribute(244, "class", "badge " + GetSeverityBadgeClass(current.Severity));
            // A null severity shows N/A and gets the grey badge from GetSeverityBadgeClass.
            builder.AddContent(245, current.Severity ?? "N/A");
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(246, "<dt class=\"col-sm-3\">Status:</dt>");
            builder.OpenElement(247, "dd");
            builder.AddAttribute(248, "class", "col-sm-9");
            if (current.IsAcknowledged)
            {
                builder.OpenElement(249, "span");
                builder.AddAttribute(250, "class", "badge bg-success");
                builder.AddContent(251, "Potwierdzono ");
                // If AcknowledgedAt is null, the badge shows only the word and its trailing space.
                builder.AddContent(252, current.AcknowledgedAt?.ToString("yyyy-MM-dd HH:mm:ss"));
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(253, "<span class=\"badge bg-warning text-dark\">Niepotwierdzono</span>");
            }
            builder.CloseElement();

            builder.AddMarkupContent(254, "<dt class=\"col-sm-3\">Komunikat błędu:</dt>");
            builder.OpenElement(255, "dd");
            builder.AddAttribute(256, "class", "col-sm-9");
            builder.OpenElement(257, "div");
            builder.AddAttribute(258, "class", "alert alert-danger");
            builder.OpenElement(259, "pre");
            builder.AddAttribute(260, "class", "mb-0");
            builder.AddContent(261, current.ErrorMessage);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (!string.IsNullOrEmpty(current.ErrorDetails))
            {
                builder.AddMarkupContent(262, "<dt class=\"col-sm-3\">Szczegóły:</dt>");
                builder.OpenElement(263, "dd");
                builder.AddAttribute(264, "class", "col-sm-9");
                builder.OpenElement(265, "div");
                builder.AddAttribute(266, "class", "alert alert-secondary");
                builder.OpenElement(267, "pre");
                builder.AddAttribute(268, "class", "mb-0");
                builder.AddAttribute(269, "style", "max-height: 300px; overflow-y: auto;");
                builder.AddContent(270, current.ErrorDetails);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            if (!string.IsNullOrEmpty(current.Notes))
            {
                builder.AddMarkupContent(271, "<dt class=\"col-sm-3\">Notatki:</dt>");
                builder.OpenElement(272, "dd");
                builder.AddAttribute(273, "class", "col-sm-9");
                builder.AddContent(274, current.Notes);
                builder.CloseElement();
            }

            builder.CloseElement();

            // Notes are editable only for unacknowledged records. Acknowledged ones show their
            // stored notes read-only in the list above.
            if (!current.IsAcknowledged)
            {
                builder.OpenElement(275, "div");
                builder.AddAttribute(276, "class", "mb-3");
                builder.AddMarkupContent(277, "<label class=\"form-label\">Notatki:</label>");
                builder.OpenElement(278, "textarea");
                builder.AddAttribute(279, "class", "form-control");
                builder.AddAttribute(280, "rows", "3");
                builder.AddAttribute(281, "value", BindConverter.FormatValue(current.Notes));
                // Edits are written straight onto the in-memory record shown in the modal, not to
                // the database. They reach the database only when AcknowledgeError copies Notes
                // from this object.
                builder.AddAttribute(282, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => current.Notes = value, current.Notes));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();

            // Footer
            builder.OpenElement(283, "div");
            builder.AddAttribute(284, "class", "modal-footer");
            if (!current.IsAcknowledged)
            {
                builder.OpenElement(285, "button");
                builder.AddAttribute(286, "type", "button");
                builder.AddAttribute(287, "class", "btn btn-success");
                // Passes the captured record, so its edited Notes are what gets saved.
                builder.AddAttribute(288, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AcknowledgeError(current)));
                builder.AddMarkupContent(289, "<i class=\"bi bi-check-circle\"></i> Potwierdź");
                builder.CloseElement();
            }
            builder.OpenElement(290, "button");
            builder.AddAttribute(291, "type", "button");
            builder.AddAttribute(292, "class", "btn btn-secondary");
            builder.AddAttribute(293, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseErrorDetails));
            builder.AddContent(294, "Zamknij");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Emits one table row. The sequence numbers repeat for every record, which is the usual
    /// pattern for elements produced in a loop, and the button lambdas capture this record
    /// instance.
    /// </summary>
    private void RenderErrorRow(RenderTreeBuilder builder, KsefInvoiceProcessingError error)
    {
        builder.OpenElement(100, "tr");
        // Acknowledged rows are greyed with table-secondary; other rows get an empty class.
        builder.AddAttribute(101, "class", error.IsAcknowledged ? "table-secondary" : "");

        builder.OpenElement(102, "td");
        builder.AddContent(103, error.Id);
        builder.CloseElement();

        builder.OpenElement(104, "td");
        builder.AddContent(105, error.ErrorTime.ToString("yyyy-MM-dd HH:mm:ss"));
        builder.CloseElement();

        builder.OpenElement(106, "td");
        builder.OpenElement(107, "span");
        builder.AddAttribute(108, "class", "badge bg-info");
        builder.AddContent(109, error.SourceType);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(110, "td");
        builder.OpenElement(111, "small");
        builder.AddAttribute(112, "class", "text-break");
        // The full path appears as a hover tooltip, while only the file name is shown in the cell.
        builder.AddAttribute(113, "title", error.FilePath);
        builder.AddContent(114, error.FileName);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(115, "td");
        builder.OpenElement(116, "div");
        builder.AddAttribute(117, "class", "error-message-cell");
        // Messages longer than 100 characters are cut. A 150-character message shows its first 100
        // characters, an ellipsis and a link that opens the modal with the full text. A message of
        // exactly 100 characters is shown whole.
        if (error.ErrorMessage.Length > 100)
        {
            builder.OpenElement(118, "span");
            builder.AddContent(119, error.ErrorMessage.Substring(0, 100));
            builder.AddContent(120, "...");
            builder.CloseElement();
            builder.OpenElement(121, "button");
            builder.AddAttribute(122, "class", "btn btn-link btn-sm p-0 ms-1");
            builder.AddAttribute(123, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowErrorDetails(error)));
            builder.AddContent(124, "więcej");
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(125, "span");
            builder.AddContent(126, error.ErrorMessage);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(127, "td");
        builder.OpenElement(128, "span");
        builder.AddAttribute(129, "class", "badge " + GetSeverityBadgeClass(error.Severity));
        builder.AddContent(130, error.Severity ?? "N/A");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(131, "td");
        if (error.IsAcknowledged)
        {
            builder.OpenElement(132, "span");
            builder.AddAttribute(133, "class", "badge bg-success");
            // The tooltip time stops at minutes, unlike the seconds shown in the modal. A null
            // AcknowledgedAt leaves just the word and a space.
            builder.AddAttribute(134, "title", "Potwierdzono " + error.AcknowledgedAt?.ToString("yyyy-MM-dd HH:mm"));
            builder.AddMarkupContent(135, "<i class=\"bi bi-check-circle\"></i> Potwierdzono");
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(136, "<span class=\"badge bg-warning text-dark\"><i class=\"bi bi-exclamation-circle\"></i> Nowe</span>");
        }
        builder.CloseElement();

        builder.OpenElement(137, "td");
        builder.AddAttribute(138, "style", "white-space: nowrap;");
        builder.OpenElement(139, "div");
        builder.AddAttribute(140, "class", "btn-group");
        builder.AddAttribute(141, "role", "group");

        builder.OpenElement(142, "button");
        builder.AddAttribute(143, "class", "btn btn-sm btn-outline-primary");
        builder.AddAttribute(144, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowErrorDetails(error)));
        builder.AddAttribute(145, "title", "Szczegóły");
        builder.AddMarkupContent(146, "<i class=\"bi bi-eye\"></i><span class=\"d-none d-lg-inline ms-1\">Szczegóły</span>");
        builder.CloseElement();

        // Acknowledge is offered only while the record is unacknowledged. The details and delete
        // buttons are always present.
        if (!error.IsAcknowledged)
        {
            builder.OpenElement(147, "button");
            builder.AddAttribute(148, "class", "btn btn-sm btn-outline-success");
            builder.AddAttribute(149, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AcknowledgeError(error)));
            builder.AddAttribute(150, "title", "Potwierdź");
            builder.AddMarkupContent(151, "<i class=\"bi bi-check\"></i><span class=\"d-none d-lg-inline ms-1\">Potwierdź</span>");
            builder.CloseElement();
        }

        builder.OpenElement(152, "button");
        builder.AddAttribute(153, "class", "btn btn-sm btn-outline-danger");
        builder.AddAttribute(154, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteError(error)));
        builder.AddAttribute(155, "title", "Usuń");
        // The delete label hides below the xl breakpoint, while the other labels hide below lg.
        builder.AddMarkupContent(156, "<i class=\"bi bi-trash\"></i><span class=\"d-none d-xl-inline ms-1\">Usuń</span>");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Wraps a field setter into an onchange callback. It stores the select's value, or an empty
    /// string when the value is null, then reloads the list with all current filters. Creating it
    /// through the factory with this as receiver lets the component re-render after the async
    /// handler completes.
    /// </summary>
    private EventCallback<ChangeEventArgs> CreateFilterBinder(Action<string> setter)
    {
        return EventCallback.Factory.Create<ChangeEventArgs>(this, async args =>
        {
            setter(args.Value?.ToString() ?? "");
            await LoadDataAsync();
        });
    }

    /// <summary>
    /// Loads the filtered list before the source options. Both run once, when the component is
    /// first initialized.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadDataAsync();
        await LoadSourceTypesAsync();
    }

    /// <summary>
    /// Builds the query from the three filter fields, combining the conditions with AND, and
    /// replaces errors with the result. For example, source "X", status "unacknowledged" and
    /// severity "" return rows where SourceType is X and IsAcknowledged is false, with any
    /// severity, newest first.
    /// </summary>
    private async Task LoadDataAsync()
    {
        // Creates a new context per call and disposes it when the method returns. The returned
        // entities are not tracked by any live context afterwards.
        using var context = await DbFactory.CreateDbContextAsync();

        var query = context.KsefInvoiceProcessingErrors.AsQueryable();

        // Filter by source type
        if (!string.IsNullOrEmpty(selectedSourceType))
        {
            // EF Core translates the captured field into a query parameter and reads its value
            // when the query executes.
            query = query.Where(e => e.SourceType == selectedSourceType);
        }

        // Filter by acknowledged status
        if (acknowledgedFilter == "acknowledged")
        {
            query = query.Where(e => e.IsAcknowledged);
        }
        else if (acknowledgedFilter == "unacknowledged")
        {
            query = query.Where(e => !e.IsAcknowledged);
        }

        // Filter by severity
        if (!string.IsNullOrEmpty(selectedSeverity))
        {
            query = query.Where(e => e.Severity == selectedSeverity);
        }

        // Order by error time descending
        query = query.OrderByDescending(e => e.ErrorTime);

        // Assigning a new list replaces the previous one. If selectedError is set, it still points
        // to an instance from the earlier list.
        errors = await query.ToListAsync();
    }

    /// <summary>
    /// Takes the distinct SourceType values across all records, ignoring the current filters, and
    /// sorts them in the database's ordering.
    /// </summary>
    private async Task LoadSourceTypesAsync()
    {
        using var context = await DbFactory.CreateDbContextAsync();

        sourceTypes = await context.KsefInvoiceProcessingErrors
            .Select(e => e.SourceType)
            .Distinct()
            .OrderBy(s => s)
            .ToListAsync();
    }

    private void ShowErrorDetails(KsefInvoiceProcessingError error)
    {
        selectedError = error;
    }

    private void CloseErrorDetails()
    {
        selectedError = null;
    }

    /// <summary>
    /// Loads the record by key in a new context, marks it acknowledged with local DateTime.Now, and
    /// copies Notes from the passed instance, which carries any edits from the modal textarea. If
    /// the record no longer exists, nothing is saved, the list is not reloaded and the modal stays
    /// open.
    /// </summary>
    private async Task AcknowledgeError(KsefInvoiceProcessingError error)
    {
        using var context = await DbFactory.CreateDbContextAsync();

        var trackedError = await context.KsefInvoiceProcessingErrors.FindAsync(error.Id);
        if (trackedError != null)
        {
            trackedError.IsAcknowledged = true;
            trackedError.AcknowledgedAt = DateTime.Now;
            trackedError.Notes = error.Notes;

            await context.SaveChangesAsync();
            // The reload makes the row show its new status, and the row drops out if the
            // unacknowledged filter is active.
            await LoadDataAsync();

            // Close modal if it's showing this error
            if (selectedError?.Id == error.Id)
            {
                CloseErrorDetails();
            }
        }
    }

    private async Task DeleteError(KsefInvoiceProcessingError error)
    {
        // Uses the browser's window.confirm with the file name and error time. Cancelling returns
        // false and leaves everything unchanged.
        var confirmed = await JSRuntime.InvokeAsync<bool>(
            "confirm",
            $"Czy na pewno chcesz usunąć ten błąd?\n\nPlik: {error.FileName}\nData: {error.ErrorTime:yyyy-MM-dd HH:mm:ss}");

        if (!confirmed)
            return;

        using var context = await DbFactory.CreateDbContextAsync();

        // Fetched by Id in this context so Remove acts on a tracked entity. If the record is
        // already gone, there is no save and no reload.
        var trackedError = await context.KsefInvoiceProcessingErrors.FindAsync(error.Id);
        if (trackedError != null)
        {
            context.KsefInvoiceProcessingErrors.Remove(trackedError);
            await context.SaveChangesAsync();
            await LoadDataAsync();

            // Close modal if it's showing this error
            if (selectedError?.Id == error.Id)
            {
                CloseErrorDetails();
            }
        }
    }

    /// <summary>
    /// Maps severity to Bootstrap badge classes case-insensitively through ToLower. For example,
    /// "Critical" becomes "critical" and gets bg-danger, the same as error. Null passes through the
    /// null-conditional as null, matches no pattern and, like unknown values, yields bg-secondary.
    /// </summary>
    private string GetSeverityBadgeClass(string? severity)
    {
        return severity?.ToLower() switch
        {
            "critical" => "bg-danger",
            "error" => "bg-danger",
            "warning" => "bg-warning text-dark",
            "info" => "bg-info",
            _ => "bg-secondary"
        };
    }
}
