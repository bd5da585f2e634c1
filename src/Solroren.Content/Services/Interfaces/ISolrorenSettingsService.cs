/*
 * Exposes the application Settings model, which may be null.
 */
using Solroren.Content.Models.AppSettings;

namespace Solroren.Content.Services
{
    public interface ISolrorenSettingsService
    {
       Settings? GetAppSettings();
    }
}
