/*
 * Starts the example site in memory through WebApplicationFactory and checks the package both over
 * HTTP and by resolving its services from the host. The ExampleSite fixture is shared by the whole
 * class through IClassFixture, so every test sees the same host, service provider, runtime cache
 * and fake log collector. Page tests fetch rendered HTML and assert on substrings and their order.
 * Service tests use InRequest to set up a fake HttpContext and Umbraco context before calling the
 * content service. A few tests build fresh services over an in-memory configuration to cover
 * settings switched off.
 */
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Testing;
using Solroren.Content.ContentFinders;
using Solroren.Content.Example;
using Solroren.Content.Notifications;
using Solroren.Content.Services;
using Umbraco.Cms.Core.Cache;
using Umbraco.Cms.Core.Composing;
using Umbraco.Cms.Core.Events;
using Umbraco.Cms.Core.Models;
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.Notifications;
using Umbraco.Cms.Core.PublishedCache;
using Umbraco.Cms.Core.Routing;
using Umbraco.Cms.Core.Web;
using Xunit;

namespace Solroren.Content.Tests;

/// <summary>
/// Adds fake logging to the site's services, so the publish test can read log records through
/// GetFakeLogCollector.
/// </summary>
public class ExampleSite : WebApplicationFactory<Program>
{
    protected override void ConfigureWebHost(IWebHostBuilder builder)
        => builder.ConfigureServices(services => services.AddFakeLogging());
}

public class ExampleSiteTests : IClassFixture<ExampleSite>
{
    private readonly ExampleSite _site;

    public ExampleSiteTests(ExampleSite site) => _site = site;

    /// <summary>
    /// Makes a new client for each call. GetStringAsync throws on a non-success status, so the 404
    /// test goes through GetAsync instead.
    /// </summary>
    private Task<string> Get(string path) => _site.CreateClient().GetStringAsync(path);

    /// <summary>
    /// Resolves from the host's root provider, not from a request scope.
    /// </summary>
    private T Service<T>() where T : notnull => _site.Services.GetRequiredService<T>();

    /// <summary>
    /// The text is escaped so that characters such as dots match literally: Count("a.a", ".") is 1,
    /// where the unescaped pattern would match all 3 characters.
    /// </summary>
    private static int Count(string html, string text) => Regex.Matches(html, Regex.Escape(text)).Count;

    // Runs a call as inside a request to the host, with the page (if any) as the published content.
    private T InRequest<T>(string host, int? pageId, Func<ISolrorenContentService, T> call)
    {
        // The accessor is shared by the whole host, so services resolved from the root provider
        // see this fake request. The finally block clears it so that later tests don't inherit it.
        var http = Service<IHttpContextAccessor>();
        http.HttpContext = new DefaultHttpContext { Request = { Scheme = "http", Host = new HostString(host), Path = "/some/page" } };
        try
        {
            // The using declaration disposes the Umbraco context at the end of the try block,
            // before the finally block clears the HttpContext.
            using var reference = Service<IUmbracoContextFactory>().EnsureUmbracoContext();
            if (pageId is int id)
            {
                // Makes the page the request's published content, so the service can find the home
                // from the page rather than from the host.
                reference.UmbracoContext.PublishedRequest = new PublishedRequestBuilder(reference.UmbracoContext.CleanedUmbracoUrl, null!)
                    .SetPublishedContent(reference.UmbracoContext.Content!.GetById(id)!).Build();
            }

            return call(Service<ISolrorenContentService>());
        }
        finally
        {
            http.HttpContext = null;
        }
    }

    /// <summary>
    /// The shown Program registers none of these types by hand, so finding them proves that
    /// AddComposers wired in the package.
    /// </summary>
    [Fact]
    public void Start_ComposesThePackageThroughUmbracosComposers()
    {
        Assert.IsType<Error404ContentFinder>(Service<IContentLastChanceFinder>());
        Assert.Contains(Service<ComponentCollection>(), c => c is SolrorenComponent);
        Assert.IsType<SolrorenContentService>(Service<ISolrorenContentService>());
    }

