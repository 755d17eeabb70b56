/*
 * Converts the registry error lists from three generated proxy namespaces into one shared list of
 * JaldenoRegistryErrorDTO. The three methods differ only in their input type, because each
 * namespace declares its own RegistryErrorList. A null list or a null RegistryError array yields
 * an empty list, never null, and every null string field becomes empty.
 */
using System.Collections.Generic;

namespace Pelneto.JaldenoClient
{
    public static class JaldenoReponseConverter
    {
        /// <summary>
        /// Used for repository replies, by ITI41 and ITI43.
        /// </summary>
        public static List<JaldenoRegistryErrorDTO> FromRegistryErrorList1(PrijavaZarazneBolesti.XDSbRepository.RegistryErrorList rel)
        {
            List<JaldenoRegistryErrorDTO> nrel = new List<JaldenoRegistryErrorDTO>();
            if (rel == null) return nrel;
            if (rel.RegistryError == null) return nrel;

            foreach (var re in rel.RegistryError)
            {
                // Errors keep their order, one DTO per entry. For example, an entry with only
                // errorCode "E1" set becomes ("E1", "", "", "", "") in the order errorCode, Value,
                // location, codeContext, severity.
                nrel.Add(new JaldenoRegistryErrorDTO(re.errorCode ?? string.Empty, re.Value ?? string.Empty, re.location ?? string.Empty, re.codeContext ?? string.Empty, re.severity ?? string.Empty));
            }
            return nrel;
        }

        /// <summary>
        /// Used for registry stored-query replies, by ITI18.
        /// </summary>
        public static List<JaldenoRegistryErrorDTO> FromRegistryErrorList2(PrijavaZarazneBolesti.XDSbRegistry.RegistryErrorList rel)
        {
            List<JaldenoRegistryErrorDTO> nrel = new List<JaldenoRegistryErrorDTO>();
            if (rel == null) return nrel;
            if (rel.RegistryError == null) return nrel;

            foreach (var re in rel.RegistryError)
            {
                nrel.Add(new JaldenoRegistryErrorDTO(re.errorCode ?? string.Empty, re.Value ?? string.Empty, re.location ?? string.Empty, re.codeContext ?? string.Empty, re.severity ?? string.Empty));
            }
            return nrel;
        }

        /// <summary>
        /// Used for registry update replies, by ITI57.
        /// </summary>
        public static List<JaldenoRegistryErrorDTO> FromRegistryErrorList3(PrijavaZarazneBolesti.XDSbRegistry_ITI57.RegistryErrorList rel)
        {
            List<JaldenoRegistryErrorDTO> nrel = new List<JaldenoRegistryErrorDTO>();
            if (rel == null) return nrel;
            if (rel.RegistryError == null) return nrel;

            foreach (var re in rel.RegistryError)
            {
                nrel.Add(new JaldenoRegistryErrorDTO(re.errorCode ?? string.Empty, re.Value ?? string.Empty, re.location ?? string.Empty, re.codeContext ?? string.Empty, re.severity ?? string.Empty));
            }
            return nrel;
        }
    }
}
