/*
 * Resolves the view path for a layout identifier, falling back to Default.cshtml in the same
 * folder.
 */
using Microsoft.AspNetCore.Mvc.ViewEngines;

namespace Solroren.Content.Services
{
    public class SolrorenLayoutService : ISolrorenLayoutService
    {
        private readonly ICompositeViewEngine _compositeViewEngine;

        public SolrorenLayoutService(ICompositeViewEngine compositeViewEngine)
        {
            _compositeViewEngine = compositeViewEngine;
        }

        public string? GetLayout(string path, string identifier)
        {
            var fileName = identifier + ".cshtml";
            var viewPath = Path.Combine(path, fileName);

            var viewResult = _compositeViewEngine
              .GetView(executingFilePath: "", viewPath: viewPath, isMainPage: false);

            // For identifier Hero, the path is the folder joined with Hero.cshtml when the view
            // engine finds it. Otherwise the Default.cshtml path is returned without checking that
            // it exists.
            if (viewResult.Success)
            {
                return viewPath;
            }
            else
            {
                fileName = "Default.cshtml";
                viewPath = Path.Combine(path, fileName);
                return viewPath;
            }
        }
    }
}
