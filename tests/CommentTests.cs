/*
 * Checks that comments follow event visibility. The owner's calendar holds one shared event (share
 * status S) and one private event (P). Another user may comment only on the shared one, and each
 * user's read through GetAllCommentsById returns only comments on events that user may see. The
 * admin read returns the comment on the private event as well.
 */
using System;
using BusinessObjects.Comment;
using DataAccess.Comment;
using Xunit;

namespace DataAccess.Tests
{
	public class CommentTests
	{
		private static CommentDataCollection SeenBy(long userId, string eventId)
		{
			CommentDataCollection seen = new CommentDataCollection();
			Assert.True(new CommentDAL().GetAllCommentsById(eventId, userId.ToString(), ref seen));
			return seen;
		}

		[Fact]
		public void CommentsGoOnlyOnEventsTheUserMaySee()
		{
			long owner = Site.Register(Site.NewName("own"));
			long other = Site.Register(Site.NewName("oth"));
			string cal = Site.NewCalendar(owner, "Club");
			DateTime start = new DateTime(2026, 5, 1, 18, 0, 0);
			string shared = Site.AddEvent(owner, cal, "Party", start, "E", "S");
			string hidden = Site.AddEvent(owner, cal, "Private", start, "E", "P");
			CommentDAL dal = new CommentDAL();

			Assert.True(dal.AddComment(shared, other.ToString(), "I will come"));
			// A refused comment shows up as a false result, not an exception.
			Assert.False(dal.AddComment(hidden, other.ToString(), "Let me in"));
			Assert.True(dal.AddComment(hidden, owner.ToString(), "Note to self"));

			CommentDataCollection onShared = SeenBy(other, shared);
			Assert.Equal(1, onShared.Count);
			Assert.Equal("I will come", onShared[0].Description);
			// The full name comes from Site.NewUserData, which gives every registered user the
			// same first and last name.
			Assert.Equal("Ann Lee", onShared[0].FullName);
			Assert.Equal(other.ToString(), onShared[0].UserId);
			Assert.Equal(0, SeenBy(other, hidden).Count);
			Assert.Equal(1, SeenBy(owner, hidden).Count);

			CommentDataCollection all = new CommentDataCollection();
			Assert.True(dal.GetAllCommentsForAdmin(hidden, ref all));
			Assert.Equal("Note to self", all[0].Description);
		}
	}
}
