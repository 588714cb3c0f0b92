using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Blog;

public static class Program
{
    public static async Task Main(string[] args)
    {
        var builder = WebAssemblyHostBuilder.CreateDefault(args);
        builder.RootComponents.Add<App>("#app");
        builder.RootComponents.Add<HeadOutlet>("head::after");

        ConfigureServices(builder.Services, builder.HostEnvironment.BaseAddress, builder.Configuration);

        await builder.Build().RunAsync();
    }

    /// <summary>
    /// The app's services; every logger writes to the browser console through ILoggingInterop.
    /// AppSettings come from the configuration, such as wwwroot/appsettings.Development.json.
    /// </summary>
    public static void ConfigureServices(IServiceCollection services, string baseAddress, IConfiguration configuration)
    {
        services.Configure<AppSettings>(configuration);
        services.AddScoped(_ => new HttpClient { BaseAddress = new Uri(baseAddress) });
        services.AddSingleton<IMarkdownRenderer, MarkdownRenderer>();
        services.AddSingleton<IBlogPostFactory, BlogPostFactory>();
        services.AddSingleton<ILoggingInterop, LoggingInterop>();
        services.AddSingleton<IUtterancesInterop, UtterancesInterop>();
        services.AddSingleton<IBlogPostsInterop, BlogPostsInterop>();
        services.AddScoped<ILiveReloadService, LiveReloadService>();

        // The browser console provider takes the place of the default console one, so nothing
        // is written twice.
        services.AddLogging(logging => logging.ClearProviders());
        services.AddSingleton<ILoggerProvider, BrowserConsoleLoggerProvider>();
        services.AddSingleton(typeof(ILogger<>), typeof(BrowserConsoleLogger<>));
        services.AddSingleton(typeof(IEventLogger<>), typeof(BrowserConsoleLogger<>));
    }
}
