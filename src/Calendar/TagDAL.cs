/*
 * Stores and reads group tag records in SQL Server through numbered procedures of spTagManagement;
 * the number after the semicolon picks a procedure within that group. Each method builds its
 * parameter array and opens a connection from the SqlConString app setting. It runs one procedure
 * through SqlHelper, copies output parameters or rows into the caller's objects, and closes the
 * connection in finally. An exception inside the try block gives false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

using Microsoft.ApplicationBlocks.Data;


using BusinessObjects.Users;
using BusinessObjects.TagData;

namespace DataAccess.Calendar
{
	public class TagDAL
	{
		public TagDAL()
		{
		}
		public bool TagUser(TagData objTagData,ref string groupName)
		{
			SqlParameter[] SqlParam = new SqlParameter[6];
			SqlParam[0] = new SqlParameter("@TaggedBy", SqlDbType.BigInt);
			SqlParam[0].Value = objTagData.TaggedBy;

			SqlParam[1] = new SqlParameter("@TaggedDate", SqlDbType.DateTime);
			SqlParam[1].Value = objTagData.TaggedDate;

			SqlParam[2] = new SqlParameter("@EmailId", SqlDbType.NVarChar,50);
			SqlParam[2].Value = objTagData.EmailId;
			
			SqlParam[3] = new SqlParameter("@GroupId", SqlDbType.BigInt);
			SqlParam[3].Value = objTagData.GroupId;
			
			SqlParam[4] = new SqlParameter("@TagId", SqlDbType.BigInt);
			SqlParam[4].Direction = ParameterDirection.Output;

			SqlParam[5] = new SqlParameter("@GroupName", SqlDbType.NVarChar,50);
			SqlParam[5].Direction = ParameterDirection.Output;

			
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				myConnection.Open();
				// Output values are read only after the call returns. The group name is passed
				// back only when the reported row count is above zero, but TagId is set in both
				// branches and true is returned either way.
				int retValue = SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spTagManagement;1", SqlParam);
				if(retValue>0)
				{
					objTagData.TagId = SqlParam[4].Value.ToString();
					groupName = SqlParam[5].Value.ToString();

				}
				else objTagData.TagId = SqlParam[4].Value.ToString();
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


		public bool GetTaggedUsersByGroupId(string userId,string groupId, ref TagDataCollection objTagDataColl)
		{
			SqlParameter[] SqlParam = new SqlParameter[2];
			SqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
			// The ids arrive as strings and become bigint when the command runs, so text that is
			// not a number throws and the method returns false.
			SqlParam[0].Value = userId;
			SqlParam[1] = new SqlParameter("@groupId", SqlDbType.BigInt);
			SqlParam[1].Value = groupId;
			
			
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				myConnection.Open();
				SqlDataReader rdr = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spTagManagement;2", SqlParam);
				TagData objTagData;
				// Each row is appended to the caller's collection, which must already exist and is
				// not cleared first; columns are bound by position.
				while(rdr.Read())
				{
					objTagData = new TagData();
					objTagData.EmailId = rdr.GetString(0);
					objTagData.TaggedDate = rdr.GetDateTime(1);
					objTagData.IsValid = rdr.GetBoolean(2);
					objTagDataColl.Add(objTagData);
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

		public bool CheckAndAcceptMembership(ref TagData objTagData,ref int status)
		{
			SqlParameter[] SqlParam = new SqlParameter[6];
			SqlParam[0] = new SqlParameter("@TagId", SqlDbType.BigInt);
			SqlParam[0].Value = objTagData.TagId;

			SqlParam[1] = new SqlParameter("@groupId", SqlDbType.BigInt);
			SqlParam[1].Value = objTagData.GroupId;

			SqlParam[2] = new SqlParameter("@TaggedById", SqlDbType.BigInt);
			SqlParam[2].Value = objTagData.TaggedBy;

			SqlParam[3] = new SqlParameter("@UserName", SqlDbType.NVarChar,50);
			SqlParam[3].Value = objTagData.UserName;
			
			SqlParam[4] = new SqlParameter("@Password", SqlDbType.NVarChar,25);
			SqlParam[4].Value = objTagData.Password;
			
			SqlParam[5] = new SqlParameter("@status", SqlDbType.Int);
			SqlParam[5].Direction = ParameterDirection.Output;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			try
			{
				myConnection.Open();
				 SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spTagManagement;3", SqlParam);
				// A DBNull status cannot be converted and lands in the catch. Otherwise true only
				// means the call ran, and the caller must judge the outcome from status.
				status = Convert.ToInt32(SqlParam[5].Value);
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
