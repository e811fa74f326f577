/*
 * Carries the comments posted on events. CommentData ties one comment to an event and to the
 * posting user by string ids, with the poster's full name and the post date, and
 * CommentDataCollection keeps the comments in the order of Add.
 */
using System;
using System.Collections;

namespace BusinessObjects.Comment
{
	/// <summary>
	/// One comment posted on an event.
	/// </summary>
	public class CommentData
	{
		#region private members
		private string commentId;
		private string eventId;
		private string userId;
		private string fullName;
		private string description;
		/// <summary>
		/// PostDate is DateTime.MinValue if it is never set.
		/// </summary>
		private DateTime postDate;
		#endregion

		#region public properties
		public string CommentId
		{
			get { return commentId; }
			set { commentId = value; }
		}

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

		public string FullName
		{
			get { return fullName; }
			set { fullName = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public DateTime PostDate
		{
			get { return postDate; }
			set { postDate = value; }
		}
		#endregion
	}

	/// <summary>
	/// A typed list of CommentData.
	/// </summary>
	public class CommentDataCollection : CollectionBase
	{
		public int Add(CommentData item)
		{
			// Returns the zero-based index at which the comment was appended.
			return List.Add(item);
		}

		public CommentData this[int index]
		{
			get { return (CommentData)List[index]; }
		}
	}
}
