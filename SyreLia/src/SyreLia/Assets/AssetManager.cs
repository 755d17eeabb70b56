/*
 * Decides whether the asset a request names is present and valid. It answers from a table of
 * recent results while they are still fresh, and otherwise asks the remote asset store through a
 * proxy. IsAssetOkAsync consults the history through CheckAssetStoreLastResult, rebuilds the proxy
 * when the ALM endpoint changes, fetches the asset list, and passes it to ProcessAssetsAsync,
 * which checks local files by size and SHA-512 and downloads those that fail. Each result returned
 * after the history check is written back through HistorySetResult, keyed by server name for
 * common access card templates and by asset type plus card id otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.CytaviaEvent;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Data;
using Pelneto.Extensions;
using Pelneto.Hash;
using Pelneto.InternalMessages;
using SyreLia.Configuration;
using SyreLia.Infrastructure;
using SyreLia.Services;

namespace SyreLia.Assets
{
  public class AssetManager : IAssetManager, IDisposable
  {
    private readonly CancellationToken _ct;
    private readonly ISyreLiaContext _context;
    private readonly IEventJournal _eventJournal;

    /// <summary>
    /// How long an ok result for smart cards and car access cards is reused, taken from
    /// configuration in milliseconds.
    /// </summary>
    private readonly TimeSpan _assetGeneralValidFor;
    /// <summary>
    /// Fixed five-minute hold applied to every non-ok result, for both histories.
    /// </summary>
    private readonly TimeSpan _assetGeneralInvalidFor;

    // key=asset type, key2=card id, value=AssetStoreLastResult
    private readonly Dictionary<AssetType, Dictionary<string, AssetStoreLastResult>> _historyAssetGeneral;

    /// <summary>
    /// Reuse interval for ok results of common access card templates, which are cached per server
    /// instead of per card.
    /// </summary>
    private readonly TimeSpan _assetCaValidFor;
    // key=server name, value=AssetStoreLastResult
    private readonly Dictionary<string, AssetStoreLastResult> _historyAssetCa;

    /// <summary>
    /// Created on first need and replaced whenever the ALM version or URI differs from the current
    /// ALM proxy.
    /// </summary>
    private IAssetStoreProxy _assetProxy;
    private bool _disposedValue;

    public AssetManager(ISyreLiaContext context, IEventJournal eventJournal, CancellationToken ct)
    {
      Preconditions.CheckNotNull(context, nameof(context));
      Preconditions.CheckNotNull(eventJournal, nameof(eventJournal));

      _context = context;
      _eventJournal = eventJournal;

      _ct = ct;

      // Configuration is read once, so interval changes made later do not reach an existing
      // instance.
      var config = _context.UnlockManagerConfig();

      _assetGeneralValidFor = TimeSpan.FromMilliseconds(config.AssetCheckIntervalMs);
      _assetGeneralInvalidFor = TimeSpan.FromMinutes(5);
      _historyAssetGeneral = new Dictionary<AssetType, Dictionary<string, AssetStoreLastResult>>
      {
        {AssetType.SmartCard, new Dictionary<string, AssetStoreLastResult>()},
        {AssetType.CarAccessCard, new Dictionary<string, AssetStoreLastResult>()}
      };

      _assetCaValidFor = TimeSpan.FromMilliseconds(config.AssetCaCheckIntervalMs);
      _historyAssetCa = new Dictionary<string, AssetStoreLastResult>();
    }

    /// <summary>
    /// Provjera da li se svi potrebni asseti nalaze na lokalnom disku.
    /// Ako ne postoji lokalni asset pokusat će se download ga od udaljene AssetStore usluge.
    /// </summary>
    /// <returns>ako se asset nadje da postoji AssetStoreResult.ok</returns>
    public async Task<AssetStoreResult> IsAssetOkAsync(AssetRefreshRequest request, string programName)
    {
      // A null request returns unknown without touching history.
      if (request == null)
        return AssetStoreResult.unknown;

      // Cancellation is checked only here; once past this point the call runs to the end.
      if (_ct.IsCancellationRequested)
        return AssetStoreResult.cancelled;

      var source = $"{nameof(AssetManager)}.{nameof(IsAssetOkAsync)}";
      var op = $"{source} {programName} assetType={request.AssetType} assetName='{request.AssetName}' (server={request.ServerName}, cardId={request.CardId})";
      // Default returns unknown and is neither cached nor sent to the store.
      if (request.AssetType == AssetType.Default)
        return AssetStoreResult.unknown;

      if (request.AssetType == AssetType.CommonAccessCardTemplate)
      {
        if (_historyAssetCa.TryGetValue(request.ServerName, out var assetStoreLastResult))
        {
          // A cached unknown falls through, so the store is asked again.
          var assetStoreResult = CheckAssetStoreLastResult(assetStoreLastResult, op, _assetCaValidFor, _assetGeneralInvalidFor);
          if (assetStoreResult != AssetStoreResult.unknown)
            return assetStoreResult;
        }
      }
      else
      {
        if (_historyAssetGeneral[request.AssetType].TryGetValue(request.CardId, out var assetStoreLastResult))
        {
          var assetStoreResult = CheckAssetStoreLastResult(assetStoreLastResult, op, _assetGeneralValidFor, _assetGeneralInvalidFor);
          if (assetStoreResult != AssetStoreResult.unknown)
            return assetStoreResult;
        }
      }

      // Recording unknown here means the next call finds no reusable entry and retries at once.
      var almProxy = _context.AlmController.AlmProxy;
      if (almProxy == null)
      {
        _context.Logger.LogError($"{op} AlmConnectionProblem.");
        return HistorySetResult(request, AssetStoreResult.unknown);
      }

      var needsProxyUpdate = _assetProxy == null;
      if (!needsProxyUpdate)
      {
        if (_assetProxy.AlmVersion != almProxy.AlmVersion || _assetProxy.AlmUri != almProxy.AlmUri)
        {
          // The old proxy is disposed before the new one replaces it.
          _assetProxy.GuardedDispose();
          needsProxyUpdate = true;
        }
      }

      if (needsProxyUpdate)
      {
        _context.Logger.LogDebug2($"{op} create new AssetStoreProxy");
        _assetProxy = new AssetStoreProxy(_context.Logger, _context.StationId, _context.MachineGuid, almProxy.AlmUri,
          almProxy.AlmVersion, WebHelper.CreateUserAgent(_context.ApplicationName, _context.ApplicationVersion),
          _context.MainCancellationToken);
      }

      var assetInfos =
        await _assetProxy.GetAssetsInfoAsync(request.AssetType, request.CardId, request.ServerName, request.AssetName).ConfigureAwait(false);

      // A null list is cached as info_missing and so returned from history for the next five
      // minutes.
      if (assetInfos == null)
      {
        _context.Logger.LogError($"{op} asset info nisam dobio.");
        return HistorySetResult(request, AssetStoreResult.info_missing);
      }
      
      // An empty list means the store has no such asset; the ALM report carries the card id, plus
      // name and surname for smart cards.
      if (assetInfos.Count == 0)
      {
        _context.Logger.LogInfo($"{op} asset ne postoji na AssetStore");

        var cjs = "dl3Id=" + request.CardId;
        if (request.AssetType == AssetType.SmartCard)
          cjs += " name=" + request.CardName + " surname=" + request.CardSurname;

        _context.AlmReporter.WriteAlmReport($"asset assetType={request.AssetType} ne postoji",
          AlmCategory.Manager_Asset_Missing, string.Empty, cjs, "", DateTimeOffset.UtcNow,
          new Dictionary<string, string> {{"msgId", $"server={request.ServerName}"}});

        return HistorySetResult(request, AssetStoreResult.do_not_exists);
      }

      var localFolder = _context.DataFolder;
      var set = await ProcessAssetsAsync(assetInfos, localFolder, _assetProxy, request).ConfigureAwait(false);
      // set_new is stored as ok, so later calls within the valid interval report ok, while this
      // caller still sees set_new. With AssetCheckIntervalMs=60000, calls in the next 60 s return
      // ok from history.
      HistorySetResult(request, set == AssetStoreResult.set_new ? AssetStoreResult.ok : set);
      return set;
    }
    

    /// <summary>
    /// Reuses an ok result while it is younger than assetValidFor, and any other result except
    /// unknown until LastCheck plus assetInvalidFor. Unknown is never reused. Example:
    /// download_error recorded at T is returned at T+4 min and gives unknown at T+5 min, which
    /// forces a fresh check. local_exists counts as non-ok here, so it lasts five minutes
    /// regardless of the valid interval.
    /// </summary>
    private AssetStoreResult CheckAssetStoreLastResult(AssetStoreLastResult assetStoreLastResult, string op, TimeSpan assetValidFor, TimeSpan assetInvalidFor)
    {
      if (assetStoreLastResult.Result != AssetStoreResult.unknown)
      {
        if (assetStoreLastResult.Result == AssetStoreResult.ok)
        {
          if (DateTimeOffset.UtcNow - assetStoreLastResult.LastCheck < assetValidFor)
          {
            _context.Logger.LogDebug2($"{op} from history OK (zadnja provjera {assetStoreLastResult.LastCheck})");
            return AssetStoreResult.ok;
          }
        }
        else
        {
          var when = assetStoreLastResult.LastCheck + assetInvalidFor;
          if (DateTimeOffset.UtcNow < when)
          {
            _context.Logger.LogDebug2($"{op} from history INVALID (AssetStoreResult={assetStoreLastResult.Result}, provjera ne prije {when})");
            return assetStoreLastResult.Result;
          }
        }
      }

      return AssetStoreResult.unknown;
    }

    
    /// <summary>
    /// Overwrites any earlier entry for the key with the current UTC time and returns the result so
    /// callers can return it directly.
    /// </summary>
    private AssetStoreResult HistorySetResult(AssetRefreshRequest request, AssetStoreResult result)
    {
      var today = DateTimeOffset.UtcNow;

      if (request.AssetType == AssetType.CommonAccessCardTemplate)
      {
        _historyAssetCa[request.ServerName] = new AssetStoreLastResult(result, today);
      }
      else
      {
        _historyAssetGeneral[request.AssetType][request.CardId] = new AssetStoreLastResult(result, today);
      }

      return result;
    }


    /// <summary>
    /// Walks the asset list and stops at the first entry that is a locally present template, a
    /// cancelled download, a successful download or a failed one. Locally present non-template
    /// entries and entries filtered by name are skipped, and a walk that ends without stopping
    /// gives ok. An empty list never arrives here because the caller handles it.
    /// </summary>
    private async Task<AssetStoreResult> ProcessAssetsAsync(Dictionary<string, AssetInfoDTO> result, string localFolder,
      IAssetStoreProxy assetProxy, AssetRefreshRequest request)
    {
      const string op = nameof(AssetManager) + "." + nameof(ProcessAssetsAsync);

      var start = DateTimeOffset.UtcNow;
      foreach (var pair in result)
      {
        var assetInfo = pair.Value;

        // filter po imenu assethandlera
        if (!string.IsNullOrWhiteSpace(request.AssetName) && !string.IsNullOrWhiteSpace(assetInfo.FileName))
        {
          var assetHandlerLogic = Path.GetFileNameWithoutExtension(request.AssetName);
          var assetFileName = Path.GetFileNameWithoutExtension(assetInfo.FileName);
          if (assetFileName != assetHandlerLogic)
            continue;
        }

        var localFileName = Path.Combine(localFolder, assetInfo.FileName);

        // provjera da li vec postoji
        var expectedSHA = new Dictionary<HashType, string> { { HashType.sha512, assetInfo.FileSha512 } };
        // The local copy counts as valid only if its size and SHA-512 both match the store's
        // values.
        var checkCode = assetProxy.CheckLocalFile(localFileName, assetInfo.FileSize, expectedSHA);
        if (checkCode == CytaviaExitStatus.Success)
        {
          _context.Logger.LogInfo($"{op} local asset postoji (localFileName={localFileName}).");
          // For non-template assets a valid local copy publishes nothing, and the loop moves on to
          // the next entry.
          if (assetInfo.AssetType != AssetType.CommonAccessCardTemplate)
            continue;

          _context.MessageHub.Publish(new AssetRefreshed
          {
            AssetType = request.AssetType,
            CardId = request.CardId,
            ServerName = request.ServerName,
            AssetLocalFileName = localFileName
          });
          // Only templates publish a refresh for an existing local file, so a handler can load it.
          return AssetStoreResult.local_exists;
        }

        // por download
        var exitStatus = await assetProxy.DownloadAsync(assetInfo, request.CardId, request.ServerName, localFolder).ConfigureAwait(false);
        // A cancelled download returns before any event journal entry or ALM report is written.
        if (exitStatus == CytaviaExitStatus.Cancelled)
        {
          _context.Logger.LogDebug2($"{op} asset cancelled (localFileName={localFileName}).");
          return AssetStoreResult.cancelled;
        }

        // Measured from the start of the whole loop, so it includes time spent on earlier entries.
        // The format is days.hours:minutes:seconds.fraction, so 75.5 s gives "00.00:01:15.500000".
        var downloadTime = DateTimeOffset.UtcNow - start;
        var eventType = exitStatus == CytaviaExitStatus.Success ? CytaviaEventType.AssetDownloadSuccess : CytaviaEventType.AssetDownloadError;
        var evnt = new CytaviaEventMessage(_context.CurrentRunId, CytaviaEventCategory.Asset, eventType, DateTimeOffset.UtcNow,
          downloadTime.ToString(@"dd\.hh\:mm\:ss\.ffffff", CultureInfo.InvariantCulture), exitStatus, request.CardId, assetInfo.FileName);
        // Both success and failure are journalled, with the exit status, card id and file name.
        await _eventJournal.AddEventAsync(_context.ApplicationName, _context.ApplicationVersion, evnt);

        if (exitStatus == CytaviaExitStatus.Success)
        {
          _context.Logger.LogInfo($"{op} asset download OK (localFileName={localFileName} server={request.ServerName}, cardId={request.CardId}");

          // The store is told the asset arrived before the local refresh message goes out.
          await assetProxy.SendAssetOkAsync(assetInfo, request.CardId, request.ServerName).ConfigureAwait(false);

          _context.MessageHub.Publish(new AssetRefreshed
          {
            AssetType = request.AssetType,
            CardId = request.CardId,
            ServerName = request.ServerName,
            AssetLocalFileName = localFileName
          });
          return AssetStoreResult.set_new;
        }

        // doslo je do greske pri spustanju skripte
        _context.Logger.LogError($"{op} asset download (server={request.ServerName}, cardId={request.CardId} problem.");

        // A failed download is reported to ALM and ends the walk, so later entries are not tried
        // in this call.
        _context.AlmReporter.WriteAlmReport($"asset download exitStatus={exitStatus}",
          AlmCategory.Manager_Asset_Execute_Error, string.Empty, $"cardId={request.CardId}",
          "", DateTimeOffset.UtcNow,
          new Dictionary<string, string> { { "msgId", $"server={request.ServerName}" } });

        return AssetStoreResult.download_error;
      }

      // Reached when every entry was skipped, either by the name filter or as a valid local
      // non-template file.
      return AssetStoreResult.ok;
    }
    
    
    #region IDisposable

    #region Dispose support

    /// <summary>
    /// Only managed cleanup exists; the flag makes repeated calls do nothing after the first.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!_disposedValue)
      {
        if (disposing)
        {
          _assetProxy.GuardedDispose();
        }

        _disposedValue = true;
      }
    }
    
    public void Dispose()
    {
      // Ne mijenjajte ovaj kod. Umetnite kod za čišćenje u prethodnu metodu „Dispose(bool disposing)“
      Dispose(disposing: true);
      // Follows the standard dispose pattern so a derived class with a finalizer would not run it
      // after an explicit Dispose.
      GC.SuppressFinalize(this);
    }

    #endregion Dispose support

    #endregion IDisposable
  }
}
