using System.Text;
using CyveVel.Common.Shared.Models;
using Newtonsoft.Json;

namespace CyveVel.Common.Shared.Helpers;

public static class JWTHelper
{
    /// <summary>
    /// Reads the entity claims from the token's payload; the signature is not checked. A token
    /// that cannot be read gives an empty model, whose Id is 0.
    /// </summary>
    public static EntityJwtModel DecodeEntityJWT(string jwt)
    {
        try
        {
            var payload = jwt.Split('.')[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            var json = Encoding.UTF8.GetString(Convert.FromBase64String(payload));
            return JsonConvert.DeserializeObject<EntityJwtModel>(json) ?? new EntityJwtModel();
        }
        catch (Exception)
        {
            return new EntityJwtModel();
        }
    }
}
