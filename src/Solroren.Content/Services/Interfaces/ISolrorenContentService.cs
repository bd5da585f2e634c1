/*
 * Finds published content by id, Guid or route, and gives shortcuts to site-level nodes such as
 * home, settings and the 404 page, each typed as a class the caller picks and possibly null.
 */
using Umbraco.Cms.Core.Models.PublishedContent;

namespace Solroren.Content.Services;

public interface ISolrorenContentService
{
    int GetHomeId();
    Guid GetHomeGuid();

    T? GetHome<T>() where T : class;
    T? GetById<T>(int nodeId) where T : class;
    T? GetById<T>(Guid nodeGuid) where T : class;
    T? GetByRoute<T>(string routePath) where T : class;
    T? GetSite<T>() where T : class;
    T? GetSettings<T>() where T : class, IPublishedContent;
    T? Get404Page<T>() where T : class, IPublishedContent;
    T? GetGlobalLibrary<T>() where T : class, IPublishedContent;
    
    T? GetGlobalSettings<T>() where T : class, IPublishedContent;
}
