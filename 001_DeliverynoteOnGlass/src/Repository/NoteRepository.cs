/*
 * Keeps delivery notes as LocalNote rows in a SQLite database through sqlite-net's async
 * connection. Each row holds the delivery note, its detail and its dependent concrete notes as
 * JSON strings. Reads filter by email address, done flag, local-change flag or Id, and all of them
 * go through QueryAsync. Each update overload loads the stored row by Id and copies the incoming
 * values onto it. It then runs SynchronizeNote to rewrite the note and detail JSON, may rebuild
 * the dependent-note JSON with UpdateDependentNotes, and writes the row back; a missing row gives
 * 0. The insert path turns into the update path when the Id is already stored.
 */
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Dtos;
using System.Threading.Tasks;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using DeliveryNoteWebService.Common.Enums;
using Newtonsoft.Json;
using System.Linq.Expressions;
using DeliveryNoteWebService.Common.Dtos;
using System;

namespace DeliverynoteOnGlass.Repository
{
    public class NoteRepository : SqLiteBase
    {
        public NoteRepository(string databaseFullPath)
            : base(databaseFullPath)
        {
            // Table creation and WAL finish before the constructor returns, so the first queries
            // find the LocalNote table; the check keeps a second repository on the same
            // connection from repeating it.
            if (DatabaseConnection.TableMappings.All(x => x.MappedType != typeof(LocalNote)))
            {
                DatabaseConnection.EnableWriteAheadLoggingAsync().GetAwaiter().GetResult();
                DatabaseConnection.CreateTablesAsync(CreateFlags.None, typeof(LocalNote)).GetAwaiter().GetResult();
            }
        }

        #region Get & Create

        /// <summary>
        /// The update overloads below set IsChangedLocally, so this list holds the rows they
        /// flagged for this email; an unknown email gives an empty list.
        /// </summary>
        public async Task<List<LocalNote>> GetAllChangedDeliveryNotesAsync(string email)
        {
            // Changed local notes have to be locally stored in DB first and then send this list to WS
            return await QueryAsync(x => x.Email.Equals(email) && x.IsChangedLocally);
        }

        public async Task<List<LocalNote>> GetAllDeliveryNotesAsync(string email)
        {
            return await QueryAsync(x => x.Email.Equals(email));
        }

        /// <summary>
        /// Filters on both the owner email and the done flag, e.g. (email, true) returns only this
        /// user's finished notes.
        /// </summary>
        public async Task<List<LocalNote>> GetAllDeliveryNotesAsync(string email, bool isMarkedAsDone)
        {
            return await QueryAsync(x => x.Email.Equals(email) && x.IsMarkedAsDone == isMarkedAsDone);
        }

