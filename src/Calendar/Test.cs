/*
 * Overwrites debug_log1.txt in the working directory with the given text, a line break and a blank
 * line.
 */
using System.IO;

namespace DataAccess.Calendar
{
	public class Test
	{
		public Test()
		{
		}
		public static void createmyfile1(string str1)
		{
			{
				// Create a file to write to.
				System.IO.FileInfo fi= new System.IO.FileInfo ("debug_log1.txt");
				System.IO.StreamWriter sw = fi.CreateText();
				sw.WriteLine(str1);
				sw.Write(sw.NewLine);
				sw.Close();
			}
		}

	}
}
