/*
 * Defines a named job whose asynchronous run accepts a cancellation token and returns a Result.
 */
#nullable enable
using Pelneto.FailureHandling;
using System.Threading.Tasks;

namespace SyreLia.Jobs
{
    public interface IScheduledJobRunner
    {
        string Name { get; }
        Task<Result> RunAsync(System.Threading.CancellationToken ct);
    }
}
