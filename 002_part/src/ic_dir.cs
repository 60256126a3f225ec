/*
 * Lists the files of one directory, returning one name per next call. Each name is cut down to its
 * part after the directory, and last_write_time_s is formatted by z.datetime. open must succeed
 * before next. At the end next returns 1 and closes.
 */
using System;
using System.IO;
public class ic_dir
{
	ic_z   z;
	int    sw = 0;
	int    cnt = 0;
	int    dir = 0;
	string[] file_sx;
	public string file_s = string.Empty;
	public string last_write_time_s = string.Empty;
	public ic_dir(
		ic_z i_z
		)
	{
		z = i_z;
	}
	public int next()
	{
		if (sw == 0 || cnt >= file_sx.Length)
		{
			this.close();
			return 1;
		}
		file_s = file_sx[cnt].Substring(dir);
		last_write_time_s = 
			z.datetime(
				  Directory.GetLastWriteTime(file_sx[cnt])
				, 0
				);
		cnt ++;
		return 0;
	}
	public int open(
		string i_dir_s
		)
	{
		this.close();
		if (i_dir_s.Length == 0 
		||  i_dir_s[i_dir_s.Length - 1] != z.DIR_S[0])
		{
			i_dir_s += z.DIR_S;
		}
		// Counts the separator appended above, so Substring(dir) removes the directory and its
		// separator from each full path.
		dir = i_dir_s.Length;
		try
		{
			file_sx = Directory.GetFiles(i_dir_s,"*");
		}
		catch (Exception e_all)
		{
			z.err_s = "dir(" + i_dir_s + ")" + e_all.Message;
			return 5;
		}
		sw = 1;
		return 0;
	}
	public void close()
	{
		if (sw == 0)
		{
			return;
		}
		cnt = 0;
		sw = 0;
		dir = 0;
		file_sx.Initialize();
		file_s = string.Empty;
		last_write_time_s = string.Empty;
	}
}
