// Part of the SQL Server stand-in (see Program.cs): the TDS data types that System.Data.SqlClient sends
// for the DAL's parameters, and that the stand-in sends back for result columns and output parameters.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
	public class TdsType
	{
		public const byte IntN = 0x26, BitN = 0x68, DateTimeN = 0x6F, FloatN = 0x6D;
		public const byte NVarChar = 0xE7, VarChar = 0xA7, NChar = 0xEF, Char = 0xAF;
		public const int Max = 0xFFFF;
		// Latin1_General_CI_AS, the collation of every string
		public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		private static readonly DateTime epoch = new DateTime(1900, 1, 1);
		private const long ticksPerDay300 = 300L * 86400;

		private byte code;
		private int maxLen;

		public TdsType(byte code, int maxLen)
		{
			this.code = code;
			this.maxLen = maxLen;
		}

		private bool IsString
		{
			get { return code == NVarChar || code == VarChar || code == NChar || code == Char; }
		}

		private Encoding Encoding
		{
			get { return code == NVarChar || code == NChar ? Encoding.Unicode : Encoding.Latin1; }
		}

		/// <summary>
		/// The type of a PostgreSQL result column: bigint, int, bit, datetime, float, else nvarchar(max).
		/// </summary>
		public static TdsType ForColumn(Type t)
		{
			if(t == typeof(long))
				return new TdsType(IntN, 8);
			if(t == typeof(int) || t == typeof(short))
				return new TdsType(IntN, 4);
			if(t == typeof(bool))
				return new TdsType(BitN, 1);
			if(t == typeof(DateTime))
				return new TdsType(DateTimeN, 8);
			if(t == typeof(double) || t == typeof(float))
				return new TdsType(FloatN, 8);
			return new TdsType(NVarChar, Max);
		}

		/// <summary>
		/// Reads a TYPE_INFO at pos.
		/// </summary>
		public static TdsType Read(byte[] b, ref int pos)
		{
			byte code = b[pos++];
			switch(code)
			{
				case IntN: case BitN: case DateTimeN: case FloatN:
					return new TdsType(code, b[pos++]);
				case NVarChar: case VarChar: case NChar: case Char:
					TdsType t = new TdsType(code, BitConverter.ToUInt16(b, pos));
					pos += 2 + Collation.Length;
					return t;
				default:
					throw new NotSupportedException("TDS type 0x" + code.ToString("X2") + " is not served by the stand-in");
			}
		}

		public void WriteInfo(BinaryWriter w)
		{
			w.Write(code);
			if(IsString)
			{
				w.Write((ushort)maxLen);
				w.Write(Collation);
			}
			else
				w.Write((byte)maxLen);
		}

		/// <summary>
		/// Reads a value of this type at pos; NULL gives null.
		/// </summary>
		public object ReadValue(byte[] b, ref int pos)
		{
			if(IsString)
			{
				byte[] data = maxLen == Max ? ReadPlp(b, ref pos) : ReadShortString(b, ref pos);
				return data == null ? null : Encoding.GetString(data);
			}
			int n = b[pos++];
			int at = pos;
			pos += n;
			if(n == 0)
				return null;
			switch(code)
			{
				case IntN:
					return n == 1 ? b[at] : n == 2 ? BitConverter.ToInt16(b, at) : n == 4 ? BitConverter.ToInt32(b, at) : (object)BitConverter.ToInt64(b, at);
				case BitN:
					return b[at] != 0;
				case FloatN:
					return n == 4 ? BitConverter.ToSingle(b, at) : BitConverter.ToDouble(b, at);
				default:
					// Days since 1900-01-01, then three-hundredths of a second since midnight
					return epoch.AddDays(BitConverter.ToInt32(b, at)).AddTicks(BitConverter.ToUInt32(b, at + 4) * TimeSpan.TicksPerSecond / 300);
			}
		}

		/// <summary>
		/// Writes v, converted to this type; null is written as NULL.
		/// </summary>
		public void WriteValue(BinaryWriter w, object v)
		{
			if(IsString)
			{
				byte[] data = v == null ? null : Encoding.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
				if(maxLen == Max)
					WritePlp(w, data);
				else if(data == null)
					w.Write(ushort.MaxValue);
				else
				{
					w.Write((ushort)data.Length);
					w.Write(data);
				}
				return;
			}
			if(v == null)
			{
				w.Write((byte)0);
				return;
			}
			w.Write((byte)maxLen);
			switch(code)
			{
				case IntN:
					long l = Convert.ToInt64(v);
					if(maxLen == 1)
						w.Write((byte)l);
					else if(maxLen == 2)
						w.Write((short)l);
					else if(maxLen == 4)
						w.Write((int)l);
					else
						w.Write(l);
					break;
				case BitN:
					w.Write(Convert.ToBoolean(v));
					break;
				case FloatN:
					if(maxLen == 4)
						w.Write(Convert.ToSingle(v));
					else
						w.Write(Convert.ToDouble(v));
					break;
				default:
					long total = (long)Math.Round((Convert.ToDateTime(v) - epoch).Ticks * 300.0 / TimeSpan.TicksPerSecond);
					w.Write((int)(total / ticksPerDay300));
					w.Write((uint)(total % ticksPerDay300));
					break;
			}
		}

		private static byte[] ReadShortString(byte[] b, ref int pos)
		{
			int len = BitConverter.ToUInt16(b, pos);
			pos += 2;
			if(len == ushort.MaxValue)
				return null;
			byte[] data = new byte[len];
			Array.Copy(b, pos, data, 0, len);
			pos += len;
			return data;
		}

		// A PLP value (a MAX type): its total length, then chunks each with its length, ending with 0
		private static byte[] ReadPlp(byte[] b, ref int pos)
		{
			ulong total = BitConverter.ToUInt64(b, pos);
			pos += 8;
			if(total == ulong.MaxValue)
				return null;
			MemoryStream data = new MemoryStream();
			int chunk;
			while((chunk = BitConverter.ToInt32(b, pos)) != 0)
			{
				data.Write(b, pos + 4, chunk);
				pos += 4 + chunk;
			}
			pos += 4;
			return data.ToArray();
		}

		private static void WritePlp(BinaryWriter w, byte[] data)
		{
			if(data == null)
			{
				w.Write(ulong.MaxValue);
				return;
			}
			w.Write((ulong)data.Length);
			if(data.Length > 0)
			{
				w.Write(data.Length);
				w.Write(data);
			}
			w.Write(0);
		}
	}
}
