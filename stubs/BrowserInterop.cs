// Stand-in for the BrowserInterop package, which no registry serves here.
// Only the members that Utterances uses: IJSRuntime.Window() and its History.ReplaceState,
// which calls the browser's history.replaceState through IJSRuntime.
using System;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace BrowserInterop;

public static class JSRuntimeExtensions
{
    public static ValueTask<WindowInterop> Window(this IJSRuntime jsRuntime) =>
        ValueTask.FromResult(new WindowInterop(jsRuntime));
}

/// <summary>
/// The browser's window object.
/// </summary>
public class WindowInterop
{
    public WindowInterop(IJSRuntime jsRuntime)
    {
        History = new HistoryInterop(jsRuntime);
    }

    public HistoryInterop History { get; }
}

/// <summary>
/// The browser's window.history object.
/// </summary>
public class HistoryInterop
{
    private readonly IJSRuntime _jsRuntime;

    public HistoryInterop(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    /// <summary>
    /// Replaces the current history entry's address without loading it.
    /// </summary>
    public ValueTask ReplaceState(string title, Uri url) =>
        _jsRuntime.InvokeVoidAsync("history.replaceState", null, title, url.OriginalString);
}
