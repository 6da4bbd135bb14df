/*
 * Loads appsettings.json from the process's current working directory once per instance and gives
 * typed reads of the Jwt settings and the service client base address.
 */
using CyveVel.Common.Shared.Models;
using Microsoft.Extensions.Configuration;
using System.IO;

namespace CyveVel.Publisher.PublisingAgent.Base
{
    public class ConfigurationReader
    {
        private readonly IConfiguration config;

        public ConfigurationReader()
        {
            // The base path is the current directory, not the assembly folder, and the JSON file
            // is not marked optional, so Build throws if the file is not found there.
            var builder = new ConfigurationBuilder()
                   .SetBasePath(Directory.GetCurrentDirectory())
                   .AddJsonFile("appsettings.json");

            config = builder.Build();
        }
        public JWTConfigurationModel GetJWTConfiguration()
        {
            var jWTConfiguration = new JWTConfigurationModel();
            // Each key is read on its own, and a missing key leaves that property null rather than
            // raising an error.
            jWTConfiguration.Secret = config.GetValue<string>("Jwt:Secret");
            jWTConfiguration.Audience = config.GetValue<string>("Jwt:Audience");
            jWTConfiguration.Issuer = config.GetValue<string>("Jwt:Issuer");
            jWTConfiguration.HubUrl = config.GetValue<string>("Jwt:HubUrl");

            return jWTConfiguration;
        }
        public string BaseAddress()
        {
            return config.GetValue<string>("ServiceClient:BaseAddress");
        }
    }
}
