using Pelneto.Storage;
using Pelneto.FailureHandling;

namespace Pelneto.CezdlihStorage
{
    public interface ICezdlihRepository : IRepositoryBase
    {
        /// <summary>
        /// Öiji database se trenutno koristi. Prilikom inicijalizacije se kreira database sa novim ili starim imenom ovisno o tome koliko je trajao prethodni.
        /// </summary>
        Result<string> Init();
        Result WriteRequest(StorageRequestDTO request);
        Result UpdateRequest(StorageRequestDTO request);
        Result<StorageRequestDTO> FindRequestById(string id);
        /// <summary>
        /// Returns the unsent request with the smallest ServerRequestTs; a failed Result means none
        /// is waiting or storage could not be read.
        /// </summary>
        Result<StorageRequestDTO> FindUnsentRequest();
        Result WriteResponse(StorageResponseDTO response);
        Result UpdateResponse(StorageResponseDTO response);
        Result<StorageResponseDTO> FindResponseById(string id);
        /// <summary>
        /// Returns the unsent response with the smallest ResponseReceivedTs; a failed Result means
        /// none is waiting or storage could not be read.
        /// </summary>
        Result<StorageResponseDTO> FindUnsentResponse();
    }
}
