/*
 * Contract for a disposable dispatcher of RabbitMQ requests. Each Set method takes one async
 * handler for one ITI request kind (18, 41, 43 or 57), and each handler returns a Result;
 * ConsumeAsync also returns a Result.
 */
using Pelneto.FailureHandling;
using System;
using System.Threading.Tasks;

namespace Pelneto.Jaldeno
{
    public interface IRmqRequestDispatcher : IDisposable
    {
        Task<Result> ConsumeAsync();

        void SetOnITI18Request(Func<JaldenoITI18Request, Task<Result>> onJaldenoITI18Request);
        void SetOnITI41Request(Func<JaldenoITI41Request, Task<Result>> onJaldenoITI41Request);
        void SetOnITI43Request(Func<JaldenoITI43Request, Task<Result>> onJaldenoITI43Request);
        void SetOnITI57Request(Func<JaldenoITI57Request, Task<Result>> onJaldenoITI57Request);
    }
}
