using System;
using System.Data ;
using System.Data.SqlClient ;
using Microsoft.ApplicationBlocks.Data ;
using System.Configuration ;
using BusinessObjects.Event;

namespace DataAccess.Category
{
    
    /// <summary>
	/// Summary description for CategoryDAL.
	/// </summary>
	public class CategoryDAL
	{

		// constructor
		public CategoryDAL(){}

		//Implementation of Method which returns all category information
		
		public bool GetAllCategories(ref CategoryDataCollection objCtgDataColl)
		{
            // Create a new connection
			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			con.Open();
			try 
			{
				//Establish data reader objecty to hold results
				SqlDataReader reader = SqlHelper.ExecuteReader(con,CommandType.StoredProcedure,"spCategoryManagement;2");

				// Loop through and copy each databse row into a Database Data class 
				while (reader.Read()) 
				{
					CategoryData ctgData = new    CategoryData();
					ctgData.CategoryId = reader.GetInt64(0).ToString();
					ctgData.CategoryName = reader.GetString(1);
					objCtgDataColl.Add(ctgData);
				}
				reader.Close();
				reader = null;
			} 
			catch(Exception ex) 
			{
                return false;
			}
			finally 
			{
				// Destroy the connection object
				con.Close();
                con = null;
			}
			return true;
		}
        

		///<summary>
		///Implementation of UpdateCategory Stored Procedure
		/// The procedure update category with the specified id.
		/// If the record different from current record updated then returns a status falg
		/// </summary>
		public bool UpdateCategory(ref CategoryData objCtgData)
		{
			bool statusFlag = false;
			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			//Open the connection
			con.Open();
			//Create parameter array
			SqlParameter[] parms = new SqlParameter[2];
			parms[0] = new SqlParameter("@CategoryId",SqlDbType.BigInt);
			parms[0].Value = objCtgData.CategoryId;
			
			parms[1] = new SqlParameter("@CategoryName",SqlDbType.NVarChar,50);
			parms[1].Value = objCtgData.CategoryName;

			try
			{
				//Set return integer variable 
				int returnVar = 0;
				returnVar = SqlHelper.ExecuteNonQuery(con,CommandType.StoredProcedure,"spCategoryManagement;3",parms);
				// A zero row count, such as an unknown id or a procedure with NOCOUNT ON, leaves
				// the result false.
				if(returnVar > 0)
                    statusFlag = true;
			}
			catch(Exception ex)
			{
				return false;
			}
			finally
			{
				// Destroy the connection object
				con.Close();
				con = null;
			}
			return statusFlag;
		}

		/// <summary>
		/// Implementation of Delete Category Stored Procedure
		/// The procedure delete category with the specified id.
		/// If delete successful then returns a status falg 'true'
		/// </summary>
		public bool DeleteCategory(string categoryId,ref bool statusFlag)
		{
			statusFlag = false;

			//Create connection objecy
			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			//Open the connection
			con.Open();

			//Create parameter
			SqlParameter[] parms = new SqlParameter[1];
			parms[0] = new SqlParameter("@CategoryId",SqlDbType.BigInt);
			// Parameters are built after Open, so a conversion error here leaves the connection
			// open, because it happens outside the try/finally.
			parms[0].Value = categoryId;

			try
			{
				//Set return integer variable 
				int returnVar = 0;
				returnVar = SqlHelper.ExecuteNonQuery(con,CommandType.StoredProcedure,"spCategoryManagement;4",parms);
				if(returnVar > 0)
					statusFlag = true;
			}
			catch(Exception ex)
			{
                return false;
			}
			finally
			{
				// Destroy the connection object
				con.Close();
				con=null;
			}
			return true;
		}

		/// <summary>
		/// Implementation of getCategoryById Stored Procedure.
		/// It returns the information about specified category.
		/// </summary>
		public bool GetCategoryById(ref CategoryData objCtgData)
		{
			SqlParameter[] parms = new SqlParameter[1];
			parms[0] = new SqlParameter("@CategoryId",SqlDbType.BigInt);
			parms[0].Value = objCtgData.CategoryId;

			//Create connection objecy
			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			//Open the connection
			con.Open();

			try
			{
				// An unknown id reads no rows, leaves the object untouched and still returns true,
				// so callers cannot tell a missing category from a found one.
				SqlDataReader rdr = SqlHelper.ExecuteReader(con,CommandType.StoredProcedure,"spCategoryManagement;5",parms);

				// Loop through and copy each databse row into a Database Data class 
				while(rdr.Read())
				{
					objCtgData.CategoryId = rdr.GetInt64(0).ToString();
					objCtgData.CategoryName = rdr.GetString(1);
				}
				rdr.Close();
				rdr = null;
			}
			catch(Exception ex)
			{
                return false;
			}
			finally
			{
				// Destroy the connection object
				con.Close();
				con = null;
			}
			return true;
		}


		/// <summary>
		/// Implementation of InsertCategory Stored Procedure
		/// The procedure creates a new category with the specified id.
		/// If  created and update successfully then returns a status falg 'true'
		/// </summary>
		public bool CreateCategory(ref CategoryData objCtgData,bool statusFlag)
		{
			statusFlag = false;
			//Create connection objecy
			SqlConnection con = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			//Open the connection
			con.Open();

			//Create Parameter array
			SqlParameter[] parms = new SqlParameter[2];
			parms[0] = new SqlParameter("@CategoryName",SqlDbType.NVarChar,50);
			parms[0].Value = objCtgData.CategoryName;

			parms[1] = new SqlParameter("@CategoryId",SqlDbType.BigInt);
			parms[1].Direction = ParameterDirection.Output;
			
			try
			{
				//Set return integer variable 
				int returnVar = 0;
				returnVar = SqlHelper.ExecuteNonQuery(con,CommandType.StoredProcedure,"spCategoryManagement;6",parms);
				if(returnVar > 0)
					statusFlag = true;
				// The new identity comes back through the output parameter and overwrites the
				// caller's CategoryId.
				objCtgData.CategoryId = parms[1].Value.ToString();
			}
			catch(Exception ex)
			{
                return false;
			}
			finally
			{
				// Destroy the connection object
				con.Close();
				con = null;
			}
			return statusFlag;
		}


	}	// end of class
}
