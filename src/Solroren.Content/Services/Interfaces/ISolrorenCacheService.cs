/*
 * Declares two caches, a request cache and a runtime cache, each read by key and optionally filled
 * from a factory; only the runtime cache takes a timeout, sliding expiry and dependent files.
 */
namespace Solroren.Content.Services;

public interface ISolrorenCacheService
{
    void RequestCacheInsert(string cacheKey, object value);
    object? RequestCacheGet(string cacheKey);
    object RequestCacheGet(string cacheKey, Func<object?> factory);
    T? RequestCacheGet<T>(string cacheKey);
    T? RequestCacheGet<T>(string cacheKey, Func<object?> factory);

    object? RuntimeCacheGet(string key);
    object? RuntimeCacheGet(string key, Func<object?> factory);
    object? RuntimeCacheGet(string key, Func<object?> factory, TimeSpan? timeout, bool isSliding = false,
        string[]? dependentFiles = null);
    T? RuntimeCacheGet<T>(string key);
    T? RuntimeCacheGet<T>(string key, Func<object?> factory);
    T? RuntimeCacheGet<T>(string key, Func<object?> factory, TimeSpan? timeout, bool isSliding = false,
        string[]? dependentFiles = null);

    /// <summary>
    /// Stores the result of getCacheItem without returning it, using the same expiry options as the
    /// runtime read overloads.
    /// </summary>
    void RuntimeCacheInsert<T>(string cacheKey, Func<T?> getCacheItem, TimeSpan? timeout = null, bool isSliding = false,
        string[]? dependentFiles = null);
}
