/*
 * Logging provider, registered under the alias "BrowserConsole", that creates one
 * BrowserConsoleLogger per category name and caches it, so repeated requests for a category share
 * one instance.
 */
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;

namespace Blog
{
    [ProviderAlias("BrowserConsole")]
    internal class BrowserConsoleLoggerProvider : ILoggerProvider
    {
        private readonly ILoggingInterop _jsInterop;

        public BrowserConsoleLoggerProvider(ILoggingInterop loggingInterop)
        {
            _jsInterop = loggingInterop;
        }

        private readonly ConcurrentDictionary<string, BrowserConsoleLogger> _loggers =
            new ConcurrentDictionary<string, BrowserConsoleLogger>();

        /// <summary>
        /// A null category maps to the empty string, because ConcurrentDictionary keys cannot be
        /// null.
        /// </summary>
        public ILogger CreateLogger(string categoryName) =>
            _loggers.GetOrAdd(categoryName ?? "", (category) => new BrowserConsoleLogger(_jsInterop, category));

        /// <summary>
        /// Disposing only empties the cache.
        /// </summary>
        public void Dispose() => _loggers.Clear();
    }
}
