namespace Pelneto.Tpl
{
  /// <summary>
  /// An empty value for a TaskCompletionSource that carries no result.
  /// </summary>
  public struct NullStruct
  {
  }
}
