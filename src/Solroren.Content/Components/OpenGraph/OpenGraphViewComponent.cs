using Solroren.Content.Services;
using Microsoft.AspNetCore.Mvc;
using Umbraco.Cms.Core.Models;
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.Web;
using Umbraco.Cms.Infrastructure.Scoping;
using Umbraco.Extensions;

namespace Solroren.Content.Components.OpenGraph;

/// <summary>
/// View component for rendering Open Graph meta data.
/// </summary>
[ViewComponent(Name = "SolrorenOpenGraph")]
public class OpenGraphViewComponent : ViewComponent
{
    private readonly IUmbracoContextFactory _umbracoContextFactory;
    private readonly ISolrorenContentService _contentService;
    private readonly IScopeProvider _scopeProvider;
    private readonly IVariationContextAccessor _variationContextAccessor;

    /// <summary>
    /// Initializes a new instance of the <see cref="OpenGraphViewComponent"/> class.
    /// </summary>
    /// <param name="contentService">The content service.</param>
    /// <param name="umbracoContextFactory">The Umbraco context factory.</param>
    /// <param name="scopeProvider">The scope provider.</param>
    /// <param name="variationContextAccessor">The variation context accessor.</param>
    public OpenGraphViewComponent(ISolrorenContentService contentService, IUmbracoContextFactory umbracoContextFactory, IScopeProvider scopeProvider, IVariationContextAccessor variationContextAccessor)
    {
        _contentService = contentService;
        _umbracoContextFactory = umbracoContextFactory;
        _scopeProvider = scopeProvider;
        _variationContextAccessor = variationContextAccessor;
    }

    /// <summary>
    /// Gets the page culture.
    /// </summary>
    /// <param name="page">The published content page.</param>
    /// <returns>The page culture.</returns>
    private string GetPageCulture(IPublishedContent page)
    {
        // Invariant content always uses an empty culture, so its URL is resolved without one.
        if (page.ContentType.VariesByCulture())
        {
            // Falls back to an empty culture when no variation context or culture is set.
            return _variationContextAccessor?.VariationContext?.Culture ?? string.Empty;
        }

        return string.Empty;
    }

    /// <summary>
    /// Retrieves the value of a property from a node if it exists, or returns the default value if it doesn't.
    /// </summary>
    /// <typeparam name="T">The type of the property value.</typeparam>
    /// <param name="node">The published content object.</param>
    /// <param name="alias">The alias of the property.</param>
    /// <returns>The value of the property if it exists in the node, or the default value if it doesn't.</returns>
    private T? GetValueIfExists<T>(IPublishedContent node, string alias) where T : class
    {
        if (node.HasValue(alias))
        {
            return node.Value<T>(alias);
        }

        return default;
    }

    /// <summary>
    /// Invokes the OpenGraph view component.
    /// </summary>
    /// <returns>The view component result.</returns>
    public IViewComponentResult Invoke()
    {
        using var scope = _scopeProvider.CreateScope(autoComplete: true);
        using UmbracoContextReference contextReference = _umbracoContextFactory.EnsureUmbracoContext();

        IPublishedContent? page = contextReference.UmbracoContext.PublishedRequest?.PublishedContent;

        if (page is null)
        {
            return View("~/Views/Components/OpenGraph.cshtml", new OpenGraphViewModel());
        }

        string? pageName = page.Name;
        string? metaTitle = GetValueIfExists<string>(page, "metaTitle");
        string? ogTitle = GetValueIfExists<string>(page, "openGraphTitle");
        // The Open Graph description always reuses the meta description; there is no separate
        // property for it.
        string? metaDescription = GetValueIfExists<string>(page, "metaDescription");
        string? ogType = GetValueIfExists<string>(page, "openGraphType");
        // A missing or whitespace type defaults to "website".
        if (ogType.IsNullOrWhiteSpace())
        {
            ogType = "website";
        }
        // The locale comes from the domains assigned in the tree and may be null.
        string? locale = page.GetCultureFromDomains();
        string? url = page.Url(GetPageCulture(page), UrlMode.Absolute);
        // The image stays an empty string, not null, when no image is picked.
        string? image = string.Empty;

        MediaWithCrops? imgModel = GetValueIfExists<MediaWithCrops>(page, "openGraphImage");
        if (imgModel is not null)
        {
            // Uses the crop whose alias matches the property alias "openGraphImage".
            image = imgModel.GetCropUrl("openGraphImage", UrlMode.Absolute);
        }

        // Title precedence is openGraphTitle, then metaTitle, then the node name. With
        // openGraphTitle empty and metaTitle "Contact us", the title is "Contact us".
        string? title = !metaTitle.IsNullOrWhiteSpace() ? metaTitle : pageName;
        title = !ogTitle.IsNullOrWhiteSpace() ? ogTitle : title;

        var model = new OpenGraphViewModel
        {
            OpenGraphTitle = title,
            OpenGraphDescription = metaDescription,
            OpenGraphType = ogType,
            OpenGraphUrl = url,
            OpenGraphImage = image,
            OpenGraphLocale = locale,
        };

        return View("~/Views/Components/OpenGraph.cshtml", model);
    }
}

/// <summary>
/// Represents the view model for the Open Graph component.
/// </summary>
public class OpenGraphViewModel
{
    /// <summary>
    /// Gets or sets the Open Graph title.
    /// </summary>
    public string? OpenGraphTitle { get; set; }
    
    /// <summary>
    /// Gets or sets the Open Graph description.
    /// </summary>
    public string? OpenGraphDescription { get; set; }
    
    /// <summary>
    /// Gets or sets the Open Graph URL.
    /// </summary>
    public string? OpenGraphUrl { get; set; }
    
    /// <summary>
    /// Gets or sets the Open Graph type.
    /// </summary>
    public string? OpenGraphType { get; set; }
    
    /// <summary>
    /// Gets or sets the Open Graph image.
    /// </summary>
    public string? OpenGraphImage { get; set; }
    
    /// <summary>
    /// Gets or sets the Open Graph locale.
    /// </summary>
    public string? OpenGraphLocale { get; set; }
}
