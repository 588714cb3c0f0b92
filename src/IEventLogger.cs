using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace Blog;

/// <summary>
/// A logger that also records named events with structured data.
/// </summary>
public interface IEventLogger : ILogger
{
    void LogEvent(LogLevel level, string eventName, Exception? exception, IReadOnlyDictionary<string, object> data);
}
