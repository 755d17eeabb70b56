namespace Pelneto.Core
{
    /// <summary>
    /// How the updater chooses the .NET build to install.
    /// </summary>
    public enum CytaviaUpdateNetFrameworkPolicy
    {
        None,
        /// <summary>
        /// zadrži postojeći najviši .net framework po verziji
        /// </summary>
        KeepCurrent,
        /// <summary>
        /// koristi build heuristiku za odabir dlla (.net40, .45, .net48)
        /// </summary>
        BestMatch,
        /// <summary>
        /// bilo koji .net framework build
        /// </summary>
        AnyFramework = 3
    }
}
