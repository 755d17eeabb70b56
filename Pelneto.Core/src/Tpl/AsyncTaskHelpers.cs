/*
 * Provides task combinators built on TaskCompletionSource: ready-made completed, faulted and
 * result tasks, plus Then extensions that run a follow-up after a task succeeds. Each Then
 * registers a ContinueWith on the first task and settles its own TaskCompletionSource from the
 * outcome. A fault passes on the original inner exceptions, a cancellation passes on cancellation,
 * and only success runs next. Overloads whose next returns a Task chain a second continuation on
 * that task, so the returned task finishes only when the inner one does. NullStruct serves as the
 * dummy result type for tasks that carry no value.
 */
using Pelneto.Extensions;
using System;
using System.Threading.Tasks;

namespace Pelneto.Tpl
{
    public static partial class AsyncTaskHelpers
    {
        /// <summary>
        /// Runs once, so every read of Completed returns the same already finished task.
        /// </summary>
        static AsyncTaskHelpers()
        {
            var source = new TaskCompletionSource<NullStruct>();
            source.SetResult(default(NullStruct));
            Completed = source.Task;
        }

        public static Task Completed { get; private set; }

        /// <summary>
        /// Runs action right away on the calling thread, and the returned task is already finished.
        /// It succeeds, or it is faulted with the thrown exception, so callers see a failure only
        /// when they observe the task.
        /// </summary>
        public static Task ExecuteSynchronously(Action action)
        {
            action.CheckNotNull("action");
            var tcs = new TaskCompletionSource<NullStruct>();
            try
            {
                action();
                tcs.SetResult(default(NullStruct));
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Returns a task already faulted with ex. Its exception surfaces when the task is awaited
        /// or waited on.
        /// </summary>
        public static Task FromException(Exception ex)
        {
            var tcs = new TaskCompletionSource<NullStruct>();
            tcs.SetException(ex);
            return tcs.Task;
        }

        /// <summary>
        /// next ignores first's result and runs only if first succeeded. The continuation is
        /// registered without options, so it fires for every outcome, hence the status checks. It
        /// runs on the current scheduler, which is ContinueWith's default.
        /// </summary>
        public static Task<T2> Then<T1, T2>(this Task<T1> first, Func<T2> next)
        {
            if (first == null)
            {
                throw new ArgumentNullException("first");
            }
            if (next == null)
            {
                throw new ArgumentNullException("next");
            }
            TaskCompletionSource<T2> tcs = new TaskCompletionSource<T2>();

            first.ContinueWith(delegate
            {
                if (first.IsFaulted)
                {
                    // Passing InnerExceptions rather than the AggregateException keeps the
                    // returned task's exceptions the same as first's, instead of nesting them one
                    // level deeper.
                    tcs.TrySetException(first.Exception.InnerExceptions);
                }
                else if (first.IsCanceled)
                {
                    tcs.TrySetCanceled();
                }
                else
                {
                    try
                    {
                        var result = next();
                        tcs.TrySetResult(result);
                    }
                    catch (Exception exc)
                    {
                        // An exception from next faults the returned task instead of escaping the
                        // continuation.
                        tcs.TrySetException(exc);
                    }
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Same flow as the overload above, for a first task that produces no value.
        /// </summary>
        public static Task<T2> Then<T2>(this Task first, Func<T2> next)
        {
            if (first == null)
            {
                throw new ArgumentNullException("first");
            }
            if (next == null)
            {
                throw new ArgumentNullException("next");
            }
            TaskCompletionSource<T2> tcs = new TaskCompletionSource<T2>();

            first.ContinueWith(delegate
            {
                if (first.IsFaulted)
                {
                    tcs.TrySetException(first.Exception.InnerExceptions);
                }
                else if (first.IsCanceled)
                {
                    tcs.TrySetCanceled();
                }
                else
                {
                    try
                    {
                        var result = next();
                        tcs.TrySetResult(result);
                    }
                    catch (Exception exc)
                    {
                        tcs.TrySetException(exc);
                    }
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// next receives first's result and returns a task to follow. The returned task completes
        /// only after that inner task does.
        /// </summary>
        public static Task Then<T1>(this Task<T1> first, Func<T1, Task> next)
        {
            if (first == null)
            {
                throw new ArgumentNullException("first");
            }
            if (next == null)
            {
                throw new ArgumentNullException("next");
            }
            TaskCompletionSource<NullStruct> tcs = new TaskCompletionSource<NullStruct>();
            first.ContinueWith(t =>
            {
                if (first.IsFaulted)
                {
                    tcs.TrySetException(first.Exception.InnerExceptions);
                }
                else if (first.IsCanceled)
                {
                    tcs.TrySetCanceled();
                }
                else
                {
                    try
                    {
                        // This point is reached only after the fault and cancel checks, so reading
                        // first.Result returns at once without blocking or throwing.
                        var nextTask = next(first.Result);
                        // A null task from next is treated as cancellation rather than success, so
                        // the chain ends with a canceled task.
                        if (nextTask == null)
                        {
                            tcs.TrySetCanceled();
                        }
                        else
                        {
                            nextTask.ContinueWith(nt =>
                            {
                                if (nextTask.IsFaulted)
                                {
                                    tcs.TrySetException(nextTask.Exception.InnerExceptions);
                                }
                                else if (nextTask.IsCanceled)
                                {
                                    tcs.TrySetCanceled();
                                }
                                else
                                {
                                    // On inner success the returned non-generic task completes
                                    // with a discarded NullStruct value.
                                    tcs.TrySetResult(default(NullStruct));
                                }
                            });
                        }
                    }
                    catch (Exception exc)
                    {
                        tcs.TrySetException(exc);
                    }
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Like the overload above, but the inner task's value becomes the final result. For
        /// example, first completes with 5, next(5) returns a task that finishes with "five", and
        /// the returned task then completes with "five".
        /// </summary>
        public static Task<T2> Then<T1, T2>(this Task<T1> first, Func<T1, Task<T2>> next)
        {
            if (first == null)
            {
                throw new ArgumentNullException("first");
            }
            if (next == null)
            {
                throw new ArgumentNullException("next");
            }
            TaskCompletionSource<T2> tcs = new TaskCompletionSource<T2>();
            first.ContinueWith(t =>
            {
                if (first.IsFaulted)
                {
                    tcs.TrySetException(first.Exception.InnerExceptions);
                }
                else if (first.IsCanceled)
                {
                    tcs.TrySetCanceled();
                }
                else
                {
                    try
                    {
                        var nextTask = next(first.Result);
                        if (nextTask == null)
                        {
                            tcs.TrySetCanceled();
                        }
                        else
                        {
                            nextTask.ContinueWith(nt =>
                            {
                                if (nextTask.IsFaulted)
                                {
                                    tcs.TrySetException(nextTask.Exception.InnerExceptions);
                                }
                                else if (nextTask.IsCanceled)
                                {
                                    tcs.TrySetCanceled();
                                }
                                else
                                {
                                    tcs.TrySetResult(nextTask.Result);
                                }
                            });
                        }
                    }
                    catch (Exception exc)
                    {
                        tcs.TrySetException(exc);
                    }
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Action form: next runs after first succeeds, and the returned task carries no value. An
        /// exception from next faults it.
        /// </summary>
        public static Task Then(this Task first, Action next)
        {
            if (first == null)
            {
                throw new ArgumentNullException("first");
            }
            if (next == null)
            {
                throw new ArgumentNullException("next");
            }
            TaskCompletionSource<NullStruct> tcs = new TaskCompletionSource<NullStruct>();
            first.ContinueWith(delegate
            {
                if (first.IsFaulted)
                {
                    tcs.TrySetException(first.Exception.InnerExceptions);
                }
                else if (first.IsCanceled)
                {
                    tcs.TrySetCanceled();
                }
                else
                {
                    try
                    {
                        next();
                        tcs.TrySetResult(default(NullStruct));
                    }
                    catch (Exception exc)
                    {
                        tcs.TrySetException(exc);
                    }
                }
            });
            return tcs.Task;
        }
        /// <summary>
        /// Returns a task already completed with value, without scheduling any work.
        /// </summary>
        public static Task<T> FromResult<T>(T value)
        {
            var source = new TaskCompletionSource<T>();
            source.SetResult(value);
            return source.Task;
        }
    }
}
