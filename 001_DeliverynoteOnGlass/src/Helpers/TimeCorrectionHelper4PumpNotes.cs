using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliveryNoteWebService.Common.Dtos;
using Xamarin.Forms;
using System;
using System.Collections.Generic;

namespace DeliverynoteOnGlass.Helpers
{
    /// <summary>
    /// Keeps a pump note's times ordered: arrival, then waiting, then pump begin, then begin plus
    /// duration up to pump end, then site departure. The dto and pump fields hold only a wall-clock
    /// time of day. The LocalNote offsets hold the full date and time, so they take priority
    /// wherever both are read.
    /// </summary>
    public static class TimeCorrectionHelper4PumpNotes
    {
        /// <summary>
        /// switchState names the time the user just entered. Only that field's check runs, and that
        /// check may chain into others (Departure runs End, and End runs Begin).
        /// </summary>
        public static void CheckDates(PumpDeliveryNoteDto pump, DeliveryNoteDetailDto dto, SwitchState switchState, LocalNote localNote)
        {
            //Wie kann das Datum sinnvoll gesetzt werden
            //Abholzeiten müssen zusätzlich beachtet werden, da diese bereits im Vorfeld gesetzt werden
            if (switchState == SwitchState.Arrival)
            {
                // Arrival was entered, so the wait is shortened or pump begin and end are pushed
                // later to fit it.
                CheckArrival(pump, dto, localNote);
            }
            if (switchState == SwitchState.Wait)
            {
                CheckWait(pump, dto, localNote);
            }
            if (switchState == SwitchState.Begin)
            {
                CheckBegin(pump, dto, localNote);
            }
            if (switchState == SwitchState.Duration)
            {
                CheckDuration(pump, dto, localNote);
            }

            if (switchState == SwitchState.End)
            {
                CheckEnd(pump, dto, localNote);
            }

            if (switchState == SwitchState.Departure)
            {
                CheckDeparture(pump, dto, localNote);
            }
        }

