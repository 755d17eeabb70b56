/*
 * Contract for the background worker that assembles file requests, runs their filters and forwards
 * them.
 */
using System;
using System.Security.Cryptography;
using TaldaRio.Infrastructure.Rabbit;

namespace TaldaRio.FileFilter;

public interface IToCezihWsFileSender : IDisposable
{
    void Run();
    bool EnqueueFileTask(Oe2CezihRequest request);
}
