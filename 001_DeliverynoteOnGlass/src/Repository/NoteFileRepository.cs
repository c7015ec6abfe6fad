/*
 * Keeps the PDF of each delivery note in a local SQLite table. InsertOrUpdateAsync takes a PDF DTO
 * from the web service and looks up the file stored for the note. It then either inserts a
 * converted row or overwrites the stored PDF bytes and backend date. Files can also be read by
 * local Id, by backend Id or by delivery note.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeliveryNoteWebService.Common.Dtos;
using DeliverynoteOnGlass.Model;
using SQLite;
using DeliverynoteOnGlass.Extensions;

namespace DeliverynoteOnGlass.Repository
{
    public class NoteFileRepository : SqLiteBase
    {
        public NoteFileRepository(string databaseFullPath) : base(databaseFullPath)
        {
            // Creates the table before returning, so queries made right after construction find it.
            if (DatabaseConnection.TableMappings.All(x => x.MappedType != typeof(LocalNoteFile)))
            {
                // Write-ahead logging is started without being awaited, so the constructor does
                // not wait for it, unlike the table creation on the next line.
                DatabaseConnection.EnableWriteAheadLoggingAsync().SafeFireAndForget();
                DatabaseConnection.CreateTablesAsync(CreateFlags.None, typeof(LocalNoteFile)).GetAwaiter().GetResult();
            }
        }



        public async Task<LocalNoteFile> GetDeliveryNoteFilesByFileIdAsync(int fileId)
        {
            return await Table.FirstOrDefaultAsync(x => x.Id == fileId);
        }

        public async Task<LocalNoteFile> GetDeliveryNoteFilesByBackendFileIdAsync(int fileId)
        {
            return await Table.FirstOrDefaultAsync(x => x.BackendId == fileId);
        }

        /// <summary>
        /// Returns only the first row for the note, or null when it has none.
        /// </summary>
        public async Task<LocalNoteFile> GetDeliveryNoteFilesAsync(int deliveryNoteId)
        {
            return await Table.FirstOrDefaultAsync(x => x.DeliveryNoteId == deliveryNoteId);
        }

        public async Task<int> InsertOrUpdateAsync(DeliveryNotePdfDto file, int deliveryNoteId)
        {
            // A null DTO writes nothing and returns 0.
            if (file == null) return 0;
            var existingFile = await GetDeliveryNoteFilesAsync(deliveryNoteId);
            if (existingFile == null)
            {
                return await InsertAsync(file.ToModel(deliveryNoteId));
            }
            
            // Only PDFData and BackendModifiedDate are refreshed; the stored row's other fields
            // stay as they were.
            existingFile.PDFData = file.PDFData;
            // With no ModifiedDate in the DTO, the previous BackendModifiedDate is kept.
            if (file.ModifiedDate != null)
            {
                existingFile.BackendModifiedDate = file.ModifiedDate.Value;
            }

            return await UpdateAsync(existingFile);
        }
        
        #region Basic Commands

        public AsyncTableQuery<LocalNoteFile> Table => DatabaseConnection.Table<LocalNoteFile>();

        /// <summary>
        /// Matches by local Id, so a row built by ToModel is added unless a row already has its Id.
        /// </summary>
        public async Task<int> InsertAsync(LocalNoteFile entity)
        {
            var existingEntity = await DatabaseConnection.Table<LocalNoteFile>().FirstOrDefaultAsync(x => x.Id == entity.Id);
            if (existingEntity != null)
            {
                return await UpdateAsync(entity);
            }
            return await DatabaseConnection.InsertAsync(entity);
        }
        public async Task<int> UpdateAsync(LocalNoteFile entity)
        {
            return await DatabaseConnection.UpdateAsync(entity);
        }
        public async Task<int> DeleteAsync(LocalNoteFile entity)
        {
            return await DatabaseConnection.DeleteAsync(entity);
        }
        public async Task<List<LocalNoteFile>> QueryAsync(System.Linq.Expressions.Expression<System.Func<LocalNoteFile, bool>> expression)
        {
            return await DatabaseConnection.Table<LocalNoteFile>().Where(expression).ToListAsync();
        }
        #endregion

    }
}
