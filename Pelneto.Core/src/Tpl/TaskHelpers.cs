/*
 * Runs an action on the thread pool and waits up to the given time. It returns whether the task
 * finished, and rethrows the first inner exception if the action failed within the limit.
 */
using System;
using System.Threading.Tasks;

namespace Pelneto.Tpl
{
    public static class TaskHelpers
    {
        public static bool ExecuteWithTimeLimit(TimeSpan timeSpan, Action codeBlock)
        {
            try
            {
                var task = Task.Run(() => codeBlock());

                task.Wait(timeSpan);

                return task.IsCompleted;
            }
            catch (AggregateException ae)
            {
                throw ae.InnerExceptions[0];
            }
        }
    }
}
