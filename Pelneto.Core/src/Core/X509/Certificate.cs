/*
 * Looks up, installs and removes X509 certificates in the system certificate stores, reporting
 * failures as Result values carrying a context string. Thin public wrappers fix the store name and
 * location. The by-name lookups build a Find delegate and pass it to the private GetFromStore,
 * which opens the store, runs the delegate and picks one certificate. It can limit that pick to
 * certificates within their dates that have a private key. Install reads a certificate file,
 * checks the store by serial number and adds the certificate when it is absent. UnInstall removes
 * the first certificate with a given serial number.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Pelneto.FailureHandling;
using Pelneto.Log;
using static Pelneto.FailureHandling.Result;

namespace Pelneto.Core.X509
{
	public class Certificate : ICertificateAdvanced
	{
		public Result<X509Certificate2> GetX509Certificate2FromStore(string certSubject, string certSerialNo)
		{
			// Searches the current user's Root store and requires both the subject and the serial
			// number to match exactly.
			return GetFromStore(certSubject, certSerialNo, StoreName.Root, StoreLocation.CurrentUser);
		}

		/// <summary>
		/// Uses the same exact subject-and-serial match, but in the current user's My (personal)
		/// store.
		/// </summary>
		public Result<X509Certificate2> GetCertFromMyStore(string certSubject, string certSerialNo)
		{
			return GetFromStore(certSubject, certSerialNo, StoreName.My, StoreLocation.CurrentUser);
		}

		public Result<X509Certificate2> GetFromStoreByDN(string distinguishedName)
		{
			// Relies on the callee's defaults: current user, Root store, first match, no date or
			// key filter.
			return GetFromStoreByDistinguishedName(distinguishedName);
		}

		public Result<X509Certificate2> GetFromStoreBySerialNo(string serialNumber)
		{
			// Passes the Root store explicitly, overriding the callee's My default.
			return GetFromStoreBySerialNumber(serialNumber, StoreName.Root);
		}

		public Result<X509Certificate2> GetCertFromStoreByCardMbo(string cardMbo)
		{
			// Searches the current user's My store by subject name and takes the first hit, with
			// no date or key filter.
			return GetFromStoreBySubjectName(cardMbo, StoreName.My);
		}

		public Result<int> GetCertCountInLocalMachine(string serialNumber, bool validOnly = false)
		{
			// Counts in the LocalMachine Root store. With validOnly set, Find counts only
			// certificates that pass chain validation.
			return GetCertCount(serialNumber, StoreName.Root, StoreLocation.LocalMachine, validOnly);
		}

		/// <summary>
		/// Chooses the key accessor from the public key algorithm reported by
		/// PrivateKey.GetPrivateKeyType. An unrecognised algorithm gives false, and so does any
		/// exception thrown while the key is read.
		/// </summary>
		public static bool HasPrivateKey(X509Certificate2 cert)
		{
			PrivateKeyType pkt = PrivateKey.GetPrivateKeyType(cert);

			try
			{
				switch (pkt)
				{
					case PrivateKeyType.RSA:
						{
							RSA key = RSACertificateExtensions.GetRSAPrivateKey(cert);
							return key != null;
						}
					case PrivateKeyType.DSA:
						{
							DSA key = DSACertificateExtensions.GetDSAPrivateKey(cert);
							return key != null;
						}
					case PrivateKeyType.ECDSA:
						{
							ECDsa key = ECDsaCertificateExtensions.GetECDsaPrivateKey(cert);
							return key != null;
						}
				}
			}
			catch (Exception)
			{
				return false;
			}

			return false;
		}

		/// <summary>
		/// A null key, meaning the certificate carries no DSA private key, and any exception both
		/// become a failure whose message starts with the method name. The RSA and ECDsa methods
		/// below follow the same pattern.
		/// </summary>
		public static Result<DSA> GetDSAPrivateKey(X509Certificate2 cert)
		{
			try
			{
				DSA privateKey = DSACertificateExtensions.GetDSAPrivateKey(cert);

				if (privateKey != null)
				{
					return Ok(privateKey);
				}

				return Fail<DSA>("GetDSAPrivateKey PrivateKey is null");
			}
			catch (Exception ex)
			{
				return Fail<DSA>("GetDSAPrivateKey " + ex.Message);
			}
		}

		/// <summary>
		/// Same pattern as the DSA method, for RSA keys.
		/// </summary>
		public static Result<RSA> GetRSAPrivateKey(X509Certificate2 cert)
		{
			try
			{
				RSA privateKey = RSACertificateExtensions.GetRSAPrivateKey(cert);

				if (privateKey != null)
				{
					return Ok(privateKey);
				}

				return Fail<RSA>("GetRSAPrivateKey PrivateKey is null");
			}
			catch (Exception ex)
			{
				return Fail<RSA>("GetRSAPrivateKey " + ex.Message);
			}
		}

		/// <summary>
		/// Same pattern as the DSA method, for ECDsa keys.
		/// </summary>
		public static Result<ECDsa> GetECDsaPrivateKey(X509Certificate2 cert)
		{
			try
			{
				ECDsa privateKey = ECDsaCertificateExtensions.GetECDsaPrivateKey(cert);

				if (privateKey != null)
				{
					return Ok(privateKey);
				}

				return Fail<ECDsa>("GetECDsaPrivateKey PrivateKey is null");
			}
			catch (Exception ex)
			{
				return Fail<ECDsa>("GetECDsaPrivateKey " + ex.Message);
			}
		}

		/// <summary>
		/// Finds candidates by serial number, then keeps one only if its Subject string and
		/// SerialNumber both equal the arguments. The == comparison is exact and case-sensitive, so
		/// the subject must be written in the form X509Certificate2.Subject produces, such as
		/// "CN=Name, O=Org".
		/// </summary>
		public Result<X509Certificate2> GetFromStore(string subject, string serialNumber, StoreName storeName = StoreName.Root, StoreLocation storeLocation = StoreLocation.CurrentUser)
		{
			string op = $"{nameof(Certificate)}.{nameof(GetFromStore)} storeLocation={storeLocation} subject='{subject}', serialNumber='{serialNumber}'";

			X509Certificate2 certificate = null;

			using (X509Store store = new X509Store(storeName, storeLocation))
			{
				try
				{
					// OpenExistingOnly makes Open fail instead of creating a missing store. That
					// CryptographicException becomes a failure prefixed with op.
					store.Open(OpenFlags.OpenExistingOnly);

					X509Certificate2Collection certCollection = store.Certificates.Find(X509FindType.FindBySerialNumber, serialNumber, false);

					// One hit and several hits are filtered the same way. With several hits, the
					// first certificate that passes the subject and serial check wins.
					if (certCollection.Count == 1)
					{
						X509Certificate2 cert = certCollection[0];
						// cert.SerialNumber nezavisan od subject i moze se npr. sa jedne vrijednosti koristiti za razlicite subjecte
						if (cert.Subject == subject && cert.SerialNumber == serialNumber)
						{
							certificate = cert;
						}
					}
					else if (certCollection.Count > 0)
					{
						foreach (X509Certificate2 cert in certCollection)
						{
							// cert.SerialNumber nezavisan od subject i moze se npr. sa jedne vrijednosti koristiti za razlicite subjecte
							if (cert.Subject == subject && cert.SerialNumber == serialNumber)
							{
								certificate = cert;
								break;
							}
						}
					}
				}
				catch (CryptographicException ex)
				{
					var e = op + " " + ex.Message;

					return Fail<X509Certificate2>(e);
				}
			}

			// This is reached both when Find returned nothing and when no hit had the exact
			// subject; the message is the same in both cases.
			if (certificate == null)
			{
				var s = op + " Certifikat ne postoji";

				return Fail<X509Certificate2>(s);
			}

			return Ok(certificate);
		}
		/// <summary>
		/// Dohvaća korisnički certifikat ovisno o predanim parametrima.
		/// </summary>
		/// <param name="distinguishedName">Pod kojim imenom<br />
		/// tj. <seealso cref="X509Certificate2.IssuerName"/> "geter"</param>
		/// <param name="storeName">koji store <seealso cref="StoreName"/></param>
		/// <param name="storeLocation">koja lokacija <seealso cref="StoreLocation"/> (trenutni korisnik ili lokalno računalo)</param>
		/// <param name="returnsOnlyValid">koji vraća samo avalidne (ne istekle)</param>
		/// <param name="currentDateTime">trenutni datum i čas</param>
		/// <returns>result</returns>
		public Result<X509Certificate2> GetFromStoreByDistinguishedName(string distinguishedName, StoreName storeName = StoreName.Root, StoreLocation storeLocation = StoreLocation.CurrentUser, bool returnsOnlyValid = false, DateTimeOffset currentDateTime = new DateTimeOffset())
		{
			// The op string records the search inputs so that every failure message shows which
			// lookup failed.
			string op = $"{nameof(Certificate)}.{nameof(GetFromStoreByDistinguishedName)} storeName={storeName} storeLocation={storeLocation} distinguishedName='{distinguishedName}'";

			if (String.IsNullOrWhiteSpace(distinguishedName))
			{
				return Fail<X509Certificate2>(op + " distinguishedName je prazan ?!");
			}

			// Find matches on the issuer's distinguished name, not the subject's, so any
			// certificate issued under that name is a candidate. The private GetFromStore then
			// makes the choice.
			return GetFromStore(store => store.Certificates.Find(X509FindType.FindByIssuerDistinguishedName, distinguishedName, false), storeName, storeLocation, op, returnsOnlyValid, currentDateTime);
		}
		/// <summary>
		/// Dohvaća korisnički certifikat ovisno o predanim parametrima.
		/// </summary>
		/// <param name="serialNumber">serial broj</param>
		/// <param name="storeName">koji store <seealso cref="StoreName"/></param>
		/// <param name="storeLocation">koja lokacija <seealso cref="StoreLocation"/> (trenutni korisnik ili lokalno računalo)</param>
		/// <param name="returnsOnlyValid">koji vraća samo avalidne (ne istekle)</param>
		/// <param name="currentDateTime">trenutni datum i čas</param>
		/// <returns>result</returns>
		public Result<X509Certificate2> GetFromStoreBySerialNumber(string serialNumber, StoreName storeName = StoreName.My, StoreLocation storeLocation = StoreLocation.CurrentUser, bool returnsOnlyValid = false, DateTimeOffset currentDateTime = new DateTimeOffset())
		{
			string op = $"{nameof(Certificate)}.{nameof(GetFromStoreBySerialNumber)} storeName={storeName} storeLocation={storeLocation} serialNumber='{serialNumber}'";

			if (String.IsNullOrWhiteSpace(serialNumber))
			{
				return Fail<X509Certificate2>(op + " serialNumber je prazan ?!");
			}

			// Any certificate whose serial number equals the argument is a candidate. Selection
			// and the optional validity filter happen in the private GetFromStore.
			return GetFromStore(store => store.Certificates.Find(X509FindType.FindBySerialNumber, serialNumber, false), storeName, storeLocation, op, returnsOnlyValid, currentDateTime);
		}
		/// <summary>
		/// Dohvaća korisnički certifikat ovisno o predanim parametrima.
		/// </summary>
		/// <param name="subjectName">broj mobilne iskaznice</param>
		/// <param name="storeName">koji store <seealso cref="StoreName"/></param>
		/// <param name="storeLocation">koja lokacija <seealso cref="StoreLocation"/> (trenutni korisnik ili lokalno računalo)</param>
		/// <param name="returnsOnlyValid">koji vraća samo avalidne (ne istekle)</param>
		/// <param name="currentDateTime">trenutni datum i čas</param>
		/// <param name="ou">Organizational Unit u <seealso cref="X509Certificate2.Subject"/>, na primjer TEST</param>
		/// <returns>result<br />
		/// Find only certificates. Not "Revoked", "Invalid", "Expired", or "NotYetValid"
		/// Return X509 certificate. Not the certificate chain
		/// </returns>
		public Result<X509Certificate2> GetFromStoreBySubjectName(string subjectName, StoreName storeName = StoreName.My, StoreLocation storeLocation = StoreLocation.CurrentUser, bool returnsOnlyValid = false, DateTimeOffset currentDateTime = new DateTimeOffset(), string ou = null)
		{
			string op = $"{nameof(Certificate)}.{nameof(GetFromStoreBySubjectName)} storeName={storeName} storeLocation={storeLocation} subjectName='{subjectName}'";

			if (String.IsNullOrWhiteSpace(subjectName))
			{
				return Fail<X509Certificate2>(op + " subjectName je prazan ?!");
			}

			// With ou given, the subject-name hits are narrowed to those whose full Subject
			// contains ou as a plain case-sensitive substring. For example, "TEST" also keeps a
			// subject holding "OU=TESTING" or "CN=TESTER".
			if (!String.IsNullOrWhiteSpace(ou))
			{
				return GetFromStore(store =>
				{
					X509Certificate2Collection filtered = new X509Certificate2Collection();

					foreach (X509Certificate2 cert in store.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false))
					{
						if (cert.Subject.Contains(ou))
						{
							filtered.Add(cert);
						}
					}

					return filtered;
				}, storeName, storeLocation, op, returnsOnlyValid, currentDateTime);
			}

			// Without ou, every certificate that Find returns for the subject text is a candidate.
			return GetFromStore(store => store.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false), storeName, storeLocation, op, returnsOnlyValid, currentDateTime);
		}

		/// <summary>
		/// Shared selector: getFromStoreFunc decides the candidates and runs inside the try, so its
		/// CryptographicExceptions become failures like those from Open.
		/// </summary>
		private static Result<X509Certificate2> GetFromStore(Func<X509Store, X509Certificate2Collection> getFromStoreFunc, StoreName storeName, StoreLocation storeLocation, string op, bool returnsOnlyValid = false, DateTimeOffset currentDateTime = new DateTimeOffset())
		{
			X509Certificate2 certificate = null;

			// The parameter's default value stands for the local current time. Callers can still
			// pass an explicit instant to judge validity against.
			if (currentDateTime == default)
			{
				currentDateTime = DateTimeOffset.Now;
			}

			using (X509Store store = new X509Store(storeName, storeLocation))
			{
				try
				{
					store.Open(OpenFlags.OpenExistingOnly);

					X509Certificate2Collection certCollection = getFromStoreFunc(store);

					if (certCollection.Count > 0)
					{
						// https://docs.microsoft.com/en-us/dotnet/api/system.security.cryptography.x509certificates.x509findtype?view=netframework-4.8#System_Security_Cryptography_X509Certificates_X509FindType_FindBySubjectName
						// Find only certificates.
						// Not "Revoked", "Invalid", "Expired", or "NotYetValid"
						if (returnsOnlyValid)
						{
							// Now I've got all certificates in the collection.
							// Now I search for a match!!!
							foreach (X509Certificate2 cert in certCollection)
							{
								// NotAfter and NotBefore are local DateTime values, compared with
								// currentDateTime through the implicit DateTime-to-DateTimeOffset
								// conversion.
								DateTime na = cert.NotAfter;
								if (na < currentDateTime) // expired
								{
									continue;
								}
								if (cert.NotBefore > currentDateTime) // notyetvalid
								{
									continue;
								}
								// Among certificates within their dates and holding a private key,
								// the one that expires last wins. With candidates expiring in one
								// and in three years, the three-year one is returned whatever
								// their order. On a tie the earlier one is kept, because a later
								// expiry is required to replace it.
								if (certificate == null)
								{
									if (HasPrivateKey(cert))
									{
										certificate = cert;
									}
								}
								else if (certificate.NotAfter < na && HasPrivateKey(cert)) // Select certificate with the farthest expiration date.
								{
									certificate = cert;
								}
							}
						}
						else
						{
							// Without the filter, the first certificate in the collection is
							// returned, whatever its dates or key.
							certificate = certCollection[0];
						}
					}
				}
				catch (CryptographicException ex)
				{
					var s = op + ": " + ex.Message;

					return Fail<X509Certificate2>(s);
				}
			}

			// This covers an empty candidate list and, when filtering, candidates that were all
			// expired, not yet valid or without a private key.
			if (certificate == null)
			{
				var s = op + " ne postoji valjani certifikat";

				return Fail<X509Certificate2>(s);
			}

			return Ok(certificate);
		}

		/// <summary>
		/// If the file cannot be read, no store is touched. Finding an existing certificate with
		/// the same serial number and adding a new one both end in Ok.
		/// </summary>
		public Result Install(string certFileName, string certPassword = "", StoreName storeName = StoreName.Root, StoreLocation storeLocation = StoreLocation.CurrentUser, ILogger logger = null)
		{
			string op = $"{nameof(Certificate)}.{nameof(Install)} storeName={storeName} storeLocation={storeLocation} fileName='{certFileName}'";
			if (String.IsNullOrWhiteSpace(certFileName))
			{
				return Fail<int>(op + " fileName je prazan ?!");
			}

			try
			{
				// GetFromFile loads with the UserKeySet, Exportable and PersistKeySet flags, so an
				// included private key is stored in the user's key storage and can be exported
				// again.
				Result<X509Certificate2> fc = GetFromFile(certFileName, certPassword);
				if (fc.Failure)
				{
					return Fail(fc.Error);
				}
				using (X509Certificate2 cert = fc.Value)
				{
					string serialNumber = cert.SerialNumber;
					// A failed count is only logged. Installation then goes on to open the store
					// for writing, which reports its own error if it fails.
					Result<int> cr = GetCertCount(serialNumber, storeName, storeLocation);
					if (cr.Success)
					{
						if (cr.Value > 0)
						{
							logger?.LogDebug(op + " certifikat " + serialNumber + " je ranije instaliran");

							return Ok();
						}

						logger?.LogDebug2(op + " certifikat " + serialNumber + " ne postoji");
					}
					else
					{
						logger?.LogDebug($"{op} {cr.Error}");
					}

					using (X509Store store = new X509Store(storeName, storeLocation))
					{
						try
						{
							// ReadWrite is needed for Add, and OpenExistingOnly stops a missing
							// store from being created.
							store.Open(OpenFlags.ReadWrite | OpenFlags.OpenExistingOnly);

							// The serial number is checked again on the writable handle, so the
							// add is skipped when a certificate with that serial is already
							// present.
							if (store.Certificates.Find(X509FindType.FindBySerialNumber, serialNumber, false).Count == 0)
							{
								store.Add(cert);

								logger?.LogInfo(op + " instaliran je certifikat " + serialNumber);
							}
							else
							{
								logger?.LogDebug(op + " certifikat " + serialNumber + " je ranije instaliran");
							}
						}
						catch (CryptographicException ex)
						{
							return Fail(op + ": " + ex.Message);
						}
					}
				}
			}
			catch (Exception e)
			{
				// The outer handler turns anything not caught inside the store block, such as an
				// error while counting, into a failure carrying op.
				return Fail(op + ": " + e.Message);
			}

			return Ok();
		}

		/// <summary>
		/// Defaults to LocalMachine Root, whereas most lookups here default to CurrentUser. Any
		/// exception, including a store that cannot be opened, becomes a failure.
		/// </summary>
		public Result<int> GetCertCount(string serialNumber, StoreName storeName = StoreName.Root, StoreLocation storeLocation = StoreLocation.LocalMachine, bool validOnly = false)
		{
			string op = $"{nameof(Certificate)}.{nameof(GetCertCount)} storeName={storeName} storeLocation={storeLocation} serialNo='{serialNumber}'";
			if (String.IsNullOrWhiteSpace(serialNumber))
			{
				return Fail<int>(op + " serialNumber je prazan ?!");
			}

			try
			{
				using (X509Store store = new X509Store(storeName, storeLocation))
				{
					store.Open(OpenFlags.OpenExistingOnly);

					return Ok(store.Certificates.Find(X509FindType.FindBySerialNumber, serialNumber, validOnly).Count);
				}
			}
			catch (Exception e)
			{
				return Fail<int>(op + " " + e.Message);
			}
		}

		private Result<X509Certificate2> GetFromFile(string certFileName, string certPassword = "")
		{
			try
			{
				// Any exception from reading or decoding the file becomes a failure that names the
				// file.
				return Ok(new X509Certificate2(certFileName, certPassword, X509KeyStorageFlags.UserKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet));
			}
			catch (Exception e)
			{
				return Fail<X509Certificate2>(nameof(Certificate) + "." + nameof(GetFromFile) + " cannot read X509Certificate2 from fileName='" + certFileName + "' " + e.Message);
			}
		}

		/// <summary>
		/// Only the first certificate with the serial number is removed; others with the same
		/// serial remain. A missing certificate is logged and still reported as Ok.
		/// </summary>
		public Result UnInstall(string serialNumber, StoreName storeName = StoreName.Root, StoreLocation storeLocation = StoreLocation.CurrentUser, ILogger logger = null)
		{
			string op = $"{nameof(Certificate)}.{nameof(UnInstall)} storeName={storeName} storeLocation={storeLocation} serialNo='{serialNumber}'";
			if (String.IsNullOrWhiteSpace(serialNumber))
			{
				return Fail<int>(op + " serialNumber je prazan ?!");
			}

			try
			{
				using (X509Store store = new X509Store(storeName, storeLocation))
				{
					try
					{
						store.Open(OpenFlags.ReadWrite | OpenFlags.OpenExistingOnly);

						X509Certificate2Collection cc = store.Certificates.Find(X509FindType.FindBySerialNumber, serialNumber, false);
						if (cc.Count == 0)
						{
							logger?.LogDebug($"{op} ne postoji certifikat u X509Store {storeName} storeLocation={storeLocation}");
						}
						else
						{
							store.Remove(cc[0]);

							logger?.LogInfo($"{op} brisan certifikat iz X509Store {storeName} storeLocation={storeLocation}");
						}

						return Ok();
					}
					catch (SecurityException ex)
					{
						return Fail(op + ": " + ex.Message);
					}
				}
			}
			catch (Exception e)
			{
				// Exceptions other than SecurityException, such as a CryptographicException from
				// Open, end up in this outer handler.
				return Fail(op + ": " + e.Message);
			}
		}
	}
}
