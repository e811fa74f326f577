/*
 * Creates and edits user accounts and supports password recovery by mapping UserData fields to
 * parameters of numbered procedures in the spUserManagement group. Result columns are copied back
 * into UserData or Questions objects. Each method builds its own SqlConnection from the
 * SqlConString app setting, opens it inside try and closes it in finally, so no connection is
 * shared between calls. Errors are caught rather than thrown: int-returning methods yield 0 and
 * bool-returning ones false, except for conversions done before the try block. Methods that read a
 * single record keep the values of the last row when more than one row comes back.
 */
#region Namespaces Directive
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections;

using Microsoft.ApplicationBlocks.Data;
using BusinessObjects.Users;
#endregion

namespace DataAccess.UserManagment
{
	public class RegistrationDAL
	{
		public RegistrationDAL()
		{
		}
		
		public int CreateAccount(UserData ObjUserData)
		{
			// Fourteen input values taken from ObjUserData plus the @Status output at index 14.
			SqlParameter[] param = new SqlParameter[15];
			
			param[0] = new SqlParameter("@UserName", SqlDbType.NVarChar, 50);  
			param[0].Value = ObjUserData.UserName;
			
			param[1] = new SqlParameter("@pwd", SqlDbType.NVarChar, 25);  
			param[1].Value = ObjUserData.Pword;
			
			param[2] = new SqlParameter("@FName",	SqlDbType.NVarChar, 25);  
			param[2].Value = ObjUserData.FirstName;
			
			param[3] = new SqlParameter("@LName", SqlDbType.NVarChar, 25);  
			param[3].Value = ObjUserData.LastName;
			
			param[4] = new SqlParameter("@Address1", SqlDbType.NVarChar, 100);  
			param[4].Value = ObjUserData.Address1;
			
			param[5] = new SqlParameter("@Address2", SqlDbType.NVarChar, 100);  
			param[5].Value = ObjUserData.Address2;
			
			param[6] = new SqlParameter("@Mobile1", SqlDbType.NVarChar, 15);  
			param[6].Value = ObjUserData.Mobile1;
			
			param[7] = new SqlParameter("@Mobile2", SqlDbType.NVarChar, 15);  
			param[7].Value = ObjUserData.Mobile2;
			
			param[8] = new SqlParameter("@Phone", SqlDbType.NVarChar, 15);
			param[8].Value = ObjUserData.Phone;
			
			param[9] = new SqlParameter("@EmailId", SqlDbType.NVarChar, 50);
			param[9].Value = ObjUserData.EmailId;
			
			param[10] = new SqlParameter("@SecureQId",	SqlDbType.BigInt);
			// QuestionId is converted here, before the try block: null gives 0, but text that is
			// not a whole number throws FormatException out of CreateAccount instead of producing
			// the usual 0 result.
			param[10].Value = Convert.ToInt64(ObjUserData.QuestionId);

			param[11] = new SqlParameter("@Answer", SqlDbType.NVarChar, 50);  
			param[11].Value = ObjUserData.Answer;
			
			param[12] = new SqlParameter("@Style", SqlDbType.NVarChar, 50);
			param[12].Value = ObjUserData.Style;
			
			param[13] = new SqlParameter("@RegisterDate", SqlDbType.DateTime);
			param[13].Value = ObjUserData.RegisterDate;
				
			param[14] = new SqlParameter("@Status", SqlDbType.Int);
			param[14].Direction = ParameterDirection.Output;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try
			{
				myConnection.Open();
				SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spUserManagement;1", param);
				// The result is whatever the procedure puts in @Status; 0 is returned both when it
				// reports 0 and when any step inside the try throws, so callers cannot tell those
				// apart.
				return Convert.ToInt32(param[14].Value);
				
			}
			catch (Exception) 
			{
				return 0;
			}
			finally 
			{
				myConnection.Close();
			}
		}

