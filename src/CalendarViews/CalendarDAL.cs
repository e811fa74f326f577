/*
 * Reads and writes calendar records through the numbered procedures of the SQL Server stored
 * procedure group spCalendarManagement, using SqlHelper. Each method opens its own connection from
 * the SqlConString app setting, sends typed SqlParameters taken from a CalendarData object or from
 * id strings, runs one procedure and closes the connection in a finally block. Results come back
 * as a bool: any exception is swallowed and turns into false. Read methods fill the collection or
 * CalendarData object that the caller passes in.
 */
using System;
using System.Data ;
using System.Configuration ;
using System.Data.SqlClient ;
using Microsoft.ApplicationBlocks.Data ;
using BusinessObjects.Calendar;

namespace DataAccess.CalendarViews
{
	public class CalendarDAL
	{
		public CalendarDAL()
		{
		}

		//To create new calendar
		public bool CreateCalender(ref CalendarData ObjCldData)
		{
			// Stays false unless ExecuteNonQuery reports at least one affected row. If the
			// procedure runs with SET NOCOUNT ON, ADO.NET returns -1 and the method reports false
			// even though the insert ran.
			bool status = false;

			//Create parameter array
			SqlParameter[] parms = new SqlParameter[6];
			parms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			parms[0].Value = ObjCldData.UserId;

			// The size of 25 applies to an input parameter, so ADO.NET silently truncates a longer
			// name rather than failing; for example, a 30-character name is stored as its first 25
			// characters.
			parms[1] = new SqlParameter("@CalendarName",SqlDbType.NVarChar,25);
			parms[1].Value = ObjCldData.CalendarName;

			parms[2] = new SqlParameter("@CreatedDate",SqlDbType.DateTime);
			parms[2].Value = ObjCldData.CreatedDate;

			parms[3] = new SqlParameter("@Description",SqlDbType.NVarChar,200);
			parms[3].Value = ObjCldData.Description;

			parms[4] = new SqlParameter("@GroupID",SqlDbType.BigInt);
			parms[4].Value = ObjCldData.GroupId;

			parms[5] = new SqlParameter("@SchemeId",SqlDbType.BigInt);
			parms[5].Value= ObjCldData.PictureSchemeId;

			//Create connection objecy
			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			// Open sits inside try, so a bad connection string or an unreachable server also ends
			// in a false result instead of an exception.
			try
			{
				//Open the connection
				con.Open();
				//Set return integer variable 
				int returnVar = 0;
				returnVar = SqlHelper.ExecuteNonQuery(con,CommandType.StoredProcedure,"spCalendarManagement;1",parms);
				if(returnVar > 0)
					status = true;
			}
			catch(Exception ex)
			{
				// The finally block still runs after this return, so the connection is closed on
				// the failure path too.
				return false;
			}
			finally
			{
				// Destroy the connection object
				con.Close();
				con = null;
			}
			return status;
		}

		//Implementation of Update Calendar method
		public bool UpdateCalendar(ref CalendarData ObjCldData)
		{
			bool status = false;

			//Create parameter array
			SqlParameter[] parms = new SqlParameter[6];
			parms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			parms[0].Value = ObjCldData.UserId;

			parms[1] = new SqlParameter("@CalendarId",SqlDbType.BigInt);
			parms[1].Value = ObjCldData.CalendarId;

			parms[2] = new SqlParameter("@CalendarName",SqlDbType.NVarChar,25);
			parms[2].Value = ObjCldData.CalendarName;

			parms[3] = new SqlParameter("@Description",SqlDbType.NVarChar,200);
			parms[3].Value = ObjCldData.Description;

			parms[4] = new SqlParameter("@GroupId",SqlDbType.NVarChar,200);
			parms[4].Value = ObjCldData.GroupId;

			parms[5] = new SqlParameter("@SchemeId",SqlDbType.Int);
			parms[5].Value= ObjCldData.PictureSchemeId;

            
			//Create connection objecy
			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				//Open the connection
				con.Open();
				//Set return integer variable 
				int returnVar = 0;
				// The ";5" suffix selects numbered procedure 5 within the spCalendarManagement
				// group. Create, read and delete use other numbers of the same group.
				returnVar = SqlHelper.ExecuteNonQuery(con,CommandType.StoredProcedure,"spCalendarManagement;5",parms);
				if(returnVar > 0)
					status = true;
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
			return status;

		}


