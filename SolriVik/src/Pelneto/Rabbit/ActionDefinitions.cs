namespace Pelneto.Rabbit
{
    public static class ActionDefinitions
    {
        public const string LoginActionRequest = "Login";
        public const string QuitActionRequest = "Quit";

        /// <summary>
        /// This has the same text as FenmeNexWsErrors.UnknownAction, so both sides match on one
        /// string.
        /// </summary>
        public const string ErrUnknownActionRequest = "ERR_UNKNOWN_ACTION";
    }
}
