/*
 * Declares private key algorithm kinds and an empty advanced-certificate contract.
 */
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
  }
}
