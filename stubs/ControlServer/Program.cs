// Stand-in for the control server, used for development and tests only: the hub the publishing
// agent connects to, the REST calls of the agent and the utilities, and tester endpoints under
// /stub (tokens, DC settings, server-to-agent commands, the record of calls). Loopback only.
using System.Text.Json;
using System.Text.RegularExpressions;
using ControlServer;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Models;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
var url = builder.Configuration["urls"] ?? Environment.GetEnvironmentVariable("CONTROL_SERVER_URL") ?? "http://127.0.0.1:5080";
var baseUrl = "http://127.0.0.1:" + new Uri(url.Split(';')[0]).Port;
builder.WebHost.UseUrls(baseUrl);
builder.Services.AddSignalR();
var state = new StubState(builder.Configuration, baseUrl);
builder.Services.AddSingleton(state);
var app = builder.Build();
app.MapHub<ServerNotificationHub>("/ServerNotificationHub");

// Server-to-agent commands by the shape of their handler in the agent's ClientListener.
var commands = new Dictionary<string, string[]>
{
    // On<RequestResponseModel, RequestResponseModel>: input sealed with ReceiverKey, client result sealed with SenderKey.
    ["sealed-result"] = ["PublishAddRule", "PublishDeleteRule", "PublishBanner", "PublishDeleteBanner", "ValidateUser", "CheckMailboxDeletion",
        "ValidateAzureUser", "CheckAndCreateGroup", "GetOUs", "GetAllGroups", "GetGroupMembers", "TestRules", "GetSenderProperties", "RemoveEntityMailbox"],
    // On<RequestResponseModel>(name, () => ...): no input, client result sealed with SenderKey.
    ["result"] = ["IsAgentAlive", "GetUsedMailboxCount", "GetServerADConn", "GetEntityMailboxes", "PrepareForDisable", "PrepareForEnable"],
    // On<RequestResponseModel>(name, input => ...): input sealed with ReceiverKey, no reply.
    ["sealed"] = ["DisconnectClient", "UpdateSentItems", "UpdateCustomDelimeters", "UpdateIsSplitMessageSettings", "UpdateEntityLicensceQuota",
        "UpdateOrganizationLicensceQuota", "UpdateOrganizationLevelSettings", "AddUpdateEntityMailbox", "SyncEntityMailboxes", "UpdateEntityDebugSetting",
        "UpdateTextToHtmlSettings", "SyncTextToHtmlSettings", "UpdateExceptionalSMTPS"],
    // On<SomeDto>: the body object as it is.
    ["plain"] = ["TokenAuthenticationResponse", "SyncRule", "NotifyConnectionAlreadyExist", "PublishAddRuleCondition", "PublishUpdateRuleSignature"],
    // On<int, string> and On<string, string>: the body array's elements as arguments.
    ["args"] = ["PublishDeleteRuleCondition", "UpdateDCSettings", "UpdateJwtToken"],
    // On(name, () => ...): no input.
    ["none"] = ["RestartAgent", "RevertDebugLogsSettings"],
}.SelectMany(shape => shape.Value.Select(name => (name, shape.Key))).ToDictionary(c => c.name, c => c.Key);

var adDefaults = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "settings.env"))
    .Select(line => Regex.Match(line, @"^(\w+)=(?:\$\{\w+:-(.*)\}|(.*))$")).Where(m => m.Success)
    .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);

app.MapGet("/stub/token/{entityId:int}", (int entityId) =>
    state.Entity(entityId) is { } entity ? Results.Text(state.IssueToken(entity)) : Json(new { error = "unknown entity" }, 404));

app.MapGet("/stub/dcsettings/{entityId:int}", (int entityId) =>
{
    if (state.Entity(entityId) is not { } entity)
    {
        return Json(new { error = "unknown entity" }, 404);
    }
    return Json(new
    {
        DomainControllers = new[] { Ad("AD_HOST") + ":" + Ad("AD_PORT") },
        Username = Ad("AD_ADMIN_DN"),
        Password = CryptoHelper.Encrypt(Ad("AD_ADMIN_PASSWORD"), CryptoHelper.DCSettingPassword),
        SecurityType = "LDAP",
        IsGCEnabled = false,
        entity.OrganizationalUnits
    });
});

