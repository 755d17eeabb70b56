using System.Security.Cryptography.X509Certificates;
using Pelneto.FailureHandling;


namespace Pelneto.Core.X509
{
  public enum PrivateKeyType
  {
    None,
    RSA,
    DSA,
    ECDSA
  }


  public interface ICertificateAdvanced
  {
    Result<X509Certificate2> GetFromStoreBySerialNumber(string serialNumber, StoreName storeName = StoreName.My, StoreLocation storeLocation = StoreLocation.CurrentUser, bool returnsOnlyValid = false, System.DateTimeOffset currentDateTime = new System.DateTimeOffset());
  }
}
