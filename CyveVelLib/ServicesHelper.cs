using System.Data;
using System.Data.SQLite;
using System.Net;
using System.Text.RegularExpressions;
using CyveVel.Common.Shared.Helpers;
using Newtonsoft.Json;

namespace CyveVelLib;

/// <summary>
/// Applies the rules stored in the agent database to a mail.
/// Rule vocabulary (tblRules, tblRuleConditions):
/// <list type="bullet">
/// <item>Type: 1 signature, 2 disclaimer. The text applied is SigHtml.</item>
/// <item>Field: "Sender", "Recipient" (holds when it holds for any recipient), "Subject", or the name of a
/// directory property of the sender, e.g. "department" or "title" (a property the sender lacks never holds).</item>
/// <item>Operator: "Equals", "Contains", "StartsWith", "EndsWith", ignoring case; any other never holds.</item>
/// <item>Placeholder: {{name}} with a directory property name (ignoring case), e.g. {{displayName}}, is
/// replaced by the sender's value, HTML-encoded, or by nothing where the sender lacks it.</item>
/// </list>
/// </summary>
public class ServicesHelper
{
    public DCSetting dcSetting;
    public string domainName;
    public string userName;
    public string decryptedPassword;
    public SigSetting sigSetting;
    public Classes.ListUserProperty userProperties;
    public int signaturePosition;

    /// <summary>
    /// Reads the settings row (Id 1) of the agent database.
    /// </summary>
    public SigSetting GetSetting()
    {
        var row = Query("SELECT DCSetting, JsonEmailDelimiter FROM tblSetting WHERE Id = @id", new SQLiteParameter("@id", 1)).Rows[0];
        return new SigSetting { DCSetting = row["DCSetting"].ToString(), JsonEmailDelimiter = row["JsonEmailDelimiter"].ToString() };
    }

    /// <summary>
    /// Goes through the enabled rules by ascending Priority. A rule matches when its conditions hold (all of
    /// them with IsLogicalAND, else any; a rule without conditions matches every mail) and none of its
    /// exception conditions (IsException) holds; processing stops after a matching rule with IsStopProcessing.
    /// The first matching signature rule and the first matching disclaimer rule are applied, with the
    /// sender's properties (userProperties) filled in. signaturePosition is 1 when the signature rule applied
    /// (without one, the disclaimer rule) is IsAppliedOnTop, else 0. Returns the SigEx as JSON.
    /// </summary>
    public string SignatureEx(string mailJson)
    {
        var mail = JsonConvert.DeserializeObject<Mail>(mailJson);
        var conditions = Query("SELECT RuleReferenceId, Field, Operator, Value, IsException FROM tblRuleConditions")
            .Rows.Cast<DataRow>().ToLookup(c => Convert.ToInt64(c["RuleReferenceId"]));
        DataRow signatureRule = null, disclaimerRule = null;
        foreach (DataRow rule in Query("SELECT * FROM tblRules WHERE IsEnabled = @enabled ORDER BY Priority, ReferenceId", new SQLiteParameter("@enabled", 1)).Rows)
        {
            var ruleConditions = conditions[Convert.ToInt64(rule["ReferenceId"])].ToList();
            var tests = ruleConditions.Where(c => !Convert.ToBoolean(c["IsException"])).Select(c => Holds(mail, c)).ToList();
            var matches = Convert.ToBoolean(rule["IsLogicalAND"]) || tests.Count == 0 ? tests.All(t => t) : tests.Any(t => t);
            if (!matches || ruleConditions.Any(c => Convert.ToBoolean(c["IsException"]) && Holds(mail, c)))
            {
                continue;
            }
            var type = Convert.ToInt32(rule["Type"]);
            if (type == 1 && signatureRule == null)
            {
                signatureRule = rule;
            }
            else if (type == 2 && disclaimerRule == null)
            {
                disclaimerRule = rule;
            }
            if (Convert.ToBoolean(rule["IsStopProcessing"]))
            {
                break;
            }
        }
        var sigEx = new SigEx
        {
            SigApplied = signatureRule != null,
            Signature = Fill(signatureRule),
            DisApplied = disclaimerRule != null,
            Disclaimer = Fill(disclaimerRule),
        };
        var applied = signatureRule ?? disclaimerRule;
        signaturePosition = applied != null && Convert.ToBoolean(applied["IsAppliedOnTop"]) ? 1 : 0;
        return JsonConvert.SerializeObject(sigEx);
    }

    private bool Holds(Mail mail, DataRow condition)
    {
        var field = condition["Field"].ToString();
        var texts = field.Equals("Sender", StringComparison.OrdinalIgnoreCase) ? new List<string> { mail.Sender }
            : field.Equals("Recipient", StringComparison.OrdinalIgnoreCase) ? mail.Recipients ?? new List<string>()
            : field.Equals("Subject", StringComparison.OrdinalIgnoreCase) ? new List<string> { mail.Subject }
            : new List<string> { Property(field) };
        var value = condition["Value"].ToString();
        return texts.Any(text => text != null && condition["Operator"].ToString() switch
        {
            "Equals" => text.Equals(value, StringComparison.OrdinalIgnoreCase),
            "Contains" => text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0,
            "StartsWith" => text.StartsWith(value, StringComparison.OrdinalIgnoreCase),
            "EndsWith" => text.EndsWith(value, StringComparison.OrdinalIgnoreCase),
            _ => false,
        });
    }

    private string Property(string name)
    {
        return userProperties?.ADProperties?.FirstOrDefault(p => p.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value;
    }

    private string Fill(DataRow rule)
    {
        return rule == null ? null : Regex.Replace(rule["SigHtml"].ToString(), @"\{\{(\w+)\}\}", m => WebUtility.HtmlEncode(Property(m.Groups[1].Value) ?? string.Empty));
    }

    private static DataTable Query(string sql, params SQLiteParameter[] parameters)
    {
        using var conn = new SQLiteConnection("Data Source=" + RegistryHelper.GetDatabaseFilePath() + ";Version=3;");
        conn.Open();
        using var command = new SQLiteCommand(sql, conn);
        command.Parameters.AddRange(parameters);
        var table = new DataTable();
        using var adapter = new SQLiteDataAdapter(command);
        adapter.Fill(table);
        return table;
    }
}
