/*
 * Declares the main service contract and its factory. Both are IDisposable, so whoever creates an
 * IEntIk through the factory owns it and disposes it.
 */
using System;
using System.Collections.Generic;
using CezihContracts.Entity;
using CezihContracts.Metadata;
using CezihContracts.MessageCache;
using Pelneto.Core;
using Pelneto.FailureHandling;

namespace CezihContracts.EntIk
{
    public interface
    IEntIk : IDisposable
    {
        string LicenseFor { get; }
        void SetHCAgentMedicalFacility(IMedicalFacility mf);
        void SetHCAgentOrganizationConfiguration(IOrganizationConfig organization);
        void SetHCAgentMedicalTeam(string team);
        /// <summary>
        /// pollServiceType defaults to G1_NMW when the caller omits it.
        /// </summary>
        void SendPollRequest(string applicationInstanceIdentifier, string hcProviderInstanceIdentifier, string hcOrganizationInstanceIdentifier, string pollServiceType = "G1_NMW");
        /// <summary>
        /// Both message queries return dictionaries keyed by string, with one DateTime per entry.
        /// </summary>
        Dictionary<string, DateTime> GetWaitingMessages();
        Dictionary<string, DateTime> GetSentMessagesWoResponse();

        void StartHandlingFailedMessages();
        void StartMessageHandling();
        void StopMessageHandling();
    }

    public interface IEntIkFactory : IDisposable
    {
        IEntIk Create();
    }
}
