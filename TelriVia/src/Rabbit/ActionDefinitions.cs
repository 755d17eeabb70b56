/*
 * String constants naming the login and quit action requests and the unknown-action error code.
 */
namespace Pelneto.Rabbit
{
    public static class ActionDefinitions
    {
        public const string LoginActionRequest = "Login";
        public const string QuitActionRequest = "Quit";
        public const string ErrUnknownActionRequest = "ERR_UNKNOWN_ACTION";
    }
}
