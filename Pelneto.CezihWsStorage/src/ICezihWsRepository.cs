/*
 * Contract for the message store: Init must succeed first, then requests and responses are
 * written, updated by Id, fetched by Id, or fetched as the first unsent entry.
 */
using System.Collections.Generic;
using Pelneto.FailureHandling;

namespace Pelneto.CezihWsStorage
{
    public interface ICezihWsRepository
    {
        Result Init();

        Result WriteRequest(Request request);
        Result UpdateRequest(Request request);
        Result<Request> FindRequestById(string id);
        Result<Request> FindUnsentRequest();
        
        Result WriteResponse(Response response);
        Result UpdateResponse(Response response);
        Result<Response> FindResponseById(string id);
        Result<Response> FindUnsentResponse(ICollection<string> passOver = null);
    }
}
