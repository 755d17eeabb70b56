namespace Pelneto.Security
{
  /// <summary>
  /// Encrypts text into a file that carries its own key, and reads it back.
  /// </summary>
  public interface ICrypt2
  {
    void EncryptToFile(string originalString, string outFilename, int minFileSize = 2 * 1024, int keySize = 256);
    string DecryptFromFile(string inFilename);
  }
}
