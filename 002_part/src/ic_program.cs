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

	// indices into control_ix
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
		for(int i = 0; i < text_sx.Length; i++)
		{
			text_sx[i] = opt_org_sx[i] = String.Empty;
		}
	}

	public int fetch() { return(0); }
	public void main(Keys i_keys_o, bool i_shift_b, int i_sw) { }
	public void end() { }
	public int read_etc() { return(0); }
	public int section(string i_kind_s, ic_data i_data_o) { return section_o.section(i_kind_s, i_data_o); }
	public int exit(string i_target_s, string i_cmd_s) { return(1); }
	public void set_keep(string i_name_s, string i_value_s) { }
	public int find_name(ref ic_data o_data_o, ref string o_kind_s, string i_name_s) { return(1); }
	public int find_name(ref int io_i, ref ic_data o_data_o, string i_name_s, ArrayList i_a) { return(1); }
	public int set_data(ref string o_value_s, ref char o_type_c, string i_token_s) { return(1); }
	public int set_data(ref string o_value_s, ref char o_type_c, string i_token_s, int i_sw) { return(1); }
	public void display(string i_s, int i_line, int i_column, int i_length, char i_color_c) { }
	public void display(int i_sw, ic_data i_data_o, string i_kind_s) { }
	public void display_msg(string i_s) { }
	public int scroll_set(ref int io_x, ref int io_y) { return(0); }
	public int offset_y(int i_y, int i_x) { return(0); }
	public int offset_x(int i_y) { return(0); }
	public void scroll_x(int i_offset) { }
	public void scroll_y(int i_line, int i_sw) { }
	public void scroll_y_line_up(int i_sw) { }
	public void scroll_y_line_down(int i_sw) { }
	public void scroll_y_page_up(int i_sw) { }
	public void scroll_y_page_down(int i_sw) { }
	public void scroll_x_line_up() { }
	public void scroll_x_line_down() { }
	public void scroll_x_page_up() { }
	public void scroll_x_page_down() { }
}
