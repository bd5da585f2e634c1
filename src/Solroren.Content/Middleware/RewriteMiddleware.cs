using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Rewrite;

namespace Solroren.Content.Middleware;

public static class RewriteMiddleware
{
    /// <summary>
    /// This will configure the middleware to handle routing robots.txt
    /// </summary>
    public static IApplicationBuilder UseSolrorenRewriteMiddleware(this IApplicationBuilder app)
    {
        // Rewrite paths are matched without a leading slash; true skips remaining rules once this
        // matches.
        var options = new RewriteOptions()
            .AddRewrite(@"^robots\.txt", "/robots-txt", true);

        app.UseRewriter(options);

        return app;
    }
}
