/*
 * Wraps directory and file operations (create, copy, move, delete) from FileEx and DirectoryEx so
 * that each returns a Result instead of throwing. Most methods first check their arguments, then
 * run the operation in a retry loop that waits RetryTimeout milliseconds between attempts. Where
 * UnauthorizedAccessException is caught separately, it ends the loop at once. The composite
 * operations reuse the single ones: FileMove clears the destination with FileDelete and can fall
 * back to FileCopy plus FileDelete, DirectoryMove can fall back to DirectoryCopy plus
 * DirectoryDelete, and DirectoryCopy recurses through DirectoryCreate and FileCopy. The retry
 * settings are fixed per instance and shared by these methods, while WaitReady takes its own.
 */
using System;
using System.IO;
using System.Threading;
using System.Linq;
using Pelneto.Log;
using Pelneto.FailureHandling;

namespace Pelneto.FileSystem
{
   public class FileSystemTransactionF : IFileSystemTransactionF
   {
      /// <summary>
      /// Number of extra attempts after the first failed one; the protected setter lets derived
      /// classes change it after construction.
      /// </summary>
      public int MaxRetries { get; protected set; }
      /// <summary>
      /// Pause in milliseconds passed to Thread.Sleep between attempts.
      /// </summary>
      public int RetryTimeout { get; protected set; }

      /// <summary>
      /// Transakcije sa datotekama (moguće ponavljanje u slučaju neuspjeha)
      /// </summary>
      /// <param name="maxRetries">Broj ponavljanja realizacija posla u slučaju grešaka</param>
      /// <param name="retryTimeout">Timeout u ms između ponavljanja realizacija posla u slučaju grešaka</param>
      public FileSystemTransactionF(int maxRetries = 20, int retryTimeout = 500)
      {
         // Values below 1 are replaced with the defaults instead of being rejected, so 0 retries
         // becomes 20 and a timeout of -5 becomes 500.
         if (maxRetries < 1)
         {
            maxRetries = 20;
         }
         if (retryTimeout < 1)
         {
            retryTimeout = 500;
         }

         MaxRetries = maxRetries;
         RetryTimeout = retryTimeout;
      }

      /// <summary>
      /// FileSystem.Directory.CreateDirectory (moguće ponavljanje u slučaju neuspjeha)
      /// </summary>
      /// <param name="dirName">full path za kreiranje</param>
      /// <returns></returns>
      public Result DirectoryCreate(string dirName)
      {
         // Local countdown copy, so the shared property is not consumed and the same instance can
         // serve further calls.
         int maxRetries = this.MaxRetries;
         do
         {
            try
            {
               // Checking first makes an existing directory count as success without calling
               // CreateDirectory.
               if (!DirectoryEx.Exists(dirName))
               {
                  DirectoryEx.CreateDirectory(dirName);
               }

               return Result.Ok();
            }
            catch (Exception ex)
            {
               // Trace with MaxRetries 20: the countdown goes 20, 19, down to 0, so there are up
               // to 21 attempts and 20 sleeps, and the failure at 0 returns this message.
               if (maxRetries < 1)
               {
                  // Every exception type, including access errors, is retried here, because
                  // DirectoryCreate has no separate UnauthorizedAccessException branch.
                  return Result.Fail("DirectoryCreate(" + dirName + ") " + ex.Message);
               }
               else
               {
                  Thread.Sleep(RetryTimeout);
               }
            }
         } while (maxRetries-- > 0);

         // Message reports the configured MaxRetries, not the local countdown.
         return Result.Fail($"{nameof(DirectoryCreate)}({dirName}) {"fail after max retries"} {this.MaxRetries}");
      }

