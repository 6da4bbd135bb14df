namespace CyveVel.Common.Shared.Models;

public class StatusDto
{
    public bool IsSuccess { get; set; }
    public string ErrorDetails { get; set; }
}

/// <summary>
/// The signed and encrypted envelope every enveloped hub message travels in.
/// </summary>
public class RequestResponseModel
{
    public string PayLoad { get; set; }
    public string SymmetricKey { get; set; }
    public string Signature { get; set; }
}

/// <summary>
/// The claims of an entity's token.
/// </summary>
public class EntityJwtModel
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string HubURL { get; set; }
    public string SenderKey { get; set; }
    public string ReceiverKey { get; set; }
}

public class JWTConfigurationModel
{
    public string Secret { get; set; }
    public string Audience { get; set; }
    public string Issuer { get; set; }
    public string HubUrl { get; set; }
}

/// <summary>
/// The last authentication reply the hub sent for this process.
/// </summary>
public static class TokenValidationDto
{
    public static bool IsUpdated { get; set; }
    public static bool IsSuccess { get; set; }
    public static string ErrorDetails { get; set; }
}

public class ClientResponseDto
{
    public string ActionName { get; set; }
    public string JwtToken { get; set; }
    public int ReferenceId { get; set; }
    public bool IsSuccess { get; set; }
    public string ErrorDetails { get; set; }
}

public class RegistryDto
{
    public string AppVersion { get; set; }
    public string ReleaseDate { get; set; }
    public bool IsMultipleEntities { get; set; }
}

public class AgentDetailsDto
{
}
