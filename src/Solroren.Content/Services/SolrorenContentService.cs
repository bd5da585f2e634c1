/*
 * Finds content for the current request in a tree where site nodes hold a home page and settings,
 * and root-level nodes hold a global library and global settings. GetHomeId and GetHomeGuid find
 * the home page in three steps: first the current page's ancestry, then the domain Umbraco routing
 * assigned to the request, then a longest-name match of host plus path against the configured
 * domains. Each keeps its result in the request cache. GetHome, GetSite, GetSettings, GetByRoute
 * and Get404Page all build on that home id, while the global lookups search root nodes by alias.
 */
using Solroren.Content.Models;
using Microsoft.AspNetCore.Http;
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.Routing;
using Umbraco.Cms.Core.Services;
using Umbraco.Cms.Core.Web;
using Umbraco.Cms.Infrastructure.Scoping;
using Umbraco.Extensions;

namespace Solroren.Content.Services;

public class SolrorenContentService : ISolrorenContentService
{
    private readonly IUmbracoContextFactory _umbracoContextFactory;
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly IScopeProvider _scopeProvider;
    private readonly IDomainService _domainService;
    private readonly IVariationContextAccessor _variationContextAccessor;
    private readonly ISolrorenCacheService _cacheService;

    public SolrorenContentService(IVariationContextAccessor variationContextAccessor, IHttpContextAccessor httpContextAccessor, IUmbracoContextFactory umbracoContextFactory, IDomainService domainService, IScopeProvider scopeProvider, ISolrorenCacheService cacheService)
    {
        _httpContextAccessor = httpContextAccessor;
        _umbracoContextFactory = umbracoContextFactory;
        _scopeProvider = scopeProvider;
        _cacheService = cacheService;
        _domainService = domainService;
        _variationContextAccessor = variationContextAccessor;
    }

    public int GetHomeId()
    {
        // The factory runs once per request under this key. Every later call in the same request
        // returns the cached int, including 0 when nothing matched.
        return _cacheService.RequestCacheGet<int>("Solroren-GetHomeId", () =>
        {
            var home = GetHomeFromCurrentPage();
            if (home != null)
                return home.Id;

            using var scope = _scopeProvider.CreateScope();
            using var context = _umbracoContextFactory.EnsureUmbracoContext();

            if (context.UmbracoContext.PublishedRequest?.Domain != null)
                return context.UmbracoContext.PublishedRequest.Domain.ContentId;

            var host = _httpContextAccessor.HttpContext?.Request.Host.ToString().ToLowerInvariant();
            var path = _httpContextAccessor.HttpContext?.Request.Path.ToString().ToLowerInvariant();
            // The lowercased host and path are joined directly; the path starts with a slash, so
            // example.com and /en/about become example.com/en/about.
            var url = host + path;

            var urlDomains = new List<DomainMatch>();

            var domains = _domainService.GetAll(true);
            // A domain is a candidate when its lowercased name appears anywhere in that string and
            // it has a root content id. The name's length is its rank.
            foreach (var domain in domains)
            {
                if (url.Contains(domain.DomainName.ToLowerInvariant()))
                {
                    if (domain.RootContentId != null)
                    {
                        urlDomains.Add(new()
                        {
                            Id = domain.RootContentId.Value,
                            Domain = domain.DomainName.ToLowerInvariant(),
                            Rank = domain.DomainName.ToLowerInvariant().Length
                        });
                    }
                }
            }

            var id = 0;

            if (urlDomains.Any())
            {
                // The longest matching name wins. For example.com/en/about, both example.com (rank
                // 11) and example.com/en (rank 14) match, and 14 selects the second one's root.
                // With no match, id stays 0.
                var matchingDomain = urlDomains.MaxBy(d => d.Rank);
                if (matchingDomain != null)
                    id = matchingDomain.Id;
            }

            return id;
        });
    }

    /// <summary>
    /// Walks up from the request's published page to the first node whose alias contains "site" in
    /// any case, then takes that node's first child whose alias contains "home". Returns null when
    /// there is no published page, no such ancestor or no such child.
    /// </summary>
    IPublishedContent? GetHomeFromCurrentPage()
    {
        using var scope = _scopeProvider.CreateScope();
        using var context = _umbracoContextFactory.EnsureUmbracoContext();

        var currentPage = context.UmbracoContext.PublishedRequest?.PublishedContent;

        if (currentPage == null)
            return null;

        var root = currentPage
            .AncestorsOrSelf()
            .FirstOrDefault(x => x.ContentType.Alias.ToLowerInvariant().Contains("site"));

        if (root == null)
            return null;

        var home = root.FirstChild(x => x.ContentType.Alias.ToLowerInvariant().Contains("home"));

        if (home != null)
        {
            return home;
        }

        return null;
    }

