/*
 * Adds to IProgramContextSimple a check against the last review id, with an optional path.
 */
using Pelneto.FailureHandling;

namespace Pelneto.Core
{
    public interface IProgramContext : IProgramContextSimple
    {
        Result CheckIdFormLastReview(string path = "");
    }
}
