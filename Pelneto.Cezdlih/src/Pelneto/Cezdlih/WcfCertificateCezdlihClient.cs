/*
 * Sets the default service certificate on a SOAP client's credentials by searching the Root
 * certificate store with looser and looser criteria, chaining the lookups through OnFailure from
 * the most specific criterion to the broadest. SetCertificate is the only public entry point; each
 * private helper performs one store lookup and reports its outcome as a Result instead of letting
 * the exception escape. Each criterion is tried first in the current user's store and then in the
 * machine store.
 */
using System;
using System.ServiceModel.Security;
using Pelneto.CezihContracts;
using Pelneto.FailureHandling;
using CezdlihServiceReference;
using ClientCredentials = System.ServiceModel.Description.ClientCredentials;

namespace Pelneto.Cezdlih;

/// <summary>
/// Holds no fields; it only changes the credentials of the client passed in, so one instance can be
/// used for any number of clients.
/// </summary>
public class WcfCertificateCezdlihClient
{
    /// <summary>
    /// The returned Result is whatever the OnFailure chain ends with; each lambda holds the next,
    /// broader lookup, in the order thumbprint, subject distinguished name, subject name, issuer
    /// name.
    /// </summary>
    public Result SetCertificate(CEZDLIHWSSoapClient client)
    {
        // The same fixed thumbprint is used for both stores, so both literals must be changed
        // together if the expected root certificate changes.
        return SetCertificateByThumbprintFromCurrentUser(client,
                "1c0bc74ca35f9b8d8d1fd733882f66374cc230c2")
            .OnFailure(() => SetCertificateByThumbprintFromLocalMachine(
                    client,
                    "1c0bc74ca35f9b8d8d1fd733882f66374cc230c2"))
            .OnFailure(() => SetCertificateBySubjectDnFromCurrentUser(
                    client,
                    "O=cezih, C=hr"))
            .OnFailure(() => SetCertificateBySubjectDnFromLocalMachine(
                    client,
                    "O=cezih, C=hr"))
            .OnFailure(() => SetCertificateBySubjectFromCurrentUser(
                    client,
                    "cezih.hr"))
            .OnFailure(() => SetCertificateBySubjectFromLocalMachine(
                    client,
                    "cezih.hr"))
            .OnFailure(() => SetCertificateByIssuerFromCurrentUser(
                    client,
                    "cezih.hr"))
            .OnFailure(() => SetCertificateByIssuerFromLocalMachine(
                    client,
                    "cezih.hr"));
    }

    /// <summary>
    /// Looks in the current user's Root store by thumbprint; any exception from
    /// SetDefaultCertificate, such as no matching certificate, becomes a failed Result naming the
    /// method and thumbprint.
    /// </summary>
    private Result SetCertificateByThumbprintFromCurrentUser(
        CEZDLIHWSSoapClient client,
        string thumbprint
    )
    {
        try
        {
            // Every helper searches StoreName.Root, so the certificate must be installed among
            // trusted roots rather than in the personal store.
            client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(
                System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser,
                System.Security.Cryptography.X509Certificates.StoreName.Root,
                System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint,
                thumbprint);
            return Result.Ok();
        }
        catch (Exception)
        {
            // The exception itself is discarded, so this message text is the only trace of which
            // lookup failed.
            return Result.Fail($"SetCertificateByThumbprintFromCurrentUser thumbprint={thumbprint} PROBLEM");
        }
    }

    /// <summary>
    /// Same thumbprint lookup as above, but in the local machine's Root store, which is shared by
    /// all accounts on the host.
    /// </summary>
    private Result SetCertificateByThumbprintFromLocalMachine(
        CEZDLIHWSSoapClient client,
        string thumbprint
    )
    {
        try
        {
            client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(
                System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine,
                System.Security.Cryptography.X509Certificates.StoreName.Root,
                System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint,
                thumbprint);
            return Result.Ok();
        }
        catch (Exception)
        {
            return Result.Fail($"SetCertificateByThumbprintFromLocalMachine thumbprint={thumbprint} PROBLEM");
        }
    }

