/*
 * Tests login barcode validation and generation, and the local note and surcharge store, without
 * opening any page. Plain login texts are encrypted with one shared Enigma instance and passed to
 * the app's LoginBarcodeValidator for the SimpleAppBarcode type. The generator test reads one
 * generated text with both the common regex validator and the app validator and expects the same
 * values from each. The store tests write through NoteRepository or ContentManager and read back
 * through ContentManager.Instance by mail, done flag or note id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliveryNoteWebService.Common.Security;
using DeliveryNoteWebService.Common.Security.BarcodeValidators;
using DeliverynoteOnGlass.BarcodeValidator;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Repository;
using DeliverynoteOnGlass.Service;
using Xunit;

namespace DeliverynoteOnGlass.Tests
{
    [Collection(AppCollection.Name)]
    public class LocalStoreAndBarcodeTests
    {
        /// <summary>
        /// One shared instance both encrypts the test texts and goes to the validator.
        /// </summary>
        private static readonly Enigma _enigma = new Enigma();

        /// <summary>
        /// A new validator per call, built with the app's localization manager and current app
        /// information.
        /// </summary>
        private static Task<LoginBarcodeValidationResult> ValidateAsync(string code)
            => new LoginBarcodeValidator(_enigma, App.LocalizationManager, new AppInformation())
                .ValidateBarcodeAsync(BarcodeType.SimpleAppBarcode, code);

        [Fact]
        public async Task ValidLoginCodeGivesUserAndPassword()
        {
            // The app key carries this app's own package name; the password contains a space and
            // is expected to keep it.
            var result = await ValidateAsync(_enigma.EncryptString($"app[{new AppInformation().PackageName}]user[driver@example.com]pass[secret 1]"));

            Assert.True(result.IsValid);
            Assert.Equal("driver@example.com", result.UserName);
            Assert.Equal("secret 1", result.Password);
        }

        /// <summary>
        /// Cases: an app key naming another package, a user key given twice, and no app key at all.
        /// </summary>
        [Theory]
        [InlineData("app[com.other.app]user[driver@example.com]pass[secret]")]
        [InlineData("user[driver@example.com]user[other@example.com]pass[secret]")]
        [InlineData("user[driver@example.com]pass[secret]")]
        public async Task LoginCodeOfAnotherAppOrWithRepeatedOrMissingKeysIsRefused(string plain)
        {
            var result = await ValidateAsync(_enigma.EncryptString(plain));

            Assert.False(result.IsValid);
            // A refusal must also carry an error message.
            Assert.False(string.IsNullOrEmpty(result.ErrorMessage));
        }

        [Fact]
        public async Task LoginCodeThatIsNotEncryptedIsRefused()
        {
            // Text that was never encrypted is refused.
            var result = await ValidateAsync("this is no code");

            Assert.False(result.IsValid);
        }

        [Fact]
        public async Task GeneratedLoginCodeReadsBackUserAndPasswordWithBracketsUnderscoresAndHyphens()
        {
            // User and password contain brackets, underscores and hyphens, which must survive the
            // bracketed format.
            var values = new Dictionary<string, string> { ["App"] = new AppInformation().PackageName, ["User"] = "max_muster-mann@example.com", ["Pass"] = "se[c]ret_-1" };
            var plain = await new SimpleBarcodeGenerator().GetBarcodeAsStringAsync(values);

            // The common validator parses the plain text with the barcode type's regex; the app
            // validator gets the encrypted text.
            var common = await BarcodeType.SimpleAppBarcode.Validator.ValidateRegexAsync(BarcodeType.SimpleAppBarcode.Regex, plain);
            var app = await ValidateAsync(_enigma.EncryptString(plain));

            // Both readings must give back exactly the dictionary that was written.
            Assert.Equal(values, common.ResultObjects);
            Assert.True(app.IsValid);
            Assert.Equal(values, app.ResultObjects);
        }

        [Fact]
        public async Task SavedNoteIsReadBackByMailAndDoneFlag()
        {
            var note = LocalNote.Create("store@example.com", new SiloNoteDto { Id = 4711, No = "S-4711" });
            // The repository opens the database file named by ContentManager in the app data
            // directory, which ContentManager reads below.
            var repository = new NoteRepository(System.IO.Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, ContentManager.DATABASE_NAME));
            await repository.InsertLocalNoteInDatabase(note);

            // false asks for open notes and true for done ones; a new note appears only among the
            // open ones.
            var open = await ContentManager.Instance.GetDeliveryNoteFromDatabaseAsync("store@example.com", false);
            var done = await ContentManager.Instance.GetDeliveryNoteFromDatabaseAsync("store@example.com", true);

            Assert.Equal("S-4711", open.Single().DeliveryNote.No);
            Assert.Equal(DeliveryNoteType.Silo, open.Single().NoteType);
            Assert.Empty(done);
            // Another mail finds nothing, so reads are limited to the given user.
            Assert.Empty(await ContentManager.Instance.GetDeliveryNoteFromDatabaseAsync("other@example.com", false));
        }

        /// <summary>
        /// The driver added the same surcharge twice to a note; deleting one row keeps the other.
        /// </summary>
        [Fact]
        public async Task DeletedSurchargeLeavesTheOtherOfItsTemplateOnTheNote()
        {
            // Two rows of template 11 on note 4712 differ only in quantity and sort order.
            var rows = new List<LocalNotePriceSupplement>
            {
                new LocalNotePriceSupplement { DeliveryNoteId = 4712, OriginalId = 11, ArticleNo = "Z100", ArticleDescription = "Waiting time", Quantity = 2, SortOrder = 1 },
                new LocalNotePriceSupplement { DeliveryNoteId = 4712, OriginalId = 11, ArticleNo = "Z100", ArticleDescription = "Waiting time", Quantity = 3, SortOrder = 2 },
            };
            // Stores both rows, with an empty list as the second argument.
            await ContentManager.Instance.UpdateSurcharge(rows, new List<LocalNotePriceSupplement>());

            await ContentManager.Instance.DeleteSurcharge(rows[0]);

            // After deleting the first row, only the row with quantity 3 remains for note 4712.
            Assert.Equal(3, (await ContentManager.Instance.GetAllSurchargesForNoteWith(4712)).Single().Quantity);
        }
    }
}
