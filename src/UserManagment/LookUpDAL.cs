/*
 * Reads and writes one configuration string stored under the lookup name AppSettings, using
 * procedure 3 of the spLookupmanagement group to read it and procedure 2 to write it. Both methods
 * open a connection from the SqlConString setting, return false if anything throws and true
 * otherwise, and pass the procedure's @Status output back through the status argument.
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
	public class LookUpDAL
	{
		public LookUpDAL()
		{
			
		}
		public bool getConfigDetails(ref string strConfig,ref int status) 
		{
			SqlParameter[] param = new SqlParameter[3];
			//get configuration details

			param[0] = new SqlParameter("@LookupName", SqlDbType.NVarChar,100);
			param[0].Value = "AppSettings";
			
			param[1] = new SqlParameter("@LookUpValue", SqlDbType.NVarChar,4000);
			// Up to 4000 characters of the stored value come back through this output parameter.
			param[1].Direction = ParameterDirection.Output;
			
			param[2] = new SqlParameter("@Status", SqlDbType.Int);
			param[2].Direction = ParameterDirection.Output;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try
			{
				myConnection.Open();
				SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spLookupmanagement;3", param);
				// status is assigned before strConfig, so if converting @Status throws, neither
				// ref argument changes and false is returned.
				status = Convert.ToInt32(param[2].Value);
				strConfig = param[1].Value.ToString();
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

		public bool UpdateConfigDetails(ref string strConfig,ref int status) 
		{
			SqlParameter[] param = new SqlParameter[3];
			//update configuration details

			param[0] = new SqlParameter("@LookupName", SqlDbType.NVarChar,100);
			param[0].Value = "AppSettings";
			
			param[1] = new SqlParameter("@LookUpValue", SqlDbType.NVarChar,4000);
			// Only status is written back; strConfig is passed by ref but left as the caller gave
			// it.
			param[1].Value = strConfig;
			
			param[2] = new SqlParameter("@Status", SqlDbType.Int);
			param[2].Direction = ParameterDirection.Output;
			
			SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["SqlConString"]);
			
			try
			{
				myConnection.Open();
				SqlHelper.ExecuteNonQuery(myConnection, CommandType.StoredProcedure, "spLookupmanagement;2", param);
				status = Convert.ToInt32(param[2].Value);
				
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
