/*
 * Shapes for signature rules: a rule with its conditions and its HTML, text and RTF signatures,
 * updates to conditions or signatures, a banner with the senders it skips, a rule test outcome and
 * a record of a signature sent. These are plain property bags with no behaviour, and only the
 * banner's exception list starts non-null.
 */
namespace CyveVel.Common.Shared.Models;

public class RuleDetailDto
{
    public string Jwt { get; set; }
    public int ReferenceId { get; set; }
    public int OrganizationReferenceId { get; set; }
    public string Organization { get; set; }
    public bool IsEnabled { get; set; }
    public int Priority { get; set; }
    public bool IsStopProcessing { get; set; }
    public bool IsAppliedOnTop { get; set; }
    public bool IsLogicalAND { get; set; }
    public bool IsContainBodyCondition { get; set; }
    /// <summary>
    /// Has no initializer, so it is null until set. Check it before iterating.
    /// </summary>
    public List<RuleConditionDto> RuleConditions { get; set; }
    public int Type { get; set; }
    public string SigHtml { get; set; }
    public string SigText { get; set; }
    public string SigRtf { get; set; }
    public bool IsSuccess { get; set; }
}

public class RuleConditionDto
{
    public int ReferenceId { get; set; }
    public int RuleReferenceId { get; set; }
    public string Field { get; set; }
    public string Operator { get; set; }
    public string Value { get; set; }
    public bool IsException { get; set; }
}

public class AddUpdateRuleConditionsDto
{
    public string Jwt { get; set; }
    public int RuleReferenceId { get; set; }
    /// <summary>
    /// Also has no initializer and is null until set.
    /// </summary>
    public List<RuleConditionDto> RuleConditions { get; set; }
    public bool IsContainBodyCondition { get; set; }
}

public class UpdateRuleSignatureDto
{
    public string Jwt { get; set; }
    public int ReferenceId { get; set; }
    public int Type { get; set; }
    public string SigHtml { get; set; }
    public string SigText { get; set; }
    public string SigRtf { get; set; }
}

public class PublishBannerDto
{
    public string Jwt { get; set; }
    public int ReferenceId { get; set; }
    public bool IsEnabled { get; set; }
    public string BannerHtml { get; set; }
    public string BannerText { get; set; }
    /// <summary>
    /// Starts empty, so a banner without exceptions serialises as an empty list rather than null.
    /// </summary>
    public List<BannerExceptionDto> BannerExceptions { get; set; } = new();
}

/// <summary>
/// A sender the banner is not applied to.
/// </summary>
public class BannerExceptionDto
{
    public int BannerReferenceId { get; set; }
    public string Email { get; set; }
}

public class RuleTestResultDto
{
    public bool IsAppliedOnTop { get; set; }
    public string Signature { get; set; }
    public bool IsSuccess { get; set; }
    public string ErrorDetails { get; set; }
}

public class SentSignatureModel
{
    public int Id { get; set; }
    public int RuleReferenceId { get; set; }
    public string Sender { get; set; }
    /// <summary>
    /// Kept as text, not DateTime, so its format is whatever the writer used.
    /// </summary>
    public string DateSent { get; set; }
}
