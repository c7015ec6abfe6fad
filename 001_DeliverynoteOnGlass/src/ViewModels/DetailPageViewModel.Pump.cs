/*
 * Creates the pump note commands. Departure, pump begin and pump end stamp the current time of day
 * through RoundBehavior and store the matching offset. They then rerun
 * TimeCorrectionHelper4PumpNotes.CheckDates with the corresponding SwitchState so the related
 * times stay consistent. The two setup commands stamp unrounded times and set only their offsets.
 */
using System;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.AppBehaviors.Extensions;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.ViewModels
{
    public partial class DetailPageViewModel
    {
        /// <summary>
        /// Used for operate with pump commands
        /// </summary>
        private void InitPumpCommands()
        {
            DepartureCommand = new Command(x =>
            {
                ConstructionSiteDepartureDateTime = RoundBehavior.Execute(DateTime.Now.TimeOfDay);
                SetConstructionSiteDepartureDateTimeOffset(ConstructionSiteDepartureDateTime);
                TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.Departure, SelectedLocalNote);
            });

            SetupBeginCommand = new Command(x =>
            {
                PumpSetupDateTimeBegin = DateTime.Now.TimeOfDay;
                SetPumpSetupDateTimeOffsetBegin(PumpSetupDateTimeBegin);
            });

            // Despite its name, this command stamps PumpDismantlingDateTimeBegin.
            SetupEndCommand = new Command(x =>
            {
                PumpDismantlingDateTimeBegin = DateTime.Now.TimeOfDay;
                SetPumpDismantlingDateTimeOffsetBegin(PumpDismantlingDateTimeBegin);
            });

            // Pump begin and end share the discharge offset setters with the unloading times.
            PumpBeginCommand = new Command(x =>
            {
                PumpBegin = RoundBehavior.Execute(DateTime.Now.TimeOfDay);
                SetConstructionSiteDischargingDateTimeOffsetBegin(PumpBegin);
                TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.Begin, SelectedLocalNote);
            });

            PumpEndCommand = new Command(x =>
            {
                PumpEnd = RoundBehavior.Execute(DateTime.Now.TimeOfDay);
                SetConstructionSiteDischargingDateTimeOffsetEnd(PumpEnd);
                TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.End, SelectedLocalNote);
            });

            // Duration and target quantity delegate to named methods instead of inline lambdas.
            PumpDurationCommand = new Command(ExecutePumpDurationCommand);

            RealTargetQuantityCommand = new Command(OpenTargetQuantityInputIfRequired);
        }
    }
}
