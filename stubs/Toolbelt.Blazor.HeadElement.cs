// Stand-in for the Toolbelt.Blazor.HeadElement package, which no registry serves here.
// Only the members that Pages.Post uses; they hand on to the framework's PageTitle and
// HeadContent, which HeadOutlet renders into the document's head.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Toolbelt.Blazor.HeadElement;

/// <summary>
/// Sets the document's title.
/// </summary>
public class Title : ComponentBase
{
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", ChildContent);
        builder.CloseComponent();
    }
}

/// <summary>
/// Adds a meta element with a property and content to the document's head.
/// </summary>
public class Meta : ComponentBase
{
    [Parameter] public string? Property { get; set; }
    [Parameter] public string? Content { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HeadContent>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(head =>
        {
            head.OpenElement(2, "meta");
            head.AddAttribute(3, "property", Property);
            head.AddAttribute(4, "content", Content);
            head.CloseElement();
        }));
        builder.CloseComponent();
    }
}
