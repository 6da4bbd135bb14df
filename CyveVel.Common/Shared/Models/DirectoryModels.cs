namespace CyveVel.Common.Shared.Models;

public class LoginModel
{
    public string Username { get; set; }
    public string Password { get; set; }
}

public class GeneralRequestModel
{
    public string Property { get; set; }
}

public class SenderPropertiesRequestModel
{
    public string Sender { get; set; }
    public bool Thumbnail { get; set; }
}

/// <summary>
/// The outcome of a user check: IsSuccess only when every check made passed; ErrorDetails names
/// the first that failed.
/// </summary>
public class ADUserResponseDto
{
    public bool IsSuccess { get; set; }
    public bool IsUserFound { get; set; }
    public bool IsPasswordValid { get; set; }
    public bool IsInOrganizationalUnit { get; set; }
    public string DisplayName { get; set; }
    public string Mail { get; set; }
    public string ErrorDetails { get; set; }
}

/// <summary>
/// The checked addresses no directory object carries any more (as mail or smtp proxy address).
/// </summary>
public class DeletedMailboxDto
{
    public List<string> DeletedMailboxes { get; set; } = new();
    public bool IsSuccess { get; set; }
}

/// <summary>
/// An organizational unit with the units below it.
/// </summary>
public class ADTreeDto
{
    public string Name { get; set; }
    public string DistinguishedName { get; set; }
    public List<ADTreeDto> Children { get; set; } = new();
}

public class ADGroupsList
{
    public List<ADGroupDto> Groups { get; set; } = new();
    public bool IsSuccess { get; set; }
}

public class ADGroupDto
{
    public string Name { get; set; }
    public string DistinguishedName { get; set; }
    public string Mail { get; set; }
}

public class ADGroupMembersListDto
{
    public List<ADGroupMemberDto> Members { get; set; } = new();
    public bool IsSuccess { get; set; }
    public string ErrorDetails { get; set; }
}

public class ADGroupMemberDto
{
    public string Name { get; set; }
    public string Mail { get; set; }
}

public class ADUserPropertiesDto
{
    public Dictionary<string, string> UserProperties { get; set; }
    public bool IsSuccess { get; set; }
    public string ErrorDetails { get; set; }
}
