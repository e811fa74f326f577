/*
 * Tests holiday storage through HolidayDALClass and HolidayDAL. One holiday is inserted into two
 * of a user's calendars, read back by period and singly, then renamed and deleted in one calendar
 * while the other keeps it. Outcomes are read from the object's DBResult and RecAffected after
 * each call rather than from return values. A second test checks that another user's reads get
 * nothing, and that an insert with no calendars fails.
 */
using System;
using System.Data;
using BusinessObjects.Holiday;
using DataAccess.Calendar;
using DataAccess.Holiday;
using Xunit;

namespace DataAccess.Tests
{
	public class HolidayTests
	{
		private static readonly DateTime May1 = new DateTime(2026, 5, 1);

		private static HolidayDataCollection InPeriod(long userId, string calendarId)
		{
			HolidayDataCollection found = new HolidayDataCollection();
			// The period runs from April 1 to May 1, so the May 1 holiday falls on its last day.
			Assert.True(new HolidayDAL().GetHolidaysForPeriod(userId.ToString(), calendarId, new DateTime(2026, 4, 1), May1, ref found));
			return found;
		}

		[Fact]
		public void HolidayInSeveralCalendarsIsChangedAndDeletedInTheOneNamedOnly()
		{
			long user = Site.Register(Site.NewName("hol"));
			string first = Site.NewCalendar(user, "Work");
			string second = Site.NewCalendar(user, "Home");
			HolidayDALClass dal = Site.AddHoliday(user, May1, first, second);
			Assert.Equal("HolidayInserted", dal.DBResult);
			Assert.Equal(1, dal.RecAffected);

			DataSet all = new DataSet();
			Assert.True(dal.FetchAllHoliday(ref all));
			Assert.Equal(2, all.Tables[0].Rows.Count);
			HolidayDataCollection inFirst = InPeriod(user, first);
			Assert.Equal(1, inFirst.Count);
			Assert.Equal("Labour Day", inFirst[0].Title);
			Assert.Equal(May1, inFirst[0].HolidayDate);

			HolidayDALClass single = new HolidayDALClass();
			single.UserId = user;
			single.HolidayId = inFirst[0].HolidayId;
			Assert.True(single.GetSingleHoliday());
			Assert.Equal("Public holiday", single.Description);
			Assert.Equal(long.Parse(first), single.CalendarId[0]);

			single.Title = "May Day";
			// UpdateHoliday uses the CalendarId array filled by GetSingleHoliday, which holds only
			// the first calendar, so only that copy is renamed.
			single.UpdateHoliday();
			Assert.Equal("HolidayUpdated", single.DBResult);
			Assert.Equal(1, single.RecAffected);
			Assert.Equal("May Day", InPeriod(user, first)[0].Title);
			Assert.Equal("Labour Day", InPeriod(user, second)[0].Title);

			single.CalendarId = new long[] { long.Parse(second) };
			single.DeleteHoliday();
			// The delete matches holiday id and calendar together, so the second calendar's id
			// removes nothing here.
			Assert.Equal(0, single.RecAffected);
			single.CalendarId = new long[] { long.Parse(first) };
			single.DeleteHoliday();
			Assert.Equal("HolidayDeleted", single.DBResult);
			Assert.Equal(1, single.RecAffected);
			Assert.Equal(0, InPeriod(user, first).Count);
			Assert.Equal(1, InPeriod(user, second).Count);
		}

		[Fact]
		public void HolidaysOfAnotherUserAreNotRead()
		{
			long owner = Site.Register(Site.NewName("own"));
			long other = Site.Register(Site.NewName("oth"));
			string cal = Site.NewCalendar(owner, "Work");
			Site.AddHoliday(owner, May1, cal);

			Assert.Equal(0, InPeriod(other, cal).Count);
			HolidayDALClass single = new HolidayDALClass();
			single.UserId = other;
			single.HolidayId = InPeriod(owner, cal)[0].HolidayId;
			Assert.True(single.GetSingleHoliday());
			// GetSingleHoliday returns true for another user's holiday but fills no title.
			Assert.Null(single.Title);
			single.CalendarId = null;
			// An insert with a null CalendarId array reports HolidayInsertionFailed.
			single.InsertHoliday();
			Assert.Equal("HolidayInsertionFailed", single.DBResult);
		}
	}
}
