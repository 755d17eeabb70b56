namespace Pelneto.Util
{
  /// <summary>
  /// The machine field of a PE header, as DllHelper reads it.
  /// </summary>
  public enum MachineType : ushort
  {
    IMAGE_FILE_MACHINE_UNKNOWN = 0,
    IMAGE_FILE_MACHINE_I386 = 0x14c,
    IMAGE_FILE_MACHINE_IA64 = 0x200,
    IMAGE_FILE_MACHINE_AMD64 = 0x8664
  }
}
