// Stand-in for System.Data.OleDb, whose package works only on Windows: only what CMSDal calls. It hands
// each call on to the real System.Data.SqlClient. The caller's connection string is the OLE DB form for
// SQL Server (Provider=SQLOLEDB;Data Source=...), which without its Provider part is a SqlClient one; each
// ? in the command text becomes a parameter @p1, @p2, ... in the order the values were added.
using System.Collections;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;

namespace System.Data.OleDb
{
	/// <summary>
	/// The error of an OLE DB call; here it carries the SqlException that caused it.
	/// </summary>
	public sealed class OleDbException : DbException
	{
		internal OleDbException(SqlException inner) : base(inner.Message, inner)
		{
		}
	}

	public sealed class OleDbConnection
	{
		private SqlConnection sqlConnection;

		public OleDbConnection(string connectionString)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			builder.Remove("Provider");
			sqlConnection = new SqlConnection(builder.ConnectionString);
		}

		internal SqlConnection SqlConnection
		{
			get { return sqlConnection; }
		}

		public void Open()
		{
			try
			{
				sqlConnection.Open();
			}
			catch(SqlException ex)
			{
				throw new OleDbException(ex);
			}
		}

		public void Close()
		{
			sqlConnection.Close();
		}
	}

	/// <summary>
	/// The positional values of a command; their names are ignored, as OLE DB ignores them.
	/// </summary>
	public sealed class OleDbParameterCollection
	{
		private ArrayList values = new ArrayList();

		public void AddWithValue(string parameterName, object value)
		{
			values.Add(value);
		}

		internal ArrayList Values
		{
			get { return values; }
		}
	}

	public sealed class OleDbCommand
	{
		private OleDbConnection connection;
		private string commandText;
		private OleDbParameterCollection parameters = new OleDbParameterCollection();

		public OleDbConnection Connection
		{
			get { return connection; }
			set { connection = value; }
		}

		public string CommandText
		{
			get { return commandText; }
			set { commandText = value; }
		}

		public OleDbParameterCollection Parameters
		{
			get { return parameters; }
		}

		public OleDbDataReader ExecuteReader()
		{
			try
			{
				return new OleDbDataReader(ToSqlCommand().ExecuteReader());
			}
			catch(SqlException ex)
			{
				throw new OleDbException(ex);
			}
		}

		public int ExecuteNonQuery()
		{
			try
			{
				return ToSqlCommand().ExecuteNonQuery();
			}
			catch(SqlException ex)
			{
				throw new OleDbException(ex);
			}
		}

		// Numbers the ? placeholders @p1, @p2, ... and binds the values in the order they were added.
		private SqlCommand ToSqlCommand()
		{
			SqlCommand cmd = new SqlCommand();
			cmd.Connection = connection.SqlConnection;
			StringBuilder text = new StringBuilder();
			int n = 0;
			foreach(char c in commandText)
			{
				if(c == '?')
				{
					n++;
					text.Append("@p").Append(n);
					cmd.Parameters.AddWithValue("@p" + n, parameters.Values[n - 1]);
				}
				else
					text.Append(c);
			}
			cmd.CommandText = text.ToString();
			return cmd;
		}
	}

	public sealed class OleDbDataReader
	{
		private SqlDataReader reader;

		internal OleDbDataReader(SqlDataReader reader)
		{
			this.reader = reader;
		}

		public bool Read()
		{
			try
			{
				return reader.Read();
			}
			catch(SqlException ex)
			{
				throw new OleDbException(ex);
			}
		}

		public object this[string name]
		{
			get { return reader[name]; }
		}
	}
}
