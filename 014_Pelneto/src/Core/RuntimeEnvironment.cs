namespace Pelneto.Core
{
    /// <summary>
    /// None is 0; production and certification follow.
    /// </summary>
    public enum RuntimeEnvironment
    {
        None,
        production,
        certification
    }
}
