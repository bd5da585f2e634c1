namespace Solroren.Content.Components.HtmlInjector;

/// <summary>
/// Represents an item for HTML injector.
/// </summary>
public class HtmlInjectorItemModel
{
    /// <summary>
    /// Gets or sets the model associated with the HTML injector.
    /// </summary>
    /// <value>
    /// The model object.
    /// </value>
    public object? Model { get; set; }

    /// <summary>
    /// Gets or sets the name of the view that the HTML injector will render.
    /// </summary>
    /// <value>
    /// The view name.
    /// </value>
    public string? ViewName { get; set; }
}
