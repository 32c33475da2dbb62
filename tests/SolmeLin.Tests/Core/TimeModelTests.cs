/*
 * Checks how a TimeModel parses the four time-constant formats into its date and time fields, and
 * that text its regex refuses is rejected without changing the model. Constant builds a model with
 * no parent and a single regex.
 */
using System.Text.RegularExpressions;
using SolmeLin.Core.Models;
using Xunit;

namespace SolmeLin.Tests.Core
{
	public class TimeModelTests
	{
		private static TimeModel Constant(ValueModel.Types type, Regex regex)
		{
			return new TimeModel(null, new ValueFormat("T", type, true, false, 0, new[] { regex }));
		}

		[Fact]
		public void TheFourTimeConstantsFillTheirFields()
		{
			TimeModel real = Constant(ValueModel.Types.REALTIME, ValueModel.RealTimeRegex);
			real.Text = "2018-8-9 12:30:05";
			Assert.True(real.IsConstTime);
			// Weekday comes out as 4 although the text gives no weekday, so it is derived from the
			// date.
			Assert.Equal(new[] { 2018, 8, 9, 12, 30, 5, 4 },
				new[] { real.Year, real.Month, real.Day, real.Hour, real.Minute, real.Second, real.Weekday });

			TimeModel week = Constant(ValueModel.Types.WEEKTIME, ValueModel.WeekTimeRegex);
			week.Text = "sat. 8:15:00";
			Assert.Equal(new[] { 6, 8, 15, 0 }, new[] { week.Weekday, week.Hour, week.Minute, week.Second });
			// Upper-case MON fails where "sat." passed, and the failed set leaves the Saturday
			// fields unchanged.
			Assert.Throws<ValueParseException>(() => week.Text = "MON 9:30:00");
			Assert.Equal(new[] { 6, 8, 15, 0 }, new[] { week.Weekday, week.Hour, week.Minute, week.Second });

			TimeModel clock = Constant(ValueModel.Types.CLOCKTIME, ValueModel.ClockTimeRegex);
			clock.Text = "23:59:58";
			Assert.Equal(new[] { 23, 59, 58 }, new[] { clock.Hour, clock.Minute, clock.Second });

			TimeModel calendar = Constant(ValueModel.Types.CALENDAR, ValueModel.CalendarRegex);
			calendar.Text = "2020/2/29";
			Assert.Equal(new[] { 2020, 2, 29 }, new[] { calendar.Year, calendar.Month, calendar.Day });
			// Text reads back in the same form it was set.
			Assert.Equal("2020/2/29", calendar.Text);
		}

		[Theory]
		[InlineData(ValueModel.Types.WEEKTIME, "MON 8:30:00")]
		[InlineData(ValueModel.Types.CLOCKTIME, "8:30")]
		[InlineData(ValueModel.Types.CALENDAR, "2020-2")]
		public void AWrongTimeIsRejected(ValueModel.Types type, string text)
		{
			TimeModel time = Constant(type, type == ValueModel.Types.WEEKTIME ? ValueModel.WeekTimeRegex
				: type == ValueModel.Types.CLOCKTIME ? ValueModel.ClockTimeRegex : ValueModel.CalendarRegex);
			// Assert gives a non-null result for text that setting Text rejects with a
			// ValueParseException.
			Assert.NotNull(time.Assert(text));
			Assert.Throws<ValueParseException>(() => time.Text = text);
		}
	}
}
