/*
 * Keeps a silo note's construction-site arrival, waiting, departure and idle times consistent
 * after the user changes one of them. CheckDates picks one check by the SwitchState that changed.
 * Each check reads the time-of-day values shown in the UI together with the full date-and-offset
 * values stored on the LocalNote. The UI values sit on DeliveryNoteDetailDto for arrival, waiting
 * and idle, and on SiloNoteDto for departure and idle, and each check writes corrected values back
 * to all three objects. A time counts as unset when IsThisTimeMinValue finds both its UI value and
 * its stored offset empty, and dateless times are placed on today before comparing.
 */
using DeliveryNoteWebService.Common.Dtos;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Model;
using System;

namespace DeliverynoteOnGlass.Helpers
{
	public static class TimeCorrectionHelper4SiloNotes
	{
		#region Public methods

		/// <summary>
		/// The bool each check returns is discarded here, so callers see the outcome only through
		/// the changed objects.
		/// </summary>
		public static void CheckDates(SiloNoteDto silo, DeliveryNoteDetailDto dto, SwitchState switchState, LocalNote localNote)
		{
			if (switchState == SwitchState.Arrival)
			{
				CheckArrival(silo, dto, localNote);
			}

			if (switchState == SwitchState.Wait)
			{
				CheckWait(silo, dto, localNote);
			}
			if (switchState == SwitchState.Departure)
			{
				CheckDeparture(silo, dto, localNote);
			}

			if (switchState == SwitchState.Duration)
			{
				CheckDuration(silo, dto, localNote);
			}
		}

		/// <summary>
		/// Sets idle time to departure minus arrival, both on their full dates in local time, and
		/// copies it to all three objects. Arrival 08:30 and departure 09:15 store 00:45, and a
		/// departure before the arrival gives a negative span. Returns false with no changes when
		/// arrival is unset, and leaves idle time alone when departure is unset.
		/// </summary>
		static private bool CheckDuration(SiloNoteDto silo, DeliveryNoteDetailDto dto, LocalNote localNote)
		{
			if (silo == null)
			{
				return false;
			}

			if (localNote == null)
			{
				// A fresh LocalNote lets the reads below run, and whatever is written to it stays
				// inside this call.
				localNote = new LocalNote();
			}

			bool isArrivalMinValue = IsThisTimeMinValue(silo, dto, localNote, SwitchState.Arrival);
			bool isDepartureMinValue = IsThisTimeMinValue(silo, dto, localNote, SwitchState.Departure);

			bool isChanged = false;

			if (isArrivalMinValue == true) return false;

			var arrivalTime = dto.ConstructionSiteArrivalDateTime ?? TimeSpan.Zero;
			var waitTime = dto.ConstructionSiteWaitingForDischargingDateTime ?? TimeSpan.Zero;
			var waitTimeConvertedToLocaleTime = TimeSpan.FromMinutes(waitTime.TotalMinutes);
			var departureTime = silo.ConstructionSiteDepartureDateTime;

			// A stored offset takes priority; otherwise the UI time is hung on
			// DateTimeOffset.MinValue so the next step can move it to today, while an unset time
			// stays MinValue.
			var tmpArrivalTime = localNote.ConstructionSiteArrivalDateTimeOffset ?? DateTimeOffset.MinValue.Add(arrivalTime);
			var tmpDepartureTime = localNote.ConstructionSiteDepartureDateTimeOffset ?? DateTimeOffset.MinValue.Add(departureTime);

			tmpArrivalTime = AddCurrentDateToOffsetIfNotMinValue(tmpArrivalTime);
			tmpDepartureTime = AddCurrentDateToOffsetIfNotMinValue(tmpDepartureTime);

			if (isDepartureMinValue == false)
			{
				//Idle time verification
				var tmpIdleTime = tmpDepartureTime.ToLocalTime().DateTime - tmpArrivalTime.ToLocalTime();
				silo.ConstructionSiteIdleTime = tmpIdleTime;
				localNote.ConstructionSiteIdleTime = silo.ConstructionSiteIdleTime;
				dto.ConstructionSiteIdleTime = silo.ConstructionSiteIdleTime;
				isChanged = true;
			}

			return isChanged;
		}

