// Stand-in for Umbraco's NuCache content cache, which is not served: the site's nodes held in memory.
using System.Xml.XPath;
using Umbraco.Cms.Core;
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.PublishedCache;
using Umbraco.Cms.Core.Xml;

namespace Solroren.Content.Stubs;

public class PublishedContentCache : PublishedCacheBase, IPublishedContentCache
{
    private readonly List<IPublishedContent> _roots;
    private readonly List<IPublishedContent> _all = new();
    private readonly IDomainCache _domainCache;

    public PublishedContentCache(IVariationContextAccessor variationContextAccessor, IDomainCache domainCache, IEnumerable<IPublishedContent> roots)
        : base(variationContextAccessor)
    {
        _domainCache = domainCache;
        _roots = roots.ToList();
        void AddTree(IPublishedContent node)
        {
            _all.Add(node);
            foreach (var child in node.ChildrenForAllCultures ?? [])
            {
                AddTree(child);
            }
        }

        _roots.ForEach(AddTree);
    }

    /// <summary>
    /// Preview is ignored by these lookups here, unlike Umbraco's cache, which returns draft
    /// content in preview.
    /// </summary>
    public override IPublishedContent? GetById(bool preview, int contentId) => _all.FirstOrDefault(x => x.Id == contentId);

    public override IPublishedContent? GetById(bool preview, Guid contentId) => _all.FirstOrDefault(x => x.Key == contentId);

    public override IPublishedContent? GetById(bool preview, Udi contentId) => contentId is GuidUdi udi ? GetById(preview, udi.Guid) : null;

    public override bool HasById(bool preview, int contentId) => GetById(preview, contentId) is not null;

    public override IEnumerable<IPublishedContent> GetAtRoot(bool preview, string? culture = null) => _roots;

    public override bool HasContent(bool preview) => _all.Count > 0;

    // Umbraco's route form: "{rootId}/{path}" below a domain's root, or "/{path}" below the first root.
    public IPublishedContent? GetByRoute(bool preview, string route, bool? hideTopLevelNode = null, string? culture = null)
    {
        // The hideTopLevelNode and culture arguments are ignored here: segments are matched to
        // UrlSegment without regard to case, starting from the start node. Umbraco's cache follows
        // the hide-top-level-node setting and culture-specific segments.
        var slash = route.IndexOf('/');
        var node = slash > 0 ? GetById(preview, int.Parse(route[..slash])) : _roots.FirstOrDefault();
        foreach (var segment in route[(slash + 1)..].Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            node = node?.ChildrenForAllCultures?.FirstOrDefault(x => string.Equals(x.UrlSegment, segment, StringComparison.OrdinalIgnoreCase));
        }

        return node;
    }

    public IPublishedContent? GetByRoute(string route, bool? hideTopLevelNode = null, string? culture = null)
        => GetByRoute(PreviewDefault, route, hideTopLevelNode, culture);

    public string? GetRouteById(bool preview, int contentId, string? culture = null)
    {
        var segments = new List<string?>();
        var node = GetById(preview, contentId);
        for (; node?.Parent is not null && !_domainCache.HasAssigned(node.Id); node = node.Parent)
        {
            segments.Insert(0, node.UrlSegment);
        }

        return node is null ? null : $"{(_domainCache.HasAssigned(node.Id) ? node.Id : null)}/{string.Join("/", segments)}";
    }

    public string? GetRouteById(int contentId, string? culture = null) => GetRouteById(PreviewDefault, contentId, culture);

    /// <summary>
    /// XPath queries throw here; Umbraco's cache answers them.
    /// </summary>
    public override IPublishedContent? GetSingleByXPath(bool preview, string xpath, XPathVariable[] vars) => throw new NotSupportedException();

    public override IPublishedContent? GetSingleByXPath(bool preview, XPathExpression xpath, XPathVariable[] vars) => throw new NotSupportedException();

    public override IEnumerable<IPublishedContent> GetByXPath(bool preview, string xpath, XPathVariable[] vars) => throw new NotSupportedException();

    public override IEnumerable<IPublishedContent> GetByXPath(bool preview, XPathExpression xpath, XPathVariable[] vars) => throw new NotSupportedException();

    public override XPathNavigator CreateNavigator(bool preview) => throw new NotSupportedException();

    public override XPathNavigator? CreateNodeNavigator(int id, bool preview) => throw new NotSupportedException();

    public override IPublishedContentType? GetContentType(int id) => _all.FirstOrDefault(x => x.ContentType.Id == id)?.ContentType;

    public override IPublishedContentType? GetContentType(string alias) => _all.FirstOrDefault(x => x.ContentType.Alias == alias)?.ContentType;

    public override IPublishedContentType? GetContentType(Guid key) => _all.FirstOrDefault(x => x.ContentType.Key == key)?.ContentType;
}
