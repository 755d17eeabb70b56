namespace Pelneto.Core.Update
{
  /// <summary>
  /// What the updater does before a new version runs; written as "Copy(*.ini)".
  /// </summary>
  public enum BeforeRunRequestAction
  {
    Unknown,
    Copy,
    CopyDatafiles
  }
}
