/*
 * Checks event search. Another user finds only the shared event matching a random word, while the
 * owner finds both. Location and category criteria narrow the results, and the admin search
 * ignores sharing.
 */
using System;
using BusinessObjects.Event;
using BusinessObjects.Search;
using DataAccess.Search;
using Xunit;

namespace DataAccess.Tests
{
	public class SearchTests
	{
		[Fact]
		public void UsersFindTheirOwnEventsAndOthersSharedOnes()
		{
			string word = Site.NewName("w");
			long owner = Site.Register(Site.NewName("own"));
			long other = Site.Register(Site.NewName("oth"));
			string cal = Site.NewCalendar(owner, "Club");
			DateTime start = new DateTime(2026, 6, 1, 10, 0, 0);
			Site.AddEvent(owner, cal, word + " private", start, "E", "P");
			EventData shared = Site.NewEventData(owner, cal, word + " shared", start.AddDays(1), "E", "S");
			shared.Location = "Town Hall";
			shared.CategoryId = "3";
			Site.AddEvent(shared);

			SearchDAL dal = new SearchDAL();
			SearchDataCollection found = new SearchDataCollection();
			Assert.True(dal.GetSearchResult(other.ToString(), "", "", word, "", "0", ref found));
			Assert.Equal(1, found.Count);
			Assert.Equal(word + " shared", found[0].EventTitle);
			Assert.Equal("Club", found[0].CalendarName);
			Assert.Equal("0", found[0].CommentCount);

			found = new SearchDataCollection();
			// The word is upper-cased, yet both titles still match, so the title match ignores
			// case.
			dal.GetSearchResult(owner.ToString(), "", "", word.ToUpper(), "", "0", ref found);
			Assert.Equal(2, found.Count);
			found = new SearchDataCollection();
			// "town" matches "Town Hall", set only on the shared event, again regardless of case.
			dal.GetSearchResult(owner.ToString(), "", "", word, "town", "0", ref found);
			Assert.Equal(1, found.Count);
			found = new SearchDataCollection();
			// Neither event has category 4, so nothing is found. Passing "0" returned events with
			// categories 0 and 3, so it does not restrict by category.
			dal.GetSearchResult(owner.ToString(), "", "", word, "", "4", ref found);
			Assert.Equal(0, found.Count);

			found = new SearchDataCollection();
			// The admin search returns both the private and the shared event.
			Assert.True(dal.GetSearchResultForAdmin("", "Club", word, "", "0", ref found));
			Assert.Equal(2, found.Count);
		}
	}
}
