/*
 * Declares a contract that decides which CezihMessage types a given UserRole may use and lists
 * them as a read-only collection.
 */
using CezihContracts.Entity;
using CezihContracts.Metadata;

namespace CezihContracts.EntIk
{
    public interface IAllowedMessages
    {
        UserRole ForUserRole { get; }
        bool IsMessageAllowed(CezihMessage message);
        global::System.Collections.ObjectModel.ReadOnlyCollection<CezihMessage> AllowedMessagesTypes();
    }
}
