/*
 * Reads and writes the publishing agent's SQLite database through SQLiteHelper and through a local
 * Query runner that opens its own connection. Each setting is a column of tblSetting, and each
 * setting write goes through UpdateSetting, whose update has no where clause and so sets that
 * column on every row of the table. Rules, conditions, banners and banner exceptions are keyed by
 * ReferenceId. Deleting a rule or a banner removes its child rows first, in the same command text.
 * The sync and replace methods clear a table and then insert each item. They combine the per-item
 * results so that one failed insert makes the whole call return false, while the later items are
 * still attempted.
 */
#region

using System.Data;
using System.Data.SQLite;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Logger;
using CyveVel.Common.Shared.Models;
using CyveVelLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

namespace CyveVel.Publisher.PublisingAgent.Helper;

/// <summary>
/// The agent's database (schema in Database/AgentDatabase.sql): the single settings row of
/// tblSetting, the published rules, conditions, banners, licences and mailboxes, and the sent
/// signatures waiting to be pushed. Every value goes in as a parameter.
/// </summary>
public class PersistanceHelper
{
    #region settings

    /// <summary>
    /// The stored (encrypted) token; empty when none is stored or the database cannot be read.
    /// </summary>
    public static string GetClientToken()
    {
        var token = string.Empty;
        DataTable dts = SQLiteHelper.ExecuteQuery("Select Token from tblSetting");
        if (dts != null && dts.Rows.Count > 0)
            token = SQLiteHelper.GetStringValue(dts.Rows[0], "Token");

        return token;
    }

    public static bool UpdateJwtToken(string jwtToken)
    {
        // A null token is written as an empty string rather than as SQL NULL.
        return UpdateSetting("Token", jwtToken ?? string.Empty);
    }

    /// <summary>
    /// Whether signature stamping is enabled (PrepareForEnable / PrepareForDisable); the worker
    /// pushes to the control server only while it is.
    /// </summary>
    public static bool GetServerStatus()
    {
        DataTable dt = SQLiteHelper.ExecuteQuery("Select IsSignatureStampingEnabled from tblSetting");
        // Short-circuits to false when no table or no row came back, so a missing settings row
        // reads as stamping disabled.
        return dt != null && dt.Rows.Count > 0 && SQLiteHelper.GetBooleanValue(dt.Rows[0], "IsSignatureStampingEnabled");
    }

    /// <summary>
    /// Reads the DC settings JSON with the password decrypted. With nothing stored the domain
    /// controller list is empty; when the JSON or the password cannot be read the error is logged
    /// and the result is null.
    /// </summary>
    public static EntityDetailsDto GetEntityDetails()
    {
        // DCConfiguration is created up front, so a non-null result always carries a configuration
        // even when nothing is stored.
        var item = new EntityDetailsDto { DCConfiguration = new DCConfigurationDto() };
        try
        {
            DataTable dt = SQLiteHelper.ExecuteQuery("Select DCSetting from tblSetting");
            // A missing row gives an empty string, which skips parsing and returns the empty item
            // with a null controller list.
            var json = dt != null && dt.Rows.Count > 0 ? SQLiteHelper.GetStringValue(dt.Rows[0], "DCSetting") : string.Empty;
            if (!string.IsNullOrEmpty(json))
            {
                // The JSON is parsed once as a JObject, so OrganizationalUnits can be read
                // straight from it while the remaining fields bind to DCSetting.
                var stored = JObject.Parse(json);
                var dcSetting = stored.ToObject<DCSetting>();
                // The explicit string cast yields null when the key is absent; a value that is an
                // object or an array throws and ends in the catch.
                item.OrganizationalUnits = (string)stored["OrganizationalUnits"];
                // A null or absent list in the JSON becomes an empty list, so a stored
                // configuration always has an enumerable controller list.
                item.DCConfiguration.DomainControllers = dcSetting.DomainControllers ?? new List<string>();
                item.DCConfiguration.Username = dcSetting.Username;
                item.DCConfiguration.SecurityType = dcSetting.SecurityType;
                item.DCConfiguration.IsGCEnabled = dcSetting.IsGCEnabled;
                // Decryption runs only on a non-empty stored password, so an absent password
                // leaves DecryptedPassword unset instead of failing.
                if (!string.IsNullOrEmpty(dcSetting.Password))
                    item.DCConfiguration.DecryptedPassword = CryptoHelper.Decrypt(dcSetting.Password, CryptoHelper.DCSettingPassword);
            }
        }
        catch (Exception ex)
        {
            Logger.LogAgentException("GetEntityDetails", "", "", ex.Message);
            // Any fields already filled are discarded here. Callers must therefore tell a null
            // result (unreadable JSON or password) apart from an item whose lists are empty
            // (nothing stored).
            return null;
        }

        return item;
    }

