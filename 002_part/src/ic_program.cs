using System;
using System.Collections;
using System.Windows.Forms;
/// <summary>
/// One program level: the program's fields, lists and scripts, and the state of its screen.
/// </summary>
public partial class ic_program
{
	private ic_z z;
	private ic_program previous_o;

	// PERSON: index into z.security_a; C_0, C_2, C_ERROR: indices into control_ix
	public int PERSON = 0;
	public int C_0 = 0;
	public int C_2 = 1;
	public int C_ERROR = 2;
	public int[] control_ix = new int[3];

	public ic_data BEGIN = new ic_data();
	public ic_keyboard keyboard_o;
	public ic_paint_list paint_list_o;
	public ic_data msg_data_o;
	public ic_data now_o = new ic_data();
	public ic_section section_o;
	public ic_read read1_o, read2_o;
	public ic_write write1_o, write2_o;
	public ic_dir dir_o;
	public ic_dir_dir dir_dir_o;

	public ArrayList now_a = new ArrayList();
	public ArrayList set_a = new ArrayList();
	public ArrayList data_a = new ArrayList();
	public ArrayList work_a = new ArrayList();
	public ArrayList table_a = new ArrayList();
	public ArrayList keep_a = new ArrayList();
	public ArrayList sql0_a = new ArrayList();
	public ArrayList sql1_a = new ArrayList();
	public ArrayList sql2_a = new ArrayList();
	public ArrayList sql3_a = new ArrayList();

	public int[] sw_sql_ix = new int[4];
	public int[] sql_cnt_ix = new int[4];
	public int[] sql_record_cnt_ix = new int[4];
	public int[] sql_column_cnt_ix = new int[4];
	public int sql_limit_org;
	public int output_record_cnt, output_column_cnt, file_record_cnt, file_column_cnt;
	public string[] text_sx = new string[7];
	public string[] opt_org_sx = new string[7];
	public int sw_text;

	public string now_kind_s = String.Empty;
	public int now_cnt;
	public string program_s = "NOT";
	public string table_s = String.Empty;
	public string o_o_s = String.Empty;
	public string login_id_s = String.Empty;
	public string login_password_s = String.Empty;
	public string job_permission_s = String.Empty;
	public string job_permission_default_s = String.Empty;
	public string upper_s = String.Empty, lower_s = String.Empty, code_s = String.Empty, code39_s = String.Empty,
		digit11_s = String.Empty, date_s = String.Empty, datetime_s = String.Empty, edit_s = String.Empty,
		edit_error_s = String.Empty, environment_s = String.Empty, space_s = String.Empty, jan_s = String.Empty,
		next_s = String.Empty;

	public int sw_esc, sw_click, skip_cnt, click_line_cnt, click_column_cnt;
	public int line_cnt = 1, column_cnt = 1;
	public int line_start = 2, line_offset = 1, line_occurs = 1, column_offset = 80, column_occurs = 1;
	public int form_max = 1, page_now = 1, line_now, record_max;
	public int click_data_top, click_data_bottom, click_set_top, click_set_bottom, set_input_start;
	public int form_x_max = 80, form_y_max = 25, form_right_max = 80, y_maximum = 25, y_largechange = 24;
	public int sw_x_scroll, sw_y_scroll;
	public int scroll_x_offset, scroll_y_offset, record_start_cnt, scroll_y_line_top, scroll_cnt;

	public ic_program(ic_z i_z, ic_program i_previous_o)
	{
		z = i_z;
		previous_o = i_previous_o;
		keyboard_o = new ic_keyboard(z);
		paint_list_o = new ic_paint_list();
		section_o = new ic_section(z);
		read1_o = new ic_read(z);
		read2_o = new ic_read(z);
		write1_o = new ic_write(z);
		write2_o = new ic_write(z);
		dir_o = new ic_dir(z);
		dir_dir_o = new ic_dir_dir(z);
		msg_data_o = new ic_data();
		if(null != previous_o)
		{
			keep_a = previous_o.keep_a;
			job_permission_default_s = previous_o.job_permission_default_s;
		}
		for(int i = 0; i < text_sx.Length; i++)
		{
			text_sx[i] = opt_org_sx[i] = String.Empty;
		}
	}

