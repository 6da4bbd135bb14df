namespace CyveVelLib;

public class ServicesHelper
{
    public DCSetting dcSetting;
    public string domainName;
    public string userName;
    public string decryptedPassword;
    public SigSetting sigSetting;
    public Classes.ListUserProperty userProperties;
    public int signaturePosition;

    public SigSetting GetSetting()
    {
        throw new NotImplementedException();
    }

    public string SignatureEx(string mailJson)
    {
        throw new NotImplementedException();
    }
}
