/*
 * Exercises EventDAL against the database through users, calendars and events built by Site. It
 * covers reads by period, details, update and deletion, visibility to other users and to the
 * administrator, selection by mode relative to today, export, and batch import. Details and
 * ViewedBy turn a false DAL result into null, so a test can assert absence with Assert.Null. Each
 * test registers its own users and calendars, so per-user counts are not affected by rows from
 * other tests.
 */
using System;
using System.Data;
using BusinessObjects.Event;
using DataAccess.Events;
using DataAccess.UserManagment;
using Xunit;

namespace DataAccess.Tests
{
	public class EventTests
	{
		/// <summary>
		/// Shared start time. Site.NewEventData sets the end one hour later, which the period test
		/// checks.
		/// </summary>
		private static readonly DateTime March10 = new DateTime(2026, 3, 10, 9, 0, 0);

		private static EventData Details(long userId, string calendarId, string eventId)
		{
			EventData e = new EventData();
			e.UserId = userId.ToString();
			e.CalendarId = calendarId;
			e.EventId = eventId;
			// GetEventDetails needs user, calendar and event id together. A false result, as after
			// deletion, becomes null.
			return new EventDAL().GetEventDetails(ref e) ? e : null;
		}

		private static EventData ViewedBy(long userId, string eventId)
		{
			EventData e = new EventData();
			e.UserId = userId.ToString();
			e.EventId = eventId;
			// The view read takes no calendar id and applies sharing rules for the given user.
			return new EventDAL().GetEventDetailsForView(ref e) ? e : null;
		}

		[Fact]
		public void EventIsAddedAndShownInItsPeriod()
		{
			long user = Site.Register(Site.NewName("evt"));
			string cal = Site.NewCalendar(user, "Work");
			EventData added = Site.NewEventData(user, cal, "Review", March10, "E", "P");
			added.CategoryId = "7";
			string id = Site.AddEvent(added);

			EventDAL dal = new EventDAL();
			// The period ends at midnight on March 10, yet the 09:00 event is expected, so the end
			// date is treated as a whole day.
			EventDataCollection march = dal.GetEventsForPeriod(user.ToString(), cal, new DateTime(2026, 3, 1), new DateTime(2026, 3, 10));
			Assert.Equal(1, march.Count);
			Assert.Equal(id, march[0].EventId);
			Assert.Equal("Review", march[0].EventTitle);
			Assert.Equal(March10, march[0].StartDate);
			Assert.Equal(March10.AddHours(1), march[0].EndDate);
			// RecurringMode comes back as Site.NewEventData set it.
			Assert.Equal("NO", march[0].RecurringMode);
			Assert.Equal(0, dal.GetEventsForPeriod(user.ToString(), cal, new DateTime(2026, 4, 1), new DateTime(2026, 4, 30)).Count);
			// No user id: a failure, told apart from an empty period
			Assert.Null(dal.GetEventsForPeriod("", cal, new DateTime(2026, 3, 1), new DateTime(2026, 3, 10)));

			EventData read = Details(user, cal, id);
			Assert.Equal("About Review", read.Description);
			Assert.Equal("Room 1", read.Location);
			Assert.Equal("7", read.CategoryId);
		}

		[Fact]
		public void EventIsUpdatedAndDeleted()
		{
			long user = Site.Register(Site.NewName("chg"));
			string cal = Site.NewCalendar(user, "Work");
			string id = Site.AddEvent(user, cal, "Review", March10, "E", "P");
			// The key fields are set explicitly before the update, so UpdateEvent targets this
			// user's calendar and event whatever the read left in them.
			EventData e = Details(user, cal, id);
			e.UserId = user.ToString();
			e.CalendarId = cal;
			e.EventId = id;
			e.EventTitle = "Final review";
			e.StartDate = March10.AddDays(1);
			e.EndDate = March10.AddDays(1).AddHours(2);
			EventDAL dal = new EventDAL();
			Assert.True(dal.UpdateEvent(ref e));
			EventData read = Details(user, cal, id);
			Assert.Equal("Final review", read.EventTitle);
			Assert.Equal(March10.AddDays(1), read.StartDate);

			// After DaleteEvent the detail read reports false, so Details returns null.
			Assert.True(dal.DaleteEvent(ref e));
			Assert.Null(Details(user, cal, id));
		}

		[Fact]
		public void OtherUsersViewOnlySharedEventsAndTheAdministratorAll()
		{
			long owner = Site.Register(Site.NewName("own"));
			long other = Site.Register(Site.NewName("oth"));
			string cal = Site.NewCalendar(owner, "Club");
			string privateId = Site.AddEvent(owner, cal, "Private", March10, "E", "P");
			string sharedId = Site.AddEvent(owner, cal, "Shared", March10, "E", "S");

			// A private event (P) is not returned to another user. A shared one (S) comes back
			// with its calendar id and a comment count held as the string "0".
			Assert.Null(ViewedBy(other, privateId));
			EventData shared = ViewedBy(other, sharedId);
			Assert.Equal("Shared", shared.EventTitle);
			Assert.Equal(cal, shared.CalendarId);
			Assert.Equal("0", shared.CommentCount);
			Assert.Equal("Private", ViewedBy(owner, privateId).EventTitle);

			EventData admin = new EventData();
			admin.EventId = privateId;
			// The admin read needs only the event id and returns the private event too.
			Assert.True(new EventDAL().GetEventDetailsForAdmin(ref admin));
			Assert.Equal("Private", admin.EventTitle);
		}

