/*
 * Takes an answer acknowledgement and raises AnswerAcked for subscribers.
 */
using System;
using Pelneto.Core;
using CezihContracts;

namespace CezihClient.FenmeNex
{
  public interface IAnswerAckHandler
  {
	void AnswerAcknowledged(AnswerAck message);
	event EventHandler<GenericEventArgs> AnswerAcked;
  }
}
