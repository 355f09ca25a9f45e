/*
 * A ScriptableObject implementing IService that holds localized words for time units in singular
 * and plural, plus "just now" and "ago" strings, and formats time spans with them.
 * GetLocalizedShortTimeSpan builds a compact two-unit text from one letter of each unit word.
 * GetLocalizedPostTimeText picks the largest unit that fits a post's age and appends the full
 * singular or plural word. Both methods read the strings through value.Value on every call.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace WeaveUI
{
    public class LocalizationLibrary : ScriptableObject, IService
    {
        #region Serialized Fields
        /// <summary>
        /// Each unit has a singular and a plural field. Each one a method reads through value.Value
        /// must be assigned in the asset before that method runs.
        /// </summary>
        [SerializeField]
        private SerializedString year = null;
        [SerializeField]
        private SerializedString years = null;
        [SerializeField]
        private SerializedString month = null;
        [SerializeField]
        private SerializedString months = null;
        [SerializeField]
        private SerializedString day = null;
        [SerializeField]
        private SerializedString days = null;
        [SerializeField]
        private SerializedString hour = null;
        [SerializeField]
        private SerializedString hours = null;
        [SerializeField]
        private SerializedString minute = null;
        [SerializeField]
        private SerializedString minutes = null;
        [SerializeField]
        private SerializedString second = null;
        [SerializeField]
        private SerializedString seconds = null;
        [SerializeField]
        private SerializedString justNow = null;
        [SerializeField]
        private SerializedString ago = null;
        #endregion
        #region Public Properties
        /// <summary>
        /// These read-only accessors return the same SerializedString objects that the methods
        /// below read.
        /// </summary>
        public SerializedString Year
        {
            get { return year; }
        }
        public SerializedString Years
        {
            get { return years; }
        }
        public SerializedString Month
        {
            get { return month; }
        }
        public SerializedString Months
        {
            get { return months; }
        }
        public SerializedString Day
        {
            get { return day; }
        }
        public SerializedString Days
        {
            get { return days; }
        }
        public SerializedString Hour
        {
            get { return hour; }
        }
        public SerializedString Hours
        {
            get { return hours; }
        }
        public SerializedString Minute
        {
            get { return minute; }
        }
        public SerializedString Minutes
        {
            get { return minutes; }
        }
        public SerializedString Second
        {
            get { return second; }
        }
        public SerializedString Seconds
        {
            get { return seconds; }
        }
        public SerializedString JustNow
        {
            get { return justNow; }
        }
        public SerializedString Ago
        {
            get { return ago; }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Picks two adjacent units by size: days and hours when over one day, hours and minutes
        /// when over one hour, and otherwise minutes with zero-padded seconds. The printed numbers
        /// are TimeSpan components, not totals, so 50 hours shows as 2 days and 2 hours.
        /// </summary>
        public string GetLocalizedShortTimeSpan(TimeSpan timeSpan)
        {
            // Each unit letter is the first character of the localized word, or the second
            // character when the word starts with '>', or a space when the word is empty. For
            // example, "hour" gives 'h' and ">xyz" gives 'x'.
            char dayChar = day.value.Value.Length > 0 ? day.value.Value[0] == '>' ? day.value.Value[1] : day.value.Value[0] : ' ';
            char hourChar = hour.value.Value.Length > 0 ? hour.value.Value[0] == '>' ? hour.value.Value[1] : hour.value.Value[0] : ' ';
            char minuteChar = minute.value.Value.Length > 0 ? minute.value.Value[0] == '>' ? minute.value.Value[1] : minute.value.Value[0] : ' ';
            char secondChar = second.value.Value.Length > 0 ? second.value.Value[0] == '>' ? second.value.Value[1] : second.value.Value[0] : ' ';
            if (timeSpan.TotalDays > 1.0f)
            {
                return String.Format("{0}{1} : {2}{3}", timeSpan.Days, dayChar, timeSpan.Hours, hourChar);
            }
            else if (timeSpan.TotalHours > 1.0f)
            {
                return String.Format("{0}{1} : {2}{3}", timeSpan.Hours, hourChar, timeSpan.Minutes, minuteChar);
            }
            else
            {
                // Mathf.Clamp(x, 0, x) turns a negative component into 0 and leaves others
                // unchanged, so a negative span prints zeros. With 4 min 7 s and the letters m and
                // s, the result is "4m : 07s".
                return String.Format("{0}{1} : {2:00}{3}", Mathf.Clamp(timeSpan.Minutes, 0, timeSpan.Minutes), minuteChar, Mathf.Clamp(timeSpan.Seconds, 0, timeSpan.Seconds), secondChar);
            }
        }
        /// <summary>
        /// Checks thresholds from the largest unit down. The plural word is used above two units
        /// and the singular word above one, for example "3 days" or "1 hour".
        /// </summary>
        public string GetLocalizedPostTimeText(DateTime postTime)
        {
            // A postTime in the future makes timeSince negative, so every threshold fails and the
            // method returns the just-now string.
            System.TimeSpan timeSince = DateTime.Now - postTime.ToLocalTime();
            DateTime yearAgoDateTime = DateTime.Now.AddYears(-1);
            DateTime twoYearOrMoreAgoDateTime = DateTime.Now.AddYears(-2);
            // The year branches compare calendar dates built with AddYears, but the printed count
            // is timeSince.Days / 365 in integer division, so 800 days gives 2.
            if (postTime < twoYearOrMoreAgoDateTime)
            {
                return String.Format("{0:0} {1}", Mathf.CeilToInt(timeSince.Days / 365), years.value.Value);
            }
            else if (postTime < yearAgoDateTime)
            {
                return String.Format("{0:0} {1}", Mathf.CeilToInt(timeSince.Days / 365), year.value.Value);
            }
            else if (timeSince.TotalDays > 60)
            {
                // Days / 30 is integer division, so 75 days reads as 2 months and 45 days as 1
                // month.
                return String.Format("{0:0} {1}", Mathf.CeilToInt(timeSince.Days / 30), months.value.Value);
            }
            else if (timeSince.TotalDays > 30)
            {
                return String.Format("{0:0} {1}", Mathf.CeilToInt(timeSince.Days / 30), month.value.Value);
            }
            else if (timeSince.TotalDays > 2)
            {
                // The {0:0} format rounds the fractional total to a whole number, so 2.6 days
                // prints 3 and 1.4 days prints 1.
                return String.Format("{0:0} {1}", timeSince.TotalDays, days.value.Value);
            }
            else if (timeSince.TotalDays > 1)
            {
                return String.Format("{0:0} {1}", timeSince.TotalDays, day.value.Value);
            }
            else if (timeSince.TotalHours > 2)
            {
                return String.Format("{0:0} {1}", timeSince.TotalHours, hours.value.Value);
            }
            else if (timeSince.TotalHours > 1)
            {
                return String.Format("{0:0} {1}", timeSince.TotalHours, hour.value.Value);
            }
            else if (timeSince.TotalMinutes > 2)
            {
                return String.Format("{0:0} {1}", timeSince.TotalMinutes, minutes.value.Value);
            }
            else if (timeSince.TotalMinutes > 1)
            {
                return String.Format("{0:0} {1}", timeSince.TotalMinutes, minute.value.Value);
            }
            // This is reached for spans of one minute or less and for negative spans.
            return String.Format("{0}", justNow.value.Value);
        }
        #endregion
    }
}
