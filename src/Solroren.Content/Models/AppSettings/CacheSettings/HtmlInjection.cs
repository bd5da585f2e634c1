namespace Solroren.Content.Models.AppSettings.CacheSettings;

/// <summary>
/// HTML injection cache settings.
/// </summary>
public class HtmlInjection
{
    /// <summary>
    /// Gets or sets the path prefix for HTML injection.
    /// </summary>
    /// <remarks>
    /// This will be appended with the name of the injection location. 
    /// The default value is "html-injection".
    /// </remarks>
    public string Prefix { get; set; } = "html-injection";

    /// <summary>
    /// Gets or sets the path for global HTML injection.
    /// </summary>
    /// <remarks>This location will always be returned if it contains html. 
    /// The value is appended with the specific injection location's name.
    /// The default value is "html-injection|global";</remarks>
    public string Global { get; set; } = "html-injection|global";

    /// <summary>
    /// Gets or sets timeout.
    /// </summary>
    public int Timeout { get; set; }
}
