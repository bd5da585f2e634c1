namespace Solroren.Content.Models;

/// <summary>
/// A helper class to return friendly domain information using the HttpHelper GetDomainMatch method.
/// </summary>
public class DomainMatch
{
    /// <summary>
    /// Gets/sets the Umbraco content ID for the matched domain.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Gets/sets the hostname for the matched domain.
    /// </summary>
    public string? Domain { get; set; }

    /// <summary>
    /// Gets/sets the ranking for the matched domain.
    /// </summary>
    public int Rank { get; set; }
}