		[Fact]
		public void EventsAreChosenByModeFromNow()
		{
			long user = Site.Register(Site.NewName("mod"));
			string cal = Site.NewCalendar(user, "Plans");
			// Times are built from today's date because the modes TODAY, WEEK and ALL are measured
			// from now. The events at today, +3 and +40 days give counts of 1, 2 and 3.
			DateTime noon = DateTime.Today.AddHours(12);
			string today = Site.AddEvent(user, cal, "Today", noon, "E", "P");
			Site.AddEvent(user, cal, "In three days", noon.AddDays(3), "E", "P");
			Site.AddEvent(user, cal, "In forty days", noon.AddDays(40), "E", "P");

			EventDAL dal = new EventDAL();
			EventDataCollection chosen = new EventDataCollection();
			Assert.True(dal.GetAllEventsWithId(user.ToString(), "TODAY", ref chosen));
			Assert.Equal(1, chosen.Count);
			Assert.Equal(today, chosen[0].EventId);
			Assert.Equal("Plans", chosen[0].CalendarName);
			chosen = new EventDataCollection();
			dal.GetAllEventsWithId(user.ToString(), "WEEK", ref chosen);
			Assert.Equal(2, chosen.Count);
			chosen = new EventDataCollection();
			dal.GetAllEventsWithId(user.ToString(), "ALL", ref chosen);
			Assert.Equal(3, chosen.Count);

			EventDataCollection everyone = new EventDataCollection();
			// GetAllEvents covers every user, so other tests' events may appear. The loop only
			// requires each event to start today and this test's event to be among them.
			Assert.True(dal.GetAllEvents("TODAY", ref everyone));
			bool found = false;
			foreach(EventData e in everyone)
			{
				Assert.Equal(DateTime.Today, e.StartDate.Date);
				found |= e.EventId == today;
			}
			Assert.True(found);
		}

		[Fact]
		public void EventsAreExportedToTheEndOfTheLastDay()
		{
			long user = Site.Register(Site.NewName("exp"));
			string cal = Site.NewCalendar(user, "Work");
			Site.AddEvent(user, cal, "First", March10, "E", "P");
			// Events are at 09:00 and 19:00 on March 10 and one on March 11. An export up to
			// "2026-03-10" must keep both same-day events and drop the next day's.
			Site.AddEvent(user, cal, "Evening", March10.AddHours(10), "A", "P");
			Site.AddEvent(user, cal, "Next day", March10.AddDays(1), "T", "P");

			EventDataCollection exported = new EventDataCollection();
			Assert.True(new EventDAL().GetEventsForExport(user.ToString(), cal, "2026-03-01", "2026-03-10", ref exported));
			Assert.Equal(2, exported.Count);
			Assert.Equal("Evening", exported[1].EventTitle);
			Assert.Equal("About Evening", exported[1].Description);

			long userId = user;
			long calendarId = long.Parse(cal);
			// RetrieveEvents takes the ids by ref and returns all of the calendar's events with no
			// date limit, so three rows appear, the March 11 one last.
			DataSet all = new LoginDAL().RetrieveEvents(ref userId, ref calendarId);
			Assert.Equal(3, all.Tables[0].Rows.Count);
			Assert.Equal("Next day", all.Tables[0].Rows[2]["event_title"]);
		}

		[Fact]
		public void ImportedEventsAreAllAddedWithoutCategory()
		{
			long user = Site.Register(Site.NewName("imp"));
			string cal = Site.NewCalendar(user, "Imported");
			EventDataCollection imported = new EventDataCollection();
			// These events carry user and calendar ids of 0. InsertImportedEvent is given the real
			// ids as separate arguments.
			imported.Add(Site.NewEventData(0, "0", "One", March10, "E", "P"));
			imported.Add(Site.NewEventData(0, "0", "Two", March10.AddDays(2), "E", "P"));
			imported[1].CategoryId = "5";
			EventDAL dal = new EventDAL();
			Assert.True(dal.InsertImportedEvent(user.ToString(), cal, imported));

			EventDataCollection events = new EventDataCollection();
			Assert.True(dal.GetAllEventsWithCalendarId(user.ToString(), cal, ref events));
			Assert.Equal(2, events.Count);
			Assert.Equal("Two", events[1].EventTitle);
			// The second event was given category 5 but reads back as "0", so import stores no
			// category.
			Assert.Equal("0", Details(user, cal, events[1].EventId).CategoryId);

			// An import that fails partway adds none of its events
			EventDataCollection broken = new EventDataCollection();
			broken.Add(Site.NewEventData(0, "0", "Three", March10, "E", "P"));
			// The null title is what makes the second insert, and so this batch, fail.
			broken.Add(Site.NewEventData(0, "0", null, March10, "E", "P"));
			Assert.False(dal.InsertImportedEvent(user.ToString(), cal, broken));
			events = new EventDataCollection();
			dal.GetAllEventsWithCalendarId(user.ToString(), cal, ref events);
			Assert.Equal(2, events.Count);
		}
	}
}
