/*
 * Same cursor as ic_dir but over subdirectories. next returns each name without the parent prefix,
 * and 1 at the end; open returns 5 with z.err_s set on failure.
 */
using System;
using System.IO;
public class ic_dir_dir
{
	public string dir_s="";
	private ic_z z;
	private int sw,cnt,dir;
	private string[] dir_sx;
	public ic_dir_dir(ic_z i_z)
	{
		z=i_z;
	}
	public int next()
	{
		if(0==sw || cnt>=dir_sx.Length)
		{
			close();
			return 1;
		}
		dir_s=dir_sx[cnt].Substring(dir);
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
			dir_sx=Directory.GetDirectories(i_dir_s,"*");
		}
		catch(Exception ex)
		{
			z.err_s="dir_dir("+i_dir_s+")"+ex.Message;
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
			dir_sx.Initialize();
			dir_s="";
		}
	}
}
