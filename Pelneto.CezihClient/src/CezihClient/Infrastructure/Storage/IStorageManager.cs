/*
 * Declares storage initialization and repository lookup by interval string or timestamp.
 */
using System;
using CezihSqlite.Repository;

namespace CezihClient.Infrastructure.Storage;
public interface IStorageManager
{
    /// <summary>
    /// Nullable, so callers must handle the case where no repository is current.
    /// </summary>
    IRepository? CurrentRepository { get; }
    IRepository GetRepository(string forInterval);
    IRepository GetRepository(DateTime forTimeStamp);
    bool Init();
}