		/// <summary>
		/// Runs after arrival changed: a positive UI arrival is placed on today and replaces the
		/// stored arrival offset, then the waiting time is checked against the departure and idle
		/// time is recomputed.
		/// </summary>
		static private bool CheckArrival(SiloNoteDto silo, DeliveryNoteDetailDto dto, LocalNote localNote)
		{
			if (silo == null)
			{
				return false;
			}

			if (localNote == null)
			{
				localNote = new LocalNote();
			}

			bool isArrivalMinValue = IsThisTimeMinValue(silo, dto, localNote, SwitchState.Arrival);
			bool isDepartureMinValue = IsThisTimeMinValue(silo, dto, localNote, SwitchState.Departure);

			bool isChanged = false;

			if (isArrivalMinValue == true) return false;

			var arrivalTime = dto.ConstructionSiteArrivalDateTime ?? TimeSpan.Zero;
			var waitTime = dto.ConstructionSiteWaitingForDischargingDateTime ?? TimeSpan.Zero;
			var waitTimeConvertedToLocaleTime = TimeSpan.FromMinutes(waitTime.TotalMinutes);
			var departureTime = silo.ConstructionSiteDepartureDateTime;

			DateTimeOffset tmpArrivalTime;
			if (arrivalTime > TimeSpan.Zero)
			{
				tmpArrivalTime = GetDateTimeOffset(arrivalTime); //Berechnen von arrivalTime auf den Heutigen Tag
				localNote.ConstructionSiteArrivalDateTimeOffset = tmpArrivalTime;
			}
			else
			{
				tmpArrivalTime = localNote.ConstructionSiteArrivalDateTimeOffset ?? DateTimeOffset.MinValue.Add(arrivalTime);
			}

			var tmpDepartureTime = localNote.ConstructionSiteDepartureDateTimeOffset ?? DateTimeOffset.MinValue.Add(departureTime);

			tmpArrivalTime = AddCurrentDateToOffsetIfNotMinValue(tmpArrivalTime);
			tmpDepartureTime = AddCurrentDateToOffsetIfNotMinValue(tmpDepartureTime);

			// This acts only when arrival plus waiting passes a set departure. If the arrival is
			// still earlier than the departure, the waiting time shrinks: arrival 10:00, wait
			// 00:30 and departure 10:15 give wait 00:15. Otherwise the departure moves to arrival
			// plus wait: arrival 10:30, wait 00:30 and departure 10:15 give departure 11:00.
			if ((tmpArrivalTime.Add(waitTimeConvertedToLocaleTime) > tmpDepartureTime) && isDepartureMinValue == false)
			{
				if (tmpArrivalTime < tmpDepartureTime)
				{
					//compute new WaitTime
					dto.ConstructionSiteWaitingForDischargingDateTime = tmpDepartureTime - tmpArrivalTime;
					isChanged = true;
				}
				else
				{
					//compute new DepartureTime
					tmpDepartureTime = tmpArrivalTime.Add(waitTimeConvertedToLocaleTime);
					var tmpDepartureTimeSpan = tmpDepartureTime.ToLocalTime().TimeOfDay;

					//compute new DepartureTime on UI
					silo.ConstructionSiteDepartureDateTime = tmpDepartureTimeSpan;
					localNote.ConstructionSiteDepartureDateTimeOffset = tmpDepartureTime;
					isChanged = true;
				}
			}

			CheckDuration(silo, dto, localNote);

			return isChanged;
		}

