/*
 * Both methods load the signature settings through ServicesHelper, decode the domain controller
 * settings JSON and decrypt the stored password so they can look up the sender's directory
 * properties. SendTestMail then passes the mail to SignatureEx as JSON and builds a result from
 * the signature and disclaimer that come back. GetUserProperties returns the looked-up directory
 * properties. Neither method catches exceptions, so a failure in settings, decryption or the
 * lookup reaches the caller.
 */
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Logger;
using CyveVel.Common.Shared.Models;
using Newtonsoft.Json;

namespace CyveVel.Publisher.PublisingAgent.Helper
{
    public class TransportAgentHelper
    {
        public static RuleTestResultDto SendTestMail(CyveVelLib.Mail mailObj)
        {
            var result = new RuleTestResultDto();
            // Applying Signature and Disclaimer
            CyveVelLib.SigEx sigEx;
            var servicesHelper = new CyveVelLib.ServicesHelper();
            var sigSetting = servicesHelper.GetSetting();
            var dcSetting = JsonConvert.DeserializeObject<CyveVelLib.DCSetting>(sigSetting.DCSetting);
            servicesHelper.dcSetting = dcSetting;
            // Only the first domain controller is used; an empty list throws here.
            servicesHelper.domainName = dcSetting.DomainControllers[0];
            servicesHelper.userName = dcSetting.Username;
            servicesHelper.decryptedPassword = CryptoHelper.Decrypt(dcSetting.Password, CryptoHelper.DCSettingPassword);
            servicesHelper.sigSetting = sigSetting;
            var emailDelimiters = JsonConvert.DeserializeObject<EmailDelimiter>(sigSetting.JsonEmailDelimiter);
            CyveVelLib.Classes.ListUserProperty userProperties = new CyveVelLib.Classes.ListUserProperty();
            userProperties.PopulateProperties(mailObj.Sender, servicesHelper.domainName, servicesHelper.userName, servicesHelper.decryptedPassword, dcSetting.SecurityType, dcSetting.IsGCEnabled);
            servicesHelper.userProperties = userProperties;
            var mailObjJson = JsonConvert.SerializeObject(mailObj);
            // SignatureEx takes the mail as JSON and returns its result as JSON, which is decoded
            // into SigEx below.
            var sigRtn = servicesHelper.SignatureEx(mailObjJson);
            sigEx = JsonConvert.DeserializeObject<CyveVelLib.SigEx>(sigRtn);
            // Only position 1 marks the result as applied on top; any other value leaves
            // IsAppliedOnTop false.
            if (servicesHelper.signaturePosition == 1)
            {
                result.IsAppliedOnTop = true;
            }
            if (sigEx.SigApplied)
            {
                // Signature starts out null, and appending to a null string gives just the
                // appended text.
                result.Signature += sigEx.Signature;
            }
            if (sigEx.DisApplied)
            {
                // The disclaimer goes after the signature, so signature "S" and disclaimer "D"
                // give "SD".
                result.Signature += sigEx.Disclaimer;
            }
            // Set on every normal return; failures show up as exceptions, not as IsSuccess false.
            result.IsSuccess = true;
            return result;
        }

        public static ADUserPropertiesDto GetUserProperties(string sender, bool thumbnail)
        {
            ADUserPropertiesDto aDUserPropertiesDto = new();
            var servicesHelper = new CyveVelLib.ServicesHelper();
            var sigSetting = servicesHelper.GetSetting();
            var dcSetting = JsonConvert.DeserializeObject<CyveVelLib.DCSetting>(sigSetting.DCSetting);
            servicesHelper.dcSetting = dcSetting;
            servicesHelper.domainName = dcSetting.DomainControllers[0];
            servicesHelper.userName = dcSetting.Username;
            servicesHelper.decryptedPassword = CryptoHelper.Decrypt(dcSetting.Password, CryptoHelper.DCSettingPassword);
            servicesHelper.sigSetting = sigSetting;
            var emailDelimiters = JsonConvert.DeserializeObject<EmailDelimiter>(sigSetting.JsonEmailDelimiter);
            ListUserProperty userProperties = new();
            // The thumbnail flag goes through to PopulateProperties, which the test-mail lookup
            // calls without it.
            userProperties.PopulateProperties(sender, servicesHelper.domainName, servicesHelper.userName, servicesHelper.decryptedPassword, dcSetting.SecurityType, dcSetting.IsGCEnabled, thumbnail);
            aDUserPropertiesDto.UserProperties = userProperties.ADProperties;
            aDUserPropertiesDto.IsSuccess = true;
            return aDUserPropertiesDto;
        }
    }
}
