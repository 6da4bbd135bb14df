using CyveVel.Common.Shared.Models;

namespace CyveVel.Publisher.PublisingAgent.Helper;

public class PersistanceHelper
{
    public static string GetClientToken() => throw new NotImplementedException();
    public static bool UpdateJwtToken(string jwtToken) => throw new NotImplementedException();
    public static bool GetServerStatus() => throw new NotImplementedException();
    public static EntityDetailsDto GetEntityDetails() => throw new NotImplementedException();
    public static bool UpdateDCSettings(string dcSettingsJson) => throw new NotImplementedException();
    public static bool UpdateSentItems(bool isEnabled) => throw new NotImplementedException();
    public static bool UpdateIsSplitMessage(bool isSplit) => throw new NotImplementedException();
    public static bool UpdateCustomDelimeters(CustomDelimeterListDto delimeters) => throw new NotImplementedException();
    public static bool EnableDisableSignatureStamping(bool enable) => throw new NotImplementedException();
    public static void UpdateOrganizationLevelSettings(bool isOrgLevel) => throw new NotImplementedException();
    public static bool UpdateEntityDebugSetting(AgentDebugSettingPublishDto setting) => throw new NotImplementedException();
    public static bool RevertDebugSettings() => throw new NotImplementedException();
    public static bool UpdateEntityTextToHtmlSettings(TextToHtmlSettingsPublishDto settings) => throw new NotImplementedException();
    public static bool SyncEntityTextToHtmlSettings(List<TextToHtmlSettingsPublishDto> settings) => throw new NotImplementedException();
    public static bool UpdateExceptionalSMTPS(ExceptionalSMTPDto smtps) => throw new NotImplementedException();
    public static bool CheckRuleExist(int referenceId) => throw new NotImplementedException();
    public static bool InsertRule(int referenceId, int organizationReferenceId, string organization, bool isEnabled, int priority, bool isStopProcessing, bool isAppliedOnTop, bool isLogicalAND) => throw new NotImplementedException();
    public static bool UpdateRule(int referenceId, int organizationReferenceId, string organization, bool isEnabled, int priority, bool isStopProcessing, bool isAppliedOnTop, bool isLogicalAND) => throw new NotImplementedException();
    public static RuleDetailDto GetRule(int referenceId) => throw new NotImplementedException();
    public static bool DeleteRule(int referenceId) => throw new NotImplementedException();
    public static void DeleteAllRules() => throw new NotImplementedException();
    public static bool UpdateRuleSignature(int referenceId, int type, string sigHtml, string sigText, string sigRtf) => throw new NotImplementedException();
    public static bool CheckRuleConditionExist(int referenceId) => throw new NotImplementedException();
    public static bool InsertRuleCondition(int referenceId, int ruleReferenceId, string field, string @operator, string value, bool isException) => throw new NotImplementedException();
    public static bool UpdateRuleCondition(int referenceId, int ruleReferenceId, string field, string @operator, string value, bool isException) => throw new NotImplementedException();
    public static bool DeleteRuleCondition(int referenceId) => throw new NotImplementedException();
    public static bool DeleteAllConditionsForRule(int ruleReferenceId) => throw new NotImplementedException();
    public static bool IsContainBodyCondition(int ruleReferenceId, bool isContainBodyCondition) => throw new NotImplementedException();
    public static bool CheckBanner(int referenceId) => throw new NotImplementedException();
    public static bool AddBanner(PublishBannerDto banner) => throw new NotImplementedException();
    public static bool UpdateBanner(PublishBannerDto banner) => throw new NotImplementedException();
    public static bool DeleteBanner(int referenceId) => throw new NotImplementedException();
    public static void DeleteAllBanners() => throw new NotImplementedException();
    public static void DeleteAllExceptionsForBanner(int bannerReferenceId) => throw new NotImplementedException();
    public static void InsertBannerException(BannerExceptionDto bannerException) => throw new NotImplementedException();
    public static bool UpdateEntityLicense(int quota) => throw new NotImplementedException();
    public static void DeleteOrganizationLicense() => throw new NotImplementedException();
    public static bool AddOrganizationLicense(int organizationReferenceId, int count) => throw new NotImplementedException();
    public static int GetEntityMailboxCount() => throw new NotImplementedException();
    public static List<string> GetEntityMailboxes() => throw new NotImplementedException();
    public static bool AddEntityMailbox(string mailbox, int organizationId) => throw new NotImplementedException();
    public static void RemoveEntityMailbox(string mailbox, bool flag) => throw new NotImplementedException();
    public static void RemoveAllMailboxes() => throw new NotImplementedException();
    public static List<SentSignatureModel> GetAllSentSignatures() => throw new NotImplementedException();
    public static void DeleteSentSignature(int id) => throw new NotImplementedException();
}
