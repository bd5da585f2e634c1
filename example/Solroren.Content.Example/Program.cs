// The example site: it plays Umbraco's part for Solroren.Content (Umbraco itself cannot run here).
using Microsoft.Extensions.Logging.Abstractions;
using Solroren.Content.Example;
using Solroren.Content.Middleware;
using Solroren.Content.Stubs;
using Solroren.ContentSecurityPolicy.Services;
using Umbraco.Cms.Core.Cache;
using Umbraco.Cms.Core.Composing;
using Umbraco.Cms.Core.DependencyInjection;
using Umbraco.Cms.Core.Models.PublishedContent;
using Umbraco.Cms.Core.PublishedCache;
using Umbraco.Cms.Core.Routing;
using Umbraco.Cms.Core.Serialization;
using Umbraco.Cms.Core.Services;
using Umbraco.Cms.Core.Sync;
using Umbraco.Cms.Core.Web;
using Umbraco.Cms.Infrastructure.Scoping;
using Umbraco.Extensions;
using DomainService = Solroren.Content.Stubs.DomainService;
using StaticServiceProvider = Umbraco.Cms.Web.Common.DependencyInjection.StaticServiceProvider;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllersWithViews();
builder.Services.AddHttpContextAccessor();
builder.Host.UseDefaultServiceProvider(options => options.ValidateOnBuild = false);

// Umbraco's composition: the builder finds the package's composers through its type loader.
var typeFinder = new TypeFinder(NullLogger<TypeFinder>.Instance, new DefaultUmbracoAssemblyProvider(typeof(Program).Assembly, NullLoggerFactory.Instance));
var umbraco = new UmbracoBuilder(builder.Services, builder.Configuration, new TypeLoader(typeFinder, NullLogger<TypeLoader>.Instance));

var content = new ExampleContent();
// The host's pieces that are not served: the stand-ins in stubs/, and Core's own classes where it has them.
umbraco.Services.AddUnique(sp => new AppCaches(new ObjectCacheAppCache(), new HttpContextRequestAppCache(sp.GetRequiredService<IHttpContextAccessor>()), new IsolatedCaches(_ => new ObjectCacheAppCache())));
umbraco.Services.AddUnique<IVariationContextAccessor, HybridVariationContextAccessor>();
umbraco.Services.AddUnique<IPublishedValueFallback, NoopPublishedValueFallback>();
umbraco.Services.AddUnique<IPublishedContentCache>(sp => new PublishedContentCache(sp.GetRequiredService<IVariationContextAccessor>(), sp.GetRequiredService<IDomainCache>(), content.Roots));
umbraco.Services.AddUnique(new DomainService(content.Domains, "en-US"));
umbraco.Services.AddUnique<IDomainService>(sp => sp.GetRequiredService<DomainService>());
umbraco.Services.AddUnique<IDomainCache>(sp => sp.GetRequiredService<DomainService>());
umbraco.Services.AddUnique<IUmbracoContextFactory, UmbracoContextFactory>();
umbraco.Services.AddUnique<IPublishedUrlProvider, PublishedUrlProvider>();
umbraco.Services.AddUnique<IScopeProvider, ScopeProvider>();
umbraco.Services.AddUnique<IServerMessenger, LocalServerMessenger>();
umbraco.Services.AddUnique<IJsonSerializer, SystemTextJsonSerializer>();
// No database: the refreshers only clear the id/key map's cache, which needs no scope or repository.
umbraco.Services.AddUnique<IIdKeyMap>(_ => new IdKeyMap(null!, null!));
umbraco.Services.AddScoped<INonceService, NonceService>();
// Only the published snapshot's refreshers and no webhooks: the rest need Umbraco's repositories.
umbraco.CacheRefreshers().Clear().Add<ContentCacheRefresher>().Add<MediaCacheRefresher>().Add<DomainCacheRefresher>();
umbraco.WebhookEvents().Clear();
umbraco.AddComposers();
umbraco.Build();

var app = builder.Build();
StaticServiceProvider.Instance = app.Services;
var components = app.Services.GetRequiredService<ComponentCollection>();
app.Lifetime.ApplicationStarted.Register(components.Initialize);
app.Lifetime.ApplicationStopping.Register(components.Terminate);

app.UseSolrorenRewriteMiddleware();
app.Use(async (context, next) =>
{
    using var umbracoContext = context.RequestServices.GetRequiredService<IUmbracoContextFactory>().EnsureUmbracoContext();
    await next(context);
});
app.UseRouting();
app.MapControllers();
app.Run();

public partial class Program;
