/*
 * Contracts for asset checks: IAssetManager answers one refresh request with an AssetStoreResult.
 * IAssetStoreProxy exposes an ALM address and version, lists asset info for a card and server,
 * confirms an asset, downloads it into a local folder, and checks a local file against an expected
 * size and hashes.
 */
using Pelneto.Core;
using Pelneto.Hash;
using SyreLia.Infrastructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreLia.Assets
{
    /// <summary>What an asset check ended with (AssetManager).</summary>
    public enum AssetStoreResult
    {
        ok,
        set_new,
        local_exists,
        cancelled,
        info_missing,
        do_not_exists,
        download_error,
        exception,
        unknown
    }

    public interface IAssetManager
    {
        Task<AssetStoreResult> IsAssetOkAsync(AssetRefreshRequest request, string programName);
    }

    public interface IAssetStoreProxy : System.IDisposable
    {
        System.Uri AlmUri { get; }
        string AlmVersion { get; }
        Task<Dictionary<string, AssetInfoDTO>> GetAssetsInfoAsync(AssetType assetType, string cardId, string server, string assetName);
        Task<CytaviaExitStatus> SendAssetOkAsync(AssetInfoDTO asset, string cardId, string server);
        Task<CytaviaExitStatus> DownloadAsync(AssetInfoDTO asset, string cardId, string server, string localFolder);
        CytaviaExitStatus CheckLocalFile(string localFileName, long expectedSize, Dictionary<HashType, string> expectedHashes);
    }
}
