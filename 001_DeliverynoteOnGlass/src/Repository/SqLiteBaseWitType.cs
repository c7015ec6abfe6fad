/*
 * Opens SQLite async connections that read, write, create the file if needed and share the cache,
 * and that store DateTime values as ticks. SqLiteBaseWitType creates the table for T in its
 * constructor and then passes its connection to InitDbConnection. SqLiteBase only opens the
 * connection; table creation waits until GetDatabaseConnection is called for a type. Both enable
 * write-ahead logging and create the table only when the connection has no mapping for that type
 * yet.
 */
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
namespace DeliverynoteOnGlass.Repository
{
    public class SqLiteBaseWitType<T> : BaseRepository<T>
        where T : BaseEntity, new()
    {
        private readonly SQLite.SQLiteAsyncConnection _DatabaseConnection;
        public SqLiteBaseWitType(string databasePath)
        {
            _DatabaseConnection = new SQLite.SQLiteAsyncConnection(databasePath, SQLite.SQLiteOpenFlags.ReadWrite | SQLite.SQLiteOpenFlags.Create | SQLite.SQLiteOpenFlags.SharedCache, true);
            // The table is created only when T has no mapping yet on this connection; the call
            // completes before the constructor returns.
            if (_DatabaseConnection.TableMappings.All(x => x.MappedType != typeof(T)))
            {
                _DatabaseConnection.EnableWriteAheadLoggingAsync().GetAwaiter().GetResult();
                _DatabaseConnection.CreateTablesAsync(SQLite.CreateFlags.None, typeof(T)).GetAwaiter().GetResult();
            }

            // The connection is handed over only after the table creation has finished.
            InitDbConnection(_DatabaseConnection);
        }
    }

    public abstract class SqLiteBase
    {
        /// <summary>
        /// Creates no tables; a subclass or GetDatabaseConnection does that for each type.
        /// </summary>
        public SqLiteBase(string databasePath)
        {
            DatabaseFullPath = databasePath;

            DatabaseConnection = new SQLite.SQLiteAsyncConnection(DatabaseFullPath, SQLite.SQLiteOpenFlags.ReadWrite | SQLite.SQLiteOpenFlags.Create | SQLite.SQLiteOpenFlags.SharedCache, true);
        }

        public string DatabaseFullPath { get; }

        internal SQLite.SQLiteAsyncConnection DatabaseConnection { get; }

        /// <summary>
        /// Asynchronous, on-demand form of the constructor check. Repeat calls for a type that is
        /// already mapped return the connection directly.
        /// </summary>
        protected async Task<SQLite.SQLiteAsyncConnection> GetDatabaseConnection<T>()
        {
            if (DatabaseConnection.TableMappings.All(x => x.MappedType != typeof(T)))
            {
                await DatabaseConnection.EnableWriteAheadLoggingAsync().ConfigureAwait(false);
                await DatabaseConnection.CreateTablesAsync(SQLite.CreateFlags.None, typeof(T)).ConfigureAwait(false);
            }

            return DatabaseConnection;
        }
    }
}
