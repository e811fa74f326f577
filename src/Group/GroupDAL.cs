using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections;

using Microsoft.ApplicationBlocks.Data;

using BusinessObjects.Group;
using BusinessObjects.Users;

namespace DataAccess.Group
{
	/// <summary>
	/// Data access for groups and their members, all through numbered procedures of
	/// spGroupManagment. Each method opens its own connection from the SqlConString setting and
	/// always closes it.
	/// </summary>
	public class GroupDAL
	{
		public GroupDAL()
		{
		}

		#region  Public Method CreateGroup

		/// <summary>
		/// Saves a new group created by the user to the database.
		/// </summary>
		/// <param name="ObjGrpData">GroupData object containing data entered by the user.</param>
		/// <param name="Status">An Output parameter containing 0 if the group is created successfully else containing -2.</param>
		/// <returns>Returns a boolean value indicating the success or failure of the task.</returns>
		public bool CreateGroup(ref GroupData ObjGrpData,ref Int32 Status)
		{
			// The order of the parameters does not matter to the call, because they are bound by
			// name. The @Status output parameter must stay Output, or it is never read back.
			SqlParameter[] param= new SqlParameter[5];

			param[0]= new SqlParameter("@UserId",SqlDbType.BigInt);
			param[0].Value=Convert.ToInt64(ObjGrpData.UserId);

			param[1]= new SqlParameter("@GroupName",SqlDbType.NVarChar,50);
			param[1].Value=ObjGrpData.GroupName;

			param[2]= new SqlParameter("@CreatedDate",SqlDbType.DateTime);
			param[2].Value=ObjGrpData.CreatedDate;

			param[3]= new SqlParameter("@Description",SqlDbType.NVarChar,200);
			param[3].Value=ObjGrpData.Description;

			param[4]= new SqlParameter("@Status",SqlDbType.Int);
			param[4].Direction=ParameterDirection.Output;

			SqlConnection objconn = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);

