/*
 * Stores note attachments in a local SQLite table and reads them back by local Id or by delivery
 * note. Unlike the other repositories here, InsertAsync does no lookup first, so each call adds a
 * row.
 */
using SQLite;

using System;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Model;
using System.Collections.Generic;
using DeliverynoteOnGlass.Extensions;

namespace DeliverynoteOnGlass.Repository
{
    public class LocalNoteAttachmentRepository : SqLiteBase
    {
        public LocalNoteAttachmentRepository(string databasePath) : base(databasePath)
        {
            // Creates the table before returning, so queries made right after construction find it.
            if (DatabaseConnection.TableMappings.All(x => x.MappedType != typeof(LocalNoteAttachment)))
            {
                DatabaseConnection.EnableWriteAheadLoggingAsync().GetAwaiter().GetResult();
                DatabaseConnection.CreateTablesAsync(CreateFlags.None, typeof(LocalNoteAttachment)).GetAwaiter().GetResult();
            }
        }

        public AsyncTableQuery<LocalNoteAttachment> Table => DatabaseConnection.Table<LocalNoteAttachment>();


        /// <summary>
        /// Returns null when no attachment has this Id.
        /// </summary>
        public async Task<LocalNoteAttachment> GetLocalNoteAttachmentByAttachmentIdAsync(int attachmentId)
        {
            return await Table.FirstOrDefaultAsync(x => x.Id == attachmentId);
        }

        /// <summary>
        /// Returns every attachment of one delivery note, as an empty list when it has none.
        /// </summary>
        public async Task<List<LocalNoteAttachment>> GetLocalNoteAttachmentsByDeliveryNoteIdAsync(int deliveryNoteId)
        {
            return await Table.Where(x => x.DeliveryNoteId == deliveryNoteId).ToListAsync();
        }

        /// <summary>
        /// Calling this twice with the same data gives two rows, since nothing here checks for an
        /// existing one.
        /// </summary>
        public async Task<int> InsertAsync(LocalNoteAttachment entity)
        {
            return await DatabaseConnection.InsertAsync(entity);
        }
        public async Task<int> DeleteAsync(LocalNoteAttachment entity)
        {
            return await DatabaseConnection.DeleteAsync(entity);
        }
        public async Task<int> UpdateAsync(LocalNoteAttachment entity)
        {
            return await DatabaseConnection.UpdateAsync(entity);
        }
        /// <summary>
        /// General filter for cases the two lookups above do not cover.
        /// </summary>
        public async Task<List<LocalNoteAttachment>> QueryAsync(System.Linq.Expressions.Expression<Func<LocalNoteAttachment, bool>> expression)
        {
            return await DatabaseConnection.Table<LocalNoteAttachment>().Where(expression).ToListAsync();
        }
    }
}
