/*
 * Writes and reads a small INI text in an [update] section that names a source version, a folder
 * and an action with parameters, such as copying files. Serialize validates its inputs, stores
 * them on the instance and returns the text, and SerializeToFile also writes it out. TryParse and
 * TryParseFromFile fill the same properties from text. Failures are reported through ErrorMessage
 * and the logger instead of exceptions. ErrorMessage is only ever assigned messages and never
 * reset, so it holds the latest failure seen by this instance.
 */
using Pelneto.ContentIO;
using Pelneto.Ini;
using Pelneto.Log;
using Pelneto.Util;
using System;
using System.IO;

namespace Pelneto.Core.Update
{
   public class BeforeRunRequest
   {
      private readonly ILogger _logger;

      /// <summary>
      /// Set to the current UTC time by Serialize, or read from ts_utc by TryParse.
      /// </summary>
      public DateTime TsUtc { get; private set; }

      public string Filename { get; private set; } = string.Empty;

      public string FromVersion { get; private set; } = string.Empty;

      public string Folder { get; private set; } = string.Empty;

      public BeforeRunRequestAction RequestAction { get; private set; }

      /// <summary>
      /// Parametri za RequestAction
      /// </summary>
      public string ActionParams { get; private set; } = string.Empty;

      /// <summary>
      /// Ako je kojim slučajem došlo do pogreške prilikom Try i Create ovdje ćemo imati detalje
      /// </summary>
      public string ErrorMessage { get; private set; } = string.Empty;

      /// <summary>
      /// DI .ctor
      /// </summary>
      public BeforeRunRequest(ILogger logger)
      {
         _logger = logger;
      }

      public string Serialize(string fromVersion, string fromFolder, BeforeRunRequestAction requestAction, string actionParams)
      {
         var op = "BeforeRunRequestSerialize";

         // Each property is assigned as soon as its own check passes, so after a failure the
         // properties checked earlier already hold the new values.
         if (string.IsNullOrWhiteSpace(fromVersion))
         {
            ErrorMessage = op + " nije naveden parametar from_version";
            return string.Empty;
         }
         FromVersion = fromVersion;
         if (string.IsNullOrWhiteSpace(fromFolder))
         {
            ErrorMessage = op + " nije naveden parametar folder";
            return string.Empty;
         }
         Folder = fromFolder;
         if (requestAction == BeforeRunRequestAction.Unknown)
         {
            ErrorMessage = op + " nije naveden parametar action";
            return string.Empty;
         }
         RequestAction = requestAction;
         // Only Copy requires parameters; other actions may have empty ones.
         if (string.IsNullOrWhiteSpace(actionParams) &&
            requestAction == BeforeRunRequestAction.Copy)
         {
            ErrorMessage = string.Format("{0} nije naveden parametar za {1}={2}", op, "action", requestAction);
            return string.Empty;
         }
         ActionParams = actionParams;

         TsUtc = DateTime.UtcNow;
         // The action is written as Name(params), for example "Copy(*.dll)", which TryParse splits
         // back at the first "(".
         var action = $"{requestAction}({actionParams})";
         // The folder is wrapped in single quotes, which TryParse trims off; lines end in CRLF.
         var content = "[update]" + "\r\n" +
            "ts_utc=" + DateTimeHelper.HumanIsoDateTimeZulu(TsUtc) + "\r\n" +
            "from_version=" + fromVersion + "\r\n" +
            $"folder='{fromFolder}'" + "\r\n" +
            "action=" + action + "\r\n";

         return content;
      }

      public bool SerializeToFile(string toFileName, string fromVersion, string fromFolder, BeforeRunRequestAction requestAction, string actionParams)
      {
         var op = "BeforeRunRequestSerializeToFile";

         if (string.IsNullOrWhiteSpace(toFileName))
         {
            ErrorMessage = op + " nije naveden parametar toFileName";
            return false;
         }
         Filename = toFileName;
         op += $" {toFileName}: ";

         var content = Serialize(fromVersion, fromFolder, requestAction, actionParams);
         // Success is judged by ErrorMessage rather than by the returned text, because Serialize
         // signals failure only through that property.
         if (!string.IsNullOrWhiteSpace(ErrorMessage))
         {
            return false;
         }

         try
         {
            // A write failure is logged and returns false but leaves ErrorMessage unchanged.
            FileSystem.FileEx.WriteAllText(toFileName, content);
            _logger.LogInfo(op + " napravljen " + toFileName);
            return true;
         }
         catch (Exception ex)
         {
            _logger.LogException(op + " ne mogu napraviti datoteku", ex);
            return false;
         }
      }

