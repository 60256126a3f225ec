/*
 * Writes text lines to a file in an encoding that z.encoding resolves by name. Call open with a
 * mode, then write once per line, then close. sw records whether a file is open, and open refuses
 * a second file until close resets it.
 */
using System;
using System.IO;
using System.Text;
/// <summary>
/// Writes text lines. Returns 0 on success, or 5 with z.err_s set; a failed write also closes the
/// file. close() writes out what is buffered, so it too can fail.
/// </summary>
public class ic_write
{
	private   ic_z   z;
	private   int    sw;
	private   FileStream     fs;
	private   StreamWriter   stream_writer_o;
	public string file_s = string.Empty;
	public ic_write(
		  ic_z i_z
		)
	{
		z = i_z;
	}
	public int write(
		  string i_data_s
		)
	{
		if (sw == 0)
		{
			z.err_s = "Write/Not Open";
			return 5;
		}
		try
		{
			stream_writer_o.WriteLine(i_data_s);
		}
		catch (Exception e_all)
		{
			z.err_s = "write(" + file_s + ")" + e_all.Message;
			this.close();
			return 5;
		}
		return 0;
	}
	/// <summary>
	/// Mode "ADD" appends, creating the file if absent. "OT" creates or truncates. Any other value,
	/// "SET" included, uses CreateNew and fails if the file exists.
	/// </summary>
	public int open(
		  string i_file_s
		, string i_append_s /* ADD/SET/OT */
		, string i_encoding_s
		)
	{
		if (sw == 1)
		{
			z.err_s = "write(" + i_file_s + ")/Already open";
			return 5;
		}
		file_s = i_file_s;
		Encoding encoding_o = z.encoding(i_encoding_s);
		if (encoding_o == null)
		{
			return 5;
		}
		try
		{
			fs = File.Open(
				  file_s
				, (i_append_s == "ADD" ? FileMode.Append 
				: i_append_s == "OT" ? FileMode.Create : FileMode.CreateNew)
				, FileAccess.Write
				, FileShare.Read
				);
			stream_writer_o = new StreamWriter(fs, encoding_o);
		}
		catch (Exception e_all)
		{
			z.err_s = "write(" + file_s + ")" + e_all.Message;
			this.close();
			return 5;
		}
		sw = 1;
		return 0;
	}
	public int close()
	{
		int rc = 0;
		try
		{
			if (stream_writer_o != null)
			{
				stream_writer_o.Close();
				stream_writer_o = null;
			}
		}
		catch (Exception e_all)
		{
			z.err_s = "write(" + file_s + ")" + e_all.Message;
			rc = 5;
		}
		// The stream is closed even when closing the writer failed. rc stays 5, and err_s keeps
		// the latest message.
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
			z.err_s = "write(" + file_s + ")" + e_all.Message;
			rc = 5;
		}
		sw = 0;
		return rc;
	}
}
