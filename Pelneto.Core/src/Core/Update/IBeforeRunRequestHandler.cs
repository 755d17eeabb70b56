/*
 * Contract for running the pending request of a program version.
 */
namespace Pelneto.Core.Update
{
   public interface IBeforeRunRequestHandler
   {
      bool HandleBeforeRunRequests(string newVersion, string programFolderName);
   }
}
