/*
 * Compares program-setting DTOs by their NotBefore and NotAfter values and section dictionaries,
 * and compares two string-keyed maps of DTO lists, returning false at the first null argument,
 * count mismatch, missing key or unmatched DTO.
 */
using System;
using System.Collections.Generic;

namespace Pelneto.Core.Alm
{
    public static class ProgramSettingsHelper
    {
        /// <summary>
        /// Usporedjuje dva ProgramSettingDTO
        /// </summary>
        public static bool AreProgramSettingDtoEqual(ProgramSettingDTO d1 , ProgramSettingDTO d2)
        {
            // A null on either side gives false, so two nulls also compare unequal.
            if (d1 == null || d2 == null) return false;
            if (d1.NotBefore != d2.NotBefore) return false;
            if (d1.NotAfter != d2.NotAfter) return false;
            return DictHelper.AreDictsEqual(d1.SectionValue, d2.SectionValue);
        }

        public static bool AreProgramSettingsDtoListEqual(Dictionary<String,List<ProgramSettingDTO>>  s1,Dictionary<String,List<ProgramSettingDTO>> s2)
        {
            if (s1 == null || s2 == null) return false;
            
            if (s1.Count != s2.Count) return false;

            foreach (var item in s1.Keys)
            {
                if (!s2.TryGetValue(item, out var d2)) return false;
                // Each DTO in s1's list needs some equal DTO in s2's list, found by linear search;
                // list lengths are not compared, and a null entry never matches.
                foreach (var i in s1[item])
                {
                    var found = false;
                    foreach (var j in d2)
                    {
                        if (AreProgramSettingDtoEqual(i, j))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found) return false;
                }
            }

            return true;
        }

    }
}