		public int UpdateAccount(UserData ObjUserData)
		{
			// Same field mapping as CreateAccount without user name, password and register date,
			// keyed by UserID; the QuestionId conversion for @SecureQId likewise throws outside
			// the try for non-numeric text.
			SqlParameter[] param = new SqlParameter[13];
			
			param[0] = new SqlParameter("@UseriD", SqlDbType.BigInt);
			param[0].Value = ObjUserData.UserID;
			
			param[1] = new SqlParameter("@FName",	SqlDbType.NVarChar, 25);  
			param[1].Value = ObjUserData.FirstName;
			
			param[2] = new SqlParameter("@LName", SqlDbType.NVarChar, 25);  
			param[2].Value = ObjUserData.LastName;
			
			param[3] = new SqlParameter("@Address1", SqlDbType.NVarChar, 100);  
			param[3].Value = ObjUserData.Address1;
			
			param[4] = new SqlParameter("@Address2", SqlDbType.NVarChar, 100);  
			param[4].Value = ObjUserData.Address2;
			
			param[5] = new SqlParameter("@Mobile1", SqlDbType.NVarChar, 15);  
			param[5].Value = ObjUserData.Mobile1;
			
			param[6] = new SqlParameter("@Mobile2", SqlDbType.NVarChar, 15);  
			param[6].Value = ObjUserData.Mobile2;
			
			param[7] = new SqlParameter("@Phone", SqlDbType.NVarChar, 15);
			param[7].Value = ObjUserData.Phone;
			
			param[8] = new SqlParameter("@EmailId", SqlDbType.NVarChar, 50);
			param[8].Value = ObjUserData.EmailId;
			
			param[9] = new SqlParameter("@SecureQId",	SqlDbType.BigInt);
			param[9].Value = Convert.ToInt64(ObjUserData.QuestionId);

			param[10] = new SqlParameter("@Answer", SqlDbType.NVarChar, 50);  
			param[10].Value = ObjUserData.Answer;
			
			param[11] = new SqlParameter("@Style", SqlDbType.NVarChar, 50);  
			param[11].Value = ObjUserData.Style;
			
			param[12] = new SqlParameter("@Status", SqlDbType.Int);
			param[12].Direction = ParameterDirection.Output;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try 
			{
				myConnection.Open();
				SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spUserManagement;7", param);
				// Index 12 is the @Status output; 0 again also stands for an exception.
				return Convert.ToInt32(param[12].Value);
			}
			catch (Exception) 
			{
				return 0;
			}
			finally 
			{
				myConnection.Close();
			}
		}
		
		public int UpdatePassword(UserData ObjUserData)
		{
			SqlParameter[] param = new SqlParameter[4];
			
			param[0] = new SqlParameter("@UseriD", SqlDbType.BigInt);
			param[0].Value = ObjUserData.UserID;
			
			param[1] = new SqlParameter("@oldPassword",	SqlDbType.NVarChar, 25);  
			// Pword carries the new password and OldPasswrod the current one, so callers must fill
			// both before calling.
			param[1].Value = ObjUserData.OldPasswrod;
			
			param[2] = new SqlParameter("@newPassword", SqlDbType.NVarChar, 25);  
			param[2].Value = ObjUserData.Pword;
			
			param[3] = new SqlParameter("@Status",	SqlDbType.Int);
			param[3].Direction = ParameterDirection.Output;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try 
			{
				myConnection.Open();
				SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spUserManagement;8", param);
				return Convert.ToInt32(param[3].Value);
			}
			catch (Exception) 
			{
				return 0;
			}
			finally 
			{
				myConnection.Close();
			}
		}
		public int UpdatePasswordByAdmin(UserData ObjUserData)
		{
			SqlParameter[] param = new SqlParameter[4];
			
			param[0] = new SqlParameter("@UseriD", SqlDbType.BigInt);
			param[0].Value = ObjUserData.UserID;
			
			param[1] = new SqlParameter("@oldPassword",	SqlDbType.NVarChar, 25);  
			// Differs from UpdatePassword only here: the same procedure 8 receives an empty
			// @oldPassword instead of the caller's old password.
			param[1].Value = "";
			
			param[2] = new SqlParameter("@newPassword", SqlDbType.NVarChar, 25);  
			param[2].Value = ObjUserData.Pword;
			
			param[3] = new SqlParameter("@Status",	SqlDbType.Int);
			param[3].Direction = ParameterDirection.Output;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try 
			{
				myConnection.Open();
				SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spUserManagement;8", param);
				return Convert.ToInt32(param[3].Value);
			}
			catch (Exception) 
			{
				return 0;
			}
			finally 
			{
				myConnection.Close();
			}
		}

		public bool GetAllSecurityQs(ref ArrayList arrlstSecurityQs)
		{
			Questions objQuestion;

			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try 
			{
				myConnection.Open();
				// Procedure 4 is called with no parameters.
				SqlDataReader reader = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spUserManagement;4");
				while (reader.Read()) 
				{
					objQuestion = new Questions();
					// Column 0 is read as a 64-bit integer and stored as text in Id; column 1 is
					// the question text.
					objQuestion.Id = reader.GetInt64(0).ToString();
					objQuestion.QuestionText = reader.GetString(1);
					// Rows are appended to the caller's list without clearing it first, so calling
					// twice duplicates entries. A null list throws inside the try and the method
					// returns false, and items added before a failure stay in the list.
					arrlstSecurityQs.Add(objQuestion);
				}
				reader.Close();
				reader = null; 	
			}
			catch (Exception) 
			{
				return false;
			}
			finally
			{
				myConnection.Close();
			}
			return true;
		}

