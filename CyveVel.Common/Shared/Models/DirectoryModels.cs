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

public class ADUserResponseDto
{
}

public class DeletedMailboxDto
{
}

public class ADTreeDto
{
}

public class ADGroupsList
{
}

public class ADGroupMembersListDto
{
}

public class ADUserPropertiesDto
{
    public Dictionary<string, string> UserProperties { get; set; }
    public bool IsSuccess { get; set; }
    public string ErrorDetails { get; set; }
}
