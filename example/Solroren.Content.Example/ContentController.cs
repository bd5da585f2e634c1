/*
 * Serves the catch-all route from published content: it picks the request's domain, finds the node
 * by its route below that domain's root, or else asks the last chance finder. It then stores the
 * built request in the Umbraco context and renders the view named after the content type alias.
 */
using Microsoft.AspNetCore.Mvc;
using Umbraco.Cms.Core.Routing;
using Umbraco.Cms.Core.Web;
using Umbraco.Extensions;

namespace Solroren.Content.Example;

/// <summary>
/// Umbraco's routing, as the host does it: the node by route under the domain's root, else the last chance finder.
/// </summary>
public class ContentController : Controller
{
    private readonly IUmbracoContextAccessor _umbracoContextAccessor;
    private readonly IContentLastChanceFinder _lastChanceFinder;

    public ContentController(IUmbracoContextAccessor umbracoContextAccessor, IContentLastChanceFinder lastChanceFinder)
    {
        _umbracoContextAccessor = umbracoContextAccessor;
        _lastChanceFinder = lastChanceFinder;
    }

    [Route("{**path}")]
    public async Task<IActionResult> Render(string? path)
    {
        var umbracoContext = _umbracoContextAccessor.GetRequiredUmbracoContext();
        var uri = umbracoContext.CleanedUmbracoUrl;
        var domain = DomainUtilities.SelectDomain(umbracoContext.Domains!.GetAll(false), uri);
        var request = new PublishedRequestBuilder(uri, null!);
        if (domain is not null)
        {
            request.SetDomain(domain);
        }

        // With the localhost domain on node 1001, the path "about-us" gives the route
        // "1001/about-us" and a null path gives "1001/"; with no domain the route starts with "/".
        var node = umbracoContext.Content!.GetByRoute($"{domain?.ContentId}/{path}");
        if (node is not null)
        {
            request.SetPublishedContent(node);
        }
        else
        {
            // The status is set before the finder runs, so a page the finder supplies is still
            // sent with 404.
            Response.StatusCode = StatusCodes.Status404NotFound;
            if (!await _lastChanceFinder.TryFindContent(request))
            {
                return NotFound();
            }
        }

        umbracoContext.PublishedRequest = request.Build();
        return View($"~/Views/{request.PublishedContent!.ContentType.Alias}.cshtml", request.PublishedContent);
    }
}
