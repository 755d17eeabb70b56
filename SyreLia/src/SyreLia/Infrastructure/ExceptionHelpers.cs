/*
 * Returns the message of the innermost exception in the InnerException chain, or the exception's
 * own message when it has no inner exception.
 */
using System;
using System.Net.Http;

namespace SyreLia.Infrastructure
{
    public static class ExceptionHelpers
    {
        public static string HandleHttpRequestException(this HttpRequestException e)
        {
            string msg = e.Message;
            Exception inner = e.InnerException;
            while (inner != null)
            {
                msg = inner.Message;
                inner = inner.InnerException;
            }
            return msg;
        }
    }
}
