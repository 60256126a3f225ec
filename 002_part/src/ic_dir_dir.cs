/*
 * Lists the subdirectories of one directory, returning one per next call as a name relative to
 * that directory. open must succeed first; next returns 1 and closes once the list is used up.
 */
using System;
using System.IO;
public class ic_dir_dir
{
	ic_z   z;
	int    sw = 0;
	int    cnt = 0;
	int    dir = 0;
	string[] dir_sx;
	public string dir_s = string.Empty;
	public ic_dir_dir(
		ic_z i_z
		)
	{
		z = i_z;
	}
	public int next()
	{
		// Also covers next before a successful open, since sw is 0 then.
		if (sw == 0 || cnt >= dir_sx.Length)
		{
			this.close();
			return 1;
		}
		dir_s = dir_sx[cnt].Substring(dir);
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
		dir = i_dir_s.Length;
		try
		{
			dir_sx = Directory.GetDirectories(i_dir_s,"*");
		}
		catch (Exception e_all)
		{
			z.err_s = "dir_dir(" + i_dir_s + ")" + e_all.Message;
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
		dir_sx.Initialize();
		dir_s = string.Empty;
	}
}
