/*
 * Message carrying only the time at which a card was tested.
 */
using System;
namespace Pelneto.InternalMessages
{
	public class CardOk
	{
		public DateTime CardTested { get; set; }
	}
}
