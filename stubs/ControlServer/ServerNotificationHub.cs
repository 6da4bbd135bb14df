// Stand-in for the control server, used for development and tests only: the hub the publishing
// agent connects to. It records every call; enveloped payloads are opened with the caller's
// SenderKey and replies are sealed with its ReceiverKey.
using CyveVel.Common.Shared.Models;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;

namespace ControlServer;

public class ServerNotificationHub(StubState state) : Hub
{
    /// <summary>
    /// Refuses no connection; the entity of a token it issued is remembered for the connection.
    /// </summary>
    public override Task OnConnectedAsync()
    {
        var entity = state.EntityOfToken(StubState.TokenOf(Context.GetHttpContext()?.Request));
        state.Connected(Context.ConnectionId, entity);
        Console.WriteLine($"connected {Context.ConnectionId} entity {entity?.Id.ToString() ?? "unknown"}");
        return base.OnConnectedAsync();
    }

    public override Task OnDisconnectedAsync(Exception exception)
    {
        state.Disconnected(Context.ConnectionId);
        Console.WriteLine($"disconnected {Context.ConnectionId} {exception?.Message}");
        return base.OnDisconnectedAsync(exception);
    }

    private Entity Caller => state.EntityOfConnection(Context.ConnectionId);

    private void Record(string method, JToken payload) => state.Record(method, payload, Context.ConnectionId, Caller?.Id);

    private void Open(string method, RequestResponseModel model) => Record(method, StubState.Open(model, Caller?.SenderKey));

    private RequestResponseModel Reply(bool value) => StubState.Seal(value, Caller?.ReceiverKey);

    public void SendMessage(string eInfo) => Record(nameof(SendMessage), eInfo);

    public async Task UploadDebugFile(IAsyncEnumerable<byte[]> stream)
    {
        long bytes = 0;
        await foreach (var chunk in stream)
        {
            bytes += chunk.Length;
        }
        Record(nameof(UploadDebugFile), new JObject { ["bytes"] = bytes });
    }

    public void NotifyPortal(ClientResponseDto retDto) => Record(nameof(NotifyPortal), JToken.FromObject(retDto));

    public void UpdateSentSignatures(RequestResponseModel model) => Open(nameof(UpdateSentSignatures), model);

    public void PushAgentErrorLogs(RequestResponseModel model) => Open(nameof(PushAgentErrorLogs), model);

    public void SyncResources() => Record(nameof(SyncResources), null);

    /// <summary>
    /// Answers the caller with TokenAuthenticationResponse, successful only for a token it issued.
    /// </summary>
    public Task AuthenticateToken(string token)
    {
        Record(nameof(AuthenticateToken), token);
        var valid = state.EntityOfToken(token) != null;
        return Clients.Caller.SendAsync("TokenAuthenticationResponse", new StatusDto { IsSuccess = valid, ErrorDetails = valid ? null : "Invalid token." });
    }

    public void PushMachineNameToHUB(string machineName) => Record(nameof(PushMachineNameToHUB), machineName);

    public void PushAgentDetailsToServer(RequestResponseModel model) => Open(nameof(PushAgentDetailsToServer), model);

    public void AddEntityAuditLog(RequestResponseModel model) => Open(nameof(AddEntityAuditLog), model);

    public void LogEntityException(RequestResponseModel model) => Open(nameof(LogEntityException), model);

    public void SyncEntityMbxCount() => Record(nameof(SyncEntityMbxCount), null);

    /// <summary>
    /// Licence check: always refused.
    /// </summary>
    public RequestResponseModel CheckEntityVerification()
    {
        Record(nameof(CheckEntityVerification), null);
        return Reply(false);
    }

    /// <summary>
    /// Licence check: always refused.
    /// </summary>
    public RequestResponseModel VerifyOrganizationQuota(RequestResponseModel model)
    {
        Open(nameof(VerifyOrganizationQuota), model);
        return Reply(false);
    }

    /// <summary>
    /// True for a connection made with a token it issued.
    /// </summary>
    public RequestResponseModel VerifyConnectivity()
    {
        Record(nameof(VerifyConnectivity), null);
        return Reply(Caller != null);
    }
}
