/*
 * Lets a self-collecting recipient sign a delivery note and save it. The constructor builds a
 * DetailPageViewModel, loads the note and three signature statuses into it, and gives it delegates
 * that return signature bytes. The operator and driver delegates always yield null, while the
 * recipient delegate renders the pad to PNG only when strokes exist. Saving reads the recipient
 * bytes, marks the note done if any were produced, runs the save command, synchronizes with the
 * backend, then pops the page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO;
using SignaturePad.Forms;
using DeliverynoteOnGlass.Model;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Interfaces;

namespace DeliverynoteOnGlass.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelfCollectorPage : ContentPage, IDetailLandingPage
    {
        public DetailPageViewModel Model { get; private set; }

        public SelfCollectorPage(LocalNote localNote, SignatureStatus argSelectedItemOperatorSignatureStatus, SignatureStatus argSelectedItemDriverSignatureStatus, SignatureStatus argSelectedItemCustomerSignatureStatus, bool signatureClicked = false, int index = 0)
        {
            InitializeComponent();

            Model = new DetailPageViewModel(Service.ConnectionManager.Instance, App.LocalizationManager, Service.ContentManager.Instance, new List<DeliveryNoteWebService.Common.Dtos.RawBehaviorDto>());

            Model.SetData(localNote, argSelectedItemOperatorSignatureStatus, argSelectedItemDriverSignatureStatus, argSelectedItemCustomerSignatureStatus);

            Model.AreSignaturesInitialized = true;

            Model.OperatorSignatureFromStream = async () =>
            {
                return await Task.Run(() =>
                {
                    return (byte[])null;
                });
            };

            Model.DriverSignatureFromStream = async () =>
            {
                return await Task.Run(() =>
                {
                    return (byte[])null;
                });
            };

            Model.RecipientSignatureFromStream = async () =>
            {
                // An untouched pad returns null instead of an image, which later leaves
                // IsMarkedAsDone false.
                if (RecipientSignature.Points.Any())
                {
                    // The stroke colour is read from the application resources, so a missing key
                    // or a non-Color value there throws. The background stays transparent.
                    using (Stream stream = await RecipientSignature.GetImageStreamAsync(SignatureImageFormat.Png, (Color)Application.Current.Resources["SignaturePadStrokeColor"], Color.Transparent, true, true))
                    {
                        return await ImageConverter.ReadFully(stream);
                    }
                }
                else
                {
                    return await Task.Run(() => { return (byte[])null; });
                }
            };

            Model.ImmediateSaveInitialized = true;

            // The same instance backs both BindingContext and DetailPageModel, and OnSaveTabbed
            // reads it back through BindingContext.
            BindingContext = Model;

            DetailPageModel = Model;
        }
		public DetailPageViewModel DetailPageModel { get; set; }

		/// <summary>
		/// Returns a completed task without touching its arguments, because the note and statuses
		/// are applied only in the constructor.
		/// </summary>
		public Task SetData(LocalNote localNote, SignatureStatus argSelectedItemOperatorSignatureStatus, SignatureStatus argSelectedItemDriverSignatureStatus, SignatureStatus argSelectedItemCustomerSignatureStatus, bool signatureClicked = false, int index = 0)
		{
			return Task.CompletedTask;
		}

		private async void OnSaveTabbed(object sender, EventArgs e)
        {
            // If the binding context is not a DetailPageViewModel, the handler does nothing.
            if(!(BindingContext is DetailPageViewModel model))
            {
                return;
            }

            byte[] recipientSignature = await model.RecipientSignatureFromStream();

			// For example, a signed pad gives non-empty PNG bytes and marks the note done, while
			// an empty pad gives null and leaves it not done.
			model.SelectedLocalNote.IsMarkedAsDone = recipientSignature != null && recipientSignature.Length > 0;

			await model.SaveCommand.ExecuteAsync();

			// Make a synchronization before navigating back (may take some time though. Rather user has to wait than the signature is lost)
			await Service.ContentManager.Instance.SynchronizeDataToBackendAsync();

			// The pop is queued on the main thread and not awaited, so IsBusy below may be cleared
			// before the page has left.
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PopAsync();
			});

			model.IsBusy = false;
		}
    }
}