    public static bool UpdateDCSettings(string dcSettingsJson)
    {
        // The JSON is stored as given. GetEntityDetails later expects DCSetting fields and
        // OrganizationalUnits in it, plus a Password encrypted with
        // CryptoHelper.DCSettingPassword.
        return UpdateSetting("DCSetting", dcSettingsJson ?? string.Empty);
    }

    public static bool UpdateSentItems(bool isEnabled)
    {
        return UpdateSetting("IsSentItemsEnabled", isEnabled);
    }

    public static bool UpdateIsSplitMessage(bool isSplit)
    {
        return UpdateSetting("IsSplitMessage", isSplit);
    }

    /// <summary>
    /// Stores the delimiters as the JSON EmailDelimiter reads (TextDelimiters, HTMLDelimiters).
    /// </summary>
    public static bool UpdateCustomDelimeters(CustomDelimeterListDto delimeters)
    {
        // Serialized with default Json.NET settings; a null argument is stored as the text null.
        return UpdateSetting("JsonEmailDelimiter", JsonConvert.SerializeObject(delimeters));
    }

    public static bool EnableDisableSignatureStamping(bool enable)
    {
        return UpdateSetting("IsSignatureStampingEnabled", enable);
    }

    public static void UpdateOrganizationLevelSettings(bool isOrgLevel)
    {
        // The update result is dropped, so this caller cannot tell whether the flag was stored.
        UpdateSetting("IsOrganizationLevel", isOrgLevel);
    }

    public static bool UpdateEntityDebugSetting(AgentDebugSettingPublishDto setting)
    {
        // Only IsDebugEnabled is taken from the DTO, so setting must not be null.
        return UpdateSetting("IsDebugEnabled", setting.IsDebugEnabled);
    }

    public static bool RevertDebugSettings()
    {
        // Writes the same column that UpdateEntityDebugSetting sets, turning debug off.
        return UpdateSetting("IsDebugEnabled", false);
    }

    /// <summary>
    /// Adds or replaces the setting of one organisation.
    /// </summary>
    public static bool UpdateEntityTextToHtmlSettings(TextToHtmlSettingsPublishDto settings)
    {
        var cmd = new SQLiteCommand("Insert or Replace into tblTextToHtmlSettings (OrganizationReferenceId,IsEnabled) VALUES (@Param1,@Param2)");
        cmd.Parameters.Add(new SQLiteParameter("@Param1", settings.OrganizationReferenceId));
        cmd.Parameters.Add(new SQLiteParameter("@Param2", settings.IsEnabled));
        // The result comes straight from ExecuteUpdateQuery for this single statement.
        return SQLiteHelper.ExecuteUpdateQuery(cmd);
    }

    /// <summary>
    /// Replaces every stored organisation setting with the given list.
    /// </summary>
    public static bool SyncEntityTextToHtmlSettings(List<TextToHtmlSettingsPublishDto> settings)
    {
        // The delete result seeds isSuccess. The steps share no transaction, so a failure part-way
        // leaves only the settings inserted up to that point.
        var isSuccess = SQLiteHelper.ExecuteUpdateQuery("Delete from tblTextToHtmlSettings");
        // The insert is evaluated before the && so every setting is still attempted after a
        // failure. Example: delete true and inserts true, false, true give false.
        foreach (var setting in settings)
            isSuccess = UpdateEntityTextToHtmlSettings(setting) && isSuccess;

        return isSuccess;
    }