	// ----------------------------------------------------------------------------------------
	// Program text (README "Program text"): z.program_a triples [source, line, text]. A line
	// "[PROGRAM name kind table]" starts a program; without one the whole text is one NOT program.
	// Lines starting with '*' are comments. Other headers: [CONTROL c0,c2,error], [LIST line_start,
	// line_offset,line_occurs,column_offset,column_occurs], script blocks [BEGIN] [START] [JUDGE]
	// [SQL] [END], field blocks [SET] [DATA] and [CLICK] (click script of the field before it).
	// Lines before the first header are BEGIN script.
	// ----------------------------------------------------------------------------------------
	public string name_s = String.Empty;
	public int program_ix = -1;
	public string next_program_s = String.Empty;
	public ic_data START = new ic_data(), JUDGE = new ic_data(), SQL = new ic_data(), END = new ic_data();
	public ArrayList text_a = new ArrayList();
	// field lines that hold ?NAME? and are read after BEGIN ran: pairs (field, line)
	public ArrayList field_later_a = new ArrayList();

	// Start index (in z.program_a) of every program; the first is 0.
	private ArrayList program_start()
	{
		ArrayList w_a = new ArrayList();
		w_a.Add(0);
		bool text_b = false;
		for(int i = 0; i + 2 < z.program_a.Count; i += 3)
		{
			string w_s = ((string)z.program_a[i + 2]).Trim();
			if(w_s.ToUpper().StartsWith("[PROGRAM"))
			{
				// comment lines before the first program belong to it
				if(text_b)
					w_a.Add(i);
				else
					w_a[0] = i;
			}
			text_b = text_b || ("" != w_s && !w_s.StartsWith("*"));
		}
		return w_a;
	}

