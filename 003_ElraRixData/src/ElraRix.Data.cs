/*
 * Maps email, KSeF and background-interval settings onto database tables through data-annotation
 * attributes for an object-relational mapper. Queue and archive rows point at an email
 * configuration through a nullable ConfigurationId, and each configuration exposes collections of
 * both. EmailArchive repeats the message columns of EmailQueue and adds a final status, an error
 * message and an archive time, so a queued message's content can be carried over into it.
 * KsefConfiguration derives its context value, service address and display name from its enum
 * fields. BackgroundServiceConfiguration keeps its interval settings within shared bounds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElraRix.Data
{
    /// <summary>
    /// One SMTP account profile. A new instance defaults to port 587 with StartTls and Basic
    /// authentication, the usual submission-port setup that upgrades to TLS, so only host, sender
    /// and credentials must be filled in.
    /// </summary>
    [Table("EMAIL_CONFIGURATION")]
    public class EmailConfiguration
    {
        [Key]
        [Column("ID")]
        public int Id { get; set; }

        [Required]
        [Column("NAME")]
        [MaxLength(200)]
        public string Name { get; set; } = string.Empty;

        [Column("DESCRIPTION")]
        [MaxLength(1000)]
        public string? Description { get; set; }

        [Required]
        [Column("SMTP_HOST")]
        [MaxLength(500)]
        public string SmtpHost { get; set; } = string.Empty;

        [Required]
        [Column("SMTP_PORT")]
        public int SmtpPort { get; set; } = 587;

        [Required]
        [Column("AUTH_TYPE")]
        public SmtpAuthType AuthType { get; set; } = SmtpAuthType.Basic;

        [Required]
        [Column("ENCRYPTION_TYPE")]
        public SmtpEncryptionType EncryptionType { get; set; } = SmtpEncryptionType.StartTls;

        [Column("USERNAME")]
        [MaxLength(500)]
        public string? Username { get; set; }

        /// <summary>
        /// Password and the OAuth2 columns sit side by side. Nothing in this class ties which of
        /// them must be set to the chosen AuthType.
        /// </summary>
        [Column("PASSWORD")]
        [MaxLength(2000)]
        public string? Password { get; set; }

        [Column("OAUTH2_CLIENT_ID")]
        [MaxLength(500)]
        public string? OAuth2ClientId { get; set; }

        [Column("OAUTH2_CLIENT_SECRET")]
        [MaxLength(2000)]
        public string? OAuth2ClientSecret { get; set; }

        [Column("OAUTH2_REFRESH_TOKEN")]
        [MaxLength(2000)]
        public string? OAuth2RefreshToken { get; set; }

        [Column("OAUTH2_ACCESS_TOKEN")]
        [MaxLength(2000)]
        public string? OAuth2AccessToken { get; set; }

        [Column("OAUTH2_TOKEN_EXPIRES_AT")]
        public DateTime? OAuth2TokenExpiresAt { get; set; }

        [Required]
        [Column("DEFAULT_FROM_EMAIL")]
        [MaxLength(500)]
        public string DefaultFromEmail { get; set; } = string.Empty;

        [Column("DEFAULT_FROM_NAME")]
        [MaxLength(500)]
        public string? DefaultFromName { get; set; }

        [Required]
        [Column("TIMEOUT_SECONDS")]
        public int TimeoutSeconds { get; set; } = 30;

        /// <summary>
        /// IsActive has no initializer, so a new configuration starts inactive until it is set to
        /// true.
        /// </summary>
        [Required]
        [Column("IS_ACTIVE")]
        public bool IsActive { get; set; }

        /// <summary>
        /// DateTime.Now is local time, so these timestamps follow the machine's time zone. The
        /// initializer runs only when an object is created in code; a row read from the database
        /// overwrites it.
        /// </summary>
        [Required]
        [Column("CREATED_AT")]
        public DateTime CreatedAt { get; set; } = DateTime.Now;

        [Required]
        [Column("UPDATED_AT")]
        public DateTime UpdatedAt { get; set; } = DateTime.Now;

        /// <summary>
        /// Both collections start empty so callers can add to them without a null check. The mapper
        /// fills them from the ConfigurationId foreign keys on queue and archive rows.
        /// </summary>
        public ICollection<EmailQueue> EmailQueue { get; set; } = new List<EmailQueue>();
        public ICollection<EmailArchive> EmailArchive { get; set; } = new List<EmailArchive>();
    }

    /// <summary>
    /// A message waiting to be sent, together with its scheduling and retry bookkeeping.
    /// </summary>
    [Table("EMAIL_QUEUE")]
    public class EmailQueue
    {
        [Key]
        [Column("ID")]
        public int Id { get; set; }

        [Required]
        [Column("FROM_EMAIL")]
        [MaxLength(500)]
        public string FromEmail { get; set; } = string.Empty;

        [Column("FROM_NAME")]
        [MaxLength(500)]
        public string? FromName { get; set; }

        [Required]
        [Column("TO_EMAIL")]
        [MaxLength(2000)]
        public string ToEmail { get; set; } = string.Empty;

        [Column("CC_EMAIL")]
        [MaxLength(2000)]
        public string? CcEmail { get; set; }

        [Column("BCC_EMAIL")]
        [MaxLength(2000)]
        public string? BccEmail { get; set; }

        [Required]
        [Column("SUBJECT")]
        [MaxLength(1000)]
        public string Subject { get; set; } = string.Empty;

        /// <summary>
        /// Both bodies are optional, and nothing here requires that at least one of them be set.
        /// </summary>
        [Column("BODY_TEXT")]
        public string? BodyText { get; set; }

        [Column("BODY_HTML")]
        public string? BodyHtml { get; set; }

        [Required]
        [Column("PRIORITY")]
        public EmailPriority Priority { get; set; } = EmailPriority.Normal;

        /// <summary>
        /// Attachments are stored as one text column rather than as a related table.
        /// </summary>
        [Column("ATTACHMENTS_JSON")]
        public string? AttachmentsJson { get; set; }

        /// <summary>
        /// With no initializer, a new row takes the enum member whose value is zero.
        /// </summary>
        [Required]
        [Column("STATUS")]
        public EmailQueueStatus Status { get; set; }

        /// <summary>
        /// RetryCount starts at 0 and MaxRetries at 10. This class never compares them; any limit
        /// is applied by whatever code updates the row.
        /// </summary>
        [Required]
        [Column("RETRY_COUNT")]
        public int RetryCount { get; set; }

        [Required]
        [Column("MAX_RETRIES")]
        public int MaxRetries { get; set; } = 10;

        [Column("LAST_ERROR")]
        [MaxLength(2000)]
        public string? LastError { get; set; }

        /// <summary>
        /// Nullable, so a message can exist without a configuration; Configuration is then null.
        /// </summary>
        [Column("CONFIGURATION_ID")]
        public int? ConfigurationId { get; set; }

        [Column("SCHEDULED_AT")]
        public DateTime? ScheduledAt { get; set; }

        [Required]
        [Column("CREATED_AT")]
        public DateTime CreatedAt { get; set; } = DateTime.Now;

        [Column("LAST_ATTEMPT_AT")]
        public DateTime? LastAttemptAt { get; set; }

        [Column("SENT_AT")]
        public DateTime? SentAt { get; set; }

        [Column("NEXT_RETRY_AT")]
        public DateTime? NextRetryAt { get; set; }

        [ForeignKey("ConfigurationId")]
        public EmailConfiguration? Configuration { get; set; }
    }

    /// <summary>
    /// Keeps the message content, outcome and retry count, but drops the queue-only fields:
    /// priority, schedule, retry limit and retry times.
    /// </summary>
    [Table("EMAIL_ARCHIVE")]
    public class EmailArchive
    {
        [Key]
        [Column("ID")]
        public int Id { get; set; }

        [Required]
        [Column("FROM_EMAIL")]
        [MaxLength(500)]
        public string FromEmail { get; set; } = string.Empty;

        [Column("FROM_NAME")]
        [MaxLength(500)]
        public string? FromName { get; set; }

        [Required]
        [Column("TO_EMAIL")]
        [MaxLength(2000)]
        public string ToEmail { get; set; } = string.Empty;

        [Column("CC_EMAIL")]
        [MaxLength(2000)]
        public string? CcEmail { get; set; }

        [Column("BCC_EMAIL")]
        [MaxLength(2000)]
        public string? BccEmail { get; set; }

        [Required]
        [Column("SUBJECT")]
        [MaxLength(1000)]
        public string Subject { get; set; } = string.Empty;

        [Column("BODY_TEXT")]
        public string? BodyText { get; set; }

        [Column("BODY_HTML")]
        public string? BodyHtml { get; set; }

        [Column("ATTACHMENTS_JSON")]
        public string? AttachmentsJson { get; set; }

        [Required]
        [Column("FINAL_STATUS")]
        public EmailQueueStatus FinalStatus { get; set; }

        [Required]
        [Column("RETRY_COUNT")]
        public int RetryCount { get; set; }

        [Column("ERROR_MESSAGE")]
        [MaxLength(2000)]
        public string? ErrorMessage { get; set; }

        [Column("CONFIGURATION_ID")]
        public int? ConfigurationId { get; set; }

        /// <summary>
        /// Unlike in the queue, CreatedAt has no initializer. Unless the caller copies it in, it
        /// stays DateTime.MinValue.
        /// </summary>
        [Required]
        [Column("CREATED_AT")]
        public DateTime CreatedAt { get; set; }

        [Column("SENT_AT")]
        public DateTime? SentAt { get; set; }

        /// <summary>
        /// This defaults to the moment the archive object is built, not to when the message was
        /// sent.
        /// </summary>
        [Required]
        [Column("ARCHIVED_AT")]
        public DateTime ArchivedAt { get; set; } = DateTime.Now;

        [ForeignKey("ConfigurationId")]
        public EmailConfiguration? Configuration { get; set; }
    }

    /// <summary>
    /// None of the timestamps here has an initializer, so each stays DateTime.MinValue until it is
    /// set, and IsActive starts false.
    /// </summary>
    [Table("KSEF_CONFIGURATION")]
    public class KsefConfiguration
    {
        [Key]
        [Column("ID")]
        public int Id { get; set; }

        [Column("ENVIRONMENT")]
        public KsefEnvironment Environment { get; set; }

        [Column("CONTEXT_TYPE")]
        public KsefContextType ContextType { get; set; }

        [Column("NIP")]
        [MaxLength(20)]
        public string? Nip { get; set; }

        [Column("INTERNAL_ID")]
        [MaxLength(100)]
        public string? InternalId { get; set; }

        [Column("CREATED_AT")]
        public DateTime CreatedAt { get; set; }

        [Column("UPDATED_AT")]
        public DateTime UpdatedAt { get; set; }

        [Column("IS_ACTIVE")]
        public bool IsActive { get; set; }

        /// <summary>
        /// Returns the identifier that matches ContextType. If that field is null, or the type is
        /// not a known member, the result is an empty string. For example, ContextType Nip with Nip
        /// null gives "".
        /// </summary>
        public string GetContextValue()
        {
            return ContextType switch
            {
                KsefContextType.Nip => Nip ?? string.Empty,
                KsefContextType.InternalId => InternalId ?? string.Empty,
                _ => string.Empty
            };
        }

        /// <summary>
        /// Any value outside the three known members falls back to the test address, so an
        /// out-of-range stored value points at the test service rather than production.
        /// </summary>
        public string GetEnvironmentUrl()
        {
            return Environment switch
            {
                KsefEnvironment.Test => "https://api-test.ksef.mf.gov.pl",
                KsefEnvironment.Demo => "https://api-demo.ksef.mf.gov.pl",
                KsefEnvironment.Production => "https://api.ksef.mf.gov.pl",
                _ => "https://api-test.ksef.mf.gov.pl"
            };
        }

        /// <summary>
        /// Returns Polish labels for the environments. Values outside the three known members get
        /// their own label instead of the test one.
        /// </summary>
        public string GetEnvironmentName()
        {
            return Environment switch
            {
                KsefEnvironment.Test => "Testowe",
                KsefEnvironment.Demo => "Demo",
                KsefEnvironment.Production => "Produkcyjne",
                _ => "Nieznane"
            };
        }
    }

    /// <summary>
    /// One named authentication profile, holding either a token or a certificate with its key.
    /// Nothing here enforces which of them is set for a given AuthenticationType.
    /// </summary>
    [Table("KSEF_AUTH_CREDENTIALS")]
    public class KsefAuthenticationCredentials
    {
        [Key]
        [Column("ID")]
        public int Id { get; set; }

        [Column("PROFILE_NAME")]
        [MaxLength(100)]
        public string ProfileName { get; set; } = string.Empty;

        [Column("AUTH_TYPE")]
        public KsefAuthenticationType AuthenticationType { get; set; }

        [Column("KSEF_TOKEN")]
        [MaxLength(2000)]
        public string? KsefToken { get; set; }

        /// <summary>
        /// Certificate and PrivateKey have no MaxLength, so the mapper treats them as unbounded
        /// text columns.
        /// </summary>
        [Column("CERTIFICATE")]
        public string? Certificate { get; set; }

        [Column("PRIVATE_KEY")]
        public string? PrivateKey { get; set; }

        [Column("PRIVATE_KEY_PASSWORD")]
        [MaxLength(500)]
        public string? PrivateKeyPassword { get; set; }

        [Column("REMEMBER_CREDENTIALS")]
        public bool RememberCredentials { get; set; }

        [Column("CREATED_AT")]
        public DateTime CreatedAt { get; set; }

        [Column("UPDATED_AT")]
        public DateTime UpdatedAt { get; set; }

        [Column("IS_ACTIVE")]
        public bool IsActive { get; set; }

        [Column("ALLOW_AUTO_REAUTHORIZATION")]
        public bool AllowAutoReauthorization { get; set; }

        /// <summary>
        /// Marked virtual so that a lazy-loading proxy can populate it if one is configured. One
        /// profile relates to many session tokens.
        /// </summary>
        public virtual ICollection<KsefSessionToken> SessionTokens { get; set; } = new List<KsefSessionToken>();
    }

    [Table("BACKGROUND_SERVICE_CONFIG")]
    public class BackgroundServiceConfiguration
    {
        public const int MIN_INTERVAL_SECONDS = 30;
        public const int MAX_INTERVAL_SECONDS = 600;

        /// <summary>
        /// The key is not generated by the database, and every new instance starts with Id 1.
        /// Unless the caller changes it, the settings therefore stay in a single row.
        /// </summary>
        [Key]
        [Column("ID")]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; } = 1;

        /// <summary>
        /// Range is checked only when validation runs; the setter accepts any int. ClampInterval
        /// forces a value into the same 30–600 bounds for code paths that skip validation.
        /// </summary>
        [Column("SCANNER_INTERVAL_SECONDS")]
        [Range(MIN_INTERVAL_SECONDS, MAX_INTERVAL_SECONDS)]
        public int ScannerIntervalSeconds { get; set; } = 300;

        [Column("SENDER_SEND_INTERVAL_SECONDS")]
        [Range(MIN_INTERVAL_SECONDS, MAX_INTERVAL_SECONDS)]
        public int SenderSendIntervalSeconds { get; set; } = 120;

        [Column("SENDER_CHECK_INTERVAL_SECONDS")]
        [Range(MIN_INTERVAL_SECONDS, MAX_INTERVAL_SECONDS)]
        public int SenderCheckIntervalSeconds { get; set; } = 60;

        [Column("SENDER_UPO_INTERVAL_SECONDS")]
        [Range(MIN_INTERVAL_SECONDS, MAX_INTERVAL_SECONDS)]
        public int SenderUpoIntervalSeconds { get; set; } = 300;

        [Column("EMAIL_SEND_INTERVAL_SECONDS")]
        [Range(MIN_INTERVAL_SECONDS, MAX_INTERVAL_SECONDS)]
        public int EmailSendIntervalSeconds { get; set; } = 60;

        [Column("MODIFIED_AT")]
        public DateTime ModifiedAt { get; set; } = DateTime.Now;

        /// <summary>
        /// Math.Clamp returns the nearer bound for values outside the range. For example, 10 gives
        /// 30, 900 gives 600 and 120 stays 120.
        /// </summary>
        public static int ClampInterval(int value) => Math.Clamp(value, MIN_INTERVAL_SECONDS, MAX_INTERVAL_SECONDS);
    }
}