      /// <summary>
      /// FileSystem.File.Copy (moguće ponavljanje u slučaju neuspjeha)
      /// </summary>
      /// <param name="sourceFile">source file</param>
      /// <param name="destinationFile">desitination file</param>
      public Result FileCopy(string sourceFile, string destinationFile)
      {
         //osnovne provjere
         if (string.IsNullOrWhiteSpace(sourceFile))
         {
            // Argument checks return Fail straight away, without entering the retry loop or
            // sleeping.
            return Result.Fail("FileCopy(" + sourceFile + "," + destinationFile + ") sourceFile je prazan");
         }
         if (string.IsNullOrWhiteSpace(destinationFile))
         {
            return Result.Fail("FileCopy(" + sourceFile + "," + destinationFile + ") destinationFile je prazan");
         }
         // A source that does not exist is treated as a permanent error and is not retried.
         if (!FileEx.Exists(sourceFile))
         {
            return Result.Fail("FileCopy(" + sourceFile + "," + destinationFile + ") sourceFile ne postoji");
         }

         // Same countdown as DirectoryCreate: with 20 retries, up to 21 copy attempts.
         int maxRetries = this.MaxRetries;
         do
         {
            try
            {
               // The overwrite flag is true, so an existing destination is replaced rather than
               // causing an exception.
               FileEx.Copy(sourceFile, destinationFile, true);

               return Result.Ok();
            }
            catch (UnauthorizedAccessException ex)
            {
               // Access errors are not retried, because waiting would not change permissions.
               return Result.Fail("FileCopy(" + sourceFile + "," + destinationFile + ") nema prava " + ex.Message);
            }
            catch (Exception ex)
            {
               // Other exceptions, such as the file being locked by another process, are retried
               // until the countdown reaches 0.
               if (maxRetries < 1)
               {
                  return Result.Fail("FileCopy(" + sourceFile + "," + destinationFile + ") " + ex.Message);
               }
               else
               {
                  Thread.Sleep(RetryTimeout);
               }
            }
         } while (maxRetries-- > 0);

         return Result.Fail($"{nameof(FileCopy)}({sourceFile},{destinationFile}) {"fail after max retries"} {this.MaxRetries}");
      }

      /// <summary>
      /// FileSystem.File.Copy (snimanje starije verzije)
      /// </summary>
      /// <param name="sourceFile">source file</param>
      /// <param name="destinationFile">desitination file</param>
      /// <param name="oldVersionFile">old version file</param>
      public Result FileCopy(string sourceFile, string destinationFile, string oldVersionFile)
      {
         //kopiranje na zadano odredište (uz mogućnost drugog zapisa trenutne datoteke u slučaju kad ona postoji)
         if (FileEx.Exists(destinationFile))
         {
            // Keeps the current destination by copying it to oldVersionFile, which is overwritten
            // if it exists, before the destination itself is replaced.
            var result1 = FileCopy(destinationFile, oldVersionFile);

            // If saving the old version fails, the source copy is never attempted, so the existing
            // destination stays as it was.
            if (result1.Failure)
            {
               return result1;
            }
         }         

         // Runs when there was no destination to keep or after it was saved; this goes through the
         // two-argument FileCopy with its checks and retries.
         return FileCopy(sourceFile, destinationFile);
      }

      /// <summary>
      /// Premjestanje datoteke (moguće ponavljanje u slučaju neuspjeha)
      /// </summary>
      /// <param name="sourceFile">source file</param>
      /// <param name="destinationFile">destination file</param>
      public Result FileMove(string sourceFile, string destinationFile)
      {
         //osnovne provjere
         if (string.IsNullOrWhiteSpace(sourceFile))
         {
            // The checks mirror FileCopy: empty arguments and a missing source fail at once,
            // without retries.
            return Result.Fail("FileMove(" + sourceFile + "," + destinationFile + ") sourceFile je prazan");
         }
         if (string.IsNullOrWhiteSpace(destinationFile))
         {
            return Result.Fail("FileMove(" + sourceFile + "," + destinationFile + ") destinationFile je prazan");
         }
         if (!FileEx.Exists(sourceFile))
         {
            return Result.Fail("FileMove(" + sourceFile + "," + destinationFile + ") sourceFile ne postoji");
         }

         //ako destinationFile postoji ==> pobriši
         if (FileEx.Exists(destinationFile))
         {
            // The destination is deleted first, so the move starts with nothing at the target
            // path; failIfNotExists is false, so a file that disappears in the meantime still
            // counts as success.
            var result1 = FileDelete(destinationFile, false);

            // If the delete fails, the move is not attempted and the delete's Result is returned
            // as is.
            if (result1.Failure)
            {
               return result1;
            }
         }

         // Same retry countdown as the other methods: with 20 retries, up to 21 move attempts.
         int maxRetries = this.MaxRetries;
         do
         {
            try
            {
               FileEx.Move(sourceFile, destinationFile);

               return Result.Ok();
            }
            catch (UnauthorizedAccessException ex)
            {
               // Access errors end the method without retrying and without trying the copy
               // fallback.
               return Result.Fail("FileMove(" + sourceFile + "," + destinationFile + ") nema prava " + ex.Message);
            }
            catch (IOException) //The destination is on another drive.
            {
               //ako destinacija ne podržava MoveFile ==> kopira pa brisanje
               var result1 = FileCopy(sourceFile, destinationFile);

               // Any IOException from Move, not only a cross-drive one, leads here and skips the
               // retry loop; FileCopy does its own retries, and if it fails the source is left in
               // place.
               if (result1.Failure)
               {
                  return result1;
               }

               // The source is deleted only after a successful copy, so a failure here can leave
               // the file at both paths.
               return FileDelete(sourceFile, false);
            }
            catch (Exception ex)
            {
               // Only exceptions that are neither access nor IO errors reach this branch and are
               // retried.
               if (maxRetries < 1)
               {
                  return Result.Fail("FileMove(" + sourceFile + "," + destinationFile + ") " + ex.Message);
               }
               else
               {
                  Thread.Sleep(RetryTimeout);
               }
            }
         } while (maxRetries-- > 0);

         return Result.Fail($"{nameof(FileMove)}({sourceFile},{destinationFile}) {"fail after max retries"} {this.MaxRetries}");
      }

