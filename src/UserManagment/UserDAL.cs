/*
 * Lists users for an administrator and changes an account's status by calling procedures 11 and 12
 * of the spUserManagement group. Each call uses a connection built from the SqlConString setting
 * and closed in finally. Both methods return false if anything throws and true otherwise. The list
 * reads three-letter status codes (ACT, DEL, BLK) and turns them into words, while UpdateStatus
 * sends a value of up to three characters.
 */
#region Namespaces Directive

using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Microsoft.ApplicationBlocks.Data;

using BusinessObjects.Users;

#endregion

namespace DataAccess.UserManagment
{
	public class UserDAL
	{
		public UserDAL()
		{
			
		}

		public bool GetAllUsersForAdmin(string UserId,ref UserDataCollection ObjUserDataColl)
		{
			//Declaring an array to hold parameters
			SqlParameter[] param = new SqlParameter[1];
			
			param[0] = new SqlParameter("@userId",SqlDbType.BigInt);
			// The id arrives as a string and is converted to a 64-bit integer only when the
			// command runs; non-numeric text then fails inside the try and yields false.
			param[0].Value = UserId;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try
			{
				myConnection.Open();
				SqlDataReader myReader = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spUserManagement;11", param);
				while(myReader.Read()) 
				{
					UserData temp = new UserData();
					temp.UserID = myReader.GetInt64(0);
					temp.FirstName = myReader.GetString(1);
					temp.LastName = myReader.GetString(2);
					temp.CalendarCount = myReader.GetInt32(3); 	
					if(myReader.IsDBNull(4))
						temp.Status = "Active";
					else
					{
						// Codes are turned into display words; a null column and any unrecognised
						// code both become Active.
						switch(myReader.GetString(4)) 
						{
							case "ACT":
								temp.Status = "Active";
								break;
							case "DEL":
								temp.Status = "Deleted";
								break;
							case	"BLK":
								temp.Status = "Blocked";
								break;
							default:
								temp.Status = "Active";
								break;
						}
					}
					
					temp.RegisterDate = myReader.GetDateTime(5); 	
					temp.UserName = myReader.GetString(6); 	
				
					// Users are appended to the caller's collection, which is not cleared first.
					ObjUserDataColl.Add(temp);
				}
				myReader.Close();
				myReader = null;
			}
			catch (Exception)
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

		public bool UpdateStatus(string userId, string accountStatus)
		{
			//Declaring an array to hold parameters
			SqlParameter[] param = new SqlParameter[2];
			
			param[0] = new SqlParameter("@userId",SqlDbType.BigInt);
			param[0].Value = userId;
			
			param[1] = new SqlParameter("@AccountStatus",SqlDbType.NVarChar,3);
			param[1].Value = accountStatus;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try
			{
				myConnection.Open();
				// True only means the call did not throw; the number of rows changed is not
				// checked.
				SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spUserManagement;12", param);
			}
			catch (Exception)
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
