// How the site calls the library: register a user (or log in when the name is taken), create a
// calendar, add two events, then print the calendar's events for the coming week and the user's
// calendars with their counts.
using System;
using BusinessObjects.Calendar;
using BusinessObjects.Event;
using BusinessObjects.Users;
using DataAccess.CalendarViews;
using DataAccess.Events;
using DataAccess.UserManagment;

namespace Example
{
	public class Program
	{
		/// <summary>
		/// The name and password are fixed, so a second run finds the name taken and goes on to log
		/// in with the same pair.
		/// </summary>
		private const string UserName = "example";
		private const string Password = "example-password";

		public static int Main()
		{
			UserData user = new UserData();
			user.UserName = UserName;
			user.Pword = Password;
			user.FirstName = "Ann";
			user.LastName = "Example";
			user.Address1 = "1 High Street";
			user.Address2 = "";
			user.Mobile1 = "0700 000001";
			user.Mobile2 = "";
			user.Phone = "";
			user.EmailId = "ann@example.com";
			user.QuestionId = "1";
			user.Answer = "Smith";
			user.Style = "blue";
			user.RegisterDate = DateTime.Now;
			// Any result other than 1 is treated as the name being taken; the program logs in
			// either way.
			if(new RegistrationDAL().CreateAccount(user) == 1)
				Console.WriteLine("Registered " + UserName);
			else
				Console.WriteLine(UserName + " is taken: logging in");
			long userId = 0;
			string style = null;
			// ValidateUser fills userId and style through ref; only userId is used below,
			// converted to a string wherever the business objects need it.
			if(!new LoginDAL().ValidateUser(UserName, Password, ref userId, ref style))
			{
				Console.WriteLine("Log-in failed");
				return 1;
			}

			CalendarData calendar = new CalendarData();
			calendar.UserId = userId.ToString();
			calendar.CalendarName = "Work";
			calendar.CreatedDate = DateTime.Now;
			calendar.Description = "Meetings and appointments";
			calendar.GroupId = "0";
			calendar.PictureSchemeId = "1";
			CalendarDAL calendarDal = new CalendarDAL();
			CalendarDataCollection calendars = new CalendarDataCollection();
			// The || short-circuits, so the calendar list is read only if creation succeeded, and
			// either failure ends the program with exit code 1.
			if(!calendarDal.CreateCalender(ref calendar) || !calendarDal.GetCalendersById(userId.ToString(), ref calendars))
			{
				Console.WriteLine("The calendar was not created");
				return 1;
			}
			// The new calendar's id is read from the last entry of the user's list, which is right
			// only if that list ends with the newest calendar; an empty list would make the index
			// −1 and throw.
			string calendarId = calendars[calendars.Count - 1].CalendarId;

			// Today at midnight plus one day. With today the 10th, the entries fall on the 11th
			// from 09:00 to 10:00 and on the 13th from 15:00 to 16:00, and the printed period runs
			// from the 11th to the 17th.
			DateTime tomorrow = DateTime.Today.AddDays(1);
			EventDAL eventDal = new EventDAL();
			eventDal.InsertEvent(NewEvent(userId, calendarId, "Team meeting", tomorrow.AddHours(9), "E"));
			eventDal.InsertEvent(NewEvent(userId, calendarId, "Dentist", tomorrow.AddDays(2).AddHours(15), "A"));

			Console.WriteLine("Events of calendar Work from {0:d} to {1:d}:", tomorrow, tomorrow.AddDays(6));
			foreach(EventData e in eventDal.GetEventsForPeriod(userId.ToString(), calendarId, tomorrow, tomorrow.AddDays(6)))
				Console.WriteLine("  {0:g} to {1:t}  {2} ({3})", e.StartDate, e.EndDate, e.EventTitle, e.EventType);

			// A fresh collection, so the second listing, which reflects the two inserts, does not
			// start from the entries of the first.
			calendars = new CalendarDataCollection();
			calendarDal.GetCalendersById(userId.ToString(), ref calendars);
			Console.WriteLine("Calendars of " + UserName + ":");
			foreach(CalendarData c in calendars)
				Console.WriteLine("  {0}: {1} events, {2} appointments, {3} tasks, {4} holidays", c.CalendarName, c.EventCount, c.AppCount, c.TaskCount, c.HolidayCount);
			return 0;
		}

		private static EventData NewEvent(long userId, string calendarId, string title, DateTime start, string type)
		{
			EventData e = new EventData();
			e.UserId = userId.ToString();
			e.CalendarId = calendarId;
			e.EventTitle = title;
			e.EventType = type;
			e.StartDate = start;
			e.EndDate = start.AddHours(1);
			e.Description = "";
			e.EventStatus = "A";
			e.ShareStatus = "P";
			e.Location = "";
			e.ReminderMode = "N";
			e.RecurringMode = "NO";
			e.CategoryId = "0";
			return e;
		}
	}
}
