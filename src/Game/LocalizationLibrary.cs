/*
 * A ScriptableObject service holding localized names for day, hour, minute and second units,
 * singular and plural. It formats a TimeSpan as its two largest units, each tagged with a
 * one-character abbreviation taken from the singular names.
 */
using System;
using UnityEngine;

namespace Game
{
	public class LocalizationLibrary : ScriptableObject, Sticky.Utils.Services.IService
	{
		[SerializeField]
		private Sticky.Utils.SerializedString day;
		public Sticky.Utils.SerializedString Day { get { return this.day; } }

		[SerializeField]
		private Sticky.Utils.SerializedString days;
		public Sticky.Utils.SerializedString Days { get { return this.days; } }

		[SerializeField]
		private Sticky.Utils.SerializedString hour;
		public Sticky.Utils.SerializedString Hour { get { return this.hour; } }
		
		[SerializeField]
		private Sticky.Utils.SerializedString hours;
		public Sticky.Utils.SerializedString Hours { get { return this.hours; } }

		[SerializeField]
		private Sticky.Utils.SerializedString minute;
		public Sticky.Utils.SerializedString Minute { get { return this.minute; } }

		[SerializeField]
		private Sticky.Utils.SerializedString minutes;
		public Sticky.Utils.SerializedString Minutes { get { return this.minutes; } }

		[SerializeField]
		private Sticky.Utils.SerializedString second;
		public Sticky.Utils.SerializedString Second { get { return this.second; } }

		[SerializeField]
		private Sticky.Utils.SerializedString seconds;
		public Sticky.Utils.SerializedString Seconds { get { return this.seconds; } }

		public string GetLocalizedShortTimeSpan(TimeSpan timeSpan)
		{
			// Each abbreviation is the first character of the localized text, or the second when
			// the first is '>'; empty text yields a space.
			char dayId = this.day.value.Value.Length <= 0 ? ' ' : (this.day.value.Value[0] != '>') ? this.day.value.Value[0] : this.day.value.Value[1];
			char hourId = this.hour.value.Value.Length <= 0 ? ' ' : (this.hour.value.Value[0] != '>') ? this.hour.value.Value[0] : this.hour.value.Value[1];
			char minuteId = this.minute.value.Value.Length <= 0 ? ' ' : (this.minute.value.Value[0] != '>') ? this.minute.value.Value[0] : this.minute.value.Value[1];
			char secondId = this.second.value.Value.Length <= 0 ? ' ' : (this.second.value.Value[0] != '>') ? this.second.value.Value[0] : this.second.value.Value[1];

			// More than one full day shows days and hours, more than one hour shows hours and
			// minutes, and anything shorter shows minutes and two-digit seconds.
			if (timeSpan.TotalDays > 1.0)
			{
				return string.Format("{0}{1} : {2}{3}", timeSpan.Days, dayId, timeSpan.Hours, hourId);
			}
			else if (timeSpan.TotalHours > 1.0)
			{
				return string.Format("{0}{1} : {2}{3}", timeSpan.Hours, hourId, timeSpan.Minutes, minuteId);
			}
			else
			{
				// For example, with unit names starting with m and s, 90 seconds gives "1m : 30s"
				// and 5 seconds gives "0m : 05s".
				return string.Format("{0}{1} : {2:00}{3}",
					Mathf.Clamp(timeSpan.Minutes, 0, timeSpan.Minutes), minuteId, Mathf.Clamp(timeSpan.Seconds, 0, timeSpan.Seconds), secondId);
			}
		}
	}
}
