/*
 * String names for action requests: the login action, and the error code used for an unknown
 * action.
 */
namespace TaldaRio.Infrastructure.Rabbit
{
    public static class ActionDefinitions
    {
        public const string LoginActionRequest = "Login";

        /// <summary>
        /// Same string as FenmeNexWsErrors.UnknownAction.
        /// </summary>
        public const string ErrUnknownActionRequest = "ERR_UNKNOWN_ACTION";
    }
}
