using System;

namespace Pelneto.Services.Properties
{
    #region Version information

    public static class PelnetoServicesCommonDll
    {
        #region Internal constants, set from main program

        /// <summary>
        /// Internal, so the title is only visible inside this assembly.
        /// </summary>
        internal const string Title = "Pelneto.Services.Common.net48";

        #endregion

        #region Public constants available for main program

        /// <summary>
        /// Version in format YY.MM.PP (two digit year, month, and patch)
        /// </summary>
        public const string Version = "25.02.01";
        /// <summary>
        /// Version with additional information, like branch and SHA of last commit
        /// </summary>
        public const string InformationalVersion = "25.02.01";
        /// <summary>
        /// Semantic version, consists of: MajMinPat, PreReleaseTag (like: <code>DEVELOP</code>, <code> DEBUG</code>)
        /// and BuildMetaData (like: <code>Branch.DEBUGGING.Sha.e3eb706b9184c0f29d85b28590c60b06109e16ec</code>)
        /// </summary>
        public const string Semver = "25.02.01+Branch.main.Sha.19534960e6ab2520a279c8d516e0bea76457fab2";

        #endregion
    }

    #endregion
}
