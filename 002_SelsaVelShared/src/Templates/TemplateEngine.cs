/*
 * Turns an InvoiceData into text by filling a Mustache-like template. Render first flattens the
 * invoice into a context dictionary of formatted strings, flags, nested dictionaries and lists of
 * dictionaries. Many values appear twice: under a dotted flat key such as "Payment.Method" and
 * inside a nested dictionary under "Payment". RenderTemplate then runs regex passes for sections,
 * inverted sections, raw variables and escaped variables, recursing into section bodies with a
 * nested or item dictionary as the new context. Rendered pieces are parked behind a per-call
 * marker and restored at the end so their text is never parsed again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using SelsaVel.Shared.Models;

namespace SelsaVel.Shared.Templates;

/// <summary>
/// Simple template engine using Mustache-like syntax
/// </summary>
public class TemplateEngine
{
    /// <summary>
    /// The context is rebuilt on every call and the class keeps no fields, so one instance can
    /// render many invoices in turn.
    /// </summary>
    public string Render(string template, InvoiceData data)
    {
        var context = BuildContext(data);
        return RenderTemplate(template, context);
    }


    /// <summary>
    /// Every key a template can use is defined here; a key that is never set reads as null, which
    /// renders as empty text and counts as false in a section. Dates use yyyy-MM-dd and amounts
    /// ToString("F2"), which follows the current culture's decimal separator, so 1234.5 becomes
    /// "1234.50" or "1234,50" depending on the thread culture.
    /// </summary>
    private Dictionary<string, object?> BuildContext(InvoiceData data)
    {
        var context = new Dictionary<string, object?>();

        // Header
        AddToDictionary(context, "Header", data.Header);

        // Seller
        AddToDictionary(context, "Seller", data.Seller);
        // Requires data.Seller.Address to be set, whereas the buyer's address below is optional.
        // These keys are written after the reflected Seller.* keys, so they replace any property
        // with the same name.
        context["Seller.FullAddress"] = FormatAddress(data.Seller.Address);
        // ContactDetails is iterated directly, so the list must exist; an empty list yields an
        // empty string, which a section treats as false.
        context["Seller.ContactInfo"] = FormatContacts(data.Seller.ContactDetails);

        // Buyer
        AddToDictionary(context, "Buyer", data.Buyer);
        // Without a buyer address the Buyer.FullAddress key is never set, so {{Buyer.FullAddress}}
        // renders empty and {{#Buyer.FullAddress}} is skipped.
        if (data.Buyer.Address != null)
        {
            context["Buyer.FullAddress"] = FormatAddress(data.Buyer.Address);
        }
        context["Buyer.ContactInfo"] = FormatContacts(data.Buyer.ContactDetails);

        // Invoice details
        context["InvoiceNumber"] = data.Details.InvoiceNumber;
        // IssueDate is formatted unconditionally, while DeliveryDate below is added only when it
        // has a value.
        context["InvoiceDate"] = data.Details.IssueDate.ToString("yyyy-MM-dd");
        context["IssuePlace"] = data.Details.IssuePlace;
        context["Currency"] = data.Details.Currency;

        // Delivery notes as list items for iteration
        if (data.Details.DeliveryNotes.Any())
        {
            // Each note is wrapped in a one-entry dictionary because list items are rendered with
            // only their own dictionary as context, as in
            // {{#DeliveryNotes}}{{Number}}{{/DeliveryNotes}}; notes "A" and "B" also give
            // DeliveryNotesText "A, B".
            context["DeliveryNotes"] = data.Details.DeliveryNotes.Select(note => new Dictionary<string, object?>
            {
                ["Number"] = note
            }).ToList();
            context["DeliveryNotesText"] = string.Join(", ", data.Details.DeliveryNotes);
            // HasDeliveryNotes is set in both branches so normal and inverted sections on it work,
            // while the DeliveryNotes key itself is absent when there are none.
            context["HasDeliveryNotes"] = true;
        }
        else
        {
            context["HasDeliveryNotes"] = false;
        }

        if (data.Details.DeliveryDate.HasValue)
        {
            context["DeliveryDate"] = data.Details.DeliveryDate.Value.ToString("yyyy-MM-dd");
        }

        // Invoice period
        if (data.Details.InvoicePeriod != null)
        {
            // Add both individual fields and combined object
            context["InvoicePeriod.From"] = data.Details.InvoicePeriod.From.ToString("yyyy-MM-dd");
            // The period is stored flat and nested: {{InvoicePeriod.From}} hits the flat key
            // directly, while {{#InvoicePeriod}}{{From}}{{/InvoicePeriod}} renders its body with
            // the nested dictionary as the whole context.
            context["InvoicePeriod.To"] = data.Details.InvoicePeriod.To.ToString("yyyy-MM-dd");

            // Add as nested object for section handling
            context["InvoicePeriod"] = new Dictionary<string, object?>
            {
                ["From"] = data.Details.InvoicePeriod.From.ToString("yyyy-MM-dd"),
                ["To"] = data.Details.InvoicePeriod.To.ToString("yyyy-MM-dd")
            };
        }

        // InvoiceType keeps the raw code and InvoiceTypeName its label; a code not listed in
        // GetInvoiceTypeName is shown as the code itself.
        context["InvoiceType"] = data.Details.InvoiceType;
        context["InvoiceTypeName"] = GetInvoiceTypeName(data.Details.InvoiceType);

        // Prepare tax summaries for loop rendering
        var taxSummaries = new List<Dictionary<string, object?>>();

        // Only the rates 23, 8, 5, 4 and 3 percent are listed, and AddTaxSummary drops a rate
        // whose net is zero. SpecialProcedure (and Tax22, Tax7, TaxiFlat, which the parser leaves
        // empty) still count toward the totals below, so the rows shown may not add up to NetTotal.
        AddTaxSummary(taxSummaries, "23%", data.Details.Tax23);
        AddTaxSummary(taxSummaries, "8%", data.Details.Tax8);
        AddTaxSummary(taxSummaries, "5%", data.Details.Tax5);
        AddTaxSummary(taxSummaries, "4%", data.Details.Tax4);
        AddTaxSummary(taxSummaries, "3%", data.Details.Tax3);

        // Add zero/exempt/RC/margin summaries
        if (data.Details.NetAmount0KR > 0)
            taxSummaries.Add(CreateTaxSummary("0% KR", data.Details.NetAmount0KR.Value, 0));
        // These lifted comparisons are false for null, zero and negative amounts, so only positive
        // nets get a row, with VAT always 0; the rated rows above keep negative nets, and
        // CalculateNetTotal adds every amount that has a value.
        if (data.Details.NetAmount0WDT > 0)
            taxSummaries.Add(CreateTaxSummary("0% WDT", data.Details.NetAmount0WDT.Value, 0));
        if (data.Details.NetAmount0EX > 0)
            taxSummaries.Add(CreateTaxSummary("0% EX", data.Details.NetAmount0EX.Value, 0));
        if (data.Details.NetAmountExempt > 0)
            taxSummaries.Add(CreateTaxSummary("zw", data.Details.NetAmountExempt.Value, 0));
        if (data.Details.NetAmountReverseCharge > 0)
            taxSummaries.Add(CreateTaxSummary("oo", data.Details.NetAmountReverseCharge.Value, 0));
        if (data.Details.NetAmountMargin > 0)
            taxSummaries.Add(CreateTaxSummary("marża", data.Details.NetAmountMargin.Value, 0));

        // Each row holds VatRate, NetAmount, VatAmount and GrossAmount as text; an empty list
        // counts as false in a section.
        context["TaxSummaries"] = taxSummaries;
        // NetTotal and VatTotal are recomputed from the buckets, while GrossTotal and TotalAmount
        // both copy TotalAmount, so gross need not equal net plus VAT; nets 100 and 50 with VAT 23
        // give "150.00" and "23.00" whatever TotalAmount holds.
        context["NetTotal"] = CalculateNetTotal(data.Details);
        context["VatTotal"] = CalculateVatTotal(data.Details);
        context["GrossTotal"] = data.Details.TotalAmount.ToString("F2");
        context["TotalAmount"] = data.Details.TotalAmount.ToString("F2");

        // Items as dictionary for section rendering
        var items = data.Details.Lines.Select(line => new Dictionary<string, object?>
        {
            ["Position"] = line.LineNumber,
            ["Name"] = line.Name ?? "",
            ["Index"] = line.Index ?? "",
            ["PKWiU"] = line.PKWiU ?? "",
            ["HasPKWiU"] = !string.IsNullOrEmpty(line.PKWiU),
            ["CN"] = line.CN ?? "",
            ["HasCN"] = !string.IsNullOrEmpty(line.CN),
            ["Unit"] = line.Unit ?? "",
            ["Quantity"] = FormatDecimal(line.Quantity) ?? "",
            ["NetPrice"] = FormatDecimal(line.NetUnitPrice) ?? "",
            ["NetValue"] = FormatDecimal(line.NetValue) ?? "",
            ["VatRate"] = line.TaxRate ?? FormatDecimal(line.TaxRateOSS) ?? "",
            ["VatAmount"] = FormatDecimal(line.VATAmount) ?? "",
            ["GrossValue"] = FormatDecimal(line.GrossValue) ?? "",
            ["GTU"] = line.GTU ?? "",
            ["HasGTU"] = !string.IsNullOrEmpty(line.GTU),
            ["Discount"] = FormatDecimal(line.Discount) ?? "",
            ["IsBeforeCorrection"] = line.BeforeCorrection ?? false
        }).ToList();

        // Each line dictionary holds display strings: null text becomes "" and amounts go through
        // FormatDecimal, so quantity 2.5 shows as "2.50" and a missing amount as "". VatRate
        // prefers TaxRate and falls back to the formatted TaxRateOSS. Inside {{#Items}} only these
        // keys are visible, so invoice-level values such as Currency must be read outside the
        // loop.
        context["Items"] = items;
        // A template can show a fallback with {{^HasItems}}; {{^Items}} behaves the same, since an
        // empty list is false.
        context["HasItems"] = items.Count > 0;
        // The cast holds because IsBeforeCorrection is always stored as a bool, defaulting to
        // false when BeforeCorrection is null.
        context["HasCorrectionLines"] = items.Any(l => (bool)(l["IsBeforeCorrection"] ?? false));

        // Payment
        if (data.Details.Payment != null)
        {
            // Payment values are built in this dictionary and copied to flat Payment.X keys
            // further down; a key added after that copy is still reachable as Payment.X, because
            // GetContextValue falls back to looking inside the nested dictionary.
            var payment = new Dictionary<string, object?>();
            // TotalAmount and Currency are repeated here so that {{#Payment}} bodies, which see
            // only this dictionary, can print them.
            payment["TotalAmount"] = data.Details.TotalAmount.ToString("F2");
            payment["Currency"] = data.Details.Currency;

            if (data.Details.Payment.PaymentDeadlines.Any())
            {
                // Only the first deadline feeds DueDate and DueDateDescription, and a deadline
                // without a date stores null; all deadlines follow in PaymentDeadlines.
                var deadline = data.Details.Payment.PaymentDeadlines.First();
                payment["DueDate"] = deadline.Deadline?.ToString("yyyy-MM-dd");
                if (deadline.DeadlineDescription != null)
                {
                    // Quantity 14, Unit "U" and StartingEvent "E" give "14 U od E".
                    payment["DueDateDescription"] = $"{deadline.DeadlineDescription.Quantity} " +
                        $"{deadline.DeadlineDescription.Unit} od {deadline.DeadlineDescription.StartingEvent}";
                }

                // Add all payment deadlines
                payment["PaymentDeadlines"] = data.Details.Payment.PaymentDeadlines.Select(d => new Dictionary<string, object?>
                {
                    ["Deadline"] = d.Deadline?.ToString("yyyy-MM-dd"),
                    ["Description"] = d.DeadlineDescription != null
                        ? $"{d.DeadlineDescription.Quantity} {d.DeadlineDescription.Unit} " +
                          $"od {d.DeadlineDescription.StartingEvent}"
                        : null
                }).ToList();
                // HasMultipleDeadlines is written only when at least one deadline exists; with
                // none it stays absent and reads as false.
                payment["HasMultipleDeadlines"] = data.Details.Payment.PaymentDeadlines.Count > 1;
            }

            if (data.Details.Payment.PaymentForm.HasValue)
            {
                // A coded form takes precedence over OtherPaymentForm; codes 1 to 7 map to labels,
                // and anything else gives "", which a section treats as false.
                payment["Method"] = GetPaymentMethodName(data.Details.Payment.PaymentForm);
                payment["MethodDescription"] = data.Details.Payment.PaymentDescription;
                payment["HasOtherPaymentForm"] = false;
            }
            else if (!string.IsNullOrEmpty(data.Details.Payment.OtherPaymentForm))
            {
                // Method is the fixed label "Inna" and the free text goes to OtherPaymentForm;
                // OtherPaymentDescription repeats PaymentDescription, so either key works in this
                // branch.
                payment["Method"] = "Inna";
                payment["MethodDescription"] = data.Details.Payment.PaymentDescription;
                payment["OtherPaymentForm"] = data.Details.Payment.OtherPaymentForm;
                payment["OtherPaymentDescription"] = data.Details.Payment.PaymentDescription;
                payment["HasOtherPaymentForm"] = true;
            }
            else
            {
                payment["Method"] = ""; // No payment method specified
                payment["MethodDescription"] = data.Details.Payment.PaymentDescription;
                // HasOtherPaymentForm is set in all three branches, so an inverted section on it
                // always has a defined value.
                payment["HasOtherPaymentForm"] = false;
            }

            // An unknown paid state becomes false, so {{^Payment.Paid}} renders for unpaid and
            // unspecified payments alike.
            payment["Paid"] = data.Details.Payment.Paid ?? false;

            if (data.Details.Payment.BankAccounts.Any())
            {
                // The first account is exposed as scalar keys for simple layouts, and every
                // account, the first included, again in BankAccounts for loops.
                var account = data.Details.Payment.BankAccounts.First();
                payment["BankAccount"] = account.AccountNumber;
                payment["BankName"] = account.BankName;
                payment["BankAccountDescription"] = account.AccountDescription;

                // Also add as list for iteration
                payment["BankAccounts"] = data.Details.Payment.BankAccounts.Select(a => new Dictionary<string, object?>
                {
                    ["AccountNumber"] = a.AccountNumber,
                    ["BankName"] = a.BankName,
                    ["AccountDescription"] = a.AccountDescription,
                    ["SWIFT"] = a.SWIFT
                }).ToList();
                payment["HasBankAccounts"] = true;
            }
            else
            {
                payment["HasBankAccounts"] = false;
            }

            // Factor accounts
            if (data.Details.Payment.FactorAccounts.Any())
            {
                // Factor accounts use the same first-plus-list layout as bank accounts.
                var factorAccount = data.Details.Payment.FactorAccounts.First();
                payment["FactorBankAccount"] = factorAccount.AccountNumber;
                payment["FactorBankName"] = factorAccount.BankName;
                payment["FactorAccountDescription"] = factorAccount.AccountDescription;

                payment["FactorAccounts"] = data.Details.Payment.FactorAccounts.Select(a => new Dictionary<string, object?>
                {
                    ["AccountNumber"] = a.AccountNumber,
                    ["BankName"] = a.BankName,
                    ["AccountDescription"] = a.AccountDescription,
                    ["SWIFT"] = a.SWIFT
                }).ToList();
                payment["HasFactorAccounts"] = true;
            }
            else
            {
                payment["HasFactorAccounts"] = false;
            }

            // Without a discount both keys are absent; DiscountAmount is stored as is, without the
            // F2 formatting used elsewhere.
            if (data.Details.Payment.Discount != null)
            {
                payment["DiscountTerms"] = data.Details.Payment.Discount.Terms;
                payment["DiscountAmount"] = data.Details.Payment.Discount.Amount;
            }

            // Flatten payment fields for dotted access
            foreach (var kvp in payment)
            {
                // Every payment key is copied, lists included, so Payment.BankAccounts also works
                // as a section name through direct lookup; the flat and nested entries refer to
                // the same value objects.
                context[$"Payment.{kvp.Key}"] = kvp.Value;
            }

            context["Payment"] = payment;
            // HasPayment only records that a Payment object was present, whatever it contains.
            context["HasPayment"] = true;
        }
        else
        {
            context["HasPayment"] = false;
        }

        // Settlement
        if (data.Details.Settlement != null)
        {
            // Settlement is built like Payment, except the Charges and Deductions lists are not
            // flattened; they stay reachable as Settlement.Charges through GetContextValue's
            // nested fallback.
            var settlement = new Dictionary<string, object?>();
            if (data.Details.Settlement.Charges.Any())
            {
                // Currency is copied into each charge because a {{#Settlement.Charges}} body sees
                // only the charge dictionary, not the invoice context.
                settlement["Charges"] = data.Details.Settlement.Charges.Select(c => new Dictionary<string, object?>
                {
                    ["Amount"] = c.Amount.ToString("F2"),
                    ["Reason"] = c.Reason,
                    ["Currency"] = data.Details.Currency
                }).ToList();
                // TotalCharges, like AmountToPay and AmountToSettle below, may be null and then
                // renders as empty text.
                settlement["TotalCharges"] = data.Details.Settlement.TotalCharges?.ToString("F2");
                settlement["HasCharges"] = true;
            }
            else
            {
                settlement["HasCharges"] = false;
            }

            if (data.Details.Settlement.Deductions.Any())
            {
                settlement["Deductions"] = data.Details.Settlement.Deductions.Select(d => new Dictionary<string, object?>
                {
                    ["Amount"] = d.Amount.ToString("F2"),
                    ["Reason"] = d.Reason,
                    ["Currency"] = data.Details.Currency
                }).ToList();
                settlement["TotalDeductions"] = data.Details.Settlement.TotalDeductions?.ToString("F2");
                settlement["HasDeductions"] = true;
            }
            else
            {
                settlement["HasDeductions"] = false;
            }

            // Payment summary totals (Settlement section)
            settlement["AmountToPay"] = data.Details.Settlement.AmountToPay?.ToString("F2");
            settlement["AmountToSettle"] = data.Details.Settlement.AmountToSettle?.ToString("F2");

            foreach (var kvp in settlement)
            {
                if (kvp.Key != "Charges" && kvp.Key != "Deductions")
                {
                    context[$"Settlement.{kvp.Key}"] = kvp.Value;
                }
            }

            context["Settlement"] = settlement;
            context["HasSettlement"] = true;
        }
        else
        {
            context["HasSettlement"] = false;
        }

        // Additional descriptions - array of key-value pairs
        if (data.Details.AdditionalDescriptions.Any())
        {
            // LineNumber is passed through unformatted and prints through its ToString.
            var descriptions = data.Details.AdditionalDescriptions.Select(d => new Dictionary<string, object?>
            {
                ["Key"] = d.Key,
                ["Value"] = d.Value,
                ["LineNumber"] = d.LineNumber
            }).ToList();
            context["AdditionalDescriptions"] = descriptions;
            context["HasAdditionalDescriptions"] = true;
        }
        else
        {
            context["HasAdditionalDescriptions"] = false;
        }

        // Advance invoices list
        if (data.Details.AdvanceInvoices.Any())
        {
            // Each advance invoice carries both identifiers plus flags for which one is present,
            // so a template can choose per row.
            context["AdvanceInvoices"] = data.Details.AdvanceInvoices.Select(ai => new Dictionary<string, object?>
            {
                ["InvoiceNumber"] = ai.InvoiceNumber ?? "",
                ["KSeFNumber"] = ai.KSeFNumber ?? "",
                ["IsKSeF"] = ai.IsKSeF,
                ["HasKSeFNumber"] = !string.IsNullOrEmpty(ai.KSeFNumber),
                ["HasInvoiceNumber"] = !string.IsNullOrEmpty(ai.InvoiceNumber)
            }).ToList();

            // Create list of invoice numbers for easier template usage
            var invoiceNumbers = data.Details.AdvanceInvoices
                .Select(ai => !string.IsNullOrEmpty(ai.KSeFNumber) ? ai.KSeFNumber : ai.InvoiceNumber)
                .Where(n => !string.IsNullOrEmpty(n))
                .ToList();

            // The text prefers the KSeF number and falls back to the invoice number, dropping
            // entries with neither; invoice "A" without KSeF and one with KSeF "K" give "A, K".
            context["AdvanceInvoicesText"] = string.Join(", ", invoiceNumbers);
            context["HasAdvanceInvoices"] = true;
        }
        else
        {
            context["HasAdvanceInvoices"] = false;
        }

        // Attachment
        if (data.Attachment != null && data.Attachment.DataBlocks.Any())
        {
            // An attachment without data blocks sets HasAttachment to false. Each block becomes a
            // nested dictionary with its metadata, paragraphs and tables, each with a Has flag.
            var dataBlocks = data.Attachment.DataBlocks.Select(block => new Dictionary<string, object?>
            {
                ["Header"] = block.Header,
                ["MetaData"] = block.MetaData.Select(m => new Dictionary<string, object?>
                {
                    ["Key"] = m.Key,
                    ["Value"] = m.Value
                }).ToList(),
                ["HasMetaData"] = block.MetaData.Any(),
                ["Text"] = block.Text?.Paragraphs,
                ["HasText"] = block.Text != null && block.Text.Paragraphs.Any(),
                ["Tables"] = block.Tables.Select(t =>
                {
                    // Table markup is built here, not in the template. Header cells form a bare
                    // run of th elements with no tr around them, each body row is a complete tr,
                    // and an optional summary row is bold. Cell text is already HTML-encoded, so
                    // the template must print these with triple braces to avoid encoding the tags
                    // again.
                    var headerRow = new StringBuilder();
                    foreach (var col in t.Header)
                    {
                        headerRow.Append($"<th>{EncodeCell(col.Content)}</th>");
                    }

                    // RowsHtml is a list of strings, so a template loops it as
                    // {{#RowsHtml}}{{{.}}}{{/RowsHtml}}, using the "." key that RenderSection
                    // gives to string items.
                    var rowsHtml = new List<string>();
                    foreach (var row in t.Rows)
                    {
                        var rowHtml = new StringBuilder("<tr>");
                        foreach (var cell in row.Cells)
                        {
                            rowHtml.Append($"<td>{EncodeCell(cell)}</td>");
                        }
                        rowHtml.Append("</tr>");
                        rowsHtml.Add(rowHtml.ToString());
                    }

                    // SummaryHtml stays null without a summary, and HasSummary mirrors that.
                    string? summaryHtml = null;
                    if (t.Summary != null)
                    {
                        var summaryRow = new StringBuilder("<tr>");
                        foreach (var cell in t.Summary.Cells)
                        {
                            summaryRow.Append($"<td><strong>{EncodeCell(cell)}</strong></td>");
                        }
                        summaryRow.Append("</tr>");
                        summaryHtml = summaryRow.ToString();
                    }

                    return new Dictionary<string, object?>
                    {
                        ["TableMetaData"] = t.TableMetaData.Select(m => new Dictionary<string, object?>
                        {
                            ["Key"] = m.Key,
                            ["Value"] = m.Value
                        }).ToList(),
                        ["HasTableMetaData"] = t.TableMetaData.Any(),
                        ["Description"] = t.Description,
                        ["HeaderRow"] = headerRow.ToString(),
                        ["RowsHtml"] = rowsHtml,
                        ["SummaryHtml"] = summaryHtml,
                        ["HasSummary"] = summaryHtml != null
                    };
                }).ToList(),
                ["HasTables"] = block.Tables.Any()
            }).ToList();

            context["AttachmentBlocks"] = dataBlocks;
            context["HasAttachment"] = true;
        }
        else
        {
            context["HasAttachment"] = false;
        }

        // Correction
        if (data.Details.Correction != null)
        {
            // Correction data is built as one nested dictionary; only its scalar entries are later
            // copied to flat Correction.X keys.
            var correctionDict = new Dictionary<string, object?>
            {
                ["Reason"] = data.Details.Correction.CorrectionReason ?? "",
                ["HasReason"] = !string.IsNullOrEmpty(data.Details.Correction.CorrectionReason),
                ["Type"] = data.Details.Correction.CorrectionType,
                ["CorrectedInvoices"] = data.Details.Correction.CorrectedInvoices.Select(ci => new Dictionary<string, object?>
                {
                    ["IssueDate"] = ci.IssueDate.ToString("yyyy-MM-dd"),
                    ["InvoiceNumber"] = ci.InvoiceNumber,
                    ["KSeFNumber"] = ci.KSeFNumber ?? "",
                    ["HasKSeFNumber"] = !string.IsNullOrEmpty(ci.KSeFNumber),
                }).ToList()
            };

            // The original seller is paired with the current seller; empty text replaces a missing
            // name, NIP or address, but only on the original side.
            if (data.Details.Correction.OriginalSeller != null)
            {
                correctionDict["BeforeCorrectionSeller"] = new Dictionary<string, object?>
                {
                    ["Name"] = data.Details.Correction.OriginalSeller.Name ?? "",
                    ["NIP"] = data.Details.Correction.OriginalSeller.NIP ?? "",
                    ["Address"] = data.Details.Correction.OriginalSeller.Address != null
                        ? FormatAddress(data.Details.Correction.OriginalSeller.Address)
                        : ""
                };
                // Reads data.Seller directly, so its Address must be set for FormatAddress.
                correctionDict["AfterCorrectionSeller"] = new Dictionary<string, object?>
                {
                    ["Name"] = data.Seller.Name,
                    ["NIP"] = data.Seller.NIP,
                    ["Address"] = FormatAddress(data.Seller.Address)
                };
                correctionDict["HasSellerCorrection"] = true;
            }
            else
            {
                correctionDict["HasSellerCorrection"] = false;
            }

            // Before correction buyers
            if (data.Details.Correction.OriginalBuyers.Any())
            {
                // Every original buyer goes into a list, while the after side is the single
                // current buyer.
                correctionDict["BeforeCorrectionBuyers"] = data.Details.Correction.OriginalBuyers.Select(b => new Dictionary<string, object?>
                {
                    ["Name"] = b.Name ?? "",
                    ["NIP"] = b.NIP ?? "",
                    ["Address"] = b.Address != null ? FormatAddress(b.Address) : "",
                    ["BuyerID"] = b.BuyerID ?? ""
                }).ToList();
                correctionDict["HasBuyerCorrection"] = true;

                // If there's exactly one buyer, use it directly
                if (data.Details.Correction.OriginalBuyers.Count == 1)
                {
                    // With exactly one original buyer it is also given as BeforeCorrectionBuyer so
                    // a template need not loop; with two or more this key is absent.
                    var singleBuyer = data.Details.Correction.OriginalBuyers.First();
                    correctionDict["BeforeCorrectionBuyer"] = new Dictionary<string, object?>
                    {
                        ["Name"] = singleBuyer.Name ?? "",
                        ["NIP"] = singleBuyer.NIP ?? "",
                        ["Address"] = singleBuyer.Address != null ? FormatAddress(singleBuyer.Address) : "",
                        ["BuyerID"] = singleBuyer.BuyerID ?? ""
                    };
                }

                // AfterCorrectionBuyer exists only when original buyers exist, so templates should
                // test HasBuyerCorrection before using it.
                correctionDict["AfterCorrectionBuyer"] = new Dictionary<string, object?>
                {
                    ["Name"] = data.Buyer.Name ?? "",
                    ["NIP"] = data.Buyer.NIP ?? "",
                    ["Address"] = data.Buyer.Address != null ? FormatAddress(data.Buyer.Address) : "",
                    ["BuyerID"] = data.Buyer.BuyerID ?? ""
                };
            }
            else
            {
                correctionDict["HasBuyerCorrection"] = false;
            }

            // Total amount before correction
            if (data.Details.Correction.TotalAmountBeforeCorrection.HasValue)
            {
                // HasTotalAmountBefore separates a missing value from a zero one; zero is stored
                // as "0.00", a non-empty string that a section treats as true.
                correctionDict["TotalAmountBefore"] = data.Details.Correction.TotalAmountBeforeCorrection.Value.ToString("F2");
                correctionDict["HasTotalAmountBefore"] = true;
            }
            else
            {
                correctionDict["HasTotalAmountBefore"] = false;
            }

            // Flatten simple correction fields for dotted access
            foreach (var kvp in correctionDict)
            {
                // The excluded keys are the nested list and dictionaries; they stay reachable
                // through the nested fallback, for example Correction.BeforeCorrectionSeller as a
                // section name.
                if (kvp.Key != "CorrectedInvoices" && kvp.Key != "BeforeCorrectionBuyers" &&
                    kvp.Key != "BeforeCorrectionBuyer" && kvp.Key != "BeforeCorrectionSeller" &&
                    kvp.Key != "AfterCorrectionBuyer" && kvp.Key != "AfterCorrectionSeller")
                {
                    context[$"Correction.{kvp.Key}"] = kvp.Value;
                }
            }

            context["Correction"] = correctionDict;
            context["HasCorrection"] = true;
        }
        else
        {
            context["HasCorrection"] = false;
        }

        // Annotations - build a text representation for display
        var annotations = new List<string>();
        // Each flag counts only when it equals exactly 1. With cash accounting and split payment
        // set, Annotations becomes "metoda kasowa, mechanizm podzielonej płatności".
        if (data.Details.Annotations.CashAccounting == 1)
            annotations.Add("metoda kasowa");
        if (data.Details.Annotations.SelfBilling == 1)
            annotations.Add("samofakturowanie");
        if (data.Details.Annotations.ReverseCharge == 1)
            annotations.Add("odwrotne obciążenie");
        if (data.Details.Annotations.SplitPayment == 1)
            annotations.Add("mechanizm podzielonej płatności");
        // The margin sub-flags are read only when HasMarginProcedure is true, and each must
        // compare equal to true.
        if (data.Details.Annotations.MarginProcedure.HasMarginProcedure)
        {
            if (data.Details.Annotations.MarginProcedure.TravelAgency == true)
                annotations.Add("procedura marży dla biur podróży");
            if (data.Details.Annotations.MarginProcedure.UsedGoods == true)
                annotations.Add("procedura marży - towary używane");
            if (data.Details.Annotations.MarginProcedure.ArtWorks == true)
                annotations.Add("procedura marży - dzieła sztuki");
            if (data.Details.Annotations.MarginProcedure.Collectibles == true)
                annotations.Add("procedura marży - przedmioty kolekcjonerskie i antyki");
        }

        context["Annotations"] = string.Join(", ", annotations);
        // When no flag matched, Annotations is an empty string and HasAnnotations is false.
        context["HasAnnotations"] = annotations.Any();

        // Exemption legal basis
        if (data.Details.Annotations.Exemption.HasExemption)
        {
            // The legal-basis fields are stored as is and may be null. No HasExemption key is
            // written, so templates test {{#Exemption}}, which renders whenever this dictionary
            // exists because its three entries make it non-empty.
            var exemptionDict = new Dictionary<string, object?>
            {
                ["LegalBasisUstawy"] = data.Details.Annotations.Exemption.LegalBasisUstawy,
                ["LegalBasisDyrektywy"] = data.Details.Annotations.Exemption.LegalBasisDyrektywy,
                ["OtherLegalBasis"] = data.Details.Annotations.Exemption.OtherLegalBasis
            };
            context["Exemption"] = exemptionDict;
        }

        // Third parties
        if (data.ThirdParties.Any())
        {
            // Role codes become labels; an unknown or null code gives an empty Role.
            context["ThirdParties"] = data.ThirdParties.Select(tp => new Dictionary<string, object?>
            {
                ["Name"] = tp.Name,
                ["NIP"] = tp.NIP,
                ["Role"] = GetThirdPartyRoleName(tp.Role),
                ["RoleDescription"] = tp.RoleDescription,
                ["Address"] = tp.Address != null ? FormatAddress(tp.Address) : null
            }).ToList();
            context["HasThirdParties"] = true;
        }
        else
        {
            context["HasThirdParties"] = false;
        }

        // Transaction terms (Contract & Order references)
        if (data.Details.TransactionTerms != null)
        {
            // Transaction terms are built and flattened like Payment, with the Contracts and
            // Orders lists kept only in the nested dictionary.
            var terms = new Dictionary<string, object?>();

            if (data.Details.TransactionTerms.Contracts.Any())
            {
                // A missing contract or order date is stored as null, so its {{Date}} renders
                // empty.
                terms["Contracts"] = data.Details.TransactionTerms.Contracts.Select(c => new Dictionary<string, object?>
                {
                    ["Date"] = c.ContractDate?.ToString("yyyy-MM-dd"),
                    ["Number"] = c.ContractNumber
                }).ToList();
                terms["HasContracts"] = true;
            }
            else
            {
                terms["HasContracts"] = false;
            }

            if (data.Details.TransactionTerms.Orders.Any())
            {
                terms["Orders"] = data.Details.TransactionTerms.Orders.Select(o => new Dictionary<string, object?>
                {
                    ["Date"] = o.OrderDate?.ToString("yyyy-MM-dd"),
                    ["Number"] = o.OrderNumber
                }).ToList();
                terms["HasOrders"] = true;
            }
            else
            {
                terms["HasOrders"] = false;
            }

            // DeliveryTerms is copied as is and may be null.
            terms["DeliveryTerms"] = data.Details.TransactionTerms.DeliveryTerms;

            foreach (var kvp in terms)
            {
                if (kvp.Key != "Contracts" && kvp.Key != "Orders")
                {
                    context[$"TransactionTerms.{kvp.Key}"] = kvp.Value;
                }
            }

            context["TransactionTerms"] = terms;
            context["HasTransactionTerms"] = true;
        }
        else
        {
            context["HasTransactionTerms"] = false;
        }

        // Footer - Information is a collection
        if (data.Footer != null)
        {
            // Combine all footer information paragraphs into single string separated by newlines
            if (data.Footer.Information.Any())
            {
                // Paragraphs are joined with newline characters; in HTML a bare newline does not
                // break the line unless the template or styling preserves it.
                context["FooterText"] = string.Join("\n", data.Footer.Information.Select(i => i.FooterText));
            }

            // Extract KRS, REGON, BDO from registries collection
            if (data.Footer.Registries.Any())
            {
                // Only the first registry entry is used; KRS, REGON and BDO may each be null and
                // render empty. Without a footer none of these keys are set.
                var registry = data.Footer.Registries.First();
                context["KRS"] = registry.KRS;
                context["REGON"] = registry.REGON;
                context["BDO"] = registry.BDO;
            }
        }

        // Technical
        context["KSeFNumber"] = data.KSeFNumber;
        context["KSeFQR"] = data.KSeFQR;
        context["OfflineQR"] = data.OfflineQR;
        context["AppName"] = data.AppName;
        // The QR values are stored raw, and the Has flags treat null and empty alike.
        context["HasKSeFQR"] = !string.IsNullOrEmpty(data.KSeFQR);
        context["HasOfflineQR"] = !string.IsNullOrEmpty(data.OfflineQR);

        // Description section
        if (data.DescriptionSection.Any())
        {
            context["DescriptionSection"] = data.DescriptionSection.Select(d => new Dictionary<string, object?>
            {
                ["Key"] = d.Key,
                ["Value"] = d.Value
            }).ToList();
            context["HasDescriptionSection"] = true;
            // The title is set only when the section has entries.
            context["DescriptionSectionTitle"] = data.DescriptionSectionTitle;
        }
        else
        {
            context["HasDescriptionSection"] = false;
        }

        return context;
    }

    /// <summary>
    /// Copies each public property of the object's runtime type to a "prefix.Name" key as its
    /// ToString text, or null for a null value; a null object adds nothing. Because values become
    /// strings, a false bool property is stored as "False", which a section treats as true, and
    /// nested objects print whatever their ToString returns.
    /// </summary>
    private void AddToDictionary(Dictionary<string, object?> dict, string prefix, object? obj)
    {
        if (obj == null) return;

        var type = obj.GetType();
        foreach (var prop in type.GetProperties())
        {
            var value = prop.GetValue(obj);
            var key = $"{prefix}.{prop.Name}";

            dict[key] = value?.ToString();
        }
    }

    /// <summary>
    /// Gross is net plus tax, so net 100 with tax 23 gives "100.00", "23.00" and "123.00". A
    /// missing bucket, or one whose net is exactly zero, is left out even when its tax is non-zero.
    /// </summary>
    private void AddTaxSummary(List<Dictionary<string, object?>> summaries, string rate, TaxSummary? summary)
    {
        if (summary == null || summary.NetAmount == 0) return;

        summaries.Add(new Dictionary<string, object?>
        {
            ["VatRate"] = rate,
            ["NetAmount"] = summary.NetAmount.ToString("F2"),
            ["VatAmount"] = summary.TaxAmount.ToString("F2"),
            ["GrossAmount"] = (summary.NetAmount + summary.TaxAmount).ToString("F2")
        });
    }

    /// <summary>
    /// Produces the same row shape as AddTaxSummary, for categories given as a bare net and VAT.
    /// </summary>
    private Dictionary<string, object?> CreateTaxSummary(string rate, decimal net, decimal vat)
    {
        return new Dictionary<string, object?>
        {
            ["VatRate"] = rate,
            ["NetAmount"] = net.ToString("F2"),
            ["VatAmount"] = vat.ToString("F2"),
            ["GrossAmount"] = (net + vat).ToString("F2")
        };
    }

    /// <summary>
    /// Adds the net of every bucket that is present, including the 22, 7, flat and SpecialProcedure
    /// buckets that get no row, plus every zero-rate, exempt, reverse-charge and margin net that
    /// has a value. With nothing present the result is "0.00".
    /// </summary>
    private string CalculateNetTotal(InvoiceDetailsData details)
    {
        decimal total = 0;
        if (details.Tax23 != null) total += details.Tax23.NetAmount;
        if (details.Tax22 != null) total += details.Tax22.NetAmount;
        if (details.Tax8 != null) total += details.Tax8.NetAmount;
        if (details.Tax7 != null) total += details.Tax7.NetAmount;
        if (details.Tax5 != null) total += details.Tax5.NetAmount;
        if (details.Tax4 != null) total += details.Tax4.NetAmount;
        if (details.Tax3 != null) total += details.Tax3.NetAmount;
        if (details.TaxiFlat != null) total += details.TaxiFlat.NetAmount;
        if (details.SpecialProcedure != null) total += details.SpecialProcedure.NetAmount;
        if (details.NetAmount0KR.HasValue) total += details.NetAmount0KR.Value;
        if (details.NetAmount0WDT.HasValue) total += details.NetAmount0WDT.Value;
        if (details.NetAmount0EX.HasValue) total += details.NetAmount0EX.Value;
        if (details.NetAmountExempt.HasValue) total += details.NetAmountExempt.Value;
        if (details.NetAmountReverseCharge.HasValue) total += details.NetAmountReverseCharge.Value;
        if (details.NetAmountMargin.HasValue) total += details.NetAmountMargin.Value;

        return total.ToString("F2");
    }

    /// <summary>
    /// Only the rated buckets add tax; the zero-rate, exempt, reverse-charge and margin categories
    /// contribute no VAT here.
    /// </summary>
    private string CalculateVatTotal(InvoiceDetailsData details)
    {
        decimal total = 0;
        if (details.Tax23 != null) total += details.Tax23.TaxAmount;
        if (details.Tax22 != null) total += details.Tax22.TaxAmount;
        if (details.Tax8 != null) total += details.Tax8.TaxAmount;
        if (details.Tax7 != null) total += details.Tax7.TaxAmount;
        if (details.Tax5 != null) total += details.Tax5.TaxAmount;
        if (details.Tax4 != null) total += details.Tax4.TaxAmount;
        if (details.Tax3 != null) total += details.Tax3.TaxAmount;
        if (details.TaxiFlat != null) total += details.TaxiFlat.TaxAmount;
        if (details.SpecialProcedure != null) total += details.SpecialProcedure.TaxAmount;

        return total.ToString("F2");
    }

    /// <summary>
    /// Joins the non-empty lines with ", " and appends the country code unless it is exactly "PL";
    /// lines "A" and "B" with code "DE" give "A, B, DE", and with "PL" give "A, B".
    /// </summary>
    private string FormatAddress(AddressData address)
    {
        var parts = new List<string>();

        if (!string.IsNullOrEmpty(address.AddressL1))
            parts.Add(address.AddressL1);

        if (!string.IsNullOrEmpty(address.AddressL2))
            parts.Add(address.AddressL2);

        if (address.CountryCode != "PL")
            parts.Add(address.CountryCode);

        return string.Join(", ", parts);
    }

    /// <summary>
    /// Lists each contact's email, then phone, skipping empty ones; two contacts give, for example,
    /// "Email: a, Tel: b, Email: c".
    /// </summary>
    private string FormatContacts(List<ContactData> contacts)
    {
        var parts = new List<string>();

        foreach (var contact in contacts)
        {
            if (!string.IsNullOrEmpty(contact.Email))
                parts.Add($"Email: {contact.Email}");
            if (!string.IsNullOrEmpty(contact.Phone))
                parts.Add($"Tel: {contact.Phone}");
        }

        return string.Join(", ", parts);
    }

    /// <summary>
    /// Returns null for a null value so callers can choose their own default with ??.
    /// </summary>
    private string? FormatDecimal(decimal? value)
    {
        return value?.ToString("F2");
    }

    /// <summary>
    /// Encodes attachment cell text that is later inserted as raw HTML; null becomes an empty cell.
    /// </summary>
    private static string EncodeCell(object? value)
    {
        return WebUtility.HtmlEncode(value?.ToString() ?? "");
    }

    /// <summary>
    /// Maps invoice type codes to Polish labels; any other code is returned unchanged.
    /// </summary>
    private string GetInvoiceTypeName(string type) => type switch
    {
        "VAT" => "Faktura VAT",
        "KOR" => "Faktura korygująca",
        "ZAL" => "Faktura zaliczkowa",
        "ROZ" => "Faktura rozliczeniowa",
        "UPR" => "Faktura uproszczona",
        "KOR_ZAL" => "Faktura korygująca zaliczkową",
        "KOR_ROZ" => "Faktura korygująca rozliczeniową",
        _ => type
    };

    /// <summary>
    /// Maps payment form codes 1 to 7 to labels; null and other codes give an empty string.
    /// </summary>
    private string GetPaymentMethodName(int? method) => method switch
    {
        1 => "Gotówka",
        2 => "Karta",
        3 => "Bon",
        4 => "Czek",
        5 => "Kredyt",
        6 => "Przelew",
        7 => "Mobilna",
        _ => ""
    };

    /// <summary>
    /// Maps third-party role codes 1 to 11 to labels; null and other codes give an empty string.
    /// </summary>
    private string GetThirdPartyRoleName(int? role) => role switch
    {
        1 => "Faktor",
        2 => "Odbiorca",
        3 => "Podmiot pierwotny",
        4 => "Dodatkowy nabywca",
        5 => "Wystawca faktury",
        6 => "Dokonujący płatności",
        7 => "Jednostka samorządu terytorialnego - wystawca",
        8 => "Jednostka samorządu terytorialnego - odbiorca",
        9 => "Członek grupy VAT - wystawca",
        10 => "Członek grupy VAT - odbiorca",
        11 => "Pracownik",
        _ => ""
    };

    /// <summary>
    /// The passes run in a fixed order: sections, inverted sections, triple-brace variables, then
    /// escaped variables. Sections go first so their bodies are filled from the right context
    /// before the variable passes could fill them from the outer one. A tag that matches no
    /// pattern, such as {{ Name }} with spaces or a section name with two dots, is left in the
    /// output as written.
    /// </summary>
    private string RenderTemplate(string template, Dictionary<string, object?> context)
    {
        // Rendered section and raw output is held under a per-call marker and put back after the
        // last pass, so text inside it is not parsed as tags again
        var marker = Guid.NewGuid().ToString("N");
        // Holds the finished pieces, indexed by the number in each marker token. The section
        // pattern is lazy with a backreference, so a block ends at the first closing tag with its
        // name, and a same-named section nested inside closes the outer block early.
        var sections = new List<string>();

        // Handle {{#Section}}...{{/Section}} blocks
        template = Regex.Replace(template,
            @"\{\{#(\w+(?:\.\w+)?)\}\}(.*?)\{\{/\1\}\}",
            match => HoldSection(sections, marker, RenderSection(match.Groups[1].Value, match.Groups[2].Value, context, false)),
            RegexOptions.Singleline);

        // Handle {{^Section}}...{{/Section}} blocks (inverted)
        template = Regex.Replace(template,
            @"\{\{\^(\w+(?:\.\w+)?)\}\}(.*?)\{\{/\1\}\}",
            match => HoldSection(sections, marker, RestoreSections(RenderSection(match.Groups[1].Value, match.Groups[2].Value, context, true), sections, marker)),
            RegexOptions.Singleline);

        // Handle {{{var}}} (no escape)
        template = Regex.Replace(template,
            @"\{\{\{([\w\.]+)\}\}\}",
            match => HoldSection(sections, marker, RenderVariable(match.Groups[1].Value, context, false)));

        // Handle {{var}} (escaped - with dots for nested access)
        template = Regex.Replace(template,
            @"\{\{([\w\.]+)\}\}",
            match => RenderVariable(match.Groups[1].Value, context, escape: true));

        // A single restore is enough because every held piece is already final: nested calls
        // restore their own markers before returning, and inverted output is restored before it is
        // held.
        return RestoreSections(template, sections, marker);
    }

    /// <summary>
    /// The first piece becomes marker + "0" + marker. The marker is hex only, with no braces, so no
    /// tag pattern can match inside a token.
    /// </summary>
    private static string HoldSection(List<string> sections, string marker, string rendered)
    {
        sections.Add(rendered);
        return $"{marker}{sections.Count - 1}{marker}";
    }

    /// <summary>
    /// Replacement is a single pass and inserted text is not scanned again, which is why the
    /// inverted pass restores the positive-section tokens left in its body before holding the
    /// result.
    /// </summary>
    private static string RestoreSections(string text, List<string> sections, string marker)
    {
        return Regex.Replace(text, marker + @"(\d+)" + marker,
            m => sections[int.Parse(m.Groups[1].Value)]);
    }

    private string RenderSection(string key, string content, Dictionary<string, object?> context, bool negated)
    {
        // Null, false, an empty string, an empty dictionary and an empty list are false; anything
        // else, including 0 and the strings "0.00" and "False", is true.
        var value = GetContextValue(key, context);

        // Check if section should be rendered
        bool shouldRender = value != null &&
            !(value is bool b && !b) &&
            !(value is string str && string.IsNullOrEmpty(str)) &&
            !(value is Dictionary<string, object?> dict && dict.Count == 0) &&
            !(value is System.Collections.IEnumerable enumerable && !(value is string) && !enumerable.Cast<object>().Any());

        if (negated)
            shouldRender = !shouldRender;

        if (!shouldRender)
            return "";

        // An inverted section renders its body once with the unchanged context, since its value is
        // empty by definition.
        if (negated)
            return RenderTemplate(content, context);

        // Handle list iteration
        if (value is System.Collections.IEnumerable && !(value is string) && !(value is Dictionary<string, object?>))
        {
            // Lists render the body once per item. A dictionary item becomes the whole context, so
            // outer keys are not visible inside the loop, and a string item is reachable only as
            // {{.}}. Items of any other type produce nothing.
            var result = new StringBuilder();
            foreach (var item in (System.Collections.IEnumerable)value)
            {
                if (item is Dictionary<string, object?> itemDict)
                {
                    result.Append(RenderTemplate(content, itemDict));
                }
                else if (item is string strItem)
                {
                    var itemContext = new Dictionary<string, object?> { ["."] = strItem };
                    result.Append(RenderTemplate(content, itemContext));
                }
            }
            return result.ToString();
        }

        // Simple conditional or nested object
        if (value is Dictionary<string, object?> nestedDict)
        {
            // A non-empty dictionary renders the body once, with that dictionary as the only
            // context.
            return RenderTemplate(content, nestedDict);
        }
        else
        {
            // Any other true value, such as true or a non-empty string, renders the body once with
            // the current context, so {{#HasPayment}}{{Payment.Method}}{{/HasPayment}} still reads
            // the outer keys.
            return RenderTemplate(content, context);
        }
    }

    /// <summary>
    /// Values print through ToString, so a bool prints "True" and a missing or null key prints
    /// nothing. The raw pass passes false so that prebuilt markup such as RowsHtml keeps its tags.
    /// </summary>
    private string RenderVariable(string key, Dictionary<string, object?> context, bool escape = true)
    {
        var value = GetContextValue(key, context);
        if (value == null)
        {
            return "";
        }

        var result = value.ToString() ?? "";

        // Apply HTML escaping if requested
        if (escape && !string.IsNullOrEmpty(result))
        {
            result = WebUtility.HtmlEncode(result);
        }

        return result;
    }

    /// <summary>
    /// The whole key is looked up first, so a flat key such as Payment.Method wins over the nested
    /// path, and a flat key that exists with a null value returns null without trying it. Otherwise
    /// the first segment must name a nested dictionary, and the rest of the key is resolved inside
    /// it recursively, so "A.B.C" can reach two levels down.
    /// </summary>
    private object? GetContextValue(string key, Dictionary<string, object?> context)
    {
        // First try direct lookup (handles flattened keys like Payment.Method)
        if (context.TryGetValue(key, out var value))
            return value;

        // Try splitting by dot for nested access
        var parts = key.Split('.');
        if (parts.Length > 1 && context.TryGetValue(parts[0], out var parent))
        {
            // A parent that is not a dictionary, such as a list, ends the lookup with null.
            if (parent is Dictionary<string, object?> parentDict)
            {
                return GetContextValue(string.Join(".", parts.Skip(1)), parentDict);
            }
        }

        return null;
    }

}
