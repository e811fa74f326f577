/*
 * Runs event and user searches in SQL Server through numbered procedures of spSearchManagment and
 * turns each result row into a SearchData or UserData object. GetSearchResult and
 * GetSearchResultForAdmin send the same name, calendar, title, location and category filters and
 * read the same ten columns. Only GetSearchResult also sends a user id; it calls procedure 1 and
 * the admin version procedure 2. SearchUsers filters users by group and name parts through
 * procedure 3. Each method opens its own connection from the SqlConString app setting, appends to
 * the caller's collection, closes the connection in finally and returns false on an exception in
 * its try block.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

using BusinessObjects.Users;
using BusinessObjects.Calendar;
using BusinessObjects.Search;
using Microsoft.ApplicationBlocks.Data;

namespace DataAccess.Search
{
	public class SearchDAL
	{
		public SearchDAL()
		{
		}

		public bool GetSearchResult(string userId,string userName ,string calendarName, string EventTitle, string location,
										string categoryId, ref SearchDataCollection objSerDataColl)
		{
			SqlParameter[] SqlParam = new SqlParameter[6];
			SqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
			SqlParam[0].Value = userId;

			// Text filters have fixed declared sizes of 50 or 100 characters. The bigint
			// parameters take strings converted when the command runs, so a non-numeric user or
			// category id throws and gives false.
			SqlParam[1] = new SqlParameter("@UserName", SqlDbType.NVarChar,50);
			SqlParam[1].Value = userName;

			SqlParam[2] = new SqlParameter("@CalendarName", SqlDbType.NVarChar,50);
			SqlParam[2].Value = calendarName;

			SqlParam[3] = new SqlParameter("@EventTitle", SqlDbType.NVarChar,100);
			SqlParam[3].Value = EventTitle;

			SqlParam[4] = new SqlParameter("@Location", SqlDbType.NVarChar,50);
			SqlParam[4].Value = location;

			SqlParam[5] = new SqlParameter("@CategoryId", SqlDbType.BigInt);
			SqlParam[5].Value = categoryId;

			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try
			{
				myConnection.Open();
				SqlDataReader rdr = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spSearchManagment;1", SqlParam);
				SearchData objSerData;
				while(rdr.Read())
				{
					// Columns are bound by position, so the procedure's column order must match.
					// The event id is read from a bigint and the comment count from an int, and
					// both are kept as text.
					objSerData = new SearchData();
					objSerData.UserName = rdr.GetString(0);
					objSerData.CalendarName = rdr.GetString(1);
					objSerData.EventId = rdr.GetInt64(2).ToString();
					objSerData.EventTitle = rdr.GetString(3);
					objSerData.StartDate = rdr.GetDateTime(4);
					objSerData.EventType = rdr.GetString(5);
					objSerData.Location = rdr.GetString(6);
					objSerData.EventStatus = rdr.GetString(7);
					objSerData.ShareStatus = rdr.GetString(8);					
					objSerData.CommentCount = rdr.GetInt32(9).ToString();
					objSerDataColl.Add(objSerData);
				}
				// A NULL in any bound column throws in its Get call, ending in false with the rows
				// read so far already in the collection.
				rdr.Close();
				rdr = null;
				
			}
			catch(Exception ex)
			{
				return false;
			}
			finally
			{
				myConnection.Close();
				myConnection = null;
			}
			return true;
		}

		public bool GetSearchResultForAdmin(string userName ,string calendarName, string EventTitle, string location, string categoryId, ref SearchDataCollection objSerDataColl)
		{
			SqlParameter[] SqlParam = new SqlParameter[5];
			SqlParam[0] = new SqlParameter("@UserName", SqlDbType.NVarChar,50);
			SqlParam[0].Value = userName;

			SqlParam[1] = new SqlParameter("@CalendarName", SqlDbType.NVarChar,50);
			SqlParam[1].Value = calendarName;

			SqlParam[2] = new SqlParameter("@EventTitle", SqlDbType.NVarChar,100);
			SqlParam[2].Value = EventTitle;

			SqlParam[3] = new SqlParameter("@Location", SqlDbType.NVarChar,50);
			SqlParam[3].Value = location;

			SqlParam[4] = new SqlParameter("@CategoryId", SqlDbType.BigInt);
			SqlParam[4].Value = categoryId;

			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try
			{
				myConnection.Open();
				SqlDataReader rdr = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spSearchManagment;2", SqlParam);
				SearchData objSerData;
				while(rdr.Read())
				{
					// Same ten-column mapping as GetSearchResult, so a change to either
					// procedure's column list needs both loops updated.
					objSerData = new SearchData();
					objSerData.UserName = rdr.GetString(0);
					objSerData.CalendarName = rdr.GetString(1);
					objSerData.EventId = rdr.GetInt64(2).ToString();
					objSerData.EventTitle = rdr.GetString(3);
					objSerData.StartDate = rdr.GetDateTime(4);
					objSerData.EventType = rdr.GetString(5);
					objSerData.Location = rdr.GetString(6);
					objSerData.EventStatus = rdr.GetString(7);
					objSerData.ShareStatus = rdr.GetString(8);					
					objSerData.CommentCount = rdr.GetInt32(9).ToString();
					objSerDataColl.Add(objSerData);
				}
				rdr.Close();
				rdr = null;
				
			}
			catch(Exception ex)
			{
				return false;
			}
			finally
			{
				myConnection.Close();
				myConnection = null;
			}
			return true;
		}


		public bool SearchUsers(string userId,string groupId,string userName,string firstName,string lastName, ref UserDataCollection objUsrDataColl)
		{
			SqlParameter[] SqlParam = new SqlParameter[5];
			SqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
			SqlParam[0].Value = userId;

			SqlParam[1] = new SqlParameter("@GroupId", SqlDbType.BigInt);
			SqlParam[1].Value = groupId;

			SqlParam[2] = new SqlParameter("@UserName", SqlDbType.NVarChar,50);
			SqlParam[2].Value = userName;

			SqlParam[3] = new SqlParameter("@FirstName", SqlDbType.NVarChar,25);
			SqlParam[3].Value = firstName;

			SqlParam[4] = new SqlParameter("@LastName", SqlDbType.NVarChar,25);
			SqlParam[4].Value = lastName;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try
			{
				myConnection.Open();
				SqlDataReader rdr = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spSearchManagment;3", SqlParam);
				UserData objUserData;
				while(rdr.Read())
				{
					// Only id, user name and first and last name are filled here. GetAllMembers in
					// InvitationDAL also loads phones and email into UserData.
					objUserData = new UserData();
					objUserData.UserID = rdr.GetInt64(0);
					objUserData.UserName = rdr.GetString(1);
					objUserData.FirstName = rdr.GetString(2);
					objUserData.LastName = rdr.GetString(3);
					objUsrDataColl.Add(objUserData);
				}
				rdr.Close();
				rdr = null;

			}
			catch(Exception ex)
			{
				return false;
			}
			finally
			{
				myConnection.Close();
				myConnection = null;
			}
			return true;
		}
	}
}
