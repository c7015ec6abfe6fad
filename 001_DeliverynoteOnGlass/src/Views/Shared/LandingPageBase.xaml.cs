/*
 * Base for landing pages that show a delivery note. When given a note, it builds a new detail view
 * model and then picks the tab each model opens on from the note type and the signature states.
 * The detail model sits in a static field, so all instances share the latest one.
 * SetRightSignatureTabIndex reads that field, so SetData must create the model first. SetData logs
 * any failure and rethrows it synchronously, so an error during the second constructor ends that
 * constructor.
 */
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using Serilog.Events;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Views.Shared
{
	public class LandingPageBase : ContentPage, IDetailLandingPage
	{
		#region Fields

		internal ViewModels.LandingPageViewModel Model { get; set; }
		/// <summary>
		/// Shared by every instance and replaced on each SetData call.
		/// </summary>
		private static DeliverynoteOnGlass.ViewModels.DetailPageViewModel _dataModel;

		#endregion

		#region Properties

		public static ViewModels.DetailPageViewModel DataModel
		{
			get { return _dataModel; }
			set { _dataModel = value; }
		}

		/// <summary>
		/// Per-instance reference to the detail model; SetData sets it to the same object as
		/// DataModel.
		/// </summary>
		public ViewModels.DetailPageViewModel DetailPageModel { get; set; }

		#endregion

		#region Constructor

		public LandingPageBase()
		{
			Model = new ViewModels.LandingPageViewModel(ConnectionManager.Instance, App.LocalizationManager);
			BindingContext = Model;
		}

		/// <summary>
		/// Data is set before the binding context is assigned, so the page binds to a model whose
		/// tabs are already chosen.
		/// </summary>
		public LandingPageBase(LocalNote localNote, SignatureStatus argSelectedItemOperatorSignatureStatus, SignatureStatus argSelectedItemDriverSignatureStatus, SignatureStatus argSelectedItemCustomerSignatureStatus, bool signatureClicked = false, int index = 0)
		{
			Model = new ViewModels.LandingPageViewModel(ConnectionManager.Instance, App.LocalizationManager);
			SetData(localNote, argSelectedItemOperatorSignatureStatus, argSelectedItemDriverSignatureStatus, argSelectedItemCustomerSignatureStatus, signatureClicked, index);
			BindingContext = Model;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Acts only when the page was opened by tapping a signature; otherwise the tabs are picked
		/// in SetData.
		/// </summary>
		public void SetRightSignatureTabIndex(LocalNote localNote, bool signatureClicked, int index)
		{
			if (signatureClicked)
			{
				// Self-collections always open the first tab on both models; their signatures are
				// on the overview.
				if (_dataModel.SelectedLocalNote?.DeliveryNoteDetail?.DeliveryType is not null
				    && _dataModel.SelectedLocalNote?.DeliveryNoteDetail?.DeliveryType == DeliveryType.Collection)
				{
					Model.SelectedViewModelIndex = 0;
					Model.CurrentTabIndex = 0;
					DataModel.CurrentTabIndex = 0;
				}
				else
				{
					// Defaults to 3. The listed note types use 2, and Concrete does so only when
					// collective signatures are off. For example, Gravel gives 2, and Concrete
					// with collective signatures on gives 3.
					int tabIndex = 3;
					if (_dataModel.SelectedLocalNote?.NoteType == DeliveryNoteType.Gravel)
					{
						tabIndex = 2;
					}

					if (_dataModel.SelectedLocalNote?.NoteType == DeliveryNoteType.Concrete && _dataModel.CollectiveSignature.AllowCollectiveSignatures is false)
					{
						tabIndex = 2;
					}

					if (_dataModel.SelectedLocalNote?.NoteType == DeliveryNoteType.Skip)
					{
						tabIndex = 2;
					}

					if (_dataModel.SelectedLocalNote?.NoteType == DeliveryNoteType.Silo)
					{
						tabIndex = 2;
					}

					if (_dataModel.SelectedLocalNote?.NoteType == DeliveryNoteType.Mortar)
					{
						tabIndex = 2;
					}

					Model.SelectedViewModelIndex = tabIndex;
					Model.CurrentTabIndex = tabIndex;
					// The detail model takes the caller's index, not tabIndex.
					DataModel.CurrentTabIndex = index;
				}

				OnPropertyChanged(nameof(Model.SelectedViewModelIndex));
			}
		}

		public Task SetData(LocalNote localNote, SignatureStatus argSelectedItemOperatorSignatureStatus, SignatureStatus argSelectedItemDriverSignatureStatus, SignatureStatus argSelectedItemCustomerSignatureStatus, bool signatureClicked = false, int index = 0)
		{
			try
			{
				AvailabilityHelper.Instance.ShowProfileImage = false;
				AvailabilityHelper.Instance.ShowFenronixImage = false;
				// A new detail model, built with the note's behaviors, replaces the one that other
				// instances see.
				DataModel = new DeliverynoteOnGlass.ViewModels.DetailPageViewModel(connectionManager: ConnectionManager.Instance, localizationManager: App.LocalizationManager, contentManager: ContentManager.Instance, rawBehaviors: localNote.DeliveryNote.Behaviors);
				DataModel.SetData(localNote, argSelectedItemOperatorSignatureStatus, argSelectedItemDriverSignatureStatus, argSelectedItemCustomerSignatureStatus);
				SetRightSignatureTabIndex(localNote, signatureClicked, index);
				if (!signatureClicked)
				{
					// Without a signature tap, the landing view opens on its first tab and the
					// detail tab is picked by signature state.
					Model.SelectedViewModelIndex = 0;
					Model.CurrentTabIndex = 0;

					if (DataModel.SelectedLocalNote.NoteType == DeliveryNoteType.Collection)
					{
						DataModel.CurrentTabIndex = 2;
					}

					// A signed customer gives 2. Otherwise a driver status above Signed gives 1,
					// and this also overrides the Collection choice of 2. Failing that, a customer
					// status above Signed gives 2, and anything else keeps the model's default.
					// Example: Collection, customer not Signed, driver above Signed ends on 1.
					if (argSelectedItemCustomerSignatureStatus == SignatureStatus.Signed)
					{
						DataModel.CurrentTabIndex = 2;
					}
					else
					{
						if ((int)argSelectedItemDriverSignatureStatus > (int)SignatureStatus.Signed)
						{
							DataModel.CurrentTabIndex = 1;
						}
						else if ((int)argSelectedItemCustomerSignatureStatus > (int)SignatureStatus.Signed)
						{
							DataModel.CurrentTabIndex = 2;
						}
					}

					OnPropertyChanged(nameof(Model.SelectedViewModelIndex));
				}

				// The landing model and this page both get the new detail model, so bindings on
				// either can reach it.
				Model.DataModel = _dataModel;
				DetailPageModel = DataModel;
				OnPropertyChanged(nameof(DataModel));
			}
			catch (Exception e)
			{
				e.LogError("SetData");
				throw;
			}
			return Task.CompletedTask;
		}
		#endregion
	}
}