	// Words of a header line "[KEY a b c]"; null when the line is no header.
	private string[] header(string i_s)
	{
		string w_s = i_s.Trim();
		if(!w_s.StartsWith("[") || !w_s.EndsWith("]"))
		{
			return null;
		}
		string[] w_sx = w_s.Substring(1, w_s.Length - 2).Split(new char[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
		return (0 == w_sx.Length) ? null : w_sx;
	}

	// Index of program i_name_s, -1 when there is none.
	private int program_find(string i_name_s)
	{
		foreach(int i in program_start())
		{
			string[] w_sx = header((string)z.program_a[i + 2]);
			if(null != w_sx && "PROGRAM" == w_sx[0].ToUpper() && 1 < w_sx.Length && i_name_s.ToUpper() == w_sx[1].ToUpper())
			{
				return(i);
			}
		}
		return(-1);
	}

	private void numbers(string i_s, params string[] i_name_sx)
	{
		string[] w_sx = i_s.Split(',');
		for(int i = 0; i < w_sx.Length && i < i_name_sx.Length; i++)
		{
			int w_i = 0;
			if(0 == z.to_int(ref w_i, w_sx[i].Trim(), '+'))
			{
				if(null == i_name_sx[i])
					control_ix[i] = w_i;
				else
					GetType().GetField(i_name_sx[i]).SetValue(this, w_i);
			}
		}
	}

	/// <summary>
	/// Loads this level's program from z.program_a; I5TIME runs BEGIN itself afterwards, I5MENU
	/// goes on to the screen.
	/// </summary>
	public int fetch()
	{
		ArrayList start_a = program_start();
		int start = (int)start_a[0];
		if(null != previous_o && String.Empty != previous_o.next_program_s)
		{
			start = program_find(previous_o.next_program_s);
			if(-1 == start)
			{
				z.err_s = "PROGRAM [" + previous_o.next_program_s + "] NOT FOUND";
			}
			previous_o.next_program_s = String.Empty;
		}
		else if(null != previous_o)
		{
			start = (previous_o.program_ix + 1 < start_a.Count) ? (int)start_a[previous_o.program_ix + 1] : -1;
			if(-1 == start)
			{
				z.err_s = "PROGRAM NOT FOUND";
			}
		}
		if(-1 == start || 0 == z.program_a.Count)
		{
			if(0 == z.program_a.Count)
				z.err_s = "PROGRAM IS NULL";
			z.sw_err = 9;
			return(1);
		}
		program_ix = start_a.IndexOf(start);
		// a job's first level: the end of the chain (ic_sc.main, use_job(0)) counts its use
		if('J' == z.program_c && null == previous_o)
		{
			z.sw_use_job = 1;
		}
		int end_i = (program_ix + 1 < start_a.Count) ? (int)start_a[program_ix + 1] : z.program_a.Count;
		job_permission_s = job_permission_default_s;

		ic_data script_o = BEGIN;
		ArrayList list_a = null;
		ic_data field_o = null;
		int sw_click_i = 0;
		for(int i = start; i < end_i; i += 3)
		{
			string line_s = (string)z.program_a[i + 2];
			string w_s = line_s.Trim();
			if(w_s.StartsWith("*"))
			{
				continue;
			}
			string[] w_sx = header(line_s);
			if(null != w_sx)
			{
				string key_s = w_sx[0].ToUpper();
				string arg_s = (1 < w_sx.Length) ? w_s.Substring(w_s.IndexOf(w_sx[1], 1), w_s.Length - 1 - w_s.IndexOf(w_sx[1], 1)) : String.Empty;
				if("CLICK" == key_s && null != field_o)
				{
					sw_click_i = 1;
					continue;
				}
				script_o = null;
				list_a = null;
				if("PROGRAM" == key_s)
				{
					name_s = (1 < w_sx.Length) ? w_sx[1].ToUpper() : String.Empty;
					program_s = (2 < w_sx.Length) ? w_sx[2].ToUpper() : "NOT";
					table_s = (3 < w_sx.Length) ? w_sx[3] : String.Empty;
				}
				else if("CONTROL" == key_s)
					numbers(arg_s, null, null, null);
				else if("LIST" == key_s)
					numbers(arg_s, "line_start", "line_offset", "line_occurs", "column_offset", "column_occurs");
				else if("BEGIN" == key_s) script_o = BEGIN;
				else if("START" == key_s) script_o = START;
				else if("JUDGE" == key_s) script_o = JUDGE;
				else if("SQL" == key_s) script_o = SQL;
				else if("END" == key_s) script_o = END;
				else if("SET" == key_s) list_a = set_a;
				else if("DATA" == key_s) list_a = data_a;
				else
				{
					z.err_s = "PROGRAM LINE [" + w_s + "] NG";
					z.sw_err = 9;
					return(1);
				}
				field_o = null;
				sw_click_i = 0;
				continue;
			}
			if(null != script_o)
			{
				script_o.section_s += line_s + Environment.NewLine;
				continue;
			}
			if(null == list_a || String.Empty == w_s)
			{
				continue;
			}
			// an indented line belongs to the script of the field above it
			if(null != field_o && Char.IsWhiteSpace(line_s[0]))
			{
				if(0 == sw_click_i)
					field_o.section_s += line_s + Environment.NewLine;
				else
					field_o.click_s += line_s + Environment.NewLine;
				continue;
			}
			sw_click_i = 0;
			field_o = new ic_data(String.Empty, z);
			if(-1 != w_s.IndexOf('?'))
			{
				field_later_a.Add(field_o);
				field_later_a.Add(w_s);
			}
			else if(0 != field(field_o, w_s))
			{
				z.sw_err = 9;
				return(1);
			}
			if(w_s.Substring(w_s.IndexOf(' ') + 1).Trim().StartsWith("'"))
				text_a.Add(field_o);
			else
				list_a.Add(field_o);
		}
		BEGIN.name_s = "BEGIN";
		if('T' == z.program_c)
		{
			return(0);
		}
		return screen();
	}

	/// <summary>
	/// Reads a field line "line,column[,length0] NAME{length1,length2,type1,type2}{check1}{check2}{message}title"
	/// (the form ic_sql publishes; the SET form NAME{length1,length2,type1,type2}title is the same
	/// without the later braces), or a text "line,column 'text'".
	/// </summary>
	public int field(ic_data o_data_o, string i_s)
	{
		int sp = i_s.IndexOf(' ');
		string[] pos_sx = (-1 == sp ? i_s : i_s.Substring(0, sp)).Split(',');
		string def_s = (-1 == sp) ? String.Empty : i_s.Substring(sp + 1).Trim();
		if(2 > pos_sx.Length || 0 != z.to_int(ref o_data_o.line, pos_sx[0], '+') || 0 != z.to_int(ref o_data_o.column, pos_sx[1], '+') || String.Empty == def_s)
		{
			z.err_s = "FIELD LINE [" + i_s + "] NG";
			return(1);
		}
		if(def_s.StartsWith("'"))
		{
			o_data_o.data_s = def_s.Trim('\'').Replace("''", "'");
			o_data_o.length0 = z.form_length(o_data_o.data_s);
			return(0);
		}
		int b = def_s.IndexOf('{');
		o_data_o.name_s = ((-1 == b) ? def_s : def_s.Substring(0, b)).Trim().ToUpper();
		ArrayList group_a = new ArrayList();
		int e = b;
		while(-1 != b && b == e)
		{
			e = def_s.IndexOf('}', b);
			if(-1 == e)
			{
				z.err_s = "FIELD LINE [" + i_s + "] '}' NOT FOUND";
				return(1);
			}
			group_a.Add(def_s.Substring(b + 1, e - b - 1));
			b = e + 1;
			e = (b < def_s.Length && '{' == def_s[b]) ? b : -1;
		}
		if(-1 != b && b <= def_s.Length)
		{
			o_data_o.title_s = def_s.Substring(b);
		}
		if(0 < group_a.Count)
		{
			string[] w_sx = ((string)group_a[0]).Split(',');
			if(0 < w_sx.Length) z.to_int(ref o_data_o.length1, w_sx[0].Trim(), '+');
			if(1 < w_sx.Length) z.to_int(ref o_data_o.length2, w_sx[1].Trim(), '+');
			if(2 < w_sx.Length && String.Empty != w_sx[2].Trim()) o_data_o.type1_s = w_sx[2].Trim();
			if(3 < w_sx.Length && String.Empty != w_sx[3].Trim()) o_data_o.type2_c = w_sx[3].Trim()[0];
		}
		if(1 < group_a.Count) o_data_o.check1_s = (string)group_a[1];
		if(2 < group_a.Count) o_data_o.check2_s = (string)group_a[2];
		if(3 < group_a.Count) o_data_o.message_s = (string)group_a[3];
		string t_s = o_data_o.type1_s;
		if(2 < pos_sx.Length)
			z.to_int(ref o_data_o.length0, pos_sx[2], '+');
		else if(z.equal(t_s, "D", "T", "E"))
			o_data_o.length0 = ("D" == t_s) ? 8 : ("T" == t_s ? 14 : 17);
		else if(z.equal(t_s, "+", "-"))
			o_data_o.length0 = o_data_o.length1 + ("-" == t_s ? 1 : 0);
		else
			o_data_o.length0 = o_data_o.length1;
		return(0);
	}

	/// <summary>Ends the level: phase STOP, the pick list hidden, then its [END] script (errors go to z.err_s as usual).</summary>
	public void end()
	{
		now_kind_s = "STOP";
		if(null != z.listbox_o)
		{
			z.listbox_o.clear();
		}
		if(String.Empty != END.section_s)
		{
			section("END", END);
		}
	}

	/// <summary>
	/// Switches (%), fixed values (@), the version check against @ZZZZ_VERSION1/2, and the language
	/// file (ic_section reads NOT_FOUND from it, in I5TIME too).
	/// </summary>
	public int read_etc()
	{
		int ix = 0;
		int version_ix = 0;
		ic_data data_o = new ic_data();

		if(0 == z.lang_a.Count && 0 != z.lang(z.os_drive_s + z.DIR_S + "I" + z.DIR_S))
		{
			return(1);
		}

		// Initialization of switch processing
		if(z.init_sw() != 0)
		{
			return(1);
		}

		// Initial value file reading
		if(z.init_fix() != 0)
		{
			return(1);
		}

		// Document compatibility verification 1
		if(z.program_o.find_name(ref ix, ref data_o, "ZZZZ_VERSION1", z.fix_a) != 0)
		{
			z.err_s = "@ZZZZ_VERSION1 NOT FOUND";
			return(1);
		}

		// Numerical check
		if(z.to_int(ref version_ix, data_o.data_s, '+') != 0)
		{
			z.err_s = "@ZZZZ_VERSION1 NOT NUMERIC";
			return(1);
		}

		// Version check
		if(version_ix != ic_version.version1)
		{
			z.err_s = "@ZZZZ_VERSION1(" + version_ix + ") != " + ic_version.version1 + " UNMATCH";
			return(1);
		}

		// Document compatibility verification 2 (skipped for ZZZZ010517 and ZZZZ010537)
		if("ZZZZ010517" != z.job_s && "ZZZZ010537" != z.job_s)
		{
			if(z.program_o.find_name(ref ix, ref data_o, "ZZZZ_VERSION2", z.fix_a) != 0)
			{
				z.err_s = "@ZZZZ_VERSION2 NOT FOUND(ZZZZ010517,ZZZZ010537 SKIP)";
				return(1);
			}

			// Numerical check
			if(z.to_int(ref version_ix, data_o.data_s, '+') != 0)
			{
				z.err_s = "@ZZZZ_VERSION2 NOT NUMERIC(ZZZZ010517,ZZZZ010537 SKIP)";
				return(1);
			}

			// Version check
			if(version_ix > ic_version.version2)
			{
				z.err_s = "@ZZZZ_VERSION2(" + version_ix + ") > " + ic_version.version2
					+ " UNMATCH(ZZZZ010517,ZZZZ010537 SKIP)";
				return(1);
			}
		}
		return(0);
	}

	/// <summary>Runs one script of kind i_kind_s ("BEGIN", "?", "CLICK", "COLOR", ...).</summary>
	public int section(string i_kind_s, ic_data i_data_o)
	{
		return section_o.section(i_kind_s, i_data_o);
	}

	/// <summary>EXIT/EXIT2/EXIT3 with a program name: the next level runs that program.</summary>
	public int exit(string i_target_s, string i_cmd_s)
	{
		if(-1 == program_find(i_target_s))
		{
			z.err_s = i_cmd_s + " PROGRAM [" + i_target_s + "] NOT FOUND";
			return(1);
		}
		next_program_s = i_target_s.ToUpper();
		z.sw_program = -2;
		return(0);
	}

	/// <summary>Stores a !NAME value; keep values live as long as the level chain.</summary>
	public void set_keep(string i_name_s, string i_value_s)
	{
		z.set_name_data(keep_a, "!" + i_name_s.ToUpper(), i_value_s);
	}

	/// <summary>
	/// A name of the program: DATA and SET fields, W work names, #common, %switch, !keep and &amp;table
	/// entries. 0 = found, with its kind.
	/// </summary>
	public int find_name(ref ic_data o_data_o, ref string o_kind_s, string i_name_s)
	{
		string n_s = i_name_s.Trim().ToUpper();
		int i = 0;
		if(String.Empty == n_s)
		{
			z.err_s = "DATA NAME IS NULL";
			return(1);
		}
		if(0 == z.get_name(ref i, ref o_data_o, data_a, n_s)) { o_kind_s = "DATA"; return(0); }
		i = 0;
		if(0 == z.get_name(ref i, ref o_data_o, set_a, n_s)) { o_kind_s = "SET"; return(0); }
		i = 0;
		if(0 == z.get_name(ref i, ref o_data_o, work_a, n_s)) { o_kind_s = "WORK"; return(0); }
		i = 0;
		if(n_s.StartsWith("#") && 0 == z.get_name(ref i, ref o_data_o, z.common_a, n_s.Substring(1))) { o_kind_s = "COMMON"; return(0); }
		i = 0;
		if(n_s.StartsWith("%") && 0 == z.get_name(ref i, ref o_data_o, z.sw_a, n_s.Substring(1))) { o_kind_s = "SW"; return(0); }
		i = 0;
		if(n_s.StartsWith("!") && !now_kind_s.StartsWith("STOP") && 'T' != z.program_c && 0 == z.get_name(ref i, ref o_data_o, keep_a, n_s)) { o_kind_s = "KEEP"; return(0); }
		i = 0;
		if(n_s.StartsWith("&") && 0 == z.get_name(ref i, ref o_data_o, table_a, n_s)) { o_kind_s = "TABLE"; return(0); }
		z.err_s = "DATA NAME [" + i_name_s + "] NOT FOUND";
		return(1);
	}

	/// <summary>Searches i_a from io_i for i_name_s; 0 = found.</summary>
	public int find_name(ref int io_i, ref ic_data o_data_o, string i_name_s, ArrayList i_a)
	{
		if(0 > io_i)
		{
			io_i = 0;
		}
		return z.get_name(ref io_i, ref o_data_o, i_a, i_name_s);
	}

	/// <summary>
	/// Value and type character of a token: 'text' (with '' for '), a number, a reserved _NAME, @fixed
	/// value, or any name find_name knows. 0 = resolved.
	/// </summary>
	public int set_data(ref string o_value_s, ref char o_type_c, string i_token_s)
	{
		return set_data(ref o_value_s, ref o_type_c, i_token_s, 0);
	}

	/// <summary>i_sw 1: names only (IF_NAME), literals do not count.</summary>
	public int set_data(ref string o_value_s, ref char o_type_c, string i_token_s, int i_sw)
	{
		string t_s = i_token_s.Trim();
		decimal w_d;
		o_type_c = ' ';
		if(0 == i_sw)
		{
			if(String.Empty == t_s)
			{
				o_value_s = String.Empty;
				return(0);
			}
			if(2 <= t_s.Length && t_s.StartsWith("'") && t_s.EndsWith("'"))
			{
				o_value_s = t_s.Substring(1, t_s.Length - 2).Replace("''", "'");
				return(0);
			}
			if(Char.IsDigit(t_s[t_s.Length - 1]) && (Char.IsDigit(t_s[0]) || z.equal(t_s[0], '-', '+', '.'))
				&& decimal.TryParse(t_s, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out w_d))
			{
				o_value_s = t_s;
				o_type_c = '-';
				return(0);
			}
		}
		string n_s = t_s.ToUpper();
		string r_s = reserved(n_s);
		if(null != r_s)
		{
			o_value_s = r_s;
			o_type_c = n_s.EndsWith("_COUNT") ? '+' : ' ';
			return(0);
		}
		ic_data data_o = new ic_data();
		string kind_s = String.Empty;
		int i = 0;
		if(n_s.StartsWith("@") && 1 < n_s.Length)
		{
			if(0 != z.get_name(ref i, ref data_o, z.fix_a, n_s.Substring(1)))
			{
				z.err_s = "DATA NAME [" + i_token_s + "] NOT FOUND";
				return(1);
			}
		}
		else if("_COUNTER" == n_s)
			data_o = (ic_data)z.common_a[0];
		else if(0 != find_name(ref data_o, ref kind_s, n_s))
			return(1);
		o_value_s = data_o.data_s;
		o_type_c = ("" == data_o.type1_s) ? ' ' : data_o.type1_s[0];
		return(0);
	}

	// Values of the reserved names read back; null for any other name.
	private string reserved(string i_s)
	{
		switch(i_s)
		{
			case "_DATA": return (0 <= now_cnt && now_cnt < now_a.Count) ? ((ic_data)now_a[now_cnt]).data_s : now_o.data_s;
			case "_JOB_PERMISSION": return job_permission_s;
			case "_UPPER": return upper_s;
			case "_LOWER": return lower_s;
			case "_CODE": return code_s;
			case "_CODE39": return code39_s;
			case "_DIGIT11": return digit11_s;
			case "_DATE": return date_s;
			case "_DATETIME": return datetime_s;
			case "_EDIT": return edit_s;
			case "_EDIT_ERROR": return edit_error_s;
			case "_ENVIRONMENT": return environment_s;
			case "_SPACE": return space_s;
			case "_JAN": return jan_s;
			case "_NEXT": return next_s;
			case "_ESC": return sw_esc.ToString();
			case "_RETURN_SQL": return z.sw_return_sql.ToString();
			case "_REAL_TEST": return z.real_test_s;
			case "_SQL_LIMIT": return sql_limit_org.ToString();
			case "_TRACE": return z.sw_trace_s;
			case "_JOB": return z.job_s;
			case "_HEAD": return z.job_name_s;
			case "_TITLE": return z.title_s;
			case "_PAGE_SW": return z.page_sw_s;
			case "_LOGIN_ID": return login_id_s;
			case "_PERSON": return z.person_s;
			case "_LANG": return z.lang_s;
			case "_LANG_SYSTEM": return z.lang_system_s;
			case "_SYSTEM": return z.system_s;
			case "_SYSTEM_NAME": return z.system_name_s;
			case "_DB_SOFT": return z.db_soft_s;
			case "_INSTANCE": return z.instance_s;
			case "_SQL_COUNT": return z.sql_count.ToString();
			case "_RECORD_COUNT": return z.db_record_cnt.ToString();
			case "_COLUMN_COUNT": return z.db_column_cnt.ToString();
			case "_OUTPUT_RECORD_COUNT": return output_record_cnt.ToString();
			case "_OUTPUT_COLUMN_COUNT": return output_column_cnt.ToString();
			case "_FILE_RECORD_COUNT": return file_record_cnt.ToString();
			case "_FILE_COLUMN_COUNT": return file_column_cnt.ToString();
			case "_RECEIVE": return z.receive_s;
			case "_RECEIVE_SW": return z.receive_sw_s;
			case "_RECEIVE_LANG": return z.receive_lang_s;
			case "_RECEIVE_SYSTEM": return z.receive_system_s;
			case "_RECEIVE_JOB": return z.receive_job_s;
			case "_RECEIVE_PERSON": return z.receive_person_s;
			case "_RECEIVE_COMPUTER_NAME": return z.receive_computer_name_s;
		}
		return null;
	}
}
