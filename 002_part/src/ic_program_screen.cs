using System;
using System.Collections;
using System.Windows.Forms;
/// <summary>
/// Screen part of a program level: showing the fields, taking input, phases, scrolling.
/// </summary>
public partial class ic_program
{
	// Screen after fetch: runs BEGIN, shows the fields and arms the first input.
	private int screen()
	{
		if(0 != section("BEGIN", BEGIN))
		{
			return(1);
		}
		z.sw_program = 0;
		return(0);
	}
	public void main(Keys i_keys_o, bool i_shift_b, int i_sw) { }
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