		//Implementation of Delete Calendar method
		public bool DeleteCalendar(ref CalendarData ObjCldData)
		{
			bool status = false;

			//Create parameter array
			SqlParameter[] parms = new SqlParameter[2];
			parms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			parms[0].Value = ObjCldData.UserId;

			parms[1] = new SqlParameter("@CalendarId",SqlDbType.BigInt);
			parms[1].Value = ObjCldData.CalendarId;

			//Create connection objecy
			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				//Open the connection
				con.Open();
				//Set return integer variable 
				int returnVar = 0;
				// Deletion is keyed on both UserId and CalendarId, so a matching CalendarId under
				// another user affects no rows and the method returns false.
				returnVar = SqlHelper.ExecuteNonQuery(con,CommandType.StoredProcedure,"spCalendarManagement;6",parms);
				
				if(returnVar > 0)
					status = true;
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
			return status;
		}
		//Implementation of function GetCalendersById which will retrieves all calendars created by user
		//along with thier event count
		public bool GetCalendersById(string UserId,ref CalendarDataCollection ObjCldDataColl)
		{
			SqlParameter[] parms = new SqlParameter[1];
			parms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			// The string is converted to BigInt only when the command executes. A non-numeric
			// UserId therefore throws there and the method returns false.
			parms[0].Value = UserId;

			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				con.Open();
				// The reader shares the open connection, and it is closed before the finally block
				// closes the connection.
				SqlDataReader reader = SqlHelper.ExecuteReader(con,CommandType.StoredProcedure,"spCalendarManagement;3",parms);
				// Loop through and copy each databse row into a Database Data class 
				while (reader.Read())
				{
					CalendarData cldData = new CalendarData();
					// Columns are read by position, so the procedure's result must keep this
					// order: id (bigint), name, created date, description, then four int counts. A
					// NULL in any column throws and the method returns false, but rows added
					// before that stay in the caller's collection.
					cldData.CalendarId = reader.GetInt64(0).ToString();
					cldData.CalendarName = reader.GetString(1);
					cldData.CreatedDate = reader.GetDateTime(2);
					cldData.Description=reader.GetString(3);
					cldData.EventCount=reader.GetInt32(4);
                    cldData.AppCount = reader.GetInt32(5);
                    cldData.TaskCount = reader.GetInt32(6);
                    cldData.HolidayCount = reader.GetInt32(7);

					ObjCldDataColl.Add(cldData);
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
				con.Close();
				con = null;
			}
			// Returns true even when the user has no calendars, in which case the collection is
			// left unchanged.
			return true;
		}

		//Implementation of Method GetCalenderDetails
		public bool GetCalenderDetails(ref CalendarData ObjCalData)
		{
			bool status = false;
			SqlParameter[] parms = new SqlParameter[2];
			parms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			parms[0].Value = ObjCalData.UserId;

			parms[1] = new SqlParameter("@CalendarId",SqlDbType.BigInt);
			parms[1].Value = ObjCalData.CalendarId;

			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				con.Open();
				// Procedure 4 fills the caller's own object in place instead of building a new
				// one.
				SqlDataReader reader = SqlHelper.ExecuteReader(con,CommandType.StoredProcedure,"spCalendarManagement;4",parms);
				// Loop through and copy each databse row into a Database Data class 
				while (reader.Read())
				{
					ObjCalData.CalendarId = reader.GetInt64(0).ToString();
					ObjCalData.CalendarName = reader.GetString(1);
					ObjCalData.CreatedDate = reader.GetDateTime(2);
					ObjCalData.Description=reader.GetString(3);
					ObjCalData.GroupId=reader.GetInt64(4).ToString();
					// The scheme id is read as a 32-bit int here and stored as a string, like the
					// other ids.
					ObjCalData.PictureSchemeId=reader.GetInt32(5).ToString();
					// True only when at least one row came back, so an unknown id or a
					// non-matching UserId yields false. If several rows come back, the last row's
					// values win.
					status = true;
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
				con.Close();
				con = null;
			}
			return status;		
		}



