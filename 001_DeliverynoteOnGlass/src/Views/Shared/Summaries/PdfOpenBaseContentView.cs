/*
 * Base for content views that, when a PDF icon is tapped, decode the selected note's base64 PDF,
 * save it to device storage under a new file name, open it, and delete that copy once storage
 * reports the file closed; exceptions inside the try show a localized error alert.
 */
using DeliveryNoteWebService.Common.Dtos;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.ViewModels;
using System;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Views.Shared.Summaries
{
    public abstract class PdfOpenBaseContentView : ContentView
    {
        public async void OnPdfFileIconTabbed(object sender, EventArgs e)
        {
            var model = (DetailPageViewModel)BindingContext;
            if (model == null)
                return;

            var fileStorage = DependencyService.Get<IDeviceStorage>();
            try
            {
                if (await fileStorage.CheckPermission())
                {
                    var pdf = model.SelectedLocalNote.Pdf;

                    // A fresh GUID name keeps each opened copy separate from earlier ones.
                    string fileName = $"{Guid.NewGuid()}.pdf";
                    byte[] fdata = Convert.FromBase64String(pdf.PDFData);
                    string path = await fileStorage.SaveToStorageAsync(fileName, fdata);

                    // An empty or null path means no saved location came back, so nothing is
                    // opened.
                    if (!string.IsNullOrEmpty(path))
                    {
                        var filePath = path;
                        fileStorage.FileClosed += (o, arg) =>
                        {
                            // Deletion goes by the generated file name, not the returned path.
                            fileStorage.DeleteFileFromStorageAsync(fileName);
                        };
                        fileStorage.OpenFileFromStorage(filePath);
                    }
                }
            } 
            catch
            {
                model.RaiseDisplayAlert(model.Resources["Error"], model.Resources["Error_CannotLoadFile"], model.Resources["OK"]);
            }
        }
    }
}
