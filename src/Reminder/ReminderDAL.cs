/*
 * Reads reminder rows for a date range from SQL Server and records when an event's reminder was
 * sent, through numbered procedures of spReminderManagement. The two read methods bind the same 13
 * result columns in the same order into ReminderData objects appended to the caller's collection.
 * Procedure 6 differs from procedure 5 only by also taking a user id. Each method opens a
 * connection from the SqlConString app setting, closes it in finally and turns an exception in its
 * try block into false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;


using BusinessObjects.Users;
using BusinessObjects.Event;
using Microsoft.ApplicationBlocks.Data;

namespace DataAccess.Reminder
{
	public class ReminderDAL
	{
		public ReminderDAL()
		{
		}

		public bool GetReminderForPeriod(DateTime startDate,DateTime endDate, ref ReminderDataCollection objRmdDataColl)
		{
			SqlParameter[] SqlParam = new SqlParameter[2];
			SqlParam[0] = new SqlParameter("@FirstDate", SqlDbType.DateTime);
			SqlParam[0].Value = startDate;

			SqlParam[1] = new SqlParameter("@LastDate", SqlDbType.DateTime);
			SqlParam[1].Value = endDate;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				myConnection.Open();
				SqlDataReader rdr = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spReminderManagement;5", SqlParam);
				ReminderData objRmdData ;
				// A NULL in any of the 13 columns makes its Get call throw, which returns false
				// and leaves the rows already added in the collection. The bigint event id is
				// stored as text.
				while(rdr.Read())
				{
					objRmdData = new ReminderData();
					objRmdData.UserName	= rdr.GetString(0);
					objRmdData.Mobile1 = rdr.GetString(1);
					objRmdData.CalendarName = rdr.GetString(2);
					objRmdData.EventId = rdr.GetInt64(3).ToString();
					objRmdData.EventTitle = rdr.GetString(4);
					objRmdData.EventType = rdr.GetString(5);
					objRmdData.StartDate = rdr.GetDateTime(6);
					objRmdData.EndDate = rdr.GetDateTime(7);
					objRmdData.ReminderMode = rdr.GetString(8);
					objRmdData.Description = rdr.GetString(9);
					objRmdData.EmailId = rdr.GetString(10);
					objRmdData.Location = rdr.GetString(11);
					objRmdData.RecurringMode = rdr.GetString(12);

					objRmdDataColl.Add(objRmdData);
				}
				
				rdr.Close();
				rdr=null;
				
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

		public bool GetReminderForPeriodWithUserId(string userId, DateTime startDate,DateTime endDate, ref ReminderDataCollection objRmdDataColl)
		{
			SqlParameter[] SqlParam = new SqlParameter[3];
			SqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
			// userId is a string sent as bigint and converted when the command runs; non-numeric
			// text throws and yields false.
			SqlParam[0].Value = userId;

			SqlParam[1] = new SqlParameter("@FirstDate", SqlDbType.DateTime);
			SqlParam[1].Value = startDate;

			SqlParam[2] = new SqlParameter("@LastDate", SqlDbType.DateTime);
			SqlParam[2].Value = endDate;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				myConnection.Open();
				SqlDataReader rdr = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spReminderManagement;6", SqlParam);
				ReminderData objRmdData ;
				while(rdr.Read())
				{
					objRmdData = new ReminderData();
					objRmdData.UserName	= rdr.GetString(0);
					objRmdData.Mobile1 = rdr.GetString(1);
					objRmdData.CalendarName = rdr.GetString(2);
					objRmdData.EventId = rdr.GetInt64(3).ToString();
					objRmdData.EventTitle = rdr.GetString(4);
					objRmdData.EventType = rdr.GetString(5);
					objRmdData.StartDate = rdr.GetDateTime(6);
					objRmdData.EndDate = rdr.GetDateTime(7);
					objRmdData.ReminderMode = rdr.GetString(8);
					objRmdData.Description = rdr.GetString(9);
					objRmdData.EmailId = rdr.GetString(10);
					objRmdData.Location = rdr.GetString(11);
					// This mapping must stay in step with GetReminderForPeriod, since both fill
					// the same fields from the same column positions.
					objRmdData.RecurringMode = rdr.GetString(12);

					objRmdDataColl.Add(objRmdData);
				}
				
				rdr.Close();
				rdr=null;
				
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


		public bool UpdateReminderStatus(string eventId,DateTime SendDate)
		{
			SqlParameter[] SqlParam = new SqlParameter[2];
			SqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
			SqlParam[0].Value = eventId;

			SqlParam[1] = new SqlParameter("@SendDate", SqlDbType.DateTime);
			SqlParam[1].Value = SendDate;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try
			{
				myConnection.Open();
				// The affected row count is ignored, so true comes back even when no reminder
				// matches the event id.
				SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spReminderManagement;4", SqlParam);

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