        /// <summary>
        /// Returns true when any field was rewritten. Nothing changes when arrival itself is still
        /// missing.
        /// </summary>
        private static bool CheckArrival(PumpDeliveryNoteDto pump, DeliveryNoteDetailDto dto, LocalNote localNote)
        {
            if (pump == null)
            {
                return false;
            }
            if (localNote == null)
            {
                // This replaces only the local reference. Offsets written below go to this new
                // instance, and the caller's variable stays null.
                localNote = new LocalNote();
            }
            //Bool um zu überprüfen, ob Überprüfung und Bearbeitung der vorhandenen Daten nötig ist.
            Boolean ArrivalIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.Arrival);
            // "IsNeeded" means the time is still missing (null, zero or MinValue) in both the
            // dto/pump field and the local offset.
            Boolean BeginIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.Begin);
            Boolean EndIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.End);
            Boolean IsChanged = false;

            if (ArrivalIsNeeded)
            {
                // Nothing can be derived from a missing arrival, so the other times are left
                // untouched.
                return false;
            }

            //Überprüfung der Uhrzeit (welche hat Vorrang von welcher aus berechnet sich die andere) anpassung nach eigenen Bedürfnissen
            //Ankunftszeit ist nach der Fahrt bekannt TimeSpan --> Abholung Disponent oder direkt angetreten
            TimeSpan ArrivalTime = dto.ConstructionSiteArrivalDateTime.HasValue ? dto.ConstructionSiteArrivalDateTime.GetValueOrDefault() : TimeSpan.Zero;
            //Wartezeit zum eintragen im Lieferschein
            TimeSpan ArrivalDispatchTime = dto.ConstructionSiteWaitingForDischargingDateTime.HasValue ? dto.ConstructionSiteWaitingForDischargingDateTime.GetValueOrDefault() : TimeSpan.Zero;
            //Abholzeit in Minuten, welche wird benötigt von Disponent oder Kunde angegeben
            TimeSpan ArrivalDispatchMinutesTime = TimeSpan.FromMinutes(ArrivalDispatchTime.TotalMinutes);
            //Begin der Aufgabe bekannt TimeSpan
            TimeSpan PumpBeginTime = pump.PumpBegin.HasValue ? pump.PumpBegin.GetValueOrDefault() : TimeSpan.Zero;
            //End der Aufgabe bekannt TimeSpan
            TimeSpan PumpEndTime = pump.PumpEnd.HasValue ? pump.PumpEnd.GetValueOrDefault() : TimeSpan.Zero;
            //Dauer der Aufgabe TimeSpan
            TimeSpan PumpDurationTime = pump.PumpDurationTime.HasValue ? pump.PumpDurationTime.GetValueOrDefault() : TimeSpan.Zero;

            //Berechnung von Zeiten bei Angabe der Ablaufzeit vom Disponenten überschreibt 
            //Ankunftszeit
            DateTimeOffset ArrivalFinalTimeOffset = (ArrivalTime > TimeSpan.Zero)
                                                    ? GetDateTimeOffset(ArrivalTime)
                                                    : localNote.ConstructionSiteArrivalDateTimeOffset ?? DateTimeOffset.MinValue.Add(ArrivalTime);

            //Startzeit
            DateTimeOffset PumpBeginFinalTimeOffset = localNote.ConstructionSiteDischargingDateTimeOffsetBegin ?? DateTimeOffset.MinValue.Add(PumpBeginTime);

            //Endzeit
            DateTimeOffset PumpEndFinalTimeOffset = localNote.ConstructionSiteDischargingDateTimeOffsetEnd ?? DateTimeOffset.MinValue.Add(PumpEndTime);

            //Datumsüberprüfung Veränderungen der Zeiten sind immer am aktuellen Datum durchzuführen
            ArrivalFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(ArrivalFinalTimeOffset);
            // Times built on DateTimeOffset.MinValue carry the year-1 date. They are moved onto
            // today so they compare correctly with offsets taken from GetDateTimeOffset or the
            // local note.
            PumpBeginFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(PumpBeginFinalTimeOffset);
            PumpEndFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(PumpEndFinalTimeOffset);

            //Überprüfung wenn alles eingetragen wurde ohne Anfang oder Ende ist Die Überprüfung unnötig!
            //(Ankunfstzeit + Abholung) müssen kleiner sein als Anfang ABER es muss der richtige Fall mit den falschen Daten abgefangen werden
            if (((ArrivalFinalTimeOffset.Add(ArrivalDispatchMinutesTime)) > PumpBeginFinalTimeOffset) && !BeginIsNeeded)
            {
                // Arrival lies before begin, so arrival is kept and the wait is shortened to fit.
                // Example: arrival 08:00, wait 45 min, begin 08:30 gives a wait of 30 min.
                if (ArrivalFinalTimeOffset < PumpBeginFinalTimeOffset)
                {
                    // The waiting time is stored as a TimeSpan duration, not as a time of day.
                    dto.ConstructionSiteWaitingForDischargingDateTime = PumpBeginFinalTimeOffset - ArrivalFinalTimeOffset;
                    IsChanged = true;
                }
                else
                {
                    //weil Dispo zu spät gemeldet dann Uhrzeitänderung des Beginns
                    // Als Begin wird die Ankunftszeit + Wartezeit eingesetzt
                    PumpBeginFinalTimeOffset = ArrivalFinalTimeOffset.Add(ArrivalDispatchMinutesTime);
                    // Arrival is at or after begin, so begin is moved to arrival plus wait.
                    // Example: arrival 09:00, wait 15 min gives begin 09:15. All three begin
                    // fields and the local offset are written so they agree.
                    pump.PumpBegin = PumpBeginFinalTimeOffset.ToLocalTime().TimeOfDay;
                    dto.PumpBegin = PumpBeginFinalTimeOffset.ToLocalTime().TimeOfDay;
                    dto.ConstructionSiteDischargingDateTimeBegin = PumpBeginFinalTimeOffset.ToLocalTime().TimeOfDay;
                    localNote.ConstructionSiteDischargingDateTimeOffsetBegin = PumpBeginFinalTimeOffset;
                    IsChanged = true;
                }
            }

            //Das gleiche mit den Enden
            if (PumpBeginFinalTimeOffset > PumpEndFinalTimeOffset && !EndIsNeeded)
            {
                //Frage kommt Disponent oder Kunde chronologisch am Baustellenort an 
                //Lösung: Kunde ist chronologisch vorangeht
                PumpEndFinalTimeOffset = PumpBeginFinalTimeOffset.Add(PumpDurationTime);
                // This runs only when begin now lies after the recorded end. End becomes begin
                // plus duration. Example: begin 09:15, duration 2 h gives end 11:15. If no
                // duration is set, end equals begin.
                pump.PumpEnd = PumpEndFinalTimeOffset.ToLocalTime().TimeOfDay;
                dto.ConstructionSiteDischargingDateTimeEnd = PumpEndFinalTimeOffset.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteDischargingDateTimeOffsetEnd = PumpEndFinalTimeOffset;
                IsChanged = true;
            }

            // Callers use this result to decide whether a chained check changed anything.
            return IsChanged;
        }

        /// <summary>
        /// Waiting time was entered. Arrival is derived backwards from pump begin, or set to now
        /// when neither exists.
        /// </summary>
        private static bool CheckWait(PumpDeliveryNoteDto pump, DeliveryNoteDetailDto dto, LocalNote localNote)
        {
            if (pump == null)
            {
                return false;
            }
            if (localNote == null)
            {
                localNote = new LocalNote();
            }
            // Unlike the other checks, this one does not return early when its own field is
            // missing. A zero wait is then used as-is.
            Boolean ArrivalIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.Arrival);
            Boolean BeginIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.Begin);
            Boolean IsChanged = false;

            //Ankunftszeit ist nach der Fahrt bekannt TimeSpan
            TimeSpan ArrivalTime = dto.ConstructionSiteArrivalDateTime.HasValue ? dto.ConstructionSiteArrivalDateTime.GetValueOrDefault() : TimeSpan.Zero;
            //Wartezeit zum eintragen im Lieferschein
            TimeSpan WaitingTime = dto.ConstructionSiteWaitingForDischargingDateTime.HasValue ? dto.ConstructionSiteWaitingForDischargingDateTime.GetValueOrDefault() : TimeSpan.Zero;
            //Begin der Aufgabe bekannt TimeSpan
            TimeSpan PumpBeginTime = pump.PumpBegin.HasValue ? pump.PumpBegin.GetValueOrDefault() : TimeSpan.Zero;

            //Berechnung von Zeiten bei Angabe der Ablaufzeit von der App überschreibt 
            //Ankunftszeit auslesen, wenn keiner angegeben wurde von heute auslesen
            DateTimeOffset ArrivalFinalTimeOffset = localNote.ConstructionSiteArrivalDateTimeOffset ?? DateTimeOffset.Now.Date.Add(ArrivalTime);
            //Startzeit auslesen, wenn keiner angegeben wurde von heute auslesen
            DateTimeOffset PumpBeginFinalTimeOffset = localNote.ConstructionSiteDischargingDateTimeOffsetBegin ?? DateTimeOffset.Now.Date.Add(PumpBeginTime);

            //Datumsüberprüfung Veränderungen der Zeiten sind immer am aktuellen Datum durchzuführen
            ArrivalFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(ArrivalFinalTimeOffset);
            // Unlike the other checks, missing times here fall back to today's date plus the time,
            // not to MinValue.
            PumpBeginFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(PumpBeginFinalTimeOffset);

            //(1) Wartezeit auslesen Ankunft überschreibt 
            //Ankunft wird genutzt
            if (BeginIsNeeded && ArrivalIsNeeded)
            {
                // With no arrival and no begin, the only anchor is the current moment.
                ArrivalFinalTimeOffset = DateTimeOffset.Now;
                dto.ConstructionSiteArrivalDateTime = ArrivalFinalTimeOffset.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteArrivalDateTimeOffset = ArrivalFinalTimeOffset;
                IsChanged = true;
            }

            //(2) Wartezeit ist nicht gleich Differenz zwischen Pumpenstart Zeit und Arrivaltime
            if (!BeginIsNeeded && ((PumpBeginFinalTimeOffset - ArrivalFinalTimeOffset) != WaitingTime))
            {
                //Wartezeit wird angepasst
                ArrivalFinalTimeOffset = PumpBeginFinalTimeOffset.Subtract(WaitingTime);
                // Arrival yields to begin. Example: begin 10:00, wait 20 min gives arrival 09:40.
                // This step runs whenever begin exists and the span differs, even if an arrival
                // was already entered.
                dto.ConstructionSiteArrivalDateTime = ArrivalFinalTimeOffset.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteArrivalDateTimeOffset = ArrivalFinalTimeOffset;
                IsChanged = true;
            }

            //(3) Ankunft = Pumpenstart - Wartezeit
            if (!BeginIsNeeded && ArrivalIsNeeded)
            {
                // This repeats step (2) for a missing arrival. When both branches apply, they
                // write the same value.
                ArrivalFinalTimeOffset = PumpBeginFinalTimeOffset.Subtract(WaitingTime);
                dto.ConstructionSiteArrivalDateTime = ArrivalFinalTimeOffset.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteArrivalDateTimeOffset = ArrivalFinalTimeOffset;
                IsChanged = true;
            }

            return IsChanged;
        }

        /// <summary>
        /// Pump begin was entered. Arrival is pulled back to fit the wait, end is pushed out to fit
        /// the duration, and departure is pushed to at least the new end.
        /// </summary>
        private static bool CheckBegin(PumpDeliveryNoteDto pump, DeliveryNoteDetailDto dto, LocalNote localNote)
        {
            if (pump == null)
            {
                return false;
            }
            if (localNote == null)
            {
                localNote = new LocalNote();
            }

            //Bool um zu überprüfen, ob Überprüfung und Bearbeitung der vorhandenen Daten nötig ist.
            Boolean ArrivalIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.Arrival);
            // Return true when a field was rewritten, either here or when CheckEnd calls this
            // method.
            Boolean BeginIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.Begin);
            Boolean EndIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.End);
            // Departure is read only so it can be pushed later when the end moves.
            Boolean DepartureIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.Departure);
            Boolean IsChanged = false;

            if (BeginIsNeeded)
            {
                // A missing begin gives no anchor, so nothing is changed.
                return false;
            }

            //Überprüfung der Uhrzeit
            //Ankunftszeit ist nach der Fahrt bekannt TimeSpan
            TimeSpan ArrivalTime = dto.ConstructionSiteArrivalDateTime.HasValue ? dto.ConstructionSiteArrivalDateTime.GetValueOrDefault() : TimeSpan.Zero;
            //Wartezeit zum eintragen im Lieferschein
            TimeSpan WaitingTime = dto.ConstructionSiteWaitingForDischargingDateTime.HasValue ? dto.ConstructionSiteWaitingForDischargingDateTime.GetValueOrDefault() : TimeSpan.Zero;
            //Dauer der Aufgabe TimeSpan
            TimeSpan PumpDurationTime = pump.PumpDurationTime.HasValue ? pump.PumpDurationTime.GetValueOrDefault() : TimeSpan.Zero;
            //Begin der Aufgabe bekannt TimeSpan
            TimeSpan PumpBeginTime = pump.PumpBegin.HasValue ? pump.PumpBegin.GetValueOrDefault() : TimeSpan.Zero;
            //End der Aufgabe bekannt TimeSpan
            TimeSpan PumpEndTime = pump.PumpEnd.HasValue ? pump.PumpEnd.GetValueOrDefault() : TimeSpan.Zero;
            //Abfahrt Baustelle zum eintragen im Lieferschein
            TimeSpan ConstructionSiteDepartureTime = pump.ConstructionSiteDepartureDateTime.HasValue ? pump.ConstructionSiteDepartureDateTime.GetValueOrDefault() : TimeSpan.Zero;

            //Berechnung von Zeiten bei Angabe der Ablaufzeit vom Disponenten überschreibt 
            //Ankunftszeit
            // Arrival and begin keep the date of their stored offsets, so a late evening that
            // this check reaches after midnight is not moved onto today.
            DateTimeOffset ArrivalFinalTimeOffset = (ArrivalTime > TimeSpan.Zero)
                                                    ? localNote.ConstructionSiteArrivalDateTimeOffset is DateTimeOffset storedArrival && storedArrival != DateTimeOffset.MinValue
                                                        ? storedArrival.Add(ArrivalTime - storedArrival.TimeOfDay)
                                                        : GetDateTimeOffset(ArrivalTime)
                                                    : localNote.ConstructionSiteArrivalDateTimeOffset ?? DateTimeOffset.MinValue.Add(ArrivalTime);
            //Startzeit
            DateTimeOffset PumpBeginFinalTimeOffset =
                                         (PumpBeginTime > TimeSpan.Zero)
                ? localNote.ConstructionSiteDischargingDateTimeOffsetBegin is DateTimeOffset storedBegin && storedBegin != DateTimeOffset.MinValue
                    ? storedBegin.Add(PumpBeginTime - storedBegin.TimeOfDay)
                    : GetDateTimeOffset(PumpBeginTime)
                : localNote.ConstructionSiteDischargingDateTimeOffsetBegin ?? DateTimeOffset.MinValue.Add(PumpBeginTime);
            //Endzeit
            DateTimeOffset PumpEndFinalTimeOffset = localNote.ConstructionSiteDischargingDateTimeOffsetEnd ?? DateTimeOffset.MinValue.Add(PumpEndTime);
            //Abfahrtszeit
            DateTimeOffset ConstructionSiteDepartureFinalTimeOffset = localNote.ConstructionSiteDepartureDateTimeOffset ?? DateTimeOffset.MinValue.Add(ConstructionSiteDepartureTime);

            //Datumsüberprüfung Veränderungen der Zeiten sind immer am aktuellen Datum durchzuführen
            ArrivalFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(ArrivalFinalTimeOffset);
            // Begin here prefers the pump field's time over the local offset's, because that field
            // is the value just entered. The other checks read the local offset first.
            PumpBeginFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(PumpBeginFinalTimeOffset);
            PumpEndFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(PumpEndFinalTimeOffset);
            ConstructionSiteDepartureFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(ConstructionSiteDepartureFinalTimeOffset);

            //Überprüfung wenn die Daten falsch sind abändern Wartezeit kleiner als PumpStart
            //Wartezeit wird richtiggestellt
            if ((PumpBeginFinalTimeOffset < ArrivalFinalTimeOffset.Add(WaitingTime) && !BeginIsNeeded) | (ArrivalIsNeeded))
            {
                // The single '|' evaluates both sides. The branch runs when begin is earlier than
                // arrival plus wait, or when arrival is missing. Arrival becomes begin minus wait,
                // so the entered wait is preserved.
                ArrivalFinalTimeOffset = PumpBeginFinalTimeOffset.Subtract(WaitingTime);
                dto.ConstructionSiteArrivalDateTime = ArrivalFinalTimeOffset.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteArrivalDateTimeOffset = ArrivalFinalTimeOffset;
                IsChanged = true;
            }

            //Überprüfung wenn die Daten falsch sind abändern Pumpenende kleiner als PumpStart + Dauer dann muss End geändert werden
            //Endzeit wird richtiggestellt
            if (PumpBeginFinalTimeOffset.Add(PumpDurationTime) > PumpEndFinalTimeOffset && !EndIsNeeded)
            {
                //Frage kommt Disponent oder Kunde chronologisch am Baustellenort an 
                //Lösung: Kunde ist chronologisch vorangeht
                PumpEndFinalTimeOffset = PumpBeginFinalTimeOffset.Add(PumpDurationTime);
                // End is only ever moved later here, never earlier. An end already beyond begin
                // plus duration is kept.
                pump.PumpEnd = PumpEndFinalTimeOffset.ToLocalTime().TimeOfDay;
                dto.ConstructionSiteDischargingDateTimeEnd = PumpEndFinalTimeOffset.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteDischargingDateTimeOffsetEnd = PumpEndFinalTimeOffset;
                IsChanged = true;

                //Überprüfung wenn die Daten falsch sind abändern Pumpenende kleiner als NoteAbfahrt dann muss NoteAbfahrt geändert werden
                //NoteAbfahrt wird richtiggestellt
                if (!EndIsNeeded && !DepartureIsNeeded && ConstructionSiteDepartureFinalTimeOffset < PumpEndFinalTimeOffset)
                {
                    //Frage kommt Disponent oder Kunde chronologisch am Baustellenort an 
                    //Lösung: Kunde ist chronologisch vorangeht
                    ConstructionSiteDepartureFinalTimeOffset = PumpEndFinalTimeOffset;
                    // Departure is adjusted only when the end moved in this call. It becomes equal
                    // to the new end, with no extra time added. Only the pump field and the local
                    // offset hold departure; the dto has no departure field.
                    pump.ConstructionSiteDepartureDateTime = ConstructionSiteDepartureFinalTimeOffset.ToLocalTime().TimeOfDay;
                    localNote.ConstructionSiteDepartureDateTimeOffset = ConstructionSiteDepartureFinalTimeOffset;
                    IsChanged = true;
                }
            }

            return IsChanged;
        }

        /// <summary>
        /// Duration was entered. Begin and end are created from now, or the end is pushed out to
        /// fit the duration.
        /// </summary>
        private static bool CheckDuration(PumpDeliveryNoteDto pump, DeliveryNoteDetailDto dto, LocalNote localNote)
        {
            if (pump == null)
            {
                return false;
            }
            if (localNote == null)
            {
                localNote = new LocalNote();
            }

            //Bool um zu überprüfen, ob Überprüfung und Bearbeitung der vorhandenen Daten nötig ist.
            Boolean BeginIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.Begin);
            // A missing or zero duration returns false with no changes.
            Boolean DurationIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.Duration);
            Boolean EndIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.End);
            Boolean IsChanged = false;

            if (DurationIsNeeded)
            {
                return false;
            }

            //Überprüfung der Uhrzeit (welche hat Vorrang von welcher aus berechnet sich die andere) anpassung nach eigenen Bedürfnissen
            //Dauer der Aufgabe TimeSpan
            TimeSpan PumpDurationTime = pump.PumpDurationTime.HasValue ? pump.PumpDurationTime.GetValueOrDefault() : TimeSpan.Zero;
            //Begin der Aufgabe bekannt TimeSpan
            TimeSpan PumpBeginTime = pump.PumpBegin.HasValue ? pump.PumpBegin.GetValueOrDefault() : TimeSpan.Zero;
            //End der Aufgabe bekannt TimeSpan
            TimeSpan PumpEndTime = pump.PumpEnd.HasValue ? pump.PumpEnd.GetValueOrDefault() : TimeSpan.Zero;

            //Berechnung von Zeiten bei Angabe der Ablaufzeit vom Disponenten überschreibt 
            //Startzeit
            DateTimeOffset PumpBeginFinalTimeOffset =
                                         localNote.ConstructionSiteDischargingDateTimeOffsetBegin ?? DateTimeOffset.MinValue.Add(PumpBeginTime);
            //Endzeit
            DateTimeOffset PumpEndFinalTimeOffset = localNote.ConstructionSiteDischargingDateTimeOffsetEnd ?? DateTimeOffset.MinValue.Add(PumpEndTime);

            //Datumsüberprüfung Veränderungen der Zeiten sind immer am aktuellen Datum durchzuführen
            PumpBeginFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(PumpBeginFinalTimeOffset);
            PumpEndFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(PumpEndFinalTimeOffset);

            //Wenn Start und Ende fehlen, aber die Dauer angegeben ist, ab jetzt berechnen
            if ((BeginIsNeeded & EndIsNeeded) && (PumpDurationTime > TimeSpan.Zero))
            {
                // This runs only when both begin and end are missing. Example: now 14:05, duration
                // 1 h 30 min gives begin 14:05 and end 15:35.
                PumpBeginFinalTimeOffset = DateTimeOffset.Now;
                pump.PumpBegin = PumpBeginFinalTimeOffset.ToLocalTime().TimeOfDay;
                dto.PumpBegin = PumpBeginFinalTimeOffset.ToLocalTime().TimeOfDay;
                dto.ConstructionSiteDischargingDateTimeBegin = PumpBeginFinalTimeOffset.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteDischargingDateTimeOffsetBegin = PumpBeginFinalTimeOffset;
                PumpEndFinalTimeOffset = PumpBeginFinalTimeOffset.Add(PumpDurationTime);
                pump.PumpEnd = PumpEndFinalTimeOffset.ToLocalTime().TimeOfDay;
                // This branch also writes dto.PumpEnd, which the end fix below does not.
                dto.PumpEnd = PumpEndFinalTimeOffset.ToLocalTime().TimeOfDay;
                dto.ConstructionSiteDischargingDateTimeEnd = PumpEndFinalTimeOffset.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteDischargingDateTimeOffsetEnd = PumpEndFinalTimeOffset;
                IsChanged = true;
            }

            //Wenn Dauer und Start richtig aber Ende falsch angegeben

            if ((PumpBeginFinalTimeOffset.Add(PumpDurationTime) > PumpEndFinalTimeOffset) && !EndIsNeeded)
            {
                // End is lengthened to fit the duration but never shortened. Begin is not moved
                // here.
                PumpEndFinalTimeOffset = PumpBeginFinalTimeOffset.Add(PumpDurationTime);
                pump.PumpEnd = PumpEndFinalTimeOffset.ToLocalTime().TimeOfDay;
                dto.ConstructionSiteDischargingDateTimeEnd = PumpEndFinalTimeOffset.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteDischargingDateTimeOffsetEnd = PumpEndFinalTimeOffset;
                IsChanged = true;
            }

            return IsChanged;
        }

        /// <summary>
        /// Pump end was entered. Begin is derived backwards from it, and then CheckBegin re-aligns
        /// arrival and departure around that begin.
        /// </summary>
        private static bool CheckEnd(PumpDeliveryNoteDto pump, DeliveryNoteDetailDto dto, LocalNote localNote)
        {
            if (pump == null)
            {
                return false;
            }
            if (localNote == null)
            {
                localNote = new LocalNote();
            }
            //Bool um zu überprüfen, ob Überprüfung und Bearbeitung der vorhandenen Daten nötig ist.         
            Boolean BeginIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.Begin);
            Boolean EndIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.End);
            Boolean IsChanged = false;


            if (EndIsNeeded)
            {
                // A missing end gives no anchor, so nothing is changed.
                return false;
            }

            //Begin der Aufgabe bekannt TimeSpan
            TimeSpan PumpBeginTime = pump.PumpBegin.HasValue ? pump.PumpBegin.GetValueOrDefault() : TimeSpan.Zero;
            //End der Aufgabe bekannt TimeSpan
            TimeSpan PumpEndTime = pump.PumpEnd.HasValue ? pump.PumpEnd.GetValueOrDefault() : TimeSpan.Zero;
            //Dauer der Aufgabe TimeSpan
            TimeSpan PumpDurationTime = pump.PumpDurationTime.HasValue ? pump.PumpDurationTime.GetValueOrDefault() : TimeSpan.Zero;

            //Berechnung von Zeiten bei Angabe der Ablaufzeit vom Disponenten überschreibt 
            //Startzeit
            DateTimeOffset PumpBeginFinalTimeOffset =
                                               localNote.ConstructionSiteDischargingDateTimeOffsetBegin ?? DateTimeOffset.MinValue.Add(PumpBeginTime);

            //Endzeit
            DateTimeOffset PumpEndFinalTimeOffset = localNote.ConstructionSiteDischargingDateTimeOffsetEnd ?? DateTimeOffset.MinValue.Add(PumpEndTime);

            //Datumsüberprüfung Veränderungen der Zeiten sind immer am aktuellen Datum durchzuführen
            PumpBeginFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(PumpBeginFinalTimeOffset);
            PumpEndFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(PumpEndFinalTimeOffset);

            //Wenn Start fehlt oder nach dem Ende liegt, Start anpassen
            if (BeginIsNeeded || (PumpBeginFinalTimeOffset > PumpEndFinalTimeOffset))
            {
                // Begin yields to end. Example: end 12:00, duration 45 min gives begin 11:15. If
                // no duration is set, begin equals end.
                PumpBeginFinalTimeOffset = PumpEndFinalTimeOffset.Subtract(PumpDurationTime);
                pump.PumpBegin = PumpBeginFinalTimeOffset.ToLocalTime().TimeOfDay;
                dto.PumpBegin = PumpBeginFinalTimeOffset.ToLocalTime().TimeOfDay;
                dto.ConstructionSiteDischargingDateTimeBegin = PumpBeginFinalTimeOffset.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteDischargingDateTimeOffsetBegin = PumpBeginFinalTimeOffset;
                IsChanged = true;
            }

            // This runs even when begin was not moved here. Its result makes the return true when
            // arrival, end or departure changed there.
            if (CheckBegin(pump, dto, localNote))
            {
                return true;
            }

            return IsChanged;
        }

        /// <summary>
        /// Departure was entered. The end is pulled back to departure if needed, departure is
        /// written back, and then the chain runs CheckEnd and then CheckBegin.
        /// </summary>
        private static bool CheckDeparture(PumpDeliveryNoteDto pump, DeliveryNoteDetailDto dto, LocalNote localNote)
        {
            if (pump == null)
            {
                return false;
            }
            if (localNote == null)
            {
                localNote = new LocalNote();
            }

            // There is no early return when departure is missing. The chained CheckEnd still runs
            // in that case.
            Boolean EndIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.End);
            Boolean DepartureIsNeeded = IsThisTimeMinValue(pump, dto, localNote, SwitchState.Departure);
            Boolean IsChanged = false;

            //Ende der Aufgabe bekannt TimeSpan
            TimeSpan PumpEndTime = pump.PumpEnd.HasValue ? pump.PumpEnd.GetValueOrDefault() : TimeSpan.Zero;
            //Abfahrt Baustelle zum eintragen im Lieferschein
            TimeSpan ConstructionSiteDepartureTime = pump.ConstructionSiteDepartureDateTime.HasValue ? pump.ConstructionSiteDepartureDateTime.GetValueOrDefault() : TimeSpan.Zero;

            //Berechnung von Zeiten bei Angabe der Ablaufzeit vom Disponenten überschreibt 
            //Endzeit
            DateTimeOffset PumpEndFinalTimeOffset = localNote.ConstructionSiteDischargingDateTimeOffsetEnd ?? DateTimeOffset.MinValue.Add(PumpEndTime);

            //Abfahrtszeit
            DateTimeOffset ConstructionSiteDepartureFinalTimeOffset = (ConstructionSiteDepartureTime > TimeSpan.Zero)
                                                                      ? GetDateTimeOffset(ConstructionSiteDepartureTime)
                                                                      : localNote.ConstructionSiteDepartureDateTimeOffset ?? DateTimeOffset.MinValue.Add(ConstructionSiteDepartureTime);

            //Datumsüberprüfung Veränderungen der Zeiten sind immer am aktuellen Datum durchzuführen
            PumpEndFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(PumpEndFinalTimeOffset);
            // A departure that is still MinValue stays MinValue here.
            ConstructionSiteDepartureFinalTimeOffset = AddCurrentDateToOffsetIfNotMinValue(ConstructionSiteDepartureFinalTimeOffset);

            //Wenn Pumpenende fehlt oder nach der Abfahrt liegt, dann muss Pumpenende geändert werden
            //Pumpenende wird richtiggestellt
            if ((EndIsNeeded || PumpEndFinalTimeOffset > ConstructionSiteDepartureFinalTimeOffset) && !DepartureIsNeeded)
            {
                // The branch runs only when departure exists, and then when the end is missing or
                // the end lies after departure. Example: end 16:30, departure 16:00
                // gives end 16:00. If departure is missing, the end is left as it is.
                PumpEndFinalTimeOffset = ConstructionSiteDepartureFinalTimeOffset;
                pump.PumpEnd = PumpEndFinalTimeOffset.ToLocalTime().TimeOfDay;
                dto.PumpEnd = PumpEndFinalTimeOffset.ToLocalTime().TimeOfDay;
                dto.ConstructionSiteDischargingDateTimeEnd = PumpEndFinalTimeOffset.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteDischargingDateTimeOffsetEnd = PumpEndFinalTimeOffset;
                IsChanged = true;
            }

            if (!DepartureIsNeeded)
            {
                // Departure is written to both stores on every call where it exists, so the date
                // carried by the local offset stays aligned with the pump field.
                pump.ConstructionSiteDepartureDateTime = ConstructionSiteDepartureFinalTimeOffset.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteDepartureDateTimeOffset = ConstructionSiteDepartureFinalTimeOffset;
                IsChanged = true;
            }

            // The end may have just moved, so begin and then arrival are re-derived from it.
            if (CheckEnd(pump, dto, localNote))
            {
                return true;
            }

            return IsChanged;
        }

        /// <summary>
        /// Combines today's local date with a time of day. Example: 07:30 gives today at 07:30 with
        /// the device's current offset. A null input gives the MinValue sentinel.
        /// </summary>
        private static DateTimeOffset GetDateTimeOffset(TimeSpan? timeSpan)
        {
            if (timeSpan == null)
            {
                return DateTimeOffset.MinValue;
            }

            var dateTime = (DateTime.Now.Date).Add(timeSpan.Value);
            return new DateTimeOffset(dateTime);
        }

        /// <summary>
        /// MinValue marks a time that is missing, and it passes through unchanged so comparisons
        /// with it keep that meaning. A value lying on the year-1 date (MinValue plus a time) is
        /// moved onto today, keeping its time of day. Example: year-1 at 08:15 becomes today at
        /// 08:15. Values already on a real date are returned as they are.
        /// </summary>
        private static DateTimeOffset AddCurrentDateToOffsetIfNotMinValue(DateTimeOffset dateTimeOffset)
        {
            if (dateTimeOffset.Equals(DateTimeOffset.MinValue))
            {
                return DateTimeOffset.MinValue;
            }

            var newDateTimeOffset = dateTimeOffset;
            if (newDateTimeOffset.Date.Equals(DateTime.MinValue.Date))
            {
                // DateTimeOffset.Now.Date is a DateTime. The cast attaches the local offset to
                // that DateTime.
                newDateTimeOffset = (DateTimeOffset)DateTimeOffset.Now.Date.Add(dateTimeOffset.TimeOfDay);
            }

            return newDateTimeOffset;
        }

        /// <returns>true, wenn Zeitpunkt überprüft/bearbeitet werden muss</returns>
        private static bool IsThisTimeMinValue(
            PumpDeliveryNoteDto pump,
            DeliveryNoteDetailDto dto,
            LocalNote localNote,
            SwitchState timeOfInterest)
        {
            // A missing dto or note makes every time count as missing, so callers skip the rules
            // that need existing data.
            if (dto == null || localNote == null)
            {
                return true;
            }

            // Arrival counts as present if either the dto time or the local offset holds a value.
            bool arrivalIsNeeded =
                (dto.ConstructionSiteArrivalDateTime == null || dto.ConstructionSiteArrivalDateTime == TimeSpan.Zero) &&
                (localNote.ConstructionSiteArrivalDateTimeOffset == null || localNote.ConstructionSiteArrivalDateTimeOffset == DateTimeOffset.MinValue);

            // Waiting time has only the dto field. A zero wait counts as missing.
            bool waitIsNeeded =
                (dto.ConstructionSiteWaitingForDischargingDateTime == null || dto.ConstructionSiteWaitingForDischargingDateTime == TimeSpan.Zero);

            // Begin and end are read from the pump fields, not from dto.PumpBegin or dto.PumpEnd.
            bool beginIsNeeded =
                (pump.PumpBegin == null || pump.PumpBegin == TimeSpan.Zero) &&
                (localNote.ConstructionSiteDischargingDateTimeOffsetBegin == null || localNote.ConstructionSiteDischargingDateTimeOffsetBegin == DateTimeOffset.MinValue);

            bool endIsNeeded =
                (pump.PumpEnd == null ||
                 pump.PumpEnd == TimeSpan.Zero) &&
                (localNote.ConstructionSiteDischargingDateTimeOffsetEnd == null ||
                 localNote.ConstructionSiteDischargingDateTimeOffsetEnd == DateTimeOffset.MinValue);

            // Duration has only the pump field. Zero counts as missing.
            bool durationIsNeeded =
                (pump.PumpDurationTime == null || pump.PumpDurationTime == TimeSpan.Zero);

            bool departureIsNeeded =
                (pump.ConstructionSiteDepartureDateTime == null || pump.ConstructionSiteDepartureDateTime == TimeSpan.Zero) &&
                (localNote.ConstructionSiteDepartureDateTimeOffset == null || localNote.ConstructionSiteDepartureDateTimeOffset == DateTimeOffset.MinValue);

            //Zeit überprüfen wenn == null oder == default
            if (timeOfInterest == SwitchState.Arrival)
            {
                return arrivalIsNeeded;
            }

            if (timeOfInterest == SwitchState.Wait)
            {
                return waitIsNeeded;
            }

            if (timeOfInterest == SwitchState.Begin)
            {
                return beginIsNeeded;
            }

            if (timeOfInterest == SwitchState.Duration)
            {
                return durationIsNeeded;
            }

            if (timeOfInterest == SwitchState.End)
            {
                return endIsNeeded;
            }

            if (timeOfInterest == SwitchState.Departure)
            {
                return departureIsNeeded;
            }

            // Any other state counts as missing.
            return true;
        }
    }
}
