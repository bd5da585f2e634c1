/*
 * Builds the example site as an in-memory tree of published content, plus the domains that point
 * into it. Node makes each node and links it into its parent's child list, which _children keeps
 * by id, so a parent must be made before its children. Model then swaps a node for a typed model
 * in that list, and Blocks builds the block lists held in block properties. Roots gives the three
 * top-level nodes to the content cache, and Domains maps localhost onto the home node.
 */
using Umbraco.Cms.Core;
using Umbraco.Cms.Core.Models;
using Umbraco.Cms.Core.Models.Blocks;
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.PublishedCache.Internal;

namespace Solroren.Content.Example;

/// <summary>
/// The example site's content and domains, made at start on Umbraco's published-content classes.
/// </summary>
public class ExampleContent
{
    /// <summary>
    /// Holds each node's child list by its id; the same list object is that node's Children, so
    /// adding to it here adds to the node.
    /// </summary>
    private readonly Dictionary<int, List<IPublishedContent>> _children = new();

    public ExampleContent()
    {
        var site = Node(1000, "site", "Example", null);
        // Its openGraphImage crop of 1200 by 630 is what GetCropUrl finds by alias, which gives
        // "/media/og-image.jpg?width=1200&height=630" in any mode but Absolute.
        var image = new MediaWithCrops(Node(2000, "Image", "Open Graph image", null, PublishedItemType.Media, ("umbracoFile", "/media/og-image.jpg")),
            new NoopPublishedValueFallback(), [("openGraphImage", 1200, 630)]);
        var home = Node(1001, "home", "Home", site, PublishedItemType.Content,
            ("metaTitle", "Solroren example"),
            ("metaDescription", "An example site for Solroren.Content"),
            ("metaKeywords", "umbraco, solroren"),
            ("robots", "index, follow"),
            ("openGraphTitle", "Solroren on Open Graph"),
            ("openGraphType", ""),
            ("openGraphImage", image),
            ("headHtml", Blocks("inlineScript", "code", "console.log('page head');")),
            ("bodyStartHtml", Blocks("inlineScript", "code", "console.log('page body start');")),
            ("bodyEndHtml", Blocks("inlineScript", "code", "console.log('page body end');")),
            ("blocks", Blocks("textBlock", "text", "First block", "Second block")));
        Node(1002, "contentPage", "About us", home, PublishedItemType.Content, ("metaDescription", "About the example"));
        Node(1003, "error404", "Page not found", home);
        Node(1004, "robotsTxt", "robots-txt", home, PublishedItemType.Content, ("content", "User-agent: *\nDisallow: /umbraco/\n"));
        var settings = Model(Node(1010, "siteSettings", "Settings", site, PublishedItemType.Content, ("footerText", "Example footer")), x => new SiteSettings(x));
        // Here settings is the model, yet _children[settings.Id] still finds node 1010's list,
        // because the model reports the wrapped node's Id.
        Model(Node(1011, "htmlInjection", "HTML injection", settings, PublishedItemType.Content,
            ("headHtml", Blocks("inlineScript", "code", "console.log('site head');")),
            ("bodyStartHtml", Blocks("inlineScript", "code", "console.log('site body start');")),
            ("bodyEndHtml", Blocks("inlineScript", "code", "console.log('site body end');"))), x => new HtmlInjection(x));
        var globalSettings = Model(Node(1100, "globalSettings", "Global settings", null, PublishedItemType.Content, ("companyName", "Solroren")), x => new GlobalSettings(x));
        var globalLibrary = Model(Node(1200, "globalLibrary", "Global library", null), x => new GlobalLibrary(x));
        Model(Node(1201, "libraryItem", "Library item", globalLibrary), x => new LibraryItem(x));

        // The global nodes go in as the models that Model returned; having no parent, they sit in
        // no child list, so nothing else holds the swap.
        Roots = [site, globalSettings, globalLibrary];
        Domains = [new UmbracoDomain("localhost", "en-US") { Id = 1, RootContentId = home.Id }];
    }

    public List<IPublishedContent> Roots { get; }

    public List<IDomain> Domains { get; }

    private IPublishedContent Node(int id, string alias, string name, IPublishedContent? parent,
        PublishedItemType itemType = PublishedItemType.Content, params (string Alias, object? Value)[] properties)
    {
        // For "About us" under home this gives the segment "about-us", level 3 and the path
        // "-1,1000,1001,1002". A null or empty value, such as openGraphType, is stored as having
        // no value.
        var node = new InternalPublishedContent(ContentType(alias, itemType))
        {
            Id = id,
            Key = Guid.NewGuid(),
            Name = name,
            UrlSegment = name.ToLowerInvariant().Replace(' ', '-'),
            Parent = parent,
            Level = (parent?.Level ?? 0) + 1,
            Path = $"{parent?.Path ?? "-1"},{id}",
            Children = _children[id] = new List<IPublishedContent>(),
            Properties = properties.Select(p => new InternalPublishedProperty
            {
                Alias = p.Alias,
                SolidValue = p.Value,
                SolidHasValue = p.Value is not (null or ""),
            }).ToList(),
        };
        if (parent is not null)
        {
            // This throws KeyNotFoundException if the parent was not made by Node on this
            // instance.
            _children[parent.Id].Add(node);
        }

        return node;
    }

    // Puts the typed model in the node's place in the tree.
    private IPublishedContent Model(IPublishedContent node, Func<IPublishedContent, IPublishedContent> create)
    {
        var model = create(node);
        if (node.Parent is not null)
        {
            var siblings = _children[node.Parent.Id];
            siblings[siblings.IndexOf(node)] = model;
        }

        return model;
    }

    /// <summary>
    /// Makes one block item per value, each an element of type elementAlias whose single property
    /// propertyAlias holds that value; textBlock with two texts gives two items.
    /// </summary>
    private BlockListModel Blocks(string elementAlias, string propertyAlias, params string[] values)
        => new(values.Select(value =>
        {
            var element = new InternalPublishedContent(ContentType(elementAlias, PublishedItemType.Element))
            {
                Key = Guid.NewGuid(),
                Properties = [new InternalPublishedProperty { Alias = propertyAlias, SolidValue = value, SolidHasValue = true }],
            };
            return new BlockListItem(new GuidUdi(Umbraco.Cms.Core.Constants.UdiEntityType.Element, element.Key), element, null!, null!);
        }).ToList());

    /// <summary>
    /// Each call makes a new content type with a fresh key and id 0; only the Element item type is
    /// flagged as an element.
    /// </summary>
    private static PublishedContentType ContentType(string alias, PublishedItemType itemType)
        => new(Guid.NewGuid(), 0, alias, itemType, [], Array.Empty<PublishedPropertyType>(), ContentVariation.Nothing, itemType == PublishedItemType.Element);
}
