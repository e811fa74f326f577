/*
 * Exercises the account side of the data layer against a live database: registration and login
 * through RegistrationDAL and LoginDAL, password recovery and changes, profile reads and updates,
 * administrator listing and status changes, the site configuration value, CMS pages and a debug
 * log line. Each test builds its users from names given by Site.NewName with its own prefix, and
 * Site.Register returns the new user's id. Several tests check a change by logging in afterwards
 * rather than reading the table. Site.Sql sets columns directly, such as NULL details or the admin
 * flag.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using BusinessObjects.CMSData;
using BusinessObjects.Users;
using DataAccess.CMS;
using DataAccess.UserManagment;
using Xunit;

namespace DataAccess.Tests
{
	public class AccountTests
	{
		/// <summary>
		/// Wraps ValidateUser for tests that only need a yes or no; the id and style it fills are
		/// thrown away.
		/// </summary>
		private static bool LogIn(string name, string password)
		{
			long id = 0;
			string style = null;
			return new LoginDAL().ValidateUser(name, password, ref id, ref style);
		}

		[Fact]
		public void NewUserRegistersAndLogsIn()
		{
			string name = Site.NewName("reg");
			// CreateAccount returns 1 when the account is made.
			Assert.Equal(1, new RegistrationDAL().CreateAccount(Site.NewUserData(name, "pa55")));

			long id = 0;
			string style = null;
			Assert.True(new LoginDAL().ValidateUser(name, "pa55", ref id, ref style));
			Assert.True(id > 0);
			// Login also hands back the account's style, which for an account built from
			// Site.NewUserData is expected to be 'blue'.
			Assert.Equal("blue", style);
		}

		[Fact]
		public void WrongPasswordOrUnknownUserCannotLogIn()
		{
			string name = Site.NewName("pwd");
			new RegistrationDAL().CreateAccount(Site.NewUserData(name, "right"));
			Assert.False(LogIn(name, "wrong"));
			// A name that was never registered fails the same way as a wrong password, with false
			// and no exception.
			Assert.False(LogIn(Site.NewName("nobody"), "right"));
		}

		[Fact]
		public void TakenUserNameGivesOtherStatus()
		{
			string name = Site.NewName("dup");
			RegistrationDAL dal = new RegistrationDAL();
			Assert.Equal(1, dal.CreateAccount(Site.NewUserData(name, "a")));
			// The second account reuses only the name, with another password, and CreateAccount
			// answers -1 rather than throwing.
			Assert.Equal(-1, dal.CreateAccount(Site.NewUserData(name, "b")));
		}

		[Fact]
		public void SecurityQuestionsAreListed()
		{
			ArrayList questions = new ArrayList();
			Assert.True(new RegistrationDAL().GetAllSecurityQs(ref questions));
			// Four questions are expected, and question '1' has the same text the recovery test
			// below expects for a new account.
			Assert.Equal(4, questions.Count);
			Assert.Equal("1", ((Questions)questions[0]).Id);
			Assert.Equal("What is your mother's maiden name?", ((Questions)questions[0]).QuestionText);
		}

		[Fact]
		public void ForgottenPasswordNeedsTheEmailsSecurityAnswer()
		{
			string name = Site.NewName("fgt");
			RegistrationDAL dal = new RegistrationDAL();
			dal.CreateAccount(Site.NewUserData(name, "mypass"));

			string question = null;
			// GetSecurityQs finds the account by email, built as the name plus '@example.com'; it
			// returns 1 when found and 0 for an unknown address.
			Assert.Equal(1, dal.GetSecurityQs(name + "@example.com", ref question));
			Assert.Equal("What is your mother's maiden name?", question);
			Assert.Equal(0, dal.GetSecurityQs(Site.NewName("none") + "@example.com", ref question));

			UserData wrong = new UserData();
			wrong.EmailId = name + "@example.com";
			wrong.Answer = "Jones";
			// CheckEmailSecurityQs returns 0 for a wrong answer; for the right one it returns 1
			// and fills the UserData passed by ref with the account's details.
			Assert.Equal(0, dal.CheckEmailSecurityQs(ref wrong));
			UserData right = new UserData();
			right.EmailId = name + "@example.com";
			right.Answer = "Smith";
			Assert.Equal(1, dal.CheckEmailSecurityQs(ref right));
			Assert.Equal(name, right.UserName);
			Assert.Equal("Ann", right.FirstName);
			// The stored password is not given away: a new one is, and it replaces the old
			Assert.NotEqual("mypass", right.Pword);
			Assert.True(LogIn(name, right.Pword));
			Assert.False(LogIn(name, "mypass"));
		}

		[Fact]
		public void ProfileIsUpdatedAndReadBack()
		{
			// The update data starts from Site.NewUserData with placeholder name and password,
			// then is pointed at the new id; shifting the id by 100000 to one the test expects
			// unused makes UpdateAccount return -1.
			long id = Site.Register(Site.NewName("prf"));
			UserData changed = Site.NewUserData("unused", "unused");
			changed.UserID = id;
			changed.FirstName = "Bea";
			changed.QuestionId = "3";
			changed.Style = "green";
			RegistrationDAL dal = new RegistrationDAL();
			Assert.Equal(1, dal.UpdateAccount(changed));
			changed.UserID = id + 100000;
			Assert.Equal(-1, dal.UpdateAccount(changed));

			UserData read = new UserData();
			read.UserID = id;
			Assert.True(dal.GetUserDetails(ref read));
			Assert.Equal("Bea", read.FirstName);
			Assert.Equal("3", read.QuestionId);
			Assert.Equal("green", read.Style);
			// Fields the test did not change keep their values: Address2 as given by NewUserData,
			// and the status code 'ACT', the same active code that UpdateStatus takes below.
			Assert.Equal("Flat 2", read.Address2);
			Assert.Equal("ACT", read.Status);
		}

		[Fact]
		public void MissingOptionalDetailsReadAsEmpty()
		{
			long id = Site.Register(Site.NewName("nul"));
			// The optional columns are set to NULL directly in tbl_users; GetUserDetails is
			// expected to give each back as an empty string, not null.
			Site.Sql("UPDATE tbl_users SET address_2 = NULL, mobile_1 = NULL, mobile_2 = NULL, phone_no = NULL, user_style = NULL WHERE user_id = @id", "@id", id);
			UserData read = new UserData();
			read.UserID = id;
			Assert.True(new RegistrationDAL().GetUserDetails(ref read));
			Assert.Equal("", read.Address2);
			Assert.Equal("", read.Mobile1);
			Assert.Equal("", read.Phone);
			Assert.Equal("", read.Style);
		}

		[Fact]
		public void PasswordChangeNeedsTheOldPasswordButNotForTheAdministrator()
		{
			string name = Site.NewName("chg");
			long id = Site.Register(name);
			RegistrationDAL dal = new RegistrationDAL();
			UserData u = new UserData();
			u.UserID = id;
			u.OldPasswrod = "bad";
			u.Pword = "new1";
			// A wrong old password gives -1, and the login that follows proves the password was
			// left as 'secret'.
			Assert.Equal(-1, dal.UpdatePassword(u));
			Assert.True(LogIn(name, "secret"));

			u.OldPasswrod = "secret";
			Assert.Equal(1, dal.UpdatePassword(u));
			Assert.True(LogIn(name, "new1"));

			u.Pword = "new2";
			// OldPasswrod still holds 'secret', which is no longer the password, yet
			// UpdatePasswordByAdmin succeeds and replaces 'new1'.
			Assert.Equal(1, dal.UpdatePasswordByAdmin(u));
			Assert.True(LogIn(name, "new2"));
			Assert.False(LogIn(name, "new1"));
		}

		[Fact]
		public void OnlyAnAdministratorLogsInAsOne()
		{
			string name = Site.NewName("adm");
			Site.Register(name);
			long id = 0;
			string style = null;
			// A registered user without the admin flag fails ValidateAdminUser even with the right
			// password.
			Assert.False(new LoginDAL().ValidateAdminUser(name, "secret", ref id, ref style));

			Site.Sql("UPDATE tbl_users SET is_admin = true WHERE user_name = @name", "@name", name);
			Assert.True(new LoginDAL().ValidateAdminUser(name, "secret", ref id, ref style));
			Assert.True(id > 0);
			Assert.False(new LoginDAL().ValidateAdminUser(name, "wrong", ref id, ref style));
		}

		/// <summary>
		/// Finds userId in the list an administrator sees, asserting on the way that the
		/// administrator's own id is not listed; returns null when the user is absent.
		/// </summary>
		private static UserData Listed(long adminId, long userId)
		{
			UserDataCollection all = new UserDataCollection();
			Assert.True(new UserDAL().GetAllUsersForAdmin(adminId.ToString(), ref all));
			foreach(UserData u in all)
			{
				Assert.NotEqual(adminId, u.UserID);
				if(u.UserID == userId)
					return u;
			}
			return null;
		}

		[Fact]
		public void AdministratorListsUsersAndBlockedOrDeletedOnesCannotLogIn()
		{
			long admin = Site.Register(Site.NewName("adm"));
			string name = Site.NewName("blk");
			long user = Site.Register(name);
			Site.NewCalendar(user, "Home");

			UserData listed = Listed(admin, user);
			Assert.Equal(name, listed.UserName);
			// The list shows status names (Active, Blocked, Deleted) for the codes ACT, BLK and
			// DEL that UpdateStatus takes; CalendarCount counts the one calendar made above.
			Assert.Equal("Active", listed.Status);
			Assert.Equal(1, listed.CalendarCount);

			UserDAL dal = new UserDAL();
			Assert.True(dal.UpdateStatus(user.ToString(), "BLK"));
			Assert.Equal("Blocked", Listed(admin, user).Status);
			Assert.False(LogIn(name, "secret"));
			Assert.True(dal.UpdateStatus(user.ToString(), "DEL"));
			Assert.Equal("Deleted", Listed(admin, user).Status);
			Assert.False(LogIn(name, "secret"));
			Assert.True(dal.UpdateStatus(user.ToString(), "ACT"));
			// Setting the code back to ACT restores login, so neither BLK nor DEL removed the
			// account or its password.
			Assert.True(LogIn(name, "secret"));
		}

		[Fact]
		public void SiteSettingIsWrittenAndReadBack()
		{
			LookUpDAL dal = new LookUpDAL();
			string value = "reminderHours=24;" + Site.NewName("v");
			int status = 0;
			// A new name makes the value distinct, so the read-back proves this write and not an
			// earlier one; both calls report success through the bool and status 1.
			Assert.True(dal.UpdateConfigDetails(ref value, ref status));
			Assert.Equal(1, status);

			string read = null;
			status = 0;
			Assert.True(dal.getConfigDetails(ref read, ref status));
			Assert.Equal(1, status);
			Assert.Equal(value, read);
		}

		[Fact]
		public void CmsPageIsFoundReadAndUpdated()
		{
			// A pool of one connection: each call must give it back for the next to run
			string conStr = "Provider=SQLOLEDB;" + ConfigurationSettings.AppSettings["SqlConString"] + ";Max Pool Size=1;Connect Timeout=3";
			CMSDal dal = new CMSDal();
			CMSData page = new CMSData();
			page.ConStr = conStr;
			page.PageName = "Help";
			// CMSData carries its own connection string; the page 'Help' is expected to have id
			// '3'.
			Assert.True(dal.getPageID(page));
			Assert.Equal("3", page.PageId);

			// Over 5000 characters of text check that a long page survives the write and read
			// whole.
			page.pdata = "<h1>Help</h1>" + new string('x', 5000);
			Assert.True(dal.updateCMS(page));
			CMSData read = new CMSData();
			read.ConStr = conStr;
			read.PageId = page.PageId;
			Assert.True(dal.getCMS(read));
			Assert.Equal(page.pdata, read.pdata);

			// An unknown page id makes updateCMS return false, and an id that is not a number
			// makes getCMS return false rather than throw.
			page.PageId = "999";
			Assert.False(dal.updateCMS(page));
			read.PageId = "not a number";
			Assert.False(dal.getCMS(read));
		}

		[Fact]
		public void DebugLineIsWrittenToTheLogFile()
		{
			string line = Site.NewName("debug");
			DataAccess.Calendar.Test.createmyfile1(line);
			// The whole file must equal the line and two line breaks, so createmyfile1 is expected
			// to replace any earlier contents of debug_log1.txt.
			Assert.Equal(line + Environment.NewLine + Environment.NewLine, File.ReadAllText("debug_log1.txt"));
		}
	}
}
