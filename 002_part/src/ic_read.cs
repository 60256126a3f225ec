/*
 * Reads a text file line by line in an encoding that z.encoding resolves by name. After open, each
 * read returns 0 with the line in data_s. At end of file it returns 1 with data_s empty, and on
 * error it returns 5 with z.err_s set. ReadWrite sharing lets other processes keep the file open
 * for writing.
 */
using System;
using System.IO;
using System.Text;
public class ic_read
{
	private   ic_z   z;
	private   int    sw;
	private   FileStream     fs;
	private   StreamReader   stream_reader_o;
	public    string file_s = string.Empty;
	public    string data_s = string.Empty;
	public ic_read(
		  ic_z i_z
		)
	{
		z = i_z;
	}
	public int read()
	{	
		if (sw == 0)
		{
			z.err_s = "read/Not Open";
			return 5;	
		}
		while (true)
		{
			try
			{
				// A failed read closes the file, so later reads return "Not Open".
				data_s = stream_reader_o.ReadLine();
			}
			catch (Exception e_all)
			{
				z.err_s = "read(" + file_s + ")" + e_all.Message;
				this.close();
				return 5;
			}
			if (data_s == null)
			{
				data_s = string.Empty;
				z.err_s = "read(" + file_s + ")At End";
				return 1;
			}
			// A line holding only the character 0x1A is skipped, and the loop reads the next one.
			if (data_s.Length == 1 && data_s[0] == 0x1a)
			{
				continue;
			}
			break;
		}
		return 0;
	}
	public int open(
		  string i_file_s
		, string i_encoding_s
		)
	{
		if (sw == 1)
		{
			z.err_s = "read(" + file_s + ")/Already open";
			return 5;
		}
		file_s = i_file_s;
		Encoding encoding_o = z.encoding(i_encoding_s);
		if (encoding_o == null)
		{
			// Returns before opening, so sw stays 0, but file_s already holds the new name.
			return 5;
		}
		try
		{
			fs = File.Open(
				  file_s
				, FileMode.Open
				, FileAccess.Read
				, FileShare.ReadWrite
				);
			stream_reader_o = new StreamReader(fs, encoding_o);
		}
		catch (Exception e_all)
		{
			z.err_s = "read(" + file_s + ")" + e_all.Message;
			this.close();
			return 5;
		}
		sw = 1;
		return 0;
	}
	/// <summary>
	/// Can be called repeatedly: each handle is set to null after closing, and close errors are
	/// ignored.
	/// </summary>
	public void close()
	{
		try
		{
			if (stream_reader_o != null)
			{
				stream_reader_o.Close();
				stream_reader_o = null;
			}
		}
		catch (Exception e_all)
		{
		}
		try
		{
			if (fs != null)
			{
				fs.Close();
				fs = null;
			}
		}
		catch (Exception e_all)
		{
		}
		sw = 0;
	}
}
