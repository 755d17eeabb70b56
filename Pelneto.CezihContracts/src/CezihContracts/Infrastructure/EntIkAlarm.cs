/*
 * Immutable alarm record holding a name, a description and a MustQuit flag, all fixed by its
 * constructor.
 */
namespace CezihContracts.Infrastructure
{
    public sealed class EntIkAlarm
    {
        public string Name { get; private set; }
        public string Description { get; private set; }
        public bool MustQuit { get; private set; }

        public EntIkAlarm(string alarmName, string message, bool mustQuit)
        {
            Name = alarmName;
            Description = message;
            MustQuit = mustQuit;
        }
    }
}
