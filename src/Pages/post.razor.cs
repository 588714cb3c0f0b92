/*
 * Post page for /post/{PostName}. Whenever its parameters are set, it fetches the post's markdown
 * file over HTTP with browser caching disabled and builds a Blog.Post through the factory. It then
 * renders that post with a BlogPost component, followed by a comments widget. Title falls back
 * from the parsed title to the route name to a fixed text, and it feeds the head title, the
 * og:title meta tag and the comment thread title. Any load failure is logged, redirected to the
 * not-found page and rethrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.Extensions.Logging;

namespace Blog.Pages;
[Route("/post/{PostName}")] // posts path
public class Post : ComponentBase
{
    [Parameter] public string? PostName { get; set; }
    [Inject] private IBlogPostFactory _blogPostFactory { get; set; } = null!;
    [Inject] private NavigationManager _navManager { get; set; } = null!;
    [Inject] private HttpClient _http { get; set; } = null!;
    [Inject] private IEventLogger<Post> _logger { get; set; } = null!;
    /// <summary>
    /// [DisallowNull] forbids assigning null, yet the field stays null until the first load
    /// finishes, so any render before then passes null to BlogPost.
    /// </summary>
    [DisallowNull]
    private Blog.Post? _post;
    /// <summary>
    /// For example, a blank post title with PostName "hello" gives "hello"; when both are blank the
    /// result is "Unknown post".
    /// </summary>
    public string Title
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(_post?.Title))
                return _post.Title;
            if (!string.IsNullOrWhiteSpace(PostName))
                return PostName!;
            return "Unknown post";
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // page head
        builder.OpenComponent<Toolbelt.Blazor.HeadElement.Title>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, Title)));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n");
        builder.OpenComponent<Toolbelt.Blazor.HeadElement.Meta>(4);
        builder.AddAttribute(5, "Property", "og:title");
        builder.AddAttribute(6, "Content", Title);
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n\r\n");

        // post content
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "container mx-auto mt-3 bg-white rounded md:shadow-xl mb-6 flex-1 flex flex-col");
        builder.AddMarkupContent(10, "\r\n    ");
        builder.OpenComponent<BlogPost>(11);
        builder.AddAttribute(12, "Post", _post);
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\r\n");
        builder.CloseElement();
        builder.AddMarkupContent(14, "\r\n");

        // comments
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "container mx-auto");
        builder.AddMarkupContent(17, "\r\n");
        builder.OpenComponent<Utterances>(18);
        builder.AddAttribute(19, "Repo", "janedoe-blog/janedoe-blog.github.io");
        builder.AddAttribute(20, "IssueTitle", Title);
        builder.AddAttribute(21, "Theme", "github-light");
        // The description HTML is URL-encoded here because the widget's URL builder appends it
        // unchanged; with no post yet, an empty string is encoded.
        builder.AddAttribute(22, "Description", UrlEncoder.Default.Encode(_post?.DescriptionHtml ?? ""));
        builder.CloseComponent();
        builder.AddMarkupContent(23, "\r\n");
        builder.CloseElement();
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync().ConfigureAwait(false);
        // This throw fires only when the factory returns null, because fetch failures already
        // throw inside GetBlogPostAsync.
        _post = await GetBlogPostAsync().ConfigureAwait(false) ?? throw new Exception("Empty post after render");
    }

    private async Task<Blog.Post?> GetBlogPostAsync()
    {
        try
        {
            // For example, PostName "hello" resolves against the base address to
            // /markdown/hello.md.
            var url = _navManager.ToAbsoluteUri("/markdown/" + PostName + ".md").ToString();
            // NoCache makes the browser revalidate with the server instead of serving a stored
            // copy, so an edited markdown file shows up.
            using var request = new HttpRequestMessage(HttpMethod.Get, url).SetBrowserRequestCache(BrowserRequestCache.NoCache);
            using var response = await _http.SendAsync(request).ConfigureAwait(false);
            // An error status, such as a missing file's 404, throws and ends on the not-found page.
            response.EnsureSuccessStatusCode();
            var markdown = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // A null PostName is handed to the factory as an empty file name.
            return _blogPostFactory.FromMarkdown(markdown, PostName ?? "");
        }
        catch (Exception ex)
        {
            _logger.LogCritical(ex, "Can't show post with name: \"{PostName}\"", PostName ?? "null");
            // Navigation happens before the rethrow, so the user leaves the broken page even
            // though the exception still propagates to OnParametersSetAsync.
            _navManager.NavigateTo("/notfound", false);
            throw;
        }
    }
}
