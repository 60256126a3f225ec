using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
/// <summary>
/// Screen part of a program level: showing the fields, taking input, phases, lists and scrolling.
/// Index 0 of set_a is the START choice (INPUT), the record mark (OUTPUT) or a placeholder (NOT);
/// index 0 of data_a is a placeholder, since ic_sc's click hit test starts at 1. INPUT and OUTPUT
/// place their [DATA] fields relative to a record of the list (line 0 = the record's first row);
/// NOT keeps its field rows relative to row 3 (see screen).
/// </summary>
public partial class ic_program
{
	public int fix_top = 2;        // first screen row that scrolls; rows above it stay
	public int msg_line = 24;      // row of the message line (shown on screen row form_y_max-1)
	public int start_mode;         // INPUT: 1 add, 2 change, 3 delete
	public int record_column;      // values of one list record in sql0_a
	private int y_extent, x_extent;
	private bool list_b;           // the program shows a list of records from sql0_a
	private ic_data judge_o;
	private ArrayList judge_a = new ArrayList();
	private string msg_s;          // message shown during this input; null = none
	private string soft_s = String.Empty;
	private string title_s = String.Empty;   // _TITLE set by this level's BEGIN

	// Screen after fetch: runs BEGIN, then builds the screen (screen_build).
	private int screen()
	{
		z.sw_program = -1;
		now_kind_s = String.Empty;
		START.name_s = "START";
		JUDGE.name_s = "JUDGE";
		SQL.name_s = "SQL";
		END.name_s = "END";
		string w_title_s = z.title_s;
		z.title_s = String.Empty;
		int rc = section("BEGIN", BEGIN);
		title_s = z.title_s;
		if(String.Empty == title_s)
			z.title_s = w_title_s;
		if(0 != rc)
		{
			return(1);
		}
		// BEGIN went on to another level (EXIT{+1}, EXIT{name}): this screen is built when the chain comes back (main)
		if(-1 != z.sw_program)
		{
			return(0);
		}
		return(screen_build());
	}

