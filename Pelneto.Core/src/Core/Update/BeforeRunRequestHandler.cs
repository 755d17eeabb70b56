/*
 * Looks for a ".request" file inside the new version's folder and carries it out. With no file it
 * succeeds at once. If the request cannot be parsed, the whole new version folder is deleted, and
 * a request that names the same version is ignored and removed. A Copy request copies files
 * matching ActionParams from the source version folder into the new one, and the request file is
 * deleted only after the copy completes, so a failed copy or an unknown action leaves it in place
 * and returns false.
 */
using System;
using System.IO;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;

namespace Pelneto.Core.Update
{
   public class BeforeRunRequestHandler : IBeforeRunRequestHandler
   {
      private readonly Pelneto.Log.ILogger _logger;

      public BeforeRunRequestHandler(Log.ILogger logger)
      {
         _logger = logger;
      }

      /// <summary>
      /// Najprije pokušava deserializirati request i ovisno o akciji napraviti nešto
      /// </summary>
      public bool HandleBeforeRunRequests(string newVersion, string programFolderName)
      {
         // For program folder "app" and version "2.1.0" this looks for "app/2.1.0/.request", using
         // the platform separator.
         var processFamilyFolder = Path.Combine(programFolderName, newVersion);
         var requestFileName = Path.Combine(processFamilyFolder, ".request");

         if (!FileEx.Exists(requestFileName))
         {
            return true;
         }

         var op = "BeforeRunRequestHandler.HandleBeforeRunRequests " + requestFileName;
         var request = new BeforeRunRequest(_logger);
         if (!request.TryParseFromFile(requestFileName))
         {
            _logger.LogError($"{op} Nije uspjelo parsiranje {requestFileName}. Brišem {processFamilyFolder}.");
            // Returns false whether or not the folder could be deleted.
            if (FileSystemWrapper.DirectoryDelete(processFamilyFolder).Failure)
            {
               _logger.LogError($"{op} NE MOGU OBRISATI {processFamilyFolder}");
            }

            return false;
         }

         if (newVersion == request.FromVersion)
         {
            _logger.LogInfo($"{op} requestFileName({requestFileName}) ima krivi request: kopiranje iz {newVersion}. Ignoriram.");
            DeleteRequest(requestFileName, op);
            return true;
         }

         // Only Copy is handled; any other action keeps the request file.
         if (request.RequestAction == BeforeRunRequestAction.Copy)
         {
            var fromFolder = Path.Combine(programFolderName, request.FromVersion);

            if (FileCopy(fromFolder, request.ActionParams, processFamilyFolder, op))
            {
               DeleteRequest(requestFileName, op);
               return true;
            }
         }
         else
         {
            _logger.LogError($"{op} NEPOZNAT RequestAction: {request.RequestAction}. Ignoriram.");
         }

         return false;
      }

      internal void DeleteRequest(string requestFileName, string op)
      {
         FileSystemWrapper.FileDelete(requestFileName)
            .OnSuccess(() => _logger.LogDebug(op + " obrisan " + requestFileName))
            .OnFailure(() => _logger.LogError(op + " NE MOGU OBRISATI"));
      }

      internal bool FileCopy(string fromFolder, string pattern, string toFolder, string op)
      {
         // This is a plain string comparison, so the same folder spelled differently is not caught
         // here.
         if (fromFolder == toFolder)
         {
            return true;
         }

         string[] files;

         try
         {
            files = DirectoryEx.GetFiles(fromFolder, pattern);
         }
         catch (Exception ex)
         {
            _logger.LogException(op + " NE MOGU PRONACI DATOTEKE '" + pattern + "' u " + fromFolder + " koje treba kopirati u " +
                                 toFolder, ex);
            return false;
         }

         // A null listing counts as a successful copy of nothing.
         if (files != null)
         {
            foreach (var fSource in files)
            {
               var file = Path.GetFileName(fSource);
               var fn = Path.Combine(fromFolder, file);
               var fnTarget = Path.Combine(toFolder, file);

               if (FileSystemWrapper.FileCopy(fn, fnTarget).Failure)
               {
                  // A source that vanished after listing is skipped. Any other copy failure stops
                  // at once and returns false, and files already copied stay in the target.
                  if (!FileEx.Exists(fn))
                  {
                     _logger.LogDebug(op + " NE POSTOJI " + fn + ". Ignoriram.");
                  }
                  else
                  {
                     _logger.LogError(op + " NE MOGU KOPIRATI: " + fn + " => " + fnTarget + ". Prekidam !");
                     return false;
                  }
               }
               else
               {
                  _logger.LogDebug(op + " kopiran " + fn + " => " + fnTarget);
               }
            }
         }

         return true;
      }
   }
}
