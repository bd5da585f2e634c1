using Solroren.ContentSecurityPolicy.Services;
using Solroren.Content.Services;
using Microsoft.AspNetCore.Mvc;
using Umbraco.Cms.Core.Models.Blocks;
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.Web;
using Umbraco.Cms.Infrastructure.Scoping;
using Umbraco.Extensions;

namespace Solroren.Content.Components.HtmlInjector;

/// <summary>
/// Represents the view component for HTML injector.
/// </summary>
[ViewComponent(Name = "SolrorenHtmlInjector")]
public class HtmlInjectorViewComponent : ViewComponent
{
    private const string Header = "header";
    private const string BodyStart = "body-start";
    private const string BodyEnd = "body-end";
    private readonly ISolrorenContentService _contentService;
    private readonly ISolrorenSettingsService _settingsService;
    private readonly IUmbracoContextFactory _umbracoContextFactory;
    private readonly INonceService _nonceService;
    private readonly IScopeProvider _scopeProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="HtmlInjectorViewComponent"/> class.
    /// </summary>
    /// <param name="contentService">The content service.</param>
    /// <param name="settingsService">The settings service.</param>
    /// <param name="umbracoContextFactory">The Umbraco context factory.</param>
    /// <param name="nonceService">The nonce service.</param>
    /// <param name="scopeProvider">The scope provider.</param>
    public HtmlInjectorViewComponent(ISolrorenContentService contentService, ISolrorenSettingsService settingsService, IUmbracoContextFactory umbracoContextFactory, INonceService nonceService, IScopeProvider scopeProvider)
    {
        _contentService = contentService;
        _settingsService = settingsService;
        _umbracoContextFactory = umbracoContextFactory;
        _scopeProvider = scopeProvider;
        _nonceService = nonceService;
    }

    /// <summary>
    /// Invokes the HTML injector view component.
    /// </summary>
    /// <param name="location">The location where the HTML should be injected.</param>
    /// <returns>The view component result.</returns>
    public IViewComponentResult Invoke(string location)
    {
        // The scope and the context reference last only for this call and are disposed on return.
        using var scope = _scopeProvider.CreateScope(autoComplete: true);
        using UmbracoContextReference contextReference = _umbracoContextFactory.EnsureUmbracoContext();
        
        IPublishedContent? page = contextReference.UmbracoContext.PublishedRequest?.PublishedContent;
        // The settings node is the first child of the site whose alias contains "settings" in any
        // case. The injection node is that node's first "htmlInjection" child. A null at any step
        // means no site-wide items.
        IPublishedContent? siteHtmlInjection = _contentService.GetSite<IPublishedContent>()?.FirstChild(x => x.ContentType.Alias.ToLowerInvariant().Contains("settings"))
            ?.FirstChild(x => x.IsDocumentType("htmlInjection"));
        // Only "body-start" and "body-end" pick other properties; any other location, including an
        // unknown one, reads the head property.
        string htmlView = "headHtml";

        // Site-wide blocks are added before page blocks, so they render first, each in its block
        // list order.
        var elements = new List<IPublishedElement?>();

        if (location == BodyStart)
        {
            htmlView = "bodyStartHtml";
        }
        else if (location == BodyEnd)
        {
            htmlView = "bodyEndHtml";
        }

        if (siteHtmlInjection is not null)
        {
            if (siteHtmlInjection.HasValue(htmlView))
            {
                var siteItems = siteHtmlInjection.Value<BlockListModel>(htmlView);

                if (siteItems?.Any() == true)
                {
                    // Only the block content is kept; block settings are not passed to the view.
                    elements.AddRange(siteItems.Select(x => x.Content));
                }
            }
        }

        if (page is not null)
        {
            if (page.HasValue(htmlView))
            {
                var pageItems = page.Value<BlockListModel>(htmlView);

                if (pageItems?.Any() == true)
                {
                    elements.AddRange(pageItems.Select(x => x.Content));
                }
            }
        }


        // The CSP nonce is handed to the view together with the collected elements; the list may
        // be empty.
        return View("~/Views/Components/HtmlInjector.cshtml", new HtmlInjectorViewModel { Nonce = _nonceService.CspNonce(), Elements = elements });
    }
}

/// <summary>
/// Represents the view model for the HTML injector component.
/// </summary>
public class HtmlInjectorViewModel
{
    /// <summary>
    /// Represents a nonce value used for security purposes.
    /// </summary>
    /// <value>A string value representing a nonce.</value>
    public string? Nonce { get; set; }

    /// <summary>
    /// Represents the collection of HTML elements to be injected.
    /// </summary>
    public IEnumerable<IPublishedElement?>? Elements { get; set; }
}
