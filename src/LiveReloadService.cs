/*
 * A polling loop keyed by full URL. Each pass reads content.txt, then reads each post it names
 * under markdown/, and stores every text in a fresh dictionary. It compares that dictionary with
 * the one from the last successful pass. Any edited, added or removed file differs, and the page
 * then reloads through the NavigationManager. The loop runs until the token is cancelled, waiting
 * between passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.Extensions.Logging;

namespace Blog;

/// <summary>
/// Reads content.txt and every post it lists every two seconds, and reloads the page when any of
/// them has changed since the read before.
/// </summary>
internal class LiveReloadService : ILiveReloadService
{
    private static readonly TimeSpan _interval = TimeSpan.FromSeconds(2);

    private readonly HttpClient _http;
    private readonly NavigationManager _navManager;
    private readonly IEventLogger<LiveReloadService> _logger;

    public LiveReloadService(HttpClient http, NavigationManager navManager, IEventLogger<LiveReloadService> logger)
    {
        _http = http;
        _navManager = navManager;
        _logger = logger;
    }

    public async ValueTask StartWatchAsync(CancellationToken cancellationToken = default)
    {
        // An empty dictionary marks that no pass has succeeded yet, so the first successful pass
        // only sets the baseline.
        var previous = new Dictionary<string, string>();

        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                var current = new Dictionary<string, string>();
                var content = current[_navManager.BaseUri + "content.txt"] = await ReadAsync(_navManager.BaseUri + "content.txt").ConfigureAwait(false);
                // Blank lines are dropped and each name is trimmed, so a trailing newline or "\r"
                // adds no request.
                foreach (var name in content.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    var url = _navManager.BaseUri + "markdown/" + name.TrimEnd(".md", StringComparison.OrdinalIgnoreCase) + ".md";
                    current[url] = await ReadAsync(url).ConfigureAwait(false);
                }

                // Both sides are sorted by key so that insertion order does not matter. Pairs
                // compare by key and value, so a changed text or a changed set of files both
                // count.
                if (previous.Count > 0 && !current.OrderBy(x => x.Key).SequenceEqual(previous.OrderBy(x => x.Key)))
                {
                    _logger.LogInformation("Content changed, reloading {Uri}", _navManager.Uri);
                    // forceLoad makes the browser fetch the page again instead of routing inside
                    // the running app.
                    _navManager.NavigateTo(_navManager.Uri, forceLoad: true);
                }
                previous = current;
            }
            catch (Exception e)
            {
                // A failed read, such as a missing post that EnsureSuccessStatusCode rejects,
                // leaves previous unchanged, so the next good pass is compared with the last good
                // one.
                _logger.LogError(e, "Live reload can't read the content");
            }

            try
            {
                // Cancellation is only passed to this delay, so a pass that has started finishes
                // its reads before the loop ends here.
                await Task.Delay(_interval, cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                return;
            }
        }
    }

    private async Task<string> ReadAsync(string url)
    {
        // NoCache tells the browser to revalidate with the server, so an edited file is not served
        // from its cache.
        using var request = new HttpRequestMessage(HttpMethod.Get, url).SetBrowserRequestCache(BrowserRequestCache.NoCache);
        using var response = await _http.SendAsync(request).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
    }
}
