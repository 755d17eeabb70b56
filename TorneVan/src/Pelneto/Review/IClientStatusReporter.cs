namespace Pelneto.Review
{
    /// <summary>
    /// Base of ClientStatusReporter; no caller uses it through this interface.
    /// </summary>
    public interface IClientStatusReporter
    {
    }
}
