using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace Blog;

/// <summary>
/// Calls blog.js, which runs highlight.js over the code blocks in the page.
/// </summary>
public class BlogPostsInterop : IBlogPostsInterop
{
    private readonly IJSRuntime _jsRuntime;

    public BlogPostsInterop(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public ValueTask RenderHighlightAsync() => _jsRuntime.InvokeVoidAsync("blog.renderHighlight");
}
