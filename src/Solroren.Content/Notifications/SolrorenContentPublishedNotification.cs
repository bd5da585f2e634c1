using Umbraco.Cms.Core.Cache;
using Umbraco.Cms.Core.Events;
using Umbraco.Cms.Core.Notifications;
using Umbraco.Extensions;

namespace Solroren.Content.Notifications;

/// <summary>
/// Notification handler for when content is published.
/// </summary>
public class SolrorenContentPublishedNotification : INotificationHandler<ContentPublishedNotification>
{
    private readonly DistributedCache _distributedCache;
    private readonly Services.ISolrorenSettingsService _solrorenSettings;

    /// <summary>
    /// Initializes a new instance of the <see cref="SolrorenContentPublishedNotification"/> class.
    /// </summary>
    /// <param name="distributedCache">The distributed cache instance.</param>
    /// <param name="solrorenSettings">The Solroren settings service instance.</param>
    public SolrorenContentPublishedNotification(DistributedCache distributedCache, Services.ISolrorenSettingsService solrorenSettings)
    {
        _distributedCache = distributedCache;
        _solrorenSettings = solrorenSettings;
    }

    /// <summary>
    /// Handles the ContentPublishedNotification event and clears the memory cache if ClearMemoryCacheOnPublish enabled.
    /// </summary>
    /// <param name="notification">The ContentPublishedNotification object.</param>
    public void Handle(ContentPublishedNotification notification)
    {
        // With the setting off, publishing leaves all caches untouched here.
        if (_solrorenSettings.GetAppSettings().ClearMemoryCacheOnPublish)
        {
            // This refreshes the whole published snapshot through the distributed cache, whichever
            // items this notification carries.
            _distributedCache.RefreshAllPublishedSnapshot();
        }
    }
}
