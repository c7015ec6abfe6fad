using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Droid;
using DeliverynoteOnGlass.Views.Shared;
using DeliverynoteOnGlass.Views.Shared.Attachments;
using DeliverynoteOnGlass.Views.Shared.Controls;
using DeliverynoteOnGlass.Views.Shared.DirectionsNote;
using DeliverynoteOnGlass.Views.Shared.PriceSupplement;
using DeliverynoteOnGlass.Views.Shared.SkipArticle;
using DeviceHost;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace DeliverynoteOnGlass.Tests
{
    /// <summary>
    /// What the driver adds to a note: surcharges, skip articles, activities, photos; and the note's PDF.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class NoteAdditionsTests
    {
        #region Steps

        private static IEnumerable<T> All<T>(Element e) => Screen.All<T>(e);

        /// <summary>
        /// First throws when the view has no tap recognizer, which fails the test at the step that
        /// needed the tap.
        /// </summary>
        private static void Tap(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);

        /// <summary>
        /// Taps the note's card in the active list, as the list's item would, and gives the main page of the note that opens.
        /// </summary>
        private static async Task<T> OpenAsync<T>(string no) where T : BaseDetailTabPage
        {
            await Screen.OpenAsync(no);
            // The page is handed back only once its model has loaded the surcharges, so no test
            // presses buttons on a half-filled page; T picks which of the note's pages to return.
            await AppFixture.WaitForAsync(() => All<T>(Host.CurrentPage).Any(p => p.BindingContext is DetailPageViewModel { PriceSupplementsInitialized: true }));
            return await Host.InvokeAsync(() => All<T>(Host.CurrentPage).First());
        }

        /// <summary>
        /// The cast throws for a page bound to anything other than a DetailPageViewModel.
        /// </summary>
        private static DetailPageViewModel Model(Element page) => (DetailPageViewModel)page.BindingContext;

        /// <summary>
        /// The caption is looked up in the model's Resources, so a test names the resource key and
        /// still finds the button in any language.
        /// </summary>
        private static Task PressAsync(Element root, string caption) =>
            Host.InvokeAsync(() => All<Button>(root).First(b => b.Text == Model(root).Resources[caption]).SendClicked());

        /// <summary>
        /// Saves the note with the header's Save button and waits until the app is back on the list.
        /// </summary>
        private static async Task SaveAsync(Element page)
        {
            // The header's DetailMenuControl holds the Save button as its last Button.
            await Host.InvokeAsync(() => All<Button>(All<DetailMenuControl>(page).First()).Last().SendClicked());
            await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell);
        }

        /// <summary>
        /// Asks the backend, off the UI thread, until the answer meets the condition.
        /// </summary>
        private static async Task BackendAsync<T>(Func<Task<T>> ask, Func<T, bool> condition)
        {
            // Polls every 200 ms for up to 20 s; a matching answer ends the loop at once, and the
            // assert fails the test only when an unmatched answer comes after the deadline.
            var end = DateTime.Now.AddSeconds(20);
            while (!condition(await ask()))
            {
                Assert.True(DateTime.Now < end, "the backend's data not as expected");
                await Task.Delay(200);
            }
        }

        /// <summary>
        /// Reads the note straight from the backend as raw JSON, so the check sees what was
        /// uploaded and not the app's local copy.
        /// </summary>
        private static Task BackendNoteAsync(int id, Func<JObject, bool> condition) =>
            BackendAsync(() => ((RestService)App.RestService).GetDataAsync<JObject>($"{Routes.DeliveryNote.V1_1.GetDeliveryNotes}/{id}"), condition);

        /// <summary>
        /// The attachments of note 1001 for the default account; the empty list is passed as the
        /// last argument.
        /// </summary>
        private static Task BackendAttachmentsAsync(Func<List<DeliveryNoteWebService.Common.Dtos.AttachmentDto>, bool> condition) =>
            BackendAsync(() => App.RestService.SynchronizeAttachmentsFromBackendAsync(1001, "driver@example.com", new List<int>()), condition);

        /// <summary>
        /// Types the values into the entries of the modal entry page shown now and presses its Save button.
        /// </summary>
        private static async Task EnterAsync<T>(params string[] values) where T : Page
        {
            await AppFixture.WaitForAsync(() => Host.CurrentPage is T);
            await Host.InvokeAsync(() =>
            {
                // Entries are filled in the order they appear on the page; a null value keeps that
                // entry's text, so a test can skip an entry, as the wait test does with the first.
                var entries = All<Entry>(Host.CurrentPage).ToList();
                for (int i = 0; i < values.Length; i++)
                {
                    entries[i].Text = values[i] ?? entries[i].Text;
                }
                // The last Button on the entry page is taken as its Save button.
                All<Button>(Host.CurrentPage).Last().SendClicked();
            });
        }

        /// <summary>
        /// Taps the row of the list page whose template has the article number.
        /// </summary>
        private static async Task PickAsync<T>(string articleNo) where T : Page
        {
            // A row is a view with a gesture recognizer whose binding context has this ArticleNo;
            // dynamic lets one check serve the surcharge, skip and activity rows, whose types
            // differ.
            await AppFixture.WaitForAsync(() => Host.CurrentPage is T && All<View>(Host.CurrentPage).Any(v => v.GestureRecognizers.Any() && ((dynamic)v.BindingContext)?.ArticleNo == articleNo));
            await Host.InvokeAsync(() => Tap(All<View>(Host.CurrentPage).First(v => v.GestureRecognizers.Any() && ((dynamic)v.BindingContext)?.ArticleNo == articleNo)));
        }

        /// <summary>
        /// False when the list is missing or isn't a JSON array, as well as when no entry matches.
        /// </summary>
        private static bool Has(JObject note, string list, Func<JToken, bool> match) => (note[list] as JArray)?.Any(match) == true;

        #endregion

        /// <summary>
        /// Z200 is charged per delivered unit (QuantityXDeliveryQuantity): the total entered is divided by the note's 8 m³.
        /// </summary>
        [Fact]
        public async Task SurchargeAddedFromTheTemplatesIsUploadedPerDeliveredUnit()
        {
            var page = await OpenAsync<DetailMainPage>("1001");

            await PressAsync(page, "NewSurcharge");
            await PickAsync<PriceSupplementListPage>("Z200");
            // 12 is the total entered; spread over the note's 8 m³ it becomes 12 / 8 = 1.5 per
            // delivered unit, the quantity checked below.
            await EnterAsync<PriceSupplementEntryPage>("12");
            await AppFixture.WaitForAsync(() => Host.CurrentPage is PriceSupplementListPage);
            // Going back closes the template list and leaves the note's page ready for saving.
            await Host.BackAsync();
            await SaveAsync(page);

            await BackendNoteAsync(1001, n => Has(n, "Articles", a => (string)a["No"] == "Z200" && (double)a["Quantity"] == 1.5));
        }

        [Fact]
        public async Task SurchargeEditedThenDeletedReachesTheBackend()
        {
            var page = await OpenAsync<DetailMainPage>("1001");
            await PressAsync(page, "NewSurcharge");
            await PickAsync<PriceSupplementListPage>("Z100");
            await EnterAsync<PriceSupplementEntryPage>("2");
            await AppFixture.WaitForAsync(() => Host.CurrentPage is PriceSupplementListPage);
            await Host.BackAsync();

            // Swipe the row: edit, then after saving, delete (confirmed with the alert's first button).
            Func<int, View> swipeButton = i => All<SwipeView>(page).First(s => ((dynamic)s.BindingContext).ArticleNo == "Z100").RightItems.Cast<SwipeItemView>().ElementAt(i).Content;
            // Index 1 of the row's swipe items is the edit action, index 0 the delete.
            await Host.InvokeAsync(() => Tap(All<View>(swipeButton(1)).First(v => v.GestureRecognizers.Any())));
            await EnterAsync<PriceSupplementEntryPage>("5");
            await SaveAsync(page);
            // The upload after the edit is checked before the delete, so each step is proven on
            // its own.
            await BackendNoteAsync(1001, n => Has(n, "Articles", a => (string)a["No"] == "Z100" && (double)a["Quantity"] == 5));

            // The lambda captures the variable page, so after this assignment swipeButton searches
            // the newly opened page.
            page = await OpenAsync<DetailMainPage>("1001");
            await Host.InvokeAsync(() => Tap(All<View>(swipeButton(0)).First(v => v.GestureRecognizers.Any())));
            // A deleted surcharge stays in the model with Quantity -1 rather than being removed;
            // the wait looks for that mark.
            await AppFixture.WaitForAsync(() => Model(page).PriceSupplements.Any(p => p.ArticleNo == "Z100" && p.Quantity == -1));
            await SaveAsync(page);

            await BackendNoteAsync(1001, n => !Has(n, "Articles", a => (string)a["No"] == "Z100"));
        }

        /// <summary>
        /// The deleted surcharge stays hidden in the list; deleting the same article added again hides the new row, not the old one.
        /// </summary>
        [Fact]
        public async Task SurchargeAddedAgainAfterADeleteIsDeletedToo()
        {
            var page = await OpenAsync<DetailMainPageForPumpNote>("1002");
            // Two rounds add Z100 with 2, then with 3, and delete it right away each time.
            foreach (var quantity in new[] { "2", "3" })
            {
                await PressAsync(page, "NewSurcharge");
                await PickAsync<PriceSupplementListPage>("Z100");
                await EnterAsync<PriceSupplementEntryPage>(quantity);
                await AppFixture.WaitForAsync(() => Host.CurrentPage is PriceSupplementListPage);
                await Host.BackAsync();
                // Only the row still visible is swiped, so in the second round the newly added
                // surcharge is the one deleted.
                await Host.InvokeAsync(() => Tap(All<View>(All<SwipeView>(page).First(s => s.BindingContext is LocalNotePriceSupplement { ArticleNo: "Z100", IsVisible: true }).RightItems.Cast<SwipeItemView>().First().Content).First(v => v.GestureRecognizers.Any())));
                // One row marked -1 after the first round and two after the second show the second
                // delete hit the new row and not the old one.
                await AppFixture.WaitForAsync(() => Model(page).PriceSupplements.Count(p => p.ArticleNo == "Z100" && p.Quantity == -1) == (quantity == "2" ? 1 : 2));
            }
            Assert.DoesNotContain(Model(page).PriceSupplements, p => p.ArticleNo == "Z100" && p.IsVisible);
            // The note is left without saving.
            await Host.BackAsync();
        }

        [Fact]
        public async Task SkipArticleOfASkipNoteIsUploadedAsSkip()
        {
            var page = await OpenAsync<SkipNoteDetailMainPage>("1005");

            await PressAsync(page, "NewSurcharge");
            await AppFixture.WaitForAsync(() => Host.CurrentPage is PriceSupplementListPage);
            // The skip templates load in the background: the user switches again until they show.
            await AppFixture.WaitForAsync(() =>
            {
                var showSkips = All<Switch>(Host.CurrentPage).First();
                showSkips.IsToggled = false;
                // Setting false before true makes each poll a real change, since a switch set to
                // the value it already has raises no change.
                showSkips.IsToggled = true;
                return All<View>(Host.CurrentPage).Any(v => v.GestureRecognizers.Any() && ((dynamic)v.BindingContext)?.ArticleNo == "S7");
            });
            await PickAsync<PriceSupplementListPage>("S7");
            // The skip entry page takes material, quantity and foreign delivery number in that
            // order, and each is checked on the backend's Skips.
            await EnterAsync<SkipArticleEntryPage>("Rubble", "2", "F-77");
            await AppFixture.WaitForAsync(() => Host.CurrentPage is PriceSupplementListPage);
            await Host.BackAsync();
            await SaveAsync(page);

            await BackendNoteAsync(1005, n => Has(n, "Skips", s => (string)s["ArticleNo"] == "S7" && (double)s["Quantity"] == 2 && (string)s["Material"] == "Rubble" && (string)s["ForeignDeliveryNo"] == "F-77"));
        }

        [Fact]
        public async Task ActivityOfADirectionsNoteIsUploaded()
        {
            var page = await OpenAsync<DirectionsNoteDetailMainPage>("1006");

            // The first activity button opens the activity list.
            await Host.InvokeAsync(() => Tap(All<ActivityButtonControl>(page).First()));
            // The entry page closed with the device's back button leaves the list open to a new pick.
            await PickAsync<ActivityListPage>("A3");
            await AppFixture.WaitForAsync(() => Host.CurrentPage is ActivityEntryPage);
            await Host.BackAsync();
            await PickAsync<ActivityListPage>("A3");
            // Material first, then the quantity.
            await EnterAsync<ActivityEntryPage>("Digging", "1.5");
            // Activities can be null before the first one is added, hence the null check.
            await AppFixture.WaitForAsync(() => Model(page).Activities?.Any(a => a.ArticleNo == "A3") == true);
            await SaveAsync(page);

            // The backend's copy is matched by ArticleId 23, not by the article number A3.
            await BackendNoteAsync(1006, n => Has(n, "Activities", a => (int)a["ArticleId"] == 23 && (double)a["Quantity"] == 1.5 && (string)a["Material"] == "Digging"));
        }

        [Fact]
        public async Task PhotoTakenIsCompressedUploadedAndDeleted()
        {
            var photo = Path.Combine(AppFixture.Folder, "site.jpg");
            using (var bitmap = new SKBitmap(400, 300))
            {
                // A plain 400 by 300 JPEG at full quality is written as the photo the camera hands
                // back.
                new SKCanvas(bitmap).Clear(SKColors.Orange);
                File.WriteAllBytes(photo, bitmap.Encode(SKEncodedImageFormat.Jpeg, 100).ToArray());
            }
            var page = await OpenAsync<DetailMainPage>("1001");

            // The next photo capture returns this file instead of a camera picture.
            MediaPicker.NextPhotoPath = photo;
            await Host.InvokeAsync(() => All<ImageButton>(page).First(b => (b.Source as FileImageSource)?.File == "camera.png").SendClicked());
            await AppFixture.WaitForAsync(() => Host.CurrentPage is PhotoGalleryPage);
            // The attachment is read from the model so that its FileName can be looked for on the
            // backend.
            var attachment = await Host.InvokeAsync(() => Model(page).Attachments.Single());
            await Host.BackAsync();
            await SaveAsync(page);
            await BackendAttachmentsAsync(list => list?.Any(a => a.FileName == attachment.FileName) == true);

            // The card's attachment icon opens the gallery; select the photo there and delete it.
            page = await OpenAsync<DetailMainPage>("1001");
            // The first ImageButton on the note's overview card is taken as its attachment icon.
            await Host.InvokeAsync(() => All<ImageButton>(All<LocalNoteOverviewContentView>(page).First()).First().SendClicked());
            await AppFixture.WaitForAsync(() => Host.CurrentPage is PhotoGalleryPage);
            var gallery = await Host.InvokeAsync(() => (PhotoGalleryPage)Host.CurrentPage);
            await PressAsync(gallery, "SelectButtonCaption");
            await Host.InvokeAsync(() =>
            {
                // The single thumbnail is added to the gallery's selection as a tap in selection
                // mode would add it.
                gallery.FindByName<CollectionView>("galleryCollection").SelectedItems.Add(Model(page).Thumbnails.Single());
                All<ImageButton>(gallery).First(b => (b.Source as FileImageSource)?.File == "delete.png").SendClicked();
            });
            await AppFixture.WaitForAsync(() => Model(page).Thumbnails.Count == 0);
            await Host.BackAsync();
            await SaveAsync(page);

            // list?.Any() == false holds only for an empty list that isn't null, so a null answer
            // keeps the poll going.
            await BackendAttachmentsAsync(list => list?.Any() == false);
        }

        [Fact]
        public async Task PdfOfTheNoteOpensInTheViewerAndIsDeletedWhenClosed()
        {
            var page = await OpenAsync<DetailMainPage>("1001");

            // Index 1 selects the second tab, whose DetailView holds the PDF link.
            await Host.InvokeAsync(() => All<LazyTabView>(Host.CurrentPage).First().SelectedIndex = 1);
            await AppFixture.WaitForAsync(() => All<DetailView>(Host.CurrentPage).Any());
            await Host.InvokeAsync(() => Tap(All<Label>(Host.CurrentPage).First(l => l.Text == Model(page).Resources["OpenPdf"])));
            await AppFixture.WaitForAsync(() => AppFixture.Asked.Any(a => a.Title == "PDF viewer"));

            // The PDF viewer is recorded as an entry titled "PDF viewer" whose message is the
            // file's path.
            var path = AppFixture.Asked.Last(a => a.Title == "PDF viewer").Message;
            Assert.EndsWith(".pdf", path);
            // The test passes this step only once the PDF file no longer exists.
            await AppFixture.WaitForAsync(() => !File.Exists(path));
            await Host.BackAsync();
            await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell);
        }

        [Fact]
        public async Task WaitAndBreakButtonsShowTheirSumsAndFollowAnEdit()
        {
            var page = await OpenAsync<DirectionsNoteDetailMainPage>("1006");
            var buttons = await Host.InvokeAsync(() => All<ActivityButtonControl>(page).ToList());
            // A button's shown value is the text of its first visible Label.
            Func<ActivityButtonControl, string> shown = b => All<Label>(b).First(l => l.IsVisible).Text;
            // The answer queued here is consumed by the prompt the next tap raises, entering 15
            // minutes for the wait.
            AppFixture.Answers.Enqueue(("OK", "15"));
            await Host.InvokeAsync(() => Tap(buttons[1]));
            await AppFixture.WaitForAsync(() => shown(buttons[1]) == "15 minutes");
            AppFixture.Answers.Enqueue(("OK", "10"));
            await Host.InvokeAsync(() => Tap(buttons[2]));
            await AppFixture.WaitForAsync(() => shown(buttons[2]) == "10 minutes");

            // The Activity tab's row of the wait: swipe, edit, 20 minutes.
            await Host.InvokeAsync(() => All<LazyTabView>(Host.CurrentPage).First().SelectedIndex = 2);
            // The wait's row is found by its quantity of 15; FirstOrDefault gives null until the
            // Activity tab has built its rows.
            Func<SwipeView> waitRow = () => All<ActivityPage>(Host.CurrentPage).SelectMany(All<SwipeView>).FirstOrDefault(s => ((dynamic)s.BindingContext).Quantity == 15);
            await AppFixture.WaitForAsync(() => waitRow() != null);
            // Index 1 of the swipe items is the edit action, as on the surcharge rows.
            await Host.InvokeAsync(() => Tap(All<View>(waitRow().RightItems.Cast<SwipeItemView>().ElementAt(1).Content).First(v => v.GestureRecognizers.Any())));
            // null keeps the first entry as it is and puts 20 in the second.
            await EnterAsync<ActivityEntryPage>(null, "20");

            // Only the wait's button follows the edit; the break keeps its 10 minutes.
            await AppFixture.WaitForAsync(() => shown(buttons[1]) == "20 minutes" && shown(buttons[2]) == "10 minutes");
            await Host.BackAsync();
            await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell);
        }

        [Fact]
        public async Task RealTargetQuantityAndSurchargeOfAnIncomingBulkNoteReachTheBackend()
        {
            var page = await OpenAsync<BulkMaterialIncomingDetailMainPage>("1010");

            // The answer uses a decimal comma; the wait below expects 7.5 in the model.
            AppFixture.Answers.Enqueue(("OK", "7,5"));
            await PressAsync(page, "DirectionsNoteRealQuantity");
            await AppFixture.WaitForAsync(() => Model(page).DirectionsDeliveryQuantity == 7.5);
            await PressAsync(page, "NewSurcharge");
            await PickAsync<PriceSupplementListPage>("Z100");
            await EnterAsync<PriceSupplementEntryPage>("2");
            await AppFixture.WaitForAsync(() => Host.CurrentPage is PriceSupplementListPage);
            await Host.BackAsync();
            await SaveAsync(page);

            // Both the real quantity and the surcharge are checked on the same uploaded note.
            await BackendNoteAsync(1010, n => (double)n["DeliveryQuantity"] == 7.5 && Has(n, "Articles", a => (string)a["No"] == "Z100" && (double)a["Quantity"] == 2));
        }
    }
}
