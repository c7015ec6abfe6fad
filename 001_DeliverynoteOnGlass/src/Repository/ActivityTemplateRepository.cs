/*
 * Keeps a local SQLite table of ActivityTemplate rows that mirror backend articles, with
 * OriginalId holding the backend Id. DTO writes look rows up by OriginalId and convert the DTO
 * with ToActivityModel. The basic commands work on ActivityTemplate entities directly and match by
 * local Id. GetSmallArticlesAsync reports each stored backend Id with its modification time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliveryNoteWebService.Common.Dtos;
using SQLite;

namespace DeliverynoteOnGlass.Repository
{
    public class ActivityTemplateRepository : SqLiteBase
    {
        public ActivityTemplateRepository(string databasePath) : base(databasePath)
        {
            // The table is created only if this connection has no mapping for ActivityTemplate
            // yet. Both calls finish before the constructor returns, so a query issued right
            // after construction finds the table.
            if (DatabaseConnection.TableMappings.All(x => x.MappedType != typeof(ActivityTemplate)))
            {
                // Write-ahead logging is switched on before the table is created, on the same
                // connection that every method of this class uses.
                DatabaseConnection.EnableWriteAheadLoggingAsync().GetAwaiter().GetResult();
                DatabaseConnection.CreateTablesAsync(CreateFlags.None, typeof(ActivityTemplate)).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Loads every row and keeps only OriginalId, returned as BackendDatabaseId, and
        /// ModificationDateTime; an empty table gives an empty list.
        /// </summary>
        public async Task<List<SmallNoteDto>> GetSmallArticlesAsync()
        {
            return (await QueryAsync(x => true)).Select(x => new SmallNoteDto
            {
                BackendDatabaseId = x.OriginalId,
                ModificationDateTime = x.ModificationDateTime
            }).ToList();
        }

        /// <summary>
        /// Upserts by backend Id: a row whose OriginalId equals the DTO's Id is updated through
        /// UpdateAsync(ArticleActivityDto), and otherwise a new row is inserted. A DTO Id of 0 or
        /// below throws before any query runs.
        /// </summary>
        public async Task<int> InsertAsync(ArticleActivityDto articleDto)
        {
            if (articleDto.Id <= 0)
            {
                throw new ArgumentNullException($"No ID is given for the Article with Name {articleDto?.ArticleNo} for Tenant {articleDto?.TenantName}");
            }

            var existingArticle = await Table.FirstOrDefaultAsync(x => x.OriginalId == articleDto.Id);
            if (existingArticle != null) return await UpdateAsync(articleDto);

            return await DatabaseConnection.InsertAsync(articleDto.ToActivityModel());
        }

        public async Task<int> UpdateAsync(ArticleActivityDto articleDto)
        {
            if (articleDto.Id <= 0)
            {
                throw new ArgumentNullException($"No ID is given for the Article with Name {articleDto?.ArticleNo} for Tenant {articleDto?.TenantName}");
            }

            var existingArticle = await Table.FirstOrDefaultAsync(x => x.OriginalId == articleDto.Id);
            if (existingArticle == null)
            {
                throw new KeyNotFoundException($"The Article with Name {articleDto?.ArticleNo} for Tenant {articleDto?.TenantName} not found with OriginalId {articleDto?.Id}");
            }
            // The converted model takes the stored row's local Id, so the update is written to the
            // row found by OriginalId; the returned number is the count of rows changed.
            var noteModel = articleDto.ToActivityModel();
            noteModel.Id = existingArticle.Id;
            return await DatabaseConnection.UpdateAsync(noteModel);
        }
        public async Task<int> DeleteAsync(ArticleActivityDto articleDto)
        {
            if (articleDto.Id <= 0)
            {
                throw new ArgumentNullException($"No ID is given for the Article with Name {articleDto?.ArticleNo} for Tenant {articleDto?.TenantName}");
            }

            // Removes every row with this OriginalId and returns how many were removed, which is 0
            // when none match.
            return await Table.Where(x => x.OriginalId == articleDto.Id).DeleteAsync();
        }

        #region Basic Commands

        public AsyncTableQuery<ActivityTemplate> Table => DatabaseConnection.Table<ActivityTemplate>();

        /// <summary>
        /// Unlike the DTO overload, this one matches an existing row by local Id, not by
        /// OriginalId.
        /// </summary>
        public async Task<int> InsertAsync(ActivityTemplate entity)
        {
            var existingEntity = await DatabaseConnection.Table<ActivityTemplate>().FirstOrDefaultAsync(x => x.Id == entity.Id);
            if (existingEntity != null)
            {
                return await UpdateAsync(entity);
            }
            return await DatabaseConnection.InsertAsync(entity);
        }
        public async Task<int> UpdateAsync(ActivityTemplate entity)
        {
            return await DatabaseConnection.UpdateAsync(entity);
        }
        public async Task<int> DeleteAsync(ActivityTemplate entity)
        {
            return await DatabaseConnection.DeleteAsync(entity);
        }
        public async Task<List<ActivityTemplate>> QueryAsync(System.Linq.Expressions.Expression<Func<ActivityTemplate, bool>> expression)
        {
            return await DatabaseConnection.Table<ActivityTemplate>().Where(expression).ToListAsync();
        }
        #endregion
    }
}
