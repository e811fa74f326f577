using System;
using System.Configuration ;
using System.Data ;
using System.Data.SqlClient ;
using Microsoft.ApplicationBlocks.Data ;
using BusinessObjects.Comment;

namespace DataAccess.Comment
{
	/// <summary>
	/// Comment data access using the numbered CommentManagement procedures, with the same open,
	/// run, close-in-finally pattern and the same false-on-exception behaviour.
	/// </summary>
	public class CommentDAL
	{
		public CommentDAL()
		{

		}

		//Implementation of Method GetAllCommentsById , the comment retrieved will be the 
		//one which can be viewed by the current user(security is in place)
		public bool GetAllCommentsById(string eventId,string userId,ref CommentDataCollection objCmtDataColl)
		{
			//Create paremeter array
			SqlParameter[] parms = new SqlParameter[2];
			parms[0] = new SqlParameter("@EventId",SqlDbType.BigInt);
			parms[0].Value = eventId;

			parms[1] = new SqlParameter("@userId",SqlDbType.BigInt);
			parms[1].Value = userId;

            
			//Create connection objecy
			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				//Open the connection
				con.Open();
				// Create a data reader, and execute the stored proceedure, that return all the content
				SqlDataReader reader = SqlHelper.ExecuteReader(con,CommandType.StoredProcedure,"CommentManagement;1",parms);
				// Loop through and copy each databse row into a Database Data class 
				while (reader.Read())
				{
					CommentData cmtData = new CommentData();

					cmtData.CommentId = reader.GetInt64(0).ToString();
					cmtData.EventId = reader.GetInt64(1).ToString();
					cmtData.UserId = reader.GetInt64(2).ToString();
					cmtData.FullName = reader.GetString(3);
					cmtData.Description = reader.GetString(4);
					cmtData.PostDate = reader.GetDateTime(5);
					
					objCmtDataColl.Add(cmtData);
				}
				reader.Close();
				reader = null;
			}
			catch(Exception ex)
			{
				return false ;
			}
			finally 
			{
				//Close the connection object
				con.Close();
				con = null;
			}
			return true;
		}

		//Implementation of Method GetAllCommentForAdmin, we retrieved all the comment
		//here for admin task, to ensure administration can delete inappropiate comment
		public bool GetAllCommentsForAdmin(string eventId,ref CommentDataCollection objCmtDataColl)
		{
			//Create parameter array
			SqlParameter[] parms = new SqlParameter[1];
			parms[0] = new SqlParameter("@EventId",SqlDbType.BigInt);
			parms[0].Value = eventId;

			//Create connection objecy
			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				//Open the connection
				con.Open();
				// Create a data reader, and execute the stored proceedure, that return all the content
				SqlDataReader reader = SqlHelper.ExecuteReader(con,CommandType.StoredProcedure,"CommentManagement;3",parms);
				// Loop through and copy each databse row into a Database Data class 
				while (reader.Read())
				{
					CommentData cmtData = new CommentData();

					cmtData.CommentId = reader.GetInt64(0).ToString();
					cmtData.EventId = reader.GetInt64(1).ToString();
					cmtData.UserId = reader.GetInt64(2).ToString();
					cmtData.FullName = reader.GetString(3);
					cmtData.Description = reader.GetString(4);
					cmtData.PostDate = reader.GetDateTime(5);
					
					objCmtDataColl.Add(cmtData);
				}
				reader.Close();
				reader = null;
			}
			catch(Exception ex)
			{
                return false;
			}
			finally
			{
				//Close the connection object
				con.Close();
				con = null;
			}
			return true;
		}

		//Implementation of AddComment
		public bool AddComment(string eventId,string userId,string comment)
		{
			//Create parameter array
			SqlParameter[] parms = new SqlParameter[4];
			parms[0] = new SqlParameter("@EventId",SqlDbType.BigInt);
			parms[0].Value = eventId;

			parms[1] = new SqlParameter("@userId",SqlDbType.BigInt);
			parms[1].Value = userId;

			parms[2] = new SqlParameter("@comment",SqlDbType.NVarChar,200);
			parms[2].Value = comment;

            parms[3] = new SqlParameter("@commentDate", SqlDbType.DateTime);
            // The post time is taken from this server's local clock, not from the database.
            parms[3].Value = DateTime.Now;
            
			//Create connection objecy
			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				//Open the connection
				con.Open();
				//Set return integer variable 
				int returnVar = 0;
				returnVar = SqlHelper.ExecuteNonQuery(con,CommandType.StoredProcedure,"CommentManagement;2",parms);
				// A row count below 1, including -1 under NOCOUNT ON, is treated as a failed
				// insert.
				if(returnVar < 1)
                    return false;
			}
			catch(Exception ex)
			{
                return false;
			}
			finally
			{
				// Destroy the connection object
				con.Close();
				con = null;
			}
			return true;
		}
	}
}
