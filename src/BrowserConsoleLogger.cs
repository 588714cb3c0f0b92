/*
 * Logs to the browser console through ILoggingInterop, tagging each entry with a category string;
 * the generic subclass uses a type's full name as the category. Plain log entries and named events
 * with a data dictionary are both passed on, with the exception's text added when there is one.
 * Interop calls are started but never awaited, so logging returns at once and faults in the
 * returned task are not observed here.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Blog
{
    public class BrowserConsoleLogger<TCategoryName> : BrowserConsoleLogger, IEventLogger<TCategoryName>
    {
        public BrowserConsoleLogger(ILoggingInterop jsInterop) : base(jsInterop, typeof(TCategoryName).FullName)
        {

        }
    }

    /// <summary>
    /// Writes every entry to the browser console through the logging interop, tagged with its
    /// category.
    /// </summary>
    public class BrowserConsoleLogger : IEventLogger
    {
        private readonly ILoggingInterop _jsInterop;
        private readonly string _category;

        public BrowserConsoleLogger(ILoggingInterop jsInterop, string category)
        {
            _jsInterop = jsInterop;
            _category = category;
        }

        /// <summary>
        /// No scopes are tracked; callers get null.
        /// </summary>
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

        /// <summary>
        /// Every level except None counts as enabled, so no minimum-level filtering happens here.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            if (!IsEnabled(logLevel))
                return;

            // The formatter runs only after the level check, so entries at level None are never
            // formatted.
            var message = formatter(state, exception);
            _ = exception is null
                ? _jsInterop.LogAsync(logLevel, _category, message)
                : _jsInterop.LogAsync(logLevel, _category, message, exception.ToString());
        }

        public void LogEvent(LogLevel level, string eventName, Exception? exception, IReadOnlyDictionary<string, object> data)
        {
            if (!IsEnabled(level))
                return;

            _ = exception is null
                ? _jsInterop.LogAsync(level, _category, eventName, data)
                : _jsInterop.LogAsync(level, _category, eventName, data, exception.ToString());
        }
    }
}
