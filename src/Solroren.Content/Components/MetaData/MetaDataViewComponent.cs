using Solroren.Content.Services;
using Microsoft.AspNetCore.Mvc;
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.Web;
using Umbraco.Cms.Infrastructure.Scoping;
using Umbraco.Extensions;

namespace Solroren.Content.Components.MetaData;

/// <summary>
/// View component for rendering meta data.
/// </summary>
[ViewComponent(Name = "SolrorenMetaData")]
public class MetaDataViewComponent : ViewComponent
{
    private readonly IUmbracoContextFactory _umbracoContextFactory;
    private readonly ISolrorenContentService _contentService;
    private readonly IScopeProvider _scopeProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="MetaDataViewComponent"/> class.
    /// </summary>
    /// <param name="contentService">The Solroren content service.</param>
    /// <param name="umbracoContextFactory">The Umbraco context factory.</param>
    /// <param name="scopeProvider">The scope provider.</param>
    public MetaDataViewComponent(ISolrorenContentService contentService, IUmbracoContextFactory umbracoContextFactory, IScopeProvider scopeProvider)
    {
        _contentService = contentService;
        _umbracoContextFactory = umbracoContextFactory;
        _scopeProvider = scopeProvider;
    }

    /// <summary>
    /// Retrieves the value of the specified alias from the given node if it exists, or returns the default value.
    /// </summary>
    /// <typeparam name="T">The type of the value to retrieve.</typeparam>
    /// <param name="node">The published content object.</param>
    /// <param name="alias">The alias of the value to retrieve.</param>
    /// <returns>The value of the specified alias if it exists, otherwise the default value.</returns>
    private T? GetValueIfExists<T>(IPublishedContent node, string alias) where T : class
    {
        if (node.HasValue(alias))
        {
            return node.Value<T>(alias);
        }

        return default;
    }

    /// <summary>
    /// Invokes the MetaDataViewComponent to provide meta data for a published content page.
    /// </summary>
    /// <returns>The rendered view component.</returns>
    public IViewComponentResult Invoke()
    {
        using var scope = _scopeProvider.CreateScope(autoComplete: true);
        using UmbracoContextReference contextReference = _umbracoContextFactory.EnsureUmbracoContext();

        IPublishedContent? page = contextReference.UmbracoContext.PublishedRequest?.PublishedContent;

        // With no routed page, such as outside a published request, the view still renders, with
        // every field null.
        if (page is null)
        {
            return View("~/Views/Components/MetaData.cshtml", new MetaDataViewModel());
        }

        string? pageName = page.Name;
        // Absolute so the URL can be used outside the site.
        string? pageUrl = page.Url(mode: UrlMode.Absolute);
        // Each of these may be null when the property is missing or empty.
        string? metaTitle = GetValueIfExists<string>(page, "metaTitle");
        string? metaDescription = GetValueIfExists<string>(page, "metaDescription");
        string? metaKeywords = GetValueIfExists<string>(page, "metaKeywords");
        string? robots = GetValueIfExists<string>(page, "robots");


        return View("~/Views/Components/MetaData.cshtml", new MetaDataViewModel
        {
            PageTitle = !metaTitle.IsNullOrWhiteSpace() ? metaTitle : pageName,
            PageUrl = pageUrl,
            PageDescription = metaDescription,
            PageKeywords = metaKeywords,
            Robots = robots,
        });
    }
}

/// <summary>
/// Represents the view model for MetaData component.
/// </summary>
public class MetaDataViewModel
{
    /// <summary>
    /// Gets or sets the page title.
    /// </summary>
    public string? PageTitle { get; set; }
    /// <summary>
    /// Gets or sets the URL of the page.
    /// </summary>
    public string? PageUrl { get; set; }
    /// <summary>
    /// Gets or sets the keywords of the page.
    /// </summary>
    public string? PageKeywords { get; set; }
    /// <summary>
    /// Gets or sets the description of the page.
    /// </summary>
    public string? PageDescription { get; set; }
    /// <summary>
    /// Gets or sets the robots meta description of the page.
    /// </summary>
    public string? Robots { get; set; }
}
