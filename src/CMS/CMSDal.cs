/*
 * Reads and writes page content in the tblcms table over OLE DB. The caller sets ConStr and
 * PageName on a CMSData object and calls getPageID to fill PageId. It then calls getCMS to load
 * pdata or updateCMS to store it, and both of those read PageId. Each method opens and closes its
 * own connection and returns false on an OleDbException; other exceptions reach the caller.
 */
using System.Data.SqlClient;
using System.Data.OleDb;
namespace DataAccess.CMS
{
	public class CMSDal
	{
		public CMSDal()
		{
		}
		/************  To Get the Page ID *************/
		public bool  getPageID( BusinessObjects.CMSData.CMSData myData)
		{
			string conStr;
			string pageName;
			conStr   = myData.ConStr;
			pageName = myData.PageName ;

			OleDbConnection myConnection = new OleDbConnection(conStr);
			try
			{
				myConnection.Open();
				OleDbCommand myCommand         = new OleDbCommand();
				myCommand.Connection           = myConnection;
				myCommand.CommandText          = "Select pgId from tblcms where pgname=?";
				// OLE DB matches parameters by position, not by name. If several rows share the
				// page name, PageId ends at the last one read. With no match PageId keeps its old
				// value and true is still returned.
				myCommand.Parameters.AddWithValue("?", pageName.ToString());
				OleDbDataReader dr             = myCommand.ExecuteReader();	
				while (dr.Read()) 
				{ 
					myData.PageId = dr["pgID"].ToString();
				}
				return true;
			}
			catch ( OleDbException ex1 )
			{
				return false;
			}
			finally
			{
				myConnection.Close();
				myConnection = null;
			}
		}


		/*Reading the Data*/
		public bool  getCMS( BusinessObjects.CMSData.CMSData myData)
		{
			string conStr;
			string pageID;
			conStr   = myData.ConStr;
			pageID   = myData.PageId  ;

			OleDbConnection myConnection = new OleDbConnection(conStr);
			try
			{
				myConnection.Open();
				OleDbCommand myCommand         = new OleDbCommand();
				myCommand.Connection           = myConnection;
				myCommand.CommandText          = "Select pgData from tblcms where pgID=?";
				// With no row for this id, pdata keeps its previous value and the method still
				// returns true.
				myCommand.Parameters.AddWithValue("?", pageID.ToString());
				OleDbDataReader dr             = myCommand.ExecuteReader();	
				while (dr.Read()) 
				{ 
					myData.pdata = dr["pgData"].ToString();
				}
				return true;
			}
			catch ( OleDbException ex1 )
			{
				return false;
			}
			finally
			{
				myConnection.Close();
				myConnection = null;
			}
		}

		/*Update the Data*/
		public bool  updateCMS( BusinessObjects.CMSData.CMSData myData)
		{
			string conStr;
			string pageID;
			conStr   = myData.ConStr;
			pageID   = myData.PageId ;

			OleDbConnection myConnection = new OleDbConnection(conStr);
			try
			{
				myConnection.Open();
				OleDbCommand myCommand  = new OleDbCommand();
				myCommand.Connection    = myConnection;
				myCommand.CommandText   = "Update tblcms set pgdata=? where pgID=?";
				// The values must be added in the order of the question marks in the SQL: page
				// body first, then id.
				myCommand.Parameters.AddWithValue("?", myData.pdata.ToString());
				myCommand.Parameters.AddWithValue("?", pageID.ToString());
				// False when no row has this id.
				int retVal              = myCommand.ExecuteNonQuery();		
				if(retVal >0)
					return true;
				else
					return false;

			}
			catch ( OleDbException ex1 )
			{
				return false;
			}
			finally
			{
				myConnection.Close();
				myConnection = null;
			}
		}

	}
}
