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
    public class AllowToChangeDispoItemsBehaviour : IAppBehaviour<AllowToChangeDispoItemsBehaviour>
    {
        private bool _IsDefaultBehavior;
        public bool AllowToChangeDispoItems { get; set; }

        /// <summary>
        /// Same as the edit-after-signing check: the predicate is asked about SignedByAll only, and
        /// AllowToChangeDispoItems plays no part.
        /// </summary>
        public bool Check(Func<SignatureStatus, bool> signatureStatus)
        {
            return signatureStatus(DeliveryNoteWebService.Common.Enums.SignatureStatus.Signed);
        }

        public bool IsDefaultBehavior()
        {
            return _IsDefaultBehavior;
        }

        public AllowToChangeDispoItemsBehaviour CreateDefaultBehavior()
        {
            _IsDefaultBehavior = true;
            AllowToChangeDispoItems = false;
            return this;
        }
    }
}
