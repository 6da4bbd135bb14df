/*
 * Wraps an HttpClient bound to one API base address and bearer token, and makes blocking calls to
 * that API's endpoints. The constructor rejects a blank address and then sets the base address,
 * the authorization header and a three-minute timeout. Each method waits on .Result, so request
 * failures surface as AggregateException. Status calls return the body's StatusDto with IsSuccess
 * replaced by the HTTP outcome, while logging calls return only whether the status code indicated
 * success.
 */
#region

using System;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Logger;
using CyveVel.Common.Shared.Models;
using Newtonsoft.Json;

#endregion

namespace CyveVel.Services.SI.ConfigUtility.ServiceClient;

public class CyveVelServiceClient
{
    private readonly string _baseAddress;
    private readonly HttpClient _serviceClient;

    #region timeout

    public TimeSpan Timeout { get; set; }

    #endregion

    #region Constructor

    public CyveVelServiceClient(string token, string ApiUrl)
    {
        HttpClientHandler handler = new HttpClientHandler();
        // A certificate is accepted only when the platform reports no SSL policy errors.
        handler.ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
        _serviceClient = new HttpClient(handler);
        _baseAddress = ApiUrl;
        if (string.IsNullOrWhiteSpace(_baseAddress))
        {
            // Throws before any setup, so a blank ApiUrl never yields a client.
            throw new Exception("Base Address is not Found");
        }

        InitServiceClient(token);
    }

    #endregion

    #region init

    private bool InitServiceClient(string token)
    {
        _serviceClient.BaseAddress = new Uri(_baseAddress);
        _serviceClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        _serviceClient.Timeout = TimeSpan.FromMinutes(3);
        return true;
    }

    #endregion

    public StatusDto ValidateToken(string token)
    {
        string url = "Auth/ValidateToken";
        // The token is sent as a JSON string body.
        HttpResponseMessage response = _serviceClient.PostAsJsonAsync(url, token).Result;
        StatusDto data = response.Content.ReadAsAsync<StatusDto>().Result ?? new StatusDto();
        // IsSuccess is taken from the HTTP status, so a body that claims success still reports
        // failure on an error status; an empty body gives a status with no details.
        data.IsSuccess = response.IsSuccessStatusCode;
        return data;
    }

    public StatusDto CheckHubStatus()
    {
        string url = "Status";
        HttpResponseMessage response = _serviceClient.GetAsync(url).Result;
        // Same pattern as ValidateToken: an empty body gives a fresh StatusDto, and the HTTP
        // status decides IsSuccess.
        StatusDto data = response.Content.ReadAsAsync<StatusDto>().Result ?? new StatusDto();
        data.IsSuccess = response.IsSuccessStatusCode;
        return data;
    }

    public bool LogErrors(AppErrorDto errorDto)
    {
        bool isSuccess = false;
        string url = "/error";
        // The body is discarded; only the status code matters.
        HttpResponseMessage response = _serviceClient.PostAsJsonAsync(url, errorDto).Result;
        if (response.IsSuccessStatusCode)
        {
            isSuccess = true;
        }

        return isSuccess;
    }

    public bool AddEntitySyncLog(EntityAuditLogDto log)
    {
        bool isSuccess = false;
        var url = "sentItems/auditLog";
        // Posts the audit entry as JSON; any non-success status returns false rather than
        // throwing.
        HttpResponseMessage response = _serviceClient.PostAsJsonAsync(url, log).Result;
        if (response.IsSuccessStatusCode)
        {
            isSuccess = true;
        }

        return isSuccess;
    }
}
