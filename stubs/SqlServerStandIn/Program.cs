// Stand-in for SQL Server, which can't be had on these machines. A console program that listens on
// loopback at the port of its own setting, accepts any log-in (sign-in is not rebuilt), speaks TDS 7.4
// to the real System.Data.SqlClient and hands each call on to PostgreSQL through Npgsql: a stored
// procedure is the PostgreSQL function of the same name (db/schema.sql), sp_executesql runs its text, and
// a transaction that the client begins holds its calls until it ends.
using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
	public class Program
	{
		public static void Main()
		{
			int port = int.Parse(ConfigurationManager.AppSettings["Port"]);
			string pgConString = ConfigurationManager.AppSettings["PgConString"];
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("SQL Server stand-in listening on " + listener.LocalEndpoint);
			while(true)
			{
				TcpClient client = listener.AcceptTcpClient();
				TdsSession session = new TdsSession(client, pgConString);
				Thread thread = new Thread(session.Run);
				thread.IsBackground = true;
				thread.Start();
			}
		}
	}
}
