/*
 * Reads one text file at a time line by line in a chosen encoding. open returns 5 if a file is
 * already open or cannot be opened. read returns 0 with the line in data_s, 1 at end of file, and
 * 5 on a read error, which also closes the file. close swallows errors and may be called at any
 * time.
 */
using System;
using System.IO;
using System.Text;
public class ic_read
{
	public string file_s="";
	public string data_s="";
	private ic_z z;
	private int sw;
	private FileStream fs;
	private StreamReader stream_reader_o;
	public ic_read(ic_z i_z)
	{
		z=i_z;
	}
	public int read()
	{
		if(0==sw)
		{
			z.err_s="read/Not Open";
			return 5;
		}
		L0:;
		try
		{
			data_s=stream_reader_o.ReadLine();	
		}
		catch(Exception ex)
		{
			z.err_s="read("+file_s+")"+ex.Message;
			close();
			return 5;
		}
		if(data_s==null)
		{
			data_s="";
			z.err_s="read("+file_s+")At End";
			return 1;
		}
		// A line holding only the character 26 is skipped.
		if(1==data_s.Length && 26==data_s[0])
			goto L0;
		return 0;
	}
	public int open(string i_file_s,string i_encoding_s)
	{
		if(1==sw)
		{
			z.err_s="read("+file_s+")/Already open";
			return 5;
		}
		file_s=i_file_s;
		Encoding encoding_o=z.encoding(i_encoding_s);
		if(null==encoding_o)
			return 5;
		try
		{
			// FileShare.ReadWrite lets other processes keep writing the file while it is read.
			fs=File.Open(file_s,FileMode.Open,FileAccess.Read, FileShare.ReadWrite);
			stream_reader_o=new StreamReader(fs,encoding_o);
		}
		catch(Exception ex)
		{
			z.err_s="read("+file_s+")"+ex.Message;
			close();
			return 5;
		}
		sw=1;
		return 0;
	}
	public void close()
	{
		try
		{
			if(null!=stream_reader_o)
			{
				stream_reader_o.Close();
				stream_reader_o=null;
			}
		}
		catch(Exception){}
		try
		{
			if(null!=fs)
			{
				fs.Close();
				fs=null;
			}
		}
		catch(Exception){}
		sw=0;
	}
}