    /// <summary>
    /// Replaces the stored exceptional SMTP addresses with the given ones.
    /// </summary>
    public static bool UpdateExceptionalSMTPS(ExceptionalSMTPDto smtps)
    {
        var isSuccess = SQLiteHelper.ExecuteUpdateQuery("Delete from tblExceptionalSMTPs");
        // smtps.SMTPs must not be null; an empty list leaves the table empty, and the result is
        // then that of the delete alone.
        foreach (var smtp in smtps.SMTPs)
        {
            // A row that conflicts with a table constraint is skipped without error, so it does
            // not turn isSuccess false.
            var cmd = new SQLiteCommand("Insert or Ignore into tblExceptionalSMTPs (SMTP) VALUES (@Param1)");
            cmd.Parameters.Add(new SQLiteParameter("@Param1", smtp));
            isSuccess = SQLiteHelper.ExecuteUpdateQuery(cmd) && isSuccess;
        }

        return isSuccess;
    }

    private static bool UpdateSetting(string column, object value)
    {
        // column goes into the SQL text and must be a tblSetting column name; every caller in this
        // class passes a literal, while value is bound as @Param1.
        var cmd = new SQLiteCommand($"Update tblSetting Set {column}=@Param1");
        cmd.Parameters.Add(new SQLiteParameter("@Param1", value));
        return SQLiteHelper.ExecuteUpdateQuery(cmd);
    }

    #endregion

    #region rules

    public static bool CheckRuleExist(int referenceId)
    {
        return HasRows("Select ReferenceId from tblRules where ReferenceId=@Param1", referenceId);
    }

    /// <summary>
    /// Does not overwrite an existing rule; for an id that CheckRuleExist reports, use UpdateRule.
    /// </summary>
    public static bool InsertRule(int referenceId, int organizationReferenceId, string organization, bool isEnabled, int priority, bool isStopProcessing, bool isAppliedOnTop, bool isLogicalAND)
    {
        // Type, the three signature columns and IsContainBodyCondition are not set here;
        // UpdateRuleSignature and IsContainBodyCondition write them afterwards.
        var cmd = new SQLiteCommand(
            "Insert into tblRules (ReferenceId,OrganizationReferenceId,Organization,IsEnabled,Priority,IsStopProcessing,IsAppliedOnTop,IsLogicalAND) VALUES (@Param1,@Param2,@Param3,@Param4,@Param5,@Param6,@Param7,@Param8)");
        AddRuleParameters(cmd, referenceId, organizationReferenceId, organization, isEnabled, priority, isStopProcessing, isAppliedOnTop, isLogicalAND);
        return SQLiteHelper.ExecuteUpdateQuery(cmd);
    }

    public static bool UpdateRule(int referenceId, int organizationReferenceId, string organization, bool isEnabled, int priority, bool isStopProcessing, bool isAppliedOnTop, bool isLogicalAND)
    {
        // @Param1 appears only in the where clause, so ReferenceId itself is never changed; an
        // unknown id matches no row and changes nothing.
        var cmd = new SQLiteCommand(
            "Update tblRules Set OrganizationReferenceId=@Param2, Organization=@Param3, IsEnabled=@Param4, Priority=@Param5, IsStopProcessing=@Param6, IsAppliedOnTop=@Param7, IsLogicalAND=@Param8 where ReferenceId=@Param1");
        AddRuleParameters(cmd, referenceId, organizationReferenceId, organization, isEnabled, priority, isStopProcessing, isAppliedOnTop, isLogicalAND);
        return SQLiteHelper.ExecuteUpdateQuery(cmd);
    }