      /// <summary>
      /// FileSystem.File.Delete (moguće ponavljanje u slučaju neuspjeha)
      /// </summary>
      /// <param name="fullPath">full path za brisanje</param>
      /// <param name="failIfNotExists">U slučaju false Result je Ok i u slučaju kad pokušavamo brisanje datoteke koje ne postoji.</param>
      public Result FileDelete(string fullPath, bool failIfNotExists = false)
      {
         //osnovne provjere
         if (string.IsNullOrWhiteSpace(fullPath))
         {
            // An empty path is always an error, whatever failIfNotExists is set to.
            return Result.Fail("FileDelete(" + fullPath + ") fullPath je prazan");
         }
         if (!FileEx.Exists(fullPath))
         {
            // With failIfNotExists false, a path that does not exist counts as already deleted and
            // returns Ok.
            if (!failIfNotExists)
            {
               return Result.Ok();
            }
            else
            {
               return Result.Fail("FileDelete(" + fullPath + ") fullPath ne postoji");
            }
         }

         int maxRetries = this.MaxRetries;
         do
         {
            try
            {
               // Same retry countdown as the other methods: with 20 retries, up to 21 delete
               // attempts.
               FileEx.Delete(fullPath);
               return Result.Ok();
            }
            catch (UnauthorizedAccessException ex)
            {
               // Access errors, such as a read-only file or a missing permission, end the method
               // without retrying.
               return Result.Fail("FileDelete(" + fullPath + ") nema prava " + ex.Message);
            }
            catch (Exception ex)
            {
               if (maxRetries < 1)
               {
                  return Result.Fail("FileDelete(" + fullPath + ") " + ex.Message);
               }
               else
               {
                  Thread.Sleep(RetryTimeout);
               }
            }
         } while (maxRetries-- > 0);

         return Result.Fail($"{nameof(FileDelete)}({fullPath}) {"fail after max retries"} {this.MaxRetries}");
      }

      /// <summary>
      /// Delete all copied files from FileSystemFolder
      /// </summary>
      /// <param name="fsf"></param>
      /// <returns></returns>
      public Result FilesDelete(FileSystemFolder fsf)
      {
         if (fsf == null)
         {
            // Here fsf is null, so the interpolated value adds nothing to the message.
            return Result.Fail($"{nameof(FilesDelete)}({fsf}) {"fsf je null"}");
         }

         // Counts failed deletes instead of stopping at the first one, so the loop still tries
         // every listed file.
         int errCount = 0;

         //brisanje datoteka
         foreach (var fsInfo in fsf.Files(true))
         {
            // Each file gets the full FileDelete handling, including retries, and a file that has
            // already vanished counts as success.
            var result = FileDelete(fsInfo.FullName);

            if (result.Failure)
            {
               errCount++;
            }
         }

         if (errCount > 0)
         {
            // The message contains the literal parameter name "fsf" and the number of files that
            // could not be deleted.
            return Result.Fail($"{nameof(FilesDelete)}({nameof(fsf)}) {"Failed to delete some files"} ({errCount})");
         }

         return Result.Ok();
      }

