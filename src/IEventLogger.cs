using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace Blog;

/// <summary>
/// A logger that also records named events with structured data.
/// </summary>
public interface IEventLogger : ILogger
{
    void LogEvent(LogLevel level, string eventName, Exception? exception, IReadOnlyDictionary<string, object> data);
}

/// <summary>
/// An event logger whose category is the type T.
/// </summary>
public interface IEventLogger<out T> : IEventLogger, ILogger<T>
{
}

public static class EventLoggerExtensions
{
    public static void DebugEvent(this IEventLogger logger, string eventName, object data) =>
        logger.LogEvent(LogLevel.Debug, eventName, null, ToDictionary(data));

    public static void CriticalEvent(this IEventLogger logger, Exception exception, string eventName, object data) =>
        logger.LogEvent(LogLevel.Critical, eventName, exception, ToDictionary(data));

    /// <summary>
    /// Turns the public properties of an object, such as new { Url = url }, into name/value pairs.
    /// </summary>
    private static IReadOnlyDictionary<string, object> ToDictionary(object data) =>
        data.GetType().GetProperties().ToDictionary(property => property.Name, property => property.GetValue(data) ?? "null");
}
