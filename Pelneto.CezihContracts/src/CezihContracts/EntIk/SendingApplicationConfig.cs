/*
 * Copies the sending application's identifier and telecommunication address from IEntIkConventions
 * once. Unlike the other config classes, its properties have public setters, so callers can change
 * them later.
 */
using Pelneto.Extensions;
namespace CezihContracts.EntIk;
public class SendingApplicationConfig : ISendingApplicationConfig
{
    public string UniqueIdentifier { get; set; }
    public string TelecommunicationAddress { get; set; }
    public SendingApplicationConfig(IEntIkConventions entIkConventions)
    {
        Preconditions.CheckNotNull(entIkConventions, nameof(entIkConventions));
        UniqueIdentifier = entIkConventions.SendingApplicationUniqueIdentifier;
        TelecommunicationAddress = entIkConventions.PelnetoTelecommunicationAddress;
    }
}
