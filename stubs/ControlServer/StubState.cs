// Stand-in for the control server, used for development and tests only: its entities, the tokens
// it issues, the agent connections and the record of every call it receives.
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ControlServer;

public class Entity
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string SenderKey { get; set; }
    public string ReceiverKey { get; set; }
    public string OrganizationalUnits { get; set; }
}

public class StubState(IConfiguration configuration, string baseUrl)
{
    private readonly List<Entity> entities = configuration.GetSection("Entities").Get<List<Entity>>();
    private readonly IConfigurationSection jwt = configuration.GetSection("Jwt");
    private readonly List<JObject> calls = new();
    private readonly ConcurrentDictionary<string, (Entity Entity, long Order)> connections = new();
    private long order;

    public Entity Entity(int? id) => entities.FirstOrDefault(e => e.Id == id);

    /// <summary>
    /// An AES-encrypted (default key) HS256 JWT carrying the entity claims the agent reads.
    /// </summary>
    public string IssueToken(Entity entity)
    {
        var claims = new JObject
        {
            ["Id"] = entity.Id, ["Name"] = entity.Name, ["HubURL"] = baseUrl + "/ServerNotificationHub",
            ["SenderKey"] = entity.SenderKey, ["ReceiverKey"] = entity.ReceiverKey,
            ["iss"] = jwt["Issuer"], ["aud"] = jwt["Audience"], ["iat"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
        };
        var unsigned = Base64Url.EncodeToString(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." +
            Base64Url.EncodeToString(Encoding.UTF8.GetBytes(claims.ToString(Formatting.None)));
        return EncryptionHelper.AESEncrypt(unsigned + "." + Sign(unsigned));
    }

    /// <summary>
    /// The entity of a token this server issued (a trailing "::Test" is ignored), else null.
    /// </summary>
    public Entity EntityOfToken(string token)
    {
        var decrypted = EncryptionHelper.AESDecrypt((token ?? "").Split("::Test")[0]);
        var dot = decrypted.LastIndexOf('.');
        return dot > 0 && decrypted[(dot + 1)..] == Sign(decrypted[..dot]) ? Entity(JWTHelper.DecodeEntityJWT(decrypted).Id) : null;
    }

    private string Sign(string unsigned)
    {
        using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(jwt["Secret"]));
        return Base64Url.EncodeToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(unsigned)));
    }

    /// <summary>
    /// The token of a request: the bearer header, else the ACCESS_TOKEN query value (whose
    /// unescaped '+' the query parser turned into a space).
    /// </summary>
    public static string TokenOf(HttpRequest request)
    {
        var header = request?.Headers.Authorization.ToString() ?? "";
        return header.StartsWith("Bearer ") ? header[7..] : request?.Query["ACCESS_TOKEN"].ToString().Replace(' ', '+');
    }

    /// <summary>
    /// The envelope of the shared ExtensionHelper, signed and encrypted under the given key.
    /// </summary>
    public static RequestResponseModel Seal(object model, string key)
    {
        var payload = ExtensionHelper.GenerateEncryptedPayLoad(model);
        return new RequestResponseModel
        {
            PayLoad = payload.Item2,
            SymmetricKey = ExtensionHelper.EncryptSymmetricKey(payload.Item1, key),
            Signature = ExtensionHelper.SignEncryptedData(payload.Item2, key)
        };
    }

    /// <summary>
    /// The decrypted content of an envelope, or an error object holding the envelope when it does
    /// not verify under the key.
    /// </summary>
    public static JToken Open(RequestResponseModel model, string key)
    {
        return ExtensionHelper.ValidateHashedData(model, key)
            ? ExtensionHelper.DecryptPayload<JToken>(model, key)
            : new JObject { ["error"] = "envelope does not verify", ["envelope"] = model == null ? null : JToken.FromObject(model) };
    }

    public void Record(string method, JToken payload, string connectionId, int? entityId)
    {
        var call = new JObject { ["method"] = method, ["payload"] = payload, ["connectionId"] = connectionId, ["entityId"] = entityId };
        lock (calls)
        {
            calls.Add(call);
        }
        Console.WriteLine($"{method} {payload?.ToString(Formatting.None)}");
    }

    public string Calls()
    {
        lock (calls)
        {
            return new JArray(calls).ToString(Formatting.None);
        }
    }

    public void ClearCalls()
    {
        lock (calls)
        {
            calls.Clear();
        }
    }

    public void Connected(string connectionId, Entity entity) => connections[connectionId] = (entity, Interlocked.Increment(ref order));

    public void Disconnected(string connectionId) => connections.TryRemove(connectionId, out _);

    public Entity EntityOfConnection(string connectionId) => connections.TryGetValue(connectionId, out var c) ? c.Entity : null;

    /// <summary>
    /// The newest connection of the entity, or of any entity when none is given.
    /// </summary>
    public string NewestConnection(int? entityId)
    {
        return connections.Where(c => entityId == null || c.Value.Entity?.Id == entityId)
            .OrderByDescending(c => c.Value.Order).Select(c => c.Key).FirstOrDefault();
    }
}
