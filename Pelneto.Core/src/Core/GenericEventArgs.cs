using System;


namespace Pelneto.Core
{
  /// <summary>
  /// Event arguments that carry one string.
  /// </summary>
  public class GenericEventArgs : EventArgs
  {
    public GenericEventArgs(string value)
    {
      Value = value;
    }

    public string Value { get; }
  }
}
