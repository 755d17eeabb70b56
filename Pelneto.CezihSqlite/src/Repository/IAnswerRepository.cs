/*
 * Adds answers, finds them by server message id, lists unsent ones, marks one as sent by answer
 * id, and copies unsent answers from another database file.
 */
using System.Collections.Generic;

using CezihContracts.EntIk;

namespace CezihSqlite.Repository
{
  // DbRepository for ANSWER messages received from EntIk
  public interface IAnswerRepository
  {
    string FileName { get; }
    bool Add(IAnswerTransferData answer);
    IEnumerable<IAnswerTransferData> FindAnswersForServerMsgId(string serverMsgId);
    List<IAnswerTransferData> FindUnsentAnswers();
    bool SentAnswer(string ikAnswerId);
    bool CopyUnsentAnswersFromOldDb(string oldDbFullPath, bool truncateDestionationFirst = false);
  }
}
