/*
 * Stores comment templates in a local SQLite table, where a row is found by the pair OriginalId
 * and NoteType. DTOs from the web service are turned into LocalCommentTemplate by
 * LocalCommentTemplate.Create and then take the same pair-based path as entities. An insert whose
 * pair already exists becomes an update, and an update changes only Message.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Linq;
using System;
using DeliverynoteOnGlass.Model;
using SQLite;
using DeliverynoteOnGlass.Extensions;

namespace DeliverynoteOnGlass.Repository
{
    public class CommentRepository : SqLiteBase
    {
        public CommentRepository(string databasePath) : base(databasePath)
        {
            // Creates the table before returning, so queries made right after construction find it.
            if (DatabaseConnection.TableMappings.All(x => x.MappedType != typeof(LocalCommentTemplate)))
            {
                DatabaseConnection.EnableWriteAheadLoggingAsync().GetAwaiter().GetResult();
                DatabaseConnection.CreateTablesAsync(CreateFlags.None, typeof(LocalCommentTemplate)).GetAwaiter().GetResult();
            }
        }

        public async Task<List<LocalCommentTemplate>> GetAllAsync()
        {
            return await QueryAsync(x => true);
        }

        public async Task<int> InsertAsync(DeliveryNoteWebService.Common.Dtos.CommentTemplateDto commentTemplate)
        {
            return await InsertAsync(LocalCommentTemplate.Create(commentTemplate));
        }

        public async Task<int> UpdateAsync(DeliveryNoteWebService.Common.Dtos.CommentTemplateDto commentTemplate)
        {
            return await UpdateAsync(LocalCommentTemplate.Create(commentTemplate));

        }

        /// <summary>
        /// Deletes every row the expression matches and returns the count; passing x =&gt; true
        /// empties the table.
        /// </summary>
        public async Task<int> DeleteAllAsync(Expression<Func<LocalCommentTemplate, bool>> expression)
        {
            return await Table.Where(expression).DeleteAsync();
        }


        #region Basic Commands

        public AsyncTableQuery<LocalCommentTemplate> Table => DatabaseConnection.Table<LocalCommentTemplate>();

        /// <summary>
        /// With a matching pair the call is handed to UpdateAsync, so only Message of the stored
        /// row changes and the argument's other fields are dropped.
        /// </summary>
        public async Task<int> InsertAsync(LocalCommentTemplate entity)
        {
            var existingEntity = await DatabaseConnection.Table<LocalCommentTemplate>().FirstOrDefaultAsync(x => x.OriginalId == entity.OriginalId && x.NoteType == entity.NoteType);
            if (existingEntity != null)
            {
                return await UpdateAsync(entity);
            }
            return await DatabaseConnection.InsertAsync(entity);
        }

        public async Task<int> UpdateAsync(LocalCommentTemplate entity)
        {
            var existingEntity = await DatabaseConnection.Table<LocalCommentTemplate>().FirstOrDefaultAsync(x => x.OriginalId == entity.OriginalId && x.NoteType == entity.NoteType);
            // When no row has this pair, nothing is written and 0 is returned; no exception is
            // thrown.
            if (existingEntity == null) return 0;
            // The stored row is the one written, so it keeps its own Id and fields and takes only
            // Message from the argument.
            existingEntity.Message = entity.Message;
            return await DatabaseConnection.UpdateAsync(existingEntity);
        }

        public async Task<int> DeleteAsync(LocalCommentTemplate entity)
        {
            return await DatabaseConnection.DeleteAsync(entity);
        }
        public async Task<List<LocalCommentTemplate>> QueryAsync(Expression<Func<LocalCommentTemplate, bool>> expression)
        {
            return await DatabaseConnection.Table<LocalCommentTemplate>().Where(expression).ToListAsync();
        }
        #endregion
    }
}
