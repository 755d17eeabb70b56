/*
 * Stores named string settings in a LiteDB collection and reads them back as Result values. Each
 * method that touches the database runs inside the storage policy, opens its own LiteDatabase
 * through OpenDbAsync and disposes it at the end, so no connection is kept between calls.
 * WriteSimpleValueAsync and ReadSimpleValueAsync are thin wrappers over SaveSimpleSettingsAsync
 * and ReadSimpleSettingsAsync. Exceptions that escape the policy are logged and turned into failed
 * Results.
 */
using Pelneto.FailureHandling;
using Pelneto.Storage;
using LiteDB;
using SyreLia.Storage;
using Polly;
using System.Threading.Tasks;
using System;

namespace SyreLia.Storage
{
  public class SettingsRepository : Pelneto.Storage.RepositorySimple, ISettingsRepository
  {
    private readonly AsyncPolicy _storagePolicy;
    /// <summary>
    /// This token is checked only in OpenDbAsync before each open attempt; a cancelled token makes
    /// operations fail with "CancellationRequested" instead of throwing.
    /// </summary>
    private readonly System.Threading.CancellationToken _ct;

    public SettingsRepository(Pelneto.Log.ILogger logger, string dataFolder, string fileNamePrefix, string fileType, string password,
      bool dontEncrypt, bool sharedConnection, AsyncPolicy storagePolicy, System.Threading.CancellationToken ct)
      : base(StorageConventions.SettingsStorageName, logger, password, dataFolder, fileNamePrefix, fileType, !dontEncrypt, sharedConnection)
    {
      // Without a supplied policy, LiteException is retried up to 10 times, 50 ms apart; other
      // exceptions, and a LiteException after the last retry, reach the callers' catch blocks.
      _storagePolicy = storagePolicy ?? Policy.Handle<LiteException>().WaitAndRetryAsync(StorageConventions.MaxSettingsRetries,
        _ => TimeSpan.FromMilliseconds(StorageConventions.WaitOnSettingsError));
      _ct = ct;
    }

    /*
     * Opens the LiteDb file; on error deletes the database files and retries
     */
    private async Task<Result<LiteDatabase>> OpenDbAsync()
    {
      // The check below post-decrements, so a count of 3 allows five attempts: failures seen with
      // retry at 3, 2, 1 and 0 retry again, and only the one seen at -1 gives up.
      int retry = StorageConventions.OpenDbMaxRetries;

      while (true)
      {
        try
        {
          if (_ct.IsCancellationRequested)
          {
            return Result.Fail<LiteDatabase>("CancellationRequested");
          }

          // enable UTC mode globally
          return Result.Ok(new LiteDatabase(_connectionString) { UtcDate = true });
        }
        catch (Exception e)
        {
          await Task.Delay(StorageConventions.WaitOnExceptionMs);
          // A failed open deletes the database files, so stored settings are lost and the next
          // attempt starts from a new file. The second call, with false, runs only when the first
          // reports zero files deleted, and deletion errors are only logged.
          LiteDbHelper.DeleteDatabaseFiles(_dbFullPath, true).OnFailure(result => Logger.LogError(RepoName + ".OpenDbAsync " + result.Error))
            .OnSuccess(deleted =>
            {
              if (deleted == 0)
              {
                LiteDbHelper.DeleteDatabaseFiles(_dbFullPath, false).OnFailure(r2 => Logger.LogError(RepoName + ".OpenDbAsync " + r2.Error));
              }
            });

          if (retry-- < 0)
          {
            var errorMessage = $"{RepoName}.OpenDbAsync ne mogu otvoriti {_dbFullPath}";
            Logger.LogException(errorMessage, e);
            return Result.Fail<LiteDatabase>(errorMessage);
          }
          await Task.Delay(StorageConventions.WaitOnExceptionBeforeRetryMs);
          continue;
        }

      } // no while 

    } // OpenDbAsync


