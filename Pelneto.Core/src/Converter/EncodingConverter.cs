using Pelneto.Log;
using Pelneto.Util;
using System;
using System.Text;

namespace Pelneto.Converter
{
    public class EncodingConverter
    {
        private readonly ILogger _logger;

        public EncodingConverter(ILogger logger)
        {
            // The logger is used only when an encoding name cannot be resolved.
            _logger = logger;
        }

        /// <summary>
        /// Convert the encoding of the input string.
        /// </summary>
        /// <param name="input">
        /// The string that needs its encoding changed.
        /// </param>
        /// <param name="inputEncoding">
        /// The current input encoding of the input string.
        /// </param>
        /// <param name="outputEncoding">
        /// The encoding that the input string needs to be converted to.
        /// </param>
        /// <returns>
        /// A changed encoding string.
        /// </returns>
        public string ConvertCodePage(string input, string inputEncoding, string outputEncoding)
        {
            // Both names go through PrepareEncoding, so an unrecognised name falls back to utf-8
            // rather than failing the conversion.
            var inEnc = PrepareEncoding(inputEncoding);
            var outEnc = PrepareEncoding(outputEncoding);

            return StringHelper.ConvertCodePage(input, inEnc, outEnc);
        }

        /// <summary>
        /// Convert the encoding of the input string.
        /// </summary>
        /// <param name="input">
        /// The string that needs its encoding changed.
        /// </param>
        /// <param name="inEncoding">
        /// The current input encoding of the input string. Must be an Encoding.
        /// </param>
        /// <param name="outEncoding">
        /// The encoding that the input string needs to be converted to. Must be an Encoding.
        /// </param>
        /// <returns>
        /// A changed encoding string.
        /// </returns>
        public static string ConvertCodePage(string input, Encoding inEncoding, Encoding outEncoding)
        {
            // This overload needs no logger: the caller passes Encoding objects, so no name lookup
            // or fallback takes place.
            return StringHelper.ConvertCodePage(input, inEncoding, outEncoding);
        }

        /// <summary>
        /// Gets an encoding for the given character set name.
        /// </summary>
        /// <param name="name">
        /// The name of the encoding to prepare.
        /// </param>
        /// <param name="defaultEncoding">
        /// In cases when name is not valid, use this to set the defaut encoding.
        /// </param>
        /// <returns>
        /// An encoding as specified by the name.
        /// </returns>
        ///<remarks>
        /// GetEncoding supports most code pages (a code page is an encoding method for a specific character set).
        /// GetEncoding includes the new Unicode code pages: UTF-7 (65000), UTF-8 (65001), UTF-16 (1200 and 1201), and UTF-32 (12000 and 12001).
        /// It also allows additional encoding code pages that are registered at run time.
        /// </remarks>
        public Encoding PrepareEncoding(string name, string defaultEncoding = "utf-8")
        {
            try
            {
                // Replacement fallbacks turn unencodable characters and undecodable bytes into "?"
                // instead of throwing during conversion.
                return Encoding.GetEncoding(name, new EncoderReplacementFallback("?"), new DecoderReplacementFallback("?"));
            }
            catch (Exception ex)
            {
                // Any failure to resolve the name, such as an unknown name, is logged and the
                // default is used instead; an invalid defaultEncoding throws from this catch
                // block.
                _logger.LogException("PrepareEncoding(" + name + "). Switch to " + defaultEncoding + ".", ex);
                return Encoding.GetEncoding(defaultEncoding, new EncoderReplacementFallback("?"), new DecoderReplacementFallback("?"));
            }
        }

    }
}
