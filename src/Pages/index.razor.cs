/*
 * Home page, reachable at the root, at /index.html and at a numeric path. It renders a BlogPosts
 * list for the page number taken from the route. When BlogPosts reports a page change, the handler
 * turns it into client-side navigation to that page's numeric address.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blog.Pages;
[Route("/")] // index page
[Route("/index.html")] // index page
[Route("/{Page:int}")] // index page
public class Index : ComponentBase
{
    [Inject] private NavigationManager _navManager { get; set; } = null!;
    [Parameter] public int Page { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container mx-auto py-2");
        builder.AddMarkupContent(2, "\r\n    ");
        builder.OpenComponent<BlogPosts>(3);
        builder.AddAttribute(4, "OnPage", 7);
        builder.AddAttribute(5, "Page", Page);
        // The inner factory call builds the callback without a StateHasChanged call, leaving the
        // re-render to the navigation.
        builder.AddAttribute(6, "PageChanged", EventCallback.Factory.Create<int>(this,
            EventCallback.Factory.CreateWithoutStateHasChanged<int>(OnPageChanged)));
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n");
        builder.CloseElement();
    }

    public void OnPageChanged(int value)
    {
        Page = value;
        // For example, value 3 navigates to /3, which the {Page:int} route maps back into Page.
        _navManager.NavigateTo("/" + Page.ToString(), forceLoad: false);
    }
}
