// Stand-in for the Umbraco.Web.Common / Umbraco.Infrastructure extension methods that take their services
// from the static service provider; each hands on to Umbraco.Cms.Core's full form.
using Microsoft.Extensions.DependencyInjection;
using Umbraco.Cms.Core.DependencyInjection;
using Umbraco.Cms.Core.Models;
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.Routing;
using Umbraco.Cms.Core.Web;
using StaticServiceProvider = Umbraco.Cms.Web.Common.DependencyInjection.StaticServiceProvider;

namespace Umbraco.Extensions;

public static class FriendlyPublishedContentExtensions
{
    private static T Service<T>() where T : notnull => StaticServiceProvider.Instance.GetRequiredService<T>();

    public static T? Value<T>(this IPublishedContent content, string alias)
        => content.Value<T>(Service<IPublishedValueFallback>(), alias);

    public static IPublishedContent? FirstChild(this IPublishedContent content, Func<IPublishedContent, bool> predicate, string? culture = null)
        => content.FirstChild(Service<IVariationContextAccessor>(), predicate, culture);

    public static IPublishedContent? FirstChildOfType(this IPublishedContent content, string contentTypeAlias, string? culture = null)
        => content.FirstChildOfType(Service<IVariationContextAccessor>(), contentTypeAlias, culture);

    public static string Url(this IPublishedContent content, string? culture = null, UrlMode mode = UrlMode.Default)
        => content.Url(Service<IPublishedUrlProvider>(), culture, mode);

    public static string? GetCultureFromDomains(this IPublishedContent content, Uri? current = null)
        => DomainUtilities.GetCultureFromDomains(content.Id, content.Path, current,
            Service<IUmbracoContextAccessor>().GetRequiredUmbracoContext(), Service<ISiteDomainMapper>());

    public static string? GetCropUrl(this MediaWithCrops mediaWithCrops, string cropAlias, UrlMode urlMode = UrlMode.Default)
    {
        var crop = mediaWithCrops.LocalCrops.FirstOrDefault(c => c.Alias == cropAlias);
        if (crop.Alias is null)
        {
            return null;
        }

        // The crop URL here is the media URL with only the crop's width and height appended;
        // Umbraco builds it through its image URL generator, which also uses the crop's
        // coordinates.
        return $"{Service<IPublishedUrlProvider>().GetMediaUrl(mediaWithCrops, urlMode)}?width={crop.Width}&height={crop.Height}";
    }
}

public static class UmbracoBuilderStandInExtensions
{
    public static IUmbracoBuilder SetContentLastChanceFinder<T>(this IUmbracoBuilder builder)
        where T : class, IContentLastChanceFinder
    {
        builder.Services.AddUnique<IContentLastChanceFinder, T>();
        return builder;
    }
}
