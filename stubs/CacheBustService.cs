// Stand-in for the maker's Solroren.CacheBust package, not to be had here: registered, no member is called.
namespace Solroren.CacheBust.Services;

public interface ICacheBustService
{
}

public class CacheBustService : ICacheBustService
{
}
