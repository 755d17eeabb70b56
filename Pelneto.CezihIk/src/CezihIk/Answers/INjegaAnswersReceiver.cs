/*
 * Declares one internal event-handler callback, shaped (Object, EventArgs), for a result.
 */
using System;

namespace CezihIk.Answers
{

  #region Interfaces
  internal interface INjegaAnswersReceiver
  {
    void HCAgentOnHomeHealthCareResult(Object sender, EventArgs e);
  }
  #endregion

}
