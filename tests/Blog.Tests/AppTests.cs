/*
 * bUnit tests of the whole app. Each renders App at an address over the in-memory files from
 * BlogContext. They check the markup, the NavigationManager address, the captured HTTP paths and
 * the JavaScript calls recorded by the loose-mode JSInterop.
 */
using System.Linq;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Xunit;

// BlogPosts keeps the post list and loaded pages in static fields, shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Blog.Tests;

public class AppTests : BlogContext
{
    /// <summary>
    /// The navigation comes first so that the Router reads this address when App renders.
    /// </summary>
    private IRenderedComponent<App> RenderAt(string address)
    {
        Services.GetRequiredService<NavigationManager>().NavigateTo(address);
        return Render<App>();
    }

    [Fact]
    public void HomePageShowsNewestSevenPostsAsCardsUnderTheHeader()
    {
        var app = RenderAt("/");

        Assert.Equal("Jane Doe", app.Find("header .text-xl a").TextContent);
        Assert.Equal("/img/navbar_avatar.jpg", app.Find("header img").GetAttribute("src"));
        var cards = app.FindAll("a.cursor-pointer");
        // Nine posts are listed, so the home page holds the newest seven, posts 9 down to 3.
        Assert.Equal(7, cards.Count);
        Assert.Equal("http://localhost/post/0009-post", cards[0].GetAttribute("href"));
        Assert.Equal("https://localhost/9.png", cards[0].QuerySelector("img")!.GetAttribute("src"));
        Assert.Equal("http://localhost/markdown/8.png", cards[1].QuerySelector("img")!.GetAttribute("src"));
        Assert.Contains("Topic 9", cards[0].TextContent);
        Assert.Contains("Teaser 9", cards[0].TextContent);
        Assert.DoesNotContain("Body 9", cards[0].TextContent);
        // The first card is full width; the others are half width on large screens.
        Assert.Equal("w-full  px-4 mb-6 lg:mb-0 py-3", cards[0].ParentElement!.ParentElement!.ClassName);
        Assert.Contains("lg:w-1/2", cards[1].ParentElement!.ParentElement!.ClassName);
    }

    [Fact]
    public void PostNameShorterThanFourCharactersIsListedAsUnnumbered()
    {
        // "ab" is added as the last line of content.txt, and it appears as the first card.
        Files["/content.txt"] += "\nab";
        Files["/markdown/ab.md"] = "Short name";

        var cards = RenderAt("/").FindAll("a.cursor-pointer");

        Assert.Equal(7, cards.Count);
        Assert.Equal("http://localhost/post/ab", cards[0].GetAttribute("href"));
    }

    [Fact]
    public void PagingMovesToOlderAndNewerPostsAndKeepsLoadedPages()
    {
        var app = RenderAt("/");
        var navigation = Services.GetRequiredService<NavigationManager>();

        // Index 1 is "Next →"; index 0 is "← Previous".
        app.FindAll("div.mt-3 > div.justify-between > a")[1].Click(); // "Next →" on the newest page does nothing
        Assert.Equal("http://localhost/", navigation.Uri);

        app.Find("div.mt-3 > div.justify-between > a").Click(); // "← Previous"
        // Page 1 holds what is left after the seven newest posts: posts 2 and 1.
        Assert.Equal("http://localhost/1", navigation.Uri);
        Assert.Equal(new[] { "http://localhost/post/0002-post", "http://localhost/post/0001-post" },
            app.FindAll("a.cursor-pointer").Select(card => card.GetAttribute("href")));

        // After the list is cleared, going back to page 0 must make no request, because that page
        // is still held in BlogPosts' static cache.
        Requests.Clear();
        app.FindAll("div.mt-3 > div.justify-between > a")[1].Click();
        Assert.Equal("http://localhost/0", navigation.Uri);
        Assert.Equal(7, app.FindAll("a.cursor-pointer").Count);
        Assert.Empty(Requests);
    }

    [Fact]
    public void PostPageShowsThePostAndItsTitleInTheHead()
    {
        // HeadOutlet is rendered first so it can show the PageTitle and HeadContent that the post
        // page sets.
        var head = Render<HeadOutlet>();
        var app = RenderAt("/post/0009-post");

        Assert.Contains("<title>Post 9</title>", head.Markup);
        Assert.Equal("Post 9", head.Find("meta[property='og:title']").GetAttribute("content"));
        Assert.Contains("Topic 9", app.Find("div.container.mx-auto.mt-3").TextContent);
        Assert.Contains("<p>Body 9</p>", app.Find("div.markdown-body").InnerHtml);
    }

