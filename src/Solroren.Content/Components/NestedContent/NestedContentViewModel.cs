namespace Solroren.Content.Components.NestedContent;

/// <summary>
/// Represents the view model for the nested content component.
/// </summary>
public class NestedContentViewModel
{
    /// <summary>
    /// Gets or sets the list of items.
    /// </summary>
    public List<NestedContentItemModel>? Items { get; set; }
}
