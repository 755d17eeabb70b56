/*
 * Identity verifier placed in the mutual-certificate binding's client settings. CheckAccess
 * returns true for every identity and context, while TryGetIdentity defers to the framework's
 * default verifier to derive the expected identity from the endpoint address.
 */
using System.IdentityModel.Policy;
using System.ServiceModel;
using System.ServiceModel.Security;


namespace Pelneto.Cezih
{
    internal class CustomIdentitiyVerifier : IdentityVerifier
    {
        public override bool CheckAccess(EndpointIdentity identity, AuthorizationContext authContext)
        {
            return true;
        }

        public override bool TryGetIdentity(EndpointAddress reference, out EndpointIdentity identity)
        {
            return IdentityVerifier.CreateDefault().TryGetIdentity(reference, out identity);
        }
    }
}
