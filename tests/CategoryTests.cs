/*
 * Drives one category through its whole life against the database. It is created, found in the
 * full listing, renamed and read back, offered to a newly registered user through the event layer,
 * then deleted. The private Listed helper reloads every category on each call, so the checks
 * before and after deletion see the current rows. Names carry random suffixes from Site.NewName,
 * so repeated runs do not clash.
 */
using BusinessObjects.Event;
using DataAccess.Category;
using DataAccess.Events;
using Xunit;

namespace DataAccess.Tests
{
	public class CategoryTests
	{
		private static bool Listed(string categoryId)
		{
			CategoryDataCollection all = new CategoryDataCollection();
			Assert.True(new CategoryDAL().GetAllCategories(ref all));
			foreach(CategoryData c in all)
				if(c.CategoryId == categoryId)
					return true;
			return false;
		}

		[Fact]
		public void CategoryIsCreatedRenamedOfferedAndDeleted()
		{
			CategoryDAL dal = new CategoryDAL();
			CategoryData created = new CategoryData();
			created.CategoryName = Site.NewName("Sport");
			Assert.True(dal.CreateCategory(ref created, false));
			// CreateCategory fills CategoryId back through the ref argument, and a positive parsed
			// id shows the row was stored.
			Assert.True(long.Parse(created.CategoryId) > 0);
			Assert.True(Listed(created.CategoryId));

			CategoryData renamed = new CategoryData();
			renamed.CategoryId = created.CategoryId;
			renamed.CategoryName = Site.NewName("Games");
			Assert.True(dal.UpdateCategory(ref renamed));
			CategoryData read = new CategoryData();
			read.CategoryId = created.CategoryId;
			Assert.True(dal.GetCategoryById(ref read));
			Assert.Equal(renamed.CategoryName, read.CategoryName);

			CategoryDataCollection offered = new CategoryDataCollection();
			// GetAllCategory takes a user id, so a fresh user is registered only to read the
			// categories offered to users.
			Assert.True(new EventDAL().GetAllCategory(Site.Register(Site.NewName("cat")).ToString(), ref offered));
			bool found = false;
			foreach(CategoryData c in offered)
				found |= c.CategoryName == renamed.CategoryName;
			Assert.True(found);

			bool deleted = false;
			Assert.True(dal.DeleteCategory(created.CategoryId, ref deleted));
			Assert.True(deleted);
			Assert.False(Listed(created.CategoryId));
			// Once the category is deleted, an update of the same id fails. A second
			// DeleteCategory still returns true but leaves deleted false, so the call succeeding
			// and a row being removed are reported apart.
			Assert.False(dal.UpdateCategory(ref renamed));
			Assert.True(dal.DeleteCategory(created.CategoryId, ref deleted));
			Assert.False(deleted);
		}
	}
}
