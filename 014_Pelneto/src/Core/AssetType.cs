namespace Pelneto.Core
{
    /// <summary>
    /// Lower-case names are the text form of each asset type, so renaming one changes that text.
    /// </summary>
    public enum AssetType
    {
        unknown = 0,
        ca = 11,
        cert = 101,
        dl3 = 202
    }
}
