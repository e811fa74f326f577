/*
 * Holds the data of user groups. GroupData gives a group's id, name, description and creation
 * date, plus the id of the user who created it, and GroupDataCollection keeps the groups in the
 * order of Add.
 */
using System;
using System.Collections;

namespace BusinessObjects.Group
{
	/// <summary>
	/// One group of users, owned by the user who created it.
	/// </summary>
	public class GroupData
	{
		#region private members
		private string groupId;
		private string userId;
		private string groupName;
		private DateTime createdDate;
		private string description;
		/// <summary>
		/// MemberCount is a string, not an int, so it must be parsed before any arithmetic.
		/// </summary>
		private string memberCount;
		#endregion

		#region public properties
		public string GroupId
		{
			get { return groupId; }
			set { groupId = value; }
		}

		public string UserId
		{
			get { return userId; }
			set { userId = value; }
		}

		public string GroupName
		{
			get { return groupName; }
			set { groupName = value; }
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

		public string MemberCount
		{
			get { return memberCount; }
			set { memberCount = value; }
		}
		#endregion
	}

	/// <summary>
	/// A typed list of GroupData.
	/// </summary>
	public class GroupDataCollection : CollectionBase
	{
		public int Add(GroupData item)
		{
			return List.Add(item);
		}

		public GroupData this[int index]
		{
			get { return (GroupData)List[index]; }
		}
	}
}
