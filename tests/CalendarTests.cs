/*
 * Tests the calendar side of the data layer: creating, listing, reading, updating, deleting and
 * erasing calendars through CalendarDAL, with events read through EventDAL. Each test registers
 * its own user and builds calendars, events and holidays through Site helpers, then checks what
 * CalendarDAL reports back. Ownership is checked by passing another user's id, which must make
 * updates and deletes fail.
 */
using System;
using BusinessObjects.Calendar;
using BusinessObjects.Event;
using DataAccess.CalendarViews;
using DataAccess.Events;
using Xunit;

namespace DataAccess.Tests
{
	public class CalendarTests
	{
		/// <summary>
		/// One fixed time for every event and holiday; the tests check counts, not dates.
		/// </summary>
		private static readonly DateTime March10 = new DateTime(2026, 3, 10, 9, 0, 0);

		/// <summary>
		/// Reads one calendar as seen by userId, returning null when GetCalenderDetails finds none
		/// for that user; the tests use the null to check deletion and ownership.
		/// </summary>
		private static CalendarData Details(long userId, string calendarId)
		{
			CalendarData c = new CalendarData();
			c.UserId = userId.ToString();
			c.CalendarId = calendarId;
			return new CalendarDAL().GetCalenderDetails(ref c) ? c : null;
		}

		[Fact]
		public void CalendarsAreListedWithTheirCountsByType()
		{
			long user = Site.Register(Site.NewName("cal"));
			string work = Site.NewCalendar(user, "Work");
			Site.NewCalendar(user, "Home");
			// One with no description is refused, not thrown
			CalendarData blank = Site.NewCalendarData(user, "Blank");
			blank.Description = null;
			Assert.False(new CalendarDAL().CreateCalender(ref blank));
			// The fourth argument is a type code: the counts below show E counted as an event, A
			// as an appointment and T as a task.
			Site.AddEvent(user, work, "Review", March10, "E", "P");
			Site.AddEvent(user, work, "Dentist", March10, "A", "P");
			Site.AddEvent(user, work, "Doctor", March10, "A", "P");
			Site.AddEvent(user, work, "Report", March10, "T", "P");
			Site.AddHoliday(user, March10, work);

			CalendarDataCollection list = new CalendarDataCollection();
			Assert.True(new CalendarDAL().GetCalendersById(user.ToString(), ref list));
			// The refused Blank calendar is not listed, so only Work and Home come back, with Work
			// expected first.
			Assert.Equal(2, list.Count);
			Assert.Equal("Work", list[0].CalendarName);
			Assert.Equal("The Work calendar", list[0].Description);
			Assert.Equal(1, list[0].EventCount);
			Assert.Equal(2, list[0].AppCount);
			Assert.Equal(1, list[0].TaskCount);
			Assert.Equal(1, list[0].HolidayCount);
			Assert.Equal(0, list[1].EventCount + list[1].AppCount + list[1].TaskCount + list[1].HolidayCount);
		}

		[Fact]
		public void CalendarIsUpdatedAndItsSchemeRead()
		{
			long user = Site.Register(Site.NewName("upd"));
			string id = Site.NewCalendar(user, "Work");
			CalendarData c = Details(user, id);
			Assert.Equal("Work", c.CalendarName);
			// A new calendar has GroupId '0' and PictureSchemeId '1'; after the scheme is set to
			// '2', GetScheme returns 'Seasons'.
			Assert.Equal("0", c.GroupId);
			Assert.Equal("1", c.PictureSchemeId);

			c.UserId = user.ToString();
			c.CalendarName = "Office";
			c.PictureSchemeId = "2";
			Assert.True(new CalendarDAL().UpdateCalendar(ref c));
			Assert.Equal("Office", Details(user, id).CalendarName);
			string scheme = null;
			Assert.True(new CalendarDAL().GetScheme(user.ToString(), id, ref scheme));
			Assert.Equal("Seasons", scheme);
		}

		[Fact]
		public void AnotherUsersCalendarCannotBeChangedOrDeleted()
		{
			long owner = Site.Register(Site.NewName("own"));
			long other = Site.Register(Site.NewName("oth"));
			string id = Site.NewCalendar(owner, "Mine");
			CalendarDAL dal = new CalendarDAL();
			CalendarData c = Details(owner, id);
			// With another user's id, UpdateCalendar and DeleteCalendar both return false, and the
			// calendar cannot be read as that user's.
			c.UserId = other.ToString();
			c.CalendarName = "Taken";
			Assert.False(dal.UpdateCalendar(ref c));
			Assert.False(dal.DeleteCalendar(ref c));
			Assert.Null(Details(other, id));
			Assert.Equal("Mine", Details(owner, id).CalendarName);

			c.UserId = owner.ToString();
			Assert.True(dal.DeleteCalendar(ref c));
			Assert.Null(Details(owner, id));
		}

		[Fact]
		public void CalendarWithEventsIsErasedButNotDeletedAlone()
		{
			long user = Site.Register(Site.NewName("era"));
			string id = Site.NewCalendar(user, "Trips");
			Site.AddEvent(user, id, "Flight", March10, "E", "P");
			CalendarData c = Details(user, id);
			c.UserId = user.ToString();
			CalendarDAL dal = new CalendarDAL();
			// DeleteCalendar refuses a calendar that still has an event; EraseCalendar removes it
			// together with its events.
			Assert.False(dal.DeleteCalendar(ref c));
			Assert.NotNull(Details(user, id));

			Assert.True(dal.EraseCalendar(user.ToString(), id));
			Assert.Null(Details(user, id));
			EventDataCollection events = new EventDataCollection();
			new EventDAL().GetAllEventsWithCalendarId(user.ToString(), id, ref events);
			Assert.Equal(0, events.Count);
		}

		[Fact]
		public void PictureSchemesAndAllCalendarsAreListed()
		{
			SchemeDataCollection schemes = new SchemeDataCollection();
			Assert.True(new CalendarDAL().GetAllPictureScheme(ref schemes));
			// Three picture schemes are expected, the first being id '1', 'Classic'.
			Assert.Equal(3, schemes.Count);
			Assert.Equal("1", schemes[0].SchemeId);
			Assert.Equal("Classic", schemes[0].SchemeName);

			string name = Site.NewName("all");
			long user = Site.Register(name);
			string id = Site.NewCalendar(user, "Shared");
			CalendarDataCollection all = new CalendarDataCollection();
			Assert.True(new CalendarDAL().GetAllCalendars(ref all));
			CalendarData found = null;
			foreach(CalendarData c in all)
				if(c.CalendarId == id)
					found = c;
			Assert.Equal(name, found.UserName);
			Assert.Equal(user.ToString(), found.UserId);
			// GetAllCalendars lists calendars with their owner's name and id; a calendar made here
			// has no group, so GroupName reads as an empty string.
			Assert.Equal("", found.GroupName);
		}
	}
}
