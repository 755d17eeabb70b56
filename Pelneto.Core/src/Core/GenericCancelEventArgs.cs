namespace Pelneto.Core
{
  /// <summary>
  /// Event arguments that carry one string and let a handler cancel what the sender is about to do.
  /// </summary>
  public class GenericCancelEventArgs : GenericEventArgs
  {
    public GenericCancelEventArgs(string value) : base(value)
    {
    }

    public bool Cancel { get; set; }
  }
}
