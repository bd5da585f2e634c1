// Stand-in for Umbraco's URL providers, whose content routes come from NuCache (not served):
// a node's URL is the path of its route in the content cache, absolute on the request's host.
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.PublishedCache;
using Umbraco.Cms.Core.Routing;

namespace Solroren.Content.Stubs;

public class PublishedUrlProvider : IPublishedUrlProvider
{
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly IPublishedContentCache _contentCache;

    public PublishedUrlProvider(IHttpContextAccessor httpContextAccessor, IPublishedContentCache contentCache)
    {
        _httpContextAccessor = httpContextAccessor;
        _contentCache = contentCache;
    }

    public UrlMode Mode { get; set; } = UrlMode.Auto;

    public string GetUrl(IPublishedContent? content, UrlMode mode = UrlMode.Default, string? culture = null, Uri? current = null)
    {
        var route = content is null ? null : _contentCache.GetRouteById(content.Id, culture);
        if (route is null)
        {
            return "#";
        }

        var path = route[route.IndexOf('/')..];
        return ToMode(path.EndsWith('/') ? path : path + "/", mode, current);
    }

    public string GetMediaUrl(IPublishedContent? content, UrlMode mode = UrlMode.Default, string? culture = null, string propertyAlias = "umbracoFile", Uri? current = null)
        => content?.GetProperty(propertyAlias)?.GetValue() is string path ? ToMode(path, mode, current) : string.Empty;

    private string ToMode(string url, UrlMode mode, Uri? current)
    {
        var request = _httpContextAccessor.HttpContext?.Request;
        current ??= request is null ? null : new Uri(request.GetDisplayUrl());
        // Only Absolute mode gives an absolute URL here; Umbraco's provider first turns Default
        // into Mode, which this one ignores.
        return mode == UrlMode.Absolute && current is not null ? new Uri(current, url).ToString() : url;
    }

    /// <summary>
    /// Lookups by id throw here, whereas Umbraco's provider first resolves the node.
    /// </summary>
    public string GetUrl(Guid id, UrlMode mode = UrlMode.Default, string? culture = null, Uri? current = null) => throw new NotSupportedException();

    public string GetUrl(int id, UrlMode mode = UrlMode.Default, string? culture = null, Uri? current = null) => throw new NotSupportedException();

    public string GetUrlFromRoute(int id, string? route, string? culture) => throw new NotSupportedException();

    public IEnumerable<UrlInfo> GetOtherUrls(int id) => [];

    public IEnumerable<UrlInfo> GetOtherUrls(int id, Uri current) => [];

    public string GetMediaUrl(Guid id, UrlMode mode = UrlMode.Default, string? culture = null, string propertyAlias = "umbracoFile", Uri? current = null) => throw new NotSupportedException();
}
