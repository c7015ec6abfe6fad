/*
 * Checks whether a delivery note's detail object has all mandatory fields filled, using the note's
 * property behaviors and the note type. The constructor reads the property and edit behaviors from
 * the note once. AreAllMandatoryFieldsFilled then walks each mandatory-field rule, reads the named
 * property by reflection and skips rules that do not apply to the note type. Each empty value adds
 * a localized message, or the property name if no translation exists. The results of the
 * expression-based rules are appended last.
 */
using DeliverynoteOnGlass;
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.AppBehaviors.Enums;
using DeliverynoteOnGlass.AppBehaviors.Extensions;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Localization.Models;
using DeliverynoteOnGlass.Model;
using DeliveryNoteWebService.Common.Enums;
using System;
using System.Linq;
using System.Reflection;

namespace DeliverynoteOnGlass.Helpers
{
    public class BehaviorChecker : LocalizedBaseViewModel, IBehaviorChecker
    {
        public LocalNote LocalNote { get; }
        public PropertyBehavior PropertyBehavior { get; set; }
        public AllowEditAfterRecipientSignedBehaviour EditBehavior { get; set; }

        public BehaviorChecker(LocalNote localNote, ILocalizationManager localizationManager) : base(localizationManager)
        {
            LocalNote = localNote;
            InitBehaviors();
        }

        /// <summary>
        /// Runs once from the constructor. Changing the note's behaviors later does not refresh
        /// these properties unless they are reassigned.
        /// </summary>
        private void InitBehaviors()
        {
            PropertyBehavior = LocalNote.DeliveryNote.Behaviors.GetPropertyBehavior();
            EditBehavior = LocalNote.DeliveryNote.Behaviors.GetBehaviorByType<AllowEditAfterRecipientSignedBehaviour>();
        }

        /// <summary>
        /// Returns one combined result. A `return` inside the ForEach lambda only ends the current
        /// rule and moves on to the next one.
        /// </summary>
        public PropertyBehaviorResult AreAllMandatoryFieldsFilled()
        {
            PropertyBehaviorResult result = new PropertyBehaviorResult();

            PropertyBehavior.PropertyBehaviors.ForEach(x =>
            {
                if (x.BehaviorType == PropertyBehaviorType.MandatoryField)
                {
                    // Rules that name a property the detail type lacks are silently skipped.
                    var propertyInfo = LocalNote.DeliveryNoteDetail.GetType().GetProperty(x.PropertyName);
                    if (propertyInfo == null) return;
                    // Matching uses a lower-cased substring test, so any property whose name
                    // contains "pump" is skipped on non-pump notes. A note of type Concrete, for
                    // example, skips all of them.
                    if (propertyInfo.Name.ToLowerInvariant().Contains("pump")
                        && LocalNote.NoteType != DeliveryNoteType.Pump)
                        return;

                    // Departure from the site is only required for pump and silo notes.
                    if (propertyInfo.Name.ToLowerInvariant()
                            .Contains("constructionsitedeparturedatetime")
                        && (LocalNote.NoteType != DeliveryNoteType.Pump &&
                            LocalNote.NoteType != DeliveryNoteType.Silo))
                        return;

                    // Additional water on site only matters for concrete notes.
                    if (propertyInfo.Name.ToLowerInvariant()
                            .Contains("additionalwateronsite")
                        && (LocalNote.NoteType != DeliveryNoteType.Concrete))
                        return;

                    // Site arrival is not required on free-text and dosage-machine service notes.
                    if (propertyInfo.Name.ToLowerInvariant()
                            .Contains("constructionsitearrival")
                        && (LocalNote.NoteType == DeliveryNoteType.FreeText ||
                            LocalNote.NoteType == DeliveryNoteType.DosageMachineService))
                        return;

                    // Pump and silo notes record departure instead of discharge times, so the
                    // discharge begin and end are skipped for them.
                    if (propertyInfo.Name.ToLowerInvariant()
                            .Contains("dischargingdatetimebegin")
                        && (LocalNote.NoteType == DeliveryNoteType.Pump ||
                            LocalNote.NoteType == DeliveryNoteType.Silo))
                        return;

                    // The name test is a substring match, so properties whose names merely contain
                    // these words are skipped too.
                    if (propertyInfo.Name.ToLowerInvariant()
                            .Contains("dischargingdatetimeend"
                            )
                        && (LocalNote.NoteType == DeliveryNoteType.Pump ||
                            LocalNote.NoteType == DeliveryNoteType.Silo)) return;

                    var value = propertyInfo.GetValue(LocalNote.DeliveryNoteDetail);
                    string name = x.PropertyName;
                    // The message text, or the fallback sentence when no message is set, is used
                    // as a key into Resources.
                    string infoMessage = string.IsNullOrEmpty(x.PopUpMessage)
                        ? $"Missing PopUpMessage for value {name}."
                        : x.PopUpMessage;
                    // A null value always counts as missing, whatever the property type.
                    if (value == null)
                    {
                        // If the resource lookup yields null or empty, the raw property name is
                        // reported instead.
                        string message = Resources[infoMessage];
                        if (string.IsNullOrEmpty(message))
                        {
                            result.AddResult(name);
                            return;
                        }

                        result.AddResult(message);
                        return;
                    }

                    // A TimeSpan counts as missing only when it equals TimeSpan.Zero.
                    if (value is TimeSpan time)
                    {
                        if (time == TimeSpan.Zero)
                        {
                            string message = Resources[infoMessage];
                            if (string.IsNullOrEmpty(message))
                            {
                                result.AddResult(name);
                                return;
                            }

                            result.AddResult(message);
                            return;
                        }
                    }

                    // A double counts as filled only when it is greater than zero, so 0 and
                    // negative values are reported. Non-null values of any other type count as
                    // filled.
                    if (value is double doubleValue)
                    {
                        if (doubleValue > 0)
                        {
                            return;
                        }

                        string message = Resources[infoMessage];
                        if (string.IsNullOrEmpty(message))
                        {
                            result.AddResult(name);
                            return;
                        }

                        result.AddResult(message);
                    }
                }
            });

            // Expression-based rules run on the same detail object. Their results are added after
            // the mandatory-field results.
            var resultTest = PropertyBehavior.GetExpressionPropertyBehaviorResult(LocalNote.DeliveryNoteDetail);

            result.AddRange(resultTest);

            return result;
        }
    }
}
