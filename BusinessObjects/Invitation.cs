/*
 * Holds invitations passed between users. InvitationData names the sender by id and name and the
 * receiver by id, with a title, a description, a sent date, a status and a type, and
 * InvitationDataCollection lists the invitations in the order of Add.
 */
using System;
using System.Collections;

namespace BusinessObjects.Invitation
{
	/// <summary>
	/// One invitation, or reply, sent from one user to another.
	/// </summary>
	public class InvitationData
	{
		#region private members
		private string invitationId;
		private string invitationTitle;
		private string senderId;
		private string senderName;
		private string recieverId;
		private DateTime sentDate;
		private string status;
		/// <summary>
		/// RefId and Type are free strings with no checks here, and nothing in this class ties
		/// RefId to any particular kind of record.
		/// </summary>
		private string refId;
		private string type;
		private string description;
		#endregion

		#region public properties
		public string InvitationId
		{
			get { return invitationId; }
			set { invitationId = value; }
		}

		public string InvitationTitle
		{
			get { return invitationTitle; }
			set { invitationTitle = value; }
		}

		public string SenderId
		{
			get { return senderId; }
			set { senderId = value; }
		}

		public string SenderName
		{
			get { return senderName; }
			set { senderName = value; }
		}

		/// <summary>
		/// The property keeps the spelling RecieverId, so callers must use that exact name.
		/// </summary>
		public string RecieverId
		{
			get { return recieverId; }
			set { recieverId = value; }
		}

		public DateTime SentDate
		{
			get { return sentDate; }
			set { sentDate = value; }
		}

		public string Status
		{
			get { return status; }
			set { status = value; }
		}

		public string RefId
		{
			get { return refId; }
			set { refId = value; }
		}

		public string Type
		{
			get { return type; }
			set { type = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}
		#endregion
	}

	/// <summary>
	/// A typed list of InvitationData.
	/// </summary>
	public class InvitationDataCollection : CollectionBase
	{
		public int Add(InvitationData item)
		{
			return List.Add(item);
		}

		public InvitationData this[int index]
		{
			get { return (InvitationData)List[index]; }
		}
	}
}
