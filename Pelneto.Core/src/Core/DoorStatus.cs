/*
 * Opened is 0 and Closed is 1, so a default DoorStatus is Opened.
 */
namespace Pelneto.Core
{
    public enum DoorStatus
    {
        Opened,
        Closed
    }
}
