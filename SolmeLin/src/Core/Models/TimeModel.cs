/*
 * Parses and checks time values for a ladder unit in four layouts: a full date and time, a weekday
 * with a time, a clock time and a calendar date. Every other value type is handed to the base
 * model. Assert and Parse apply the same pattern and weekday checks for each Type, but Assert
 * returns the exception and Parse throws it. Parse copies the captured groups into the integer
 * fields behind the properties. The fields start at zero, and each layout writes only the fields
 * it carries.
 */
using System;
using System.Text.RegularExpressions;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Year through Second change only through Parse. Weekday also changes when Assert accepts a
    /// WEEKTIME text.
    /// </summary>
    public class TimeModel : ValueModel
    {
        public TimeModel(LadderUnitModel _parent, ValueFormat _format)
            : base(_parent, _format)
        { }
        private int year;
        public int Year
        {
            get
            {
                return year;
            }
        }
        private int month;
        public int Month
        {
            get
            {
                return month;
            }
        }
        private int day;
        public int Day
        {
            get
            {
                return day;
            }
        }
        private int hour;
        public int Hour
        {
            get
            {
                return hour;
            }
        }
        private int minute;
        public int Minute
        {
            get
            {
                return minute;
            }
        }
        private int second;
        public int Second
        {
            get
            {
                return second;
            }
        }
        private int weekday;
        public int Weekday
        {
            get
            {
                return weekday;
            }
        }
        /// <summary>
        /// Maps a three-letter day abbreviation with its trailing period to 0 for Sunday through 6
        /// for Saturday, ignoring case; for example "mon." becomes "MON." and yields 1. Anything
        /// else, including a name without the period, gives -1, which both callers turn into a
        /// format error.
        /// </summary>
        protected int WeekdayParse(string text)
        {
            switch (text.ToUpper())
            {
                case "SUN."  : return  0;
                case "MON."  : return  1;
                case "TUE."  : return  2;
                case "WED."  : return  3;
                case "THU."  : return  4;
                case "FRI."  : return  5;
                case "SAT."  : return  6;
                default      : return -1;
            }
        }
        /// <summary>
        /// Returns the error instead of throwing; null means the text is accepted. The WEEKTIME
        /// branch also stores the parsed weekday of an accepted text.
        /// </summary>
        public override ValueParseException Assert(string text)
        {
            Match match = null;
            switch (Type)
            {
                case Types.REALTIME:
                    // REALTIME is checked against the pattern only; whether the date exists is
                    // left to Parse, which falls back to weekday 0 for an impossible date.
                    match = RealTimeRegex.Match(text);
                    if (!match.Success)
                    {
                        return new ValueParseException(Properties.Resources.RealTimeFormatError, Format);
                    }
                    return null;
                case Types.WEEKTIME:
                    match = WeekTimeRegex.Match(text);
                    if (!match.Success)
                    {
                        return new ValueParseException(Properties.Resources.WeekTimeFormatError, Format);
                    }
                    // Group 1 is read as the day name; a text the pattern accepts can still name
                    // no known day, and WeekdayParse then returns -1.
                    int parsedWeekday = WeekdayParse(match.Groups[1].Value);
                    if (parsedWeekday < 0 || parsedWeekday > 6)
                    {
                        return new ValueParseException(Properties.Resources.WeekTimeFormatError, Format);
                    }
                    // Hour, minute, second and the text are left untouched here, so after a
                    // successful check Weekday can be out of step with the stored text until Parse
                    // runs.
                    weekday = parsedWeekday;
                    return null;
                case Types.CLOCKTIME:
                    match = ClockTimeRegex.Match(text);
                    if (!match.Success)
                    {
                        return new ValueParseException(Properties.Resources.ClockTimeFormatError, Format);
                    }
                    return null;
                case Types.CALENDAR:
                    match = CalendarRegex.Match(text);
                    if (!match.Success)
                    {
                        return new ValueParseException(Properties.Resources.CalendarFormatError, Format);
                    }
                    return null;
                default:
                    return base.Assert(text);
            }
        }
        /// <summary>
        /// Throws ValueParseException when the text fails the pattern or, for WEEKTIME, names no
        /// known day. Both checks run before any field is written, so such a failure keeps the
        /// previous values and text.
        /// </summary>
        protected override void Parse(string text)
        {
            Match match = null;
            switch (Type)
            {
                case Types.REALTIME:
                    match = RealTimeRegex.Match(text);
                    if (!match.Success)
                    {
                        throw new ValueParseException(Properties.Resources.RealTimeFormatError, Format);
                    }
                    year = int.Parse(match.Groups[1].Value);
                    month = int.Parse(match.Groups[2].Value);
                    day = int.Parse(match.Groups[3].Value);
                    hour = int.Parse(match.Groups[4].Value);
                    minute = int.Parse(match.Groups[5].Value);
                    second = int.Parse(match.Groups[6].Value);
                    // The weekday follows from the date (0 for Sunday); a date that does not exist
                    // gives 0.
                    weekday = year >= 1 && month >= 1 && month <= 12 && day >= 1 && day <= DateTime.DaysInMonth(year, month)
                        ? (int)new DateTime(year, month, day).DayOfWeek : 0;
                    // The text is saved once every field is set, so on success the stored text and
                    // the numbers come from the same input.
                    this.text = text;
                    break;
                case Types.WEEKTIME:
                    match = WeekTimeRegex.Match(text);
                    if (!match.Success)
                    {
                        throw new ValueParseException(Properties.Resources.WeekTimeFormatError, Format);
                    }
                    int parsedWeekday = WeekdayParse(match.Groups[1].Value);
                    if (parsedWeekday < 0 || parsedWeekday > 6)
                    {
                        throw new ValueParseException(Properties.Resources.WeekTimeFormatError, Format);
                    }
                    // WEEKTIME takes the weekday from the name rather than from a date, and keeps
                    // year, month and day from any earlier parse.
                    weekday = parsedWeekday;
                    hour = int.Parse(match.Groups[2].Value);
                    minute = int.Parse(match.Groups[3].Value);
                    second = int.Parse(match.Groups[4].Value);
                    this.text = text;
                    break;
                case Types.CLOCKTIME:
                    match = ClockTimeRegex.Match(text);
                    if (!match.Success)
                    {
                        throw new ValueParseException(Properties.Resources.ClockTimeFormatError, Format);
                    }
                    // A clock time sets only hour, minute and second; the date fields and weekday
                    // keep their earlier values.
                    hour = int.Parse(match.Groups[1].Value);
                    minute = int.Parse(match.Groups[2].Value);
                    second = int.Parse(match.Groups[3].Value);
                    this.text = text;
                    break;
                case Types.CALENDAR:
                    match = CalendarRegex.Match(text);
                    if (!match.Success)
                    {
                        throw new ValueParseException(Properties.Resources.CalendarFormatError, Format);
                    }
                    // A calendar date sets only year, month and day; unlike REALTIME, no weekday
                    // is derived from it, and the time fields are kept.
                    year = int.Parse(match.Groups[1].Value);
                    month = int.Parse(match.Groups[2].Value);
                    day = int.Parse(match.Groups[3].Value);
                    this.text = text;
                    break;
                default:
                    // The base parse cannot reach these private fields, so they keep their earlier
                    // values.
                    base.Parse(text);
                    break;
            }
        }
    }
}
