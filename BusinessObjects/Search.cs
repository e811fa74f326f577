/*
 * Holds search results. Each SearchData is a flat view of one event that carries the owner's user
 * name and the calendar name beside the event's own fields, and SearchDataCollection keeps the
 * results in the order they were added.
 */
using System;
using System.Collections;

namespace BusinessObjects.Search
{
	/// <summary>
	/// One event found by a search.
	/// </summary>
	public class SearchData
	{
		#region private members
		private string userName;
		private string calendarName;
		private string eventId;
		private string eventTitle;
		/// <summary>
		/// Only the start date is carried: a result has no end date, description or reminder
		/// fields, so code that needs those must fetch the full EventData by EventId.
		/// </summary>
		private DateTime startDate;
		private string eventType;
		private string location;
		private string eventStatus;
		private string shareStatus;
		private string commentCount;
		#endregion

		#region public properties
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

		public DateTime StartDate
		{
			get { return startDate; }
			set { startDate = value; }
		}

		public string EventType
		{
			get { return eventType; }
			set { eventType = value; }
		}

		public string Location
		{
			get { return location; }
			set { location = value; }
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

		public string CommentCount
		{
			get { return commentCount; }
			set { commentCount = value; }
		}
		#endregion
	}

	/// <summary>
	/// A typed list of SearchData.
	/// </summary>
	public class SearchDataCollection : CollectionBase
	{
		public int Add(SearchData item)
		{
			return List.Add(item);
		}

		public SearchData this[int index]
		{
			get { return (SearchData)List[index]; }
		}
	}
}
