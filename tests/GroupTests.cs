/*
 * Covers groups, their members and invitations across GroupDAL, InvitationDAL, SearchDAL and
 * HolidayDAL. The usual flow starts with the owner creating a group. AddAndInvite then adds users
 * and sends the group invitation, and each member finds it through InvitationsOf, answers it and
 * accepts membership. After that the member counts as valid and can be invited to the owner's
 * events. Status values passed by ref report outcomes such as a duplicate name or a repeated
 * invitation, separately from the boolean result.
 */
using System;
using BusinessObjects.Group;
using BusinessObjects.Invitation;
using BusinessObjects.Users;
using DataAccess.Group;
using DataAccess.Invitation;
using DataAccess.Search;
using Xunit;

namespace DataAccess.Tests
{
	public class GroupTests
	{
		/// <summary>
		/// Adds the users to the owner's group and invites them.
		/// </summary>
		private static void AddAndInvite(long ownerId, string groupId, params long[] memberIds)
		{
			UserDataCollection members = new UserDataCollection();
			foreach(long id in memberIds)
			{
				UserData u = new UserData();
				u.UserID = id;
				members.Add(u);
			}
			// Only UserID is set on each UserData, which is all AddUsers is given to identify the
			// users.
			Assert.True(new GroupDAL().AddUsers(ownerId.ToString(), groupId, ref members));
			int status = 0;
			Assert.True(new GroupDAL().SendInvitation(ownerId.ToString(), groupId, ref status));
			// A status of 1 marks invitations sent; sending again for the same group gives -1, as
			// the membership test checks.
			Assert.Equal(1, status);
		}

		private static InvitationDataCollection InvitationsOf(long userId)
		{
			InvitationDataCollection received = new InvitationDataCollection();
			Assert.True(new InvitationDAL().getAllInvitatons(userId.ToString(), ref received));
			return received;
		}

		private static UserDataCollection Members(long ownerId, string groupId)
		{
			UserDataCollection members = new UserDataCollection();
			Assert.True(new GroupDAL().GetUsersByGroupId(ownerId.ToString(), groupId, ref members));
			return members;
		}

		/// <summary>
		/// Matches by UserID alone, scanning the collection in order.
		/// </summary>
		private static bool Contains(UserDataCollection users, long userId)
		{
			foreach(UserData u in users)
				if(u.UserID == userId)
					return true;
			return false;
		}

		[Fact]
		public void GroupNameIsTakenOncePerOwner()
		{
			long owner = Site.Register(Site.NewName("grp"));
			GroupDAL dal = new GroupDAL();
			GroupData g = Site.NewGroupData(owner, "Chess");
			// status starts at 1, so the assertion proves CreateGroup wrote 0. A second create
			// with the same name still returns true but sets -2, so the owner keeps a single
			// group.
			int status = 1;
			Assert.True(dal.CreateGroup(ref g, ref status));
			Assert.Equal(0, status);
			Assert.True(dal.CreateGroup(ref g, ref status));
			Assert.Equal(-2, status);

			GroupDataCollection groups = new GroupDataCollection();
			Assert.True(dal.GetGroupsById(owner.ToString(), ref groups));
			Assert.Equal(1, groups.Count);
			Assert.Equal("Chess", groups[0].GroupName);
			// MemberCount is a string and reads "0" before anyone is added.
			Assert.Equal("0", groups[0].MemberCount);
			GroupData details = new GroupData();
			details.UserId = owner.ToString();
			details.GroupId = groups[0].GroupId;
			Assert.True(dal.GetGroupDetails(ref details));
			Assert.Equal("Friends of Chess", details.Description);
		}