    /*
     * Add new or modify existing SimpleSettingsModel
     */
    public async Task<Result> ModifySimpleSettingsAsync(string name, string? newValue, string? newNote = null, Func<string?, string?>? updateValueFunc = null, Func<SimpleSettingsModel, SimpleSettingsModel>? updateSettingFunc = null)
    {
      try
      {
        // The policy wraps open, read and write together, so a retried LiteException repeats the
        // whole operation; a failed open comes back as a failed Result, which an exception policy
        // does not retry.
        return await _storagePolicy.ExecuteAsync(async () =>
        {
          var read = await OpenDbAsync();
          if (read.Failure)
          {
            return read;
          }

          // Null or whitespace becomes empty here, so a blank newValue in the plain branch clears
          // the stored value, while a blank newNote keeps the old note.
          newValue = string.IsNullOrWhiteSpace(newValue) ? string.Empty : newValue;
          newNote = string.IsNullOrWhiteSpace(newNote) ? string.Empty : newNote;

          using var db = read.Value;
          var col = db.GetCollection<SimpleSettingsModel>(StorageConventions.SettingsCollectionName, LiteDB.BsonAutoId.Int64);
          // This index on Name is not unique, so two records with the same name are not prevented,
          // and FindOne then returns only one of them.
          col.EnsureIndex(setting => setting.Name, false); // must create due to index=false

          var foundDb = col.FindOne(x => x.Name == name);
          if (foundDb != null)
          {
            var updatedSetting = foundDb;
            // updateValueFunc takes precedence over updateSettingFunc, which takes precedence over
            // newValue; updateSettingFunc ignores newNote and receives the stored record itself.
            if (updateValueFunc != null)
            {
              updatedSetting.Value = updateValueFunc(updatedSetting.Value);
              updatedSetting.Note = string.IsNullOrWhiteSpace(newNote) ? updatedSetting.Note : newNote;
            } else if (updateSettingFunc != null)
            {
              updatedSetting = updateSettingFunc(foundDb);
            } else
            {
              updatedSetting.Value = newValue;
              updatedSetting.Note = string.IsNullOrWhiteSpace(newNote) ? updatedSetting.Note : newNote;
            }
            // These two steps run after any branch, so even a record returned by updateSettingFunc
            // gets a fresh UpdatedTs and a non-null Note.
            updatedSetting.UpdatedTs = DateTime.UtcNow;
            updatedSetting.Note = string.IsNullOrWhiteSpace(updatedSetting.Note) ? string.Empty : updatedSetting.Note;
            col.Update(updatedSetting);
          } else
          {
            // On insert, updateValueFunc is called with an empty string, so
            // SettingsHelper.IncrementValue stores "1" for a missing name, while on update it
            // turns a stored "4" into "5"; updateSettingFunc is not used here.
            var settingsDTO = new SimpleSettingsModel
            {
              Name = name,
              Value = updateValueFunc != null ? updateValueFunc(string.Empty) : newValue,
              Note = newNote,
              CreatedTs = DateTime.UtcNow,
              UpdatedTs = DateTime.UtcNow
            };
            settingsDTO.Id = Guid.NewGuid().ToString();
            settingsDTO.Note = string.IsNullOrWhiteSpace(settingsDTO.Note) ? string.Empty : settingsDTO.Note;
            col.Insert(settingsDTO);
          }
          return Result.Ok();
        }); // _storagePolicy.ExecuteAsync
      }
      catch (Exception e)
      {
        string msg = $"ModifySimpleSettingsAsync(name={name})";
        Logger.LogException(msg, e);
        return Result.Fail(msg + ' ' + e.Message);
      }
    } // ModifySettingsAsync




