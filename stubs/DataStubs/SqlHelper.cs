// Stand-in for Microsoft.ApplicationBlocks.Data.SqlHelper, Microsoft's Data Access Application Block,
// which no package registry serves. Written from the DAL's calls, with only the members that it uses,
// over the real System.Data.SqlClient.
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.ApplicationBlocks.Data
{
	/// <summary>
	/// Runs one command on the caller's connection. A connection passed in closed is opened for the
	/// call and closed again when the call is done, or for a reader when the reader is closed.
	/// </summary>
	public sealed class SqlHelper
	{
		private SqlHelper()
		{
		}

		/// <summary>
		/// Runs the command and returns the number of rows that it inserted, updated or deleted.
		/// </summary>
		public static int ExecuteNonQuery(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
		{
			bool mustClose;
			SqlCommand cmd = PrepareCommand(connection, commandType, commandText, commandParameters, out mustClose);
			try
			{
				return cmd.ExecuteNonQuery();
			}
			finally
			{
				// Detach the parameters, so that the caller may pass them to the next call.
				cmd.Parameters.Clear();
				if(mustClose)
					connection.Close();
			}
		}

		/// <summary>
		/// Runs the command and returns its reader, which the caller closes.
		/// </summary>
		public static SqlDataReader ExecuteReader(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
		{
			bool mustClose;
			SqlCommand cmd = PrepareCommand(connection, commandType, commandText, commandParameters, out mustClose);
			try
			{
				return cmd.ExecuteReader(mustClose ? CommandBehavior.CloseConnection : CommandBehavior.Default);
			}
			catch
			{
				if(mustClose)
					connection.Close();
				throw;
			}
		}

		/// <summary>
		/// Runs the command and returns all its result sets in a DataSet.
		/// </summary>
		public static DataSet ExecuteDataset(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
		{
			bool mustClose;
			SqlCommand cmd = PrepareCommand(connection, commandType, commandText, commandParameters, out mustClose);
			try
			{
				DataSet ds = new DataSet();
				new SqlDataAdapter(cmd).Fill(ds);
				return ds;
			}
			finally
			{
				cmd.Parameters.Clear();
				if(mustClose)
					connection.Close();
			}
		}

		private static SqlCommand PrepareCommand(SqlConnection connection, CommandType commandType, string commandText, SqlParameter[] commandParameters, out bool mustClose)
		{
			mustClose = connection.State != ConnectionState.Open;
			if(mustClose)
				connection.Open();
			SqlCommand cmd = new SqlCommand(commandText, connection);
			cmd.CommandType = commandType;
			if(commandParameters != null)
				cmd.Parameters.AddRange(commandParameters);
			return cmd;
		}
	}
}
