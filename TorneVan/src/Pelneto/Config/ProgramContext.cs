using Pelneto.Core;
using TorneVan.Info;

namespace Pelneto.Config
{
    /// <summary> Expanded IProgramContext for desktops.
    ///  
    /// </summary>
    public class ProgramContext : ProgramContextSimple, IProgramContext
    {
        #region ctor
        /// <summary> Setup context to running application. 
        /// </summary>
        /// <param name="internalName"></param>
        /// <param name="appVersion"></param>
        /// <param name="semver"></param>
        /// <param name="thisProgramLegion"></param>
        public ProgramContext(string internalName, string appVersion, string semver, Legion thisProgramLegion) : base(internalName, appVersion, semver, thisProgramLegion)
        {
            // Runs WMI and framework detection inside the constructor, so creating a context can
            // be slow or can throw.
            OsRelease = DefaultConfig.GetOsRelease();
            LatestInstalledNetVersion = FrameworkVersionDetection.LatestInstalledHumanReadable();
        }

        #endregion ctor


    }
}
