/*
 * Tests tagging an email address into a group and accepting that tag. The group's owner tags the
 * address, and the tag is stored as not yet valid. The tagged person then accepts by supplying
 * username and password. Accepting marks the tag valid and adds the person to the group. When
 * someone other than the owner tags, the call still returns true, but nothing is stored.
 */
using System;
using BusinessObjects.TagData;
using BusinessObjects.Users;
using DataAccess.Calendar;
using DataAccess.Group;
using Xunit;

namespace DataAccess.Tests
{
	public class TagTests
	{
		/// <summary>
		/// Fails the calling test if the lookup itself reports failure, so callers can rely on the
		/// returned collection.
		/// </summary>
		private static TagDataCollection TagsOf(long ownerId, string groupId)
		{
			TagDataCollection tags = new TagDataCollection();
			Assert.True(new TagDAL().GetTaggedUsersByGroupId(ownerId.ToString(), groupId, ref tags));
			return tags;
		}

		[Fact]
		public void TaggedPersonAcceptsTheMembershipByLoggingIn()
		{
			long owner = Site.Register(Site.NewName("own"));
			string group = Site.NewGroup(owner, "Neighbours");
			string name = Site.NewName("tag");
			long tagged = Site.Register(name);
			TagDAL dal = new TagDAL();

			TagData tag = new TagData();
			tag.TaggedBy = owner.ToString();
			tag.TaggedDate = DateTime.Now;
			tag.EmailId = name + "@example.com";
			tag.GroupId = group;
			string groupName = null;
			Assert.True(dal.TagUser(tag, ref groupName));
			Assert.Equal("Neighbours", groupName);
			Assert.True(long.Parse(tag.TagId) > 0);
			TagDataCollection tags = TagsOf(owner, group);
			Assert.Equal(1, tags.Count);
			Assert.Equal(tag.EmailId, tags[0].EmailId);
			Assert.False(tags[0].IsValid);

			tag.UserName = name;
			tag.Password = "wrong";
			// Starts at 9 so the first assertion proves the call overwrote it.
			int status = 9;
			// Expected codes: 0 for a wrong password, 1 on the first correct acceptance, -1 when
			// repeated.
			Assert.True(dal.CheckAndAcceptMembership(ref tag, ref status));
			Assert.Equal(0, status);
			tag.Password = "secret";
			Assert.True(dal.CheckAndAcceptMembership(ref tag, ref status));
			Assert.Equal(1, status);
			Assert.True(dal.CheckAndAcceptMembership(ref tag, ref status));
			Assert.Equal(-1, status);

			Assert.True(TagsOf(owner, group)[0].IsValid);
			UserDataCollection members = new UserDataCollection();
			new GroupDAL().GetUsersByGroupId(owner.ToString(), group, ref members);
			Assert.Equal(tagged, members[0].UserID);
			Assert.True(members[0].IsValid);
		}

		[Fact]
		public void OnlyTheOwnerTagsForAGroup()
		{
			long owner = Site.Register(Site.NewName("own"));
			long other = Site.Register(Site.NewName("oth"));
			string group = Site.NewGroup(owner, "Private");
			TagData tag = new TagData();
			tag.TaggedBy = other.ToString();
			tag.TaggedDate = DateTime.Now;
			tag.EmailId = "someone@example.com";
			tag.GroupId = group;
			string groupName = null;
			Assert.True(new TagDAL().TagUser(tag, ref groupName));
			// Refusal shows only as an empty TagId and an unset groupName.
			Assert.Equal("", tag.TagId);
			Assert.Null(groupName);
			Assert.Equal(0, TagsOf(owner, group).Count);
		}
	}
}
