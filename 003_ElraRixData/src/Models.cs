/*
 * Declares the enumerations for environments, authentication and context kinds, invoice and email
 * queue states, priorities and SMTP settings. Every member has an explicit integer value, so
 * reordering or adding members leaves existing values unchanged.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace ElraRix.Data;

public enum KsefEnvironment
{
    Test = 0,
    Demo = 1,
    Production = 2
}

public enum KsefAuthenticationType
{
    Token = 0,
    Certificate = 1,
    ExternalSignature = 2
}

public enum KsefContextType
{
    Nip = 0,
    InternalId = 1
}
public enum InvoiceProcessingStatus
{
    New = 0,
    Sending = 1,
    Sent = 2,
    Accepted = 3,
    Rejected = 4,
    Error = 5,
    VerificationPending = 6,
    Verified = 7,
    VerificationError = 8,
    /// <summary>
    /// The obsolete members keep values 10 to 12, outside the current 0 to 8 range, and using them
    /// raises a compiler warning naming the replacement.
    /// </summary>
    [Obsolete("Use Sent instead")]
    WaitingForResponse = 10,
    [Obsolete("Use Accepted instead")]
    SentSuccessfully = 11,
    [Obsolete("Use Error instead")]
    SentFailed = 12
}
/// <summary>
/// Numbering starts at 1, so the default value 0 matches no named member; BankOwnAccountType does
/// the same.
/// </summary>
public enum TaxpayerStatus
{
    InLiquidation = 1,
    InRestructuring = 2,
    InBankruptcy = 3,
    InheritedEnterprise = 4
}

public enum BankOwnAccountType
{
    DebtAcquisition = 1,
    PaymentCollection = 2,
    OwnEconomy = 3
}

public enum EmailQueueStatus
{
    Pending = 0,
    Sending = 1,
    Sent = 2,
    Failed = 3,
    FinallyFailed = 4
}

public enum EmailPriority
{
    Low = 0,
    Normal = 1,
    High = 2,
    Urgent = 3
}

public enum SmtpEncryptionType
{
    None = 0,
    Ssl = 1,
    StartTls = 2,
    Auto = 3
}

public enum SmtpAuthType
{
    None = 0,
    Basic = 1,
    OAuth2 = 2
}
