using Umbraco.Cms.Core.Models.Blocks;

namespace Solroren.Content.Components.BlockList;

/// <summary>
/// Represents a model for a block list item.
/// </summary>
public class BlockListItemModel
{
    /// <summary>
    /// Gets or sets the model of the block list item.
    /// </summary>
    /// <value>The model.</value>
    public BlockListItem? Model { get; set; }

    /// <summary>
    /// Gets or sets the path to the view associated with the block list item.
    /// </summary>
    /// <value>The view path.</value>
    public string? ViewPath { get; set; }

    /// <summary>
    /// Gets or sets the name of the view associated with the block list item.
    /// </summary>
    /// <value>The view name.</value>
    public string? ViewName { get; set; }
}
