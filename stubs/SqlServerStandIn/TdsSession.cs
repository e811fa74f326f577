// Part of the SQL Server stand-in (see Program.cs): one client connection. It reads the client's TDS
// messages (PRELOGIN, LOGIN7, RPC, transaction requests) and answers each, running every call on its own
// PostgreSQL connection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
	public class TdsSession
	{
		// Message types of the packet header
		private const byte PreLogin = 0x12, Login7 = 0x10, Rpc = 0x03, Attention = 0x06, Reply = 0x04, TransactionManager = 0x0E;
		// Requests of a transaction manager message, and the ENVCHANGE types that answer them
		private const ushort TmBegin = 5, TmCommit = 7, TmRollback = 8;
		private const byte EnvBegin = 8, EnvCommit = 9, EnvRollback = 10;
		// Tokens of a reply
		private const byte ColMetadata = 0x81, Row = 0xD1, Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
		private const byte ReturnStatus = 0x79, ReturnValue = 0xAC, Error = 0xAA, EnvChange = 0xE3, LoginAck = 0xAD;
		// DONE status bits, and the statement kinds of its CurCmd field
		private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
		private const ushort CmdSelect = 0xC1, CmdInsert = 0xC3;
		private const int PacketSize = 4096;
		private const ushort SpExecuteSqlId = 10;
		private const string ChangedRowsSql = "SELECT coalesce(sum(n_tup_ins + n_tup_upd + n_tup_del), 0)::bigint FROM pg_stat_xact_user_tables";

		/// <summary>
		/// One parameter of an RPC request.
		/// </summary>
		private class Param
		{
			public string Name;
			public int Ordinal;
			public bool ByRef;
			public bool IsDefault;
			public TdsType Type;
			public object Value;
		}

		private TcpClient client;
		private NetworkStream stream;
		private string pgConString;
		private NpgsqlConnection pg;
		// The transaction that the client began, if any, and the number that names it to the client
		private NpgsqlTransaction clientTx;
		private long clientTxId;
		private MemoryStream reply = new MemoryStream();
		private BinaryWriter w;
		private byte packetId;

		public TdsSession(TcpClient client, string pgConString)
		{
			this.client = client;
			this.pgConString = pgConString;
			stream = client.GetStream();
			w = new BinaryWriter(reply);
		}

		public void Run()
		{
			try
			{
				while(true)
				{
					byte type;
					byte[] msg = ReadMessage(out type);
					switch(type)
					{
						case PreLogin:
							WritePreLogin();
							break;
						case Login7:
							DoLogin(msg);
							break;
						case Rpc:
							DoRpc(msg);
							break;
						case TransactionManager:
							DoTransaction(msg);
							break;
						case Attention:
							WriteDone(Done, DoneAttn, 0, 0);
							break;
						default:
							WriteFailure("TDS message type 0x" + type.ToString("X2") + " is not served by the stand-in", Done);
							break;
					}
					Send();
				}
			}
			catch(IOException)
			{
				// The client has gone.
			}
			finally
			{
				if(pg != null)
					pg.Dispose();
				client.Close();
			}
		}

		// One message: the payloads of its packets up to the one marked end of message
		private byte[] ReadMessage(out byte type)
		{
			MemoryStream msg = new MemoryStream();
			byte status;
			do
			{
				byte[] header = ReadExact(8);
				type = header[0];
				status = header[1];
				msg.Write(ReadExact((header[2] << 8 | header[3]) - 8));
			}
			while((status & 0x01) == 0);
			return msg.ToArray();
		}

		private byte[] ReadExact(int n)
		{
			byte[] b = new byte[n];
			for(int got = 0, r; got < n; got += r)
				if((r = stream.Read(b, got, n - got)) == 0)
					throw new IOException("connection closed");
			return b;
		}

		// Sends the reply written so far, in packets of at most PacketSize bytes
		private void Send()
		{
			w.Flush();
			byte[] data = reply.ToArray();
			reply.SetLength(0);
			int offset = 0;
			do
			{
				int n = Math.Min(PacketSize - 8, data.Length - offset);
				bool last = offset + n == data.Length;
				byte[] header = { Reply, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, ++packetId, 0 };
				stream.Write(header, 0, 8);
				stream.Write(data, offset, n);
				offset += n;
			}
			while(offset < data.Length);
		}

		private void WritePreLogin()
		{
			// VERSION, ENCRYPTION (not supported, so no TLS), INSTOPT, MARS (off): a table of
			// option, offset and length, then the options' data
			byte[] options = { 0, 1, 2, 4 };
			byte[][] data = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
			int offset = options.Length * 5 + 1;
			for(int i = 0; i < options.Length; i++)
			{
				w.Write(options[i]);
				w.Write(new byte[] { (byte)(offset >> 8), (byte)offset, 0, (byte)data[i].Length });
				offset += data[i].Length;
			}
			w.Write((byte)0xFF);
			foreach(byte[] d in data)
				w.Write(d);
		}

		private void DoLogin(byte[] msg)
		{
			// The database that the client names: offset and length at bytes 68 and 70 of LOGIN7
			string database = Encoding.Unicode.GetString(msg, BitConverter.ToUInt16(msg, 68), BitConverter.ToUInt16(msg, 70) * 2);
			try
			{
				pg = new NpgsqlConnection(pgConString);
				pg.Open();
			}
			catch(Exception ex)
			{
				WriteFailure(ex.Message, Done);
				return;
			}
			WriteToken(EnvChange, delegate(BinaryWriter t) { t.Write((byte)1); WriteBVarChar(t, database); WriteBVarChar(t, "master"); });
			WriteToken(EnvChange, delegate(BinaryWriter t) { t.Write((byte)7); t.Write((byte)TdsType.Collation.Length); t.Write(TdsType.Collation); t.Write((byte)0); });
			WriteToken(EnvChange, delegate(BinaryWriter t) { t.Write((byte)4); WriteBVarChar(t, PacketSize.ToString()); WriteBVarChar(t, PacketSize.ToString()); });
			// SQL interface, TDS 7.4, the program's name and version
			WriteToken(LoginAck, delegate(BinaryWriter t) { t.Write(new byte[] { 1, 0x74, 0, 0, 4 }); WriteBVarChar(t, "SQL Server stand-in"); t.Write(new byte[] { 15, 0, 0x07, 0xD0 }); });
			WriteDone(Done, 0, 0, 0);
		}

		private void DoRpc(byte[] msg)
		{
			try
			{
				// Past ALL_HEADERS: the procedure's name, or the id of a well-known one
				int pos = BitConverter.ToInt32(msg, 0);
				int nameLen = BitConverter.ToUInt16(msg, pos);
				pos += 2;
				string proc = null;
				if(nameLen == 0xFFFF)
				{
					if(BitConverter.ToUInt16(msg, pos) != SpExecuteSqlId)
						throw new NotSupportedException("procedure id " + BitConverter.ToUInt16(msg, pos) + " is not served by the stand-in");
					pos += 2;
				}
				else
				{
					proc = Encoding.Unicode.GetString(msg, pos, nameLen * 2);
					pos += nameLen * 2;
				}
				pos += 2;	// option flags
				List<Param> all = ReadParams(msg, pos);

				List<Param> inputs = new List<Param>();
				List<Param> outputs = new List<Param>();
				foreach(Param p in all)
					if(p.ByRef)
						outputs.Add(p);
					else if(!p.IsDefault)
						inputs.Add(p);
				string sql;
				if(proc == null)
				{
					// sp_executesql: the statement, the declarations, then the values by name
					inputs.RemoveRange(0, 2);
					sql = Regex.Replace((string)all[0].Value, @"@\w+", m => "$" + (inputs.FindIndex(p => string.Equals(p.Name, m.Value, StringComparison.OrdinalIgnoreCase)) + 1));
				}
				else
				{
					List<string> args = new List<string>();
					for(int i = 0; i < inputs.Count; i++)
						args.Add(Quote(ArgName(inputs[i])) + " => $" + (i + 1));
					sql = "SELECT * FROM " + Quote(proc) + "(" + string.Join(", ", args) + ")";
				}
				Execute(sql, inputs, outputs);
			}
			catch(Exception ex)
			{
				WriteFailure(ex.Message, DoneProc);
			}
		}

		// Begins, commits or rolls back the client's transaction, which every call runs in until it ends
		private void DoTransaction(byte[] msg)
		{
			try
			{
				// Past ALL_HEADERS: the request
				ushort request = BitConverter.ToUInt16(msg, BitConverter.ToInt32(msg, 0));
				byte[] id = BitConverter.GetBytes(clientTxId);
				if(request == TmBegin)
				{
					clientTx = pg.BeginTransaction();
					id = BitConverter.GetBytes(++clientTxId);
					WriteToken(EnvChange, delegate(BinaryWriter t) { t.Write(EnvBegin); t.Write((byte)id.Length); t.Write(id); t.Write((byte)0); });
				}
				else if(request == TmCommit || request == TmRollback)
				{
					if(request == TmCommit)
						clientTx.Commit();
					else
						clientTx.Rollback();
					clientTx.Dispose();
					clientTx = null;
					WriteToken(EnvChange, delegate(BinaryWriter t) { t.Write(request == TmCommit ? EnvCommit : EnvRollback); t.Write((byte)0); t.Write((byte)id.Length); t.Write(id); });
				}
				else
					throw new NotSupportedException("transaction request " + request + " is not served by the stand-in");
				WriteDone(Done, 0, 0, 0);
			}
			catch(Exception ex)
			{
				WriteFailure(ex.Message, Done);
			}
		}

		private static List<Param> ReadParams(byte[] msg, int pos)
		{
			List<Param> all = new List<Param>();
			while(pos < msg.Length)
			{
				Param p = new Param();
				p.Ordinal = all.Count;
				p.Name = Encoding.Unicode.GetString(msg, pos + 1, msg[pos] * 2);
				pos += 1 + msg[pos] * 2;
				p.ByRef = (msg[pos] & 0x01) != 0;
				p.IsDefault = (msg[pos] & 0x02) != 0;
				pos++;
				p.Type = TdsType.Read(msg, ref pos);
				p.Value = p.Type.ReadValue(msg, ref pos);
				all.Add(p);
			}
			return all;
		}

		// Runs the call in the client's transaction, else in one of its own. With output parameters, their values are the first row's
		// columns of the same names; without, the rows go back as result sets. The rows it inserted,
		// updated or deleted are counted as SQL Server counts them.
		private void Execute(string sql, List<Param> inputs, List<Param> outputs)
		{
			Dictionary<string, object> firstRow = new Dictionary<string, object>();
			bool resultSent = false;
			long changed;
			NpgsqlTransaction tx = clientTx ?? pg.BeginTransaction();
			try
			{
				long before = ChangedRows(tx);
				using(NpgsqlCommand cmd = new NpgsqlCommand(sql, pg, tx))
				{
					// Untyped, so that PostgreSQL converts each value to its parameter's type
					foreach(Param p in inputs)
						cmd.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Unknown, Value = p.Value == null ? DBNull.Value : (object)ToText(p.Value) });
					using(NpgsqlDataReader r = cmd.ExecuteReader())
					{
						if(outputs.Count > 0)
						{
							if(r.Read())
								for(int i = 0; i < r.FieldCount; i++)
									firstRow[r.GetName(i).ToLowerInvariant()] = r.IsDBNull(i) ? null : r.GetValue(i);
						}
						else
							do
							{
								if(r.FieldCount > 0 && r.GetDataTypeName(0) != "void")
								{
									WriteRows(r);
									resultSent = true;
								}
							}
							while(r.NextResult());
					}
				}
				changed = ChangedRows(tx) - before;
				if(tx != clientTx)
					tx.Commit();
			}
			finally
			{
				if(tx != clientTx)
					tx.Dispose();
			}
			if(changed > 0 || !resultSent)
				WriteDone(DoneInProc, DoneMore | DoneCount, CmdInsert, changed);
			w.Write(ReturnStatus);
			w.Write(0);
			foreach(Param p in outputs)
			{
				object v;
				firstRow.TryGetValue(ArgName(p), out v);
				w.Write(ReturnValue);
				w.Write((ushort)p.Ordinal);
				WriteBVarChar(w, p.Name);
				w.Write((byte)1);	// an output parameter
				w.Write(0);	// user type
				w.Write((ushort)1);	// nullable
				p.Type.WriteInfo(w);
				p.Type.WriteValue(w, v);
			}
			WriteDone(DoneProc, 0, 0, 0);
		}

		private long ChangedRows(NpgsqlTransaction tx)
		{
			using(NpgsqlCommand cmd = new NpgsqlCommand(ChangedRowsSql, pg, tx))
				return (long)cmd.ExecuteScalar();
		}

		private void WriteRows(NpgsqlDataReader r)
		{
			TdsType[] types = new TdsType[r.FieldCount];
			w.Write(ColMetadata);
			w.Write((ushort)types.Length);
			for(int i = 0; i < types.Length; i++)
			{
				types[i] = TdsType.ForColumn(r.GetFieldType(i));
				w.Write(0);	// user type
				w.Write((ushort)1);	// nullable
				types[i].WriteInfo(w);
				WriteBVarChar(w, r.GetName(i));
			}
			long rows = 0;
			for(; r.Read(); rows++)
			{
				w.Write(Row);
				for(int i = 0; i < types.Length; i++)
					types[i].WriteValue(w, r.IsDBNull(i) ? null : r.GetValue(i));
			}
			WriteDone(DoneInProc, DoneMore | DoneCount, CmdSelect, rows);
		}

		// Drops what the failed request wrote of its reply, then answers with the error and a DONE of the given token
		private void WriteFailure(string message, byte doneToken)
		{
			w.Flush();
			reply.SetLength(0);
			WriteError(message);
			WriteDone(doneToken, DoneError, 0, 0);
		}

		private void WriteError(string message)
		{
			WriteToken(Error, delegate(BinaryWriter t)
			{
				t.Write(50000);	// number
				t.Write((byte)1);	// state
				t.Write((byte)16);	// class: an error in the call
				t.Write((ushort)message.Length);
				t.Write(Encoding.Unicode.GetBytes(message));
				WriteBVarChar(t, "stand-in");
				WriteBVarChar(t, "");
				t.Write(1);	// line
			});
		}

		private void WriteDone(byte token, ushort status, ushort curCmd, long rows)
		{
			w.Write(token);
			w.Write(status);
			w.Write(curCmd);
			w.Write(rows);
		}

		// A token whose body starts with its length
		private void WriteToken(byte token, Action<BinaryWriter> body)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter t = new BinaryWriter(ms);
			body(t);
			t.Flush();
			w.Write(token);
			w.Write((ushort)ms.Length);
			w.Write(ms.ToArray());
		}

		private static void WriteBVarChar(BinaryWriter t, string s)
		{
			t.Write((byte)s.Length);
			t.Write(Encoding.Unicode.GetBytes(s));
		}

		// The PostgreSQL name of a parameter: lower-cased, without @
		private static string ArgName(Param p)
		{
			return p.Name.TrimStart('@').ToLowerInvariant();
		}

		private static string Quote(string name)
		{
			return "\"" + name.Replace("\"", "\"\"") + "\"";
		}

		// The text that PostgreSQL reads a value from, as SQL Server would convert it
		private static string ToText(object v)
		{
			if(v is DateTime)
				return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
			if(v is bool)
				return (bool)v ? "1" : "0";
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}
	}
}
