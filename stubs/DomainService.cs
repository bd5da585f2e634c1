// Stand-in for Umbraco's domain service and domain cache, whose repositories are not served:
// the site's domains held in memory.
using Umbraco.Cms.Core;
using Umbraco.Cms.Core.Models;
using Umbraco.Cms.Core.PublishedCache;
using Umbraco.Cms.Core.Routing;
using Umbraco.Cms.Core.Services;

namespace Solroren.Content.Stubs;

public class DomainService : IDomainService, IDomainCache
{
    private readonly List<IDomain> _domains;

    public DomainService(IEnumerable<IDomain> domains, string defaultCulture)
    {
        _domains = domains.ToList();
        DefaultCulture = defaultCulture;
    }

    public string DefaultCulture { get; }

    public IEnumerable<IDomain> GetAll(bool includeWildcards) => _domains.Where(d => includeWildcards || !d.IsWildcard);

    IEnumerable<Domain> IDomainCache.GetAll(bool includeWildcards)
        => GetAll(includeWildcards).Select(d => new Domain(d.Id, d.DomainName, d.RootContentId ?? -1, d.LanguageIsoCode, d.IsWildcard, d.SortOrder));

    public IEnumerable<Domain> GetAssigned(int documentId, bool includeWildcards = false)
        => ((IDomainCache)this).GetAll(includeWildcards).Where(d => d.ContentId == documentId);

    public bool HasAssigned(int documentId, bool includeWildcards = false) => GetAssigned(documentId, includeWildcards).Any();

    public IEnumerable<IDomain> GetAssignedDomains(int contentId, bool includeWildcards)
        => GetAll(includeWildcards).Where(d => d.RootContentId == contentId);

    public bool Exists(string domainName) => GetByName(domainName) is not null;

    public IDomain? GetByName(string name) => _domains.FirstOrDefault(d => d.DomainName.Equals(name, StringComparison.OrdinalIgnoreCase));

    public IDomain? GetById(int id) => _domains.FirstOrDefault(d => d.Id == id);

    /// <summary>
    /// Delete, Save and Sort throw here, whereas Umbraco's domain service changes the stored
    /// domains; the list is fixed at construction.
    /// </summary>
    public Attempt<OperationResult?> Delete(IDomain domain) => throw new NotSupportedException();

    public Attempt<OperationResult?> Save(IDomain domainEntity) => throw new NotSupportedException();

    public Attempt<OperationResult?> Sort(IEnumerable<IDomain> items) => throw new NotSupportedException();
}