		/// <summary>
		/// Runs after the waiting time changed; unlike the other checks it fills in a missing
		/// arrival instead of returning early, and it does not recompute idle time.
		/// </summary>
		static private bool CheckWait(SiloNoteDto silo, DeliveryNoteDetailDto dto, LocalNote localNote)
		{
			if (silo == null)
			{
				return false;
			}

			if (localNote == null)
			{
				localNote = new LocalNote();
			}

			bool isArrivalMinValue = IsThisTimeMinValue(silo, dto, localNote, SwitchState.Arrival);
			bool isDepartureMinValue = IsThisTimeMinValue(silo, dto, localNote, SwitchState.Departure);

			bool isChanged = false;

			var arrivalTime = dto.ConstructionSiteArrivalDateTime ?? TimeSpan.Zero;
			var waitTime = dto.ConstructionSiteWaitingForDischargingDateTime ?? TimeSpan.Zero;
			var departureTime = silo.ConstructionSiteDepartureDateTime;

			// Missing stored offsets fall back to today's date directly, not to MinValue.
			var tmpArrivalTime = localNote.ConstructionSiteArrivalDateTimeOffset ?? DateTimeOffset.Now.Date.Add(arrivalTime);
			var tmpDepartureTime = localNote.ConstructionSiteDepartureDateTimeOffset ?? DateTimeOffset.Now.Date.Add(departureTime);

			tmpArrivalTime = AddCurrentDateToOffsetIfNotMinValue(tmpArrivalTime);
			tmpDepartureTime = AddCurrentDateToOffsetIfNotMinValue(tmpDepartureTime);

			if (isDepartureMinValue == true && isArrivalMinValue == true)
			{
				//compute new arrivalTime to now
				tmpArrivalTime = DateTimeOffset.Now;
				dto.ConstructionSiteArrivalDateTime = tmpArrivalTime.ToLocalTime().TimeOfDay;
				localNote.ConstructionSiteArrivalDateTimeOffset = tmpArrivalTime;
				isChanged = true;
			}

			// Example: departure 11:00 with wait 00:40 gives arrival 10:20.
			if (isDepartureMinValue == false && isArrivalMinValue == true)
			{
				//compute new arrivalTime on the basis of departureTime - WaitingForDischargingTime
				tmpArrivalTime = tmpDepartureTime.Subtract(waitTime);
				dto.ConstructionSiteArrivalDateTime = tmpArrivalTime.ToLocalTime().TimeOfDay;
				localNote.ConstructionSiteArrivalDateTimeOffset = tmpArrivalTime;
				isChanged = true;
			}
			return isChanged;
		}

		/// <summary>
		/// Runs after departure changed: a positive UI departure is placed on today, and an arrival
		/// that is unset or later moves to the departure. For example, arrival 14:00 with departure
		/// 13:30 becomes 13:30, which gives idle time 00:00. A set departure is then written back
		/// before CheckDuration runs.
		/// </summary>
		static private bool CheckDeparture(SiloNoteDto silo, DeliveryNoteDetailDto dto, LocalNote localNote)
		{
			if (silo == null)
			{
				return false;
			}

			if (localNote == null)
			{
				localNote = new LocalNote();
			}

			bool isArrivalMinValue = IsThisTimeMinValue(silo, dto, localNote, SwitchState.Arrival);
			bool isDepartureMinValue = IsThisTimeMinValue(silo, dto, localNote, SwitchState.Departure);

			bool isChanged = false;

			var arrivalTime = dto.ConstructionSiteArrivalDateTime ?? TimeSpan.Zero;
			var departureTime = silo.ConstructionSiteDepartureDateTime;

			var tmpArrivalTime = localNote.ConstructionSiteArrivalDateTimeOffset ?? DateTimeOffset.MinValue.Add(arrivalTime);
			var tmpDepartureTime = departureTime > TimeSpan.Zero ? GetDateTimeOffset(departureTime) : (localNote.ConstructionSiteDepartureDateTimeOffset ?? DateTimeOffset.MinValue.Add(departureTime));

			tmpArrivalTime = AddCurrentDateToOffsetIfNotMinValue(tmpArrivalTime);
			tmpDepartureTime = AddCurrentDateToOffsetIfNotMinValue(tmpDepartureTime);

			if ((isArrivalMinValue && isDepartureMinValue == false) || ((tmpArrivalTime > tmpDepartureTime) && isDepartureMinValue == false))
			{
				//set arrivalTime to departureTime
				tmpArrivalTime = tmpDepartureTime;
				dto.ConstructionSiteArrivalDateTime = tmpArrivalTime.ToLocalTime().TimeOfDay;
				localNote.ConstructionSiteArrivalDateTimeOffset = tmpArrivalTime;
				isChanged = true;
			}

			// This compares the UI arrival time on the stored arrival's date, so it also catches the
			// case where the stored offsets agree but the UI values do not, while an arrival before
			// midnight stays before a departure after it.
			if (tmpArrivalTime.Add(arrivalTime - tmpArrivalTime.TimeOfDay) > tmpDepartureTime && isArrivalMinValue == false && isDepartureMinValue == false)
			{
				tmpArrivalTime = tmpDepartureTime;
				dto.ConstructionSiteArrivalDateTime = tmpArrivalTime.ToLocalTime().TimeOfDay;
				localNote.ConstructionSiteArrivalDateTimeOffset = tmpArrivalTime;
				isChanged = true;
			}

			//DepartureTime is set

			if (isDepartureMinValue == false)
			{
				silo.ConstructionSiteDepartureDateTime = tmpDepartureTime.ToLocalTime().TimeOfDay;
				localNote.ConstructionSiteDepartureDateTimeOffset = tmpDepartureTime;
				isChanged = true;
			}

			CheckDuration(silo, dto, localNote);

			return isChanged;
		}

