using System;


namespace Pelneto.Extensions
{
  /// <summary>
  /// Argument guards: throws ArgumentNullException when a required value is missing.
  /// </summary>
  public static class Preconditions
  {
    public static T CheckNotNull<T>(this T value, string paramName = null)
    {
      if (value == null) {
        throw new ArgumentNullException(paramName);
      }
      return value;
    }
  }
}
