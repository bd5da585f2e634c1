// Stand-in for Umbraco's server messenger (Umbraco.Infrastructure, not served) behind DistributedCache:
// one server, so each refresh it is handed is logged and run on this server's cache refresher.
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using Umbraco.Cms.Core.Cache;
using Umbraco.Cms.Core.Sync;

namespace Solroren.Content.Stubs;

public class LocalServerMessenger : IServerMessenger
{
    private static readonly JsonSerializerOptions PayloadJson = new() { Converters = { new JsonStringEnumConverter() } };
    private readonly ILogger<LocalServerMessenger> _logger;

    public LocalServerMessenger(ILogger<LocalServerMessenger> logger) => _logger = logger;

    public void QueueRefreshAll(ICacheRefresher refresher)
    {
        _logger.LogInformation("Refresh all: {CacheRefresher}", refresher.GetType().Name);
        refresher.RefreshAll();
    }

    public void QueueRefresh(ICacheRefresher refresher, params int[] numericIds)
    {
        _logger.LogInformation("Refresh {CacheRefresher}: {Ids}", refresher.GetType().Name, string.Join(",", numericIds));
        Array.ForEach(numericIds, refresher.Refresh);
    }

    public void QueueRefresh(ICacheRefresher refresher, params Guid[] guidIds)
    {
        _logger.LogInformation("Refresh {CacheRefresher}: {Ids}", refresher.GetType().Name, string.Join(",", guidIds));
        Array.ForEach(guidIds, refresher.Refresh);
    }

    public void QueueRemove(ICacheRefresher refresher, params int[] numericIds)
    {
        _logger.LogInformation("Remove {CacheRefresher}: {Ids}", refresher.GetType().Name, string.Join(",", numericIds));
        Array.ForEach(numericIds, refresher.Remove);
    }

    public void QueueRefresh<T>(ICacheRefresher refresher, Func<T, int> getNumericId, params T[] instances)
        => QueueRefresh(refresher, instances.Select(getNumericId).ToArray());

    public void QueueRefresh<T>(ICacheRefresher refresher, Func<T, Guid> getGuidId, params T[] instances)
        => QueueRefresh(refresher, instances.Select(getGuidId).ToArray());

    public void QueueRemove<T>(ICacheRefresher refresher, Func<T, int> getNumericId, params T[] instances)
        => QueueRemove(refresher, instances.Select(getNumericId).ToArray());

    public void QueueRefresh<TPayload>(ICacheRefresher refresher, TPayload[] payload)
    {
        _logger.LogInformation("Refresh {CacheRefresher}: {Payload}", refresher.GetType().Name, JsonSerializer.Serialize(payload, PayloadJson));
        (refresher as IPayloadCacheRefresher<TPayload>)?.Refresh(payload);
    }

    /// <summary>
    /// There is nothing to do here, since each refresh already ran when it was queued; Umbraco's
    /// messengers batch instructions and send them later, and their Sync reads other servers'
    /// instructions.
    /// </summary>
    public void Sync()
    {
    }

    public void SendMessages()
    {
    }
}
