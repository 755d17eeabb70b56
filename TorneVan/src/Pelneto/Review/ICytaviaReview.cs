namespace Pelneto.Review
{
    /// <summary>
    /// Base of CytaviaReview; no caller uses it through this interface.
    /// </summary>
    public interface ICytaviaReview
    {
    }
}
