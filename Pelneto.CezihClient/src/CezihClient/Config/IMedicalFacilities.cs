/*
 * Declares lookup of organization configuration by facility identifier, plus access to the first
 * one.
 */
using CezihContracts.EntIk;

namespace CezihClient.Config;
public interface IMedicalFacilities
{
    IOrganizationConfig GetOrganization(string mfId);
    IOrganizationConfig GetFirst();
}
