using System.Collections.Generic;
using System.Threading.Tasks;


namespace Pelneto.Support
{
  public interface ICytaviaSupportSender
  {
    Task<bool> Send2CytaviaSupportAsync(string description, string msg1 = "", string msg2 = "", string msg3 = "", Dictionary<string, string> postPayload = null);
    void SetDefaultMsg(string msg1 = "", string msg2 = "", string msg3 = "");
    void SetDefaultAdditionalReporterParameters(Dictionary<string, string> additionalReporterParameters);
  }
}
