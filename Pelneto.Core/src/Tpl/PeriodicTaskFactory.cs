using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Pelneto.Tpl
{
    public static class PeriodicTaskFactory
    {
        /// <summary>
        /// Starts the periodic task using a CancellationToken
        /// </summary>
        /// <param name="action">Action to execute</param>
        /// <param name="intervalInMilliseconds">Interval between task executions (-1 more or less means infinity)</param>
        /// <param name="delayInMilliseconds">Initial delay in milliseconds before invoking action</param>
        /// <param name="duration">Duration in milliseconds before task is stopped (-1 means infinity)</param>
        /// <param name="maxIterations">Maximum number iterations of task (-1 more or less means infinity)</param>
        /// <param name="synchronous">if set to <c>true</c> [synchronous].</param>
        /// <param name="taskCreationOptions">Allows the user to indicate which TaskCreationOptions he wants to use. This can be for example TaskCreationOptions.LongRunning</param>
        /// <param name="cancelToken">Cancellation token</param>
        /// <returns>Task</returns>
        public static Task Start(Action action, int intervalInMilliseconds = -1, int delayInMilliseconds = 0, int duration = -1, int maxIterations = -1, bool synchronous = false, TaskCreationOptions taskCreationOptions = TaskCreationOptions.None, CancellationToken cancelToken = new CancellationToken())
        {
            // Only time spent in the synchronous wait and in the interval wait is counted, so
            // duration measures those waits, not the full wall-clock time.
            var stopWatch = new Stopwatch();

            // The main task
            return Task.Factory.StartNew(() =>
                {
                    // The wrapper checks the token before every run, so a run that has been queued
                    // but not started after cancellation never calls action.
                    MainPeriodicTaskAction(intervalInMilliseconds, delayInMilliseconds, duration, maxIterations, stopWatch, synchronous, () =>
                    {
                        cancelToken.ThrowIfCancellationRequested();

                        action();
                    }, taskCreationOptions, cancelToken);
                },
                cancelToken, 
                TaskCreationOptions.LongRunning, 
                TaskScheduler.Current);         
        }

        /// <summary>
        /// Main periodic task action
        /// </summary>
        /// <param name="intervalInMilliseconds">Interval between task executions</param>
        /// <param name="delayInMilliseconds">Initial delay in milliseconds before invoking action</param>
        /// <param name="duration">Duration in milliseconds before task is stopped</param>
        /// <param name="maxIterations">Maximum number iterations of task</param>
        /// <param name="stopWatch">Stop watch to count the duration</param>
        /// <param name="synchronous">if set to <c>true</c> [synchronous].</param>
        /// <param name="wrapperAction">The action with cancellation checks</param>
        /// <param name="periodicTaskCreationOptions">Periodic task action</param>
        /// <param name="cancelToken">Cancellation token</param>
        private static void MainPeriodicTaskAction(int intervalInMilliseconds, int delayInMilliseconds, int duration, int maxIterations, Stopwatch stopWatch, bool synchronous, Action wrapperAction, TaskCreationOptions periodicTaskCreationOptions, CancellationToken cancelToken)
        {
            // Children are attached, so the returned task completes only after every launched run
            // has ended.
            var childTaskCreationOptions = TaskCreationOptions.AttachedToParent | periodicTaskCreationOptions;            // Verify the cancellation request
            cancelToken.ThrowIfCancellationRequested();

            // Initial delay
            if (delayInMilliseconds > 0)
            {
                // The initial delay ignores the token, so cancellation is only noticed once it has
                // elapsed.
                Thread.Sleep(delayInMilliseconds);
            }

            // If there are no iterations then stop
            if (maxIterations == 0)
            {
                // maxIterations of 0 ends the task after the delay without ever running the
                // action.
                return;
            }

            var currentIteration = 0;

            using (var manualResetEvent = new ManualResetEventSlim(false))
            {
                do
                {
                    cancelToken.ThrowIfCancellationRequested();

                    // Launch the task
                    var task = Task.Factory.StartNew(
                        wrapperAction,
                        cancelToken,
                        childTaskCreationOptions,
                        TaskScheduler.Current);

                    // In synchronous mode each run must finish before the interval wait starts.
                    // Otherwise runs can overlap when an action takes longer than the interval.
                    if (synchronous)
                    {
                        stopWatch.Start();

                        // wait for execution to complete, but handle any 
                        // problems so that this task does not throw unhandled exception
                        try
                        {
                            // Exceptions are swallowed here only so the loop keeps going. Attached
                            // children still report their faults to the parent task.
                            task.Wait(cancelToken);
                        }
                        catch
                        {
                            // ignored
                        }

                        stopWatch.Stop();
                    }

                    // An interval of -1 means run once. Returning here prevents an endless wait on
                    // the event.
                    if (intervalInMilliseconds == -1)
                    {
                        return;
                    }

                    // The count includes runs that faulted. With maxIterations 3, the loop returns
                    // right after the third launch without waiting.
                    currentIteration++;

                    // If the max iterations was set and the current iteration value reeaches 
                    // that values then this method must exit.
                    if (maxIterations > 0 && currentIteration >= maxIterations)
                    {
                        return;
                    }

                    // Wait between the intervals, being able to cancel the task.
                    // NOTE: This pattern of waiting also allows for immediate cancellation.
                    //       If the Task.Delay is used for waiting for next task invocation
                    //       then the immediate cancellation will not work. The task will be
                    //       canceled only after the delay.
                    try
                    {
                        stopWatch.Start();

                        // Nothing sets this event, so the wait lasts the full interval unless the
                        // token is cancelled, which throws OperationCanceledException. Values
                        // below -1 are rejected by ManualResetEventSlim.Wait.
                        manualResetEvent.Wait(intervalInMilliseconds, cancelToken);

                        stopWatch.Stop();
                    }
                    finally
                    {
                        manualResetEvent.Reset();
                    }

                    // If cancel is performed, the exception will interrumpt the Task
                    cancelToken.ThrowIfCancellationRequested();
                }
                // If the duration is set to infinite (-1) then do not use the stopWatch to check the expected duration
                while (duration <= 0 || stopWatch.ElapsedMilliseconds < duration);
            }
        }
    }
}
