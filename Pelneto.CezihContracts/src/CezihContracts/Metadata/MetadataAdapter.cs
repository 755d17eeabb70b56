/*
 * Converts integer codes into the CezihAnswer, CezihMessage and RacIzvRequestType enums. Each
 * method formats the number with the invariant culture and hands the text to Enum.Parse. If
 * Enum.Parse throws an ArgumentException, the method returns the Unknown member of that enum.
 */
using System;
using System.Globalization;
using CezihContracts.Metadata;

namespace CezihContracts.Metadata
{
    public static class MetadataAdapter
    {
        public static CezihAnswer GetCezihAnswer(int dbAnswerType)
        {
            try
            {
                // Invariant culture keeps the text free of culture-specific negative signs. For
                // example, 3 becomes the text 3 and parses to the member with value 3.
                return (CezihAnswer)Enum.Parse(typeof(CezihAnswer), dbAnswerType.ToString(CultureInfo.InvariantCulture), true);
            }
            catch (ArgumentException)
            {
            }

            return CezihAnswer.Unknown;
        }

        public static CezihMessage GetCezihMessage(int dbMessageType)
        {
            try
            {
                return (CezihMessage)Enum.Parse(typeof(CezihMessage), dbMessageType.ToString(CultureInfo.InvariantCulture), true);
            }
            catch (ArgumentException)
            {
            }

            return CezihMessage.Unknown;
        }

        public static RacIzvRequestType GetRacIzvRequestType(int racIzvRequestType)
        {
            try
            {
                return (RacIzvRequestType)Enum.Parse(typeof(RacIzvRequestType), racIzvRequestType.ToString(CultureInfo.InvariantCulture), true);
            }
            catch (ArgumentException)
            {
            }

            return RacIzvRequestType.Unknown;
        }
    }
}
