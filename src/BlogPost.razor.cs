/*
 * Turns the Post parameter into a render tree, each element under a fixed sequence number that
 * skipped branches simply leave unused. The title and body go in as MarkupString, so their HTML is
 * inserted as markup and not escaped. Image addresses that are not already absolute are resolved
 * under /markdown/ against the app's base address. After every render, not just the first, the
 * component asks IBlogPostsInterop to highlight code, so a body that changes on a later render is
 * highlighted too.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blog;

/// <summary>
/// Shows one whole post: its image, topic and title as the cards show them, then its body.
/// Renders nothing until Post is set; code blocks are highlighted after each render.
/// </summary>
public class BlogPost : ComponentBase
{
    [Parameter] public Post? Post { get; set; }

    [Inject] private NavigationManager _navManager { get; set; } = null!;
    [Inject] private IBlogPostsInterop _js { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Post is null)
            return;

        if (!string.IsNullOrWhiteSpace(Post.ImageUrl))
        {
            builder.OpenElement(0, "img");
            builder.AddAttribute(1, "class", "block object-cover w-full rounded-t h-64 ");
            builder.AddAttribute(2, "alt", Post.Title);
            builder.AddAttribute(3, "src", Post.ImageUrl.StartsWith("http", StringComparison.OrdinalIgnoreCase)
                ? Post.ImageUrl
                : _navManager.ToAbsoluteUri("/markdown/" + Post.ImageUrl).ToString());
            builder.CloseElement();
        }

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "px-4 py-1");

        if (!string.IsNullOrWhiteSpace(Post.Topic))
        {
            builder.OpenElement(6, "p");
            builder.AddAttribute(7, "class", "pt-1 break-words text-lg text-red-400 font-semibold");
            builder.AddContent(8, Post.Topic);
            builder.CloseElement();
        }

        builder.OpenElement(9, "p");
        builder.AddAttribute(10, "class", "markdown-body pt-1 break-words text-2xl font-bold");
        builder.AddContent(11, (MarkupString)Post.Title);
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "markdown-body mt-4 break-words");
        builder.AddContent(14, (MarkupString)Post.Html);
        builder.CloseElement();

        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender).ConfigureAwait(false);
        // This also runs when Post is null and nothing was rendered.
        await _js.RenderHighlightAsync().ConfigureAwait(false);
    }
}