			try
			{
				objconn.Open();
				// Status is only set when the procedure call succeeds. On an exception the
				// caller's Status keeps its previous value and the method returns false.
				SqlHelper.ExecuteNonQuery(objconn,CommandType.StoredProcedure,"spGroupManagment;1",param);
				// The status comes from the output parameter, not from the row count, so the
				// method returns true even when the procedure reports -2.
				Status=Convert.ToInt32(param[4].Value);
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

		#region Public Method UpdateGroup

		/// <summary>
		/// Updates a group in the database.
		/// </summary>
		/// <param name="ObjGrpData">The GroupData object containing the data entered by the user</param>
		/// <returns>Returns a boolean value indicating the success or failure of the task.</returns>
		public bool UpdateGroup(ref GroupData ObjGrpData)
		{
			SqlParameter[] param= new SqlParameter[4];

			param[0]= new SqlParameter("@UserId",SqlDbType.BigInt);
			param[0].Value=Convert.ToInt64(ObjGrpData.UserId);

			param[1]= new SqlParameter("@GroupId",SqlDbType.BigInt);
			param[1].Value=Convert.ToInt64(ObjGrpData.GroupId);

			param[2]= new SqlParameter("@GroupName",SqlDbType.NVarChar,50);
			param[2].Value=ObjGrpData.GroupName;

			param[3]= new SqlParameter("@Description",SqlDbType.NVarChar,200);
			param[3].Value=ObjGrpData.Description;

			int RecAffected = 0;
			bool Status = false;

			SqlConnection objconn = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);

			try
			{
				objconn.Open();
				// Zero rows affected is treated as failure, so a group that does not belong to
				// this user, or does not exist, returns false with no exception.
				RecAffected=SqlHelper.ExecuteNonQuery(objconn,CommandType.StoredProcedure,"spGroupManagment;2",param);
				if(RecAffected>0)
					Status=true;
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

			return Status;
		}

		#endregion

		#region  Public Method GetGroupDetails

		/// <summary>
		/// Retireves the group properties from the database.
		/// </summary>
		/// <param name="objGrpData">An output parameter containing the group details.</param>
		/// <returns>Returns a boolean value indicating the success or failure of the task.</returns>
		public bool GetGroupDetails(ref GroupData objGrpData)
		{

			// This only turns true when at least one row is read. An empty result leaves
			// objGrpData as it was and returns false.
			bool Success = false;

			SqlParameter[] param= new SqlParameter[2];

			param[0]= new SqlParameter("@UserId",SqlDbType.BigInt);
			param[0].Value=objGrpData.UserId;

			param[1]= new SqlParameter("@GroupId",SqlDbType.BigInt);
			param[1].Value=objGrpData.GroupId;

			SqlConnection objconn = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try
			{
				objconn.Open();
				SqlDataReader dr = SqlHelper.ExecuteReader(objconn,CommandType.StoredProcedure,"spGroupManagment;5",param);
				// If more than one row comes back, each later row overwrites the earlier values,
				// so the last row wins.
				while(dr.Read())
				{
					// The reads go by column position, so the procedure must return id, member
					// count, name, date and description in that order. A NULL description makes
					// GetString throw, and then the method returns false.
					objGrpData.GroupId = dr.GetInt64(0).ToString();
					objGrpData.MemberCount = dr.GetInt32(1).ToString();
					objGrpData.GroupName = dr.GetString(2);
					objGrpData.CreatedDate = dr.GetDateTime(3);
					objGrpData.Description = dr.GetString(4);
					Success = true;
				}
				dr.Close();
				dr = null;

			}
			catch(SqlException)
			{
				return false;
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

			return Success;
		}

		#endregion

		#region  Public Method GetGroupsById

		/// <summary>
		/// Fetches all the groups in which the owner participates.
		/// </summary>
		/// <param name="UserId">The Id of the group owner.</param>
		/// <param name="ObjGrpDataColl">An output parameter containing the details of the groups.</param>
		/// <returns>Returns a boolean value indicating the success or failure of the task.</returns>
		public bool GetGroupsById(String UserId,ref GroupDataCollection ObjGrpDataColl)
		{
			SqlParameter[] param= new SqlParameter[1];

			param[0]= new SqlParameter("@UserId",SqlDbType.BigInt);
			// A string goes into a BigInt parameter, so it is converted when the command runs. A
			// non-numeric id fails there and the method returns false.
			param[0].Value=UserId;

			SqlConnection objconn = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);

			try
			{
				objconn.Open();
				SqlDataReader dr=SqlHelper.ExecuteReader(objconn,CommandType.StoredProcedure,"spGroupManagment;4",param);
				// Rows are appended to the caller's collection, which is never cleared. Calling
				// the method twice with the same collection gives duplicates.
				while(dr.Read())
				{
					GroupData ObjGrpData = new GroupData();
					ObjGrpData.GroupId = dr.GetInt64(0).ToString();
					ObjGrpData.MemberCount = dr.GetInt32(1).ToString();
					ObjGrpData.GroupName = dr.GetString(2);
					ObjGrpData.CreatedDate = dr.GetDateTime(3);
					ObjGrpDataColl.Add(ObjGrpData);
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

			// An empty result still returns true, so callers must check the collection count to
			// tell "no groups" from a failure.
			return true;
		}
		#endregion

		#region Public Method DeleteMember

		/// <summary>
		/// Deletes a member of a particular group.
		/// </summary>
		/// <param name="ownerId">The ID of the group owner.</param>
		/// <param name="groupId">The ID of the group to which the member belongs.</param>
		/// <param name="memberId">The ID of the member to be deleted.</param>
		/// <returns>Returns 1 on success 0 on faliure. -1 on error</returns>
		public int DeleteMember(String ownerId,String groupId,String memberId)
		{
			SqlParameter[] param= new SqlParameter[3];

			param[0] = new SqlParameter("@OwnerId",SqlDbType.BigInt);
			param[0].Value = ownerId;

			param[1] = new SqlParameter("@GroupId",SqlDbType.BigInt);
			param[1].Value = groupId;

			param[2] = new SqlParameter("@MemberId",SqlDbType.BigInt);
			param[2].Value = memberId;

			SqlConnection objconn = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);

			int RecAffected = 0;
			// The result has three states: 1 means a row was removed, 0 means nothing matched, and
			// -1 means the call threw.
			int Status = 0;

			try
			{
				objconn.Open();
				RecAffected = SqlHelper.ExecuteNonQuery(objconn,CommandType.StoredProcedure,"spGroupManagment;11",param);
				if(RecAffected > 0)
					Status = 1;
			}
			catch(Exception)
			{
				return -1;
			}
			finally
			{
				objconn.Close();
				objconn = null;
			}

			return Status;

		}

		#endregion

		#region  Public Method DeleteGroup

		/// <summary>
		/// Marks a group as deleted in the database.
		/// </summary>
		/// <param name="objGrpData">GroupData object containing the details of the group.(Primary key used)</param>
		/// <returns>Returns a boolean value indicating the success or failure of the task.</returns>
		public bool DeleteGroup(ref GroupData objGrpData)
		{

			SqlParameter[] param= new SqlParameter[2];

			param[0]= new SqlParameter("@UserId",SqlDbType.BigInt);
			param[0].Value=Convert.ToInt64(objGrpData.UserId);

			param[1]= new SqlParameter("@GroupId",SqlDbType.BigInt);
			param[1].Value=Convert.ToInt64(objGrpData.GroupId);

			SqlConnection objconn = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);

			int RecAffected = 0;
			bool Status = false;

			try
			{
				objconn.Open();
				// Zero rows affected gives false. This covers both a group that is not found and
				// one that does not belong to @UserId.
				RecAffected =SqlHelper.ExecuteNonQuery(objconn,CommandType.StoredProcedure,"spGroupManagment;3",param);
				if(RecAffected>0)
					Status = true;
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

			return Status;
		}
		#endregion

		#region Public Method GetUsersByGroupId

		/// <summary>
		/// Retrives all the users that belong to a particular group.
		/// </summary>
		/// <param name="UserId">The ID of the group owner.</param>
		/// <param name="GroupId">The ID of the group whose members are to be fetched.</param>
		/// <param name="ObjUserDataColl">An output parameter containing the details of the members.</param>
		/// <returns>Returns a boolean value indicating the success or failure of the task.</returns>
		public bool GetUsersByGroupId(String UserId,String GroupId,ref UserDataCollection ObjUserDataColl)
		{

			SqlParameter[] param= new SqlParameter[2];

			param[0]= new SqlParameter("@userId",SqlDbType.BigInt);
			param[0].Value=UserId;

			param[1]= new SqlParameter("@groupId",SqlDbType.BigInt);
			param[1].Value=GroupId;

			SqlConnection objconn = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);

			try
			{
				objconn.Open();
				SqlDataReader dr=SqlHelper.ExecuteReader(objconn,CommandType.StoredProcedure,"spGroupManagment;6",param);
				while(dr.Read())
				{
					UserData ObjUserData = new UserData();
					ObjUserData.UserID=dr.GetInt64(0);
					ObjUserData.UserName=dr.GetString(1);
					// Column 2 must be a non-null bit. This is the only listing here that fills
					// IsValid.
					ObjUserData.IsValid=dr.GetBoolean(2);
					ObjUserDataColl.Add(ObjUserData);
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

		#region Public Method GetAllUsers

		/// <summary>
		/// Fetches all the users in the database.
		/// </summary>
		/// <param name="UserId">ID of the group owner.</param>
		/// <param name="GroupId">ID of the group.</param>
		/// <param name="ObjUserDataColl">An output parameter containing the required details of the users.</param>
		/// <returns>Returns a boolean value indicating the success or failure of the task.</returns>
		public bool GetAllUsers(String UserId,String GroupId,ref UserDataCollection ObjUserDataColl)
		{

			SqlParameter[] param= new SqlParameter[2];

			param[0]= new SqlParameter("@userId",SqlDbType.BigInt);
			param[0].Value=UserId;

			param[1]= new SqlParameter("@groupId",SqlDbType.BigInt);
			param[1].Value=GroupId;

			SqlConnection objconn = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);

			try
			{
				objconn.Open();
				// Unlike procedure 6, only id and name are read, so IsValid is left at its
				// default.
				SqlDataReader dr=SqlHelper.ExecuteReader(objconn,CommandType.StoredProcedure,"spGroupManagment;7",param);
				while(dr.Read())
				{
					UserData ObjUserData = new UserData();
					ObjUserData.UserID=dr.GetInt64(0);
					ObjUserData.UserName=dr.GetString(1);
					ObjUserDataColl.Add(ObjUserData);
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

		#region Public Method AddUsers

		/// <summary>
		/// Adds users to a group.
		/// </summary>
		/// <param name="UserId">The ID of the group owner.</param>
		/// <param name="GroupId">The ID of the group.</param>
		/// <param name="ObjUserDataColl">A collection containing the IDs of users to be added.</param>
		/// <returns>Returns a boolean value indicating the success or failure of the task.</returns>
		public bool AddUsers(String UserId,String GroupId,ref UserDataCollection ObjUserDataColl)
		{
			int i;
			SqlParameter[] param= new SqlParameter[3];

			param[0]= new SqlParameter("@userId",SqlDbType.BigInt);
			param[0].Value=UserId;

			param[1]= new SqlParameter("@groupId",SqlDbType.BigInt);
			param[1].Value=GroupId;

			param[2]= new SqlParameter("@MemberId",SqlDbType.BigInt);

			SqlConnection objconn = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			// The connection is opened before the try block, so a failure to open throws to the
			// caller instead of returning false.
			objconn.Open();

			try
			{
				int RecAffected=0;
				bool allAdded=true;
				// All members are added over one shared connection without a transaction. A
				// failure partway through leaves the earlier members added.
				for(i=0;i<ObjUserDataColl.Count;i++)
				{
					// One parameter array is reused, and only @MemberId changes on each pass.
					param[2].Value=ObjUserDataColl[i].UserID;
					RecAffected = SqlHelper.ExecuteNonQuery(objconn,CommandType.StoredProcedure,"spGroupManagment;8",param);
					if(RecAffected < 1)
						allAdded=false;
				}
				// False when any call added no row. For an empty collection RecAffected stays 0,
				// so the method returns false.
				if(RecAffected < 1 || !allAdded)
					return false;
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

		#region Public Method SendInvitation

		/// <summary>
		/// Sends an invitation to each member of a group.
		/// </summary>
		/// <param name="userId">The ID of the group owner.</param>
		/// <param name="groupId">The ID of the group.</param>
		/// <param name="status">returns 1 on success and -1 if no memebers are there in the group to be invited.</param>
		/// <returns>Returns a boolean value indicating the success or failure of the task.</returns>
		public bool SendInvitation(String userId,String groupId,ref int status)
		{
			int i;
			SqlParameter[] param;
			SqlDataReader dr;

			SqlConnection objconn = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			// As in AddUsers, opening happens outside the try block, so an open failure throws
			// instead of returning false.
			objconn.Open();

			try
			{
				// Get the list of valid group members.

				param = new SqlParameter[2];

				param[0]= new SqlParameter("@userId",SqlDbType.BigInt);
				param[0].Value=userId;

				param[1]= new SqlParameter("@groupId",SqlDbType.BigInt);
				param[1].Value=groupId;
				
				// The ids are buffered into a list and the reader is closed before any invitation
				// is sent. The same connection cannot run further commands while a reader is open
				// on it.
				dr=SqlHelper.ExecuteReader(objconn,CommandType.StoredProcedure,"spGroupManagment;9",param);

				int RecAffected = 0;
				ArrayList list = new ArrayList();

				while(dr.Read())
				{
					list.Add(dr.GetInt64(0));
				}
				dr.Close();
				dr = null;

				
				// With no members to invite the method still returns true and sets status to -1,
				// so callers must check status.
				if(list.Count > 0)
				{
					param = new SqlParameter[4];

					param[0]= new SqlParameter("@userId",SqlDbType.BigInt);
					param[0].Value=userId;

					param[1]= new SqlParameter("@groupId",SqlDbType.BigInt);
					param[1].Value=groupId;

					// Invitations are sent one by one with no transaction. If one affects no rows
					// the method stops and returns false, and earlier invitations stay sent.
					for(i = 0;i < list.Count ;i++)
					{
						param[2]= new SqlParameter("@RecieverId",SqlDbType.BigInt);
						param[2].Value=list[i];

						param[3]= new SqlParameter("@SendDate",SqlDbType.DateTime);
						// Each invitation takes its own send time, so dates can differ slightly
						// across members.
						param[3].Value=DateTime.Now;

						// Send Invitation to each member
						RecAffected = SqlHelper.ExecuteNonQuery(objconn,CommandType.StoredProcedure,"spGroupManagment;10",param);
						if(RecAffected < 1)
							return false;
						status = 1;
					}
				}
				else
					status = -1;
			
				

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