    /// <summary>
    /// The stored rule without its conditions; IsSuccess is false when no rule has that id.
    /// </summary>
    public static RuleDetailDto GetRule(int referenceId)
    {
        // IsSuccess keeps its default until a row is found.
        var rule = new RuleDetailDto();
        // Goes through the local Query runner, so a database error also yields the unsuccessful,
        // empty rule.
        DataTable dt = Query("Select * from tblRules where ReferenceId=@Param1", referenceId);
        if (dt != null && dt.Rows.Count > 0)
        {
            DataRow dr = dt.Rows[0];
            rule.ReferenceId = SQLiteHelper.GetIntValue(dr, "ReferenceId");
            rule.OrganizationReferenceId = SQLiteHelper.GetIntValue(dr, "OrganizationReferenceId");
            rule.Organization = SQLiteHelper.GetStringValue(dr, "Organization");
            rule.IsEnabled = SQLiteHelper.GetBooleanValue(dr, "IsEnabled");
            rule.Priority = SQLiteHelper.GetIntValue(dr, "Priority");
            rule.IsStopProcessing = SQLiteHelper.GetBooleanValue(dr, "IsStopProcessing");
            rule.IsAppliedOnTop = SQLiteHelper.GetBooleanValue(dr, "IsAppliedOnTop");
            rule.IsLogicalAND = SQLiteHelper.GetBooleanValue(dr, "IsLogicalAND");
            rule.IsContainBodyCondition = SQLiteHelper.GetBooleanValue(dr, "IsContainBodyCondition");
            rule.Type = SQLiteHelper.GetIntValue(dr, "Type");
            rule.SigHtml = SQLiteHelper.GetStringValue(dr, "SigHtml");
            rule.SigText = SQLiteHelper.GetStringValue(dr, "SigText");
            rule.SigRtf = SQLiteHelper.GetStringValue(dr, "SigRtf");
            rule.IsSuccess = true;
        }

        return rule;
    }

    /// <summary>
    /// Removes the rule together with its conditions.
    /// </summary>
    public static bool DeleteRule(int referenceId)
    {
        // Conditions are deleted before the rule in one command text, and both statements bind the
        // same @Param1.
        return Execute("Delete from tblRuleConditions where RuleReferenceId=@Param1; Delete from tblRules where ReferenceId=@Param1", referenceId);
    }

    public static void DeleteAllRules()
    {
        // Clears conditions and then rules for every rule; the result is dropped.
        SQLiteHelper.ExecuteUpdateQuery("Delete from tblRuleConditions; Delete from tblRules");
    }

    public static bool UpdateRuleSignature(int referenceId, int type, string sigHtml, string sigText, string sigRtf)
    {
        // Only the signature columns change; the rule's other settings stay as stored.
        var cmd = new SQLiteCommand("Update tblRules Set Type=@Param2, SigHtml=@Param3, SigText=@Param4, SigRtf=@Param5 where ReferenceId=@Param1");
        cmd.Parameters.Add(new SQLiteParameter("@Param1", referenceId));
        cmd.Parameters.Add(new SQLiteParameter("@Param2", type));
        // Null signature parts are stored as empty strings, not SQL NULL.
        cmd.Parameters.Add(new SQLiteParameter("@Param3", sigHtml ?? string.Empty));
        cmd.Parameters.Add(new SQLiteParameter("@Param4", sigText ?? string.Empty));
        cmd.Parameters.Add(new SQLiteParameter("@Param5", sigRtf ?? string.Empty));
        return SQLiteHelper.ExecuteUpdateQuery(cmd);
    }

    public static bool CheckRuleConditionExist(int referenceId)
    {
        return HasRows("Select ReferenceId from tblRuleConditions where ReferenceId=@Param1", referenceId);
    }

    public static bool InsertRuleCondition(int referenceId, int ruleReferenceId, string field, string @operator, string value, bool isException)
    {
        var cmd = new SQLiteCommand(
            "Insert into tblRuleConditions (ReferenceId,RuleReferenceId,Field,Operator,Value,IsException) VALUES (@Param1,@Param2,@Param3,@Param4,@Param5,@Param6)");
        // The parameter roles match the column lists: @Param1 ReferenceId through @Param6
        // IsException.
        AddConditionParameters(cmd, referenceId, ruleReferenceId, field, @operator, value, isException);
        return SQLiteHelper.ExecuteUpdateQuery(cmd);
    }

