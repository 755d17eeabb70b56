/*
 * Classifies a certificate's public key algorithm by its object identifier and wraps the
 * framework's per-algorithm private-key accessors in Result values. Certificate.HasPrivateKey uses
 * GetPrivateKeyType to decide which accessor applies.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Pelneto.FailureHandling;
using static Pelneto.FailureHandling.Result;

namespace Pelneto.Core.X509
{
	/// <summary>
	/// https://github.com/dotnet/corefx/tree/master/src/System.Security.Cryptography.X509Certificates/src/System/Security/Cryptography/X509Certificates
	/// https://github.com/dotnet/corefx/blob/master/src/System.Security.Cryptography.X509Certificates/src/System/Security/Cryptography/X509Certificates/PublicKey.cs
	/// antitity iz
	/// https://github.com/dotnet/corefx/tree/master/src/System.Security.Cryptography.Algorithms/src/System/Security/Cryptography/X509Certificates
	/// 
	/// RSACertificateExtensions.cs
	/// DSACertificateExtensions.cs
	/// ECDsaCertificateExtensions.cs
	/// 
	/// </summary>
	public static class PrivateKey
	{
		/// <summary>
		/// These are the standard object identifiers for the rsaEncryption, id-dsa and
		/// id-ecPublicKey algorithms, compared with PublicKey.Oid.Value.
		/// </summary>
		public const string RSA = "1.2.840.113549.1.1.1";
		public const string DSA = "1.2.840.10040.4.1";
		public const string ECC = "1.2.840.10045.2.1";

		public static PrivateKeyType GetPrivateKeyType(X509Certificate2 cert)
		{
			// A null certificate or a missing public key is not handled here, and the caller sees
			// the resulting exception.
			switch (cert.PublicKey.Oid.Value)
			{
				case RSA:
					return PrivateKeyType.RSA;
				case DSA:
					return PrivateKeyType.DSA;
				case ECC:
					return PrivateKeyType.ECDSA;
			}

			// Any other algorithm, for example an Ed25519 key, maps to None.
			return PrivateKeyType.None;
		}

		// https://github.com/dotnet/corefx/blob/master/src/System.Security.Cryptography.Algorithms/src/System/Security/Cryptography/X509Certificates/RSACertificateExtensions.cs
		public static Result<RSA> GetRSAPrivateKey(X509Certificate2 cert)
		{
			try
			{
				// Unlike Certificate.GetRSAPrivateKey, a missing private key comes back as Ok with
				// a null Value, so callers must check Value as well as Success.
				return Ok(RSACertificateExtensions.GetRSAPrivateKey(cert));
			}
			catch (Exception ex)
			{
				return Fail<RSA>(ex.Message);
			}
		}

		// https://github.com/dotnet/corefx/blob/master/src/System.Security.Cryptography.Algorithms/src/System/Security/Cryptography/X509Certificates/DSACertificateExtensions.cs
		public static Result<DSA> GetDSAPrivateKey(X509Certificate2 cert)
		{
			try
			{
				// As with RSA, only exceptions become failures, and their message is the exception
				// text alone.
				return Ok(DSACertificateExtensions.GetDSAPrivateKey(cert));
			}
			catch (Exception ex)
			{
				return Fail<DSA>(ex.Message);
			}
		}
		// https://github.com/dotnet/corefx/blob/master/src/System.Security.Cryptography.Algorithms/src/System/Security/Cryptography/X509Certificates/ECDsaCertificateExtensions.cs
		public static Result<ECDsa> GetECDSAPrivateKey(X509Certificate2 cert)
		{
			try
			{
				// Same as the DSA method, for ECDsa keys: a null key is returned as Ok, and an
				// exception's message becomes the failure text.
				return Ok(ECDsaCertificateExtensions.GetECDsaPrivateKey(cert));
			}
			catch (Exception ex)
			{
				return Fail<ECDsa>(ex.Message);
			}
		}
	}
}