      public bool TryParse(string content)
      {
         var op = "BeforeRunRequestTryParse";

         if (string.IsNullOrWhiteSpace(content))
         {
            ErrorMessage = op + ": parametar je prazan string";
            _logger.LogError(ErrorMessage);
            return false;
         }

         var contentFileReader = new ContentFileReader();
         var ini = new IniReader(contentFileReader, null);
         using (var sr = new StringReader(content))
         {
            ini.Read(sr);
            var tsUtcStr = ini.GetValue("update", "ts_utc");
            if (string.IsNullOrWhiteSpace(tsUtcStr))
            {
               ErrorMessage = op + ": ts_utc nije naveden";
               _logger.LogError(ErrorMessage);
               return false;
            }
            TsUtc = DateTimeHelper.IsoStringToDateTime(tsUtcStr);

            var fromVersion = ini.GetValue("update", "from_version");
            if (string.IsNullOrWhiteSpace(fromVersion))
            {
               ErrorMessage = op + ": from_version nije naveden";
               _logger.LogError(ErrorMessage);
               return false;
            }
            FromVersion = fromVersion;

            var folder = ini.GetValue("update", "folder");
            if (string.IsNullOrWhiteSpace(folder))
            {
               ErrorMessage = op + ": folder nije naveden";
               _logger.LogError(ErrorMessage);
               return false;
            }
            // Trim strips every leading and trailing apostrophe, not only one pair.
            Folder = folder.Trim('\''); // izbaci mogući apostrof odnosno quote na početku i kraju

            var actionStr = ini.GetValue("update", "action");
            if (string.IsNullOrWhiteSpace(actionStr))
            {
               ErrorMessage = op + ": action nije naveden";
               _logger.LogError(ErrorMessage);
               return false;
            }
            var indexOfParOpen = actionStr.IndexOf('(');
            // A value of zero or below catches both a missing "(" and an empty action name.
            if (indexOfParOpen <= 0)
            {
               ErrorMessage = op + ": action format nije ispravan (" + actionStr + ")";
               _logger.LogError(ErrorMessage);
               return false;
            }

            var typePart = actionStr.Substring(0, indexOfParOpen);
            // This Enum.TryParse overload is case-sensitive and also accepts numeric strings.
            var foundType = Enum.TryParse(typePart, out BeforeRunRequestAction type);
            if (!foundType)
            {
               ErrorMessage = op + ": action nepoznat action (" + actionStr + ")";
               _logger.LogError(ErrorMessage);
               return false;
            }
            RequestAction = type;
            // The length drops the name, the "(" and the final character, which is not checked to
            // be ")". For "Copy(*.dll)" (11 characters) it reads 11 - 4 - 2 = 5 characters from
            // index 5, giving "*.dll".
            ActionParams = actionStr.Substring(indexOfParOpen + 1, actionStr.Length - typePart.Length - 2);

            return true;
         }
      }

      /// <summary>
      /// Procitat će datoteku i zatim deserializaciju
      /// </summary>
      public bool TryParseFromFile(string fileName)
      {
         // An empty name returns false without setting ErrorMessage or logging.
         if (string.IsNullOrWhiteSpace(fileName))
         {
            return false;
         }

         try
         {
            var content = FileSystem.FileEx.ReadAllText(fileName);
            // Filename is recorded only after the read succeeds.
            Filename = fileName;
            return TryParse(content);
         }
         catch (Exception ex)
         {
            var op = "BeforeRunRequestTryParseFromFile";
            _logger.LogException(op + " ne mogu procitati datoteku " + fileName, ex);
            return false;
         }
      }
   }
}
