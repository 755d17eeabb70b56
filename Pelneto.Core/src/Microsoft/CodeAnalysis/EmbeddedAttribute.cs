/*
 * Declares an internal sealed marker attribute with no members, usable on most kinds of
 * declaration, hidden from editor browsing, excluded from code coverage, and not inherited by
 * derived types.
 */
using System;
using System.ComponentModel;

#nullable enable

namespace Microsoft.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class EmbeddedAttribute : Attribute
    { }
}

#nullable restore