        /// <summary>
        /// Gets a DeliveryNote with the given id.
        /// </summary>
        /// <param name="noteId">The Id of the DeliveryNote</param>
        /// <returns>Returns the requested DeliveryNote. If more than 1 was found, it returns the first one </returns>
        public async Task<LocalNote> GetDeliveryNotesAsync(int noteId)
        {
            // Check if a record exists
            return (await QueryAsync(x => x.Id == noteId)).FirstOrDefault();
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes this user's notes with the given done flag one row at a time and adds up the row
        /// counts DeleteAsync reports, so the result is the number of rows removed, 0 when none
        /// match.
        /// </summary>
        public async Task<int> DeleteDeliveryNotesAsync(string email, bool isMarkedAsDone)
        {
            var listForDelete = await GetAllDeliveryNotesAsync(email, isMarkedAsDone);
            int counter = 0;
            foreach (var item in listForDelete.Where(x => x.Email == email))
            {
                counter += await DeleteAsync(item);
            }

            return counter;
        }

        /// <summary>
        /// Returns the number of deleted rows reported by sqlite-net, whichever email they belong
        /// to.
        /// </summary>
        public async Task<int> DeleteAllDeliveryNotesAsync()
        {
            // all notes from all email-addresses get deleted
            return await DatabaseConnection.DeleteAllAsync<LocalNote>();
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates a given note
        /// </summary>
        public async Task<int> UpdateLocalNoteInDatabase(LocalNote localNote, DeliveryNoteDetailDto detail, bool signedAll)
        {
            // The stored row is what gets written, changed only by the steps below; an unknown Id
            // returns 0 with nothing written.
            var existingFromDatabase = await GetDeliveryNotesAsync(localNote.Id);
            if (existingFromDatabase == null)
                return 0;

            existingFromDatabase.UpdateLocalNoteProperties(localNote);

            // Update the related delivery note.
            SynchronizeNote(localNote, detail, existingFromDatabase);

            // Unlike the price-supplement overload, this one rebuilds the dependent-note JSON for
            // every note type.
            UpdateDependentNotes(localNote, detail, existingFromDatabase);

            // Returns sqlite-net's updated-row count, 1 when the row with this primary key was
            // written.
            return await UpdateAsync(existingFromDatabase);
        }

        /// <summary>
        /// Rebuilds the dependents from the incoming localNote, not from the stored row, and
        /// replaces the stored JSON list with them, so a dependent missing from
        /// localNote.ConcreteDeliveryNotes drops out of the stored list.
        /// </summary>
        private void UpdateDependentNotes(LocalNote localNote, DeliveryNoteDetailDto detail, LocalNote existingFromDatabase)
        {
            var list = new List<LocalNote>();
            foreach (var item in localNote.ConcreteDeliveryNotes)
            {
                var note = item.DeliveryNote;
                var d = item.DeliveryNoteDetail;
                // The parent's signature goes to a dependent only when a signature exists, the
                // dependent is selected and its customer has not signed yet; e.g. an unselected
                // dependent keeps its own signature.
                if (detail.RecipientSignature.Length != 0 && d.IsDependingNoteSelected && !d.HasCustomerSigned)
                {
                    d.RecipientSignature = detail.RecipientSignature;
                }
                var localDependentNote = LocalNote.Create(item.Email, note, d);
                // Each rebuilt dependent takes the stored parent's signature-changed flag as it
                // stands after UpdateLocalNoteProperties ran.
                localDependentNote.IsRecipientSignatureChanged = existingFromDatabase.IsRecipientSignatureChanged;
                list.Add(localDependentNote);
            }

            existingFromDatabase.ConcreteDeliveryNotesAsJson = JsonConvert.SerializeObject(list);
        }

        /// <summary>
        /// Rewrites the stored note and detail JSON from the incoming detail, with the done flag
        /// chosen from the local side.
        /// </summary>
        private void SynchronizeNote(LocalNote localNote, DeliveryNoteDetailDto detail, LocalNote existingFromDatabase)
        {
            var note = existingFromDatabase.DeliveryNote;
            var d = detail;

            var isMarkAsDone = detail.IsMarkedAsDone;
            if (localNote.IsMarkedAsDone && !detail.IsMarkedAsDone)
            {
                // case1: marked as done locally and false on serverside, we don't change it to make sure it gets synced
                isMarkAsDone = true;
            }

            // Taken together the two cases make the local flag win: local true with server false
            // gives true, local false with server true gives false, and when both agree the value
            // is the same, so isMarkAsDone always ends up equal to localNote.IsMarkedAsDone.
            if (!localNote.IsMarkedAsDone && detail.IsMarkedAsDone)
            {
                // case2: unmarked as done locally and true on serverside, we don't change it to make sure it gets synced
                isMarkAsDone = false;
            }

            note.UpdateMarkAsDoneFlag(d, isMarkAsDone);
            note.UpdateSignatureStatus(d);

            d.AdditionalWaterOnSite = detail.AdditionalWaterOnSite;
            d.HandwrittenNotice = detail.HandwrittenNotice;
            d.DeliveryQuantity = detail.DeliveryQuantity;
            d.ReturnConcreteQuantity = detail.ReturnConcreteQuantity;

            // The row column is set to the same flag written into the note JSON, so queries on
            // IsMarkedAsDone match the serialized note.
            existingFromDatabase.IsMarkedAsDone = isMarkAsDone;

            // Serialized last, after the flag and signature updates, so the stored JSON includes
            // them.
            existingFromDatabase.DeliveryNoteAsJson = JsonConvert.SerializeObject(note);
            existingFromDatabase.DeliveryNoteDetailAsJson = JsonConvert.SerializeObject(d);
        }

        /// <summary>
        /// Updates a given note /// Method for Price Supplements
        /// </summary>
        public async Task<int> UpdateLocalNoteInDatabase(LocalNote localNote, DeliveryNoteDetailDto detail, List<LocalNotePriceSupplement> priceSupplements, bool signCollective = false)
        {
            // Same load, copy and synchronize steps as the first overload; an unknown Id returns
            // 0.
            var existingFromDatabase = await GetDeliveryNotesAsync(localNote.Id);
            if (existingFromDatabase != null)
            {
                existingFromDatabase.UpdateLocalNoteProperties(localNote);

                // Update the related delivery note.
                // Update the note detail.
                SynchronizeNote(localNote, detail, existingFromDatabase);

                // If we have changes, keep them local.
                if (priceSupplements.Count > 0 || detail.PriceSupplementsChanged || detail.ActivitiesSaved || (localNote.LocalNoteAttachments != null && localNote.LocalNoteAttachments.Any(x => !x.IsSyncedToBackend)))
                {
                    // Any passed price supplement, a changed-supplement or saved-activity flag, or
                    // an attachment not yet synced makes the row count as changed.
                    existingFromDatabase.IsChangedLocally = true;
                }
                else
                {
                    // Otherwise the flag comes from comparing the incoming note with the stored
                    // row as it stands after the copy and synchronization above.
                    existingFromDatabase.IsChangedLocally = !localNote.EqualsInternally(existingFromDatabase);
                }

                // Dependents are rebuilt for concrete notes always and for pump notes only during
                // collective signing; e.g. a pump note with signCollective false keeps its stored
                // dependent JSON.
                if (localNote.NoteType == DeliveryNoteType.Concrete || (localNote.NoteType == DeliveryNoteType.Pump && signCollective))
                {
                    UpdateDependentNotes(localNote, detail, existingFromDatabase);
                }

                return await UpdateAsync(existingFromDatabase);
            }

            return 0;
        }

        /// <summary>
        /// NEW Update Method for SelfCollector
        /// </summary>
        public async Task<int> UpdateLocalNoteInDatabase(LocalNote localNote, DeliveryNoteDetailDto detail, List<LocalNotePriceSupplement> priceSupplements, List<LocalNote> selfCollectorNoteCollection)
        {
            var existingFromDatabase = await GetDeliveryNotesAsync(localNote.Id);
            // Sums the updated-row counts of the linked self-collector notes and the main row,
            // e.g. two linked notes found plus the main note give 3.
            int result = 0;
            if (existingFromDatabase != null)
            {
                existingFromDatabase.UpdateLocalNoteProperties(localNote);

                // Update the related delivery note.
                // Update the note detail.
                SynchronizeNote(localNote, detail, existingFromDatabase);

                // If we have changes, keep them local.
                if (priceSupplements.Count > 0 || detail.PriceSupplementsChanged || detail.ActivitiesSaved || (localNote.LocalNoteAttachments != null && localNote.LocalNoteAttachments.Any(x => !x.IsSyncedToBackend)))
                {
                    existingFromDatabase.IsChangedLocally = true;
                }
                else
                {
                    existingFromDatabase.IsChangedLocally = !localNote.EqualsInternally(existingFromDatabase);
                }

                // Linked notes are touched only for collection deliveries with a non-empty list;
                // otherwise only the main row is written.
                if (localNote.DeliveryType == DeliveryType.Collection && selfCollectorNoteCollection.Any())
                {
                    foreach (var selfCollectorNote in selfCollectorNoteCollection)
                    {
                        // A linked note missing from the database is skipped.
                        var correspondingSelfCollectorNote = await GetDeliveryNotesAsync(selfCollectorNote.Id);
                        if (correspondingSelfCollectorNote == null)
                            continue;

                        var note = correspondingSelfCollectorNote.DeliveryNote;
                        var d = correspondingSelfCollectorNote.DeliveryNoteDetail;

                        // Copy the signature to all changed delivery notes.
                        if (detail.RecipientSignature.Length != 0 && !d.HasCustomerSigned)
                        {
                            // The linked detail takes the main detail's values through
                            // UpdateProperties only when a signature exists and this linked note's
                            // customer has not signed.
                            d.UpdateProperties(note, detail);
                        }

                        // Done flag and signature status come from the main detail in every case,
                        // unlike the signature.
                        note.IsMarkedAsDone = detail.IsMarkedAsDone;
                        note.CustomerSignatureStatus = detail.CustomerSignatureStatus;

                        var localNote2 = LocalNote.Create(selfCollectorNote.Email, note, d);
                        localNote2.IsRecipientSignatureChanged = localNote.IsRecipientSignatureChanged;
                        localNote2.IsMarkedAsDone = detail.IsMarkedAsDone;

                        // Each linked note is flagged as changed, so
                        // GetAllChangedDeliveryNotesAsync returns it.
                        localNote2.IsChangedLocally = true;

                        result += await UpdateAsync(localNote2);
                    }
                }

                result += await UpdateAsync(existingFromDatabase);
            }

            return result;
        }

        #region SelfCollector

        /// <summary>
        /// Insert or update a LocalNote based on existing DeliveryNote record in Database.
        /// </summary>
        /// <remarks>
        /// A LocalNoteId is determined due a Note could already be existing in local database.
        /// </remarks>
        public async Task<int> InsertLocalNoteInDatabase(LocalNote localNote)
        {
            // An existing Id turns the insert into the single-argument update, which loads the row
            // again.
            if (await GetDeliveryNotesAsync(localNote.Id) != null)
            {
                // Update existing
                return await UpdateLocalNoteInDatabase(localNote);
            }
            else // Insert new
            {
                // A new pump or concrete note has every dependent marked as selected before the
                // list is serialized back.
                if (localNote.IsPumpNote || localNote.NoteType == DeliveryNoteType.Concrete)
                {
                    if (localNote.ConcreteDeliveryNotes != null)
                    {
                        var list = localNote.ConcreteDeliveryNotes.ToList();
                        foreach (var note in list)
                        {
                            note.DeliveryNoteDetailAsJson = GetNewDependentNoteDetail(note, true);
                        }
                        localNote.ConcreteDeliveryNotesAsJson = JsonConvert.SerializeObject(list);
                        localNote.ReInitializeDependentConcreteNotes();
                    }
                }
                // InsertAsync checks the Id once more and updates instead if a row with it exists
                // by then.
                return await InsertAsync(localNote);
            }
        }

        /// <summary>
        /// Updates a given note.
        /// </summary>
        /// <remarks>
        /// The new object is set with the Id of the object from local database.
        /// </remarks>
        public async Task<int> UpdateLocalNoteInDatabase(LocalNote localNote)
        {
            // Unlike the other update overloads, the incoming object replaces the stored row as a
            // whole, taking only Id and BackendId from it.
            var objectFromDatabase = await GetDeliveryNotesAsync(localNote.Id);
            if (objectFromDatabase != null)
            {
                // Maybe the object is a new one and is not synced to database
                localNote.Id = objectFromDatabase.Id;
                localNote.BackendId = objectFromDatabase.BackendId;
                if (localNote.IsPumpNote || localNote.NoteType == DeliveryNoteType.Concrete)
                {
                    if (localNote.ConcreteDeliveryNotes != null)
                    {
                        var allExistingConcreteNoteIds = objectFromDatabase.ConcreteDeliveryNotes.Select(x => x.Id).ToList();
                        // A dependent counts as new when its Id is not among the stored
                        // dependents' Ids.
                        var notExistingConcreteNoteIds = localNote.ConcreteDeliveryNotes.Where(x => !allExistingConcreteNoteIds.Contains(x.Id)).Select(x => x.Id).ToList();
                        var list = localNote.ConcreteDeliveryNotes.ToList();
                        foreach (var note in list)
                        {
                            // E.g. stored dependents 5 and 6 with incoming 5 and 7: note 5 keeps
                            // the selection flag stored for it, note 7 is marked as selected.
                            if (!notExistingConcreteNoteIds.Contains(note.Id))
                            {
                                // The lookup cannot come back null here, because this Id was found
                                // among the stored dependents' Ids.
                                var value = objectFromDatabase.ConcreteDeliveryNotes.FirstOrDefault(x => x.Id == note.Id).DeliveryNoteDetail.IsDependingNoteSelected;
                                note.DeliveryNoteDetailAsJson = GetNewDependentNoteDetail(note, value);
                            }
                            else
                            {
                                note.DeliveryNoteDetailAsJson = GetNewDependentNoteDetail(note, true);
                            }
                        }
                        localNote.ConcreteDeliveryNotesAsJson = JsonConvert.SerializeObject(list);
                        localNote.ReInitializeDependentConcreteNotes();
                    }
                }
                return await UpdateAsync(localNote);
            }

            return 0;
        }

        /// <summary>
        /// Deserializes the dependent's detail JSON, sets the selection flag and returns the
        /// re-serialized detail for the caller to store; a detail that deserializes to null yields
        /// an empty string.
        /// </summary>
        private string GetNewDependentNoteDetail(LocalNote note, bool value)
        {
            var detail = JsonConvert.DeserializeObject<DeliveryNoteDetailDto>(note.DeliveryNoteDetailAsJson);
            if (detail == null)
            {
                return string.Empty;
            }
            else
            {
                detail.IsDependingNoteSelected = value;
                note.ReInitializeDetailNote();
                return JsonConvert.SerializeObject(detail);
            }
        }

        #endregion

        #endregion

        #region Base Methods

        /// <summary>
        /// Each access returns a new query over the LocalNote table.
        /// </summary>
        public AsyncTableQuery<LocalNote> Table => DatabaseConnection.Table<LocalNote>();

        /// <summary>
        /// Acts as an upsert keyed on the local Id: an existing row with that Id is updated,
        /// otherwise a new row is inserted.
        /// </summary>
        public async Task<int> InsertAsync(LocalNote entity)
        {
            var existing = await DatabaseConnection.Table<LocalNote>().FirstOrDefaultAsync(x => x.Id == entity.Id);
            if (existing != null)
            {
                return await UpdateAsync(entity);
            }
            return await DatabaseConnection.InsertAsync(entity);
        }

        /// <summary>
        /// sqlite-net matches the row by primary key and returns the number of rows changed, 0 when
        /// no row has that key.
        /// </summary>
        public async Task<int> UpdateAsync(LocalNote entity)
        {
            return await DatabaseConnection.UpdateAsync(entity);
        }

        public async Task<int> DeleteAsync(LocalNote entity)
        {
            return await DatabaseConnection.DeleteAsync(entity);
        }

        /// <summary>
        /// sqlite-net translates the predicate to SQL, so it may use only members and operations
        /// that library can translate; all matches are loaded into a list.
        /// </summary>
        public async Task<List<LocalNote>> QueryAsync(Expression<Func<LocalNote, bool>> expression)
        {
            return await DatabaseConnection.Table<LocalNote>().Where(expression).ToListAsync();
        }

        #endregion
    }
}
