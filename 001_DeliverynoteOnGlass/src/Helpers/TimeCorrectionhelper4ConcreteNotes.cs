using System;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Model;

namespace DeliverynoteOnGlass.Helpers
{
    /// <summary>
    /// Definition of the manual made time logic in the diliverynote 
    /// </summary>
    public static class TimeCorrectionHelper4ConcreteNotes
    {
        /// <summary>
        /// Checks the actions and the chronic logic become true at all 
        /// </summary>
        /// <param name="dto"> DTO connection is given to another classes and PDF generation</param>
        /// <param name="switchState"> This is a switch state which used in TimeCorrection</param>
        /// <param name="localNote">LocalNote is a database table which contains extra data which is not available in DTO connection</param>
        public static void CheckDates(DeliveryNoteDetailDto dto, SwitchState switchState, LocalNote localNote)
        {

            // At most one check runs per call, picked by the edited field. CheckDischargeEnd also
            // runs the begin check afterwards.
            if (switchState == SwitchState.Arrival)
            {
                CheckArrival(dto, localNote);
            }
            if (switchState == SwitchState.Wait)
            {
                CheckWait(dto, localNote);
            }
            if (switchState == SwitchState.Begin)
            {
                CheckDischargeBegin(dto, localNote);
            }
            if (switchState == SwitchState.End)
            {
                CheckDischargeEnd(dto, localNote);
            }
        }
        /// <summary>
        /// Checked, if the bus arrival time is bigger than DischargingDateTimeEnd
        /// and undertakes the neccessary steps to overcome and fix arisen problems 
        /// </summary>
        /// <param name="dto"> DTO connection is given to another classes and PDF generation.
        /// Changes made in PDF will be recorded while saving the time segment</param>
        /// <param name="localNote">LocalNote is a database table which contains extra data which is not available in DTO connection</param>
        private static bool CheckArrival(DeliveryNoteDetailDto dto, LocalNote localNote)
        {
            // A null note is replaced by a fresh, unsaved one, so the stored offsets written below
            // are not seen by the caller.
            if (localNote == null) localNote = new LocalNote();
            bool arrivalIsMinValue = IsThisTimeMinValue(dto, localNote, SwitchState.Arrival);
            bool isDischargingDateTimeBegin = IsThisTimeMinValue(dto, localNote, SwitchState.Begin);
            bool isDischargingDateTimeEnd = IsThisTimeMinValue(dto, localNote, SwitchState.End);
            bool changesMade = false;

            // Without an arrival there is nothing to order against, so nothing is changed and
            // false is returned.
            if (arrivalIsMinValue)
            {
                return false;
            }

            TimeSpan arrival = dto.ConstructionSiteArrivalDateTime ?? TimeSpan.Zero;
            TimeSpan waitingtime = dto.ConstructionSiteWaitingForDischargingDateTime ?? TimeSpan.Zero;
            TimeSpan BeginTime = dto.ConstructionSiteDischargingDateTimeBegin ?? TimeSpan.Zero;
            TimeSpan endTime = dto.ConstructionSiteDischargingDateTimeEnd ?? TimeSpan.Zero;
            DateTimeOffset dateTimeOffsetDischargeBegin = DateTimeOffsetFromLocalNote(localNote, BeginTime, endTime, arrival, out DateTimeOffset dateTimeOffsetEnd, out DateTimeOffset arrivalDateTimeOffset, "CheckArrival");

            // With no arrival time in the dto, the stored offset is used, or MinValue when none
            // exists. With one, the rebuilt value is written back so later checks see the same
            // date.
            if (arrival <= TimeSpan.Zero)
            {
                arrivalDateTimeOffset = localNote.ConstructionSiteArrivalDateTimeOffset ?? DateTimeOffset.MinValue;
            }
            else
            {
                localNote.ConstructionSiteArrivalDateTimeOffset = arrivalDateTimeOffset;
            }


            // A stored begin offset wins over the rebuilt one, because it keeps the real date of a
            // discharge that crossed midnight.
            if (localNote.ConstructionSiteDischargingDateTimeOffsetBegin.HasValue)
            {
                dateTimeOffsetDischargeBegin = localNote.ConstructionSiteDischargingDateTimeOffsetBegin.Value;
            }
            else if (dateTimeOffsetDischargeBegin == default && BeginTime != TimeSpan.Zero)
            {
                dateTimeOffsetDischargeBegin = new DateTimeOffset(arrivalDateTimeOffset.Date.Add(BeginTime));
            }
            if (dateTimeOffsetEnd == default && endTime != TimeSpan.Zero)
            {
                dateTimeOffsetEnd = new DateTimeOffset((localNote.ConstructionSiteDischargingDateTimeOffsetEnd ?? dateTimeOffsetDischargeBegin).Date.Add(endTime));
            }

            // Begin must not come before arrival plus waiting time. If arrival is still before
            // begin, the waiting time shrinks to fill the gap. Otherwise begin moves forward.
            // Example: arrival 10:00, wait 0:45, begin 10:30 gives wait 0:30. Arrival 10:40 gives
            // begin 11:25.
            if (arrivalDateTimeOffset.Add(waitingtime) > dateTimeOffsetDischargeBegin && !isDischargingDateTimeBegin)
            {
                if (arrivalDateTimeOffset < dateTimeOffsetDischargeBegin)
                {
                    dto.ConstructionSiteWaitingForDischargingDateTime = dateTimeOffsetDischargeBegin - arrivalDateTimeOffset;
                    changesMade = true;
                }
                else
                {
                    dateTimeOffsetDischargeBegin = arrivalDateTimeOffset.Add(waitingtime);
                    dto.ConstructionSiteDischargingDateTimeBegin = dateTimeOffsetDischargeBegin.ToLocalTime().TimeOfDay;
                    localNote.ConstructionSiteDischargingDateTimeOffsetBegin = dateTimeOffsetDischargeBegin;
                    changesMade = true;
                }
            }
            // End is pulled up to begin so that the sequence arrival, begin, end never goes
            // backwards after begin has moved.
            if (dateTimeOffsetDischargeBegin > dateTimeOffsetEnd && !isDischargingDateTimeEnd)
            {
                dateTimeOffsetEnd = dateTimeOffsetDischargeBegin;
                dto.ConstructionSiteDischargingDateTimeEnd = dateTimeOffsetEnd.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteDischargingDateTimeOffsetEnd = dateTimeOffsetEnd;
                changesMade = true;
            }
            return changesMade;
        }
        /// <summary>
        /// Checked, if the bus is waiting for discharging
        /// </summary>
        /// <param name="dto"> DTO connection is given to another classes and PDF generation.
        /// Changes made in PDF will be recorded while saving the time segment</param>
        /// <param name="localNote">LocalNote is a database table which contains extra data which is not available in DTO connection</param>
        private static bool CheckWait(DeliveryNoteDetailDto dto, LocalNote localNote)
        {
            if (localNote == null) localNote = new LocalNote();
            bool arrivalIsMinValue = IsThisTimeMinValue(dto, localNote, SwitchState.Arrival);
            bool isDischargingDateTimeBegin = IsThisTimeMinValue(dto, localNote, SwitchState.Begin);
            bool changesMade = false;

            TimeSpan arrival = dto.ConstructionSiteArrivalDateTime ?? TimeSpan.Zero;
            TimeSpan waitingtime = dto.ConstructionSiteWaitingForDischargingDateTime ?? TimeSpan.Zero;
            TimeSpan BeginTime = dto.ConstructionSiteDischargingDateTimeBegin ?? TimeSpan.Zero;
            TimeSpan endTime = dto.ConstructionSiteDischargingDateTimeEnd ?? TimeSpan.Zero;
            DateTimeOffset dateTimeOffsetDischargeBegin = DateTimeOffsetFromLocalNote(localNote, BeginTime, endTime, arrival, out DateTimeOffset dateTimeOffsetEnd, out DateTimeOffset arrivalDateTimeOffset, "CheckWait");
            // Arrival is derived here rather than entered. With no begin time it is set to now.
            // Otherwise it is begin minus the waiting time.
            if (arrival == TimeSpan.Zero)
            {
                if (isDischargingDateTimeBegin)
                {
                    arrivalDateTimeOffset = DateTimeOffset.Now;
                    dto.ConstructionSiteArrivalDateTime = arrivalDateTimeOffset.ToLocalTime().TimeOfDay;
                    localNote.ConstructionSiteArrivalDateTimeOffset = arrivalDateTimeOffset;
                    changesMade = true;
                }
                else
                {
                    // A default begin, with date 0001-01-01, gets today's date, so the subtraction
                    // cannot fall below DateTimeOffset.MinValue.
                    if (dateTimeOffsetDischargeBegin.Date == DateTime.MinValue)
                    {
                        dateTimeOffsetDischargeBegin = new DateTimeOffset(DateTime.Now.Date.Add(dto.ConstructionSiteDischargingDateTimeBegin ?? TimeSpan.Zero));
                    }
                    arrivalDateTimeOffset = dateTimeOffsetDischargeBegin.Subtract(waitingtime);
                    dto.ConstructionSiteArrivalDateTime = arrivalDateTimeOffset.ToLocalTime().TimeOfDay;
                    localNote.ConstructionSiteArrivalDateTimeOffset = arrivalDateTimeOffset;
                    changesMade = true;
                }
            }
            // With both arrival and begin known, arrival is moved so that begin minus arrival
            // equals the entered waiting time. Example: begin 11:00, wait 0:20 gives arrival
            // 10:40.
            if (!isDischargingDateTimeBegin && !arrivalIsMinValue && dateTimeOffsetDischargeBegin - arrivalDateTimeOffset != waitingtime)
            {
                if (dateTimeOffsetDischargeBegin.Date == DateTime.MinValue)
                {
                    dateTimeOffsetDischargeBegin = new DateTimeOffset(DateTime.Now.Date.Add(dto.ConstructionSiteDischargingDateTimeBegin ?? TimeSpan.Zero));
                }
                arrivalDateTimeOffset = dateTimeOffsetDischargeBegin.Subtract(waitingtime);
                dto.ConstructionSiteArrivalDateTime = arrivalDateTimeOffset.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteArrivalDateTimeOffset = arrivalDateTimeOffset;
                changesMade = true;
            }
            // This uses the non-short-circuit &; both operands are plain bools, so the result is
            // the same as with &&.
            if (!isDischargingDateTimeBegin & arrivalIsMinValue)
            {
                if (dateTimeOffsetDischargeBegin.Date.Equals(DateTimeOffset.MinValue.Date))
                {
                    dateTimeOffsetDischargeBegin = GetDateTimeOffset(BeginTime);
                }
                arrivalDateTimeOffset = dateTimeOffsetDischargeBegin.Subtract(waitingtime);
                dto.ConstructionSiteArrivalDateTime = arrivalDateTimeOffset.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteArrivalDateTimeOffset = arrivalDateTimeOffset;
                changesMade = true;
            }

            return changesMade;
        }
        /// <summary>
        /// Checked, if discharging begins earlier than ConstructionSiteDischargingDateTimeEnd
        /// and undertakes the neccessary steps to overcome and fix arisen problems 
        /// </summary>
        /// <param name="dto"> DTO connection is given to another classes and PDF generation.
        /// Changes made in PDF will be recorded while saving the time segment</param>
        /// <param name="localNote">LocalNote is a database table which contains extra data which is not available in DTO connection</param>
        private static bool CheckDischargeBegin(DeliveryNoteDetailDto dto, LocalNote localNote)
        {
            if (localNote == null) localNote = new LocalNote();
            bool arrivalIsMinValue = IsThisTimeMinValue(dto, localNote, SwitchState.Arrival);
            bool isDischargingDateTimeBegin = IsThisTimeMinValue(dto, localNote, SwitchState.Begin);
            bool isDischargingDateTimeEnd = IsThisTimeMinValue(dto, localNote, SwitchState.End);
            bool changesMade = false;
            if (isDischargingDateTimeBegin)
            {
                return false;
            }

            TimeSpan arrival = dto.ConstructionSiteArrivalDateTime ?? TimeSpan.Zero;
            TimeSpan waitingtime = dto.ConstructionSiteWaitingForDischargingDateTime ?? TimeSpan.Zero;
            TimeSpan BeginTime = dto.ConstructionSiteDischargingDateTimeBegin ?? TimeSpan.Zero;
            TimeSpan endTime = dto.ConstructionSiteDischargingDateTimeEnd ?? TimeSpan.Zero;
            DateTimeOffset uOffsetBegin = DateTimeOffsetFromLocalNote(localNote, BeginTime, endTime, arrival, out DateTimeOffset uOffsetEnd, out DateTimeOffset arrivalDateTimeOffset, "CheckDischargeBegin");
            // For a begin that is set, because of operator precedence this reads as (begin before
            // arrival plus wait and begin set) or arrival unset. In either case arrival becomes
            // begin minus the waiting time.
            if (uOffsetBegin != DateTimeOffset.MinValue && ((uOffsetBegin < (arrivalDateTimeOffset.Add(waitingtime))) && !isDischargingDateTimeBegin || arrivalIsMinValue))
            {
                arrivalDateTimeOffset = uOffsetBegin.Subtract(waitingtime);
                // Every DateTimeOffset is at least MinValue, so this test always passes.
                if (arrivalDateTimeOffset >= DateTimeOffset.MinValue)
                {
                    // Unlike the other setters, this one takes TimeOfDay without ToLocalTime.
                    dto.ConstructionSiteArrivalDateTime = arrivalDateTimeOffset.TimeOfDay;
                    localNote.ConstructionSiteArrivalDateTimeOffset = arrivalDateTimeOffset;
                    changesMade = true;
                }
            }

            // A stored end keeps its date, so an end after midnight is compared as a whole moment
            // and stays after a late begin; without one only the time of day is compared. The flag
            // is set even when endTime is zero and nothing was written.
            if ((localNote.ConstructionSiteDischargingDateTimeOffsetEnd.HasValue
                 && localNote.ConstructionSiteDischargingDateTimeOffsetEnd.Value.Date != DateTime.MinValue
                    ? uOffsetBegin > new DateTimeOffset(localNote.ConstructionSiteDischargingDateTimeOffsetEnd.Value.Date.Add(endTime))
                    : uOffsetBegin.TimeOfDay > endTime) && !isDischargingDateTimeEnd)
            {
                if (endTime != TimeSpan.Zero)
                {
                    uOffsetEnd = uOffsetBegin;
                    dto.ConstructionSiteDischargingDateTimeEnd = uOffsetEnd.ToLocalTime().TimeOfDay;
                    localNote.ConstructionSiteDischargingDateTimeOffsetEnd = uOffsetEnd;
                }
                changesMade = true;
            }

            // A begin at exactly midnight counts as unset here and is replaced by the end offset.
            if (uOffsetBegin.DateTime.TimeOfDay.Equals(TimeSpan.Zero))
            {
                dto.ConstructionSiteDischargingDateTimeBegin = uOffsetEnd.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteDischargingDateTimeOffsetBegin = uOffsetEnd;
                changesMade = true;
            }

            // This makes sure a stored begin offset exists after the first check, so later calls
            // reuse its date.
            if (!localNote.ConstructionSiteDischargingDateTimeOffsetBegin.HasValue)
            {
                localNote.ConstructionSiteDischargingDateTimeOffsetBegin = uOffsetBegin;
                changesMade = true;
            }
            return changesMade;
        }

