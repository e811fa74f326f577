/*
 * Checks a user name and password against the database and reads a user's calendar events. Each
 * method opens its own connection from the SqlConString app setting, calls one stored procedure
 * through SqlHelper and closes the connection in finally. The two validation methods differ only
 * in the procedure number (2 or 10 in the spUserManagement group) and the declared type of @Style.
 * Both return the user id and style through ref arguments. Failures never reach the caller as
 * exceptions: validation reports them as false, and event retrieval returns an empty DataSet.
 */
#region Namespaces Directive

using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Microsoft.ApplicationBlocks.Data;

#endregion

namespace DataAccess.UserManagment
{
	public class LoginDAL
	{
		public LoginDAL()
		{
		}

		//********************		 
		//To Retrieve User's events	  
		//********************	  
		public DataSet RetrieveEvents(ref long UserId,ref long CalendarId)
		{
			SqlParameter[] param = new SqlParameter[2];
			param[0] = new SqlParameter("@UserId",SqlDbType.BigInt,8);
			param[0].Value = UserId;
			param[1] = new SqlParameter("@CalendarId",SqlDbType.BigInt,8);
			param[1].Value = CalendarId;

			// Returned as is when opening or executing throws, so a failure reaches the caller as
			// a DataSet with no tables.
			DataSet myDataSet = new DataSet();
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try
			{   
				myConnection.Open();
				
				myDataSet = SqlHelper.ExecuteDataset(myConnection, CommandType.StoredProcedure,"spExportCalendandarEvents",param);				
				UserId = Convert.ToInt64(param[0].Value);
			}
			catch(Exception)
			{
			}
			finally
			{
				myConnection.Close();
			}
			
			return myDataSet;
		}

		public bool ValidateUser(string UserName, string Password ,ref long UserId , ref string style) 
		{
			SqlParameter[] param = new SqlParameter[4];
			
			param[0] = new SqlParameter("@UserName", SqlDbType.NVarChar, 50);
			param[0].Value = UserName;
			
			param[1] = new SqlParameter("@pwd", SqlDbType.NVarChar, 25);
			param[1].Value = Password;
			
			param[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
			// Output parameters are read after the call; a database null in @UserId makes
			// Convert.ToInt64 throw, which the catch turns into false, so true means an id came
			// back.
			param[2].Direction = ParameterDirection.Output;
			
			param[3] = new SqlParameter("@Style", SqlDbType.VarChar, 50);
			param[3].Direction = ParameterDirection.Output;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try
			{
				myConnection.Open();
				// The ;2 suffix selects procedure number 2 within the spUserManagement group.
				SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spUserManagement;2", param);
				UserId = Convert.ToInt64(param[2].Value);
				style = param[3].Value.ToString();
			}
			catch(Exception)
			{
				return false;
			}
			finally
			{
				myConnection.Close();
			}
			return true;
		}

		public bool ValidateAdminUser(string UserName, string Password ,ref long UserId , ref string style) 
		{
			SqlParameter[] param = new SqlParameter[4];
			
			param[0] = new SqlParameter("@UserName", SqlDbType.NVarChar, 50);
			param[0].Value = UserName;
			
			param[1] = new SqlParameter("@pwd", SqlDbType.NVarChar, 25);
			param[1].Value = Password;
			
			param[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
			param[2].Direction = ParameterDirection.Output;
			
			param[3] = new SqlParameter("@Style", SqlDbType.NVarChar, 50);
			param[3].Direction = ParameterDirection.Output;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try
			{
				myConnection.Open();
				SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spUserManagement;10", param);
				UserId = Convert.ToInt64(param[2].Value);
				style = param[3].Value.ToString();
			}
			catch(Exception)
			{
				return false;
			}
			finally
			{
				myConnection.Close();
			}
			return true;
		}

	}
}
