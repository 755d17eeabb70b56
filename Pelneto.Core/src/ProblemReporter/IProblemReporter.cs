using System.Collections.Generic;
using System.Threading.Tasks;


namespace Pelneto.ProblemReporter
{
  /// <summary>
  /// A problem report: what happened and the message it happened with.
  /// </summary>
  public interface IProblem
  {
    string Description { get; }
    string IkMsgId { get; }
    string MessageXml { get; }
    string MessageParams { get; }
  }


  public interface IProblemReporter
  {
    Task<bool> SendAsync(IProblem problem, Dictionary<string, string> postPayload = null);
  }
}
