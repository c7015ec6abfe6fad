using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.AppBehaviors;
using Serilog;
using System;

namespace DeliverynoteOnGlass.AppBehaviors
{
    /// <summary>
    /// Each behavior for the "DeliveryNoteOnGlass" application should have all the necessary logic in itself. 
    /// rather than separate it according to the logic.
    /// </summary>
    public class AllowEditAfterRecipientSignedBehaviour : IAppBehaviour<AllowEditAfterRecipientSignedBehaviour>
    {
        private bool _IsDefaultBehavior;
        public bool AllowEditing { get; set; }

        /// <summary>
        /// Asks the caller's predicate about SignedByAll and returns its answer unchanged.
        /// AllowEditing is not consulted here.
        /// </summary>
        public bool Check(Func<SignatureStatus, bool> signatureStatus) => signatureStatus(DeliveryNoteWebService.Common.Enums.SignatureStatus.Signed);

        public bool IsDefaultBehavior()
        {
            return _IsDefaultBehavior;
        }

        public AllowEditAfterRecipientSignedBehaviour CreateDefaultBehavior()
        {
            _IsDefaultBehavior = true;
            AllowEditing = false;
            return this;
        }
    }
}
