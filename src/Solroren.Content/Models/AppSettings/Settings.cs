namespace Solroren.Content.Models.AppSettings;

/// <summary>
/// Main settings class for Solroren.Content
/// </summary>
public class Settings
{
    /// <summary>
    /// Const string for the section name.
    /// </summary>
    public const string SectionName = "Solroren";

    /// <summary>
    /// Boolean value indicating whether the memory cache should be cleared when content is published.
    /// </summary>
    public bool ClearMemoryCacheOnPublish { get; set; }

    /// <summary>
    /// Full-page caching setting class.
    /// </summary>
    public Cache Cache { get; set; } = new();
    /// <summary>
    /// Search setting class.
    /// </summary>
    public Search Search { get; set; } = new();
}
