/*
 * Holds e-mail addresses that a group owner has tagged for a group. Each TagData records who
 * tagged which address, for which GroupId and when, plus an IsValid flag, a user name and a
 * password, and TagDataCollection lists the tags in the order of Add.
 */
using System;
using System.Collections;

namespace BusinessObjects.TagData
{
	/// <summary>
	/// One e-mail address tagged by a group owner for membership.
	/// </summary>
	public class TagData
	{
		#region private members
		private string tagId;
		private string taggedBy;
		private DateTime taggedDate;
		private string emailId;
		private string groupId;
		/// <summary>
		/// IsValid is a plain bool that is false until someone sets it; this class never sets it
		/// itself.
		/// </summary>
		private bool isValid;
		private string userName;
		private string password;
		#endregion

		#region public properties
		public string TagId
		{
			get { return tagId; }
			set { tagId = value; }
		}

		public string TaggedBy
		{
			get { return taggedBy; }
			set { taggedBy = value; }
		}

		public DateTime TaggedDate
		{
			get { return taggedDate; }
			set { taggedDate = value; }
		}

		public string EmailId
		{
			get { return emailId; }
			set { emailId = value; }
		}

		public string GroupId
		{
			get { return groupId; }
			set { groupId = value; }
		}

		public bool IsValid
		{
			get { return isValid; }
			set { isValid = value; }
		}

		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		public string Password
		{
			get { return password; }
			set { password = value; }
		}
		#endregion
	}

	/// <summary>
	/// A typed list of TagData.
	/// </summary>
	public class TagDataCollection : CollectionBase
	{
		public int Add(TagData item)
		{
			return List.Add(item);
		}

		public TagData this[int index]
		{
			get { return (TagData)List[index]; }
		}
	}
}