    [Fact]
    public void RenderedPostAsksForCodeHighlighting()
    {
        RenderAt("/post/0009-post");

        Assert.NotEmpty(JSInterop.Invocations["blog.renderHighlight"]);
    }

    [Fact]
    public void UnknownAddressAndBrokenPostEndOnTheNotFoundPage()
    {
        Assert.Contains("Error 404", RenderAt("/no/such/page").Markup);

        var navigation = Services.GetRequiredService<NavigationManager>();
        // broken.md has front matter with no title. The post page logs and then moves to
        // /notfound.
        var app = RenderAt("/post/broken");
        Assert.Equal("http://localhost/notfound", navigation.Uri);
        // The first console.error call carries the category and then the message.
        var critical = JSInterop.Invocations["console.error"].First(); // the renderer logs the rethrown exception after it
        Assert.Equal("Blog.Pages.Post", critical.Arguments[0]);
        Assert.Equal("Can't show post with name: \"broken\"", critical.Arguments[1]);
        Assert.Contains("Error 404", app.Markup);

        // missing.md is not among the files, so the handler answers 404, which also ends on
        // /notfound.
        navigation.NavigateTo("/post/missing");
        Assert.Equal("http://localhost/notfound", navigation.Uri);
    }

    [Fact]
    public void CommentsFrameTakesTheTokenAndCutsItFromTheAddress()
    {
        // The "utterances" parameter goes to the iframe as its token. history.replaceState then
        // removes it from the address and keeps the other parameters.
        var app = RenderAt("/post/0009-post?a=1&utterances=abc");

        var source = app.Find("iframe.utterances-frame").GetAttribute("src")!;
        Assert.StartsWith("https://utteranc.es/utterances.html?url=http%3A%2F%2Flocalhost%2Fpost%2F0009-post%3Fa%3D1%26utterances%3Dabc&origin=http://localhost/&issue-term=title&title=Post%209&repo=janedoe-blog/janedoe-blog.github.io&theme=github-light&description=", source);
        Assert.EndsWith("&token=abc", source);
        var replace = JSInterop.Invocations["history.replaceState"].Single();
        Assert.Equal(new object?[] { null, "Post 9", "http://localhost/post/0009-post?a=1" }, replace.Arguments);
        Assert.Single(JSInterop.Invocations["blog.utterancesResizeSubscribe"]);

        // When the token is the only parameter, no "?" is left behind.
        RenderAt("/post/0009-post?utterances=abc"); // the token as the first query parameter
        Assert.Equal("http://localhost/post/0009-post", JSInterop.Invocations["history.replaceState"][1].Arguments[2]);

        // Two subscriptions came from the two post renders. A frame without a Repo adds none, and
        // setting a Repo adds one.
        var comments = Render<Utterances>(); // no Repo yet: nothing to follow
        Assert.Equal(2, JSInterop.Invocations["blog.utterancesResizeSubscribe"].Count);
        comments.Render(parameters => parameters.Add(p => p.Repo, "janedoe-blog/comments"));
        Assert.Equal(3, JSInterop.Invocations["blog.utterancesResizeSubscribe"].Count);
    }

    [Fact]
    public void EveryKindOfLoggerWritesToTheBrowserConsoleAtItsLevel()
    {
        // Three routes are used: ILogger<T>, IEventLogger<T>, and a logger from the factory. Each
        // maps its level to a console method and passes the category first.
        Services.GetRequiredService<ILogger<AppTests>>().LogInformation("Hello {Name}", "reader");
        Services.GetRequiredService<IEventLogger<AppTests>>().DebugEvent("Loaded", new { Count = 2 });
        Services.GetRequiredService<ILoggerFactory>().CreateLogger("Factory").LogWarning("Careful");

        Assert.Equal(new object?[] { "Blog.Tests.AppTests", "Hello reader" }, JSInterop.Invocations["console.info"].Single().Arguments);
        var debug = JSInterop.Invocations["console.debug"].Single().Arguments;
        Assert.Equal("Loaded", debug[1]);
        // The event's anonymous object arrives as a dictionary of its properties.
        Assert.Equal(2, ((System.Collections.Generic.IReadOnlyDictionary<string, object>)debug[2]!)["Count"]);
        Assert.Equal(new object?[] { "Factory", "Careful" }, JSInterop.Invocations["console.warn"].Single().Arguments);
    }
}
