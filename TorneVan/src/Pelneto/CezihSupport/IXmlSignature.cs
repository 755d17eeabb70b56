namespace Pelneto.CezihSupport
{
    /// <summary>
    /// Base of XmlSignature; no caller uses it through this interface.
    /// </summary>
    public interface IXmlSignature
    {
    }
}
