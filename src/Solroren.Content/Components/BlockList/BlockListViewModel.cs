/*
 * Carries the wrapped blocks from the block list view component to its view.
 */
namespace Solroren.Content.Components.BlockList;

public class BlockListViewModel
{
    public List<BlockListItemModel>? Items { get; set; }

}