    /// <summary>
    /// Matches on the full subject distinguished name in the current user's Root store.
    /// </summary>
    private Result SetCertificateBySubjectDnFromCurrentUser(
        CEZDLIHWSSoapClient client,
        string subjectDistinguishedName
    )
    {
        try
        {
            client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(
                System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser,
                System.Security.Cryptography.X509Certificates.StoreName.Root,
                System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectDistinguishedName,
                subjectDistinguishedName);
            return Result.Ok();
        }
        catch (Exception)
        {
            return Result.Fail($"SetCertificateBySubjectDnFromCurrentUser subjectDistinguishedName={subjectDistinguishedName} PROBLEM");
        }
    }

    /// <summary>
    /// Distinguished-name lookup in the machine Root store, with the same exception-to-Result
    /// handling as the other helpers.
    /// </summary>
    private Result SetCertificateBySubjectDnFromLocalMachine(
        CEZDLIHWSSoapClient client,
        string subjectDistinguishedName
    )
    {
        try
        {
            client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(
                System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine,
                System.Security.Cryptography.X509Certificates.StoreName.Root,
                System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectDistinguishedName,
                subjectDistinguishedName);
            return Result.Ok();
        }

        catch (Exception)
        {
            return Result.Fail($"SetCertificateBySubjectDnFromLocalMachine subjectDistinguishedName={subjectDistinguishedName} PROBLEM");
        }
    }

    /// <summary>
    /// FindBySubjectName matches a substring of the subject rather than the whole name, so it can
    /// match more certificates than the distinguished-name search.
    /// </summary>
    private Result SetCertificateBySubjectFromCurrentUser(
        CEZDLIHWSSoapClient client,
        string subject)
    {
        try
        {
            client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(
                System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser,
                System.Security.Cryptography.X509Certificates.StoreName.Root,
                System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectName,
                subject);
            return Result.Ok();
        }

        catch (Exception)
        {
            return Result.Fail($"SetCertificateBySubjectFromCurrentUser subject={subject} PROBLEM");
        }
    }

    /// <summary>
    /// Subject-name lookup in the machine Root store, with the same error handling as the other
    /// helpers.
    /// </summary>
    private Result SetCertificateBySubjectFromLocalMachine(
        CEZDLIHWSSoapClient client,
        string subject)
    {
        try
        {
            client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(
                System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine,
                System.Security.Cryptography.X509Certificates.StoreName.Root,
                System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectName,
                subject);
            return Result.Ok();
        }

        catch (Exception)
        {
            return Result.Fail($"SetCertificateBySubjectFromLocalMachine subject={subject} PROBLEM");
        }
    }

    /// <summary>
    /// Matches certificates whose issuer name contains the given text, the broadest criterion in
    /// the chain, in the current user's Root store.
    /// </summary>
    private Result SetCertificateByIssuerFromCurrentUser(
        CEZDLIHWSSoapClient client,
        string issuerName)
    {
        try
        {
            client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(
                System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser,
                System.Security.Cryptography.X509Certificates.StoreName.Root,
                System.Security.Cryptography.X509Certificates.X509FindType.FindByIssuerName,
                issuerName);
            return Result.Ok();
        }
        catch (Exception)
        {
            return Result.Fail($"SetCertificateByIssuerFromCurrentUser issuerName={issuerName} PROBLEM");
        }
    }

    /// <summary>
    /// Issuer-name lookup in the machine Root store; it is the last lambda in the chain built by
    /// SetCertificate.
    /// </summary>
    private Result SetCertificateByIssuerFromLocalMachine(
        CEZDLIHWSSoapClient client,
        string issuerName)
    {
        try
        {
            client.ClientCredentials.ServiceCertificate.SetDefaultCertificate(
                System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine,
                System.Security.Cryptography.X509Certificates.StoreName.Root,
                System.Security.Cryptography.X509Certificates.X509FindType.FindByIssuerName,
                issuerName);
            return Result.Ok();
        }

        catch (Exception)
        {
            return Result.Fail($"SetCertificateByIssuerFromLocalMachine issuerName={issuerName} PROBLEM");
        }
    }
}
