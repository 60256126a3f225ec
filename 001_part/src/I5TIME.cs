/*
 * Runs a scheduled job group. Settings come from the command line or, when started as a CGI
 * program, from ic_cgi. The group's steps are looked up in the menu table and each step is run
 * through the shared ic_z object z, whose fields every helper call reads and writes. Each step is
 * logged START and STOP, and the whole run is reported BEGIN and END. Failures after startup jump
 * to one error path that reports ERROR. Exits go through L1, which may send a NET SEND note to a
 * client, and L2, which logs an error file when rc is nonzero and always calls z.cgi_end.
 */
using System;
using System.Collections;
class I5TIME
{
	private static ic_z       z=new ic_z();
	private static string     work_s,w_s;
	/// <summary>
	/// The menu query fills this as a flat list of pairs: the step number (ZZZZ_MENU3), then its
	/// name (ZZZZ_MENU). So a step is at index i and its name at i+1.
	/// </summary>
	private static ArrayList  menu_a=new ArrayList();
	private static int        i=0;
	private static int        rc=0;
	/// <summary>
	/// Set to 1 once a step number is known: a job argument of ten or more characters, or any CGI
	/// job. The query then matches that step instead of every step above '00'.
	/// </summary>
	private static int        sw_menu3=0;
	private static string     jobg_s="";
	/// <summary>
	/// Prefix for the step comparison. With ALL or AT it is '&gt;', giving '&gt;=' so that step and
	/// all later ones run. With ONE or TRACE it is empty, giving '=' for just that step.
	/// </summary>
	private static string     step_s="";
	private static string     menu0_s="????";
	private static string     menu1_s="??";
	private static string     menu2_s="??";
	private static string     menu3_s="  ";
	private static string     opt_s="ALL";
	private static string     end_s=" ";
	private static string     client_s="";
	private static string     net_send_s="End";
	private static string     time_job_s="??-??";
	private static ic_cgi     cgi_o;
	static void Main(string[] i_arg_sx)
	{
		// Taken first so the END and ERROR reports cover the whole run.
		z.jobg_begin_time_s=z.datetime(DateTime.Now,0);
		if(ic_version.version("TIME",i_arg_sx))
			goto L2;
		z.person_s=" (TIME)";
		z.common_counter();
		if(2>i_arg_sx.Length)
		{
			z.job_s="CGI";
			if(1==i_arg_sx.Length)
			{
				z.system_s=i_arg_sx[0];
				if(0!=z.option(z.server_file_path()+z.DIR_S+"BIN"+z.DIR_S,z.server_name_s+"_"+z.system_s+".I"))
				{
					rc=9;
					goto L2;
				}
			}
			if(0==i_arg_sx.Length)
			{
				z.err_s="ARG.Length=0";
				rc=9;
				goto L2;
			}
			// A non-empty PATH_INFO starts CGI mode. If begin fails, control skips straight to L1
			// with rc still 0.
			string path_info_s=Environment.GetEnvironmentVariable("PATH_INFO")+"";
			if(""!=path_info_s)
			{
				cgi_o=new ic_cgi(z);
				if(!cgi_o.begin(path_info_s,i_arg_sx))
				{
					goto L1;
				}
			}
		}
		z.program_list_o=new ic_program_list(z);
		z.program_c='T';
		if(0==z.sw_cgi && 0<i_arg_sx.Length)
			z.lang_s=z.lang_system_s=i_arg_sx[0].ToUpper();
		// Argument 1 is the connect timeout and argument 2 the SQL timeout. When to_int reports a
		// failure, the defaults 30 and 600 are used.
		if(1<i_arg_sx.Length && 0!=z.to_int(ref z.timeout_connect,i_arg_sx[1],'+'))
			z.timeout_connect=30;
		if(2<i_arg_sx.Length && 0!=z.to_int(ref z.timeout_sql,i_arg_sx[2],'+'))
			z.timeout_sql=600;
		if(3<i_arg_sx.Length)
			z.test_s=i_arg_sx[3].ToUpper();
		if(4<i_arg_sx.Length)
			z.system_s=i_arg_sx[4].ToUpper();
		if(6<i_arg_sx.Length)
			z.hh_s=i_arg_sx[6].ToUpper();
		if(7<i_arg_sx.Length)
			z.mm_s=i_arg_sx[7].ToUpper();
		// Argument 8 is the job code. Its first four characters form menu0, and shorter codes are
		// left-padded with Z ("AB" becomes "ZZAB"). Characters 4-5, 6-7 and 8-9 give menu1, menu2
		// and menu3 when the code is long enough, so "ABCD800123" gives ABCD, 80, 01 and 23.
		if(8<i_arg_sx.Length)
		{
			i=i_arg_sx[8].Length;
			if(3<i)
				menu0_s=i_arg_sx[8].Substring(0,4).ToUpper();
			else if(1==i)
				menu0_s="ZZZ"+i_arg_sx[8].ToUpper();
			else if(2==i)
				menu0_s="ZZ"+i_arg_sx[8].ToUpper();
			else if(3==i)
				menu0_s="Z"+i_arg_sx[8].ToUpper();
			if(5<i)
				menu1_s=i_arg_sx[8].Substring(4,2).ToUpper();
			if(7<i)
				menu2_s=i_arg_sx[8].Substring(6,2).ToUpper();
			if(9<i)
			{
				menu3_s=i_arg_sx[8].Substring(8,2).ToUpper();
				sw_menu3=1;
			}
			z.jobg_job_s=i_arg_sx[8];
		}
		if(9<i_arg_sx.Length)
			opt_s=i_arg_sx[9].ToUpper();
		// Argument 10 names the client to notify, with its first character dropped; "-" means no
		// client.
		if(10<i_arg_sx.Length && "-"!=i_arg_sx[10])
		{
			client_s=i_arg_sx[10].Substring(1).ToUpper();
			z.trace_s="_TRACE_"+client_s+".TXT";
		}
		z.path_s=z.server_tmp_path();
		if(0!=z.change_dir(z.path_s))
		{
			rc=9;
			goto L2;
		}
		// From the command line, any test mode other than REAL becomes TEST. In CGI mode, the job
		// set by ic_cgi is split into the same four parts and only that one step runs.
		if(0==z.sw_cgi)
		{
			jobg_s=z.job_s=menu0_s+menu1_s+menu2_s+menu3_s;
			if("REAL"!=z.test_s) z.test_s="TEST";
			time_job_s=z.hh_s+"-"+z.mm_s;
			if(0!=z.option(z.server_file_path()+z.DIR_S+"BIN"+z.DIR_S,z.server_name_s+"_"+z.system_s+".I"))
			{
				rc=9;
				goto L2;
			}
		}
		else
		{
			jobg_s=z.jobg_job_s=z.job_s;
			menu0_s=z.job_s.Substring(0,4);
			menu1_s=z.job_s.Substring(4,2);
			menu2_s=z.job_s.Substring(6,2);
			menu3_s=z.job_s.Substring(8,2);
			sw_menu3=1;
			opt_s=("TEST"==z.test_s)?"TRACE":"ONE";
		}
		if(0!=z.program_o.read_etc())
		{
			rc=9;
			goto L2;
		}
		if("TRACE"==opt_s || "TEST"==z.test_s)
		{
			z.sw_trace_s="1";
			z.trace(0,"TIME_TRACE("+z.job_s+")");
		}
		// TIME, RUN, START_TIME and any unknown option all end on the error path.
		if(z.equal(opt_s,"ALL","AT"))
			step_s=">";
		else if(z.equal(opt_s,"ONE","TRACE"))
			step_s="";
		else
		{
			if(z.equal(opt_s,"TIME","RUN"))
			{
				z.err_s="STATUS("+opt_s+") NG";
				step_s="*";
			}
			else if("START_TIME"==opt_s)
				{z.err_s="[START TIME < NOW+2]";}
			else
				z.err_s="OPTION("+opt_s+") NG";
			goto L0;
		}
		if(menu1_s[0]<'5')
		{
			z.err_s="menu1<'50'";
			goto L0;
		}
		z.time_send("",z.jobg_job_s,"BEGIN",opt_s);
		// Quotes in each value are doubled in the SQL text. Unless the option is TRACE, only rows
		// with a blank ZZZZ_TEST match, plus rows marked TEST in a TEST run. Cancelled rows are
		// always left out.
		work_s="SELECT ZZZZ_MENU3,ZZZZ_MENU "+
			"FROM "+z.sql_o.m_real_dbo_zzzz()+"_I_MENU_TABLE "+
			"WHERE ZZZZ_LANG='"+z.lang_system_s.Replace("'","''")+"' "+
			"AND ZZZZ_MENU0='"+menu0_s.Replace("'","''")+"' "+
			"AND  ZZZZ_MENU1='"+menu1_s.Replace("'","''")+"' "+
			"AND  ZZZZ_MENU2='"+menu2_s.Replace("'","''")+"' "+
			"AND  ZZZZ_MENU3"+((0==sw_menu3)? ">'00'":step_s+"='"+menu3_s.Replace("'","''")+"' ")+
			((!("TRACE"==opt_s))?" AND ZZZZ_TEST IN(' '"+((!("TEST"==z.test_s))?")":",'TEST')"):"")+
			" AND Z_CANCEL IS NULL";
		if(0!=z.sql_o.sql_dbo_zzzz(menu_a,work_s))
			goto L0;
		if(0==z.db_record_cnt)
		{
			z.err_s="JOB NOT FOUND("+z.job_s+")";
			goto L0;
		}
		// One program-list entry is kept for the running step; each pass replaces it by calling
		// del_last and then add_last.
		z.program_list_o.add_last();
		for(i=0;menu_a.Count>i;)
		{
			z.begin_time_s=z.datetime(DateTime.Now,0);
			z.program_list_o.del_last();
			z.program_list_o.add_last();
			z.real_test_s=z.test_s;
			z.job_s=menu0_s+menu1_s+menu2_s+menu_a[i];
			z.job_name_s=(string)menu_a[i+1];
			if(""==z.jobg_begin_job_s)
			{
				z.jobg_begin_job_s=z.job_s;
				z.jobg_begin_menu_s=z.job_name_s;
			}
			z.update_time("RUN","");
			w_s="w "+z.datetime_edit(z.begin_time_s,1).Substring(0,19)+" "+
				z.server_name_s.PadRight(16)+z.system_s.PadRight(9)+
				z.job_s.PadRight(9)+"[START] "+
				client_s+" "+z.job_name_s;
			z.insert_time_log("",z.job_s,"START",z.job_name_s);
			// Each step's program is read, fetched and its BEGIN section run. Any failure sends
			// the whole group to the error path, so later steps do not run.
			if(0!=z.read_program())
				goto L0;
			if(0!=z.program_o.fetch())
				goto L0;
			if(0!=z.program_o.section("BEGIN",z.program_o.BEGIN))
				goto L0;
			z.use_job(1);
			z.insert_time_log(z.begin_time_s,z.job_s,"STOP",z.job_name_s);
			// With ONE or TRACE, the loop ends after the first matching row.
			if("ALL"!=opt_s && "AT"!=opt_s)
				break;
			i++;
			i++;
		}
		// The group name is restored here because the loop set job_s to each step's name.
		z.job_s=jobg_s;
		z.time_send(z.jobg_begin_time_s,z.job_s,"END",opt_s);
		z.update_time("","");
		z.err_s="";
		goto L1;
		// Error path. The three error texts are joined and passed through set_form_length with 200
		// before being reported and stored.
		L0:;
		z.end_time_s=z.datetime(DateTime.Now,0);
		w_s=z.set_form_length(z.err_s+" "+z.err2_s+" "+z.err3_s,200);
		z.time_send(z.jobg_begin_time_s,z.job_s,"ERROR",w_s);
		z.update_time("ERROR",w_s);
		end_s="ERROR";
		net_send_s="ERROR";
		L1:;
		if(""!=client_s)
		{
			if("ERROR"!=end_s)
				z.err_s=z.err2_s=z.err3_s="";
			work_s="NET SEND "+client_s+" "+net_send_s+" "+time_job_s+" "+z.job_s+" "+
				z.err_s+" "+z.err2_s+" "+z.err3_s;
			// The characters > < | & are turned into '?' and the text is cut to 120 characters
			// before it is handed to z.command.
			work_s=work_s.Replace('>','?').Replace('<','?').Replace('|','?').Replace('&','?');
			if(120<work_s.Length)
				work_s=work_s.Substring(0,120);
			z.command(work_s);
		}	
		// Only the startup checks set rc, so errors during job runs are reported by the error path
		// instead of being logged here.
		L2:;
		if(0!=rc)
			z.log_file(0,"ERROR("+z.job_s+")"+z.err_s+"/"+z.err2_s,"ERROR_"+z.job_s+".TXT");
		z.cgi_end();
	}
}
