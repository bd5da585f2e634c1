using System.IO;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewEngines;

namespace Solroren.Content.Components.HierarchicalPartial;

/// <summary>
/// View component for rendering a partial view based on a hierarchical structure.
/// </summary>
[ViewComponent(Name = "SolrorenHierarchicalPartial")]
public class HierarchicalPartialViewComponent : ViewComponent
{
    private readonly ICompositeViewEngine _viewEngine;

    /// <summary>
    /// Initializes a new instance of the <see cref="HierarchicalPartialViewComponent"/> class.
    /// </summary>
    /// <param name="viewEngine">The composite view engine used for rendering partial views.</param>
    public HierarchicalPartialViewComponent(ICompositeViewEngine viewEngine)
    {
        _viewEngine = viewEngine;
    }

    /// <summary>
    /// Invokes the view component to render a partial view based on the specified path, name, and model.
    /// </summary>
    /// <param name="name">The name of the partial view.</param>
    /// <param name="path">The path to the partial view.</param>
    /// <param name="model">The model to be passed to the partial view.</param>
    /// <param name="site">The optional site name for site-specific partial views.</param>
    /// <returns>The rendered view component.</returns>
    public IViewComponentResult Invoke(string name, string path, object model, string site = "")
    {
        // Each candidate view path is recorded in the order tried, so the fallback view can show
        // every location that was searched.
        var paths = new List<string>();

        // Append the site name if provided
        var viewName = Path.Combine(path, site, name);
        paths.Add(viewName);

        // Check if the view exists with the site name included
        if (_viewEngine.GetView("", viewName, false).Success)
        {
            return View(viewName, model);
        }

        // Remove the site name and check again if the view exists
        viewName = Path.Combine(path, name);
        paths.Add(viewName);

        if (_viewEngine.GetView("", viewName, false).Success)
        {
            return View(viewName, model);
        }

        // Return the fallback view if the view doesn't exist
        return View("~/Views/Components/HierarchicalPartial.cshtml", new HierarchicalPartialViewModel
        {
            Status = false,
            Site = site,
            ViewPath = path,
            ViewName = name,
            Paths = paths
        });
    }
}

/// <summary>
/// Represents the view model for the hierarchical partial component.
/// </summary>
public class HierarchicalPartialViewModel
{
    /// <summary>
    /// Gets or sets the status of the hierarchical partial component.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the hierarchical partial component is active; otherwise, <c>false</c>.
    /// </value>
    public bool Status { get; set; }
    /// <summary>
    /// Gets or sets the path of the view.
    /// </summary>
    /// <value>
    /// The view path.
    /// </value>
    public string? ViewPath { get; set; }
    /// <summary>
    /// Gets or sets the name of the view.
    /// </summary>
    /// <value>
    /// The view name.
    /// </value>
    public string? ViewName { get; set; }
    /// <summary>
    /// Gets or sets the site name.
    /// </summary>
    public string? Site { get; set; }
    /// <summary>
    /// Gets or sets the list of paths that were searched for the hierarchical partial view.
    /// </summary>
    /// <value>
    /// The list of paths.
    /// </value>
    public List<string>? Paths { get; set; }
}
