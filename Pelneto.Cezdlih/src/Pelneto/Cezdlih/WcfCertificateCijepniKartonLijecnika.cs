/*
 * Sets the service certificate of a CijepniKartonLijecnika SOAP client by trying a fixed series of
 * lookups in the Root certificate store. SetCertificate runs a thumbprint search first and hands
 * each further attempt to OnFailure as a lambda, in the order thumbprint, subject distinguished
 * name, subject name and issuer name, each in CurrentUser and then LocalMachine. Each private
 * method wraps one SetDefaultCertificate call and turns any exception into a failed Result naming
 * the method and the searched value. The client is changed in place.
 */
using System;
using System.Security.Cryptography.X509Certificates;

using Pelneto.FailureHandling;

using CijepniKartonLijecnikaServiceReference;

namespace Pelneto.Cezdlih;

/// <summary>
/// ceritifikati
/// </summary>
public class WcfCertificateCijepniKartonLijecnika
{
	/// <summary>
	/// Dohvat certifikata
	/// </summary>
	/// <param name="client"></param>
	/// <returns></returns>
	public Result SetCertificate(CEZDLIHWS_CijepniKartonLijecnikaSoapClient client) => SetCertificateByThumbprintFromCurrentUser(client, "1c0bc74ca35f9b8d8d1fd733882f66374cc230c2")
	.OnFailure(() => SetCertificateByThumbprintFromLocalMachine(client, "1c0bc74ca35f9b8d8d1fd733882f66374cc230c2"))
	.OnFailure(() => SetCertificateBySubjectDnFromCurrentUser(client, "O=cezih, C=hr"))
	.OnFailure(() => SetCertificateBySubjectDnFromLocalMachine(client, "O=cezih, C=hr"))
	.OnFailure(() => SetCertificateBySubjectFromCurrentUser(client, "cezih.hr"))
	.OnFailure(() => SetCertificateBySubjectFromLocalMachine(client, "cezih.hr"))
	.OnFailure(() => SetCertificateByIssuerFromCurrentUser(client, "cezih.hr"))
	.OnFailure(() => SetCertificateByIssuerFromLocalMachine(client, "cezih.hr"));


	private Result SetCertificateByThumbprintFromCurrentUser(CEZDLIHWS_CijepniKartonLijecnikaSoapClient client, string thumbprint)
	{
		// A lookup that finds no matching certificate throws from SetDefaultCertificate; the catch
		// takes every exception type, so the caller only gets the failed Result and the exception
		// itself is not kept.
		try
		{
			client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(StoreLocation.CurrentUser, StoreName.Root, X509FindType.FindByThumbprint, thumbprint);
		}
		catch (Exception)
		{
			return Result.Fail($"{nameof(SetCertificateByThumbprintFromCurrentUser)} {nameof(thumbprint)}={thumbprint} PROBLEM");
		}

		return Result.Ok();
	}
	/// <summary>
	/// Same thumbprint search, but in the LocalMachine store, which holds certificates for the
	/// whole machine instead of the running user.
	/// </summary>
	private Result SetCertificateByThumbprintFromLocalMachine(CEZDLIHWS_CijepniKartonLijecnikaSoapClient client, string thumbprint)
	{
		try
		{
			client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(StoreLocation.LocalMachine, StoreName.Root, X509FindType.FindByThumbprint, thumbprint);
		}
		catch (Exception)
		{
			return Result.Fail($"{nameof(SetCertificateByThumbprintFromLocalMachine)} {nameof(thumbprint)}={thumbprint} PROBLEM");
		}

		return Result.Ok();
	}

	/// <summary>
	/// FindBySubjectDistinguishedName compares against the whole subject DN, so the value must
	/// match the certificate's full DN, not just a part of it.
	/// </summary>
	private Result SetCertificateBySubjectDnFromCurrentUser(CEZDLIHWS_CijepniKartonLijecnikaSoapClient client, string subjectDistinguishedName)
	{
		try
		{
			client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(StoreLocation.CurrentUser, StoreName.Root, X509FindType.FindBySubjectDistinguishedName, subjectDistinguishedName);
		}
		catch (Exception)
		{
			return Result.Fail($"{nameof(SetCertificateBySubjectDnFromCurrentUser)} {nameof(subjectDistinguishedName)}={subjectDistinguishedName} PROBLEM");
		}

		return Result.Ok();
	}
	private Result SetCertificateBySubjectDnFromLocalMachine(CEZDLIHWS_CijepniKartonLijecnikaSoapClient client, string subjectDistinguishedName)
	{
		try
		{
			client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(StoreLocation.LocalMachine, StoreName.Root, X509FindType.FindBySubjectDistinguishedName, subjectDistinguishedName);
		}
		catch (Exception)
		{
			return Result.Fail($"{nameof(SetCertificateBySubjectDnFromLocalMachine)} {nameof(subjectDistinguishedName)}={subjectDistinguishedName} PROBLEM");
		}

		return Result.Ok();
	}

	/// <summary>
	/// FindBySubjectName matches when the value appears anywhere in the subject name, so this
	/// search is looser than the DN search and can match more certificates.
	/// </summary>
	private Result SetCertificateBySubjectFromCurrentUser(CEZDLIHWS_CijepniKartonLijecnikaSoapClient client, string subject)
	{
		try
		{
			client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(StoreLocation.CurrentUser, StoreName.Root, X509FindType.FindBySubjectName, subject);
		}
		catch (Exception)
		{
			return Result.Fail($"{nameof(SetCertificateBySubjectFromCurrentUser)} {nameof(subject)}={subject} PROBLEM");
		}

		return Result.Ok();
	}
	private Result SetCertificateBySubjectFromLocalMachine(CEZDLIHWS_CijepniKartonLijecnikaSoapClient client, string subject)
	{
		try
		{
			client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(StoreLocation.LocalMachine, StoreName.Root, X509FindType.FindBySubjectName, subject);
		}
		catch (Exception)
		{
			return Result.Fail($"{nameof(SetCertificateBySubjectFromLocalMachine)} {nameof(subject)}={subject} PROBLEM");
		}

		return Result.Ok();
	}

	/// <summary>
	/// FindByIssuerName also matches on part of the issuer name, so any certificate whose issuer
	/// name contains the value can be chosen.
	/// </summary>
	private Result SetCertificateByIssuerFromCurrentUser(CEZDLIHWS_CijepniKartonLijecnikaSoapClient client, string issuerName)
	{
		try
		{
			client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(StoreLocation.CurrentUser, StoreName.Root, X509FindType.FindByIssuerName, issuerName);
		}
		catch (Exception)
		{
			return Result.Fail($"{nameof(SetCertificateByIssuerFromCurrentUser)} {nameof(issuerName)}={issuerName} PROBLEM");
		}

		return Result.Ok();
	}
	/// <summary>
	/// This is the final lookup handed to OnFailure in SetCertificate.
	/// </summary>
	private Result SetCertificateByIssuerFromLocalMachine(CEZDLIHWS_CijepniKartonLijecnikaSoapClient client, string issuerName)
	{
		try
		{
			client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(StoreLocation.LocalMachine, StoreName.Root, X509FindType.FindByIssuerName, issuerName);
		}
		catch (Exception)
		{
			return Result.Fail($"{nameof(SetCertificateByIssuerFromLocalMachine)} {nameof(issuerName)}={issuerName} PROBLEM");
		}

		return Result.Ok();
	}
}