		#endregion

		#region private methods

		/// <summary>
		/// Places a time of day on today's local date with the local UTC offset, so 07:45 gives
		/// today at 07:45 and a span of 24 hours or more rolls into later days. Null gives
		/// MinValue, which the other helpers treat as unset.
		/// </summary>
		static private DateTimeOffset GetDateTimeOffset(TimeSpan? timeSpan)
		{
			if (timeSpan == null)
			{
				return DateTimeOffset.MinValue;
			}

			var timeSpanDateTime = DateTime.Now.Date.Add(timeSpan.Value);

			return new DateTimeOffset(timeSpanDateTime);
		}

		/// <summary>
		/// MinValue is returned as is so unset times stay detectable. A value still on the MinValue
		/// date keeps its time of day but moves to today, so MinValue plus 08:30 becomes today at
		/// 08:30 in the local offset.
		/// </summary>
		static private DateTimeOffset AddCurrentDateToOffsetIfNotMinValue(DateTimeOffset dateTimeOffset)
		{
			if (dateTimeOffset.Equals(DateTimeOffset.MinValue))
			{
				return DateTimeOffset.MinValue;
			}

			var newTimeOffset = dateTimeOffset;

			if (newTimeOffset.Date.Equals(DateTime.MinValue.Date))
			{
				newTimeOffset = DateTimeOffset.Now.Date + dateTimeOffset.TimeOfDay;
			}

			return newTimeOffset;
		}

		/// <summary>
		/// True means unset. Arrival and departure are unset only when the UI time is zero (or null
		/// for arrival) and the stored offset is null or MinValue as well, and a null dto or local
		/// note makes every time unset. The silo is read without a null check, so callers test it
		/// first.
		/// </summary>
		static private bool IsThisTimeMinValue(SiloNoteDto silo, DeliveryNoteDetailDto dto, LocalNote localNote, SwitchState timeOfInterest)
		{
			if (dto == null || localNote == null)
			{
				return true;
			}

			bool isArrivalTimeMinValue = ((dto.ConstructionSiteArrivalDateTime == null || dto.ConstructionSiteArrivalDateTime == TimeSpan.Zero) && (localNote.ConstructionSiteArrivalDateTimeOffset == null || localNote.ConstructionSiteArrivalDateTimeOffset == DateTimeOffset.MinValue));
			bool isWaitTimeMinValue = dto.ConstructionSiteWaitingForDischargingDateTime == null || dto.ConstructionSiteWaitingForDischargingDateTime == TimeSpan.Zero;
			bool isDepartureTimeMinValue = (silo.ConstructionSiteDepartureDateTime == TimeSpan.Zero) && (localNote.ConstructionSiteDepartureDateTimeOffset == null || localNote.ConstructionSiteDepartureDateTimeOffset == DateTimeOffset.MinValue);

			switch (timeOfInterest)
			{
				case SwitchState.Arrival:
					return isArrivalTimeMinValue;
				case SwitchState.Wait:
					return isWaitTimeMinValue;
				case SwitchState.Departure:
					return isDepartureTimeMinValue;
				// Duration and any other state have no time of their own and count as unset.
				default:
					return true;
			}
		}

		#endregion
	}
}
