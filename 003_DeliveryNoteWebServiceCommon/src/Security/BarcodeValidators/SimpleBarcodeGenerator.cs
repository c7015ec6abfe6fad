/*
 * Builds a barcode string from a dictionary by emitting the fields App, User and Pass in
 * OrderNumber order, each as name[value]. The dictionary is first checked for all three keys, and
 * any missing key or null value raises an ApplicationException listing the required names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DeliveryNoteWebService.Common.Security.BarcodeValidators
{
    public class SimpleBarcodeGenerator : IBarcodeSchemaGenerator
    {
        private const string WRONG_SCHEMA = @"Data is missing!Needed fields: ";

        /// <summary>
        /// Creates a fresh list on every access, so changes to a returned list do not persist.
        /// </summary>
        public List<OrderedEntry> NeededFields =>
            new List<OrderedEntry> {new OrderedEntry(1, "App"), new OrderedEntry(2, "User"), new OrderedEntry(3, "Pass")};


        private string GetErrorMessage()
        {
            // Produces "Data is missing!Needed fields: App;User;Pass".
            return WRONG_SCHEMA + string.Join(";", NeededFields.OrderBy((x) => x.OrderNumber).Select((x) => x.FieldName));
        }

        private bool AllNeededFieldsAvailable(Dictionary<string, string> data)
        {
            // Extra keys are ignored; only the presence of each needed key is checked here, and
            // values are checked in the loop below.
            if (data == null || data.Count <= 0)
            {
                return false;
            }

            foreach (var orderedEntry in NeededFields)
            {
                if (!data.ContainsKey(orderedEntry.FieldName))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// No await occurs, so the work runs synchronously and exceptions surface through the
        /// returned task.
        /// </summary>
        public async Task<string> GetBarcodeAsStringAsync(Dictionary<string, string> data)
        {
            if (!AllNeededFieldsAvailable(data))
            {
                throw new ApplicationException(GetErrorMessage());
            }

            var barcode = string.Empty;
            foreach (var orderedEntry in NeededFields.OrderBy((x) => x.OrderNumber))
            {
                var str = data[orderedEntry.FieldName];
                if (str == null)
                {
                    throw new ApplicationException(GetErrorMessage());
                }

                // For App=a, User=u, Pass=p the result is App[a]User[u]Pass[p].
                barcode = barcode + orderedEntry.FieldName + "[" + str + "]";
            }

            return barcode;
        }
    }
}
