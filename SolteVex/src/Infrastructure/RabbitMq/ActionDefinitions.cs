/*
 * String constants naming the Login and Quit actions, plus the code for an unknown action.
 */
namespace SolteVex.Infrastructure.RabbitMq
{
	public static class ActionDefinitions
	{
		public const string LoginActionRequest = "Login";
		public const string QuitActionRequest = "Quit";
		public const string ErrUnknownActionRequest = "ERR_UNKNOWN_ACTION";
	}
}
