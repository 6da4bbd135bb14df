using CyveVel.Services.SI.ConfigUtility.Helpers;

namespace CyveVel.Tests.SentItems;

public class SmokeTests
{
    [Fact]
    public void RegDataComesFromRegistry()
    {
        TestEnvironment.Init();
        var reg = RegistryHelper.GetRegData();
        Assert.Equal("1.0.0.7", reg.AppVersion);
        Assert.True(reg.IsMultipleEntities);
        Assert.True(PersistanceHelper.AddUpdateClient(new() { AuthToken = "t", EntityName = "E", ExchangeOrganizationId = 4, ApiUrl = "http://x", EntitySetting = new() }));
        Assert.Equal("E", PersistanceHelper.GetEntityDetails("E").EntityName);
    }
}
