/*
 * Checks that reminders are listed for events in a period whose reminder mode is not N, together
 * with the user's contact details. It checks both the list for all users and the list for one
 * user, and that marking a reminder sent removes it from the per-user list.
 */
using System;
using BusinessObjects.Event;
using DataAccess.Reminder;
using Xunit;

namespace DataAccess.Tests
{
	public class ReminderTests
	{
		// A period of its own, so that no other test's events fall in it
		private static readonly DateTime First = new DateTime(2040, 1, 1);
		private static readonly DateTime Last = new DateTime(2040, 2, 1);

		[Fact]
		public void RemindersAreDueUntilMarkedSent()
		{
			string name = Site.NewName("rem");
			long user = Site.Register(name);
			long other = Site.Register(Site.NewName("oth"));
			string cal = Site.NewCalendar(user, "Work");
			EventData withReminder = Site.NewEventData(user, cal, "Call", new DateTime(2040, 1, 15, 9, 0, 0), "E", "P");
			withReminder.ReminderMode = "E";
			string id = Site.AddEvent(withReminder);
			Site.AddEvent(user, cal, "No reminder", new DateTime(2040, 1, 16, 9, 0, 0), "E", "P");
			EventData othersReminder = Site.NewEventData(other, Site.NewCalendar(other, "Home"), "Other", new DateTime(2040, 1, 17), "E", "P");
			othersReminder.ReminderMode = "S";
			Site.AddEvent(othersReminder);

			ReminderDAL dal = new ReminderDAL();
			ReminderDataCollection due = new ReminderDataCollection();
			Assert.True(dal.GetReminderForPeriod(First, Last, ref due));
			// Two reminders are due: this user's mode E reminder and the other user's mode S one.
			// The event with mode N is left out, and the earlier event comes first.
			Assert.Equal(2, due.Count);
			Assert.Equal(id, due[0].EventId);
			Assert.Equal(name, due[0].UserName);
			Assert.Equal("0700 000001", due[0].Mobile1);
			Assert.Equal(name + "@example.com", due[0].EmailId);
			Assert.Equal("Work", due[0].CalendarName);

			ReminderDataCollection mine = new ReminderDataCollection();
			Assert.True(dal.GetReminderForPeriodWithUserId(user.ToString(), First, Last, ref mine));
			Assert.Equal(1, mine.Count);
			Assert.Equal("0700 000001", mine[0].Mobile1);

			// Once UpdateReminderStatus records a sent time, the event is no longer due for this
			// user.
			Assert.True(dal.UpdateReminderStatus(id, DateTime.Now));
			mine = new ReminderDataCollection();
			dal.GetReminderForPeriodWithUserId(user.ToString(), First, Last, ref mine);
			Assert.Equal(0, mine.Count);
		}
	}
}
