/*
 * Wraps each block of an Umbraco block list with a partial view file name and a folder, then
 * renders every wrapped block through one shared component view.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Umbraco.Cms.Core.Models.Blocks;
using Umbraco.Extensions;

namespace Solroren.Content.Components.BlockList;

[ViewComponent(Name = "SolrorenBlocks")]
public class BlockListViewComponent : ViewComponent
{
    private readonly ICompositeViewEngine _viewEngine;

    public BlockListViewComponent(ICompositeViewEngine viewEngine)
    {
        _viewEngine = viewEngine;
    }

    /// <summary>
    /// viewPath is copied unchanged onto every item, so all blocks in one call look for their
    /// partials in the same folder.
    /// </summary>
    public IViewComponentResult Invoke(BlockListModel items, string viewPath = "~/Views/Shared/BlockList/")
    {
        var blockListItems = new List<BlockListItemModel>();

        // With no blocks, the view still gets a model whose Items list is empty, not null.
        if (items.Any())
        {
           foreach (var block in items)
            {
                blockListItems.Add(new BlockListItemModel {
                        Model = block,
                        ViewName = $"_{block.Content.ContentType.Alias.ToFirstUpperInvariant()}.cshtml",
                        ViewPath = viewPath
                    }
                );
            } 
        }
        

        return View("~/Views/Components/BlockList.cshtml", 
        new BlockListViewModel()
        {
            Items = blockListItems
        });
    }
}
