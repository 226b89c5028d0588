/*
 * Renders an administration page for an email queue and its archive at /email-queue, building the
 * render tree by hand in code rather than from markup. All state lives in private fields: the rows
 * of the selected status tab, the archive rows, the per-status counts, the active tab key, a
 * loading flag and two alert messages. On initialization it loads the counts and then the pending
 * tab. Clicking a tab calls LoadTabAsync or LoadArchivedAsync, which fetch through
 * IEmailQueueService and rewrite those fields. BuildRenderTree only reads the fields, so each
 * change appears through the re-render Blazor runs after lifecycle methods and event handlers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ElraRix.Data;
using ElraRix.WorkerLib.Email.Services;

namespace ElraRix.Shared.Pages;

/// <summary>
/// The route makes this component a routable page. It takes no parameters, so all displayed data
/// comes from the injected service.
/// </summary>
[Route("/email-queue")]
public class EmailQueue : ComponentBase
{
    [Inject]
    private NavigationManager? NavigationManager { get; set; }
    /// <summary>
    /// Every load and the archive cleanup go through this service. The injector sets it before
    /// OnInitializedAsync runs, which is why the property can start as null! without a null check.
    /// </summary>
    [Inject]
    private IEmailQueueService EmailQueueService { get; set; } = null!;

    /// <summary>
    /// Rows for the current status tab. Each tab load replaces the list rather than appending to
    /// it, and it is rendered only while activeTab is not "archived".
    /// </summary>
    private List<ElraRix.Data.EmailQueue> emailQueue = new();
    /// <summary>
    /// Rows for the archive tab. LoadArchivedAsync replaces the list, and it is rendered only while
    /// activeTab is "archived".
    /// </summary>
    private List<EmailArchive> archivedEmails = new();
    /// <summary>
    /// Starts true so the first render, which can happen while OnInitializedAsync is still
    /// awaiting, shows the spinner instead of the empty-list notice.
    /// </summary>
    private bool isLoading = true;
    /// <summary>
    /// Shown as a dismissible alert above the tabs whenever it is non-empty. The loaders reset it
    /// to null before fetching, so an old error does not linger after a new load.
    /// </summary>
    private string? errorMessage;
    /// <summary>
    /// Set only by CleanupArchive after its cleanup call returns. It is cleared by its close button
    /// or at the start of the next cleanup.
    /// </summary>
    private string? successMessage;
    /// <summary>
    /// Counts shown in the status tab labels. LoadCountsAsync refreshes them, and opening the
    /// archive tab leaves them unchanged.
    /// </summary>
    private int pendingCount;
    private int sendingCount;
    private int failedCount;
    /// <summary>
    /// Key of the selected tab: "pending", "sending", "failed" or "archived". It decides both which
    /// tab link gets the active class and which body BuildRenderTree emits.
    /// </summary>
    private string activeTab = "pending";

    /// <summary>
    /// Emits the whole page in one pass from the state fields. Each integer passed to the builder
    /// is a sequence number that Blazor uses to match nodes between renders. Each number should
    /// stay a fixed literal tied to its call's position in the code, so a newly inserted element
    /// needs new unused numbers. Inside the loops the same numbers repeat for every row, and rows
    /// are matched by position because no key is set.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // PageTitle receives its text as a ChildContent render fragment, and the lambda's builder
        // has its own sequence numbering.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(2, "Kolejka Email")));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n\r\n");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "container-fluid");
        builder.AddMarkupContent(6, "<h3>Kolejka i Archiwum Email</h3>");

        // The error alert renders only for a non-empty message. AddContent text-encodes the
        // message, so exception text is shown as text and not parsed as markup.
        if (!string.IsNullOrEmpty(errorMessage))
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "alert alert-danger alert-dismissible fade show");
            builder.AddAttribute(9, "role", "alert");
            builder.AddContent(10, errorMessage);
            builder.AddMarkupContent(11, "\r\n            ");
            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "type", "button");
            builder.AddAttribute(14, "class", "btn-close");
            // The handler only nulls the field. Because the callback is created with this as
            // receiver, Blazor re-renders the component after it runs, and that re-render removes
            // the alert.
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { errorMessage = null; }));
            builder.CloseElement();
            builder.CloseElement();
        }

        // The success alert mirrors the error alert with its own sequence numbers, so both alerts
        // can appear together.
        if (!string.IsNullOrEmpty(successMessage))
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "alert alert-success alert-dismissible fade show");
            builder.AddAttribute(18, "role", "alert");
            builder.AddContent(19, successMessage);
            builder.AddMarkupContent(20, "\r\n            ");
            builder.OpenElement(21, "button");
            builder.AddAttribute(22, "type", "button");
            builder.AddAttribute(23, "class", "btn-close");
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { successMessage = null; }));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(25, "ul");
        builder.AddAttribute(26, "class", "nav nav-tabs mb-3");
        builder.AddAttribute(27, "role", "tablist");

        builder.OpenElement(28, "li");
        builder.AddAttribute(29, "class", "nav-item");
        builder.AddAttribute(30, "role", "presentation");
        builder.OpenElement(31, "button");
        // A tab link gets the active class when activeTab equals its key. The other links get only
        // a trailing space after nav-link.
        builder.AddAttribute(32, "class", "nav-link " + (activeTab == "pending" ? "active" : ""));
        builder.AddAttribute(33, "type", "button");
        // The handler returns LoadTabAsync's task. Blazor therefore re-renders when the task first
        // yields, showing the spinner because isLoading was set before the await, and again when
        // the task completes.
        builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LoadTabAsync("pending")));
        builder.AddMarkupContent(35, "<i class=\"bi bi-clock-history\"></i> Oczekujące (");
        // The count sits between two raw markup pieces that open and close the parentheses around
        // it.
        builder.AddContent(36, pendingCount);
        builder.AddMarkupContent(37, ")\r\n            ");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(38, "\r\n        ");

        builder.OpenElement(39, "li");
        builder.AddAttribute(40, "class", "nav-item");
        builder.AddAttribute(41, "role", "presentation");
        builder.OpenElement(42, "button");
        builder.AddAttribute(43, "class", "nav-link " + (activeTab == "sending" ? "active" : ""));
        builder.AddAttribute(44, "type", "button");
        builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LoadTabAsync("sending")));
        builder.AddMarkupContent(46, "<i class=\"bi bi-send-fill\"></i> W trakcie wysyłki (");
        builder.AddContent(47, sendingCount);
        builder.AddMarkupContent(48, ")\r\n            ");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(49, "\r\n        ");

        builder.OpenElement(50, "li");
        builder.AddAttribute(51, "class", "nav-item");
        builder.AddAttribute(52, "role", "presentation");
        builder.OpenElement(53, "button");
        builder.AddAttribute(54, "class", "nav-link " + (activeTab == "failed" ? "active" : ""));
        builder.AddAttribute(55, "type", "button");
        builder.AddAttribute(56, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LoadTabAsync("failed")));
        builder.AddMarkupContent(57, "<i class=\"bi bi-exclamation-triangle-fill\"></i> Nieudane (");
        builder.AddContent(58, failedCount);
        builder.AddMarkupContent(59, ")\r\n            ");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(60, "\r\n        ");

        builder.OpenElement(61, "li");
        builder.AddAttribute(62, "class", "nav-item");
        builder.AddAttribute(63, "role", "presentation");
        builder.OpenElement(64, "button");
        builder.AddAttribute(65, "class", "nav-link " + (activeTab == "archived" ? "active" : ""));
        builder.AddAttribute(66, "type", "button");
        // The archive tab shows no count. It routes to LoadArchivedAsync, which does not refresh
        // the status counts.
        builder.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LoadArchivedAsync()));
        builder.AddMarkupContent(68, "<i class=\"bi bi-archive-fill\"></i> Archiwum\r\n            ");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Exactly one body is shown: the spinner while loading, the queue table for the three
        // status tabs, or the archive view. Each empty notice depends only on whether the matching
        // list is empty.
        if (isLoading)
        {
            builder.AddMarkupContent(69, "<div class=\"text-center\"><div class=\"spinner-border\" role=\"status\"><span class=\"visually-hidden\">Ładowanie...</span></div></div>");
        }
        else if (activeTab != "archived")
        {
            if (!emailQueue.Any())
            {
                builder.AddMarkupContent(70, "<div class=\"alert alert-info\"><i class=\"bi bi-info-circle\"></i> Brak maili w tym statusie.\r\n                </div>");
            }
            else
            {
                builder.OpenElement(71, "div");
                builder.AddAttribute(72, "class", "table-responsive");
                builder.OpenElement(73, "table");
                builder.AddAttribute(74, "class", "table table-striped table-hover");
                // The header has ten columns. The loop below must emit its ten cells in the same
                // order, or values will appear under the wrong headings.
                builder.AddMarkupContent(75, "<thead><tr><th>Status</th>\r\n                                <th>Priorytet</th>\r\n                                <th>Do</th>\r\n                                <th>Temat</th>\r\n                                <th>Próby</th>\r\n                                <th>Utworzono</th>\r\n                                <th>Zaplanowano</th>\r\n                                <th>Ostatnia próba</th>\r\n                                <th>Następna próba</th>\r\n                                <th>Błąd</th></tr></thead>\r\n                        ");
                builder.OpenElement(76, "tbody");
                // Each email becomes one row. Addresses, subjects and errors go through
                // AddContent, so they are rendered as encoded text.
                foreach (var email in emailQueue)
                {
                    builder.OpenElement(77, "tr");

                    builder.OpenElement(78, "td");
                    builder.OpenElement(79, "span");
                    // The helper returns a Bootstrap colour suffix that is appended to bg-. An
                    // unlisted status still yields a valid class through the helper's fallback.
                    builder.AddAttribute(80, "class", "badge bg-" + GetStatusBadgeColor(email.Status));
                    builder.AddContent(81, GetStatusName(email.Status));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(82, "\r\n                                    ");

                    builder.OpenElement(83, "td");
                    builder.OpenElement(84, "span");
                    builder.AddAttribute(85, "class", "badge bg-" + GetPriorityBadgeColor(email.Priority));
                    builder.AddContent(86, GetPriorityName(email.Priority));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(87, "\r\n                                    ");

                    builder.OpenElement(88, "td");
                    builder.OpenElement(89, "small");
                    builder.AddContent(90, email.ToEmail);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(91, "\r\n                                    ");

                    builder.OpenElement(92, "td");
                    builder.OpenElement(93, "small");
                    builder.OpenElement(94, "strong");
                    builder.AddContent(95, email.Subject);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(96, "\r\n                                    ");

                    builder.OpenElement(97, "td");
                    builder.OpenElement(98, "span");
                    // The retries badge turns red once RetryCount reaches MaxRetries. With
                    // MaxRetries of 3, "2 / 3" is info and "3 / 3" is danger.
                    builder.AddAttribute(99, "class", "badge bg-" + (email.RetryCount >= email.MaxRetries ? "danger" : "info"));
                    builder.AddContent(100, email.RetryCount);
                    builder.AddContent(101, " / ");
                    builder.AddContent(102, email.MaxRetries);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(103, "\r\n                                    ");

                    builder.OpenElement(104, "td");
                    builder.OpenElement(105, "small");
                    // Times are printed to the minute, without seconds, and this code applies no
                    // time-zone conversion.
                    builder.AddContent(106, email.CreatedAt.ToString("yyyy-MM-dd HH:mm"));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(107, "\r\n                                    ");

                    builder.OpenElement(108, "td");
                    // Optional timestamps show a muted dash when null, so every row keeps all ten
                    // cells and stays aligned with the header.
                    if (email.ScheduledAt.HasValue)
                    {
                        builder.OpenElement(109, "small");
                        builder.AddContent(110, email.ScheduledAt.Value.ToString("yyyy-MM-dd HH:mm"));
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.AddMarkupContent(111, "<span class=\"text-muted\">-</span>");
                    }
                    builder.CloseElement();
                    builder.AddMarkupContent(112, "\r\n                                    ");

                    builder.OpenElement(113, "td");
                    if (email.LastAttemptAt.HasValue)
                    {
                        builder.OpenElement(114, "small");
                        builder.AddContent(115, email.LastAttemptAt.Value.ToString("yyyy-MM-dd HH:mm"));
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.AddMarkupContent(116, "<span class=\"text-muted\">-</span>");
                    }
                    builder.CloseElement();
                    builder.AddMarkupContent(117, "\r\n                                    ");

                    builder.OpenElement(118, "td");
                    if (email.NextRetryAt.HasValue)
                    {
                        builder.OpenElement(119, "small");
                        builder.AddContent(120, email.NextRetryAt.Value.ToString("yyyy-MM-dd HH:mm"));
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.AddMarkupContent(121, "<span class=\"text-muted\">-</span>");
                    }
                    builder.CloseElement();
                    builder.AddMarkupContent(122, "\r\n                                    ");

                    builder.OpenElement(123, "td");
                    // Long errors are shortened in the table, while the title attribute keeps the
                    // full text for hovering. An 80-character error shows its first 50 characters
                    // plus "...", and a 50-character error is shown unchanged.
                    if (!string.IsNullOrEmpty(email.LastError))
                    {
                        builder.OpenElement(124, "small");
                        builder.AddAttribute(125, "class", "text-danger");
                        builder.AddAttribute(126, "title", email.LastError);
                        builder.AddContent(127, email.LastError.Length > 50 ? email.LastError.Substring(0, 50) + "..." : email.LastError);
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.AddMarkupContent(128, "<span class=\"text-muted\">-</span>");
                    }
                    builder.CloseElement();

                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        else if (!archivedEmails.Any())
        {
            builder.AddMarkupContent(129, "<div class=\"alert alert-info\"><i class=\"bi bi-info-circle\"></i> Archiwum jest puste.\r\n                </div>");
        }
        else
        {
            // The cleanup button renders only when the archive already has rows, so an empty
            // archive offers no cleanup action here.
            builder.OpenElement(130, "div");
            builder.AddAttribute(131, "class", "mb-3");
            builder.OpenElement(132, "button");
            builder.AddAttribute(133, "class", "btn btn-danger btn-sm");
            // The async method group is passed directly, so the component's final re-render waits
            // for both the cleanup and the archive reload.
            builder.AddAttribute(134, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CleanupArchive));
            builder.AddMarkupContent(135, "<i class=\"bi bi-trash-fill\"></i> Wyczyść archiwum (starsze niż 31 dni)\r\n                    ");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(136, "div");
            builder.AddAttribute(137, "class", "table-responsive");
            builder.OpenElement(138, "table");
            builder.AddAttribute(139, "class", "table table-striped table-hover");
            // The archive header has eight columns. The cells emitted for each archived row must
            // follow the same order.
            builder.AddMarkupContent(140, "<thead><tr><th>Status końcowy</th>\r\n                                <th>Do</th>\r\n                                <th>Temat</th>\r\n                                <th>Próby</th>\r\n                                <th>Utworzono</th>\r\n                                <th>Wysłano</th>\r\n                                <th>Zarchiwizowano</th>\r\n                                <th>Błąd</th></tr></thead>\r\n                        ");
            builder.OpenElement(141, "tbody");
            foreach (var archived in archivedEmails)
            {
                builder.OpenElement(142, "tr");

                builder.OpenElement(143, "td");
                builder.OpenElement(144, "span");
                // Archived rows use FinalStatus with the same label and colour helpers as the
                // queue rows.
                builder.AddAttribute(145, "class", "badge bg-" + GetStatusBadgeColor(archived.FinalStatus));
                builder.AddContent(146, GetStatusName(archived.FinalStatus));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(147, "\r\n                                    ");

                builder.OpenElement(148, "td");
                builder.OpenElement(149, "small");
                builder.AddContent(150, archived.ToEmail);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(151, "\r\n                                    ");

                builder.OpenElement(152, "td");
                builder.OpenElement(153, "small");
                builder.OpenElement(154, "strong");
                builder.AddContent(155, archived.Subject);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(156, "\r\n                                    ");

                builder.OpenElement(157, "td");
                builder.OpenElement(158, "span");
                // No maximum is shown for archived retries, so this badge is always info.
                builder.AddAttribute(159, "class", "badge bg-info");
                builder.AddContent(160, archived.RetryCount);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(161, "\r\n                                    ");

                builder.OpenElement(162, "td");
                builder.OpenElement(163, "small");
                builder.AddContent(164, archived.CreatedAt.ToString("yyyy-MM-dd HH:mm"));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(165, "\r\n                                    ");

                builder.OpenElement(166, "td");
                if (archived.SentAt.HasValue)
                {
                    builder.OpenElement(167, "small");
                    builder.AddContent(168, archived.SentAt.Value.ToString("yyyy-MM-dd HH:mm"));
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(169, "<span class=\"text-muted\">-</span>");
                }
                builder.CloseElement();
                builder.AddMarkupContent(170, "\r\n                                    ");

                builder.OpenElement(171, "td");
                builder.OpenElement(172, "small");
                builder.AddContent(173, archived.ArchivedAt.ToString("yyyy-MM-dd HH:mm"));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(174, "\r\n                                    ");

                builder.OpenElement(175, "td");
                if (!string.IsNullOrEmpty(archived.ErrorMessage))
                {
                    builder.OpenElement(176, "small");
                    builder.AddAttribute(177, "class", "text-danger");
                    builder.AddAttribute(178, "title", archived.ErrorMessage);
                    // Uses the same 50-character truncation and full-text tooltip as the queue
                    // table.
                    builder.AddContent(179, archived.ErrorMessage.Length > 50 ? archived.ErrorMessage.Substring(0, 50) + "..." : archived.ErrorMessage);
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(180, "<span class=\"text-muted\">-</span>");
                }
                builder.CloseElement();

                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Closes the container div opened near the top. Every element opened in between must
        // already be closed for the tree to stay balanced.
        builder.CloseElement();
    }

    /// <summary>
    /// The counts load first, then the pending tab, which loads the counts again after fetching its
    /// rows. LoadTabAsync clears errorMessage, so an error from the first count load is replaced by
    /// the outcome of the second.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadCountsAsync();
        await LoadTabAsync("pending");
    }

    /// <summary>
    /// Each count is the length of a list fetched with a limit of 1000. If the service honours that
    /// limit, 1,500 pending emails would show as 1000. The three calls run one after another, and
    /// the counts are assigned only after all three succeed, so a failure leaves every count at its
    /// previous value. The error is stored, not rethrown, so callers carry on.
    /// </summary>
    private async Task LoadCountsAsync()
    {
        try
        {
            var pending = await EmailQueueService.GetEmailsByStatusAsync(EmailQueueStatus.Pending, 1000);
            var sending = await EmailQueueService.GetEmailsByStatusAsync(EmailQueueStatus.Sending, 1000);
            var failed = await EmailQueueService.GetEmailsByStatusAsync(EmailQueueStatus.Failed, 1000);
            pendingCount = pending.Count;
            sendingCount = sending.Count;
            failedCount = failed.Count;
        }
        catch (Exception ex)
        {
            errorMessage = "Błąd podczas ładowania liczników: " + ex.Message;
        }
    }

    /// <summary>
    /// Selects a status tab and reloads its rows. activeTab and isLoading are set before the first
    /// await, so the intermediate render already highlights the new tab and shows the spinner.
    /// </summary>
    private async Task LoadTabAsync(string tab)
    {
        try
        {
            isLoading = true;
            activeTab = tab;
            errorMessage = null;

            // Any key other than the three known ones falls back to Pending while activeTab keeps
            // that key. Every caller on this page passes a known key.
            EmailQueueStatus status = tab switch
            {
                "pending" => EmailQueueStatus.Pending,
                "sending" => EmailQueueStatus.Sending,
                "failed" => EmailQueueStatus.Failed,
                _ => EmailQueueStatus.Pending
            };

            // The table requests at most 100 rows, against 1000 for the counts. A tab label can
            // therefore show a larger number than the table has rows.
            emailQueue = await EmailQueueService.GetEmailsByStatusAsync(status, 100);
            // The counts refresh after the rows. LoadCountsAsync catches its own errors, so a
            // count failure sets errorMessage without reaching this method's catch.
            await LoadCountsAsync();
        }
        catch (Exception ex)
        {
            errorMessage = "Błąd podczas ładowania kolejki: " + ex.Message;
        }
        finally
        {
            // The finally clears the flag on both success and failure, so the spinner does not
            // remain after a failed load.
            isLoading = false;
        }
    }

    /// <summary>
    /// Switches to the archive tab and loads up to 100 archived emails. It uses the same flag and
    /// error handling as LoadTabAsync but leaves the status counts as they were.
    /// </summary>
    private async Task LoadArchivedAsync()
    {
        try
        {
            isLoading = true;
            activeTab = "archived";
            errorMessage = null;

            using var scope = new SemaphoreSlim(1, 1);
            await scope.WaitAsync();
            try
            {
                archivedEmails = await EmailQueueService.GetArchivedEmailsAsync(100);
            }
            finally
            {
                scope.Release();
            }
        }
        catch (Exception ex)
        {
            errorMessage = "Błąd podczas ładowania archiwum: " + ex.Message;
        }
        finally
        {
            isLoading = false;
        }
    }

    /// <summary>
    /// Asks the service to clean the archive with an argument of 31, then reloads the archive so
    /// the table reflects any deletions. Both messages are cleared first, so an earlier alert does
    /// not sit beside the new result.
    /// </summary>
    private async Task CleanupArchive()
    {
        try
        {
            errorMessage = null;
            successMessage = null;
            await EmailQueueService.CleanupOldArchiveAsync(31);
            // LoadArchivedAsync handles its own exceptions, so a failed reload still lets the
            // success message be set. Only an exception from the cleanup call reaches the catch
            // below.
            await LoadArchivedAsync();
            successMessage = "Archiwum zostało wyczyszczone (usunięto maile starsze niż 31 dni).";
        }
        catch (Exception ex)
        {
            errorMessage = "Błąd podczas czyszczenia archiwum: " + ex.Message;
        }
    }

    /// <summary>
    /// Maps a status to its display label. Sent and FinallyFailed have no tab of their own but can
    /// appear through a row's status or an archived row's FinalStatus. Values outside the five
    /// listed fall back to a generic label.
    /// </summary>
    private string GetStatusName(EmailQueueStatus status)
    {
        return status switch
        {
            EmailQueueStatus.Pending => "Oczekujący",
            EmailQueueStatus.Sending => "Wysyłanie",
            EmailQueueStatus.Sent => "Wysłany",
            EmailQueueStatus.Failed => "Nieudany",
            EmailQueueStatus.FinallyFailed => "Ostatecznie nieudany",
            _ => "Nieznany"
        };
    }

    /// <summary>
    /// Returns the colour suffix for bg- badges. Unlisted values fall back to secondary, the same
    /// colour as Pending.
    /// </summary>
    private string GetStatusBadgeColor(EmailQueueStatus status)
    {
        return status switch
        {
            EmailQueueStatus.Pending => "secondary",
            EmailQueueStatus.Sending => "primary",
            EmailQueueStatus.Sent => "success",
            EmailQueueStatus.Failed => "warning",
            EmailQueueStatus.FinallyFailed => "danger",
            _ => "secondary"
        };
    }

    /// <summary>
    /// Maps each of the four listed priorities to its display label. Any other value falls back to
    /// a generic label.
    /// </summary>
    private string GetPriorityName(EmailPriority priority)
    {
        return priority switch
        {
            EmailPriority.Low => "Niski",
            EmailPriority.Normal => "Normalny",
            EmailPriority.High => "Wysoki",
            EmailPriority.Urgent => "Pilny",
            _ => "Nieznany"
        };
    }

    /// <summary>
    /// Returns the badge colour suffix for a priority, from secondary for Low up to danger for
    /// Urgent. Unlisted values fall back to secondary, the same colour as Low.
    /// </summary>
    private string GetPriorityBadgeColor(EmailPriority priority)
    {
        return priority switch
        {
            EmailPriority.Low => "secondary",
            EmailPriority.Normal => "primary",
            EmailPriority.High => "warning",
            EmailPriority.Urgent => "danger",
            _ => "secondary"
        };
    }
}
