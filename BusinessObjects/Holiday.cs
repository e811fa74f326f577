/*
 * Holds the holidays of a calendar as HolidayData objects, each with an id, a title and a date,
 * gathered in a HolidayDataCollection.
 */
using System;
using System.Collections;

namespace BusinessObjects.Holiday
{
	/// <summary>
	/// One holiday of a calendar.
	/// </summary>
	public class HolidayData
	{
		#region private members
		/// <summary>
		/// Unlike most ids in these objects, which are strings, the holiday id is a long and is 0
		/// until set.
		/// </summary>
		private long holidayId;
		private string title;
		private DateTime holidayDate;
		#endregion

		#region public properties
		public long HolidayId
		{
			get { return holidayId; }
			set { holidayId = value; }
		}

		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		public DateTime HolidayDate
		{
			get { return holidayDate; }
			set { holidayDate = value; }
		}
		#endregion
	}

	/// <summary>
	/// A typed list of HolidayData.
	/// </summary>
	public class HolidayDataCollection : CollectionBase
	{
		public int Add(HolidayData item)
		{
			return List.Add(item);
		}

		public HolidayData this[int index]
		{
			get { return (HolidayData)List[index]; }
		}
	}
}