    public static bool UpdateRuleCondition(int referenceId, int ruleReferenceId, string field, string @operator, string value, bool isException)
    {
        var cmd = new SQLiteCommand(
            "Update tblRuleConditions Set RuleReferenceId=@Param2, Field=@Param3, Operator=@Param4, Value=@Param5, IsException=@Param6 where ReferenceId=@Param1");
        AddConditionParameters(cmd, referenceId, ruleReferenceId, field, @operator, value, isException);
        return SQLiteHelper.ExecuteUpdateQuery(cmd);
    }

    public static bool DeleteRuleCondition(int referenceId)
    {
        return Execute("Delete from tblRuleConditions where ReferenceId=@Param1", referenceId);
    }

    /// <summary>
    /// True when the statement ran, also when the rule had no conditions.
    /// </summary>
    public static bool DeleteAllConditionsForRule(int ruleReferenceId)
    {
        return Execute("Delete from tblRuleConditions where RuleReferenceId=@Param1", ruleReferenceId);
    }

    /// <summary>
    /// Stores whether the rule has a condition on the message body.
    /// </summary>
    public static bool IsContainBodyCondition(int ruleReferenceId, bool isContainBodyCondition)
    {
        // Matches on ReferenceId, so it only has an effect after InsertRule has created the rule.
        var cmd = new SQLiteCommand("Update tblRules Set IsContainBodyCondition=@Param2 where ReferenceId=@Param1");
        cmd.Parameters.Add(new SQLiteParameter("@Param1", ruleReferenceId));
        cmd.Parameters.Add(new SQLiteParameter("@Param2", isContainBodyCondition));
        return SQLiteHelper.ExecuteUpdateQuery(cmd);
    }

    private static void AddRuleParameters(SQLiteCommand cmd, int referenceId, int organizationReferenceId, string organization, bool isEnabled, int priority, bool isStopProcessing, bool isAppliedOnTop, bool isLogicalAND)
    {
        cmd.Parameters.Add(new SQLiteParameter("@Param1", referenceId));
        cmd.Parameters.Add(new SQLiteParameter("@Param2", organizationReferenceId));
        cmd.Parameters.Add(new SQLiteParameter("@Param3", organization ?? string.Empty));
        cmd.Parameters.Add(new SQLiteParameter("@Param4", isEnabled));
        cmd.Parameters.Add(new SQLiteParameter("@Param5", priority));
        cmd.Parameters.Add(new SQLiteParameter("@Param6", isStopProcessing));
        cmd.Parameters.Add(new SQLiteParameter("@Param7", isAppliedOnTop));
        cmd.Parameters.Add(new SQLiteParameter("@Param8", isLogicalAND));
    }

    private static void AddConditionParameters(SQLiteCommand cmd, int referenceId, int ruleReferenceId, string field, string @operator, string value, bool isException)
    {
        cmd.Parameters.Add(new SQLiteParameter("@Param1", referenceId));
        cmd.Parameters.Add(new SQLiteParameter("@Param2", ruleReferenceId));
        cmd.Parameters.Add(new SQLiteParameter("@Param3", field ?? string.Empty));
        cmd.Parameters.Add(new SQLiteParameter("@Param4", @operator ?? string.Empty));
        cmd.Parameters.Add(new SQLiteParameter("@Param5", value ?? string.Empty));
        cmd.Parameters.Add(new SQLiteParameter("@Param6", isException));
    }

    #endregion

    #region banners

    public static bool CheckBanner(int referenceId)
    {
        return HasRows("Select ReferenceId from tblBanners where ReferenceId=@Param1", referenceId);
    }

    public static bool AddBanner(PublishBannerDto banner)
    {
        // Banner exceptions are not written here; InsertBannerException adds them one address at a
        // time.
        return SaveBanner("Insert into tblBanners (ReferenceId,IsEnabled,BannerHtml,BannerText) VALUES (@Param1,@Param2,@Param3,@Param4)", banner);
    }

