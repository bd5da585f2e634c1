// Stand-in for Umbraco.Infrastructure's scope provider (Umbraco.Cms.Infrastructure.Scoping), which is not served.
// A scope here holds no database transaction: it does nothing but dispose.
namespace Umbraco.Cms.Infrastructure.Scoping;

public interface IScope : IDisposable
{
}

public interface IScopeProvider
{
    IScope CreateScope(bool autoComplete = false);
}

public class ScopeProvider : IScopeProvider
{
    public IScope CreateScope(bool autoComplete = false) => new Scope();

    private sealed class Scope : IScope
    {
        public void Dispose()
        {
        }
    }
}