		[Fact]
		public void OnlyTheOwnerUpdatesOrDeletesAGroup()
		{
			long owner = Site.Register(Site.NewName("own"));
			long other = Site.Register(Site.NewName("oth"));
			// The group data names the other user as owner but carries the real group's id, so
			// update and delete are attempted by a non-owner and must fail.
			GroupData g = Site.NewGroupData(other, "Golf");
			g.GroupId = Site.NewGroup(owner, "Golf");
			GroupDAL dal = new GroupDAL();
			Assert.False(dal.UpdateGroup(ref g));
			Assert.False(dal.DeleteGroup(ref g));

			g.UserId = owner.ToString();
			g.GroupName = "Golf club";
			Assert.True(dal.UpdateGroup(ref g));
			GroupData details = new GroupData();
			details.UserId = owner.ToString();
			details.GroupId = g.GroupId;
			Assert.True(dal.GetGroupDetails(ref details));
			Assert.Equal("Golf club", details.GroupName);

			Assert.True(dal.DeleteGroup(ref g));
			// After deletion the detail read fails, and a second delete returns false.
			Assert.False(dal.GetGroupDetails(ref details));
			Assert.False(dal.DeleteGroup(ref g));
		}

		[Fact]
		public void MembersAreAddedInvitedOnceAndRemoved()
		{
			string ownerName = Site.NewName("own");
			long owner = Site.Register(ownerName);
			long first = Site.Register(Site.NewName("m1"));
			long second = Site.Register(Site.NewName("m2"));
			string group = Site.NewGroup(owner, "Book club");
			GroupDAL dal = new GroupDAL();

			UserDataCollection addable = new UserDataCollection();
			// GetAllUsers lists the users who can still be added: the first user before being
			// added, and never the owner.
			Assert.True(dal.GetAllUsers(owner.ToString(), group, ref addable));
			Assert.True(Contains(addable, first));
			Assert.False(Contains(addable, owner));

			AddAndInvite(owner, group, first, second);
			UserDataCollection members = Members(owner, group);
			Assert.Equal(2, members.Count);
			// Members who have been added but have not accepted have IsValid false; acceptance
			// later sets it true.
			Assert.False(members[0].IsValid);
			addable = new UserDataCollection();
			dal.GetAllUsers(owner.ToString(), group, ref addable);
			Assert.False(Contains(addable, first));
			int status = 0;
			Assert.True(dal.SendInvitation(owner.ToString(), group, ref status));
			Assert.Equal(-1, status);

			InvitationDataCollection received = InvitationsOf(first);
			Assert.Equal(1, received.Count);
			Assert.Equal("Invitation to join Book club", received[0].InvitationTitle);
			Assert.Equal(ownerName, received[0].SenderName);
			Assert.Equal(group, received[0].RefId);
			Assert.Equal("P", received[0].Status);

			// DeleteMember returns the count of rows removed: 1 for a member, 0 when repeated.
			Assert.Equal(1, dal.DeleteMember(owner.ToString(), group, second.ToString()));
			Assert.Equal(0, dal.DeleteMember(owner.ToString(), group, second.ToString()));
			Assert.Equal(1, Members(owner, group).Count);
		}

		[Fact]
		public void InvitedMemberAnswersAndAcceptsTheMembership()
		{
			long owner = Site.Register(Site.NewName("own"));
			long member = Site.Register(Site.NewName("mem"));
			long stranger = Site.Register(Site.NewName("str"));
			string group = Site.NewGroup(owner, "Choir");
			AddAndInvite(owner, group, member);
			InvitationDAL dal = new InvitationDAL();
			string invitation = InvitationsOf(member)[0].InvitationId;

			InvitationData details = new InvitationData();
			Assert.True(dal.GetInvitationDetails(invitation, member.ToString(), details));
			Assert.Equal("G", details.Type);
			Assert.Equal("Friends of Choir", details.Description);
			// A user who is not the receiver cannot read the invitation details.
			Assert.False(dal.GetInvitationDetails(invitation, stranger.ToString(), new InvitationData()));

			// Only the invited user can change an invitation's status; the new status "A" then
			// shows in that user's list.
			Assert.False(dal.UpdateInvitation(invitation, stranger.ToString(), group, "A"));
			Assert.True(dal.UpdateInvitation(invitation, member.ToString(), group, "A"));
			Assert.Equal("A", InvitationsOf(member)[0].Status);

			string groupName = null;
			// For a non-member, InvitationDAL returns false and leaves groupName null.
			Assert.False(dal.AcceptMemberShip(stranger.ToString(), group, ref groupName));
			Assert.Null(groupName);
			Assert.True(dal.AcceptMemberShip(member.ToString(), group, ref groupName));
			Assert.Equal("Choir", groupName);
			Assert.True(Members(owner, group)[0].IsValid);

			UserDataCollection contacts = new UserDataCollection();
			Assert.True(dal.GetAllMembers(owner.ToString(), group, ref contacts));
			Assert.Equal(1, contacts.Count);
			Assert.Equal(member, contacts[0].UserID);
			Assert.Equal("0700 000002", contacts[0].Mobile2);
		}

