/*
 * Builds a Polly registry of three named retry policies, each catching only SQLiteException and
 * retrying up to 10 times with a fixed delay. Reads and writes wait 50 ms between attempts, so at
 * most 11 attempts with 500 ms of total waiting. Opening a connection waits 10 ms.
 */
using System;
using System.Data.SQLite;
using Polly;
using Polly.Registry;

namespace CezihSqlite.Repository {
    public class DefaultPolicies {
        public IReadOnlyPolicyRegistry<string> Registry { get; }

        public DefaultPolicies() {
            var sqliteReadPolicy = Policy.Handle<SQLiteException>()
                .WaitAndRetry(10, retryAttempt => TimeSpan.FromMilliseconds(50));
            var sqliteWritePolicy = Policy.Handle<SQLiteException>()
                .WaitAndRetry(10, retryAttempt => TimeSpan.FromMilliseconds(50));
            var sqliteOpenConnectionPolicy = Policy.Handle<SQLiteException>()
                .WaitAndRetry(10, retryAttempt => TimeSpan.FromMilliseconds(10));

            // Consumers look up these string keys, so renaming a key silently detaches that
            // policy.
            var registry = new PolicyRegistry {
                {"SqliteReadPolicy", sqliteReadPolicy},
                {"SqliteWritePolicy", sqliteWritePolicy},
                {"SqliteOpenConnectionPolicy", sqliteOpenConnectionPolicy}
            };

            Registry = registry;
        }
    }
}
