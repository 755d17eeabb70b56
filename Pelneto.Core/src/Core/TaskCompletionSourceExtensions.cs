using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelneto.Core
{
    /// <summary>
    /// Helpers that move a finished task's outcome into a TaskCompletionSource. The Try* calls
    /// return false instead of throwing when the source is already completed.
    /// </summary>
    public static class TaskCompletionSourceExtensions
    {
        /// <summary>Transfers the result of a <see cref="Task{TResult}"/> to a <see cref="TaskCompletionSource{TResult}"/>, attempting to set the equivalent cancellation or completion state.</summary>
        /// <typeparam name="TResult">The type of the result of the <see cref="TaskCompletionSource{TResult}"/>.</typeparam>
        /// <typeparam name="TSourceResult">The type of the result of the <see cref="Task{TResult}"/>.</typeparam>
        /// <param name="this">The task completion source. May not be <c>null</c>.</param>
        /// <param name="task">The completed task. May not be <c>null</c>.</param>
        public static bool TryCompleteFromCompletedTask<TResult, TSourceResult>(this TaskCompletionSource<TResult> @this, Task<TSourceResult> task)
            where TSourceResult : TResult
        {
            // task must already be completed; for a running task, task.Result below blocks.
            if (@this == null)
                throw new ArgumentNullException(nameof(@this));
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            // Passes the inner exceptions so awaiters of the source see the original exceptions,
            // not the AggregateException wrapper.
            if (task.IsFaulted)
                return @this.TrySetException(task.Exception.InnerExceptions);
            if (task.IsCanceled)
            {
                try
                {
                    // Waiting on the canceled task yields its OperationCanceledException and the
                    // token it carries.
                    task.WaitAndUnwrapException();
                }
                catch (OperationCanceledException ex)
                {
                    var token = ex.CancellationToken;
                    // A token that is not itself canceled is dropped, and the source is canceled
                    // without one.
                    return token.IsCancellationRequested ? @this.TrySetCanceled(token) : @this.TrySetCanceled();
                }
            }
            // The constraint TSourceResult : TResult makes this assignment an upcast.
            return @this.TrySetResult(task.Result);
        }

        /// <summary>Transfers the result of a <see cref="Task"/> to a <see cref="TaskCompletionSource{TResult}"/>, attempting to set the equivalent cancellation or completion state.</summary>
        /// <typeparam name="TResult">The type of the result of the <see cref="TaskCompletionSource{TResult}"/>.</typeparam>
        /// <param name="this">The task completion source. May not be <c>null</c>.</param>
        /// <param name="task">The completed task. May not be <c>null</c>.</param>
        /// <param name="resultFunc">The function that yields the result. May not be <c>null</c>.</param>
        public static bool TryCompleteFromCompletedTask<TResult>(this TaskCompletionSource<TResult> @this, Task task, Func<TResult> resultFunc)
        {
            if (@this == null)
                throw new ArgumentNullException(nameof(@this));
            if (task == null)
                throw new ArgumentNullException(nameof(task));
            if (resultFunc == null)
                throw new ArgumentNullException(nameof(resultFunc));

            if (task.IsFaulted)
                return @this.TrySetException(task.Exception.InnerExceptions);
            if (task.IsCanceled)
            {
                try
                {
                    task.WaitAndUnwrapException();
                }
                catch (OperationCanceledException ex)
                {
                    var token = ex.CancellationToken;
                    return token.IsCancellationRequested ? @this.TrySetCanceled(token) : @this.TrySetCanceled();
                }
            }
            // resultFunc only runs when the task ran to completion.
            return @this.TrySetResult(resultFunc());
        }
        /// <summary>Creates a new <see cref="TaskCompletionSource{TResult}"/> that uses <see cref="TaskCreationOptions.RunContinuationsAsynchronously"/> to avoid running the task's continuations as part of a call to <see cref="Task.Result"/>, <see cref="TaskCompletionSource{TResult}.TrySetResult"/>, or <see cref="TaskCompletionSource{TResult}.SetResult"/>.</summary>
        /// <returns>The task completion source.</returns>
        public static TaskCompletionSource<TResult> CreateAsyncTaskSource<TResult>()
        {
#pragma warning disable CA2008 // Do not create tasks without passing a TaskScheduler
            return new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);
#pragma warning restore CA2008 // Do not create tasks without passing a TaskScheduler
        }
    }
}
