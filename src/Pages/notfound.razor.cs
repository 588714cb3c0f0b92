/*
 * Not-found page served at /notfound and /notfound.html. It renders one block of fixed markup with
 * an error heading and a short message.
 */
using Blog;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blog.Pages;
/// <summary>
/// The post page navigates to /notfound when a post fails to load; both routes render identical
/// markup.
/// </summary>
[Route("/notfound.html")]
[Route("/notfound")]
public class NotFound : ComponentBase
{
    [Inject] private NavigationManager _navManager { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0,
            "<div class=\"flex flex-col flex-1 justify-center\">\r\n"
            + "    <div class=\"bg-red-300\"></div>\r\n"
            + "    <div class=\"flex flex-1 flex-col justify-center text-center mx-auto\">\r\n"
            + "        <div class=\"text-5xl font-heading font-bold\">Error 404</div>\r\n"
            + "        <p class=\"text-gray-500 font-semibold\">Page not found</p>\r\n"
            + "    </div>\r\n"
            + "    <div></div>\r\n"
            + "</div>");
    }
}
