/*
 * Returns a layout string for a given path and identifier.
 */
namespace Solroren.Content.Services;

public interface ISolrorenLayoutService
{
    string GetLayout(string path, string identifier);
}
