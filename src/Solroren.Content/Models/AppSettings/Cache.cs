using Solroren.Content.Models.AppSettings.CacheSettings;

namespace Solroren.Content.Models.AppSettings;

/// <summary>
/// Enables/disables full-page caching
/// </summary>
public class Cache
{
    /// <summary>
    /// Boolean value indicating whether caching should be enabled.
    /// </summary>
    public bool Enabled { get; set; } = false;

    /// <summary>
    /// Html Injection cache settings.
    /// </summary>
    public HtmlInjection HtmlInjection { get; set; } = new();
}