    /*
     * Add new or modify existing SimpleSettingsModel
     */
    public async Task<Result> SaveSimpleSettingsAsync(SimpleSettingsModel settingsDTO)
    {
      // The null check comes before the try because the catch block reads settingsDTO.Name.
      if (settingsDTO == null)
      {
        return Result.Fail("SaveSimpleSettingsAsync settingsDTO je null !?");
      }

      try
      {
        return await _storagePolicy.ExecuteAsync(async () =>
        {
          var read = await OpenDbAsync();
          if (read.Failure)
          {
            return read;
          }

          using var db = read.Value;
          var col = db.GetCollection<SimpleSettingsModel>(StorageConventions.SettingsCollectionName, LiteDB.BsonAutoId.Int64);
          col.EnsureIndex(setting => setting.Name, false); // must create due to index=false

          var foundDb = col.FindOne(x => x.Name == settingsDTO.Name);
          if (foundDb != null)
          {
            // Only Value, Note and UpdatedTs are copied, so the stored Id and CreatedTs stay;
            // unlike ModifySimpleSettingsAsync, a blank Note replaces the old note with empty.
            foundDb.Value = settingsDTO.Value;
            foundDb.UpdatedTs = DateTime.UtcNow;
            foundDb.Note = string.IsNullOrWhiteSpace(settingsDTO.Note) ? string.Empty : settingsDTO.Note;
            col.Update(foundDb);
          } else
          {
            // On insert, the caller's own object is filled in and stored, so afterwards it carries
            // the new timestamps and GUID Id.
            settingsDTO.CreatedTs = DateTime.UtcNow;
            settingsDTO.UpdatedTs = DateTime.UtcNow;
            settingsDTO.Id = Guid.NewGuid().ToString();
            settingsDTO.Note = string.IsNullOrWhiteSpace(settingsDTO.Note) ? string.Empty : settingsDTO.Note;
            col.Insert(settingsDTO);
          }

          return Result.Ok();
        }); // _storagePolicy.ExecuteAsync
      }
      catch (Exception e)
      {
        string msg = $"SaveSimpleSettingsAsync(name={settingsDTO.Name})";
        Logger.LogException(msg, e);
        return Result.Fail(msg + ' ' + e.Message);
      }
    } // SaveSimpleSettingsAsync




    /*
     * Find by name
     */
    public async Task<Result<SimpleSettingsModel>> ReadSimpleSettingsAsync(string name)
    {
      try
      {
        return await _storagePolicy.ExecuteAsync(async () =>
        {
          var read = await OpenDbAsync();
          if (read.Failure)
          {
            return Result.Fail<SimpleSettingsModel>(read.Error);
          }

          using var db = read.Value;
          var col = db.GetCollection<SimpleSettingsModel>(StorageConventions.SettingsCollectionName, LiteDB.BsonAutoId.Int64);
          col.EnsureIndex(setting => setting.Name, false); // must create due to index=false

          var foundDb = col.FindOne(x => x.Name == name);

          // A missing name gives a failed Result, not an Ok holding null.
          return foundDb != null
            ? Result.Ok(foundDb)
            : Result.Fail<SimpleSettingsModel>("ReadSimpleSettingsAsync name=" + name + ": ne postoji");
        }); // _storagePolicy.ExecuteAsync
      }
      catch (Exception e)
      {
        string? msg = $"ReadSimpleSettingsAsync(name={name})";
        Logger.LogException(msg, e);
        return Result.Fail<SimpleSettingsModel>(msg + ' ' + e.Message);
      }

    } // ReadSimpleSettingsAsync



    /* 
     * simple write value vrijednost na ključu name 
     */
    public Task<Result> WriteSimpleValueAsync(string name, string value, string? note = null)
    {
      SimpleSettingsModel setting = new()
      {
        Name = name,
        Value = value,
        Note = note == null ? string.Empty : note
      };
      // This goes through the save path, so an existing note is overwritten with note or empty.
      return SaveSimpleSettingsAsync(setting);
    } // WriteSimpleValueAsync


    /*
     * Reads value stored for key=name
     * or an empty string on error
     */
    public async Task<string> ReadSimpleValueAsync(string name)
    {
      Result<SimpleSettingsModel> read = await ReadSimpleSettingsAsync(name);
      // Missing names and storage errors both yield an empty string, which callers cannot tell
      // apart from a stored empty value.
      return read.Success ? read.Value.Value : string.Empty;
    } // ReadSimpleValueAsync


  } // class SettingsRepository
} // namespace
