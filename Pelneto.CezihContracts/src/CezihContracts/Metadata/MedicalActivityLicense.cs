/*
 * Finds the folder name for a medical activity's license. A code string is first mapped to a
 * MedicalActivity value, then that value to a folder. G2 to G5 share the G2-G5 folder, and every
 * other known activity uses its enum name as the folder. Results come back as Result<string>, so
 * missing or unknown input yields a failed result rather than an exception.
 */
using Pelneto.FailureHandling;
using System.Collections.Generic;

namespace CezihContracts.Metadata
{
    public class MedicalActivityLicense : IMedicalActivityLicense
    {
        #region Private props

        /// <summary>
        /// Keys are seven-digit codes matched exactly as written; most codes starting with 2 map to
        /// G9, and one maps to G13.
        /// </summary>
        private readonly Dictionary<string, MedicalActivity /*G2..G13*/> _hzzoCode2MedicalActivityMap;
        /// <summary>
        /// Holds only G2 to G5; activities absent here fall back to their enum name in
        /// GetFolderForMedicalActivity.
        /// </summary>
        private readonly Dictionary<MedicalActivity, string /*directory where the license is located*/> _medicalActivity2FolderMap;

        #endregion

        #region Constructors

        public MedicalActivityLicense()
        {
            _hzzoCode2MedicalActivityMap = new Dictionary<string, MedicalActivity>
            {
                /*1.*/ {"1010000", MedicalActivity.G2}, //poliklinika/ambulanta PZS
                /*2.*/ {"1020000", MedicalActivity.G3}, //poliklinika/ambulanta SZZ
                /*3.*/ {"1040000", MedicalActivity.G4}, //poliklinika/ambulanta ŽZ
                /*4.*/ {"1050000", MedicalActivity.G5}, //poliklinika/ambulanta S
                /*5.*/ {"1090100", MedicalActivity.G6}, //poliklinika/ambulanta MED DEG
                /*6.*/ {"1070000", MedicalActivity.G7}, //poliklinika/ambulanta C
                /*V.*/ {"1120000", MedicalActivity.G8}, //poliklinika/ambulanta PT
                //G9
                /*1.*/ {"2010000", MedicalActivity.G9},
                /*2.*/ {"2040000", MedicalActivity.G9},
                /*3.*/ {"2050000", MedicalActivity.G9},
                /*4.*/ {"2060000", MedicalActivity.G9},
                /*5.*/ {"2070000", MedicalActivity.G9},
                /*6.*/ {"2090000", MedicalActivity.G9},
                /*7.*/ {"2100000", MedicalActivity.G9},
                /*8.*/ {"2140000", MedicalActivity.G9},
                /*9.*/ {"2150000", MedicalActivity.G9},
                /*10.*/
                {"2160000", MedicalActivity.G9},
                /*11.*/
                {"2170000", MedicalActivity.G9},
                /*12.*/
                {"2300000", MedicalActivity.G9},
                /*13.*/
                {"2310000", MedicalActivity.G9},
                /*14.*/
                {"2330000", MedicalActivity.G9},
                /*15.*/
                {"2340000", MedicalActivity.G9},
                /*16.*/
                {"2350000", MedicalActivity.G9},
                /*17.*/
                {"2360000", MedicalActivity.G9},
                /*18.*/
                {"2500000", MedicalActivity.G9},
                /*19.*/
                {"2510000", MedicalActivity.G9},
                /*20.*/
                {"2520000", MedicalActivity.G9},
                /*21.*/
                {"2530000", MedicalActivity.G9},
                /*Ž*/ {"2540000", MedicalActivity.G13} //farmaceut
            };

            _medicalActivity2FolderMap = new Dictionary<MedicalActivity, string>
            {
                {MedicalActivity.G2, LicenseFolderG2_G5},
                {MedicalActivity.G3, LicenseFolderG2_G5},
                {MedicalActivity.G4, LicenseFolderG2_G5},
                {MedicalActivity.G5, LicenseFolderG2_G5}
            };
        }

        #endregion

        #region Public const props

        public const string LicenseFolderG2_G5 = "G2-G5";

        #endregion

        #region IMedicalActivityLicense methods

        private Result<string> GetFolderForMedicalActivity(MedicalActivity medicalActivity)
        {
            // Unknown has no license folder, so it fails instead of returning the text of the enum
            // name.
            if (medicalActivity == MedicalActivity.Unknown) return Result.Fail<string>($"{nameof(GetFolderForMedicalActivity)} nema licenci za hzzoCode={medicalActivity}");

            if (_medicalActivity2FolderMap.TryGetValue(medicalActivity, out var folderName)) return Result.Ok(folderName);

            // For example, G9 gives the folder name G9 and G13 gives G13.
            return Result.Ok(medicalActivity.ToString());
        }

        public Result<string> GetLicenseFolderName(string hzzoCode, MedicalActivity medicalActivity = MedicalActivity.Unknown)
        {
            // An explicit activity takes precedence, and hzzoCode is then ignored, even if it is
            // empty.
            if (medicalActivity != MedicalActivity.Unknown) return GetFolderForMedicalActivity(medicalActivity);

            // Only null or empty is rejected here; a whitespace-only code passes on and fails
            // later at the numeric check.
            if (string.IsNullOrEmpty(hzzoCode)) return Result.Fail<string>($"{nameof(GetFolderForMedicalActivity)} mora se navesti hzzoCode ili hzzoCode parametar");

            // The exact lookup uses the code untrimmed. For example, 1020000 gives G3 and so the
            // G2-G5 folder.
            if (_hzzoCode2MedicalActivityMap.TryGetValue(hzzoCode, out medicalActivity)) return GetFolderForMedicalActivity(medicalActivity);

            hzzoCode = hzzoCode.Trim();
            // Fallback for codes not in the map: a trimmed seven-digit number of at least 2000000
            // is treated as G9. So 2999999 yields folder G9, while 1999999 fails.
            if (hzzoCode.Length == 7 && int.TryParse(hzzoCode, out var hzzoCodeInt) && hzzoCodeInt >= 2000000)
                return GetFolderForMedicalActivity(MedicalActivity.G9);

            return Result.Fail<string>($"{nameof(GetFolderForMedicalActivity)} nema licenci za hzzoCode=" + hzzoCode);
        }

        #endregion
    }
}