        /// <summary>
        /// Helper Method which connects the LocalNote dates with the DTO dates when it is possible and aplicable
        /// </summary>
        /// <param name="localNote">LocalNote is a database table which contains extra data which is not available in DTO connection</param>
        /// <param name="begin">Discharging Begin time</param>
        /// <param name="end">Discharging End time</param>
        /// <param name="arrival">Bus Arrival time</param>
        /// <param name="endDateTimeOffset">discharging date last time connection</param>
        /// <param name="arrivalDateTimeOffset">bus arrival last time connection</param>
        /// <param name="argaktion">argument which tells principally what happens in switch states</param>
        /// <returns>Discharging begin as DateTimeOffset</returns>
        private static DateTimeOffset DateTimeOffsetFromLocalNote(LocalNote localNote, TimeSpan begin, TimeSpan end, TimeSpan arrival, out DateTimeOffset endDateTimeOffset, out DateTimeOffset arrivalDateTimeOffset, string argaktion)
        {
            DateTimeOffset uOffsetBegin = default;
            endDateTimeOffset = default;
            arrivalDateTimeOffset = default;
            // Production date decides how each time of day gets its date: a note produced after
            // today, before today or today. A zero TimeSpan counts as unset and leaves the
            // matching output at default (0001-01-01 00:00).
            if (localNote.ProductionDateTime.Date > DateTime.Now.Date)
            {
                // For a note produced after today, each value is built only for the check that
                // asked for it. The others stay at default and the callers read them as unset or
                // as the earliest possible time.
                if (begin != TimeSpan.Zero && argaktion == "CheckDischargeBegin")
                {
                    uOffsetBegin = new DateTimeOffset(DateTime.Now.Date.Add(begin));
                }

                if (end != TimeSpan.Zero && argaktion == "CheckDischargeEnd")
                {
                    endDateTimeOffset = new DateTimeOffset(DateTime.Now.Date.Add(end));
                }

                if (arrival != TimeSpan.Zero && argaktion == "CheckArrival" || arrival != TimeSpan.Zero && argaktion == "CheckDischargeBegin")
                {
                    arrivalDateTimeOffset = new DateTimeOffset(DateTime.Now.Date.Add(arrival));
                }

            }
            else
            {
                if (localNote.ProductionDateTime.Date < DateTime.Now.Date)
                {
                    // For a note produced on an earlier day, the stored offset's date is reused
                    // when one exists, so a time entered days later still lands on the production
                    // day and not on today.
                    if (begin != TimeSpan.Zero && argaktion == "CheckDischargeBegin")
                    {
                        // arrivalDateTimeOffset is still default at this point, so its date is
                        // 0001-01-01 and the first condition always holds; the stored begin date
                        // alone decides the branch.
                        if (arrivalDateTimeOffset.Date <= DateTime.Now.Date && begin != TimeSpan.Zero
                            && localNote.ConstructionSiteDischargingDateTimeOffsetBegin.HasValue
                            && localNote.ConstructionSiteDischargingDateTimeOffsetBegin.Value.Date != DateTime.MinValue)
                        {
                            // Only the date part of the stored offset is kept. The time comes from
                            // the dto, so a time edited in the dto wins over the stored time on
                            // the same day.
                            uOffsetBegin = new DateTimeOffset(localNote.ConstructionSiteDischargingDateTimeOffsetBegin.Value.Date.Add(begin));
                            if (localNote.ConstructionSiteArrivalDateTimeOffset.HasValue)
                            {
                                arrivalDateTimeOffset = new DateTimeOffset(localNote.ConstructionSiteArrivalDateTimeOffset.Value.Date.Add(arrival));
                            }
                        }
                        else
                        {
                            uOffsetBegin = new DateTimeOffset(DateTime.Now.Date.Add(begin));
                        }
                    }

                    if (end != TimeSpan.Zero && argaktion == "CheckDischargeEnd")
                    {
                        if (uOffsetBegin.Date <= DateTime.Now.Date && begin != TimeSpan.Zero
                            && localNote.ConstructionSiteDischargingDateTimeOffsetEnd.HasValue
                            && localNote.ConstructionSiteDischargingDateTimeOffsetEnd.Value.Date != DateTime.MinValue)
                        {
                            endDateTimeOffset = new DateTimeOffset(localNote.ConstructionSiteDischargingDateTimeOffsetEnd.Value.Date.Add(end));
                        }
                        else
                        {
                            endDateTimeOffset = new DateTimeOffset(DateTime.Now.Date.Add(end));
                        }
                    }

                    if (arrival != TimeSpan.Zero && argaktion == "CheckArrival")
                    {
                        if (arrivalDateTimeOffset.Date <= DateTime.Now.Date && arrival != TimeSpan.Zero
                            && localNote.ConstructionSiteArrivalDateTimeOffset.HasValue
                            && localNote.ConstructionSiteArrivalDateTimeOffset.Value.Date != DateTime.MinValue)
                        {
                            arrivalDateTimeOffset = new DateTimeOffset(localNote.ConstructionSiteArrivalDateTimeOffset.Value.Date.Add(arrival));
                        }
                        else
                        {
                            arrivalDateTimeOffset = new DateTimeOffset(DateTime.Now.Date.Add(arrival));
                        }
                    }

                    // For CheckWait no branch on arrival or begin being zero falls back to today.
                    // An unset stored value leaves the output at default, and CheckWait then
                    // handles the 0001-01-01 date itself.
                    if (argaktion == "CheckWait")
                    {


                        if (arrivalDateTimeOffset.Date <= DateTime.Now.Date && begin != TimeSpan.Zero)
                        {
                            if (localNote.ConstructionSiteDischargingDateTimeOffsetBegin.HasValue)
                            {
                                if (localNote.ConstructionSiteDischargingDateTimeOffsetBegin.Value.Date != DateTime.MinValue)
                                {
                                    uOffsetBegin = new DateTimeOffset(localNote.ConstructionSiteDischargingDateTimeOffsetBegin.Value.Date.Add(begin));
                                }
                            }

                        }
                        if (uOffsetBegin.Date <= DateTime.Now.Date && begin != TimeSpan.Zero)
                        {
                            if (localNote.ConstructionSiteDischargingDateTimeOffsetEnd.HasValue)
                            {
                                if (localNote.ConstructionSiteDischargingDateTimeOffsetEnd.Value.Date != DateTime.MinValue)
                                {
                                    endDateTimeOffset = new DateTimeOffset(localNote.ConstructionSiteDischargingDateTimeOffsetEnd.Value.Date.Add(end));
                                }
                            }
                        }

                        if (arrivalDateTimeOffset.Date <= DateTime.Now.Date && arrival != TimeSpan.Zero)
                        {
                            if (localNote.ConstructionSiteArrivalDateTimeOffset.HasValue)
                            {
                                if (localNote.ConstructionSiteArrivalDateTimeOffset.Value.Date != DateTime.MinValue)
                                {
                                    arrivalDateTimeOffset = new DateTimeOffset(localNote.ConstructionSiteArrivalDateTimeOffset.Value.Date.Add(arrival));
                                }
                            }
                        }
                    }

                }
                else
                {
                    // Same-day notes put every non-zero time on today, whatever argaktion is.
                    if (DateTime.Now.Date == localNote.ProductionDateTime.Date)
                    {
                        if (begin != TimeSpan.Zero)
                        {
                            uOffsetBegin = new DateTimeOffset(DateTime.Now.Date.Add(begin));
                        }

                        if (end != TimeSpan.Zero)
                        {
                            endDateTimeOffset = new DateTimeOffset(DateTime.Now.Date.Add(end));
                        }

                        if (arrival != TimeSpan.Zero)

                        {
                            arrivalDateTimeOffset = new DateTimeOffset(DateTime.Now.Date.Add(arrival));
                        }
                    }
                }

            }
            return uOffsetBegin;
        }


