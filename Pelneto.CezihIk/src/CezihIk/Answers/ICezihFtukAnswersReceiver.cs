/*
 * Declares two internal event-handler callbacks, for an approval and a result.
 */
using System;

namespace CezihIk.Answers
{

  #region Interfaces
  internal interface ICezihFtukAnswersReceiver
  {
    void HCAgentOnPhysicalTherapyApproval(Object sender, EventArgs e);
    void HCAgentOnPhysicalTherapyResult(Object sender, EventArgs e);
  }
  #endregion

}
