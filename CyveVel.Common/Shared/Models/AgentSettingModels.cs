/*
 * Data shapes for the settings the agent receives or stores: delimiter lists, debug and
 * text-to-HTML switches, SMTP lists, licence counts, mailbox lists and the domain controller
 * configuration.
 */
namespace CyveVel.Common.Shared.Models;

public class CustomDelimeterListDto
{
    public List<string> TextDelimiters { get; set; } = new();
    public List<string> HTMLDelimiters { get; set; } = new();
}

public class AgentDebugSettingPublishDto
{
    public bool IsDebugEnabled { get; set; }
}

public class TextToHtmlSettingsPublishDto
{
    public int OrganizationReferenceId { get; set; }
    public bool IsEnabled { get; set; }
}

public class ExceptionalSMTPDto
{
    public List<string> SMTPs { get; set; } = new();
}

public class OrganizationLicenseDto
{
    public int ReferenceId { get; set; }
    public int Count { get; set; }
}

public class EntityMailboxDto
{
    public string Mailbox { get; set; }
    public int OrganizationId { get; set; }
}

public class EntityMailboxListDto
{
    /// <summary>
    /// Has no initializer, so it is null until set, unlike the lists above.
    /// </summary>
    public List<EntityMailboxDto> EntityMailboxes { get; set; }
}

public class MailboxDto
{
    public List<string> Mailboxes { get; set; }
    public bool IsSuccess { get; set; }
    public string ErrorDetails { get; set; }
}

/// <summary>
/// What the agent stores of its entity: the domain controller settings and the organisational
/// units it works on.
/// </summary>
public class EntityDetailsDto
{
    public DCConfigurationDto DCConfiguration { get; set; }
    public string OrganizationalUnits { get; set; }
}

public class DCConfigurationDto
{
    public List<string> DomainControllers { get; set; } = new();
    public string Username { get; set; }
    public string DecryptedPassword { get; set; }
    /// <summary>
    /// If these values reach ADConnection.Entry, "LDAPS" (in any case) selects SSL. For example,
    /// host "dc1" with LDAPS and IsGCEnabled becomes dc1:3269.
    /// </summary>
    public string SecurityType { get; set; }
    public bool IsGCEnabled { get; set; }
}
