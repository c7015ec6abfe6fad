/*
 * Keeps LocalNoteActivity rows in a local SQLite table, where a row is identified by Id together
 * with DeliveryNoteId. The public InsertAsync, UpdateAsync and DeleteAsync apply that pair. The
 * methods ending in Internal write or query through the connection without it. InsertAsync and
 * InsertAsyncInternal both end in UpdateAsync when the pair exists, and UpdateAsync throws when it
 * does not.
 */
using System.Threading.Tasks;
using DeliverynoteOnGlass.Model;
using System.Collections.Generic;
using System;
using System.Linq;
using SQLite;
using DeliveryNoteWebService.Common.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Service;

namespace DeliverynoteOnGlass.Repository
{
    public class DeliveryNoteActivityRepository : SqLiteBase
    {
        private readonly SQLiteAsyncConnection _DatabaseConnection;

        public DeliveryNoteActivityRepository(string databasePath) : base(databasePath)
        {
            // Creates the table before returning, so queries made right after construction find it.
            if (DatabaseConnection.TableMappings.All(x => x.MappedType != typeof(LocalNoteActivity)))
            {
                DatabaseConnection.EnableWriteAheadLoggingAsync().GetAwaiter().GetResult();
                DatabaseConnection.CreateTablesAsync(CreateFlags.None, typeof(LocalNoteActivity)).GetAwaiter().GetResult();
            }
        }


        /// <summary>
        /// An existing row with the same Id and DeliveryNoteId is updated; otherwise
        /// InsertAsyncInternal runs, which checks Id and DeliveryNoteId again.
        /// </summary>
        public async Task<int> InsertAsync(LocalNoteActivity localNoteActivity)
        {
            var existingOrder = await Table.FirstOrDefaultAsync(x => x.Id == localNoteActivity.Id && x.DeliveryNoteId == localNoteActivity.DeliveryNoteId);
            if (existingOrder != null)
            {
                return await UpdateAsync(localNoteActivity);
            }
            return await InsertAsyncInternal(localNoteActivity);
        }


        public async Task<int> UpdateAsync(LocalNoteActivity localNoteActivity)
        {
            // The lookup only checks that the pair exists; a miss throws KeyNotFoundException.
            var existingNoteActivity = await Table.FirstOrDefaultAsync(x => x.Id == localNoteActivity.Id && x.DeliveryNoteId == localNoteActivity.DeliveryNoteId);
            if (existingNoteActivity == null)
            {
                throw new KeyNotFoundException($"The Article with Name {localNoteActivity?.ArticleNo} for DeliveryNoteId {localNoteActivity?.DeliveryNoteId} not found with OriginalId {localNoteActivity?.Id}");
            }
            // The stored row is not merged: the argument itself, with all its fields, is what gets
            // written.
            existingNoteActivity = localNoteActivity;
            return await UpdateAsyncInternal(existingNoteActivity);
        }

        public async Task<int> DeleteAsync(LocalNoteActivity localNoteActivity)
        {
            // An Id of 0 or below throws ArgumentNullException before any query runs.
            if (localNoteActivity.Id <= 0)
            {
                throw new ArgumentNullException($"No ID is given for the Article with Name {localNoteActivity?.ArticleNo} for DeliveryNoteId {localNoteActivity?.DeliveryNoteId}");
            }

            // Both Id and DeliveryNoteId must match, so a row with this Id under another note
            // stays; the result is the number of rows deleted.
            return await Table.Where(x => x.Id == localNoteActivity.Id && x.DeliveryNoteId == localNoteActivity.DeliveryNoteId).DeleteAsync();
        }

        #region Basic Commands

        /// <summary>
        /// Builds a fresh query over the table on each access, used by the public methods above.
        /// </summary>
        public AsyncTableQuery<LocalNoteActivity> Table => DatabaseConnection.Table<LocalNoteActivity>();

        /// <summary>
        /// Looks up by Id and DeliveryNoteId. A hit goes through the public UpdateAsync; otherwise
        /// the entity is inserted.
        /// </summary>
        public async Task<int> InsertAsyncInternal(LocalNoteActivity entity)
        {
            var existingEntity = await DatabaseConnection.Table<LocalNoteActivity>().FirstOrDefaultAsync(x => x.Id == entity.Id && x.DeliveryNoteId == entity.DeliveryNoteId);
            if (existingEntity != null)
            {
                return await UpdateAsync(entity);
            }
            return await DatabaseConnection.InsertAsync(entity);
        }
        public async Task<int> UpdateAsyncInternal(LocalNoteActivity entity)
        {
            // Writes the entity as given, without the DeliveryNoteId check that the public
            // UpdateAsync makes.
            return await DatabaseConnection.UpdateAsync(entity);
        }
        public async Task<int> DeleteAsyncInternal(LocalNoteActivity entity)
        {
            // Deletes by the entity itself, without the Id checks of DeleteAsync.
            return await DatabaseConnection.DeleteAsync(entity);
        }
        public async Task<List<LocalNoteActivity>> QueryAsyncInternal(System.Linq.Expressions.Expression<Func<LocalNoteActivity, bool>> expression)
        {
            // Returns every row the expression matches, as a list that is empty when none do.
            return await DatabaseConnection.Table<LocalNoteActivity>().Where(expression).ToListAsync();
        }
        #endregion
    }
}
