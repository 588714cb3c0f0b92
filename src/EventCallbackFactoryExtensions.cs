/*
 * Builds Blazor EventCallbacks with a null receiver. Normally the receiver component handles the
 * event, and that handling is what re-renders it. With null, invoking the callback just runs the
 * delegate, so no StateHasChanged follows. The factory argument is unused and only attaches the
 * methods to EventCallback.Factory. The overloads cover sync and async delegates, with or without
 * an argument, plus any MulticastDelegate, in typed and untyped forms.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Threading.Tasks;

namespace Blog
{
    public static class EventCallbackFactoryExtensions
    {
        public static EventCallback<TValue> CreateWithoutStateHasChanged<TValue>(this EventCallbackFactory _, Action @delegate)
        {
            return new EventCallback<TValue>(null, @delegate);
        }

        public static EventCallback<TValue> CreateWithoutStateHasChanged<TValue>(this EventCallbackFactory _, Action<TValue> @delegate)
        {
            return new EventCallback<TValue>(null, @delegate);
        }

        public static EventCallback<TValue> CreateWithoutStateHasChanged<TValue>(this EventCallbackFactory _, Func<Task> @delegate)
        {
            return new EventCallback<TValue>(null, @delegate);
        }

        public static EventCallback<TValue> CreateWithoutStateHasChanged<TValue>(this EventCallbackFactory _, Func<TValue, Task> @delegate)
        {
            return new EventCallback<TValue>(null, @delegate);
        }

        public static EventCallback<TValue> CreateWithoutStateHasChanged<TValue>(this EventCallbackFactory _, MulticastDelegate @delegate)
        {
            return new EventCallback<TValue>(null, @delegate);
        }

        public static EventCallback CreateWithoutStateHasChanged(this EventCallbackFactory _, Action @delegate)
        {
            return new EventCallback(null, @delegate);
        }

        public static EventCallback CreateWithoutStateHasChanged(this EventCallbackFactory _, Func<Task> @delegate)
        {
            return new EventCallback(null, @delegate);
        }

        public static EventCallback CreateWithoutStateHasChanged(this EventCallbackFactory _, MulticastDelegate @delegate)
        {
            return new EventCallback(null, @delegate);
        }
    }
}
