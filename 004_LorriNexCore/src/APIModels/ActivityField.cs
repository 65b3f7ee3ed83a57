/*
 * Holds one activity entry as read from the service's JSON, with every value kept as a string.
 * Three ignored properties turn the raw values into display text: the event date in local time,
 * and the location cut to a short "lat, long" pair. LocationShortened depends on LocationShow to
 * reject values it cannot split.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace LorriNex.Core.APIModels
{
    public class ActivityField
    {
        [JsonProperty("ActionOrderField")]
        public string ActionOrderField { get; set; }

        [JsonProperty("AdditionalField")]
        public string AdditionalField { get; set; }

        [JsonProperty("DocIDField")]
        public string DocIdField { get; set; }

        [JsonProperty("EventDateField")]
        public string EventDateField { get; set; }

        //Shows date in localised format (not UTC)
        [JsonIgnore]
        public string EventDateFieldLocalised
        {
            get
            {
                // Any parse failure lands in the catch below, including a null EventDateField or
                // text that does not match the exact pattern.
                try
                {
                    // The pattern uses a 12-hour clock with an AM/PM marker, read with the
                    // invariant culture so the marker and separators do not depend on the
                    // machine's settings.
                    var utcDate = DateTime.ParseExact(EventDateField, "M/d/yyyy hh:mm:ss tt",
                        DateTimeFormatInfo.InvariantInfo);
                    // The offset is the one in force at the event's own moment.
                    var offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.SpecifyKind(utcDate, DateTimeKind.Utc));
                    // The parsed value is treated as UTC and shifted by the local offset, so
                    // "02:15:30 PM" at a +2 hour offset becomes 16:15:30.
                    utcDate = utcDate.Add(offset);
                    
                    // The output uses a 24-hour clock, and the month abbreviation follows the
                    // current culture because no culture is passed here.
                    return utcDate.ToString("dd MMM yyy HH:mm:ss");
                }
                catch (Exception)
                {
                    // Returns the raw text unchanged, or null if the field was null, rather than
                    // throwing from a property getter.
                    return EventDateField;
                }
                
            }
        }

        [JsonProperty("EventField")]
        public string EventField { get; set; }

        [JsonProperty("EventStatusField")]
        public string EventStatusField { get; set; }

        [JsonProperty("LocationField")]
        public string LocationField { get; set; }

        [JsonIgnore]
        public string LocationShortened
        {
            get
            {
                // Returns an empty string whenever LocationShow rejects the value, so the Split
                // and indexing below only run on a value with exactly one comma.
                if (!LocationShow) return "";
            var split = LocationField.Split(",");
            var strLat = split[0].Trim();
            var strLong = split[1].Trim();
            // Each part is truncated, not rounded, to its first nine characters, so "12.3456789,
            // 98.7654321" becomes "12.345678, 98.765432".
            if (strLat.Length > 9) strLat = strLat.Remove(9);
            if (strLong.Length > 9) strLong = strLong.Remove(9);

            return $"{strLat}, {strLong}";
            }
        }

        /// <summary>
        /// The value must be longer than five characters and split into exactly two parts on
        /// commas, and null fails the length test.
        /// </summary>
        [JsonIgnore]
        public bool LocationShow => LocationField?.Length > 5 && LocationField.Split(",").Length == 2;

        [JsonProperty("OrderDateField")]
        public string OrderDateField { get; set; }

        [JsonProperty("PageField")]
        public string PageField { get; set; }

        [JsonProperty("UserFullNameField")]
        public string UserFullNameField { get; set; }
    }
}
