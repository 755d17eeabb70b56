/*
 * Internal queue whose Enqueue hands out a Task<T>; Dequeue and DequeueAll take a result, and
 * TryCancel and CancelAll take a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Pelneto.Core
{
    internal interface IAsyncWaitQueue<T>
    {
        bool IsEmpty { get; }
        Task<T> Enqueue();

        void Dequeue(T result = default);

        void DequeueAll(T result = default);

        bool TryCancel(Task task, CancellationToken cancellationToken);

        void CancelAll(CancellationToken cancellationToken);

    }
}
