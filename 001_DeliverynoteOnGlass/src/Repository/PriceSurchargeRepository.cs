/*
 * Stores price supplement templates in SQLite, each row built from an ArticleDto by ToModel and
 * tied to its backend article through OriginalId, while Id stays the local primary key. The
 * ArticleDto methods look rows up by OriginalId and throw for an Id of zero or below. Before
 * updating, they copy the local Id onto a fresh model. GetSmallArticlesAsync reduces all rows to
 * pairs of OriginalId and modification time.
 */
using DeliveryNoteWebService.Common.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Model;
using System.Threading.Tasks;
using SQLite;
using System.Collections.Generic;
using System.Linq.Expressions;
using System;
using System.Linq;

namespace DeliverynoteOnGlass.Repository
{
    public class PriceSurchargeRepository : SqLiteBase
    {
        public PriceSurchargeRepository(string databasePath)
          : base(databasePath)
        {
            // As with notes, WAL and table creation finish before the constructor returns and run
            // only when the type is not yet mapped.
            if (DatabaseConnection.TableMappings.All(x => x.MappedType != typeof(PriceSupplementTemplate)))
            {
                DatabaseConnection.EnableWriteAheadLoggingAsync().GetAwaiter().GetResult();
                DatabaseConnection.CreateTablesAsync(CreateFlags.None, typeof(PriceSupplementTemplate)).GetAwaiter().GetResult();
            }
        }

        #region SmallArticles
        /// <summary>
        /// Loads every row, since the predicate is always true, and keeps only OriginalId, as
        /// BackendDatabaseId, and ModificationDateTime.
        /// </summary>
        public async Task<List<SmallNoteDto>> GetSmallArticlesAsync()
        {
            var list = await QueryAsync(x => true);
            return list.Select(x => new SmallNoteDto { BackendDatabaseId = x.OriginalId, ModificationDateTime = x.ModificationDateTime }).ToList();
        }

        /// <summary>
        /// Upsert keyed on OriginalId: an article already stored goes through UpdateAsync,
        /// otherwise its model is inserted.
        /// </summary>
        public async Task<int> InsertAsync(ArticleDto articleDto)
        {
            if (articleDto.Id <= 0)
            {
                throw new ArgumentNullException($"No ID is given for the Article with Name {articleDto?.ArticleNo} for Tenant {articleDto?.TenantName}");
            }
            var existing = await Table.FirstOrDefaultAsync(x => x.OriginalId == articleDto.Id);
            if (existing != null)
            {
                return await UpdateAsync(articleDto);
            }
            return await DatabaseConnection.InsertAsync(articleDto.ToModel());
        }

        public async Task<int> UpdateAsync(ArticleDto articleDto)
        {
            if (articleDto.Id <= 0)
            {
                throw new ArgumentNullException($"No ID is given for the Article with Name {articleDto?.ArticleNo} for Tenant {articleDto?.TenantName}");
            }
            var existing = await Table.FirstOrDefaultAsync(x => x.OriginalId == articleDto.Id);
            if (existing == null)
            {
                // An article never stored cannot be updated here; InsertAsync covers that case.
                throw new KeyNotFoundException($"The Article with Name {articleDto?.ArticleNo} for Tenant {articleDto?.TenantName} not found with OriginalId {articleDto?.Id}");
            }
            // The new model gets the stored row's local Id, so sqlite-net updates that row by
            // primary key.
            var newSmallArticle = articleDto.ToModel();
            newSmallArticle.Id = existing.Id;
            return await DatabaseConnection.UpdateAsync(newSmallArticle);
        }

        public async Task<int> DeleteAsync(ArticleDto articleDto)
        {
            if (articleDto.Id <= 0)
            {
                throw new ArgumentNullException($"No ID is given for the Article with Name {articleDto?.ArticleNo} for Tenant {articleDto?.TenantName}");
            }
            // Deletes every row with this OriginalId and returns how many were removed, 0 when
            // none were.
            return await Table.Where(x => x.OriginalId == articleDto.Id).DeleteAsync();
        }
        #endregion

        #region Base Methods

        public AsyncTableQuery<PriceSupplementTemplate> Table => DatabaseConnection.Table<PriceSupplementTemplate>();

        /// <summary>
        /// Keyed on the local Id, unlike the ArticleDto insert, which looks up OriginalId.
        /// </summary>
        public async Task<int> InsertAsync(PriceSupplementTemplate entity)
        {
            var existing = await DatabaseConnection.Table<PriceSupplementTemplate>().FirstOrDefaultAsync(x => x.Id == entity.Id);
            if (existing != null)
            {
                return await UpdateAsync(entity);
            }
            return await DatabaseConnection.InsertAsync(entity);
        }

        public async Task<int> UpdateAsync(PriceSupplementTemplate entity)
        {
            return await DatabaseConnection.UpdateAsync(entity);
        }

        public async Task<int> DeleteAsync(PriceSupplementTemplate entity)
        {
            return await DatabaseConnection.DeleteAsync(entity);
        }

        public async Task<List<PriceSupplementTemplate>> QueryAsync(Expression<Func<PriceSupplementTemplate, bool>> expression)
        {
            return await DatabaseConnection.Table<PriceSupplementTemplate>().Where(expression).ToListAsync();
        }

        #endregion
    }
}
