/*
 * Exposes a LocalNote with its field and edit behaviours, and returns a PropertyBehaviorResult for
 * mandatory fields that are not yet filled.
 */
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.Model;

namespace DeliverynoteOnGlass.Interfaces
{
    public interface IBehaviorChecker
    {
        LocalNote LocalNote { get; }
        PropertyBehavior PropertyBehavior { get; }
        AllowEditAfterRecipientSignedBehaviour EditBehavior { get; }

        PropertyBehaviorResult AreAllMandatoryFieldsFilled();
    }
}
