/*
 * Holds two fixed service endpoint URIs, a live one and a Test one, as get-only properties created
 * with each instance.
 */
using System;

namespace Pelneto.CijepniKartonLijecnika
{
    public class CijepniKartonLijecnikaConventions
    {
        public Uri CijepniKartonLijecnikaWsUri { get; } = new Uri("https://evac.portal.zdravlje.hr/WebServices2/Karton.asmx");
        public Uri TestCijepniKartonLijecnikaWsUri { get; } = new Uri("https://evaccert.zdravlje.hr/WebServices2/Karton.asmx");
    }
}
