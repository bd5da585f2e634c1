using Solroren.Content.Services;
using Umbraco.Cms.Core;
using Umbraco.Cms.Core.Cache;
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.Routing;
using Umbraco.Cms.Core.Services;
using Umbraco.Cms.Core.Web;
using Umbraco.Extensions;

namespace Solroren.Content.ContentFinders;

/// <summary>
/// Finds the content to be displayed for a request for a not found 404 content.
/// </summary>
public class Error404ContentFinder : IContentLastChanceFinder
{
    private readonly ISolrorenContentService _contentService;
    private readonly IVariationContextAccessor _variationContextAccessor;

    /// <summary>
    /// Initializes a new instance of the <see cref="Error404ContentFinder"/> class.
    /// </summary>
    /// <param name="contentService">The service used for retrieving content by ID.</param>
    /// <param name="variationContextAccessor">The variation context accessor.</param>
    public Error404ContentFinder(ISolrorenContentService contentService, IVariationContextAccessor variationContextAccessor)
    {
        _contentService = contentService;
        _variationContextAccessor = variationContextAccessor;
    }

    /// <summary>
    /// Tries to find and assign an Umbraco document to a <c>PublishedRequest</c>.
    /// </summary>
    /// <param name="request">The <c>PublishedRequest</c>.</param>
    /// <returns>A value indicating whether an Umbraco document was found and assigned.</returns>
    /// <remarks>
    /// <para>This is one of the chain of <c>IContentFinder</c> responsible to process a <c>PublishedRequest</c> and
    /// find the <c>IPublishedContent</c> node that will be used to render the page. That node can then
    /// be retrieved through the <c>PublishedRequest.PublishedContent</c> property.</para>
    /// <para>An <c>IContentFinder</c> should return true or false based on whether it wants to
    /// terminate the chain and process the rendering. For example, an Umbraco document lookup to
    /// resolve an ID from the request's URL would stop the chain if it successfully finds the document.
    /// But in the case of when it is unable to lookup the document, the chain would continue.</para>
    /// <para>If any content finder returns false then the subsequent finders are ignored. This therefore
    /// requires that the last finder in the chain must not fail, else nothing gets rendered.</para>
    /// </remarks>
    public async Task<bool> TryFindContent(IPublishedRequestBuilder request)
    {
        // Requests that are already redirecting or internally redirected are left alone, so a 404
        // page never replaces a redirect.
        if (!request.IsInternalRedirect && !request.IsRedirect())
        {
            IPublishedContent? contentNotFound = null;
            IPublishedContent? home = _contentService.GetHome<IPublishedContent>();

            if(home is not null)
            {
                // Only direct children of home are searched, in the current culture. The first
                // whose alias contains "error404" in any case wins.
                contentNotFound = home.FirstChild(_variationContextAccessor, c => c.ContentType.Alias.ToLowerInvariant().Contains("error404"));
            }

            if(contentNotFound is not null)
            {
                // Assigning content and returning true ends the finder chain with this page.
                request.SetPublishedContent(contentNotFound);
                return true;
            }
        }
        
        // Without a 404 page, the result depends only on whether an earlier finder already
        // assigned content.
        return request.PublishedContent is not null;
    }
}