        /// <summary>
        /// Checked, if DischargingDateTimeEnd less than ConstructionSiteDischargingDateTimeBegin
        /// and undertakes the neccessary steps to overcome and fix arisen problems 
        /// </summary>
        /// <param name="dto"> DTO connection is given to another classes and PDF generation.
        /// Changes made in PDF will be recorded while saving the time segment</param>
        /// <param name="localNote">LocalNote is a database table which contains extra data which is not available in DTO connection</param>
        private static bool CheckDischargeEnd(DeliveryNoteDetailDto dto, LocalNote localNote)
        {
            if (localNote == null) localNote = new LocalNote();
            bool isDischargingDateTimeBegin = IsThisTimeMinValue(dto, localNote, SwitchState.Begin);
            bool isDischargingDateTimeEnd = IsThisTimeMinValue(dto, localNote, SwitchState.End);
            if (isDischargingDateTimeEnd)
            {
                return false;
            }

            TimeSpan arrival = dto.ConstructionSiteArrivalDateTime ?? TimeSpan.Zero;
            TimeSpan BeginTime = dto.ConstructionSiteDischargingDateTimeBegin ?? TimeSpan.Zero;
            TimeSpan endTime = dto.ConstructionSiteDischargingDateTimeEnd ?? TimeSpan.Zero;
            DateTimeOffset uOffsetBegin = DateTimeOffsetFromLocalNote(localNote, BeginTime, endTime, arrival, out DateTimeOffset uOffsetEnd, out DateTimeOffset arrivalDateTimeOffset, "CheckDischargeEnd");

            // A stored begin keeps its date, so a late begin is compared as a whole moment with an
            // end after midnight; without one only the times of day are compared.
            DateTimeOffset? storedBegin = localNote.ConstructionSiteDischargingDateTimeOffsetBegin.HasValue
                                          && localNote.ConstructionSiteDischargingDateTimeOffsetBegin.Value.Date != DateTime.MinValue
                ? new DateTimeOffset(localNote.ConstructionSiteDischargingDateTimeOffsetBegin.Value.Date.Add(BeginTime))
                : (DateTimeOffset?)null;

            // With no begin time, or a begin later than end, begin is set equal to end. If begin's
            // date is after end's date, end is first moved onto begin's date.
            if (isDischargingDateTimeBegin || (storedBegin.HasValue ? storedBegin > uOffsetEnd : BeginTime > uOffsetEnd.TimeOfDay))
            {
                if (uOffsetBegin.Date > uOffsetEnd.Date)
                {
                    uOffsetEnd = new DateTimeOffset(uOffsetBegin.Date.Add(endTime));
                }
                uOffsetBegin = uOffsetEnd;
                dto.ConstructionSiteDischargingDateTimeBegin = uOffsetBegin.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteDischargingDateTimeOffsetBegin = uOffsetBegin;
            }
            // End is written back only when it is strictly later than the begin entered in the
            // dto, on the stored begin's date when there is one.
            if (storedBegin.HasValue ? uOffsetEnd > storedBegin : uOffsetEnd.TimeOfDay > BeginTime)
            {
                dto.ConstructionSiteDischargingDateTimeEnd = uOffsetEnd.ToLocalTime().TimeOfDay;
                localNote.ConstructionSiteDischargingDateTimeOffsetEnd = uOffsetEnd;
            }

            // After end is settled, the begin rules run too, so arrival and waiting time follow
            // any change made to begin.
            return CheckDischargeBegin(dto, localNote);
        }
        /// <summary>
        /// Helper Method which converts TimeSpan to DateTimeOffset
        /// </summary>
        /// <param name="timeSpan">given TimeSpanValue</param>
        /// <returns> Converted time DateTimeOffset </returns>
        private static DateTimeOffset GetDateTimeOffset(TimeSpan? timeSpan)
        {
            // A null input gives MinValue. Otherwise the time is placed on today in the local
            // offset.
            if (timeSpan == null)
            {
                return DateTimeOffset.MinValue;
            }
            DateTime dateTime;
            dateTime = DateTime.Now.Date.Add(timeSpan.Value);
            return new DateTimeOffset(dateTime);
        }
        /// <summary>
        /// Helper Method which adds today's date if the DateTimeOffset passed
        /// in function is not DateTimeOffset.MinValue
        /// </summary>
        /// <param name="dateTimeOffset">given TimeSpanValue</param>
        /// <returns> converted DateTimeOffset </returns>
        private static DateTimeOffset AddCurrentDateToOffsetIfNotMinValue(DateTimeOffset dateTimeOffset)
        {
            // MinValue passes through unchanged. A value on day 0001-01-01 gets today's date while
            // keeping its time. Any other value is returned as it is.
            if (dateTimeOffset.Equals(DateTimeOffset.MinValue))
            {
                return DateTimeOffset.MinValue;
            }

            if (dateTimeOffset.Date.Equals(DateTime.MinValue.Date))
            {
                DateTimeOffset offset = DateTimeOffset.Now.Date
                   + dateTimeOffset.TimeOfDay;
                return offset;
            }
            return dateTimeOffset;

        }
        /// <summary>
        /// Checks if the bus arrival, waiting time, discharging begin or discharging end time
        /// is not set in the dto and the localnote.
        /// </summary>
        /// <param name="dto">given DTO connection from PDF file generation</param>
        /// <param name="localNote">given LocalNote database connection which has extra database info</param>
        /// <param name="timeOfInterest">Switch States which tells what segment time in question</param>
        /// <returns> Returns true if the time in question is not set otherwise false</returns>
        private static bool IsThisTimeMinValue(DeliveryNoteDetailDto dto, LocalNote localNote, SwitchState timeOfInterest)
        {
            // A missing dto or note counts as unset, so the callers skip their corrections.
            if (dto == null || localNote == null)
            {
                return true;
            }

            // A time counts as unset only when the dto value is zero and no usable stored offset
            // exists. A null dto value compares unequal to zero and so counts as set.
            bool arrivalDateTimeIsMinValue = dto.ConstructionSiteArrivalDateTime == TimeSpan.Zero
                                            // ReSharper disable once PossibleInvalidOperationException
                                            && (localNote.ConstructionSiteArrivalDateTimeOffset == null
                                                || (localNote.ConstructionSiteArrivalDateTimeOffset == DateTimeOffset.MinValue));

            // Waiting time has no stored offset, so null or zero alone means unset.
            bool waitDateTimeIsMinValue = dto.ConstructionSiteWaitingForDischargingDateTime == null
                                          || dto.ConstructionSiteWaitingForDischargingDateTime == TimeSpan.Zero;


            bool dischargingDateTimeBeginIsMinValue = dto.ConstructionSiteDischargingDateTimeBegin == TimeSpan.Zero
                                                      // ReSharper disable once PossibleInvalidOperationException
                                                      && (localNote.ConstructionSiteDischargingDateTimeOffsetBegin == null
                                                          || (localNote.ConstructionSiteDischargingDateTimeOffsetBegin == DateTimeOffset.MinValue));
            bool dischargingDateTimeEndIsMinValue = dto.ConstructionSiteDischargingDateTimeEnd == TimeSpan.Zero
                                                    // ReSharper disable once PossibleInvalidOperationException
                                                    && (localNote.ConstructionSiteDischargingDateTimeOffsetEnd == null
                                                        || (localNote.ConstructionSiteDischargingDateTimeOffsetEnd == DateTimeOffset.MinValue));



            switch (timeOfInterest)
            {

                case SwitchState.Arrival:
                    return arrivalDateTimeIsMinValue;


                case SwitchState.Wait:
                    return waitDateTimeIsMinValue;

                case SwitchState.Begin:
                    return dischargingDateTimeBeginIsMinValue;

                case SwitchState.End:
                    return dischargingDateTimeEndIsMinValue;


                // An unknown state is treated as unset.
                default:
                    return true;
            }
        }
    }
}
