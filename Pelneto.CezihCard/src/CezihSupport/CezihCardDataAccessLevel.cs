/*
 * Access levels passed as dataAccessLevelTag when a context is acquired: PublicOnly 0, Regular 1,
 * Admin 2.
 */
using JetBrains.Annotations;

namespace Pelneto.CezihSupport
{
    [PublicAPI]
    public enum CezihCardDataAccessLevel
    {
        PublicOnly = 0,
        Regular = 1,
        Admin = 2
    }
}
