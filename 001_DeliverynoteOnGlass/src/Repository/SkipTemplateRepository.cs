/*
 * Stores SkipTemplate rows in a local SQLite table and maps backend articles onto them, using the
 * article's Id as the row's OriginalId. The constructor makes sure the table exists before any
 * query runs. The ArticleDto methods find a row by OriginalId: InsertAsync hands an existing match
 * to UpdateAsync and otherwise inserts a converted model, and UpdateAsync copies the stored
 * primary key onto the converted model. The SkipTemplate overloads work on the entity's own
 * primary key instead.
 */
using DeliveryNoteWebService.Common.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace DeliverynoteOnGlass.Repository
{
    public class SkipTemplateRepository : SqLiteBase
    {
        public SkipTemplateRepository(string databasePath) : base(databasePath)
        {
            // Table creation and write-ahead logging finish before the constructor returns, so a
            // query issued right after construction finds the table.
            if (DatabaseConnection.TableMappings.All(x => x.MappedType != typeof(SkipTemplate)))
            {
                DatabaseConnection.EnableWriteAheadLoggingAsync().GetAwaiter().GetResult();
                DatabaseConnection.CreateTablesAsync(SQLite.CreateFlags.None, typeof(SkipTemplate)).GetAwaiter().GetResult();
            }
        }
        /// <summary>
        /// Reads every row, since the predicate is always true, and keeps only the backend id and
        /// modification time of each one.
        /// </summary>
        public async Task<List<SmallNoteDto>> GetSmallArticlesAsync()
        {
            var articles = await QueryAsync(x => true);

            return articles.Select(x => new SmallNoteDto
            {
                BackendDatabaseId = x.OriginalId,
                ModificationDateTime = x.ModificationDateTime
            }).ToList();
        }
        /// <summary>
        /// Acts as an upsert keyed by OriginalId. A match goes to UpdateAsync, which runs the same
        /// lookup again. The method returns the row count reported by the connection call.
        /// </summary>
        public async Task<int> InsertAsync(ArticleDto articleDto)
        {
            // A zero or negative id is rejected before any query runs.
            if (articleDto.Id <= 0)
                throw new ArgumentNullException("No ID is given for the Article with Name " + articleDto?.ArticleNo + " for Tenant " + articleDto?.TenantName);

            var result = await Table.FirstOrDefaultAsync(x => x.OriginalId == articleDto.Id);

            if (result != null)
                return await UpdateAsync(articleDto);
            else
                return await DatabaseConnection.InsertAsync(articleDto.ToSkipTemplateModel());

        }
        public async Task<int> UpdateAsync(ArticleDto articleDto)
        {
            if (articleDto.Id <= 0)
                throw new ArgumentNullException("No ID is given for the Article with Name " + articleDto?.ArticleNo + " for Tenant " + articleDto?.TenantName);

            var result = await Table.FirstOrDefaultAsync(x => x.OriginalId == articleDto.Id);
            // The local row is the only source of the primary key that the update needs, so a
            // missing row stops the update here.
            if (result == null)
                throw new KeyNotFoundException($"The Article with Name {articleDto?.ArticleNo} for Tenant {articleDto?.TenantName} not found with OriginalId {articleDto?.Id}");

            var convertedResult = articleDto.ToSkipTemplateModel();
            // The connection's UpdateAsync addresses rows by primary key, so the freshly converted
            // model takes the stored row's Id.
            convertedResult.Id = result.Id;

            return await DatabaseConnection.UpdateAsync(convertedResult);
        }
        public async Task<int> DeleteAsync(ArticleDto articleDto)
        {
            if (articleDto.Id <= 0)
                throw new ArgumentNullException("No ID is given for the Article with Name " + articleDto?.ArticleNo + " for Tenant " + articleDto?.TenantName);

            // Deletes every row with this OriginalId, including duplicates, and returns how many
            // were removed.
            return await Table.Where(x => x.OriginalId == articleDto.Id).DeleteAsync();
        }

        /// <summary>
        /// Each access builds a new query over the connection.
        /// </summary>
        public SQLite.AsyncTableQuery<SkipTemplate> Table { get { return DatabaseConnection.Table<SkipTemplate>(); } }


        /// <summary>
        /// Unlike the ArticleDto overload, this one matches on the primary key Id, not on
        /// OriginalId.
        /// </summary>
        public async Task<int> InsertAsync(SkipTemplate entity)
        {
            var original = await DatabaseConnection.Table<SkipTemplate>().FirstOrDefaultAsync(x => x.Id == entity.Id);

            if (original != null)
            {
                return await UpdateAsync(entity);
            }

            return await DatabaseConnection.InsertAsync(entity);
        }

        public async Task<int> UpdateAsync(SkipTemplate entity)
        {
            return await DatabaseConnection.UpdateAsync(entity);
        }

        public async Task<int> DeleteAsync(SkipTemplate entity)
        {
            return await DatabaseConnection.DeleteAsync(entity);
        }

        /// <summary>
        /// The filter is applied in the table query and the matching rows come back as a list.
        /// </summary>
        public async Task<List<SkipTemplate>> QueryAsync(System.Linq.Expressions.Expression<Func<SkipTemplate, bool>> expression)
        {
            return await DatabaseConnection.Table<SkipTemplate>().Where(expression).ToListAsync();
        }
    }

}
