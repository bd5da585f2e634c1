using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewEngines;

namespace Solroren.Content.Components.NestedContent;

/// <summary>
/// Represents a view component for rendering nested content items.
/// </summary>
[ViewComponent(Name = "SolrorenNestedContent")]
public class NestedContentViewComponent : ViewComponent
{
    private readonly ICompositeViewEngine _viewEngine;

    /// <summary>
    /// Initializes a new instance of the <see cref="NestedContentViewComponent"/> class.
    /// </summary>
    /// <param name="viewEngine">The composite view engine used for rendering views.</param>
    public NestedContentViewComponent(ICompositeViewEngine viewEngine)
    {
        _viewEngine = viewEngine;
    }

    /// <summary>
    /// Invokes the view component to render nested content items.
    /// </summary>
    /// <param name="items">The collection of nested content items to render.</param>
    /// <param name="viewPath">The path to the view (defaults to "~/Views/Shared/NestedContent/" if not provided).</param>
    /// <returns>An <see cref="IViewComponentResult"/> representing the rendered nested content items.</returns>
    public IViewComponentResult Invoke(IEnumerable<object> items, string viewPath = "~/Views/Shared/NestedContent/")
    {
        // The sequence is enumerated once here; a null items argument throws.
        var listItems = items.ToList();

        var model = new List<NestedContentItemModel>();

        // With no items, Items is an empty list rather than null.
        if (listItems.Any())
        {
            foreach (var item in listItems)
            {
                Type type = item.GetType();
                // The view name comes from the runtime type name with every "ViewModel" removed,
                // so "ArticleViewModel" becomes "_Article.cshtml". The namespace is ignored, so
                // two types with the same name share a view.
                var typeViewName = "_" + type.Name.Replace("ViewModel", string.Empty) + ".cshtml";
                // Every item gets the same view path.
                model.Add(new NestedContentItemModel { Model = item, ViewName = typeViewName, ViewPath = viewPath });
            }
        }

        var vm = new NestedContentViewModel
        {
            Items = model,
        };

        return View("~/Views/Components/NestedContent.cshtml", vm);
    }
}

/// <summary>
/// Represents an item in the nested content.
/// </summary>
public class NestedContentItemModel
{
    /// <summary>
    /// Gets or sets the model associated with the nested content item.
    /// </summary>
    /// <value>
    /// The model object.
    /// </value>
    public object? Model { get; set; }

    /// <summary>
    /// Gets or sets the path of the view used to render the nested content item.
    /// </summary>
    /// <value>
    /// The view path.
    /// </value>
    public string? ViewPath { get; set; }

    /// <summary>
    /// Gets or sets the name of the view used to render the nested content item.
    /// </summary>
    /// <value>
    /// The view name.
    /// </value>
    public string? ViewName { get; set; }
}
