/*
 * Handles invitations in SQL Server through numbered procedures of spInvitationManagment, plus
 * spGroupManagment;12 for a group's members. Every method takes its connection from the
 * SqlConString app setting, runs procedures through SqlHelper and closes the connection in
 * finally. Exceptions caught in the try block become false. Read methods append rows to a
 * collection the caller passes in or fill one object in place. Write methods return false when the
 * procedure reports no affected row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Configuration;


using BusinessObjects.Invitation;
using BusinessObjects.Users;
using BusinessObjects.Event;
using Microsoft.ApplicationBlocks.Data;

namespace DataAccess.Invitation
{
	public class InvitationDAL
	{
		public InvitationDAL()
		{
		}

		public bool UpdateInvitation(string invitationId,string recieverId,string groupId,string action)
		{
			SqlParameter[] SqlParam = new SqlParameter[4];
			SqlParam[0] = new SqlParameter("@invitationId", SqlDbType.BigInt);
			SqlParam[0].Value = invitationId;

			SqlParam[1] = new SqlParameter("@Userid", SqlDbType.BigInt);
			SqlParam[1].Value = recieverId;

			SqlParam[2] = new SqlParameter("@Groupid", SqlDbType.BigInt);
			SqlParam[2].Value = groupId;

			// The status parameter is one character wide. A result of fewer than one affected row
			// below counts as failure.
			SqlParam[3] = new SqlParameter("@Status", SqlDbType.NVarChar,1);
			SqlParam[3].Value = action;
			
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			int retValue = 0;
			try
			{
				myConnection.Open();
				retValue = SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spInvitationManagment;3", SqlParam);
				if(retValue<1)return false;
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
		public bool getAllInvitatons(string UserId,ref InvitationDataCollection objInvDataColl)
		{
			SqlParameter[] SqlParam = new SqlParameter[1];
			SqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
			SqlParam[0].Value = UserId;

			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				myConnection.Open();
				SqlDataReader rdr = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spInvitationManagment;1", SqlParam);
				InvitationData objInvData ;
				// Each row becomes a new InvitationData appended to the caller's collection, with
				// bigint ids kept as strings. A NULL in a read column throws, giving false, and
				// the rows already added stay in the collection.
				while(rdr.Read())
				{
					objInvData = new InvitationData();
					objInvData.InvitationId	= rdr.GetInt64(0).ToString();
					objInvData.InvitationTitle= rdr.GetString(1);
					objInvData.SenderId = rdr.GetInt64(2).ToString();
					objInvData.SenderName = rdr.GetString(3);
					objInvData.SentDate = rdr.GetDateTime(4);
					objInvData.Status = rdr.GetString(5);
					objInvData.RefId = rdr.GetInt64(6).ToString();
					objInvDataColl.Add(objInvData);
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

		public bool GetInvitationDetails(string invitationId, string recieverId,InvitationData objInvData)
		{
			// flg turns true only when at least one row comes back, so false means either no match
			// or an exception. With several rows the last one wins, because the same object is
			// overwritten.
			bool flg = false;

			SqlParameter[] SqlParam = new SqlParameter[2];
			SqlParam[0] = new SqlParameter("@invitationId", SqlDbType.BigInt);
			SqlParam[0].Value = invitationId;

			SqlParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
			SqlParam[1].Value = recieverId;

			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				myConnection.Open();
				SqlDataReader rdr = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spInvitationManagment;2", SqlParam);
			
				while(rdr.Read())
				{
					objInvData.InvitationId	= rdr.GetInt64(0).ToString();
					objInvData.InvitationTitle= rdr.GetString(1);
					objInvData.SenderId = rdr.GetInt64(2).ToString();
					objInvData.SenderName = rdr.GetString(3);
					objInvData.SentDate = rdr.GetDateTime(4);
					objInvData.Status = rdr.GetString(5);
					objInvData.RefId = rdr.GetInt64(6).ToString();
					// Columns 7 and 8 are read here but not in getAllInvitatons, so procedure 2
					// must return these two extra columns after the same first seven.
					objInvData.Type = rdr.GetString(7);
					objInvData.Description = rdr.GetString(8);
					flg = true;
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
			return flg;
		}

		public bool AcceptMemberShip(string userId,string groupId,ref string groupName)
		{
			SqlParameter[] SqlParam = new SqlParameter[3];
			SqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
			SqlParam[0].Value = userId;

			SqlParam[1] = new SqlParameter("@GroupId", SqlDbType.BigInt);
			SqlParam[1].Value = groupId;

			SqlParam[2] = new SqlParameter("@GroupName", SqlDbType.NVarChar,50);
			SqlParam[2].Direction = ParameterDirection.Output;

			
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			int retValue = 0;
			try
			{
				myConnection.Open();
				retValue= SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spInvitationManagment;4", SqlParam);
				// On zero affected rows the method returns false and groupName keeps whatever the
				// caller passed in.
				if(retValue>0)groupName = SqlParam[2].Value.ToString();
				else return false;
				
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

		public bool SendEventInvitation(string userId,string groupid, string  eventId)
		{

			int i = 0;

			SqlParameter[] SqlParam = new SqlParameter[2];
			SqlParam[0] = new SqlParameter("@userId", SqlDbType.BigInt);
			SqlParam[0].Value = userId;

			SqlParam[1] = new SqlParameter("@groupid", SqlDbType.BigInt);
			SqlParam[1].Value = groupid;

				
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			// The connection opens before the try block, so a failure to open reaches the caller
			// as an exception rather than false.
			myConnection.Open();
			SqlDataReader rdr;
			try
			{
				// Same member procedure and parameters as GetAllMembers, but only column 0, the
				// member id, is kept.
				rdr = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spGroupManagment;12",SqlParam);
				// A new four-slot array replaces the one just used. Slots 0 and 1 carry the user
				// and event and stay the same for every invitation in the loop.
				SqlParam = new SqlParameter[4];
				SqlParam[0] = new SqlParameter("@userId", SqlDbType.BigInt);
				SqlParam[0].Value = userId;
				SqlParam[1] = new SqlParameter("@eventid", SqlDbType.BigInt);
				SqlParam[1].Value = eventId;
				int res = 0;
				ArrayList arlValues = new ArrayList();
				// All ids are collected and the reader closed before the loop sends inserts over
				// this same connection, which the open reader would otherwise still occupy.
				while(rdr.Read())
				{
					arlValues.Add(rdr.GetInt64(0));				
				}
				rdr.Close();
				rdr=null;
				// Sends one invitation per member, each stamped with the current local time. The
				// loop stops and returns false at the first insert that affects no row, and
				// earlier invitations stay, since no transaction wraps them. A group with no
				// members returns true and sends nothing.
				for(i= 0;i<arlValues.Count;i++)				
				{					
					SqlParam[2] = new SqlParameter("@RecieverId", SqlDbType.BigInt);
					SqlParam[2].Value = arlValues[i];
					SqlParam[3] = new SqlParameter("@SendDate", SqlDbType.DateTime);
					SqlParam[3].Value = System.DateTime.Now;					
					res = SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spInvitationManagment;5", SqlParam);
					if(res<1)return false;
				}					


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

		public bool SendRSVPS_Replay(string userId, ref InvitationData objInvData)
		{
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			// Opened before the parameters are built and outside the try block, so a failure to
			// open throws to the caller.
			myConnection.Open();
			
			SqlParameter[] SqlParam = new SqlParameter[8];
			SqlParam[0] = new SqlParameter("@ReplayTitle", SqlDbType.NVarChar,100);
			SqlParam[0].Value = objInvData.InvitationTitle;

			SqlParam[1] = new SqlParameter("@SenderId", SqlDbType.BigInt);
			SqlParam[1].Value = objInvData.SenderId;

			SqlParam[2] = new SqlParameter("@RecieverId", SqlDbType.BigInt);
			SqlParam[2].Value = objInvData.RecieverId;

			SqlParam[3] = new SqlParameter("@SendDate", SqlDbType.DateTime);
			SqlParam[3].Value = objInvData.SentDate;

			// The invitation's RefId goes in as the event id, and its Description as the reply
			// text of up to 250 characters.
			SqlParam[4] = new SqlParameter("@EventId", SqlDbType.BigInt);
			SqlParam[4].Value = objInvData.RefId;

			SqlParam[5] = new SqlParameter("@Status", SqlDbType.NVarChar,1);
			SqlParam[5].Value = objInvData.Status;

			SqlParam[6] = new SqlParameter("@Type", SqlDbType.NVarChar,1);
			SqlParam[6].Value = objInvData.Type;

			SqlParam[7] = new SqlParameter("@Replay", SqlDbType.NVarChar,250);
			SqlParam[7].Value = objInvData.Description;

				
			try
			{
				int res = SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spInvitationManagment;6", SqlParam);
				if(res<1)return false;
								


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

		public bool GetAllMembers(string userId ,string groupId, ref UserDataCollection objUserDataColl)
		{
			SqlParameter[] SqlParam = new SqlParameter[2];
			SqlParam[0] = new SqlParameter("@userId", SqlDbType.BigInt);
			SqlParam[0].Value = userId;

			SqlParam[1] = new SqlParameter("@groupid", SqlDbType.BigInt);
			SqlParam[1].Value = groupId;
				
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			myConnection.Open();
			SqlDataReader rdr;
			try
			{
				// Columns 0 to 6 become a UserData with id, names, two mobiles, phone and email,
				// appended to the caller's collection.
				rdr = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spGroupManagment;12",SqlParam);
				UserData objUserData ;
				while(rdr.Read())
				{
					objUserData = new UserData();
					objUserData.UserID = rdr.GetInt64(0);
					objUserData.FirstName = rdr.GetString(1);
					objUserData.LastName = rdr.GetString(2);
					objUserData.Mobile1= rdr.GetString(3);
					objUserData.Mobile2= rdr.GetString(4);
					objUserData.Phone = rdr.GetString(5);
					objUserData.EmailId = rdr.GetString(6);
					objUserDataColl.Add(objUserData);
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
	}
}
