/*
 * Wraps Umbraco's AppCaches in two sets of lookups. The request-cache methods always go to the
 * per-request cache. The runtime-cache methods read the Cache.Enabled flag from the settings
 * service on every call. When that flag is off, runtime reads without a factory return null or
 * default, and reads with a factory call it directly, so its result is recomputed each time and
 * never stored. Inserts do nothing while the flag is off. Generic overloads cast whatever comes
 * back to T.
 */
using Umbraco.Cms.Core.Cache;
using Umbraco.Extensions;

namespace Solroren.Content.Services
{
    public class SolrorenCacheService : ISolrorenCacheService
    {
        private readonly ISolrorenSettingsService _settingsService;
        private readonly AppCaches _appCaches;

        public SolrorenCacheService(ISolrorenSettingsService settingsService, AppCaches appCaches)
        {
            _settingsService = settingsService;
            _appCaches = appCaches;
        }

        public void RequestCacheInsert(string cacheKey, object value)
        {
            _appCaches.RequestCache.Set(cacheKey, value);
        }

        public object RequestCacheGet(string cacheKey)
        {
            return _appCaches.RequestCache.Get(cacheKey);
        }

        public object RequestCacheGet(string cacheKey, Func<object> factory)
        {
            return _appCaches.RequestCache.Get(cacheKey, factory);
        }

        /// <summary>
        /// The stored value must be a T. A missing key yields null, and that cast only succeeds for
        /// reference or nullable types.
        /// </summary>
        public T RequestCacheGet<T>(string cacheKey)
        {
            return (T)_appCaches.RequestCache.Get(cacheKey);
        }

        public T RequestCacheGet<T>(string cacheKey, Func<object> factory)
        {
            return (T)_appCaches.RequestCache.Get(cacheKey, factory);
        }

        public object RuntimeCacheGet(string key)
        {
            if (_settingsService.GetAppSettings().Cache.Enabled)
                return _appCaches.RuntimeCache.Get(key);

            return null;
        }

        public object RuntimeCacheGet(string key, Func<object> factory)
        {
            if (_settingsService.GetAppSettings().Cache.Enabled)
                return _appCaches.RuntimeCache.Get(key, factory);

            // With caching off the factory runs on every call, so its cost and any side effects
            // repeat each time.
            return factory();
        }

        public object RuntimeCacheGet(string key, Func<object> factory, TimeSpan? timeout, bool isSliding = false, string[]? dependentFiles = null)
        {
            if (_settingsService.GetAppSettings().Cache.Enabled)
                return _appCaches.RuntimeCache.Get(key, factory, timeout, isSliding, dependentFiles);

            return factory();
        }

        public T RuntimeCacheGet<T>(string key)
        {
            if (_settingsService.GetAppSettings().Cache.Enabled)
                return (T)_appCaches.RuntimeCache.Get(key);

            return default;
        }

        public T RuntimeCacheGet<T>(string key, Func<object> factory)
        {
            if (_settingsService.GetAppSettings().Cache.Enabled)
                return (T)_appCaches.RuntimeCache.Get(key, factory);

            return (T)factory();
        }

        /// <summary>
        /// timeout, isSliding and dependentFiles reach the runtime cache only when caching is
        /// enabled; the bypass path ignores them.
        /// </summary>
        public T RuntimeCacheGet<T>(string key, Func<object> factory, TimeSpan? timeout, bool isSliding = false, string[]? dependentFiles = null)
        {
            if (_settingsService.GetAppSettings().Cache.Enabled)
                return (T)_appCaches.RuntimeCache.Get(key, factory, timeout, isSliding, dependentFiles);

            return (T)factory();
        }

        /// <summary>
        /// Stores the item built by getCacheItem without returning it. With caching off,
        /// getCacheItem is never invoked.
        /// </summary>
        public void RuntimeCacheInsert<T>(string cacheKey, Func<T> getCacheItem, TimeSpan? timeout = null, bool isSliding = false, string[] dependentFiles = null)
        {
            if (_settingsService.GetAppSettings().Cache.Enabled)
                _appCaches.RuntimeCache.InsertCacheItem(cacheKey, getCacheItem, timeout, isSliding, dependentFiles);
        }
    }
}
