using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

using Microsoft.ApplicationBlocks.Data;

using BusinessObjects.Holiday;

namespace DataAccess.Holiday
{
	/// <summary>
	/// Data access for accepting memberships and reading holidays. Each method opens its own
	/// connection and always closes it.
	/// </summary>
	public class HolidayDAL
	{
		public HolidayDAL()
		{
		}

		#region Public Method AcceptMemberShip

		/// <summary>
		/// Permits a user to accept a group membership invitation.
		/// </summary>
		/// <param name="userId">Id of the user who wishes to accept the invitation.</param>
		/// <param name="groupId">Id of the group for which the membership is to be accepted.</param>
		/// <param name="groupName">If there is any conflict due to duplicate holidays then this contains the group name.</param>
		/// <returns>Returns a boolean value indicating the success or failure of the operation.</returns>
		public bool AcceptMemberShip(String userId,String groupId, ref String groupName)
		{

			SqlParameter[] param= new SqlParameter[3];

			param[0]= new SqlParameter("@UserId",SqlDbType.BigInt);
			param[0].Value=userId;

			param[1]= new SqlParameter("@GroupId",SqlDbType.BigInt);
			param[1].Value=groupId;

			param[2]= new SqlParameter("@GroupName",SqlDbType.NVarChar,50);
			param[2].Direction=ParameterDirection.Output;

			SqlConnection objconn = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);

			int RecAffected = 0;

			try
			{
				objconn.Open();
				RecAffected =SqlHelper.ExecuteNonQuery(objconn,CommandType.StoredProcedure,"spInvitationManagment;4",param);
				// The row count is used as the success signal. Zero rows means a holiday conflict,
				// and the caller gets groupName from param[2].
				if(RecAffected <1)
				{
					groupName = param[2].Value.ToString();
					return false;
				}
			}
			catch(Exception)
			{
				return false;
			}
			finally
			{
				objconn.Close();
				objconn = null;
			}

			return true;
		}
		#endregion

		#region Public Method GetHolidaysForPeriod

/// <summary>
		/// Retrives all the holiday dates between the specified date range.
		/// </summary>
		/// <param name="userId">The userId of the client requesting the dates.</param>
		/// <param name="calenderId">The ID of the Calender.</param>
		/// <param name="startDate">The start date from which search is to be started.</param>
		/// <param name="endDate">The end date for search.</param>
		/// <param name="objHldDataColl">A collection of HolidayData object containing all the dates fetched as per the search criteria.</param>
		/// <returns>Returns a boolean value indicating the success or failure of the task.</returns>
		public bool GetHolidaysForPeriod(String userId,String calenderId,DateTime startDate,DateTime endDate,ref HolidayDataCollection objHldDataColl)
		{
			SqlParameter[] param= new SqlParameter[4];

			param[0]= new SqlParameter("@UserId",SqlDbType.BigInt);
			param[0].Value=userId;

			param[1]= new SqlParameter("@CalendarId",SqlDbType.BigInt);
			param[1].Value=calenderId;

			param[2]= new SqlParameter("@StartDate",SqlDbType.DateTime);
			param[2].Value=startDate;

			param[3]= new SqlParameter("@EndDate",SqlDbType.DateTime);
			param[3].Value=endDate;

			SqlConnection objconn = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			// The connection is opened outside the try block, so an open failure reaches the
			// caller as an exception.
			objconn.Open();

			try
			{
				SqlDataReader dr=SqlHelper.ExecuteReader(objconn,CommandType.StoredProcedure,"spHolidayManagement;1",param);
				// Rows are added to the caller's collection without clearing it. An empty range
				// returns true with nothing added.
				while(dr.Read())
				{
					HolidayData objHldData = new HolidayData();

					objHldData.HolidayId = dr.GetInt64(0);
					objHldData.Title = dr.GetString(1);
					objHldData.HolidayDate = dr.GetDateTime(2);

					objHldDataColl.Add(objHldData);
				}
				dr.Close();
				dr = null;
			}
			catch(Exception)
			{
				return false;
			}
			finally
			{
				objconn.Close();
				objconn = null;
			}

			return true;
		}
		#endregion
	}
}