      /// <summary>
      /// FileSystem.Directory.Delete (moguće ponavljanje u slučaju neuspjeha)
      /// </summary>
      /// <param name="fullPath">full path za brisanje</param>
      /// <param name="failIfNotExists">U slučaju false Result je Ok i u slučaju kad pokušavamo brisanje direktorija koji ne postoji.</param>
      public Result DirectoryDelete(string fullPath, bool failIfNotExists = false)
      {
         //osnovne provjere
         if (string.IsNullOrWhiteSpace(fullPath))
         {
            // Checks match FileDelete: an empty path fails, and a missing directory is Ok unless
            // failIfNotExists is true.
            return Result.Fail("DirectoryDelete(" + fullPath + ") fullPath je prazan");
         }
         if (!DirectoryEx.Exists(fullPath))
         {
            if (!failIfNotExists)
            {
               return Result.Ok();
            }
            else
            {
               return Result.Fail("DirectoryDelete(" + fullPath + ") fullPath ne postoji");
            }
         }

         int maxRetries = this.MaxRetries;
         do
         {
            try
            {
               // Same retry countdown as the other methods: with 20 retries, up to 21 recursive
               // delete attempts.
               DirectoryEx.Delete(fullPath, true); //izbrisati i sadržaj (datoteke i poddirektoriji)

               return Result.Ok();
            }
            catch (UnauthorizedAccessException ex)
            {
               // Access errors on the directory or anything inside it end the method without
               // retrying.
               return Result.Fail("DirectoryDelete(" + fullPath + ") nema prava " + ex.Message);
            }
            catch (Exception ex)
            {
               if (maxRetries < 1)
               {
                  return Result.Fail("DirectoryDelete(" + fullPath + ") " + ex.Message);
               }
               else
               {
                  Thread.Sleep(RetryTimeout);
               }
            }
         } while (maxRetries-- > 0);

         return Result.Fail($"{nameof(DirectoryDelete)}({fullPath}) {"fail after max retries"} {this.MaxRetries}");
      }

      /// <summary>
      /// Premjestanje direktorija (Move folder)
      /// </summary>
      /// <param name="source">Izvorni direktorij</param>
      /// <param name="destination">Odredišni direktorij</param>
      public Result DirectoryMove(string source, string destination)
      {
         //osnovne provjere
         if (string.IsNullOrWhiteSpace(source))
         {
            // Empty arguments and a missing source fail at once, without retries.
            return Result.Fail("DirectoryMove(" + source + "," + destination + ") source je prazan");
         }
         if (string.IsNullOrWhiteSpace(destination))
         {
            return Result.Fail("DirectoryMove(" + source + "," + destination + ") destination je prazan");
         }
         if (!DirectoryEx.Exists(source))
         {
            return Result.Fail("DirectoryMove(" + source + "," + destination + ") source ne postoji");
         }

         // Same retry countdown as the other methods: with 20 retries, up to 21 move attempts.
         int maxRetries = this.MaxRetries;
         do
         {
            try
            {
               // The catch filter below is checked before the general catch, so IOExceptions that
               // do not match it are retried.
               DirectoryEx.Move(source, destination);

               return Result.Ok();
            }
            catch (IOException) when (!DirectoryEx.Exists(destination)
               && !string.Equals(Path.GetPathRoot(Path.GetFullPath(source)), Path.GetPathRoot(Path.GetFullPath(destination)), StringComparison.OrdinalIgnoreCase)) //The destination is on another drive. 
            {
               //ako destinacija ne podržava MoveFile ==> kopira pa brisanje
               var result1 = DirectoryCopy(source, destination);

               // If the copy fails, part of the tree may already be at the destination, and the
               // source is left in place.
               if (result1.Failure)
               {
                  return result1;
               }

               // The source tree is removed, recursively, only after the whole copy has succeeded.
               return DirectoryDelete(source, false);
            }
            catch (Exception ex)
            {
               // Other errors, including access errors and IOExceptions that do not match the
               // filter, are retried until the countdown reaches 0.
               if (maxRetries < 1)
               {
                  return Result.Fail("DirectoryMove(" + source + "," + destination + ") " + ex.Message);
               }
               else
               {
                  Thread.Sleep(RetryTimeout);
               }
            }
         } while (maxRetries-- > 0);

         return Result.Fail($"{nameof(DirectoryMove)}({source},{destination}) {"fail after max retries"} {this.MaxRetries}");
      }

