using System;
using System.Data.SqlClient;
using System.Configuration;
using BusinessObjects.Users;
using DataAccess.UserManagment;

namespace DataAccess.Tests
{
	/// <summary>
	/// What the tests do as the site does: register users with names of their own, and set what only
	/// SQL sets.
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
			u.Address2 = "";
			u.Mobile1 = "0700 000001";
			u.Mobile2 = "";
			u.Phone = "";
			u.EmailId = userName + "@example.com";
			u.QuestionId = "1";
			u.Answer = "Smith";
			u.Style = "blue";
			u.RegisterDate = DateTime.Now;
			return u;
		}

		/// <summary>
		/// Registers a new user and logs in; returns the user's id.
		/// </summary>
		public static long Register(string prefix)
		{
			string name = NewName(prefix);
			if(new RegistrationDAL().CreateAccount(NewUserData(name, "secret")) != 1)
				throw new InvalidOperationException("registration failed");
			long id = 0;
			string style = null;
			if(!new LoginDAL().ValidateUser(name, "secret", ref id, ref style))
				throw new InvalidOperationException("log-in failed");
			return id;
		}

		/// <summary>
		/// Runs SQL through the stand-in, for what the site sets by hand (an administrator).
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
