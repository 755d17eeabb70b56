namespace Pelneto.Core
{
    /// <summary>
    /// Lower-case names are the text form of each asset type, so renaming one changes that text.
    /// Synonyms used by SyreLia (AssetManager: SmartCard/CarAccessCard key the per-card cache,
    /// CommonAccessCardTemplate = CA templates cached per server) share the value of the
    /// lower-case name and are ordered so that Enum.ToString() still returns the lower-case text.
    /// </summary>
    public enum AssetType
    {
        None = unknown,
        Default = unknown,
        unknown = 0,
        CommonAccessCardTemplate = ca,
        ca = 11,
        Certificate = ca,
        cert = 101,
        rmq_certificate = cert,
        CarAccessCard = cert,
        dl3 = 202,
        SmartCard = dl3,

        // odgovori AssetStore-a koji nisu vezani uz karticu
        Info = 301,
        Processes = 302
    }
}
