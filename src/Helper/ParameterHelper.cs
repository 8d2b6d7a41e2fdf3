/*
 * Reads single values from appsettings.json in the current working directory, rebuilding the
 * configuration on every call. GetParameter looks under Appsettings and GetConnString under
 * ConnectionStrings. A missing file or key yields null.
 */
using Microsoft.Extensions.Configuration;
using System.IO;

namespace BlazorApp.Helper
{
    public class ParameterHelper
    {
        public string GetParameter(string Keyvalue)
        {
            var Con = GetConfiguration();
            return Con.GetSection("Appsettings").GetSection(Keyvalue).Value;
        }

        public string GetConnString(string Keyvalue)
        {
            var Con = GetConfiguration();
            return Con.GetSection("ConnectionStrings").GetSection(Keyvalue).Value;
        }

        public IConfigurationRoot GetConfiguration()
        {
            var builder = new ConfigurationBuilder()
            .SetBasePath(Directory.GetCurrentDirectory())
            .AddJsonFile("appsettings.json", true, false);

            return builder.Build();
        }
    }
}
