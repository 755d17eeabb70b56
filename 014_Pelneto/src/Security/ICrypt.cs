namespace Pelneto.Security
{
  public interface ICrypt
  {
    string Encrypt(string originalString);
    string Decrypt(string cryptedString);
    void EncryptToFile(string originalString, string outFilename);
    string DecryptFromFile(string inFilename);
  }
}
