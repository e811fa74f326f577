/*
 * Holds the data of a user's calendars and of the picture schemes a calendar can use. Each class
 * is plain get/set properties over private fields, with one typed CollectionBase list per class.
 * The objects do no checks or lookups of their own: callers fill them and pass them to the data
 * layer. In the example, a CalendarData is used to create a calendar, and the user's calendars,
 * with their counts, are then listed into a CalendarDataCollection.
 */
using System;
using System.Collections;

namespace BusinessObjects.Calendar
{
	/// <summary>
	/// One calendar of a user, with its counts of entries by type.
	/// </summary>
	public class CalendarData
	{
		#region private members
		/// <summary>
		/// Ids are held as strings, so a caller with a numeric user id converts it first, as the
		/// example does with userId.ToString().
		/// </summary>
		private string calendarId;
		private string userId;
		private string userName;
		private string calendarName;
		/// <summary>
		/// CreatedDate is a DateTime struct, so if it is never set it is DateTime.MinValue, not
		/// null.
		/// </summary>
		private DateTime createdDate;
		private string description;
		private string groupId;
		private string groupName;
		private string pictureSchemeId;
		/// <summary>
		/// The four counts are ints, so a CalendarData that nobody has filled reports 0 of each
		/// rather than a missing value.
		/// </summary>
		private int eventCount;
		private int appCount;
		private int taskCount;
		private int holidayCount;
		#endregion

		#region public properties
		public string CalendarId
		{
			get { return calendarId; }
			set { calendarId = value; }
		}

		public string UserId
		{
			get { return userId; }
			set { userId = value; }
		}

		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		public string CalendarName
		{
			get { return calendarName; }
			set { calendarName = value; }
		}

		public DateTime CreatedDate
		{
			get { return createdDate; }
			set { createdDate = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public string GroupId
		{
			get { return groupId; }
			set { groupId = value; }
		}

		public string GroupName
		{
			get { return groupName; }
			set { groupName = value; }
		}

		public string PictureSchemeId
		{
			get { return pictureSchemeId; }
			set { pictureSchemeId = value; }
		}

		public int EventCount
		{
			get { return eventCount; }
			set { eventCount = value; }
		}

		public int AppCount
		{
			get { return appCount; }
			set { appCount = value; }
		}

		public int TaskCount
		{
			get { return taskCount; }
			set { taskCount = value; }
		}

		public int HolidayCount
		{
			get { return holidayCount; }
			set { holidayCount = value; }
		}
		#endregion
	}

	/// <summary>
	/// A typed list of CalendarData.
	/// </summary>
	public class CalendarDataCollection : CollectionBase
	{
		/// <summary>
		/// Appends the item and returns its zero-based position, so the first Add returns 0 and the
		/// n-th returns n − 1.
		/// </summary>
		public int Add(CalendarData item)
		{
			return List.Add(item);
		}

		public CalendarData this[int index]
		{
			// Casts the stored object back to CalendarData; an index outside 0 to Count − 1 makes
			// the underlying list throw ArgumentOutOfRangeException.
			get { return (CalendarData)List[index]; }
		}
	}

	/// <summary>
	/// One picture scheme that a calendar can use.
	/// </summary>
	public class SchemeData
	{
		#region private members
		private string schemeId;
		private string schemeName;
		#endregion

		#region public properties
		public string SchemeId
		{
			get { return schemeId; }
			set { schemeId = value; }
		}

		public string SchemeName
		{
			get { return schemeName; }
			set { schemeName = value; }
		}
		#endregion
	}

	/// <summary>
	/// A typed list of SchemeData.
	/// </summary>
	public class SchemeDataCollection : CollectionBase
	{
		public int Add(SchemeData item)
		{
			return List.Add(item);
		}

		public SchemeData this[int index]
		{
			get { return (SchemeData)List[index]; }
		}
	}
}