    public static bool UpdateBanner(PublishBannerDto banner)
    {
        return SaveBanner("Update tblBanners Set IsEnabled=@Param2, BannerHtml=@Param3, BannerText=@Param4 where ReferenceId=@Param1", banner);
    }

    /// <summary>
    /// Removes the banner together with its exceptions.
    /// </summary>
    public static bool DeleteBanner(int referenceId)
    {
        // Exceptions go first, matched by BannerReferenceId, then the banner by ReferenceId; both
        // statements use @Param1.
        return Execute("Delete from tblBannerExceptions where BannerReferenceId=@Param1; Delete from tblBanners where ReferenceId=@Param1", referenceId);
    }

    public static void DeleteAllBanners()
    {
        SQLiteHelper.ExecuteUpdateQuery("Delete from tblBannerExceptions; Delete from tblBanners");
    }

    public static void DeleteAllExceptionsForBanner(int bannerReferenceId)
    {
        // The result of the delete is dropped.
        Execute("Delete from tblBannerExceptions where BannerReferenceId=@Param1", bannerReferenceId);
    }

    public static void InsertBannerException(BannerExceptionDto bannerException)
    {
        // A plain insert: the same banner and address given twice add a second row unless a table
        // constraint rejects it, and the result is dropped either way.
        var cmd = new SQLiteCommand("Insert into tblBannerExceptions (BannerReferenceId,Email) VALUES (@Param1,@Param2)");
        cmd.Parameters.Add(new SQLiteParameter("@Param1", bannerException.BannerReferenceId));
        cmd.Parameters.Add(new SQLiteParameter("@Param2", bannerException.Email ?? string.Empty));
        SQLiteHelper.ExecuteUpdateQuery(cmd);
    }

    private static bool SaveBanner(string query, PublishBannerDto banner)
    {
        var cmd = new SQLiteCommand(query);
        cmd.Parameters.Add(new SQLiteParameter("@Param1", banner.ReferenceId));
        cmd.Parameters.Add(new SQLiteParameter("@Param2", banner.IsEnabled));
        cmd.Parameters.Add(new SQLiteParameter("@Param3", banner.BannerHtml ?? string.Empty));
        cmd.Parameters.Add(new SQLiteParameter("@Param4", banner.BannerText ?? string.Empty));
        return SQLiteHelper.ExecuteUpdateQuery(cmd);
    }

    #endregion

    #region licences

    public static bool UpdateEntityLicense(int quota)
    {
        // The entity-wide quota is a tblSetting column, while per-organisation counts live in
        // tblOrganizationLicenses.
        return UpdateSetting("EntityLicenseQuota", quota);
    }

    public static void DeleteOrganizationLicense()
    {
        SQLiteHelper.ExecuteUpdateQuery("Delete from tblOrganizationLicenses");
    }

    public static bool AddOrganizationLicense(int organizationReferenceId, int count)
    {
        // Insert or Replace swaps out any row that conflicts on a table constraint instead of
        // failing.
        var cmd = new SQLiteCommand("Insert or Replace into tblOrganizationLicenses (OrganizationReferenceId,Count) VALUES (@Param1,@Param2)");
        cmd.Parameters.Add(new SQLiteParameter("@Param1", organizationReferenceId));
        cmd.Parameters.Add(new SQLiteParameter("@Param2", count));
        return SQLiteHelper.ExecuteUpdateQuery(cmd);
    }

    #endregion

    #region mailboxes

    public static int GetEntityMailboxCount()
    {
        DataTable dt = SQLiteHelper.ExecuteQuery("Select count(*) as MailboxCount from tblMailboxes");
        // count(*) returns one row even for an empty table, so 0 comes back either for no
        // mailboxes or when the query gives no table.
        return dt != null && dt.Rows.Count > 0 ? SQLiteHelper.GetIntValue(dt.Rows[0], "MailboxCount") : 0;
    }

