/*
 * Holds the outcome of one service call: either an error code and message, or a JSON Result, plus
 * a message type and extra elements. ToTransferData packs an instance into a JSON object with one
 * key, which is MessageType. The key's value is the array ErrorCode, ErrorMessage, Result,
 * followed by the MessageElements. TryParseTransferData reads that shape back into the same
 * instance.
 */
namespace Pelneto.HzzoWs
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;

    public class HzzoWsResult : IHzzoWsResult
    {
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string MessageType { get; set; }
        public string[] MessageElements { get; set; }
        public string Result { get; set; }

        /// <summary>
        /// Every field starts as an empty string or an empty array, so none of them is null.
        /// </summary>
        public HzzoWsResult()
        {
            ErrorCode = string.Empty;
            ErrorMessage = string.Empty;
            MessageType = string.Empty;
            MessageElements = Array.Empty<string>();
            Result = string.Empty;
        }

        /// <summary>
        /// This constructor sets MessageType and MessageElements to empty values.
        /// </summary>
        public HzzoWsResult(string errorCode, string errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
            MessageType = string.Empty;
            MessageElements = Array.Empty<string>();
            Result = string.Empty;
        }

        public HzzoWsResult(string result)
        {
            ErrorCode = string.Empty;
            ErrorMessage = string.Empty;
            MessageType = string.Empty;
            MessageElements = Array.Empty<string>();
            Result = result;
        }

        public string ToTransferData()
        {
            // The first three positions are fixed because TryParseTransferData reads them by
            // index. For example, MessageType "", code "-101", message "x", an empty Result and no
            // elements produce {"":["-101","x",""]}.
            var elements = new List<string>() { ErrorCode, ErrorMessage, Result };
            elements.AddRange(MessageElements);

            return JsonConvert.SerializeObject(new Dictionary<string, string[]>
            {
                [MessageType] = elements.ToArray()
            });
        }

        public bool TryParseTransferData(string transferData)
        {
            // Null or whitespace input returns false and leaves every field unchanged.
            if (string.IsNullOrWhiteSpace(transferData))
            {
                return false;
            }

            var errors = new List<string>();
            // Deserialization errors are collected rather than thrown; they are then logged and
            // the method returns false.
            Dictionary<string, string[]> dict = JsonConvert.DeserializeObject<Dictionary<string, string[]>>(transferData, new JsonSerializerSettings
            {
                Error = delegate (object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
                {
                    errors.Add(args.ErrorContext.Error.Message);
                    args.ErrorContext.Handled = true;
                }
            });
            if (errors.Count > 0)
            {
                foreach (var error in errors)
                {
                    CommonResources.Logger.LogError(error);
                }

                return false;
            }
            // The object must have exactly one key, so an empty object or one with several keys
            // returns false with no field changed.
            if (dict.Count != 1)
            {
                return false;
            }
            foreach (var item in dict)
            {
                MessageType = item.Key;
                ErrorCode = item.Value[0];
                ErrorMessage = item.Value[1];
                Result = item.Value[2];
                // The first three values fill the fixed fields, and the rest become
                // MessageElements. For example, an array of length 5 gives n = 2, which copies
                // indexes 3 and 4.
                var n = item.Value.Length - 3;
                var elements = new string[n];
                for (int i = 0; i < n; i++)
                {
                    elements[i] = item.Value[i + 3];
                }

                MessageElements = elements;
            }
            return true;
        }
    }
}