	// The rest of screen(): reads the fields that waited for BEGIN, paints and arms the first input.
	private int screen_build()
	{
		for(int i = 0; i + 1 < field_later_a.Count; i += 2)
		{
			string w_s = String.Empty;
			if(0 != z.edit(ref w_s, (string)field_later_a[i + 1]) || 0 != field((ic_data)field_later_a[i], w_s))
			{
				z.sw_err = 9;
				return(1);
			}
		}
		// a NOT program without fields and texts has nothing to show or wait for: it ends after BEGIN
		if("NOT" == program_s && 0 == set_a.Count + data_a.Count + text_a.Count)
		{
			end_level();
			return(0);
		}
		ic_data w_o;
		if("INPUT" == program_s)
		{
			string s = lang(z.txt_start_0);
			w_o = new ic_data("_START", String.Empty, "9", 2, z.form_length(s) + 2, 1, 1, 0, z);
			// "0:End 1:Add ..." gives the pick list 0,End,1,Add,...
			foreach(string p_s in s.Replace(',', ' ').Replace('?', ' ').Split(new char[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries))
			{
				int c = p_s.IndexOf(':');
				if(0 < c)
					w_o.check2_s += ("" == w_o.check2_s ? "" : ",") + p_s.Substring(0, c) + "," + p_s.Substring(c + 1);
			}
		}
		else
			w_o = new ic_data("OUTPUT" == program_s ? "_MARK" : String.Empty, String.Empty, "9", 0, 1, "OUTPUT" == program_s ? 1 : 0, 1, 0, z);
		set_a.Insert(0, w_o);
		data_a.Insert(0, new ic_data(String.Empty, z));
		judge_o = new ic_data("_JUDGE", String.Empty, "9", 0, 0, 1, 1, 0, z);
		judge_o.check1_s = "1,0";
		judge_a.Add(judge_o);
		links(set_a);
		links(data_a);
		if("NOT" == program_s)
		{
			// NOT: one record from row 3, so that ic_sc's click (+1 row in NOT) and scroll formulas,
			// counted from scroll_y_line_top 2, land on the field's row
			line_start = 3;
			line_occurs = column_occurs = 1;
			for(int i = 1; i < data_a.Count; i++)
				((ic_data)data_a[i]).line -= line_start;
		}
		geometry();
		paint_all();
		line_cnt = column_cnt = ("NOT" == program_s) ? 1 : 0;
		if("NOT" == program_s)
			go_data();
		else if("INPUT" == program_s)
			go_start();
		else
			go_set();
		if(0 != z.sw_err && 5 != z.sw_err)
		{
			return(1);
		}
		if(-1 == z.sw_program)
		{
			arm(Keys.None);
		}
		return(0);
	}

	// A field with a CLICK script is an output field ('O'); left_cnt links each field to the nearest
	// field left of it on its row (ic_sc's click walks that chain back from the current field).
	private void links(ArrayList i_a)
	{
		for(int i = 1; i < i_a.Count; i++)
		{
			ic_data d = (ic_data)i_a[i];
			if(String.Empty != d.click_s && ' ' == d.mark2_c)
				d.mark2_c = 'O';
			for(int j = 1; j < i_a.Count; j++)
			{
				ic_data l = (ic_data)i_a[j];
				if(l.line == d.line && l.column < d.column && (-1 == d.left_cnt || ((ic_data)i_a[d.left_cnt]).column < l.column))
					d.left_cnt = j;
			}
		}
	}

	private string lang(int i_ix)
	{
		return (0 <= i_ix && i_ix < z.lang_a.Count) ? (string)z.lang_a[i_ix] : String.Empty;
	}

	// Screen size 80x25 (X_MAX, Y_MAX); a larger screen scrolls. The message line is the last row.
	private void geometry()
	{
		list_b = "OUTPUT" == program_s || ("INPUT" == program_s && String.Empty != START.section_s);
		int fixed_i = ("INPUT" == program_s) ? 2 : 1;
		click_set_top = click_set_bottom = 0;
		x_extent = y_extent = 2;
		for(int i = 1; i < set_a.Count; i++)
		{
			ic_data d = (ic_data)set_a[i];
			click_set_top = (0 == click_set_top || d.line < click_set_top) ? d.line : click_set_top;
			click_set_bottom = Math.Max(click_set_bottom, d.line);
			x_extent = Math.Max(x_extent, d.column + d.length0 - 1);
		}
		fixed_i = Math.Max(fixed_i, click_set_bottom);
		if("NOT" != program_s && line_start <= fixed_i + (list_b ? 1 : 0))
		{
			line_start = fixed_i + (list_b ? 2 : 1);
		}
		line_offset = Math.Max(1, line_offset);
		line_occurs = Math.Max(1, line_occurs);
		column_occurs = Math.Max(1, column_occurs);
		form_max = line_occurs * column_occurs;
		fix_top = ("NOT" == program_s) ? 2 : line_start;
		scroll_y_line_top = fix_top;
		click_data_top = list_b ? line_start - 1 : 0;
		click_data_bottom = list_b ? line_start + line_occurs * line_offset : 0;
		y_extent = Math.Max(y_extent, Math.Max(fixed_i, click_data_bottom));
		foreach(ic_data d in text_a)
		{
			y_extent = Math.Max(y_extent, d.line);
			x_extent = Math.Max(x_extent, d.column + d.length0 - 1);
		}
		for(int i = 1; i < data_a.Count; i++)
		{
			ic_data d = (ic_data)data_a[i];
			int y = d.line + line_start + (line_occurs - 1) * line_offset;
			int x = d.column + d.length0 - 1 + (column_occurs - 1) * column_offset;
			y_extent = Math.Max(y_extent, y);
			x_extent = Math.Max(x_extent, x);
		}
		form_x_max = z.X_MAX;
		form_y_max = z.Y_MAX;
		sw_x_scroll = (x_extent > form_x_max) ? 1 : 0;
		sw_y_scroll = (y_extent > form_y_max - 2) ? 1 : 0;
		msg_line = Math.Max(form_y_max - 1, y_extent + 1);
		y_largechange = Math.Max(1, form_y_max - 1 - fix_top);
		y_maximum = y_max() + y_largechange - 1;
		form_right_max = x_max() + form_x_max - 1;
		scroll_x_offset = scroll_y_offset = record_start_cnt = 0;
	}

	private int y_max() { return Math.Max(0, y_extent - (form_y_max - 2)) * sw_y_scroll; }
	private int x_max() { return Math.Max(0, x_extent - form_x_max) * sw_x_scroll; }
	private int base_y(int i_lc) { return line_start + (Math.Max(1, i_lc) - 1) * line_offset; }
	private int base_x(int i_cc) { return (Math.Max(1, i_cc) - 1) * column_offset; }

	private void paint_all()
	{
		if(null == z.sc_o)
		{
			return;
		}
		paint_list_o.clear();
		display(z.person_name_s, 1, 1, 16, 'N');
		display("[" + (String.Empty != title_s ? title_s : name_s) + "]", 1, 28, 34, z.head_c);
		foreach(ic_data d in text_a)
			display(d.data_s, d.line, d.column, d.length0, 'N');
		if("INPUT" == program_s)
			display(lang(z.txt_start_0), 2, 1, z.form_length(lang(z.txt_start_0)), 'N');
		for(int i = ("INPUT" == program_s) ? 0 : 1; i < set_a.Count; i++)
			show((ic_data)set_a[i]);
		if(list_b)
			paint_page();
		else
			for(int i = 1; i < data_a.Count; i++)
				show((ic_data)data_a[i]);
		display_msg(String.Empty);
	}

	// Where a field is shown: 0 and its cell, or 1 when it is not on the screen.
	private int place(ic_data i_data_o, out int o_y, out int o_x)
	{
		o_y = i_data_o.line;
		o_x = i_data_o.column;
		if(i_data_o == judge_o)
			return(0);
		int i = set_a.IndexOf(i_data_o);
		if(0 == i && "OUTPUT" == program_s)
		{
			o_y += base_y(line_cnt);
			o_x += base_x(column_cnt);
			return (0 == line_cnt) ? 1 : 0;
		}
		if(0 <= i)
			return(0);
		i = data_a.IndexOf(i_data_o);
		if(0 > i)
			return(1);
		o_y += base_y(line_cnt);
		o_x += base_x(column_cnt);
		return(0);
	}

	// Display text of a value: numbers right-aligned with commas (type2 C none, 0 blank unless Z), '*' masked.
	private string text(ic_data i_data_o, string i_s)
	{
		if(z.equal(i_data_o.type1_s, "+", "-") && String.Empty != i_s)
		{
			decimal w_d;
			if(decimal.TryParse(i_s, NumberStyles.Number, CultureInfo.InvariantCulture, out w_d) && 0 == w_d && 'Z' != i_data_o.type2_c)
				i_s = String.Empty;
			else if('C' != i_data_o.type2_c && z.comma(i_s).Length <= i_data_o.length0)
				i_s = z.comma(i_s);
			return i_s.PadLeft(i_data_o.length0);
		}
		return z.set_display(i_data_o.type2_c, i_s);
	}

	private void paint(ic_data i_data_o, string i_s, int i_y, int i_x)
	{
		paint(i_data_o, i_s, i_y, i_x, i_data_o.brush_o);
	}

	private void paint(ic_data i_data_o, string i_s, int i_y, int i_x, System.Drawing.Brush i_brush_o)
	{
		if(null != z.sc_o && 0 < i_data_o.length0)
			paint_list_o.add(text(i_data_o, i_s), i_y, i_x, i_data_o.length0, i_data_o.font_s, i_data_o.font_o, i_brush_o, z);
	}

	private void show(ic_data i_data_o)
	{
		display(2, i_data_o, String.Empty);
	}

	// The records of the page, then "(page/pages)" on the row below the list.
	private void paint_page()
	{
		if(!list_b || null == z.sc_o)
			return;
		for(int k = 0; k < form_max; k++)
		{
			int r = (page_now - 1) * form_max + k;
			for(int j = 1; j < data_a.Count; j++)
			{
				ic_data d = (ic_data)data_a[j];
				int v = r * record_column + j - 1;
				paint(d, (r < record_max && j - 1 < record_column && v < sql0_a.Count) ? (string)sql0_a[v] : String.Empty,
					base_y(k % line_occurs + 1) + d.line, base_x(k / line_occurs + 1) + d.column, r < record_max ? d.brush_o : z.brush('N'));
			}
		}
		display(0 == record_max ? String.Empty : "(" + page_now + "/" + pages() + ")", click_data_bottom, 1, 12, 'N');
	}

	private int pages() { return Math.Max(1, (record_max + form_max - 1) / form_max); }
	private int record() { return (page_now - 1) * form_max + (column_cnt - 1) * line_occurs + line_cnt - 1; }

	// ----------------------------------------------------------------------------------------
	// Phases
	// ----------------------------------------------------------------------------------------

	// First input field of a list from index 1 ('O' output fields take no input), 0 when none.
	private int next(ArrayList i_a, int i_i)
	{
		for(int i = i_i + 1; i < i_a.Count; i++)
			if('O' != ((ic_data)i_a[i]).mark2_c && 0 < ((ic_data)i_a[i]).length0)
				return(i);
		return(0);
	}

	private int prev(ArrayList i_a, int i_i)
	{
		for(int i = i_i - 1; 0 < i; i--)
			if('O' != ((ic_data)i_a[i]).mark2_c && 0 < ((ic_data)i_a[i]).length0)
				return(i);
		return(0);
	}

	private void end_level()
	{
		z.sw_program = z.program_list_o.a.Count - 1;
	}

	// Runs a script; 0 ok, 1 refused (a soft error, shown on the message line), 9 fatal error or EXIT.
	private int run(string i_kind_s, ic_data i_data_o)
	{
		if(String.Empty == ("CLICK" == i_kind_s ? i_data_o.click_s : i_data_o.section_s))
			return(0);
		int rc = section_o.section(i_kind_s, i_data_o);
		z.sw_click = 0;
		if(0 != z.sw_err && 5 != z.sw_err)
			return(9);
		if(5 == z.sw_err)
		{
			display_msg(soft_s = z.err_s);
			z.sw_err = 0;
			z.err_s = z.err2_s = z.err3_s = String.Empty;
			return(1);
		}
		if(-1 != z.sw_program)
			return(9);
		return (0 == rc) ? 0 : 1;
	}

	private void go_start()
	{
		now_kind_s = "START";
		now_a = set_a;
		now_cnt = line_cnt = column_cnt = 0;
		list("START", START);
	}

	private void go_set()
	{
		now_kind_s = "SET";
		now_a = set_a;
		now_cnt = next(set_a, 0);
		if(0 < line_cnt && "INPUT" == program_s)
		{
			line_cnt = column_cnt = 0;
			paint_page();
		}
		if(0 == now_cnt && "OUTPUT" == program_s)
			set_end();
	}

	private void go_data()
	{
		now_kind_s = "DATA";
		now_a = data_a;
		now_cnt = next(data_a, 0);
		line_cnt = Math.Max(1, line_cnt);
		column_cnt = Math.Max(1, column_cnt);
	}

	// A list script fills sql0_a with OUTPUT{}; page 1 is shown.
	private int list(string i_kind_s, ic_data i_data_o)
	{
		if(String.Empty == i_data_o.section_s)
			return(0);
		sql0_a.Clear();
		output_record_cnt = output_column_cnt = 0;
		string w_s = now_kind_s;
		now_kind_s = i_kind_s;
		int rc = run(i_kind_s, i_data_o);
		now_kind_s = w_s;
		record_column = output_column_cnt;
		record_max = output_record_cnt;
		page_now = 1;
		paint_page();
		return(rc);
	}

	// After the last SET field. INPUT reads the row by its keys (PROGRAM{..}{0}); OUTPUT runs [SQL], the list query.
	private void set_end()
	{
		if("OUTPUT" == program_s)
		{
			now_cnt = next(set_a, 0);
			if(0 != list("SQL", SQL))
				return;
			if(0 == record_max)
			{
				display_msg(lang(z.txt_ng_none));
				return;
			}
			now_cnt = 0;
			line_cnt = column_cnt = 1;
			return;
		}
		line_cnt = Math.Max(1, line_cnt);
		column_cnt = Math.Max(1, column_cnt);
		int found = read();
		if(0 > found)
			return;
		if((1 == start_mode) == (1 == found))
		{
			display_msg(lang(1 == start_mode ? z.txt_ng_same : z.txt_ng_none));
			go_set();
			return;
		}
		if(1 == start_mode)
			clear_data();
		if(3 == start_mode)
			judge_start();
		else
			go_data();
	}

	// 1 the row exists, 0 not, -1 the read failed.
	private int read()
	{
		if(String.Empty == table_s)
			return(0);
		ic_data w_o = new ic_data();
		w_o.name_s = "SET";
		w_o.section_s = "PROGRAM{" + table_s + "}{" + names(set_a) + "}{" + names(data_a) + "}{0};";
		sql_record_cnt_ix[3] = 0;
		return (0 != run("SET", w_o)) ? -1 : (0 < sql_record_cnt_ix[3] ? 1 : 0);
	}

	// Names of the input fields of a list from index 1, as PROGRAM{} takes them.
	private string names(ArrayList i_a)
	{
		string w_s = String.Empty;
		for(int i = next(i_a, 0); 0 < i; i = next(i_a, i))
			if(String.Empty != ((ic_data)i_a[i]).name_s)
				w_s += ("" == w_s ? "" : ",") + ((ic_data)i_a[i]).name_s;
		return w_s;
	}

	private void clear_data()
	{
		for(int i = 1; i < data_a.Count; i++)
		{
			((ic_data)data_a[i]).data_s = String.Empty;
			show((ic_data)data_a[i]);
		}
	}

	// [JUDGE] runs, then the question OK_0 waits on the message line.
	private void judge_start()
	{
		now_kind_s = "JUDGE";
		if(0 != run("JUDGE", JUDGE))
		{
			if(-1 == z.sw_program && 0 == z.sw_err)
				back_data();
			return;
		}
		string s = lang(z.txt_ok_0);
		display_msg(s);
		judge_o.line = msg_line;
		judge_o.column = z.form_length(s) + 2;
		judge_o.data_s = String.Empty;
		now_a = judge_a;
		now_cnt = 0;
	}

	private void back_data()
	{
		if(3 == start_mode)
			go_set();
		else
			go_data();
	}

	// The [SQL] phase writes the row; OK_n and back to the keys, or NG_1 and back to the data.
	private void sql_run()
	{
		now_kind_s = "SQL";
		soft_s = String.Empty;
		int rc = run("SQL", SQL);
		if(9 == rc)
			return;
		if(1 == rc)
		{
			display_msg(lang(z.txt_ng_1) + " " + soft_s);
			back_data();
			return;
		}
		display_msg(lang(1 == start_mode ? z.txt_ok_1 : (2 == start_mode ? z.txt_ok_2 : z.txt_ok_3)));
		clear_data();
		list("START", START);
		go_set();
	}

	// A list record picked: its values go to the DATA fields and their CLICK scripts run.
	private int pick(int i_r)
	{
		for(int j = 1; j < data_a.Count && j - 1 < record_column && i_r * record_column + j - 1 < sql0_a.Count; j++)
			((ic_data)data_a[j]).data_s = (string)sql0_a[i_r * record_column + j - 1];
		for(int j = 1; j < data_a.Count; j++)
		{
			int rc = run("CLICK", (ic_data)data_a[j]);
			if(0 != rc)
				return(rc);
		}
		return(0);
	}

	// A click on a list record (ic_sc set click_line_cnt/click_column_cnt).
	private void click()
	{
		int lc = line_cnt, cc = column_cnt;
		line_cnt = click_line_cnt;
		column_cnt = click_column_cnt;
		if(record() >= record_max || 0 >= line_cnt)
		{
			line_cnt = lc;
			column_cnt = cc;
			z.beep();
			return;
		}
		if("OUTPUT" == program_s)
		{
			now_kind_s = "SET";
			now_a = set_a;
			now_cnt = 0;
			return;
		}
		string v = ((ic_data)set_a[0]).data_s;
		if(!z.equal(v, "1", "2", "3"))
		{
			((ic_data)set_a[0]).data_s = v = "2";
			show((ic_data)set_a[0]);
		}
		start_mode = v[0] - '0';
		now_kind_s = "SET";
		now_a = set_a;
		if(0 == pick(record()))
			set_end();
	}

	/// <summary>
	/// One input event: the field armed last is finished (or left with Left/Up/Escape, or a click asks
	/// for another place); runs its script, moves on through the phases and arms the next input.
	/// </summary>
	public void main(Keys i_keys_o, bool i_shift_b, int i_sw)
	{
		// A CLICK script run by ic_sc asked for another level: ic_sc acts on it.
		if(-1 != z.sw_program)
			return;
		msg_s = null;
		if(0 == now_a.Count)
		{
			if(0 == screen_build() && -1 == z.sw_program && null == msg_s)
				display_msg(String.Empty);
			return;
		}
		int click_i = (Keys.None == i_keys_o) ? sw_click : 0;
		int skip_i = (Keys.None == i_keys_o) ? skip_cnt : 0;
		sw_click = skip_cnt = 0;
		bool back_b = Keys.Left == i_keys_o || Keys.Up == i_keys_o || Keys.Escape == i_keys_o;
		bool list_ok_b = null == z.listbox_o || 0 == z.listbox_o.sw || back_b || 0 != click_i || 0 == z.listbox_o.position();
		if(null != z.listbox_o)
			z.listbox_o.clear();
		if(5 == z.sw_err)
		{
			display_msg(z.err_s);
			z.sw_err = 0;
			z.err_s = z.err2_s = z.err3_s = String.Empty;
		}
		else if(0 != z.sw_err)
			return;
		else if(0 != i_sw)
			step(i_keys_o, click_i, skip_i, list_ok_b);
		if(0 != z.sw_err || -1 != z.sw_program)
			return;
		arm(i_keys_o);
		if(null == msg_s)
			display_msg(String.Empty);
	}

	private void step(Keys i_keys_o, int i_click, int i_skip, bool i_list_ok_b)
	{
		ic_data d = now_o;
		bool esc_b = Keys.Escape == i_keys_o;
		bool back_b = Keys.Left == i_keys_o || Keys.Up == i_keys_o;
		int y, x;
		if(d == set_a[0] && "OUTPUT" == program_s && 0 == place(d, out y, out x))
			paint(d, String.Empty, y, x, z.brush('N'));      // the mark leaves its record
		else
			show(d);
		// a click on a field before this one: ic_sc moved now_cnt there
		if(Keys.None == i_keys_o && 0 == i_click && now_cnt < now_a.Count && d != now_a[now_cnt])
			return;
		if(!esc_b && !back_b && 0 == i_click && !i_list_ok_b)
		{
			z.beep();
			display_msg(lang(z.txt_ng_data));
			return;
		}
		if(0 != i_click && ("START" == now_kind_s || "SET" == now_kind_s))
		{
			click();
			return;
		}
		switch(now_kind_s)
		{
			case "START":
				if(esc_b || "0" == d.data_s)
					end_level();
				else if(z.equal(d.data_s, "1", "2", "3") && !back_b)
				{
					start_mode = d.data_s[0] - '0';
					go_set();
				}
				else if(!back_b)
				{
					z.beep();
					display_msg(lang(z.txt_ng_data));
				}
				break;
			case "SET":
				if(0 == now_cnt && "OUTPUT" == program_s)
					mark(i_keys_o, d);
				else if(0 == now_cnt)
					go_start();
				else if(esc_b)
				{
					if("INPUT" == program_s)
						go_start();
					else if(now_cnt == next(set_a, 0))
						end_level();
					else
						now_cnt = next(set_a, 0);
				}
				else if(back_b)
				{
					int i = prev(set_a, now_cnt);
					if(0 < i)
						now_cnt = i;
					else if("INPUT" == program_s)
						go_start();
				}
				else if(0 == run("?", d))
				{
					int i = next(set_a, now_cnt);
					if(now_cnt < i_skip && i_skip < set_a.Count)
						now_cnt = i_skip;
					else if(0 < i)
						now_cnt = i;
					else
					{
						// typed keys: the row shows no value of the list record it is drawn on
						if("INPUT" == program_s)
							clear_data();
						set_end();
					}
				}
				break;
			case "DATA":
				if(esc_b)
				{
					if("INPUT" == program_s)
					{
						display_msg(lang(z.txt_xx_1));
						clear_data();
						go_set();
					}
					else if(now_cnt == next(data_a, 0))
						end_level();
					else
						now_cnt = next(data_a, 0);
				}
				else if(back_b)
				{
					int i = prev(data_a, now_cnt);
					if(0 < i)
						now_cnt = i;
				}
				else if(0 == run("?", d))
				{
					int i = next(data_a, now_cnt);
					if(now_cnt < i_skip && i_skip < data_a.Count)
						now_cnt = i_skip;
					else if(0 < i)
						now_cnt = i;
					else if("NOT" != program_s)
						judge_start();
					else
					{
						now_kind_s = "SQL";
						int rc = run("SQL", SQL);
						now_kind_s = "DATA";
						if(9 != rc)
							now_cnt = next(data_a, 0);
					}
				}
				break;
			case "JUDGE":
				if(esc_b || back_b)
					back_data();
				else if("1" == d.data_s)
					sql_run();
				else
				{
					display_msg(lang(z.txt_xx_1));
					clear_data();
					go_set();
				}
				break;
		}
	}

	// OUTPUT: the mark of the current record. A value or Return picks the record; Tab/Down go on, Up back.
	private void mark(Keys i_keys_o, ic_data i_data_o)
	{
		int r = record();
		// with no condition field Escape ends the program, as on the first field
		if(Keys.Escape == i_keys_o && 0 == next(set_a, 0))
		{
			end_level();
			return;
		}
		if(Keys.Escape == i_keys_o || (Keys.Up == i_keys_o && 0 == r))
		{
			line_cnt = column_cnt = 0;
			go_set();
			return;
		}
		if(Keys.Left == i_keys_o)
			return;
		if(String.Empty != i_data_o.data_s || Keys.Return == i_keys_o)
		{
			i_data_o.data_s = String.Empty;
			if(0 <= r && r < record_max)
				pick(r);
			return;
		}
		r += (Keys.Up == i_keys_o) ? -1 : 1;
		if(r >= record_max)
		{
			z.beep();
			return;
		}
		page_now = r / form_max + 1;
		r -= (page_now - 1) * form_max;
		line_cnt = r % line_occurs + 1;
		column_cnt = r / line_occurs + 1;
		paint_page();
	}

	// Arms the current field: keyboard, caret in view, pick list.
	private void arm(Keys i_keys_o)
	{
		if(0 > now_cnt || now_cnt >= now_a.Count)
			now_cnt = 0;
		ic_data d = (ic_data)now_a[now_cnt];
		now_o = d;
		int y, x;
		place(d, out y, out x);
		set_input_start = ("SET" == now_kind_s && 0 < record_max) ? now_cnt : -1;
		if("START" == now_kind_s)
			set_input_start = -1;
		keyboard_o.keyboard(d, y - d.line, x - d.column, 0, 0, now_kind_s);
		view();
		if(null != z.listbox_o && ("START" == now_kind_s || String.Empty != d.check1_s || String.Empty != d.check2_s))
		{
			scroll_set(ref x, ref y);
			if(9 == z.listbox_o.listbox(y, x, i_keys_o))
			{
				display_msg(z.err_s);
				z.err_s = String.Empty;
			}
		}
	}

	// Scrolls so that the caret's field is in view.
	private void view()
	{
		int w_y = scroll_y_offset, w_x = scroll_x_offset;
		int y = keyboard_o.caret_line();
		if(y >= fix_top && y != msg_line)
		{
			if(y - w_y < fix_top)
				w_y = y - fix_top;
			if(y - w_y > form_y_max - 2)
				w_y = y - (form_y_max - 2);
			int x = keyboard_o.caret_column(), e = keyboard_o.caret_column_end() - 1;
			if(e - w_x > form_x_max)
				w_x = e - form_x_max;
			if(x - w_x < 1)
				w_x = x - 1;
		}
		offsets(w_y, w_x);
	}

	// Sets the scroll offsets within range, repaints when they changed, and puts the bars on them.
	private void offsets(int i_y, int i_x)
	{
		i_y = Math.Max(0, Math.Min(i_y, y_max()));
		i_x = Math.Max(0, Math.Min(i_x, x_max()));
		bool w_b = i_y != scroll_y_offset || i_x != scroll_x_offset;
		scroll_y_offset = record_start_cnt = i_y;
		scroll_x_offset = i_x;
		if(null == z.sc_o || null == z.sc_o.ybar_o)
			return;
		if(1 == sw_y_scroll)
			z.sc_o.ybar_o.Value = Math.Min(scroll_y_offset, z.sc_o.ybar_o.Maximum);
		if(1 == sw_x_scroll)
			z.sc_o.xbar_o.Value = Math.Min(scroll_x_offset, z.sc_o.xbar_o.Maximum);
		if(w_b)
			paint_list_o.on_paint(z);
	}

	// ----------------------------------------------------------------------------------------
	// Painting
	// ----------------------------------------------------------------------------------------

	/// <summary>Text at a cell with brush i_color_c (header row, texts).</summary>
	public void display(string i_s, int i_line, int i_column, int i_length, char i_color_c)
	{
		if(null == z.sc_o || 0 >= i_length)
			return;
		paint_list_o.add(z.set_form_length(i_s, i_length), i_line, i_column, i_length, z.font_s, z.font_o, z.brush(i_color_c), z);
	}

	/// <summary>Repaints a field after a script changed it (i_sw 2); fields not on the screen are left.</summary>
	public void display(int i_sw, ic_data i_data_o, string i_kind_s)
	{
		int y, x;
		if(null == z.sc_o || 0 != place(i_data_o, out y, out x))
			return;
		paint(i_data_o, i_data_o.data_s, y, x);
	}

	/// <summary>The message line, painted at once.</summary>
	public void display_msg(string i_s)
	{
		msg_s = i_s;
		if(null == z.sc_o || null == z.graphics_o)
			return;
		paint_list_o.remove(msg_line);
		paint_list_o.add(z.set_form_length(i_s.Replace('\n', ' ').Replace('\r', ' '), form_x_max - 1), msg_line, 1, form_x_max - 1,
			null != msg_data_o.font_s ? msg_data_o.font_s : z.font_s, null != msg_data_o.font_o ? msg_data_o.font_o : z.font_o,
			null != msg_data_o.brush_o ? msg_data_o.brush_o : z.brush('N'), z);
		z.graphics_o.Flush();
	}

	// ----------------------------------------------------------------------------------------
	// Scrolling: rows from fix_top (scroll_y_line_top) scroll by scroll_y_offset and scroll_x_offset;
	// rows above fix_top and the message line stay. The message line covers the last screen row, so
	// scrolled rows and the caret are kept above it (view, ic_sc.scroll).
	// ----------------------------------------------------------------------------------------

	/// <summary>Virtual cell to screen cell; 1 = hidden.</summary>
	public int scroll_set(ref int io_x, ref int io_y)
	{
		if(io_y < fix_top)
			return(0);
		if(io_y == msg_line)
		{
			io_y = form_y_max - 1;
			return(0);
		}
		io_y -= scroll_y_offset;
		io_x -= scroll_x_offset;
		return (io_y < fix_top || io_y > form_y_max - 2) ? 1 : 0;
	}

	/// <summary>Added to screen row i_y gives the virtual row.</summary>
	public int offset_y(int i_y, int i_x)
	{
		if(i_y < fix_top)
			return(0);
		return (i_y >= form_y_max - 1) ? msg_line - (form_y_max - 1) : scroll_y_offset;
	}

	/// <summary>Added to a screen column on row i_y gives the virtual column.</summary>
	public int offset_x(int i_y)
	{
		return (i_y < fix_top || i_y >= form_y_max - 1) ? 0 : scroll_x_offset;
	}

	public void scroll_x(int i_offset)
	{
		offsets(scroll_y_offset, i_offset);
	}

	/// <summary>Makes 1-based row i_line the first scrolled row.</summary>
	public void scroll_y(int i_line, int i_sw)
	{
		offsets(i_line - 1, scroll_x_offset);
	}

	public void scroll_y_line_up(int i_sw) { scroll_y(scroll_y_offset, i_sw); }
	public void scroll_y_line_down(int i_sw) { scroll_y(scroll_y_offset + 2, i_sw); }

	/// <summary>A list shown on START/SET pages (i_sw 1: a click on its top row); else the screen scrolls.</summary>
	public void scroll_y_page_up(int i_sw)
	{
		if(!page(-1, i_sw))
			scroll_y(scroll_y_offset + 1 - y_largechange, i_sw);
	}

	public void scroll_y_page_down(int i_sw)
	{
		if(!page(1, i_sw))
			scroll_y(scroll_y_offset + 1 + y_largechange, i_sw);
	}

	// Next/previous page of the list; a bounded list ([CONTROL]: C_0 OUTPUT, C_2 INPUT) stops at its ends, others wrap.
	private bool page(int i_dir, int i_sw)
	{
		if(!list_b || 0 == record_max || (2 == i_sw && !z.equal(now_kind_s, "START", "SET")))
			return(false);
		bool bound_b = 0 != control_ix[("OUTPUT" == program_s) ? C_0 : C_2];
		int p = page_now + i_dir;
		if(1 > p)
			p = bound_b ? 1 : pages();
		if(pages() < p)
			p = bound_b ? pages() : 1;
		if(p == page_now)
		{
			z.beep();
			return(true);
		}
		page_now = p;
		paint_page();
		if("SET" == now_kind_s && 0 == now_cnt && "OUTPUT" == program_s)
		{
			int y, x;
			if(0 == place(now_o, out y, out x))
				paint(now_o, String.Empty, y, x, z.brush('N'));
			line_cnt = column_cnt = 1;
			arm(Keys.None);
		}
		return(true);
	}

	public void scroll_x_line_up() { scroll_x(scroll_x_offset - 1); }
	public void scroll_x_line_down() { scroll_x(scroll_x_offset + 1); }
	public void scroll_x_page_up() { scroll_x(scroll_x_offset - form_x_max); }
	public void scroll_x_page_down() { scroll_x(scroll_x_offset + form_x_max); }
}
