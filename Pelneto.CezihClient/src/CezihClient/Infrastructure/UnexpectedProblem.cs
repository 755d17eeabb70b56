/*
 * Carries the details of one failed message: id, description, message XML, parameters and an
 * optional server id that defaults to an empty string. The constructor sets every value once, and
 * there are no public setters.
 */
namespace CezihClient.Infrastructure
{
	public sealed class UnexpectedProblem
	{
		/// <summary>
		/// IK message ID
		/// </summary>
		public string IkMsgId { get; private set; }

		/// <summary>
		/// A general description of the problem.
		/// </summary>
		public string Description { get; private set; }

		public string MessageXml { get; private set; }

		public string MessageParams { get; private set; }

        public string ServerId { get;  private set; }


        public UnexpectedProblem(string ikMsgId, string description, string messageXml, string messageParams, string serverId = "")
		{
			IkMsgId = ikMsgId;
			Description = description;
			MessageXml = messageXml;
			MessageParams = messageParams;
            ServerId = serverId;
		}
	}
}
