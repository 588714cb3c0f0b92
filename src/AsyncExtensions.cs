// Idea taken from https://devblogs.microsoft.com/dotnet/asyncawaitfaq/

using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Blog
{
    public static class AsyncExtensions
    {
        /// <summary>
        /// Lets callers write await Task.Yield().ConfigureAwait(false). The discarded
        /// YieldAwaitable only selects this method, and the flag decides where the continuation
        /// resumes.
        /// </summary>
        public static ConfiguredTaskYieldAwaitable ConfigureAwait(this YieldAwaitable _, bool continueOnCapturedContext)
        {
            return new ConfiguredTaskYieldAwaitable(continueOnCapturedContext);
        }

        public readonly struct ConfiguredTaskYieldAwaitable
        {
            private readonly bool _continueOnCapturedContext;

            public ConfiguredTaskYieldAwaitable(bool continueOnCapturedContext)
            {
                _continueOnCapturedContext = continueOnCapturedContext;
            }

            public ConfiguredTaskYieldAwaiter GetAwaiter() { return new ConfiguredTaskYieldAwaiter(_continueOnCapturedContext); }
        }

        public readonly struct ConfiguredTaskYieldAwaiter : ICriticalNotifyCompletion, INotifyCompletion
        {
            private readonly bool _continueOnCapturedContext;

            public ConfiguredTaskYieldAwaiter(bool continueOnCapturedContext)
            {
                _continueOnCapturedContext = continueOnCapturedContext;
            }

            /// <summary>
            /// Always false, so every await suspends and passes its continuation to OnCompleted or
            /// UnsafeOnCompleted, which is what makes this a yield.
            /// </summary>
            public bool IsCompleted => false;
            public void OnCompleted(Action continuation)
            {
                // With true, the standard Task.Yield awaiter resumes on the captured context. With
                // false, the continuation is queued straight to the thread pool and any current
                // context is ignored.
                if (_continueOnCapturedContext)
                    Task.Yield().GetAwaiter().OnCompleted(continuation);
                else
                    ThreadPool.QueueUserWorkItem(state => ((Action)state!)(), continuation);
            }

            /// <summary>
            /// Same split as OnCompleted, but through the Unsafe variants, which do not flow the
            /// ExecutionContext.
            /// </summary>
            public void UnsafeOnCompleted(Action continuation)
            {
                if (_continueOnCapturedContext)
                    Task.Yield().GetAwaiter().UnsafeOnCompleted(continuation);
                else
                    ThreadPool.UnsafeQueueUserWorkItem(state => ((Action)state!)(), continuation);
            }

            /// <summary>
            /// A yield carries no result, so the await expression is void.
            /// </summary>
            public void GetResult() { }
        }
    }
}
