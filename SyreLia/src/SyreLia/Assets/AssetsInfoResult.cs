/*
 * Turns a JSON answer about stored assets into a dictionary of asset descriptions, keyed by asset
 * name. Parse first deserializes the wrapper and fails at once if it carries an error element. It
 * then validates the answer's fields against the asset type, server and card the instance was
 * constructed with. Only then does it convert each asset entry. Validation also stores the answer
 * timestamp in AnswerTs, so that property is only meaningful after Parse has reached that step.
 * All problems are reported as failed results with a message prefixed by the operation name.
 */
using Pelneto.Core;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace SyreLia.Assets
{
    public class AssetsInfoResult
    {
        /// <summary>
        /// Shape of the whole JSON answer; a non-empty error element makes Parse fail before any
        /// other field is checked.
        /// </summary>
        public class CytaviaStoreAssetsWrapperDTO
        {
            [JsonProperty("ts")]
            public string Ts;
            [JsonProperty("asset_type"), JsonConverter(typeof(StringEnumConverter))]
            public AssetType AssetType;
            [JsonProperty("server")]
            public string Server;
            [JsonProperty("card")]
            public string Card;
            [JsonProperty("station")]
            public string Station;
            [JsonProperty("assets")]
            public Dictionary<string, CytaviaStoreAssetInfoDTO> Assets;
            [JsonProperty("error")]
            public string Error;
        }
        /// <summary>
        /// One entry in Assets, keyed by asset name; all three values arrive as strings and are
        /// converted in UnpackAssetInfo.
        /// </summary>
        public class CytaviaStoreAssetInfoDTO
        {
            [JsonProperty("date")]
            public string Date;
            [JsonProperty("size")]
            public string Size;
            [JsonProperty("sha512")]
            public string Sha512;
        }

        private readonly ILogger _logger;

        /// <summary>
        /// Written by IsValidAnswer before the type, server and card matches run. After a rejected
        /// answer it may therefore hold MinValue, or the timestamp of an answer that failed a later
        /// check.
        /// </summary>
        public DateTimeOffset AnswerTs 
        { 
            get; 
            protected set; 
        }

        public AssetType AssetType
        {
            get;
        }

        public string Server
        {
            get;
        }

        public string CardId
        {
            get;
        }

        /// <summary>
        /// The asset type, server and card given here are what every answer must match; the card is
        /// not compared for Processes, Info and CommonAccessCardTemplate.
        /// </summary>
        public AssetsInfoResult(ILogger logger, AssetType assetType, string cardId, string server)
        {
            _logger = logger;
            AssetType = assetType;
            Server = server;
            CardId = cardId;
        }

        /// <summary>
        /// Stops at the first entry with an unparsable date, a non-numeric size or a blank hash, so
        /// one bad asset fails the whole answer with no partial result; for example, size "1024"
        /// gives 1024 while "12a" fails. A missing assets element makes the loop throw, and the
        /// catch turns that into a failure.
        /// </summary>
        private Result<Dictionary<string, AssetInfoDTO>> UnpackAssetInfo(Dictionary<string, CytaviaStoreAssetInfoDTO> givenAssets)
        {
            string op = $"{nameof(AssetInfoDTO)}{nameof(UnpackAssetInfo)}";
            try
            {
                var assets = new Dictionary<string, AssetInfoDTO>();
                foreach (var givenAsset in givenAssets)
                {
                    string assetName = givenAsset.Key;
                    var assetInfo = givenAsset.Value;
                    // MinValue is the parse helper's failure marker, so a date that genuinely
                    // parses to MinValue is rejected too.
                    var date = ParseDateTimeOffset(assetInfo.Date);
                    if (date == DateTimeOffset.MinValue)
                    {
                        return Result.Fail<Dictionary<string, AssetInfoDTO>>($"{op} za asset {assetName} nije korektan datum");
                    }
                    if (!long.TryParse(assetInfo.Size, out long size))
                    {
                        return Result.Fail<Dictionary<string, AssetInfoDTO>>($"{op} za asset {assetName} nije korektna veličina (Size)");
                    }
                    if (string.IsNullOrWhiteSpace(assetInfo.Sha512))
                    {
                        return Result.Fail<Dictionary<string, AssetInfoDTO>>($"{op} za asset {assetName} nije korektan hash");
                    }
                    var asset = new AssetInfoDTO(assetName, date, size, assetInfo.Sha512, AssetType);
                    assets[assetName] = asset;
                }
                return Result.Ok(assets);
            }
            catch (Exception ex)
            {
                _logger.LogException("", ex);
                return Result.Fail<Dictionary<string, AssetInfoDTO>>($"{op} {ex.Message}");
            }
        }

        /// <summary>
        /// Checks required fields first, then compares the answer with the values given to the
        /// constructor, returning the first mismatch found.
        /// </summary>
        private Result IsValidAnswer(CytaviaStoreAssetsWrapperDTO answer)
        {
            string op = "IsValidAnswer";
            if (string.IsNullOrWhiteSpace(answer.Server))
            {
                return Result.Fail($"{op} element server je prazan.");
            }
            if (string.IsNullOrWhiteSpace(answer.Ts))
            {
                return Result.Fail($"{op} element ts je prazan.");
            }
            if (answer.AssetType == AssetType.None)
            {
                return Result.Fail($"{op} element asset_type je nepoznat.");
            }
            // Processes, Info and ca answers are not tied to a card (ca assets are kept by server),
            // so only those may leave card empty. The same exemption is repeated in the card match
            // below, and the two must stay in step.
            if (string.IsNullOrWhiteSpace(answer.Card) && answer.AssetType != AssetType.Processes && answer.AssetType != AssetType.Info
                && answer.AssetType != AssetType.CommonAccessCardTemplate)
            {
                return Result.Fail($"{op} element card je prazan.");
            }
            // Prefix for the match errors below; it names the expected values from the
            // constructor, not the answer's.
            string infoSufix = $"{op} CytaviaStore odgovor za {AssetType}. (Server={Server}, card_id={CardId})";

            AnswerTs = ParseDateTimeOffset(answer.Ts);
            if (AnswerTs == DateTimeOffset.MinValue)
            {
                return Result.Fail($"{infoSufix}: nije dobar format Ts {answer.Ts}.");
            }
            if (AssetType != answer.AssetType)
            {
                return Result.Fail($"{infoSufix}: nije dobar naziv asseta {answer.AssetType}.");
            }
            // String inequality is ordinal, so server names differing only in letter case do not
            // match.
            if (Server != answer.Server)
            {
                return Result.Fail($"{infoSufix}: nije dobra oznaka servera {answer.Server}.");
            }
            if (AssetType != AssetType.Processes && AssetType != AssetType.Info && AssetType != AssetType.CommonAccessCardTemplate
                && CardId != answer.Card)
            {
                return Result.Fail($"{infoSufix}: nije dobar id kartice.");
            }
            return Result.Ok();            
        }

        public Result<Dictionary<string, AssetInfoDTO>> Parse(string json)
        {
            string op = $"{nameof(AssetsInfoResult)}.{nameof(Parse)}";
            if (string.IsNullOrWhiteSpace(json))
            {
                return Result.Fail<Dictionary<string, AssetInfoDTO>>($"{op} json je prazan");
            }
            try
            {
                // Input such as the literal null deserializes to null; the member access that
                // follows then throws, and the catch turns it into a failure.
                var wrapper = JsonConvert.DeserializeObject<CytaviaStoreAssetsWrapperDTO>(json);
                if (!string.IsNullOrWhiteSpace(wrapper.Error))
                {
                    return Result.Fail<Dictionary<string, AssetInfoDTO>>($"{op} {wrapper.Error}");
                }
                var result = IsValidAnswer(wrapper);
                if (!result.Success)
                {
                    return Result.Fail<Dictionary<string, AssetInfoDTO>>($"{op} {result.Error}");
                }
                return UnpackAssetInfo(wrapper.Assets);
            }
            catch (Exception ex)
            {
                // The full JSON is logged with the exception, while the returned error carries
                // only the exception message.
                _logger.LogException($"json={json}", ex);
                return Result.Fail<Dictionary<string, AssetInfoDTO>>($"{op} {ex.Message}");
            }
        }

        /// <summary>
        /// Returns MinValue for blank or unparsable text, which callers treat as failure. TryParse
        /// uses the current culture, so day and month order depends on the locale, and text without
        /// an offset takes the local one.
        /// </summary>
        private static DateTimeOffset ParseDateTimeOffset(string ts)
        {
            if (string.IsNullOrWhiteSpace(ts))
            {
                return DateTimeOffset.MinValue;
            }
            if (!DateTimeOffset.TryParse(ts, out DateTimeOffset dt))
            {
                dt = DateTimeOffset.MinValue;
            }
            return dt;
        }
    }
}
