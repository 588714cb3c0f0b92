/*
 * Tests of live reload against BlogContext's editable files. One starts the watch directly, edits
 * a post between passes and checks the forced reload. The other renders the LiveReload component
 * and checks that it fetches nothing.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Blog.Tests;

public class LiveReloadTests : BlogContext
{
    [Fact]
    public async Task ChangedPostReloadsThePageAndUnchangedFilesDoNot()
    {
        var navigation = Services.GetRequiredService<BunitNavigationManager>();
        navigation.NavigateTo("/post/0001-post");
        using var stop = new CancellationTokenSource();
        var watch = Services.GetRequiredService<ILiveReloadService>().StartWatchAsync(stop.Token);

        // By now two passes have run, at the start and after two seconds, with identical texts, so
        // there is no reload.
        await Task.Delay(2500); // a second read of the same texts
        Assert.Single(navigation.History);
        Assert.Equal(2, Requests.Count(path => path == "/content.txt"));

        Files["/markdown/0001-post.md"] += "Edited";
        var waited = Stopwatch.StartNew();
        // The loop polls for up to five seconds for the next pass to notice the edit.
        while (navigation.History.Count == 1 && waited.Elapsed.TotalSeconds < 5)
            await Task.Delay(100);

        var reload = navigation.History.First();
        // The newest History entry comes first: a forced load of the same address.
        Assert.Equal(("http://localhost/post/0001-post", true), (reload.Uri, reload.Options.ForceLoad));
        stop.Cancel();
        await watch;
    }

    [Fact]
    public void WithLiveReloadOffTheComponentStartsNoWatch()
    {
        Render<LiveReload>();

        // With the empty configuration from BlogContext, no file is requested.
        Assert.Empty(Requests);
    }
}
