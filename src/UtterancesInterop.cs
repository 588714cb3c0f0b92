using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Blog;

/// <summary>
/// Calls blog.js, which sets the container's height from the comment iframe's resize messages.
/// </summary>
public class UtterancesInterop : IUtterancesInterop
{
    private readonly IJSRuntime _jsRuntime;

    public UtterancesInterop(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public ValueTask ResizeSubscribeAsync(ElementReference element) =>
        _jsRuntime.InvokeVoidAsync("blog.utterancesResizeSubscribe", element);
}
