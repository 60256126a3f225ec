/*
 * Walks the files of one directory as a cursor: open reads every path at once, and each next call
 * gives a name with the directory prefix cut off, plus its last write time. next closes and
 * returns 1 at the end; open returns 5 with z.err_s set on failure.
 */
using System;
using System.IO;
public class ic_dir
{
	public string file_s="";
	public string last_write_time_s="";
	private ic_z z;
	private int sw,cnt,dir;
	private string[] file_sx;
	public ic_dir(ic_z i_z)
	{
		z=i_z;
	}
	public int next()
	{
		if(0==sw || cnt>=file_sx.Length)
		{
			close();
			return 1;
		}
		file_s=file_sx[cnt].Substring(dir);
		last_write_time_s=z.datetime(Directory.GetLastWriteTime(file_sx[cnt]),0);
		cnt++;
		return 0;
	}
	public int open(string i_dir_s)
	{
		close();
		if(0==i_dir_s.Length || z.DIR_S[0]!=i_dir_s[i_dir_s.Length-1])
			i_dir_s+=z.DIR_S;
		dir=i_dir_s.Length;
		try
		{
			file_sx=Directory.GetFiles(i_dir_s,"*");
		}
		catch(Exception ex)
		{
			z.err_s="dir("+i_dir_s+")"+ex.Message;
			return 5;
		}
		sw=1;
		return 0;
	}
	public void close()
	{
		if(0!=sw)
		{
			cnt=0;
			sw=0;
			dir=0;
			file_sx.Initialize();
			file_s="";
			last_write_time_s="";
		}
	}
}
