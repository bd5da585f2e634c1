// Stand-in for Umbraco.Web.Common's UmbracoContext and UmbracoContextFactory, which are not served:
// the current published request over the in-memory content cache and domain cache.
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Umbraco.Cms.Core;
using Umbraco.Cms.Core.PublishedCache;
using Umbraco.Cms.Core.Routing;
using Umbraco.Cms.Core.Web;

namespace Solroren.Content.Stubs;

public class UmbracoContext : IUmbracoContext
{
    public UmbracoContext(IPublishedContentCache content, IDomainCache domains, Uri originalRequestUrl)
    {
        Content = content;
        Domains = domains;
        OriginalRequestUrl = originalRequestUrl;
    }

    public DateTime ObjectCreated { get; } = DateTime.Now;

    public Uri OriginalRequestUrl { get; }

    /// <summary>
    /// The cleaned URL is the original one here; Umbraco's context cleans the request URL for
    /// routing.
    /// </summary>
    public Uri CleanedUmbracoUrl => OriginalRequestUrl;

    public IPublishedSnapshot PublishedSnapshot => throw new NotSupportedException();

    public IPublishedContentCache? Content { get; }

    /// <summary>
    /// Media is null here, whereas Umbraco's context gives the media cache.
    /// </summary>
    public IPublishedMediaCache? Media => null;

    public IDomainCache? Domains { get; }

    public IPublishedRequest? PublishedRequest { get; set; }

    public bool IsDebug => false;

    public bool InPreviewMode => false;

    public IDisposable ForcedPreview(bool preview) => throw new NotSupportedException();

    public void Dispose()
    {
    }
}

public class UmbracoContextFactory : IUmbracoContextFactory
{
    private readonly IUmbracoContextAccessor _umbracoContextAccessor;
    private readonly IPublishedContentCache _contentCache;
    private readonly IDomainCache _domainCache;
    private readonly IHttpContextAccessor _httpContextAccessor;

    public UmbracoContextFactory(IUmbracoContextAccessor umbracoContextAccessor, IPublishedContentCache contentCache, IDomainCache domainCache, IHttpContextAccessor httpContextAccessor)
    {
        _umbracoContextAccessor = umbracoContextAccessor;
        _contentCache = contentCache;
        _domainCache = domainCache;
        _httpContextAccessor = httpContextAccessor;
    }

    public UmbracoContextReference EnsureUmbracoContext()
    {
        if (_umbracoContextAccessor.TryGetUmbracoContext(out var existing))
        {
            return new UmbracoContextReference(existing, false, _umbracoContextAccessor);
        }

        var request = _httpContextAccessor.HttpContext?.Request;
        var url = new Uri(request is null ? "http://localhost/" : request.GetEncodedUrl());
        var umbracoContext = new UmbracoContext(_contentCache, _domainCache, url);
        _umbracoContextAccessor.Set(umbracoContext);
        return new UmbracoContextReference(umbracoContext, true, _umbracoContextAccessor);
    }
}
