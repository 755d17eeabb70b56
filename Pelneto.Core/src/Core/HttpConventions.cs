/*
 * HTTP header names and values: User-Agent, Authorization with its Bearer scheme, and the JSON
 * media type.
 */
namespace Pelneto.Core
{
    public static class HttpConventions
    {
        public const string UserAgentString = "User-Agent";
        public const string MediaJsonString = "application/json";
        public const string AuthorizationString = "Authorization";
        public const string BearerString = "Bearer";

    }
}
