/*
 * Tests rule evaluation of the signature library by writing rule and condition rows straight into
 * the agent database, then sending test mails through TransportAgentHelper.SendTestMail. The
 * returned signature HTML and flags are compared against the expected values. Each test stores
 * entity 1's DC settings first, so sender properties such as department, display name and title
 * resolve.
 */
using CyveVel.Common.Shared.Models;
using CyveVel.Publisher.PublisingAgent.Helper;
using CyveVelLib;

namespace CyveVel.Tests.Signature;

/// <summary>
/// Rule branches of the signature library, through the agent's TransportAgentHelper.SendTestMail with rules
/// written into the agent database; the sender's properties come from the AD stand-in.
/// </summary>
[Collection("Agent")]
public class RuleTests
{
    [Fact]
    public void ConditionsCombineWithAndOrOr()
    {
        // Rule 2, priority 1, needs Engineering AND a subject containing "release"; rule 1,
        // priority 2, needs Engineering OR a recipient at fabrikam.test.
        Rules("(2, 1, 1, 1, 1, 0, 0, '<p>and</p>'), (1, 1, 1, 2, 0, 0, 0, '<p>or</p>')",
            "(2, 'department', 'Equals', 'Engineering', 0), (2, 'Subject', 'Contains', 'release', 0), " +
            "(1, 'department', 'Equals', 'Engineering', 0), (1, 'Recipient', 'EndsWith', '@fabrikam.test', 0)");
        // Carol is in Engineering, so "Release notes" gives the AND rule, while "Lunch" leaves
        // only the OR rule; Alice reaches the OR rule through the fabrikam recipient.
        Assert.Equal("<p>and</p>", Test("carol@contoso.test", "Release notes").Signature);
        Assert.Equal("<p>or</p>", Test("carol@contoso.test", "Lunch").Signature);
        Assert.Equal("<p>or</p>", Test("alice@contoso.test", "Lunch", "joe@fabrikam.test").Signature);
        var none = Test("alice@contoso.test", "Release notes", "bob@contoso.test");
        Assert.True(none.IsSuccess);
        // No rule matching still counts as success, just without a signature.
        Assert.Null(none.Signature);
    }

    [Fact]
    public void ExceptionStopProcessingAndDisabledRule()
    {
        // The exception condition keeps Dave out of rule 1; rule 2 stops processing for
        // Engineering senders, so rule 3 only reaches Alice; rule 4 is disabled and never appears.
        Rules("(1, 1, 1, 1, 1, 0, 0, '<p>{{displayName}}, {{Title}}{{pager}}</p>'), (2, 2, 1, 2, 1, 1, 1, '<p>Eng</p>'), " +
            "(3, 2, 1, 3, 1, 0, 0, '<p>Late & co</p>'), (4, 1, 0, 0, 1, 0, 0, '<p>off</p>')",
            "(1, 'Sender', 'Equals', 'DAVE@contoso.test', 1), (2, 'department', 'StartsWith', 'Eng', 0)");
        var carol = Test("carol@contoso.test");
        Assert.Equal("<p>Carol White, Software Engineer</p><p>Eng</p>", carol.Signature);
        Assert.False(carol.IsAppliedOnTop);
        var dave = Test("dave@contoso.test");
        Assert.Equal("<p>Eng</p>", dave.Signature);
        Assert.True(dave.IsAppliedOnTop);
        Assert.Equal("<p>Alice Smith, Sales Manager</p><p>Late & co</p>", Test("alice@contoso.test").Signature);
    }

    /// <summary>
    /// Replaces the stored rules: rows of (ReferenceId, Type, IsEnabled, Priority, IsLogicalAND,
    /// IsStopProcessing, IsAppliedOnTop, SigHtml) and of (RuleReferenceId, Field, Operator, Value, IsException).
    /// </summary>
    private static void Rules(string rules, string conditions)
    {
        TestEnvironment.StoreDCSettings();
        // Both tables are emptied, then the caller's text is spliced in as VALUES lists, so it
        // must be SQL literal tuples.
        TestEnvironment.Execute(TestEnvironment.AgentDatabase, "DELETE FROM tblRules; DELETE FROM tblRuleConditions; " +
            $"INSERT INTO tblRules (ReferenceId, Type, IsEnabled, Priority, IsLogicalAND, IsStopProcessing, IsAppliedOnTop, SigHtml) VALUES {rules}; " +
            $"INSERT INTO tblRuleConditions (RuleReferenceId, Field, Operator, Value, IsException) VALUES {conditions};");
    }

    private static RuleTestResultDto Test(string sender, string subject = "", params string[] recipients)
    {
        return TransportAgentHelper.SendTestMail(new Mail { Sender = sender, Subject = subject, Recipients = recipients.ToList() });
    }
}
