using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace Blog;

/// <summary>
/// Root component: routes to the pages of this assembly inside MainLayout; an unknown address
/// shows the 404 page. LiveReload sits beside the router and renders once.
/// </summary>
public class App : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Router>(0);
        builder.AddAttribute(1, "AppAssembly", typeof(App).Assembly);
        builder.AddAttribute(2, "NotFoundPage", typeof(Pages.NotFound));
        builder.AddAttribute(3, "Found", (RenderFragment<RouteData>)(routeData => found =>
        {
            found.OpenComponent<RouteView>(4);
            found.AddAttribute(5, "RouteData", routeData);
            found.AddAttribute(6, "DefaultLayout", typeof(MainLayout));
            found.CloseComponent();
        }));
        builder.CloseComponent();
        builder.OpenComponent<LiveReload>(7);
        builder.CloseComponent();
    }
}
