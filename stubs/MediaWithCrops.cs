// Stand-in for Umbraco's MediaWithCrops (not in Umbraco.Cms.Core 13): a media node with its own crops.
using Umbraco.Cms.Core.Models.PublishedContent;

namespace Umbraco.Cms.Core.Models;

public class MediaWithCrops : PublishedContentWrapped
{
    public MediaWithCrops(IPublishedContent content, IPublishedValueFallback publishedValueFallback, IEnumerable<(string Alias, int Width, int Height)> localCrops)
        : base(content, publishedValueFallback)
        => LocalCrops = localCrops.ToList();

    public IReadOnlyList<(string Alias, int Width, int Height)> LocalCrops { get; }
}