    [Fact]
    public async Task MetaData_WritesThePagesMetaAndFallsBackToItsName()
    {
        var home = await Get("/");
        Assert.Contains("<title>Solroren example</title>", home);
        Assert.Contains("<link rel=\"canonical\" href=\"http://localhost/\" />", home);
        Assert.Contains("<meta name=\"description\" content=\"An example site for Solroren.Content\" />", home);
        Assert.Contains("<meta name=\"keywords\" content=\"umbraco, solroren\" />", home);
        Assert.Contains("<meta name=\"robots\" content=\"index, follow\" />", home);

        // The about page expects its name as the title and no keywords tag, which covers the
        // fallback.
        var about = await Get("/about-us/");
        Assert.Contains("<title>About us</title>", about);
        Assert.DoesNotContain("name=\"keywords\"", about);
    }

    [Fact]
    public async Task OpenGraph_PrefersTheOpenGraphTitleAndDefaultsTheType()
    {
        var home = await Get("/");
        Assert.Contains("<meta property=\"og:title\" content=\"Solroren on Open Graph\" />", home);
        Assert.Contains("<meta property=\"og:type\" content=\"website\" />", home);
        Assert.Contains("<meta property=\"og:url\" content=\"http://localhost/\" />", home);
        // The &amp; is the HTML-encoded separator between the width and height query values.
        Assert.Contains("<meta property=\"og:image\" content=\"http://localhost/media/og-image.jpg?width=1200&amp;height=630\" />", home);
        Assert.Contains("<meta property=\"og:locale\" content=\"en-US\" />", home);

        Assert.Contains("<meta property=\"og:title\" content=\"About us\" />", await Get("/about-us/"));
    }

    [Fact]
    public async Task HtmlInjector_WritesSiteThenPageBlocksPerLocationWithTheRequestsNonce()
    {
        var home = await Get("/");
        // The nonce is read from the first script tag. Exactly six tags must carry it: one site
        // block and one page block for each of three locations.
        var nonce = Regex.Match(home, "<script nonce=\"([^\"]+)\">").Groups[1].Value;
        Assert.NotEmpty(nonce);
        Assert.Equal(6, Count(home, $"<script nonce=\"{nonce}\">"));
        // IndexOf gives -1 for a missing marker, which the next assert rules out. An ascending
        // list then proves each site block precedes its page block and each location sits on the
        // right side of </head> and <main.
        var order = new[] { "site head", "page head", "</head>", "site body start", "page body start", "<main", "site body end", "page body end" }
            .Select(text => home.IndexOf(text, StringComparison.Ordinal)).ToList();
        Assert.DoesNotContain(-1, order);
        Assert.Equal(order.Order(), order);

        // A second request must not repeat the nonce. NonceService is registered scoped and draws
        // a new random value for each instance.
        Assert.DoesNotContain(nonce, await Get("/"));
    }

    [Fact]
    public async Task Blocks_RenderEachBlockThroughItsAliasPartial()
    {
        var home = await Get("/");
        // This checks order only: the first block must render before the second.
        Assert.True(home.IndexOf("<p class=\"block\">First block</p>") < home.IndexOf("<p class=\"block\">Second block</p>"));
    }

    [Fact]
    public async Task NestedContent_RendersEachItemThroughItsViewModelPartial()
    {
        var home = await Get("/");
        Assert.Contains("<blockquote>Content is king. (Bill Gates)</blockquote>", home);
        Assert.Contains("<a href=\"https://umbraco.com\">Umbraco</a>", home);
    }

    [Fact]
    public async Task HierarchicalPartial_UsesTheSiteViewThenTheSharedViewThenListsThePathsSearched()
    {
        var home = await Get("/");
        Assert.Contains("<div class=\"banner\">Example banner for Home</div>", home);
        Assert.Contains("<p class=\"footer-text\">Example footer</p>", home);
        Assert.Contains("<p class=\"company\">Solroren</p>", home);
        // For a partial found in neither place, the HTML comment lists the site-specific path
        // first and then the shared path.
        Assert.Contains("searched: ~/Views/Partials/example/Missing.cshtml, ~/Views/Partials/Missing.cshtml -->", home);
    }

