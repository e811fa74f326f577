/*
 * Reads and writes holiday rows through stored procedures, with the object's properties acting
 * both as inputs and as the place results land. A caller sets UserId, HolidayId, CalendarId and
 * the holiday fields, then calls one method. Each method builds its own SqlConnection from the
 * SqlConString app setting, runs its procedure through SqlHelper (once per calendar for inserts)
 * and closes the connection in finally. Outcomes come back through the bool return, the DBResult
 * text and RecAffected, and exceptions raised while a procedure runs are caught rather than passed
 * up.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace DataAccess.Calendar
{
	public class HolidayDALClass
	{
		#region private members
		private long userId;
		private long holidayId;
		/// <summary>
		/// Calendars a holiday applies to. InsertHoliday writes one row per element, while
		/// DeleteHoliday and UpdateHoliday use only element 0, so it must hold at least one id
		/// before those calls.
		/// </summary>
		private long[] calendarId;
		private DateTime holidayDate;
		private string description;
		/// <summary>
		/// Status text set by the methods, such as HolidayInserted or HolidayDeletionFailed;
		/// FetchAllHoliday puts the full exception text here on failure.
		/// </summary>
		private string dbResult;
		/// <summary>
		/// Row count reported by the most recent ExecuteNonQuery; each write method resets it to 0
		/// before running.
		/// </summary>
		private int recAffected;
		private string title;
		#endregion

		#region public properties
		public long UserId{
			get{
				return userId;
			}
			set{
				userId = value;
			}
		}

		public long HolidayId{
			get{
				return holidayId;
			}
			set{
				holidayId = value;
			}
		}

		public long[] CalendarId{
			get{
				return calendarId;
			}
			set{
				calendarId= value;
			}
		}

		public DateTime HolidayDate{
			get{
				return holidayDate;

			}
			set{
				holidayDate = value;
			}
		}

		public string Description{
			get{
				return description;

			}
			set{
				description = value;
			}
		}

		public string DBResult{
			get{
				return dbResult;

			}
			set{
				dbResult = value;
			}
		}

		public int RecAffected{
			get{
				return recAffected;
			}
			set{
				recAffected=value;
			}
		}

		public String Title{
			get{
				return title;
			}
			set{
				title = value;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// This method fetches all the Holidays based upon the UserId</summary>
		/// <returns>a bool value as either true or false as per the stored procedure
		/// execution</returns>
		public bool FetchAllHoliday(ref DataSet ds)
		{
			
			SqlConnection SqlConn =  new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			SqlParameter param1 = new SqlParameter("@UserId",SqlDbType.BigInt);

			param1.Value = UserId;
			SqlParameter[] arParams = {param1};
			try
			{
				// On success the caller's DataSet reference is replaced with the procedure's
				// result; on failure it keeps whatever it held before.
				ds = SqlHelper.ExecuteDataset(SqlConn,CommandType.StoredProcedure,"spHolidaySelectAll",arParams);
				return true;
			}
			catch (Exception ex)
			{
				this.dbResult = "NoRecords";
				// This assignment is the one that remains, so callers see the exception's full
				// text rather than NoRecords.
				dbResult = ex.ToString();
				SqlConn.Close();
				return false;
			}
			finally
			{
				SqlConn.Close();
			}
		}

		/// <summary>
		/// This method fetches a single holiday entry based on the HolidayId
		/// stored procedure
		/// </summary>
		/// <returns>a bool value as either true or false as per the stored procedure
		/// execution</returns>
		public bool GetSingleHoliday()
		{
			
			SqlConnection SqlConn =  new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			SqlDataReader dr = null;

			//initialize parameters
			SqlParameter[] param= new SqlParameter[2];
			try
			{
				param[0]= new SqlParameter("@UserId",SqlDbType.BigInt);
				param[0].Value=UserId;

				param[1]= new SqlParameter("@HolidayId",SqlDbType.BigInt);
				param[1].Value=HolidayId;
				
				dr = SqlHelper.ExecuteReader(SqlConn, CommandType.StoredProcedure,"spHolidaySelectSingle",param);
				// Each row overwrites the properties, so if several rows come back the last one
				// wins. With no rows nothing changes and the method still returns true. Columns
				// are read by position: id, date, description, title, calendar id.
				while(dr.Read()== true) 
				{
					HolidayId = dr.GetInt64(0);
					this.holidayDate = dr.GetDateTime(1);
					this.description = dr.GetString(2);
					this.title = dr.GetString(3);
					// CalendarId becomes a one-element array, which DeleteHoliday and
					// UpdateHoliday then read as element 0.
					CalendarId = new long[] { dr.GetInt64(4) };
				}
				dr.Close();
				dr = null;
				
			}
			catch (Exception)
			{
				if(dr != null)
					dr.Close();
				SqlConn.Close();
				dbResult = "NoRecords";
				return false;
			}
			finally
			{
				SqlConn.Close();
			}
			return true;
  
		}

		/// <summary>
		/// This method inserts a holiday into each of the given calendars
		/// </summary>
		public void InsertHoliday()
		{
			SqlConnection SqlConn =  new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			SqlParameter[] param= new SqlParameter[4];

			this.recAffected = 0;
			try
			{
				// One spHolidayInsert call per calendar, each with the same date, description and
				// title; for example, CalendarId {3, 7} gives two calls. If a call throws, later
				// calendars are skipped and earlier rows stay written, since no transaction is
				// opened here.
				for (int i=0;i<CalendarId.Length;i++)
				{
					//initialize parameters
					param[0]= new SqlParameter("@HolidayDate",SqlDbType.DateTime);
					param[0].Value=this.holidayDate;

					param[1]= new SqlParameter("@Description",SqlDbType.NVarChar);
					param[1].Value=this.description;
					
					param[2]= new SqlParameter("@Title",SqlDbType.NVarChar);
					param[2].Value=this.title;

					param[3]= new SqlParameter("@Calendarid",SqlDbType.BigInt);
					param[3].Value=this.CalendarId[i];
					
					// RecAffected keeps only the last call's count, not a total across calendars.
					this.recAffected = SqlHelper.ExecuteNonQuery(SqlConn,CommandType.StoredProcedure,"spHolidayInsert",param);
					DBResult = "HolidayInserted";
				}
			}
			catch(Exception ex)
			{
				DBResult = "HolidayInsertionFailed";
				SqlConn.Close();
			}
			finally
			{
				SqlConn.Close();
			}
        
		}

		/// <summary>
		/// This method deletes a holiday from the database
		/// </summary>
		public void DeleteHoliday()
		{
			
			SqlConnection SqlConn =  new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);

			//initialize parameters
			SqlParameter[] param= new SqlParameter[2];
			this.recAffected = 0;
			try
			{
				param[0]= new SqlParameter("@HolidayId",SqlDbType.BigInt);
				param[0].Value=this.HolidayId;

				// Deletion should occur only in the specified calender not accross all the calenders!!!
				param[1] = new SqlParameter("@CalendarId",SqlDbType.BigInt);
				// A null or empty CalendarId throws here, and the catch turns that into
				// HolidayDeletionFailed.
				param[1].Value=this.CalendarId[0];
				
				this.recAffected = SqlHelper.ExecuteNonQuery(SqlConn,CommandType.StoredProcedure,"spHolidayDelete",param);
				DBResult = "HolidayDeleted";
			}
			catch(Exception ex)
			{
				DBResult = "HolidayDeletionFailed";
				SqlConn.Close();
			}
			finally
			{
				SqlConn.Close();
			}
        
		}

		/// <summary>
		/// This method updates a holiday in the database
		/// </summary>
		public void UpdateHoliday()
		{

			SqlConnection SqlConn =  new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			SqlParameter[] param= new SqlParameter[5];
			this.recAffected = 0;
			try
			{
				//initialize parameters
				param[0]= new SqlParameter("@HolidayId",SqlDbType.BigInt);
				param[0].Value=this.HolidayId;
				param[1]= new SqlParameter("@HolidayDate",SqlDbType.DateTime);
				param[1].Value=this.HolidayDate;

				// The sizes 100 and 50 set the parameter lengths; SqlClient cuts longer input
				// strings to these lengths.
				param[2]= new SqlParameter("@Description",SqlDbType.NVarChar,100);
				param[2].Value=this.Description;
					
				param[3]= new SqlParameter("@Title",SqlDbType.NVarChar, 50);
				param[3].Value=this.Title;

				param[4]= new SqlParameter("@CalendarId",SqlDbType.NVarChar,50);
				param[4].Value=CalendarId[0];
					

				// Success is recorded only through DBResult and RecAffected, and a count of zero
				// still reports HolidayUpdated.
				this.recAffected = SqlHelper.ExecuteNonQuery(SqlConn,CommandType.StoredProcedure,"spHolidayUpdate",param);
				dbResult = "HolidayUpdated";
			}
			catch(Exception ex)
			{
				dbResult = "HolidayUpdationFailed";
				SqlConn.Close();
			}
			finally
			{
				SqlConn.Close();
			}
		}

		#endregion
	}
}
