using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

namespace Blog;

/// <summary>
/// Writes log parts to the browser console, with the console method that fits the level.
/// </summary>
public class LoggingInterop : ILoggingInterop
{
    private readonly IJSRuntime _jsRuntime;

    public LoggingInterop(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public ValueTask LogAsync(LogLevel logLevel, params object[] logParts)
    {
        var method = logLevel switch
        {
            LogLevel.Trace or LogLevel.Debug => "console.debug",
            LogLevel.Information => "console.info",
            LogLevel.Warning => "console.warn",
            _ => "console.error"
        };
        return _jsRuntime.InvokeVoidAsync(method, logParts);
    }
}
