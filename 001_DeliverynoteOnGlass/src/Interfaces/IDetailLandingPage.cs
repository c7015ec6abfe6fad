/*
 * Receives a note and its operator, driver and customer signature states; signatureClicked
 * defaults to false and index defaults to 0.
 */
using System.Threading.Tasks;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.ViewModels;

namespace DeliverynoteOnGlass.Interfaces
{
    public interface IDetailLandingPage
    {
        Task SetData(LocalNote localNote,SignatureStatus argSelectedItemOperatorSignatureStatus, SignatureStatus argSelectedItemDriverSignatureStatus, SignatureStatus argSelectedItemCustomerSignatureStatus,bool signatureClicked = false, int index = 0);

        DetailPageViewModel DetailPageModel { get; set; }
    }
}