		//Implementation of Method which deletes calendar with
		//its events
		public bool EraseCalendar(string userId,string calendarId)
		{
             
            bool status = false;
            
			SqlParameter[] parms = new SqlParameter[2];
			parms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			parms[0].Value = userId;

			parms[1] = new SqlParameter("@CalendarId",SqlDbType.BigInt);
			parms[1].Value = calendarId;

			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				con.Open();
				// The affected-row count is ignored, so success means only that the procedure ran
				// without an exception, even if nothing was erased.
				SqlHelper.ExecuteNonQuery(con,CommandType.StoredProcedure,"spCalendarManagement;7",parms);
				status= true;
			}
			catch(Exception ex)
			{
                return false;
			}
			finally
			{
				con.Close();
				con = null;
			}
			return status;
		}

		public bool GetScheme(string userId,string calendarId,ref string schemeName)
		{
			bool status = false;
			SqlParameter[] parms = new SqlParameter[3];
			parms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			parms[0].Value = userId;

			parms[1] = new SqlParameter("@CalendarId",SqlDbType.BigInt);
			parms[1].Value = calendarId;

			parms[2] = new SqlParameter("@SchemeName",SqlDbType.NVarChar,100);
			// Output parameter: the procedure writes the scheme name, which is readable only after
			// execution.
			parms[2].Direction=ParameterDirection.Output;

			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				con.Open();
				SqlHelper.ExecuteNonQuery(con,CommandType.StoredProcedure,"spCalendarManagement;8",parms);
				status = true;

				// If the procedure leaves the output parameter NULL, Value is DBNull and ToString
				// yields an empty string, while status is still true.
				schemeName = parms[2].Value.ToString();

			}
			catch(Exception ex)
			{
                return false;
			}
			finally
			{
				con.Close();
				con = null;
			}
			return status;
		}


        //Implementation of Method which returns all picture schemes
        public bool GetAllPictureScheme(ref SchemeDataCollection objSchDataColl)
        {
            bool status = false;

            SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
            
            try
            {
                con.Open();
                // This overload takes no parameters. Status becomes true as soon as the reader is
                // obtained, so an empty scheme list still returns true.
                SqlDataReader reader = SqlHelper.ExecuteReader(con, CommandType.StoredProcedure, "spCalendarManagement;9");
                status = true;

                SchemeData schData;
                while (reader.Read())
                {
                    schData = new SchemeData();
                    // Read failures inside the loop return false even though status was already
                    // set, because the catch returns directly.
                    schData.SchemeId = reader.GetInt32(0).ToString();
                    schData.SchemeName = reader.GetString(1);
                    objSchDataColl.Add(schData);
                }

                reader.Close();
                reader = null;
            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                con.Close();
                con = null;
            }
            return status;
        }

		//Retrieves all calendars of all users 
		public bool GetAllCalendars(ref CalendarDataCollection ObjCalDataColl)
		{
			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				con.Open();
				// Procedure 10 is not filtered by user. Its columns 4 to 6 add the group name,
				// owner id and owner name, which the per-user read does not set.
				SqlDataReader reader = SqlHelper.ExecuteReader(con,CommandType.StoredProcedure,"spCalendarManagement;10");
				// Loop through and copy each databse row into a Busienss Data class 
				while (reader.Read())
				{
					CalendarData cldData = new CalendarData();

					cldData.CalendarId = reader.GetInt64(0).ToString();
					cldData.CalendarName = reader.GetString(1);
					cldData.CreatedDate = reader.GetDateTime(2);
					cldData.Description=reader.GetString(3);
					cldData.GroupName=reader.GetString(4);
					cldData.UserId=reader.GetInt64(5).ToString();
					cldData.UserName=reader.GetString(6);

					ObjCalDataColl.Add(cldData);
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
				con.Close();
				con = null;
			}
			// As in the per-user read, zero rows still count as success.
			return true;
		}
    }
}
