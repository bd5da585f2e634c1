/*
 * Wires the package into Umbraco at startup. It registers a content-published notification
 * handler, the empty component, Error404ContentFinder as the last-chance content finder, and every
 * service as a singleton. Because each service lives for the whole application, per-request data
 * must come through the HTTP context accessor, the Umbraco context and the request cache.
 */
using Solroren.CacheBust.Services;
using Solroren.Content.ContentFinders;
using Solroren.Content.Notifications;
using Solroren.Content.Services;
using Microsoft.Extensions.DependencyInjection;
using Umbraco.Cms.Core.Composing;
using Umbraco.Cms.Core.DependencyInjection;
using Umbraco.Cms.Core.Notifications;
using Umbraco.Extensions;

namespace Solroren.Content
{
    public class SolrorenComposer : IComposer
    {
        public void Compose(IUmbracoBuilder builder)
        {
            builder.AddNotificationHandler<ContentPublishedNotification, SolrorenContentPublishedNotification>();

            builder.Components()
                .Append<SolrorenComponent>();

            builder.SetContentLastChanceFinder<Error404ContentFinder>();

            builder.Services.AddSingleton<ISolrorenCacheService, SolrorenCacheService>();
            builder.Services.AddSingleton<ISolrorenContentService, SolrorenContentService>();
            builder.Services.AddSingleton<ISolrorenSettingsService, SolrorenSettingsService>();
            builder.Services.AddSingleton<ISolrorenLayoutService, SolrorenLayoutService>();
            builder.Services.AddSingleton<ICacheBustService, CacheBustService>();
        }
    }
}
