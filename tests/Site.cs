using System;
using System.Configuration;
using System.Data.SqlClient;
using BusinessObjects.Calendar;
using BusinessObjects.Event;
using BusinessObjects.Group;
using BusinessObjects.Users;
using DataAccess.Calendar;
using DataAccess.CalendarViews;
using DataAccess.Events;
using DataAccess.Group;
using DataAccess.UserManagment;

namespace DataAccess.Tests
{
	/// <summary>
	/// What the tests do as the site does: users with names of their own, their calendars, events and
	/// groups, and what only SQL sets.
	/// </summary>
	public static class Site
	{
		public static string NewName(string prefix)
		{
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
		}

		public static UserData NewUserData(string userName, string password)
		{
			UserData u = new UserData();
			u.UserName = userName;
			u.Pword = password;
			u.FirstName = "Ann";
			u.LastName = "Lee";
			u.Address1 = "1 High Street";
			u.Address2 = "Flat 2";
			u.Mobile1 = "0700 000001";
			u.Mobile2 = "0700 000002";
			u.Phone = "020 0000";
			u.EmailId = userName + "@example.com";
			u.QuestionId = "1";
			u.Answer = "Smith";
			u.Style = "blue";
			u.RegisterDate = DateTime.Now;
			return u;
		}

		/// <summary>
		/// Registers a user with the password "secret" and logs in; returns the user's id.
		/// </summary>
		public static long Register(string userName)
		{
			if(new RegistrationDAL().CreateAccount(NewUserData(userName, "secret")) != 1)
				throw new InvalidOperationException("registration failed");
			long id = 0;
			string style = null;
			if(!new LoginDAL().ValidateUser(userName, "secret", ref id, ref style))
				throw new InvalidOperationException("log-in failed");
			return id;
		}

		/// <summary>
		/// A calendar of the user, filled as the site fills one; not created.
		/// </summary>
		public static CalendarData NewCalendarData(long userId, string name)
		{
			CalendarData c = new CalendarData();
			c.UserId = userId.ToString();
			c.CalendarName = name;
			c.CreatedDate = DateTime.Now;
			c.Description = "The " + name + " calendar";
			c.GroupId = "0";
			c.PictureSchemeId = "1";
			return c;
		}

		/// <summary>
		/// Creates a calendar of the user; returns its id.
		/// </summary>
		public static string NewCalendar(long userId, string name)
		{
			CalendarData c = NewCalendarData(userId, name);
			CalendarDAL dal = new CalendarDAL();
			if(!dal.CreateCalender(ref c))
				throw new InvalidOperationException("calendar not created");
			CalendarDataCollection all = new CalendarDataCollection();
			dal.GetCalendersById(userId.ToString(), ref all);
			return all[all.Count - 1].CalendarId;
		}

		public static EventData NewEventData(long userId, string calendarId, string title, DateTime start, string type, string share)
		{
			EventData e = new EventData();
			e.UserId = userId.ToString();
			e.CalendarId = calendarId;
			e.EventTitle = title;
			e.EventType = type;
			e.StartDate = start;
			e.EndDate = start.AddHours(1);
			e.Description = "About " + title;
			e.EventStatus = "A";
			e.ShareStatus = share;
			e.Location = "Room 1";
			e.ReminderMode = "N";
			e.RecurringMode = "NO";
			e.CategoryId = "0";
			return e;
		}

		/// <summary>
		/// Adds the event; returns its id.
		/// </summary>
		public static string AddEvent(EventData e)
		{
			EventDAL dal = new EventDAL();
			if(!dal.InsertEvent(e))
				throw new InvalidOperationException("event not added");
			EventDataCollection all = new EventDataCollection();
			dal.GetAllEventsWithCalendarId(e.UserId, e.CalendarId, ref all);
			foreach(EventData found in all)
				if(found.EventTitle == e.EventTitle)
					return found.EventId;
			throw new InvalidOperationException("event not found");
		}

		public static string AddEvent(long userId, string calendarId, string title, DateTime start, string type, string share)
		{
			return AddEvent(NewEventData(userId, calendarId, title, start, type, share));
		}

		/// <summary>
		/// Adds the holiday "Labour Day" on that date to each of the calendars; returns the DAL object
		/// with its result.
		/// </summary>
		public static HolidayDALClass AddHoliday(long userId, DateTime date, params string[] calendarIds)
		{
			HolidayDALClass dal = new HolidayDALClass();
			dal.UserId = userId;
			dal.CalendarId = Array.ConvertAll(calendarIds, long.Parse);
			dal.HolidayDate = date;
			dal.Title = "Labour Day";
			dal.Description = "Public holiday";
			dal.InsertHoliday();
			return dal;
		}

		public static GroupData NewGroupData(long ownerId, string name)
		{
			GroupData g = new GroupData();
			g.UserId = ownerId.ToString();
			g.GroupName = name;
			g.CreatedDate = DateTime.Now;
			g.Description = "Friends of " + name;
			return g;
		}

		/// <summary>
		/// Creates a group of the owner; returns its id.
		/// </summary>
		public static string NewGroup(long ownerId, string name)
		{
			GroupData g = NewGroupData(ownerId, name);
			int status = 1;
			GroupDAL dal = new GroupDAL();
			dal.CreateGroup(ref g, ref status);
			GroupDataCollection groups = new GroupDataCollection();
			dal.GetGroupsById(ownerId.ToString(), ref groups);
			foreach(GroupData found in groups)
				if(found.GroupName == name)
					return found.GroupId;
			throw new InvalidOperationException("group not created");
		}

		/// <summary>
		/// Runs SQL through the stand-in, for what the site sets by hand (an administrator, a NULL).
		/// </summary>
		public static int Sql(string text, string name, object value)
		{
			using(SqlConnection con = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]))
			{
				con.Open();
				SqlCommand cmd = new SqlCommand(text, con);
				cmd.Parameters.AddWithValue(name, value);
				return cmd.ExecuteNonQuery();
			}
		}
	}
}
