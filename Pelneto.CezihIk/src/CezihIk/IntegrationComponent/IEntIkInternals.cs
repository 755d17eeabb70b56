/*
 * Exposes an integration component's IHCAgent, read-only, to code that needs it directly.
 */
using com.ericsson.healthcare;

namespace CezihIk.IntegrationComponent
{
  public interface IEntIkInternals
  {
    IHCAgent InternalHCAgent { get; }
  }
}
