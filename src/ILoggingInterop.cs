/*
 * Extends IJsInterop with an asynchronous call that logs a variable number of parts at a given
 * level.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace Blog;

public interface ILoggingInterop : IJsInterop
{
    ValueTask LogAsync(LogLevel logLevel, params object[] logParts);
}
