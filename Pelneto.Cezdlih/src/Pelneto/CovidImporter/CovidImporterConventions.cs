/*
 * Exposes two fixed importer service addresses, AdresaProdukcije and AdresaCertifikacije, as
 * static get-only properties created once per process.
 */
using System;

namespace Pelneto.CovidImporter
{
    public static class CovidImporterConventions
    {
        public static Uri AdresaProdukcije { get; } = new Uri("https://ezdravstveno.hzzo.hr/COVID19/COVID-19/Importer.asmx");
        public static Uri AdresaCertifikacije { get; } = new Uri("https://ezdravstveno.hzzo.hr/COVID19_Test/COVID-19/Importer.asmx");
    }
}
