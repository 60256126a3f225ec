/*
 * Handles the CGI side of a run. It writes the HTTP header and HTML head once, then takes the test
 * mode, language and job from the file name in PATH_INFO. Next it reads the query from
 * QUERY_STRING or standard input and hands each decoded name and value to the shared ic_z object.
 * Results land in fields of z, not in return values. Every failure goes through z.cgi_abort and
 * makes begin return false.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
public class ic_cgi
{
	private ic_z z;
	public ic_cgi(ic_z i_o)
	{
		z=i_o;
	}
	public bool begin(string i_s, string[] i_arg_sx)
	{
		int       a,i;
		StreamWriter stream_writer_o;
		// sw_cgi keeps a second call from writing the header again. AutoFlush sends each line out
		// as soon as it is written.
		if(z.sw_cgi==0)
		{
			z.sw_cgi=1;
			stream_writer_o=new StreamWriter(Console.OpenStandardOutput());
			stream_writer_o.AutoFlush=true;
			Console.SetOut(stream_writer_o);
			Console.WriteLine("Content-Type: text/html;");
			Console.WriteLine("");
			Console.WriteLine("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\"");
			Console.WriteLine("\"http://www.w3.org/TR/html4/strict.dtd\">");
			Console.WriteLine("<html><head>");
			Console.WriteLine("<meta http-equiv=Content-Type content=\"text/html; charset=UTF-8\">");
			Console.WriteLine("<style type=\"text/css\"><!--");
			Console.WriteLine(".bold,.BOLD{font-weight:bold}");
			Console.WriteLine(".black,.BLACK{color:white;background:black}");
			Console.WriteLine(".silver,.SILVER{color:black;background:silver}");
			Console.WriteLine(".gray,.GRAY{color:white;background:gray}");
			Console.WriteLine(".white,.WHITE{color:black;background:white}");
			Console.WriteLine(".maroon,.MAROON{color:white;background:maroon}");
			Console.WriteLine(".red,.RED{color:white;background:red}");
			Console.WriteLine(".purple,.PURPLE{color:white;background:purple}");
			Console.WriteLine(".fuchsia,.FUCHSIA{color:black;background:fuchsia}");
			Console.WriteLine(".green,.GREEN{color:white;background:green}");
			Console.WriteLine(".lime,.LIME{color:black;background:lime}");
			Console.WriteLine(".olive,.OLIVE{color:white;background:olive}");
			Console.WriteLine(".yellow,.YELLOW{color:black;background:yellow}");
			Console.WriteLine(".navy,.NAVY{color:white;background:navy}");
			Console.WriteLine(".blue,.BLUE{color:white;background:blue}");
			Console.WriteLine(".teal,.TEAL{color:white;background:teal}");
			Console.WriteLine(".aqua,.AQUA{color:black;background:aqua}");
			Console.WriteLine("--></style>");
		}
		string reason_s="???";
		z.person_s=" (CGI)";
		// Exactly one argument, the system name, is accepted.
		if(i_arg_sx.Length!=1)
		{
			z.cgi_abort("(CGI) ....exe SYSTEM_NAME");
			return false;
		}
		z.system_s=i_arg_sx[0].ToUpper();
		z.cgi_info_s=i_s;
		// After the last '/', the name needs at least 18 characters before the last dot: "real_"
		// or "test_", a two-letter language, '_' and a ten-character job. For example,
		// "/cgi/real_JA_ABCD800123.exe" gives REAL, JA and ABCD800123. With no dot, nothing is
		// parsed and the abort reason stays "???".
		int   file_i=i_s.LastIndexOf('/');
		file_i++;
		int   dot_i=i_s.LastIndexOf('.');
		if(dot_i==-1){}
		else if(file_i+18>dot_i)
			reason_s="length";
		else
		{
			// The begin part keeps everything through the "_" after the language, so offsets
			// file_i..file_i+7 can be read from it.
			z.cgi_info_begin_s=i_s.Substring(0,file_i+8);
			z.cgi_info_job_s=i_s.Substring(file_i+8,10).ToUpper();
			z.cgi_info_end_s=i_s.Substring(dot_i);
			if("real_"==z.cgi_info_begin_s.Substring(file_i,5))
				z.test_s="REAL";
			else if("test_"==z.cgi_info_begin_s.Substring(file_i,5))
				z.test_s="TEST";
			else
			{
				reason_s="real/test";
				goto L0;
			}
			if(z.cgi_info_begin_s[file_i+7]!='_')
				reason_s="not(_)";
			else
			{
				z.lang_s=z.cgi_info_begin_s.Substring(file_i+5,2).ToUpper();
				if(!job(z.cgi_info_job_s)){reason_s="JOB";}
				else
				{
					string  query_s="";
					// GET takes the query from QUERY_STRING. Any other method reads CONTENT_LENGTH
					// characters from standard input, one Console.Read at a time.
					string  method_s=System.Environment.GetEnvironmentVariable("REQUEST_METHOD");
					if("GET"==method_s)
						query_s=System.Environment.GetEnvironmentVariable("QUERY_STRING");
					else
					{
						string content_length_s=System.Environment.GetEnvironmentVariable("CONTENT_LENGTH");
						if(""!=content_length_s)
						{
							int content_length_i=Convert.ToInt32(content_length_s);
							for(a=0;a<content_length_i;a++)
								query_s+=""+(char)Console.Read();
						}
					}
					if(""!=query_s)
					{
						// Pairs are split on '&' and both halves are URL-decoded; any bad pair
						// aborts the whole request.
						string[]      name_value_sx=query_s.Split(new Char[]{'&'});
						string        name_s="",value_s="";
						for(a=0;a<name_value_sx.Length;a++)
						{
							if(!z.name_value(ref name_s,ref value_s,name_value_sx[a]))
							{
								z.cgi_abort("NAME=VALUE["+html(name_value_sx[a])+"]");
								return false;
							}
							if(!decode(ref name_s,name_s))
							{
								z.cgi_abort("ENCODE NAME["+html(name_value_sx[a])+"]");
								return false;
							}
							if(!decode(ref value_s,value_s))
							{
								z.cgi_abort("ENCODE VALUE["+html(name_value_sx[a])+"]");
								return false;
							}						
							// A plain name is upper-cased before it is set. A decoded name that
							// itself contains '=' is read as a comma-separated list of name=value
							// items, each split again by name_value and set without upper-casing.
							if(name_s.IndexOf('=')==-1)
							{
								if(!common_set(name_s.ToUpper(),value_s))
									return false;
							}
							else
							{
								string[]     name_sx=name_s.Split(new Char[]{','});
								for(i=0;i<name_sx.Length;i++)
								{
									z.name_value(ref name_s,ref value_s,name_sx[i]);
									if(!common_set(name_s,value_s))
										return false;
								}
							}
						}
					}
					return true;
				}
			}
		}
		L0:;
		z.cgi_abort("PATH_INFO("+reason_s+")");
		return false;
	}
	/// <summary>
	/// _JOB must pass the same check as the job in the path. Everything else goes to z.common_set,
	/// whose result is not checked, so only _JOB can make this return false.
	/// </summary>
	private bool common_set(string i_name_s,string i_value_s)
	{
		if("_JOB"==i_name_s)
		{
			i_value_s=i_value_s.ToUpper();
			if(!job(i_value_s))
			{
				z.cgi_abort("_JOB["+html(i_value_s)+"]");
				return false;
			}
			z.job_s=i_value_s;
		}
		else
		{
			z.common_set(i_name_s,i_value_s);
		}
		return true;
	}
	/// <summary>
	/// Escapes text echoed inside error pages; null gives an empty string.
	/// </summary>
	private static string html(string i_s)
	{
		if(null==i_s)
			return "";
		return i_s.Replace("&","&amp;").Replace("<","&lt;").Replace(">","&gt;").Replace("\"","&quot;").Replace("'","&#39;");
	}
	/// <summary>
	/// Accepts only ten characters: four capital letters whose first is not W, X or Y, then "80",
	/// then four digits, e.g. "ABCD800123". A valid job is also stored in z.job_s.
	/// </summary>
	public bool job(string i_s)
	{
		int    a=0;
		if(i_s.Length!=10)
			return false;
		if('V'<i_s[0] && 'Z'>i_s[0])
			return false;
		for(a=0;a<4;a++)
			if('A'>i_s[a] || 'Z'<i_s[a])
				return false;
		if(i_s[4]!='8' || i_s[5]!='0')
			return false;
		for(a=6;a<10;a++)
			if('0'>i_s[a] || '9'<i_s[a])
				return false;
		z.job_s=i_s;
		return true;
	}
	/// <summary>
	/// Undoes URL encoding: '+' becomes a space, and "%XX" becomes a byte; the bytes are read as
	/// UTF-8 and trimmed. Returns false when '%' is not followed by two hex digits.
	/// </summary>
	private bool decode(ref string o_s,string i_s)
	{
		int              a=0,i;
		Encoding         encoding_o=Encoding.GetEncoding("UTF-8");
		ArrayList        work_a=new ArrayList();
		// Example: "a+b%41" yields the bytes for 'a', space, 'b' and 0x41, giving "a bA".
		// Characters other than '%' are cast straight to byte, keeping only their low eight bits.
		// A '%' with fewer than two characters after it fails.
		for(a=0;a<i_s.Length;)
		{
			if(i_s[a]!='%')
			{
				work_a.Add((byte)((i_s[a]=='+')?32:i_s[a]));
				a++;
			}
			else
			{
				a+=3;
				if(a<=i_s.Length && Uri.IsHexDigit(i_s[a-2]) && Uri.IsHexDigit(i_s[a-1]))
					work_a.Add((byte)Convert.ToInt32(i_s.Substring(a-2,2),16));
				else
					return false;
			}
		}
		int               length=0;
		byte[]            work_b=new byte[work_a.Count];
		for(i=0;i<work_a.Count;i++)
			work_b[i]=(byte)work_a[i];
		length=encoding_o.GetCharCount(work_b,0,work_b.Length);
		char[]            work_chars=new char[length];
		encoding_o.GetChars(work_b,0,work_b.Length,work_chars,0);
		o_s=new string(work_chars).Trim();
		return true;
	}
}
