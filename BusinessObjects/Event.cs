/*
 * Holds the data of calendar entries and what goes with them: EventData for one entry,
 * CategoryData for the categories an entry can name through CategoryId, and ReminderData, which
 * puts an entry's dates, title and modes beside a user name, mobile number and e-mail address.
 * Each class is plain get/set properties over private fields and has a CollectionBase list whose
 * Add returns the new index and whose indexer casts back to the class. The example builds
 * EventData objects, inserts them and reads one period's entries back as EventData.
 */
using System;
using System.Collections;

namespace BusinessObjects.Event
{
	/// <summary>
	/// One calendar entry: an event, an appointment or a task.
	/// </summary>
	public class EventData
	{
		#region private members
		private string eventId;
		private string userId;
		private string calendarId;
		private string calendarName;
		private string eventTitle;
		/// <summary>
		/// The type is a short string code with no check here; the example uses "E" and "A" for its
		/// two entries and prints the code as it stands.
		/// </summary>
		private string eventType;
		private DateTime startDate;
		/// <summary>
		/// Nothing in this class keeps EndDate at or after StartDate; the example sets it to one
		/// hour after the start.
		/// </summary>
		private DateTime endDate;
		private string description;
		/// <summary>
		/// The status, share, reminder and recurring modes are free strings with no checks here;
		/// the example passes "A", "P", "N" and "NO".
		/// </summary>
		private string eventStatus;
		private string shareStatus;
		private string location;
		private string reminderMode;
		private string recurringMode;
		private string categoryId;
		/// <summary>
		/// Unlike the int counts of CalendarData, the comment count is a string, so a caller must
		/// parse it before doing any arithmetic.
		/// </summary>
		private string commentCount;
		#endregion

		#region public properties
		public string EventId
		{
			get { return eventId; }
			set { eventId = value; }
		}

		public string UserId
		{
			get { return userId; }
			set { userId = value; }
		}

		public string CalendarId
		{
			get { return calendarId; }
			set { calendarId = value; }
		}

		public string CalendarName
		{
			get { return calendarName; }
			set { calendarName = value; }
		}

		public string EventTitle
		{
			get { return eventTitle; }
			set { eventTitle = value; }
		}

		public string EventType
		{
			get { return eventType; }
			set { eventType = value; }
		}

		public DateTime StartDate
		{
			get { return startDate; }
			set { startDate = value; }
		}

		public DateTime EndDate
		{
			get { return endDate; }
			set { endDate = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public string EventStatus
		{
			get { return eventStatus; }
			set { eventStatus = value; }
		}

		public string ShareStatus
		{
			get { return shareStatus; }
			set { shareStatus = value; }
		}

		public string Location
		{
			get { return location; }
			set { location = value; }
		}

		public string ReminderMode
		{
			get { return reminderMode; }
			set { reminderMode = value; }
		}

		public string RecurringMode
		{
			get { return recurringMode; }
			set { recurringMode = value; }
		}

		public string CategoryId
		{
			get { return categoryId; }
			set { categoryId = value; }
		}

		public string CommentCount
		{
			get { return commentCount; }
			set { commentCount = value; }
		}
		#endregion
	}

	/// <summary>
	/// A typed list of EventData.
	/// </summary>
	public class EventDataCollection : CollectionBase
	{
		public int Add(EventData item)
		{
			return List.Add(item);
		}

		public EventData this[int index]
		{
			// Casts back to EventData; the index must be from 0 to Count − 1, because the
			// underlying list throws for any other value.
			get { return (EventData)List[index]; }
		}
	}

	/// <summary>
	/// One event category.
	/// </summary>
	public class CategoryData
	{
		#region private members
		private string categoryId;
		private string categoryName;
		#endregion

		#region public properties
		public string CategoryId
		{
			get { return categoryId; }
			set { categoryId = value; }
		}

		public string CategoryName
		{
			get { return categoryName; }
			set { categoryName = value; }
		}
		#endregion
	}

	/// <summary>
	/// A typed list of CategoryData.
	/// </summary>
	public class CategoryDataCollection : CollectionBase
	{
		public int Add(CategoryData item)
		{
			return List.Add(item);
		}

		public CategoryData this[int index]
		{
			get { return (CategoryData)List[index]; }
		}
	}

	/// <summary>
	/// One reminder due for an event, with what is needed to send it.
	/// </summary>
	public class ReminderData
	{
		#region private members
		private string userName;
		/// <summary>
		/// Mobile1 and EmailId have the same names as UserData fields, so one ReminderData holds
		/// both where to send a reminder and what to send.
		/// </summary>
		private string mobile1;
		private string calendarName;
		private string eventId;
		private string eventTitle;
		private string eventType;
		/// <summary>
		/// StartDate and EndDate are DateTime.MinValue if the code that fills the object leaves
		/// them unset.
		/// </summary>
		private DateTime startDate;
		private DateTime endDate;
		private string reminderMode;
		private string description;
		private string emailId;
		private string location;
		private string recurringMode;
		#endregion

		#region public properties
		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		public string Mobile1
		{
			get { return mobile1; }
			set { mobile1 = value; }
		}

		public string CalendarName
		{
			get { return calendarName; }
			set { calendarName = value; }
		}

		public string EventId
		{
			get { return eventId; }
			set { eventId = value; }
		}

		public string EventTitle
		{
			get { return eventTitle; }
			set { eventTitle = value; }
		}

		public string EventType
		{
			get { return eventType; }
			set { eventType = value; }
		}

		public DateTime StartDate
		{
			get { return startDate; }
			set { startDate = value; }
		}

		public DateTime EndDate
		{
			get { return endDate; }
			set { endDate = value; }
		}

		public string ReminderMode
		{
			get { return reminderMode; }
			set { reminderMode = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public string EmailId
		{
			get { return emailId; }
			set { emailId = value; }
		}

		public string Location
		{
			get { return location; }
			set { location = value; }
		}

		public string RecurringMode
		{
			get { return recurringMode; }
			set { recurringMode = value; }
		}
		#endregion
	}

	/// <summary>
	/// A typed list of ReminderData.
	/// </summary>
	public class ReminderDataCollection : CollectionBase
	{
		public int Add(ReminderData item)
		{
			return List.Add(item);
		}

		public ReminderData this[int index]
		{
			get { return (ReminderData)List[index]; }
		}
	}
}
