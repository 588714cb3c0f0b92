/*
 * Site-wide layout that renders a NavBar header and then each page's Body. The logo and link
 * markup are handed to NavBar as render fragments. NavBar invokes those fragments while it
 * renders, and by then the reference capture has stored the NavBar instance, so the fragments read
 * the bar's own BorderColor for their hover borders. The link list is a fixed set of three
 * entries, and each one becomes a list item holding a NavLink.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace Blog;

public class MainLayout : LayoutComponentBase
{
    [Inject] private NavigationManager _navManager { get; set; } = null!;

    /// <summary>
    /// [NotNull] lets the fragments dereference _navBar without nullable warnings; the field is set
    /// by the reference capture, not at construction.
    /// </summary>
    [NotNull]
    private NavBar? _navBar;

    /// <summary>
    /// Icons are MarkupString values so their HTML is written without escaping, and OpenInNewTab
    /// decides the link target.
    /// </summary>
    private readonly List<(MarkupString Icon, string Href, bool OpenInNewTab)> _links = new(capacity: 3)
    {
        new(new MarkupString("Home"), "/", false),
        new (new MarkupString("<i class='fa fa-fw fa-github' style='font-size: 1.5rem;'></i>"), "https://github.com/janedoe-blog/", true),
        new (new MarkupString("<i class='fa fa-fw fa-twitter' style='font-size: 1.5rem;'></i>"), "https://twitter.com/janedoe_blog/", true),
   };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<NavBar>(0);
        builder.AddAttribute(1, "Title", "Jane Doe");
        builder.AddAttribute(2, "BorderColor", "blue");
        builder.AddAttribute(3, "Logo", (RenderFragment)(logo =>
        {
            logo.AddMarkupContent(4, "\n        ");
            logo.OpenElement(5, "span");
            logo.AddAttribute(6, "class", "text-3xl");
            logo.AddAttribute(7, "style", "line-height: 2rem;");
            logo.OpenElement(8, "img");
            // The hover border class is built from NavBar's BorderColor: "blue" gives
            // hover:border-blue-400.
            logo.AddAttribute(9, "class", "rounded-full w-10 h-10 border-2 border-transparent hover:border-" + _navBar.BorderColor + "-400");
            logo.AddAttribute(10, "src", "/img/navbar_avatar.jpg");
            logo.AddAttribute(11, "alt", "🧑");
            logo.CloseElement();
            logo.CloseElement();
            logo.AddMarkupContent(12, "\n    ");
        }));
        builder.AddAttribute(13, "Links", (RenderFragment)(links =>
        {
            links.AddMarkupContent(14, "\n");
            var linkClass = "lg:p-4 py-1 px-0 block border-b-2 border-transparent hover:border-" + _navBar.BorderColor + "-400 ";
            // Every pass of the loop reuses sequence numbers 15 to 24, so the frames for each item
            // line up across renders.
            foreach (var link in _links)
            {
                links.AddContent(15, "                ");
                links.OpenElement(16, "li");
                links.OpenComponent<NavLink>(17);
                links.AddAttribute(18, "class", linkClass);
                links.AddAttribute(19, "href", link.Href);
                links.AddAttribute(20, "rel", "nofollow");
                links.AddAttribute(21, "target", link.OpenInNewTab ? "_blank" : "_self");
                // The lambda captures this iteration's own link, so each item renders its own
                // icon.
                links.AddAttribute(22, "ChildContent", (RenderFragment)(content => content.AddContent(23, link.Icon)));
                links.CloseComponent();
                links.CloseElement();
                links.AddMarkupContent(24, "\n");
            }
            links.AddContent(25, "    ");
        }));
        // Stores the NavBar instance that the Logo and Links fragments read BorderColor from.
        builder.AddComponentReferenceCapture(26, component => _navBar = (NavBar)component);
        builder.CloseComponent();
        builder.AddMarkupContent(27, "\n\n");
        // Page content follows the header, outside the NavBar component.
        builder.AddContent(28, Body);
    }
}
