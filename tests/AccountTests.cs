using System.Collections;
using BusinessObjects.Users;
using DataAccess.UserManagment;
using Xunit;

namespace DataAccess.Tests
{
	public class AccountTests
	{
		[Fact]
		public void NewUserRegistersAndLogsIn()
		{
			string name = Site.NewName("reg");
			Assert.Equal(1, new RegistrationDAL().CreateAccount(Site.NewUserData(name, "pa55")));

			long id = 0;
			string style = null;
			Assert.True(new LoginDAL().ValidateUser(name, "pa55", ref id, ref style));
			Assert.True(id > 0);
			Assert.Equal("blue", style);
		}

		[Fact]
		public void WrongPasswordOrUnknownUserCannotLogIn()
		{
			string name = Site.NewName("pwd");
			new RegistrationDAL().CreateAccount(Site.NewUserData(name, "right"));
			long id = 0;
			string style = null;
			Assert.False(new LoginDAL().ValidateUser(name, "wrong", ref id, ref style));
			Assert.False(new LoginDAL().ValidateUser(Site.NewName("nobody"), "right", ref id, ref style));
		}

		[Fact]
		public void TakenUserNameGivesOtherStatus()
		{
			string name = Site.NewName("dup");
			RegistrationDAL dal = new RegistrationDAL();
			Assert.Equal(1, dal.CreateAccount(Site.NewUserData(name, "a")));
			Assert.Equal(-1, dal.CreateAccount(Site.NewUserData(name, "b")));
		}

		[Fact]
		public void SecurityQuestionsAreListed()
		{
			ArrayList questions = new ArrayList();
			Assert.True(new RegistrationDAL().GetAllSecurityQs(ref questions));
			Assert.Equal(4, questions.Count);
			Assert.Equal("1", ((Questions)questions[0]).Id);
			Assert.Equal("What is your mother's maiden name?", ((Questions)questions[0]).QuestionText);
		}
	}
}
