/*
 * Binds the Settings configuration section on the first call and returns that same instance
 * afterwards. As a result, configuration changes made after the first read are not picked up.
 */
using Solroren.Content.Models.AppSettings;
using Microsoft.Extensions.Configuration;

namespace Solroren.Content.Services
{
    public class SolrorenSettingsService : ISolrorenSettingsService
    {
        private readonly IConfiguration _configuration;

        private Settings? _appSettings;

        public SolrorenSettingsService(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public Settings GetAppSettings()
        {
            if (_appSettings == null)
            {
                _appSettings = _configuration.GetSection(Settings.SectionName).Get<Settings>();
            }

            return _appSettings;
        }
    }
}
