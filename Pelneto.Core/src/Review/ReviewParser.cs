/*
 * Finds the newest review.* file in a folder and pulls a station id, a machine GUID and a review
 * id from its lines. GetLastReviewFileName picks the file by sorting the names, and
 * GetLastReviewData reads that file and returns as soon as all three values have been seen. Every
 * outcome is a Result: missing folder, no files, read errors and absent keys all come back as
 * failures carrying a message prefixed with the operation and folder.
 */
using Pelneto.FileSystem;
using Pelneto.FailureHandling;
using Pelneto.Log;
using System;
using System.IO;
using System.Collections.Generic;

namespace Pelneto.Review
{
    public class ReviewParser : IReviewParser
    {
        /// <summary>
        /// The prefix is used only for its length, to cut the review id out of the file name.
        /// </summary>
        private const string ReviewFileNamePrefix = "review";

        private readonly ILogger _logger;
        public ReviewParser(ILogger logger)
        {
            _logger = logger;
        }

        public Result<ReviewData> GetLastReviewData(string dataFolder)
        {
            string op = nameof(ReviewParser) + "." + nameof(GetLastReviewData)
                + "(" + dataFolder + ")";

            if (string.IsNullOrWhiteSpace(dataFolder))
            {
                return Result.Fail<ReviewData>($"{op} dataFolder je prazan");
            }
            // Missing, non-existent or empty folders, as well as listing errors, are reported by
            // this call, so its error is passed on unchanged.
            var lastReviewResult = GetLastReviewFileName(dataFolder);
            if (lastReviewResult.Failure)
            {
                return Result.Fail<ReviewData>(lastReviewResult.Error);
            }
            var reviewFileName = lastReviewResult.Value;
            var reviewFileNameWithoutExtension = Path.GetFileNameWithoutExtension(reviewFileName);
            // The id taken from the name skips the prefix and one separator character. For
            // example, "review.42.txt" gives "review.42" without its extension, and that gives
            // "42". A name like "review.txt" gives "review", which is not longer than the prefix,
            // so the id is empty.
            var reviewIdFromReviewFileName = reviewFileNameWithoutExtension.Length > ReviewFileNamePrefix.Length
                ? reviewFileNameWithoutExtension.Substring(ReviewFileNamePrefix.Length + 1)
                : string.Empty;
            var reviewFile = Path.Combine(dataFolder, reviewFileName);
            var readLinesResult = FileSystemWrapper.ReadAllLines(reviewFile);
            if (readLinesResult.Failure)
            {
                return Result.Fail<ReviewData>(readLinesResult.Error);
            }
            var lines = readLinesResult.Value;
            var machineGuid = string.Empty;
            var stationId = string.Empty;
            var reviewId = string.Empty;
            // Each key keeps the first non-blank value found for it. The loop returns as soon as
            // all three keys are filled, so lines after that point are never read.
            foreach (var line in lines)
            {
                if (string.IsNullOrWhiteSpace(stationId) && line.StartsWith("StationId", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Skips the key plus two characters, matching a line such as "StationId:
                    // ST-7", which gives "ST-7". Unlike the other two keys, the match is on the
                    // key without ": ".
                    stationId = line.Substring("StationId".Length + 2).Trim();
                    this._logger.LogDebug3($"{op} u {reviewFile} stationId={stationId}");
                    if (string.IsNullOrWhiteSpace(machineGuid) == false && string.IsNullOrWhiteSpace(reviewId) == false)
                    {
                        return Result.Ok<ReviewData>(new ReviewData(reviewFileName, machineGuid, stationId, reviewId));
                    }
                }
                else if (string.IsNullOrWhiteSpace(reviewId) && line.StartsWith("ReviewId: ", StringComparison.InvariantCultureIgnoreCase))
                {
                    var reviewIdFromReviewFile = line.Substring("ReviewId: ".Length).Trim();
                    // A mismatch between the id in the file name and the id in the file content is
                    // only logged; the value from the content is kept.
                    if (reviewIdFromReviewFileName != reviewIdFromReviewFile)
                    {
                        _logger.LogInfo($"{op} reviewId iz datoteke nije jednak onom u datoteci. Uzimam reviewId iz datoteke.");
                    }
                    this._logger.LogDebug3($"{op} u {reviewFile} reviewId={reviewIdFromReviewFile}");
                    reviewId = reviewIdFromReviewFile;
                    if (string.IsNullOrWhiteSpace(machineGuid) == false && string.IsNullOrWhiteSpace(stationId) == false)
                    {
                        return Result.Ok<ReviewData>(new ReviewData(reviewFileName, machineGuid, stationId, reviewId));
                    }
                }
                else if (string.IsNullOrWhiteSpace(machineGuid) && line.StartsWith("MachineGuid: ", StringComparison.InvariantCultureIgnoreCase))
                {
                    machineGuid = line.Substring("MachineGuid: ".Length).Trim();
                    this._logger.LogDebug3($"{op} u {reviewFile} machineGuid={machineGuid}");
                    if (string.IsNullOrWhiteSpace(reviewId) == false && string.IsNullOrWhiteSpace(stationId) == false)
                    {
                        return Result.Ok<ReviewData>(new ReviewData(reviewFileName, machineGuid, stationId, reviewId));
                    }
                }
            }
            var missing = new List<string>();
            if (string.IsNullOrWhiteSpace(stationId)) missing.Add("StationId");
            if (string.IsNullOrWhiteSpace(machineGuid)) missing.Add("MachineGuid");
            if (string.IsNullOrWhiteSpace(reviewId)) missing.Add("ReviewId");
            // Picks the plural ending of the message verb when more than one key is missing.
            var ii = missing.Count > 1 ? "e" : "i";
            return Result.Fail<ReviewData>($"{op} ne postoj{ii}: {string.Join(",", missing)} u datoteci '{reviewFile}'");
        }
        public Result<string> GetLastReviewFileName(string dataFolder)
        {
            string op = nameof(ReviewParser) + "." + nameof(GetLastReviewFileName)
                + "(" + dataFolder + ")";

            if (string.IsNullOrWhiteSpace(dataFolder))
            {
                return Result.Fail<string>($"{op} nije naveden folder");
            }
            if (DirectoryEx.Exists(dataFolder) == false)
            {
                return Result.Fail<string>($"{op} ne postoji folder");
            }
            try
            {
                // Only files directly in the folder whose names start with "review." are
                // considered.
                var fileNames = DirectoryEx.GetFiles(dataFolder, "review.*", SearchOption.TopDirectoryOnly);
                if (fileNames.Length == 0)
                {
                    return Result.Fail<string>($"{op} nema review.* datoteka u folderu");
                }
                string last;
                if (fileNames.Length == 1)
                {
                    last = fileNames[0];
                }
                else
                {
                    var fileNamesList = new List<string>(fileNames);
                    // The default string sort is lexicographic, so "review.9.txt" sorts after
                    // "review.10.txt" and is the one picked as last.
                    fileNamesList.Sort();
                    last = fileNamesList[fileNames.Length - 1];
                }
                return Result.Ok<string>(Path.Combine(dataFolder, last));
            }
            catch (Exception e)
            {
                return Result
                    .Fail<string>($"{op} " + e.Message);
            }
        }
    }
}
