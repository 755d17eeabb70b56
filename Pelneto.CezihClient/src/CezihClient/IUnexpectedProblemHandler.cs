/*
 * Takes one UnexpectedProblem through its single handler method.
 */
using CezihClient.Infrastructure;

namespace CezihClient
{
	public interface IUnexpectedProblemHandler
	{
	  void MessageProcessor_UnexpectedProblem(UnexpectedProblem problem);
	}
}
