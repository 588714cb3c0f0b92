/*
 * Header bar component that arranges parent-supplied pieces into fixed slots: a logo link, a title
 * link, a menu toggle and a links list. Logo and Links are render fragments placed as given, and
 * both the logo and the title link to the application's base address. Attributes the parent passes
 * that match no parameter are spread onto the header element. BackgroundColor is interpolated into
 * a bg- utility class. BorderColor is not used by this render; it is held for the parent to read.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;

namespace Blog;

public class NavBar : ComponentBase
{
    /// <summary>
    /// Read by the parent's fragments to colour hover borders, not used in this component's own
    /// markup.
    /// </summary>
    [Parameter] public string BorderColor { get; set; } = "blue";
    [Parameter] public string BackgroundColor { get; set; } = "white";
    [Parameter] public string Title { get; set; } = "";
    /// <summary>
    /// Gathers every attribute from the parent that matches no declared parameter.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object>? AdditionalAttributes { get; set; }
    [Parameter] public RenderFragment? Logo { get; set; }
    [Parameter] public RenderFragment? Links { get; set; }

    [Inject] private NavigationManager _navManager { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "header");
        // For example, BackgroundColor "white" yields the class bg-white.
        builder.AddAttribute(1, "class", $"lg:px-16 px-6 bg-{BackgroundColor} flex flex-wrap items-center lg:py-0 py-2 shadow-md");
        // Added after the class attribute, so a class passed by the parent wins over the one
        // above; a null dictionary adds nothing.
        builder.AddMultipleAttributes(2, AdditionalAttributes);
        builder.AddMarkupContent(3, "\n    ");

        // logo
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "flex justify-between items-center");
        builder.AddMarkupContent(6, "\n        ");
        builder.OpenElement(7, "a");
        // Uses the base address so the logo leads to the site root from any route.
        builder.AddAttribute(8, "href", _navManager.BaseUri);
        // A null Logo renders nothing inside the anchor.
        builder.AddContent(9, Logo);
        builder.CloseElement();
        builder.AddMarkupContent(10, "\n    ");
        builder.CloseElement();
        builder.AddMarkupContent(11, "\n    ");

        // title
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "flex-1 text-xl font-semibold px-2 lg:px-4");
        builder.OpenElement(14, "a");
        builder.AddAttribute(15, "href", _navManager.BaseUri);
        builder.AddContent(16, Title);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(17, "\n    ");

        // mobile menu toggle
        builder.AddMarkupContent(18,
            "<label for=\"navbar-toggle\" class=\"cursor-pointer lg:hidden block\">\n"
            + "        <svg class=\"fill-current text-gray-900\" xmlns=\"http://www.w3.org/2000/svg\" width=\"20\" height=\"20\" viewBox=\"0 0 20 20\">\n"
            + "            <title>menu</title>\n"
            + "            <path d=\"M0 3h20v2H0V3zm0 6h20v2H0V9zm0 6h20v2H0v-2z\"></path>\n"
            + "        </svg>\n"
            + "    </label>\n"
            + "    <input id=\"navbar-toggle\" class=\"hidden\" type=\"checkbox\">\n"
            + "    ");

        // links
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "id", "navbar-links");
        // The utility classes hide the links below the lg breakpoint and lay them out as flex from
        // lg up.
        builder.AddAttribute(21, "class", "hidden lg:flex lg:items-center lg:w-auto w-full");
        builder.AddMarkupContent(22, "\n        ");
        builder.OpenElement(23, "nav");
        builder.AddMarkupContent(24, "\n            ");
        builder.OpenElement(25, "ul");
        builder.AddAttribute(26, "class", "lg:flex items-center justify-between text-base text-gray-700 pt-3 lg:pt-0");
        builder.AddMarkupContent(27, "\n                ");
        // The parent's Links fragment supplies the li items for this list.
        builder.AddContent(28, Links);
        builder.AddMarkupContent(29, "\n            ");
        builder.CloseElement();
        builder.AddMarkupContent(30, "\n        ");
        builder.CloseElement();
        builder.AddMarkupContent(31, "\n    ");
        builder.CloseElement();
        builder.AddMarkupContent(32, "\n");
        builder.CloseElement();
    }
}
