namespace SyreLia.Properties {
  /// <summary>
  /// Information about the assembly, based on Git repository information.
  /// </summary>
  public static class ThisProgram {
    /// <summary>The product title for this assembly.</summary>
    public const string Title = "SyreLia.x86.net48";
    /// <summary>The internal name of the assembly.</summary>
    public const string InternalName = "SyreLia";
    /// <summary>The title of this file.</summary>
    public const string Description = "Manager for other apps";
    /// <summary>The globally unique identifier for the product.</summary>
    public const string Guid = "61fa6b31-2267-4735-a107-d7776538d4fa";
    /// <summary>The version number for this assembly.</summary>
    public const string Version = "25.02.02";
    /// <summary>The version number for this product.</summary>
    public const string InformationalVersion = "25.02.02";
    /// <summary>The SemVer 2.0 compliant Version based on current branch</summary>
    public const string Semver = "25.02.02+Branch.main.Sha.b84cd5042ed2c234485212b6440d5bb975cc947c";
  }
}