		public int CheckEmailSecurityQs(ref UserData ObjUserData)
		{
			SqlParameter[] param = new SqlParameter[2];
			param[0] = new SqlParameter("@EmailId", SqlDbType.NVarChar, 50);
			param[0].Value = ObjUserData.EmailId;
			
			param[1] = new SqlParameter("@Answer", SqlDbType.NVarChar, 50);  
			param[1].Value = ObjUserData.Answer;


			int userFound = 0;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try 
			{
				myConnection.Open();
				SqlDataReader reader = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spUserManagement;5",param);
				while (reader.Read()) 
				{
					// Each row overwrites UserID, names, user name and Pword in the caller's
					// object, so with several rows the last one wins. After an exception midway
					// the object may already be partly overwritten while 0 is returned.
					ObjUserData.UserID = reader.GetInt64(0);
					ObjUserData.FirstName = reader.GetString(1);
					ObjUserData.LastName = reader.GetString(2);
					ObjUserData.UserName = reader.GetString(3);
					ObjUserData.Pword = reader.GetString(4);

					// Set only after all five columns are read, so 1 means at least one complete
					// row was copied.
					userFound = 1;
				}
				reader.Close();
				reader = null; 	
			}
			catch (Exception) 
			{
				userFound = 0;
			}
			finally
			{
				myConnection.Close();
			}
			return userFound;
		}

		public int GetSecurityQs(string emailId, ref string secureQs)
		{
			int userFound = 0;
			SqlParameter[] param = new SqlParameter[1];
			
			param[0] = new SqlParameter("@EmailId", SqlDbType.NVarChar, 50);
			param[0].Value = emailId;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try 
			{
				myConnection.Open();
				SqlDataReader reader = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spUserManagement;6", param);
				while (reader.Read()) 
				{
					// Only the first column of each row is read, and the last row's text ends up
					// in secureQs; with no rows secureQs keeps the caller's value and 0 is
					// returned.
					secureQs = reader.GetString(0);
					userFound = 1;
				}
				reader.Close();
				reader = null; 	
			// The return sits inside try, so finally still closes the connection after the value
			// is chosen.
			return userFound;
			}
			catch (Exception) 
			{
				return 0;
			}
			finally
			{
				myConnection.Close();
			}
		}

		public bool GetUserDetails(ref UserData objUserData)
		{
			bool found = false;					  
			SqlParameter[] param = new SqlParameter[1];
			
			// Declared as NVarChar although UserID holds a number, so the value is converted to
			// text when the command runs.
			param[0] = new SqlParameter("@UserId", SqlDbType.NVarChar, 50);  
			param[0].Value = objUserData.UserID;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try 
			{
				myConnection.Open();
				SqlDataReader reader = SqlHelper.ExecuteReader(myConnection, CommandType.StoredProcedure, "spUserManagement;9",param);
				while (reader.Read()) 
				{
					objUserData.UserName =  reader.GetString(0);
					objUserData.FirstName = reader.GetString(1);
					objUserData.LastName = reader.GetString(2);
					objUserData.Address1 = reader.GetString(3);
					// Columns 4, 6, 7, 8 and 11 may be null and become empty strings. Columns 0 to
					// 3, 5, 9 and 10 are read without a null check, so a null there throws, is
					// caught, and the method returns false.
					if(reader.IsDBNull(4))
						objUserData.Address2 = "";
					else
						objUserData.Address2 = reader.GetString(4);
					objUserData.EmailId = reader.GetString(5);

					if(reader.IsDBNull(6))
						objUserData.Mobile1 = "";
					else
						objUserData.Mobile1 = reader.GetString(6);
					if(reader.IsDBNull(7))
						objUserData.Mobile2 = "";
					else
						objUserData.Mobile2 = reader.GetString(7);
					if(reader.IsDBNull(8))
						objUserData.Phone = "";
					else
						objUserData.Phone = reader.GetString(8);

					objUserData.QuestionId = reader.GetInt64(9).ToString();
					objUserData.Answer = reader.GetString(10);

					if(reader.IsDBNull(11))
						objUserData.Style = "";
					else
						objUserData.Style = reader.GetString(11);
					// A null status column is treated as the code ACT, the same code UserDAL shows
					// as Active.
					if(reader.IsDBNull(12))
						objUserData.Status = "ACT";
					else
						objUserData.Status = reader.GetString(12);
					// found stays false when the procedure returns no rows, so false covers both a
					// missing user and an error.
					found =  true;
				}
				reader.Close();
				reader = null; 	
			}
			catch (Exception) 
			{
				return false;
			}
			finally
			{
				myConnection.Close();
			}
			return found;
		}
	}
}