		[Fact]
		public void HolidayDalAcceptsAMembershipToo()
		{
			long owner = Site.Register(Site.NewName("own"));
			long member = Site.Register(Site.NewName("mem"));
			long stranger = Site.Register(Site.NewName("str"));
			string group = Site.NewGroup(owner, "Hikers");
			AddAndInvite(owner, group, member);
			DataAccess.Holiday.HolidayDAL dal = new DataAccess.Holiday.HolidayDAL();

			string groupName = null;
			Assert.False(dal.AcceptMemberShip(stranger.ToString(), group, ref groupName));
			// HolidayDAL's AcceptMemberShip refuses a stranger yet still fills groupName, unlike
			// InvitationDAL's.
			Assert.Equal("Hikers", groupName);
			Assert.True(dal.AcceptMemberShip(member.ToString(), group, ref groupName));
			Assert.True(Members(owner, group)[0].IsValid);
		}

		[Fact]
		public void UsersToAddAreSearchedByName()
		{
			long owner = Site.Register(Site.NewName("own"));
			string name = Site.NewName("srch");
			long wanted = Site.Register(name);
			string group = Site.NewGroup(owner, "Runners");
			SearchDAL dal = new SearchDAL();

			UserDataCollection found = new UserDataCollection();
			// name.Substring(2).ToUpper() drops the first two letters and changes case, so the
			// name criterion matches part of the name without regard to case.
			Assert.True(dal.SearchUsers(owner.ToString(), group, name.Substring(2).ToUpper(), "an", "", ref found));
			Assert.Equal(1, found.Count);
			Assert.Equal(wanted, found[0].UserID);
			Assert.Equal("Lee", found[0].LastName);

			AddAndInvite(owner, group, wanted);
			found = new UserDataCollection();
			dal.SearchUsers(owner.ToString(), group, name, "", "", ref found);
			// Once the user is added to the group, even the full name finds nothing.
			Assert.Equal(0, found.Count);
		}

		[Fact]
		public void AcceptedMembersAreInvitedToAnEventAndReply()
		{
			long owner = Site.Register(Site.NewName("own"));
			long member = Site.Register(Site.NewName("mem"));
			string group = Site.NewGroup(owner, "Band");
			AddAndInvite(owner, group, member);
			string name = null;
			InvitationDAL dal = new InvitationDAL();
			// Membership is accepted first so that SendEventInvitation reaches the member.
			dal.AcceptMemberShip(member.ToString(), group, ref name);
			string cal = Site.NewCalendar(owner, "Gigs");
			string evt = Site.AddEvent(owner, cal, "Concert", new DateTime(2026, 7, 1, 20, 0, 0), "E", "P");

			Assert.True(dal.SendEventInvitation(owner.ToString(), group, evt));
			InvitationData invitation = InvitationsOf(member)[0];
			Assert.Equal("Invitation to Concert", invitation.InvitationTitle);
			Assert.Equal(evt, invitation.RefId);

			InvitationData reply = new InvitationData();
			reply.InvitationTitle = "Re: Concert";
			reply.SenderId = member.ToString();
			reply.RecieverId = owner.ToString();
			reply.SentDate = DateTime.Now;
			reply.RefId = evt;
			reply.Status = "A";
			reply.Type = "R";
			reply.Description = "I will play";
			// The member's reply goes to the owner and is the owner's first invitation. Its
			// details keep the title, text and sender.
			Assert.True(dal.SendRSVPS_Replay(member.ToString(), ref reply));
			InvitationData received = InvitationsOf(owner)[0];
			InvitationData details = new InvitationData();
			Assert.True(dal.GetInvitationDetails(received.InvitationId, owner.ToString(), details));
			Assert.Equal("Re: Concert", details.InvitationTitle);
			Assert.Equal("I will play", details.Description);
			Assert.Equal(member.ToString(), details.SenderId);
		}
	}
}
