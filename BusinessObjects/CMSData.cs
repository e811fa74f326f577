namespace BusinessObjects.CMSData
{
	/// <summary>
	/// One CMS page, with the OLE DB connection string to reach it.
	/// </summary>
	public class CMSData
	{
		#region private members
		private string conStr;
		private string pageName;
		private string pageId;
		private string pageData;
		#endregion

		#region public properties
		public string ConStr
		{
			get { return conStr; }
			set { conStr = value; }
		}

		public string PageName
		{
			get { return pageName; }
			set { pageName = value; }
		}

		public string PageId
		{
			get { return pageId; }
			set { pageId = value; }
		}

		public string pdata
		{
			get { return pageData; }
			set { pageData = value; }
		}
		#endregion
	}
}