app.MapPost("/stub/command/{name}", async (string name, int? entityId, HttpRequest request, IHubContext<ServerNotificationHub> hub) =>
{
    if (!commands.TryGetValue(name, out var shape))
    {
        return Json(new { error = "unknown command " + name }, 404);
    }
    var connectionId = state.NewestConnection(entityId);
    if (connectionId == null)
    {
        return Json(new { error = "no agent connection" }, 404);
    }
    var entity = state.EntityOfConnection(connectionId);
    var body = await new StreamReader(request.Body).ReadToEndAsync();
    var client = hub.Clients.Client(connectionId);
    // An agent that does not answer a client result within a minute gets an error reply.
    using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60));
    try
    {
        RequestResponseModel reply = null;
        switch (shape)
        {
            case "sealed-result":
                reply = await client.InvokeAsync<RequestResponseModel>(name, StubState.Seal(JsonConvert.DeserializeObject<JToken>(body), entity?.ReceiverKey), timeout.Token);
                break;
            case "result":
                reply = await client.InvokeAsync<RequestResponseModel>(name, timeout.Token);
                break;
            case "sealed":
                await client.SendAsync(name, StubState.Seal(JsonConvert.DeserializeObject<JToken>(body), entity?.ReceiverKey));
                break;
            case "plain":
                await client.SendAsync(name, JsonDocument.Parse(body).RootElement);
                break;
            case "args":
                await client.SendCoreAsync(name, JsonDocument.Parse(body).RootElement.EnumerateArray().Select(a => (object)a).ToArray());
                break;
            default:
                await client.SendAsync(name);
                break;
        }
        var opened = reply == null ? null : StubState.Open(reply, entity?.SenderKey);
        Console.WriteLine($"command {name} -> {connectionId} {(reply == null ? "sent" : "reply " + opened?.ToString(Formatting.None))}");
        return reply == null ? Json(new { sent = true }) : Json(new { reply = opened });
    }
    catch (Exception ex)
    {
        var error = timeout.IsCancellationRequested ? "the agent did not answer within 60 s" : ex.Message;
        Console.WriteLine($"command {name} -> {connectionId} failed: {error}");
        return Json(new { error }, timeout.IsCancellationRequested ? 504 : 502);
    }
});

app.MapGet("/stub/calls", () => Results.Text(state.Calls(), "application/json"));
app.MapDelete("/stub/calls", () =>
{
    state.ClearCalls();
    return Json(new { cleared = true });
});

app.MapPost("/Auth/ValidateToken", async (HttpRequest request) =>
{
    var token = await Rest(request, "POST Auth/ValidateToken");
    return state.EntityOfToken(token?.Type == JTokenType.String ? (string)token : null) != null
        ? Json(new StatusDto { IsSuccess = true })
        : Json(new StatusDto { ErrorDetails = "Invalid token." }, 401);
});
app.MapGet("/Status", async (HttpRequest request) =>
{
    await Rest(request, "GET Status");
    return Json(new StatusDto { IsSuccess = true });
});
app.MapPost("/error", async (HttpRequest request) =>
{
    await Rest(request, "POST error");
    return Results.Ok();
});
app.MapPost("/sentItems/auditLog", async (HttpRequest request) =>
{
    await Rest(request, "POST sentItems/auditLog");
    return Results.Ok();
});

app.Run();

// Records a REST call with its JSON body (or the raw text) and the entity of its bearer token.
async Task<JToken> Rest(HttpRequest request, string method)
{
    var body = await new StreamReader(request.Body).ReadToEndAsync();
    JToken payload;
    try
    {
        payload = body.Length == 0 ? null : JToken.Parse(body);
    }
    catch (JsonReaderException)
    {
        payload = body;
    }
    state.Record(method, payload, null, state.EntityOfToken(StubState.TokenOf(request))?.Id);
    return payload;
}

string Ad(string name) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } value ? value : adDefaults.GetValueOrDefault(name);

static IResult Json(object value, int status = 200) => Results.Text(JsonConvert.SerializeObject(value), "application/json", statusCode: status);
