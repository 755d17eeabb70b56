/*
 * Plain data holders for assets: an immutable description of one asset file (name, date, size,
 * SHA-512 text and type), a request shape whose settable fields are all strings, and a struct that
 * pairs the last AssetStoreResult with the time it was obtained. None of these types has
 * behaviour; values come only from constructors or property assignment.
 */
using Pelneto.Core;
using Pelneto.Log;
using Polly;
using System;
using System.Net.Http;
using System.Security.Cryptography;
using Pelneto.Scheduler;
using Pelneto.Extensions;
using Newtonsoft.Json;

namespace SyreLia.Assets
{
    public class AssetInfoDTO
    {
        public string FileName { get; }

        public DateTimeOffset FileDate { get; }

        public long FileSize { get; }

        public string FileSha512 { get; }

        public AssetType AssetType { get; }

        public AssetInfoDTO(string name, DateTimeOffset date, long size, string sha512, AssetType assetType)
        {
            FileName = name;
            FileDate = date;
            FileSize = size;
            FileSha512 = sha512;
            AssetType = assetType;
        }
    }
    
    public class AssetInfoRequestDTO
    {
        public string StationId { get; set; }
        public string MachineGuid { get; set; }
        public string AssetType { get; set; }
        public string Server { get; set; }
        public string Card { get; set; }
        public string AssetName { get; set; }
    }

    /// <summary>
    /// As a struct, every copy is independent, so setting LastCheck or Result on a copy leaves the
    /// stored value unchanged.
    /// </summary>
    struct AssetStoreLastResult
    {
        public DateTimeOffset LastCheck { get; set; }
        public AssetStoreResult Result { get; set; }

        public AssetStoreLastResult(AssetStoreResult result, DateTimeOffset lastCheck)
        {
            Result = result;
            LastCheck = lastCheck;
        }
    }
}
