using CyveVel.Common.Shared.Models;
using CyveVel.Publisher.PublisingAgent.HubClient;

namespace CyveVel.Tests.ControlServer;

/// <summary>
/// The utility path of the agent's hub client against the control-server stand-in: connect with
/// a token, authenticate it and read the TokenAuthenticationResponse the listener stores.
/// </summary>
[Collection("Agent")]
public class HubAuthenticationTests
{
    [Fact]
    public void UtilityConnectionAuthenticatesOnlyIssuedTokens()
    {
        TestEnvironment.Init();
        using var http = new HttpClient();
        var token = http.GetStringAsync(TestEnvironment.ControlServerUrl + "/stub/token/1").Result;
        Assert.True(HubClient.ConnectToHub(token, isUtility: true).IsSuccess);
        try
        {
            Assert.True(Authenticate(token));
            Assert.False(Authenticate("made-up token"));
        }
        finally
        {
            HubClient.DisconnectFromHUB();
        }
    }

    private static bool Authenticate(string token)
    {
        TokenValidationDto.IsUpdated = false;
        Assert.True(HubClient.Authenticate(token).IsSuccess);
        for (var i = 0; i < 100 && !TokenValidationDto.IsUpdated; i++)
        {
            Thread.Sleep(100);
        }
        Assert.True(TokenValidationDto.IsUpdated);
        return TokenValidationDto.IsSuccess;
    }
}
