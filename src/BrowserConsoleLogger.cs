using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;

namespace Blog
{
    public class BrowserConsoleLogger<TCategoryName> : BrowserConsoleLogger, ILogger<TCategoryName>
    {
        /// <summary>
        /// The category is the full type name, as ILogger&lt;T&gt; consumers expect.
        /// </summary>
        public BrowserConsoleLogger(ILoggingInterop jsInterop) : base(jsInterop, typeof(TCategoryName).FullName)
        {

        }
    }
}
