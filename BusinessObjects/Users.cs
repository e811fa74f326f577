/*
 * Holds user data for the site. UserData carries one user's log-in fields, profile, security
 * question and answer, and administration fields such as Status, RegisterDate and CalendarCount.
 * UserDataCollection lists users, and Questions holds one security question by Id and text. The
 * classes are plain get/set properties with no checks; the example fills a UserData to register an
 * account, then logs in with the same name and password.
 */
using System;
using System.Collections;

namespace BusinessObjects.Users
{
	/// <summary>
	/// Business data of one site user: account, profile and administration fields.
	/// </summary>
	public class UserData
	{
		#region private members
		/// <summary>
		/// UserID is a long, while the other ids here and in the other objects are strings; the
		/// example converts it with ToString() before setting CalendarData.UserId and
		/// EventData.UserId.
		/// </summary>
		private long userID;
		private string userName;
		/// <summary>
		/// Pword and OldPasswrod are plain strings held as given; nothing in this class transforms
		/// them.
		/// </summary>
		private string pword;
		private string oldPasswrod;
		private string firstName;
		private string lastName;
		private string address1;
		private string address2;
		private string mobile1;
		private string mobile2;
		private string phone;
		private string emailId;
		/// <summary>
		/// QuestionId is a string, the same type as Questions.Id; the example passes "1".
		/// </summary>
		private string questionId;
		private string answer;
		private string style;
		private string status;
		private DateTime registerDate;
		/// <summary>
		/// CalendarCount is an int and is 0 when it has not been filled.
		/// </summary>
		private int calendarCount;
		private bool isValid;
		#endregion

		#region public properties
		public long UserID
		{
			get { return userID; }
			set { userID = value; }
		}

		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		public string Pword
		{
			get { return pword; }
			set { pword = value; }
		}

		public string OldPasswrod
		{
			get { return oldPasswrod; }
			set { oldPasswrod = value; }
		}

		public string FirstName
		{
			get { return firstName; }
			set { firstName = value; }
		}

		public string LastName
		{
			get { return lastName; }
			set { lastName = value; }
		}

		public string Address1
		{
			get { return address1; }
			set { address1 = value; }
		}

		public string Address2
		{
			get { return address2; }
			set { address2 = value; }
		}

		public string Mobile1
		{
			get { return mobile1; }
			set { mobile1 = value; }
		}

		public string Mobile2
		{
			get { return mobile2; }
			set { mobile2 = value; }
		}

		public string Phone
		{
			get { return phone; }
			set { phone = value; }
		}

		public string EmailId
		{
			get { return emailId; }
			set { emailId = value; }
		}

		public string QuestionId
		{
			get { return questionId; }
			set { questionId = value; }
		}

		public string Answer
		{
			get { return answer; }
			set { answer = value; }
		}

		public string Style
		{
			get { return style; }
			set { style = value; }
		}

		public string Status
		{
			get { return status; }
			set { status = value; }
		}

		public DateTime RegisterDate
		{
			get { return registerDate; }
			set { registerDate = value; }
		}

		public int CalendarCount
		{
			get { return calendarCount; }
			set { calendarCount = value; }
		}

		public bool IsValid
		{
			get { return isValid; }
			set { isValid = value; }
		}
		#endregion
	}

	/// <summary>
	/// A typed list of UserData.
	/// </summary>
	public class UserDataCollection : CollectionBase
	{
		public int Add(UserData item)
		{
			return List.Add(item);
		}

		public UserData this[int index]
		{
			get { return (UserData)List[index]; }
		}
	}

	/// <summary>
	/// One security question offered at registration.
	/// </summary>
	public class Questions
	{
		#region private members
		private string id;
		private string questionText;
		#endregion

		#region public properties
		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		public string QuestionText
		{
			get { return questionText; }
			set { questionText = value; }
		}
		#endregion
	}
}