    [Fact]
    public async Task PartialSections_AreWrittenOnceEachAndOnlyUnderTheirOwnName()
    {
        var home = await Get("/");
        // head holds only the markup before </head>. The script counts over it prove those scripts
        // render once and in the head, while the stylesheet is counted over the whole page.
        var head = home[..home.IndexOf("</head>")];
        Assert.Equal(1, Count(home, "/css/site.css"));
        Assert.Equal(1, Count(head, "<script src=\"/js/site.js\"></script>"));
        Assert.Equal(1, Count(head, "<script>site.init();</script>"));
        Assert.True(home.IndexOf("<noscript>") > home.IndexOf("<body>") && home.IndexOf("<noscript>") < home.IndexOf("<main"));
        Assert.True(home.IndexOf("site.ready();") > home.IndexOf("</main>"));
    }

    [Fact]
    public async Task Error404_RendersTheHomesError404PageOnlyWhereAHomeIsFound()
    {
        var response = await _site.CreateClient().GetAsync("/no-such-page");
        Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        Assert.Contains("<h1>Page not found</h1>", await response.Content.ReadAsStringAsync());

        // unknown.test matches no domain, so no home and no 404 page are found, and the expected
        // response is a bare 404 with an empty body.
        var client = _site.CreateClient(new WebApplicationFactoryClientOptions { BaseAddress = new Uri("http://unknown.test/") });
        response = await client.GetAsync("/no-such-page");
        Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        Assert.Empty(await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Rewrite_ServesRobotsTxtFromTheRobotsTxtPage()
    {
        var response = await _site.CreateClient().GetAsync("/robots.txt");
        Assert.Equal("text/plain", response.Content.Headers.ContentType?.MediaType);
        Assert.StartsWith("User-agent: *", await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public void ContentService_FindsHomeFromThePageElseFromTheRequestsDomain()
    {
        // 1002 is the about page and 1001 the home. Without a page, the home must come from the
        // localhost domain. An unknown host must give 0 and Guid.Empty.
        var homeKey = Service<IPublishedContentCache>().GetById(1001)!.Key;
        Assert.Equal((1001, homeKey), InRequest("localhost", 1002, s => (s.GetHomeId(), s.GetHomeGuid())));
        Assert.Equal((1001, homeKey), InRequest("localhost", null, s => (s.GetHomeId(), s.GetHomeGuid())));
        Assert.Equal((0, Guid.Empty), InRequest("unknown.test", null, s => (s.GetHomeId(), s.GetHomeGuid())));
    }

    [Fact]
    public void ContentService_GetsNodesByIdRouteSettingsAndGlobals()
    {
        // All lookups run in one fake request on the about page. The lambda returns true only
        // because InRequest needs a result.
        InRequest("localhost", 1002, s =>
        {
            var cache = Service<IPublishedContentCache>();
            Assert.Equal("Home", s.GetHome<IPublishedContent>()?.Name);
            Assert.Equal(1000, s.GetSite<IPublishedContent>()?.Id);
            Assert.Equal("About us", s.GetById<IPublishedContent>(1002)?.Name);
            // Passes the page's key to cover the Guid overload of GetById.
            Assert.Equal(1002, s.GetById<IPublishedContent>(cache.GetById(1002)!.Key)?.Id);
            Assert.Equal(1002, s.GetByRoute<IPublishedContent>("about-us")?.Id);
            Assert.Equal("Example footer", s.GetSettings<SiteSettings>()?.FooterText);
            Assert.Equal(1011, s.GetSettings<HtmlInjection>()?.Id);
            Assert.Equal(1003, s.Get404Page<IPublishedContent>()?.Id);
            Assert.Equal("Solroren", s.GetGlobalSettings<GlobalSettings>()?.CompanyName);
            Assert.Equal(1200, s.GetGlobalLibrary<GlobalLibrary>()?.Id);
            Assert.Equal(1201, s.GetGlobalLibrary<LibraryItem>()?.Id);
            return true;
        });
    }

    [Fact]
    public void CacheService_UsesTheRuntimeCacheOnlyWhenCacheIsEnabled()
    {
        // Factory counts its own calls, so the returned number shows whether the cache or a fresh
        // call answered.
        var calls = 0;
        object Factory() => ++calls;
        // A new key keeps this test clear of anything else in the shared runtime cache.
        var key = Guid.NewGuid().ToString();
        var enabled = Service<ISolrorenCacheService>();
        Assert.Equal(1, enabled.RuntimeCacheGet<int>(key, Factory));
        // Still 1, because the second call is served from the runtime cache.
        Assert.Equal(1, enabled.RuntimeCacheGet<int>(key, Factory));

        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["Solroren:Cache:Enabled"] = "false" }).Build();
        var disabled = new SolrorenCacheService(new SolrorenSettingsService(config), Service<AppCaches>());
        // The disabled service calls the factory again and gets 2. The plain get then returns null
        // even though the enabled service cached this key.
        Assert.Equal(2, disabled.RuntimeCacheGet<int>(key, Factory));
        Assert.Null(disabled.RuntimeCacheGet(key));

        // The request cache keeps its items in the HttpContext, so one must be set. It starts
        // empty, so the factory runs again and gives 3, and the second call is served from the
        // request cache.
        Service<IHttpContextAccessor>().HttpContext = new DefaultHttpContext();
        try
        {
            Assert.Equal(3, enabled.RequestCacheGet<int>(key, Factory));
            Assert.Equal(3, enabled.RequestCacheGet<int>(key, Factory));
        }
        finally
        {
            Service<IHttpContextAccessor>().HttpContext = null;
        }
    }

    [Fact]
    public void LayoutService_PicksTheIdentifiersLayoutElseDefault()
    {
        var layouts = Service<ISolrorenLayoutService>();
        Assert.Equal("~/Views/Layouts/Home.cshtml", layouts.GetLayout("~/Views/Layouts/", "Home"));
        // ContentPage gets the default layout, while Home gets its own.
        Assert.Equal("~/Views/Layouts/Default.cshtml", layouts.GetLayout("~/Views/Layouts/", "ContentPage"));
    }

    [Fact]
    public async Task Publish_RefreshesThePublishedSnapshotOnlyWhenClearMemoryCacheOnPublish()
    {
        var log = _site.Services.GetFakeLogCollector();
        var notification = new ContentPublishedNotification(Array.Empty<IContent>(), new EventMessages());
        // The log is cleared first, so that only this notification's records are counted.
        log.Clear();
        await Service<IEventAggregator>().PublishAsync(notification);
        var refreshes = log.GetSnapshot().Select(r => r.Message).Where(m => m.StartsWith("Refresh ")).ToList();
        Assert.Equal(3, refreshes.Count);
        Assert.All(refreshes, m => Assert.Contains("\"RefreshAll\"", m));
        // Splitting "Refresh Name: ..." on space and colon puts the refresher's name at index 1.
        // The names must come in the order Program registered the refreshers.
        Assert.Equal(["ContentCacheRefresher", "MediaCacheRefresher", "DomainCacheRefresher"], refreshes.Select(m => m.Split(' ', ':')[1]));

        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["Solroren:ClearMemoryCacheOnPublish"] = "false" }).Build();
        log.Clear();
        // Handles the notification directly with ClearMemoryCacheOnPublish set to false. An empty
        // log shows that no refresher ran.
        new SolrorenContentPublishedNotification(Service<DistributedCache>(), new SolrorenSettingsService(config)).Handle(notification);
        Assert.Empty(log.GetSnapshot());
    }
}
