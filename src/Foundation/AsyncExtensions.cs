/*
 * Chains a progress handler onto an async action's existing handlers, then returns that same
 * action so calls can be chained.
 */
using System;
using Windows.Foundation;

namespace Common.Foundation
{
    public static class AsyncExtensions
    {
        public static IAsyncActionWithProgress<TProgress> OnProgress<TProgress>(this IAsyncActionWithProgress<TProgress> value, AsyncActionProgressHandler<TProgress> progressHandler)
        {
            value.Progress = (AsyncActionProgressHandler<TProgress>)Delegate.Combine(value.Progress, progressHandler);
            return value;
        }
    }
}
