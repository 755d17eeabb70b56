using Pelneto.FailureHandling;

namespace Pelneto.Extensions
{
    public static class ResultDeconstruct
    {
        /// <summary>
        /// var (value, failure, error) = result; value is default(T) on a failed result.
        /// </summary>
        public static void Deconstruct<T>(this Result<T> result, out T value, out bool failure, out string error)
        {
            value = result.Success ? result.Value : default;
            failure = result.Failure;
            error = result.Error;
        }
    }
}
