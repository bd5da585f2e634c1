/*
 * Typed models over published content, used for typed lookups: each wraps a node with a no-op
 * value fallback, and ExampleContent puts them in its tree in place of the plain nodes. FooterText
 * and CompanyName read their property through the Value extension, which needs the static service
 * provider to be set. The records are plain view models.
 */
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Extensions;

namespace Solroren.Content.Example;

// Typed models, as Umbraco's models builder makes them, for the content service's Get…<T> calls.
public class SiteSettings(IPublishedContent content) : PublishedContentModel(content, new NoopPublishedValueFallback())
{
    public string? FooterText => this.Value<string>("footerText");
}

public class HtmlInjection(IPublishedContent content) : PublishedContentModel(content, new NoopPublishedValueFallback());

public class GlobalSettings(IPublishedContent content) : PublishedContentModel(content, new NoopPublishedValueFallback())
{
    public string? CompanyName => this.Value<string>("companyName");
}

public class GlobalLibrary(IPublishedContent content) : PublishedContentModel(content, new NoopPublishedValueFallback());

public class LibraryItem(IPublishedContent content) : PublishedContentModel(content, new NoopPublishedValueFallback());

// View models for SolrorenNestedContent.
public record QuoteViewModel(string Text, string Author);

public record LinkViewModel(string Title, string Url);