      /// <summary>
      /// Kopiranje direktorija (Copy folder)
      /// </summary>
      /// <param name="source">Izvorni direktorij</param>
      /// <param name="destination">Odredišni direktorij</param>
      /// <remarks>
      /// https://stackoverflow.com/questions/58744/copy-the-entire-contents-of-a-directory-in-c-sharp
      /// </remarks>
      public Result DirectoryCopy(string source, string destination)
      {
         //osnovne provjere
         if (string.IsNullOrWhiteSpace(source))
         {
            // Empty arguments and a missing source fail before anything is created.
            return Result.Fail("DirectoryCopy(" + source + "," + destination + ") source je prazan");
         }
         if (string.IsNullOrWhiteSpace(destination))
         {
            return Result.Fail("DirectoryCopy(" + source + "," + destination + ") destination je prazan");
         }
         if (!DirectoryEx.Exists(source))
         {
            return Result.Fail("DirectoryCopy(" + source + "," + destination + ") source ne postoji");
         }
         // The destination is created if missing; DirectoryCreate does its own retries, and an
         // existing destination is merged into rather than cleared.
         if (!DirectoryEx.Exists(destination))
         {
            var result1 = DirectoryCreate(destination);

            if (result1.Failure)
            {
               return result1;
            }
         }

         // Listing errors from GetFiles or GetDirectories end up in the catch below as a single
         // Fail with no retry at this level; each file copy still retries inside FileCopy.
         try
         {
            // Copy all the files & Replaces any files with the same name
            foreach (string sourceFile in DirectoryEx.GetFiles(source))
            {
               // Keeps only the file name, so "src\a.txt" copied to "dst" becomes "dst\a.txt";
               // only top-level files are copied here, and subdirectories follow below.
               string destinationFile = Path.Combine(destination, Path.GetFileName(sourceFile));

               var result1 = FileCopy(sourceFile, destinationFile);

               if (result1.Failure)
               {
                  // The first failed file stops the whole copy, so files already copied stay at
                  // the destination.
                  return result1;
               }
            }

            // For each subdirectory, call the copyDirectory function again
            foreach (string sourceSubDiretory in DirectoryEx.GetDirectories(source))
            {
               // GetFileName returns the last part of the subdirectory path, so "src\sub" maps to
               // "dst\sub".
               string destinationSubDirectory = Path.Combine(destination, Path.GetFileName(sourceSubDiretory));

               // The recursive call repeats the checks, creates the subdirectory and copies its
               // contents, so the full tree is copied depth-first.
               var result1 = DirectoryCopy(sourceSubDiretory, destinationSubDirectory);

               if (result1.Failure)
               {
                  return result1;
               }
            }
         }
         catch (Exception ex)
         {
            return Result.Fail($"{nameof(DirectoryCopy)}({source},{destination}) {ex.Message}");
         }

         return Result.Ok();
      }

      /// <summary>
      /// Wait file to release
      /// </summary>
      /// <param name="fileName">file</param>
      /// <param name="maxRetries">maxRetries</param>
      /// <param name="retryTimeout">retryTimeout</param>
      /// <param name="logger">logger</param>
      /// <returns>Result.Ok or Result.Fail</returns>
      public Result WaitReady(string fileName, int maxRetries = 20, int retryTimeout = 500, ILogger logger = null)
      {
         // Same replacement of values below 1 as the constructor, but these parameters are
         // independent of MaxRetries and RetryTimeout.
         if (maxRetries < 1)
         {
            maxRetries = 20;
         }
         if (retryTimeout < 1)
         {
            retryTimeout = 500;
         }

         // Trace with maxRetries 20: the counter goes 20, 19, down to 0, giving up to 21 open
         // attempts and 20 sleeps before the break at 0.
         int counter = maxRetries;
         do
         {
            try
            {
               // Opening for ReadWrite while sharing ReadWrite succeeds only once no other process
               // holds the file in a conflicting way; the stream is closed again right away by the
               // using block.
               using (Stream fileStream = FileEx.Open(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
               {
                  if (fileStream != null)
                  {
                     if (logger != null)
                     {
                        // Logging is optional, and every log call is guarded against a null
                        // logger.
                        logger.LogDebug("Output file " + fileName + " ready.");
                     }

                     return Result.Ok();
                  }
               }
            }
            catch (FileNotFoundException f)
            {
               if (logger != null)
               {
                  logger.LogError("WaitReady - Error: Output file " + fileName + " not yet ready (" + f.Message + ")");
               }
            }
            catch (IOException ioe)
            {
               if (logger != null)
               {
                  logger.LogError("WaitReady - Error: Output file " + fileName + " not yet ready (" + ioe.Message + ")");
               }
            }
            catch (UnauthorizedAccessException uae)
            {
               if (logger != null)
               {
                  logger.LogError("WaitReady - Error: Output file " + fileName + " not yet ready (" + uae.Message + ")");
               }
            }
            // Breaking here skips the last sleep, so after the final failed attempt the method
            // returns Fail without waiting again.
            if (counter < 1)
            {
               break;
            }

            Thread.Sleep(retryTimeout);
         } while (counter-- > 0);

         return Result.Fail($"{nameof(WaitReady)}({fileName}) {"fail after max retries"} {maxRetries}");
      }

   }
}
