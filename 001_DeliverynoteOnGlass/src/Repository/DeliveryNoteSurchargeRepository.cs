using System.Threading.Tasks;
using DeliverynoteOnGlass.Model;
using System.Collections.Generic;
using System;
using System.Linq;
using SQLite;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Service;

namespace DeliverynoteOnGlass.Repository
{
    /// <summary>
    /// Surcharges are matched by OriginalId, DeliveryNoteId, SortOrder and ArticleNo on insert, but
    /// only by OriginalId and DeliveryNoteId on update; delete goes by the local Id.
    /// </summary>
    public class DeliveryNoteSurchargeRepository : SqLiteBase
    {
        private readonly SQLiteAsyncConnection _DatabaseConnection;

        /// <summary>
        /// Creates the table before returning, so queries made right after construction find it.
        /// </summary>
        public DeliveryNoteSurchargeRepository(string databasePath) : base(databasePath)
        {
            if (DatabaseConnection.TableMappings.All(x => x.MappedType != typeof(LocalNotePriceSupplement)))
            {
                DatabaseConnection.EnableWriteAheadLoggingAsync().GetAwaiter().GetResult();
                DatabaseConnection.CreateTablesAsync(CreateFlags.None, typeof(LocalNotePriceSupplement)).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// A matching row found on all four key fields turns the insert into an update. Otherwise
        /// InsertAsyncInternal runs, which applies two further duplicate checks.
        /// </summary>
        public async Task<int> InsertAsync(LocalNotePriceSupplement localPriceSupplement)
        {
            var existignSurcharge = await Table.FirstOrDefaultAsync(x => x.OriginalId == localPriceSupplement.OriginalId && x.DeliveryNoteId==localPriceSupplement.DeliveryNoteId && x.SortOrder == localPriceSupplement.SortOrder && x.ArticleNo == localPriceSupplement.ArticleNo);
            if (existignSurcharge != null)
            {
                if (localPriceSupplement.Id <= 0)
                {
                    localPriceSupplement.Id = existignSurcharge.Id;
                }
                return await UpdateAsync(localPriceSupplement);
            }
            return await InsertAsyncInternal(localPriceSupplement);
        }

        /// <summary>
        /// A missing row only logs a warning and does not stop the method. The write then goes by
        /// the argument's Id, or by the found row's Id when the argument has none, so the returned
        /// count is 0 when no row has that Id.
        /// </summary>
        public async Task<int> UpdateAsync(LocalNotePriceSupplement localPriceSupplement)
        {
            var existingSurcharge = await Table.FirstOrDefaultAsync(x => x.OriginalId == localPriceSupplement.OriginalId && x.DeliveryNoteId == localPriceSupplement.DeliveryNoteId);
            if (existingSurcharge == null)
            {
                MagicLogger.Instance.LogWarn($"The Article with Name {localPriceSupplement?.ArticleNo} for DeliveryNoteId {localPriceSupplement?.DeliveryNoteId} not found with OriginalId {localPriceSupplement?.Id}").SafeFireAndForget();
            }
            else if (localPriceSupplement.Id <= 0)
            {
                localPriceSupplement.Id = existingSurcharge.Id;
            }
            existingSurcharge = localPriceSupplement;
            return await UpdateAsyncInternal(existingSurcharge);
        }

        /// <summary>
        /// With a local Id only that row is deleted. With none, the match is narrowed by ArticleNo
        /// and Quantity so that other surcharges under the same OriginalId on this note are kept.
        /// </summary>
        public async Task<int> DeleteAsync(LocalNotePriceSupplement localPriceSupplement)
        {
            if (localPriceSupplement.Id <= 0)
            {
                MagicLogger.Instance.LogWarn($"No ID is given for the Article with Name {localPriceSupplement?.ArticleNo} for DeliveryNoteId {localPriceSupplement?.DeliveryNoteId}- Delete it from DB").SafeFireAndForget();
                return await Table.Where(x => x.OriginalId == localPriceSupplement.OriginalId && x.DeliveryNoteId == localPriceSupplement.DeliveryNoteId && x.ArticleNo == localPriceSupplement.ArticleNo && x.Quantity == localPriceSupplement.Quantity).DeleteAsync();
            }

            return await Table.Where(x => x.Id == localPriceSupplement.Id).DeleteAsync();
        }

        #region Basic Commands

        public AsyncTableQuery<LocalNotePriceSupplement> Table => DatabaseConnection.Table<LocalNotePriceSupplement>();

        /// <summary>
        /// Two duplicate checks run in turn: first by local Id, then by description, note, quantity
        /// and charge type. A hit on either becomes an update, so two entries that differ only in
        /// price or sort order are stored once.
        /// </summary>
        public async Task<int> InsertAsyncInternal(LocalNotePriceSupplement entity)
        {

            var tableQuery = DatabaseConnection.Table<LocalNotePriceSupplement>();
            var existingEntity = await tableQuery.FirstOrDefaultAsync(x => x.Id == entity.Id);
            if (existingEntity != null)
            {
                return await UpdateAsync(entity);
            }
            var existingArticle = await tableQuery.FirstOrDefaultAsync(x => x.ArticleDescription == entity.ArticleDescription && x.DeliveryNoteId==entity.DeliveryNoteId && x.Quantity==entity.Quantity && x.ChargeType==entity.ChargeType);
            if (existingArticle != null)
            {
                entity.Id = existingArticle.Id;
                return await UpdateAsync(entity);
            }
            return await DatabaseConnection.InsertAsync(entity);
        }
        public async Task<int> UpdateAsyncInternal(LocalNotePriceSupplement entity)
        {
            return await DatabaseConnection.UpdateAsync(entity);
        }
        public async Task<int> DeleteAsyncInternal(LocalNotePriceSupplement entity)
        {
            return await DatabaseConnection.DeleteAsync(entity);
        }
        public async Task<List<LocalNotePriceSupplement>> QueryAsyncInternal(System.Linq.Expressions.Expression<Func<LocalNotePriceSupplement, bool>> expression)
        {
            return await DatabaseConnection.Table<LocalNotePriceSupplement>().Where(expression).ToListAsync();
        }
        #endregion
    }
}