    /// <summary>
    /// Follows the same order as GetHomeId under its own request cache key, but returns each node's
    /// Key. A node that cannot be loaded gives Guid.Empty.
    /// </summary>
    public Guid GetHomeGuid()
    {
        return _cacheService.RequestCacheGet<Guid>("Solroren-GetHomeGuid", () =>
        {
            var home = GetHomeFromCurrentPage();
            if (home != null)
                return home.Key;

            using var scope = _scopeProvider.CreateScope();
            using var context = _umbracoContextFactory.EnsureUmbracoContext();

            var homeGuid = Guid.Empty;

            if (context.UmbracoContext.PublishedRequest?.Domain != null)
                return context.UmbracoContext.Content?.GetById(context.UmbracoContext.PublishedRequest.Domain.ContentId)?.Key ?? Guid.Empty;

            var host = _httpContextAccessor.HttpContext?.Request.Host.ToString().ToLowerInvariant();
            var path = _httpContextAccessor.HttpContext?.Request.Path.ToString().ToLowerInvariant();
            var url = host + path;

            var urlDomains = new List<DomainMatch>();

            var domains = _domainService.GetAll(true);
            foreach (var domain in domains)
            {
                if (url.Contains(domain.DomainName.ToLowerInvariant()))
                {
                    if (domain.RootContentId != null)
                    {
                        urlDomains.Add(new()
                        {
                            Id = domain.RootContentId.Value,
                            Domain = domain.DomainName.ToLowerInvariant(),
                            Rank = domain.DomainName.ToLowerInvariant().Length
                        });
                    }
                }
            }

            if (urlDomains.Any())
            {
                var matchingDomain = urlDomains.OrderByDescending(d => d.Rank).FirstOrDefault();
                if (matchingDomain != null)
                    homeGuid = context.UmbracoContext.Content?.GetById(matchingDomain.Id)?.Key ?? Guid.Empty;
            }

            return homeGuid;
        });
    }

    public T? GetHome<T>() where T : class 
        => GetById<T>(GetHomeId());

    /// <summary>
    /// The site is the home node's parent. Returns null when the home node is missing, has no
    /// parent, or the parent is not a T.
    /// </summary>
    public T? GetSite<T>() where T : class
    {
        using var scope = _scopeProvider.CreateScope();

        using (var context = _umbracoContextFactory.EnsureUmbracoContext())
        {
            var home = context.UmbracoContext.Content?.GetById(GetHomeId());

            if (home != null && home.Parent != null)
                return context.UmbracoContext.Content?.GetById(home.Parent.Id) as T;

            return default;
        }
    }

    public T? GetById<T>(int nodeId) where T : class
    {
        using var scope = _scopeProvider.CreateScope();

        using (var context = _umbracoContextFactory.EnsureUmbracoContext())
        {
            return context.UmbracoContext.Content?.GetById(nodeId) as T;
        }
    }

    public T? GetById<T>(Guid nodeGuid) where T : class
    {
        using var scope = _scopeProvider.CreateScope();

        using (var context = _umbracoContextFactory.EnsureUmbracoContext())
        {
            return context.UmbracoContext.Content?.GetById(nodeGuid) as T;
        }
    }

    /// <summary>
    /// First looks for a direct child of the site of type T. Failing that, it finds a site child
    /// whose alias contains "settings" and looks for a T beneath it. Returns null if neither exists
    /// or no site resolves.
    /// </summary>
    public T? GetSettings<T>() where T : class, IPublishedContent
    {
        var site = GetSite<IPublishedContent>();
        var settings = site?.FirstChild<T>(_variationContextAccessor);

        if (settings != null)
            return settings;

        var globals = site?.FirstChild(_variationContextAccessor, i => i.ContentType.Alias.ToLowerInvariant().Contains("settings"));

        if (globals != null)
        {
            var globalSettings = globals?.FirstChild<T>(_variationContextAccessor);
            if (globalSettings != null)
            {
                return globalSettings;
            }
        }

        return default;
    }

    public T? GetByRoute<T>(string routePath) where T : class
    {
        int homeId = GetHomeId();
        // Umbraco routes may begin with a node id, so home id 1234 and "about-us" become
        // "1234/about-us", resolved beneath that home node.
        routePath = $"{homeId}/{routePath}";
        
        using var scope = _scopeProvider.CreateScope();

        using var context = _umbracoContextFactory.EnsureUmbracoContext();
        return context.UmbracoContext.Content.GetByRoute(routePath) as T;           
    }

    public T? Get404Page<T>() where T : class, IPublishedContent
    {
        var home = GetHome<IPublishedContent>();
        
        using var scope = _scopeProvider.CreateScope();

        using var context = _umbracoContextFactory.EnsureUmbracoContext();
        // Searches only the home node's direct children, for content type alias error404.
        return home?.FirstChildOfType("error404") as T;
    }

    public T? GetGlobalLibrary<T>() where T : class, IPublishedContent
    {
        using var umbracoContextReference = _umbracoContextFactory.EnsureUmbracoContext();

        // Compares only the class name, not the namespace. For a type named GlobalLibrary the root
        // node itself is returned; for any other T, the first child of type T under that root, or
        // null.
        if (typeof(T).Name == "GlobalLibrary")
            return umbracoContextReference.UmbracoContext?.Content?.GetAtRoot().FirstOrDefault(x => x.ContentType.Alias == "globalLibrary") as T;

        var globalLibrary = umbracoContextReference.UmbracoContext?.Content?.GetAtRoot().FirstOrDefault(x => x.ContentType.Alias == "globalLibrary");
        if (globalLibrary != null)
        {
            var global = globalLibrary?.FirstChild<T>(_variationContextAccessor);
            if (global != null)
            {
                return global;
            }
        }

        return default;
    }

    public T? GetGlobalSettings<T>() where T : class, IPublishedContent
    {
        using var umbracoContextReference = _umbracoContextFactory.EnsureUmbracoContext();

        // Works like GetGlobalLibrary, using the globalSettings alias and the GlobalSettings type
        // name.
        if (typeof(T).Name == "GlobalSettings")
            return umbracoContextReference.UmbracoContext?.Content?.GetAtRoot().FirstOrDefault(x => x.ContentType.Alias == "globalSettings") as T;

        var globalSettings = umbracoContextReference.UmbracoContext?.Content?.GetAtRoot().FirstOrDefault(x => x.ContentType.Alias == "globalSettings");
        if (globalSettings != null)
        {
            var settings = globalSettings?.FirstChild<T>(_variationContextAccessor);
            if (settings != null)
            {
                return settings;
            }
        }

        return default;
    }
}
