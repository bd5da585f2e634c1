namespace Solroren.Content.Models.AppSettings;

/// <summary>
/// Settings for enabling/disabling built-in search
/// </summary>
public class Search
{
    /// <summary>
    /// Boolean value indicating whether searching should be enabled.
    /// </summary>
    public bool Enabled { get; set; } = false;
}
