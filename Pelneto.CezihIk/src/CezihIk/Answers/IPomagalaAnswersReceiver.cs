/*
 * Declares two internal event-handler callbacks, for a medical aid approval and a delivery.
 */
using System;

namespace CezihIk.Answers
{

  #region Interfaces
  internal interface IPomagalaAnswersReceiver
  {
    void HCAgentOnMedicalAidApproval(Object sender, EventArgs e);
    void HCAgentOnMedicalAidDelivery(Object sender, EventArgs e);
  }
  #endregion

}