    public static List<string> GetEntityMailboxes()
    {
        var mailboxes = new List<string>();
        DataTable dt = SQLiteHelper.ExecuteQuery("Select Mailbox from tblMailboxes");
        // A null table gives an empty list, so a failed read looks the same as having no
        // mailboxes.
        if (dt != null)
            foreach (DataRow dr in dt.Rows)
                mailboxes.Add(SQLiteHelper.GetStringValue(dr, "Mailbox"));

        return mailboxes;
    }

    /// <summary>
    /// tblMailboxes keeps only the address, so organizationId is not stored; an address already
    /// stored is left as it is and counts as success.
    /// </summary>
    public static bool AddEntityMailbox(string mailbox, int organizationId)
    {
        var cmd = new SQLiteCommand("Insert or Ignore into tblMailboxes (Mailbox) VALUES (@Param1)");
        cmd.Parameters.Add(new SQLiteParameter("@Param1", mailbox));
        return SQLiteHelper.ExecuteUpdateQuery(cmd);
    }

    /// <summary>
    /// Removes the address; flag has no stored counterpart and does not change the removal.
    /// </summary>
    public static void RemoveEntityMailbox(string mailbox, bool flag)
    {
        var cmd = new SQLiteCommand("Delete from tblMailboxes where Mailbox=@Param1");
        cmd.Parameters.Add(new SQLiteParameter("@Param1", mailbox));
        SQLiteHelper.ExecuteUpdateQuery(cmd);
    }

    public static void RemoveAllMailboxes()
    {
        SQLiteHelper.ExecuteUpdateQuery("Delete from tblMailboxes");
    }

    #endregion

    #region sent signatures

    public static List<SentSignatureModel> GetAllSentSignatures()
    {
        var signatures = new List<SentSignatureModel>();
        // Reads every row at once; there is no order by, so rows come in whatever order SQLite
        // yields.
        DataTable dt = SQLiteHelper.ExecuteQuery("Select * from tblSentSignatures");
        if (dt != null)
            foreach (DataRow dr in dt.Rows)
                signatures.Add(new SentSignatureModel
                {
                    Id = SQLiteHelper.GetIntValue(dr, "Id"),
                    RuleReferenceId = SQLiteHelper.GetIntValue(dr, "RuleReferenceId"),
                    Sender = SQLiteHelper.GetStringValue(dr, "Sender"),
                    DateSent = SQLiteHelper.GetStringValue(dr, "DateSent")
                });

        return signatures;
    }

    public static void DeleteSentSignature(int id)
    {
        // Deletes by the Id that GetAllSentSignatures returned; the result is dropped.
        Execute("Delete from tblSentSignatures where Id=@Param1", id);
    }

    #endregion

    private static bool HasRows(string query, int id)
    {
        // Query returns null on a database error, so a failed lookup reads as false, the same as
        // "not found".
        DataTable dt = Query(query, id);
        return dt != null && dt.Rows.Count > 0;
    }

    /// <summary>
    /// Runs a query whose only parameter, @Param1, is the id; null when it fails.
    /// </summary>
    private static DataTable Query(string query, int id)
    {
        try
        {
            // Opens a connection of its own to SQLiteHelper.DbAddress; the using declarations
            // dispose the connection, command and adapter on return or on an exception.
            using var conn = new SQLiteConnection(SQLiteHelper.DbAddress);
            using var cmd = new SQLiteCommand(query, conn);
            cmd.Parameters.Add(new SQLiteParameter("@Param1", id));
            var dt = new DataTable();
            using var adapter = new SQLiteDataAdapter(cmd);
            // Fill opens the closed connection itself and closes it again afterwards.
            adapter.Fill(dt);
            return dt;
        }
        catch (Exception ex)
        {
            // Logs the query text but not the bound id.
            Logger.LogDBException("Query", "", query, ex.Message);
            return null;
        }
    }

    private static bool Execute(string query, int id)
    {
        // No connection is set on the command; it is handed to SQLiteHelper.ExecuteUpdateQuery as
        // it is.
        var cmd = new SQLiteCommand(query);
        cmd.Parameters.Add(new SQLiteParameter("@Param1", id));
        return SQLiteHelper.ExecuteUpdateQuery(cmd);
    }
}
