// Stand-in for Umbraco.Web.Common's HttpContextRequestAppCache, which is not served:
// a request cache held in the current HttpContext's items, unavailable outside a request.
using Microsoft.AspNetCore.Http;
using Umbraco.Cms.Core.Cache;

namespace Solroren.Content.Stubs;

public class HttpContextRequestAppCache : DictionaryAppCache, IRequestCache
{
    private readonly IHttpContextAccessor _httpContextAccessor;

    public HttpContextRequestAppCache(IHttpContextAccessor httpContextAccessor) => _httpContextAccessor = httpContextAccessor;

    private DictionaryAppCache? Items
        => _httpContextAccessor.HttpContext?.Items is { } items
            ? (DictionaryAppCache)(items[typeof(HttpContextRequestAppCache)] ??= new DictionaryAppCache())
            : null;

    bool IRequestCache.IsAvailable => Items is not null;

    public override object? Get(string key) => Items?.Get(key);

    public override object? Get(string key, Func<object?> factory) => Items is { } items ? items.Get(key, factory) : factory();

    bool IRequestCache.Set(string key, object? value) => Items?.Set(key, value) ?? false;

    bool IRequestCache.Remove(string key) => Items?.Remove(key) ?? false;
}
