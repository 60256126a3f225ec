/*
 * Hosts the main character-cell screen of a Windows Forms program, together with the program's
 * entry point. Main may sleep and may check the version before it runs ic_form. That form's Load
 * event calls on_load. on_load creates the shared state object z, parses the command line, loads
 * attribute files into z.program_a and then enters main(). main() alternates between fetching
 * programs and processing input over the stack of program levels in z.program_list_o. Keyboard,
 * mouse, timer and context-menu handlers all pass through key_down or key_press into main(), then
 * call scroll() and caret_set(). Nearly all state lives in z, which is null until on_load runs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Drawing surface and input sink for the running programs; every handler except OnResize reads z
/// without a null check, so they rely on the form's Load having already run.
/// </summary>
public class ic_sc : ScrollableControl
{
	/// <summary>
	/// Base directory built in on_load: drive, separator, "I", separator; the language files and
	/// the BIN options folder are looked up under it.
	/// </summary>
	public string path_s = String.Empty;
	/// <summary>
	/// Scrollbars created in on_load; resize() adds them to or removes them from Controls depending
	/// on the program's sw_y_scroll and sw_x_scroll.
	/// </summary>
	public ic_ybar ybar_o;
	public ic_xbar xbar_o;

	/// <summary>
	/// Stays 0 until on_load sets it to 1; OnResize checks it because resizes during form
	/// construction happen before z exists.
	/// </summary>
	private int sw_load;
	/// <summary>
	/// Raw command-line arguments, kept from the constructor so on_load can parse them once z is
	/// built.
	/// </summary>
	private string[] i_arg_sx;
	private ic_form i_form_o;
	/// <summary>
	/// line_cnt, column_cnt and cnt hold the list cell that mouse_up computed from the last click
	/// on a START or SET list.
	/// </summary>
	private int line_cnt;
	private int column_cnt;
	private int cnt;
	/// <summary>
	/// Set to 1 while key_down_single runs key_down; a second call waits in one-second sleeps until
	/// it clears.
	/// </summary>
	private int sw_key_down_single;
	private ic_z z;
	private ic_read read_o;
	/// <summary>
	/// Mouse columns and rows are character cells from x_mouse and y_mouse, not pixels;
	/// x_mouse_start and x_mouse_stop are character indexes into the highlighted paint item's text.
	/// </summary>
	private int x_mouse_down;
	private int x_mouse_start;
	private int x_mouse_stop;
	private int x_offset;
	private int y_mouse_down;
	private int y_offset;
	private Point point;
	/// <summary>
	/// Both timers are bound to this control in on_load, so their Elapsed handlers run on the
	/// form's thread.
	/// </summary>
	private System.Timers.Timer timer_o = new System.Timers.Timer();
	private System.Timers.Timer timer_udp_o = new System.Timers.Timer();
	private System.ComponentModel.Container components_o;
	/// <summary>
	/// Ctrl state captured by the PreviewKeyDown handler; the later KeyPress handler reads it to
	/// pick the clipboard and print shortcuts.
	/// </summary>
	private bool control_b;

	// ---

	[STAThread]
	public static int Main(string[] i_arg_sx)
	{
		// Seconds to wait before starting; stays 0 when no sleep argument is given.
		int sleep_i = 0;

		// Each ZZZZ_ARG_SLEEP= argument sleeps in turn. "ZZZZ_ARG_SLEEP=5" waits 5000 ms, while
		// "ZZZZ_ARG_SLEEP=0" or "ZZZZ_ARG_SLEEP=x" falls back to 30 seconds.
		for(int i = 0; i < i_arg_sx.Length; i++)
		{
			if(i_arg_sx[i].StartsWith("ZZZZ_ARG_SLEEP="))
			{
				try
				{
					// 15 is the length of the "ZZZZ_ARG_SLEEP=" prefix, so only the number after
					// it is converted.
					sleep_i = Convert.ToInt32(i_arg_sx[i].Substring(15));
				}
				catch(Exception)
				{
					sleep_i = 30;
				}
				if(sleep_i < 1)
				{
					sleep_i = 30;
				}
				System.Threading.Thread.Sleep(sleep_i * 1000);
			}
		}

		// When ic_version.version reports true for these arguments, the process exits with 0 and
		// no form is shown.
		if(ic_version.version("MENU", i_arg_sx))
		{
			return(0);
		}

		// Blocks until the form closes; the form is expected to build an ic_sc and hand it these
		// arguments.
		Application.Run(new ic_form(i_arg_sx));
		return(0);
	}

	// ---

	public ic_sc(string[] arg_sx, ic_form form_o)
	{
		// No work beyond storing the arguments happens here, because z needs the finished form;
		// the real setup waits for the form's Load event.
		i_arg_sx = arg_sx;
		i_form_o = form_o;
		i_form_o.Load += new System.EventHandler(on_load);
	}

	// ---

	protected override void Dispose(bool i_b)
	{
		// Pops every remaining program level, ending each one and stopping the key timer, then
		// releases the job and window state before the normal component disposal.
		while(z.program_list_o.a.Count > 0)
		{
			z.program_o.end();
			z.program_list_o.del_last();
			timer(0);
		}
		z.use_job(0);
		z.window_end();
		if(i_b && components_o != null)
		{
			components_o.Dispose();
			components_o = null;
		}
		base.Dispose(i_b);
	}

	// ---

	public void main(Keys keys_o, bool i_shift_b, int i_sw)
	{
		// Start with program acquisition
		bool fetch_b = (i_sw == -1);
		// i_sw -1 (from on_load) starts with a fetch and skips the input half of the first pass;
		// any other value first feeds keys_o to the current program.
		bool input_b = !fetch_b;

		// Each pass optionally runs input, optionally fetches programs, drops finished levels, and
		// then either keeps waiting, chains to the next job, or ends. It leaves only when
		// sw_program is -1 after an input step.
		for(;;)
		{
			if(!fetch_b)
			{
				if(input_b)
				{
					// The "running" message is drawn before the program's own input handling,
					// which may take a while.
					z.program_o.display_msg((string)z.lang_a[z.txt_run]);

					// Input Processing
					z.program_o.main(keys_o, i_shift_b, i_sw);
				}

				// Error End
				if(z.sw_err != 0)
				{
					// fin() shows the error box and may close the window; sw_program 0 then makes
					// the level fallback below pop every level.
					fin();
					z.sw_program = 0;
				}

				// JOB End
				if(z.sw_program == -1)
				{
					// Leaving here skips the End branch and goes straight to the final rollback
					// close with second argument 1.
					break;
				}
				// real_test_s is re-synced from test_s after every input step.
				z.real_test_s = z.test_s;
			}

			// pre or main processing
			if(fetch_b || z.sw_program == -2)
			{
				// Inner fetch loop: each time fetch() leaves sw_program at -2, a new level is
				// pushed for the nested program and fetched in turn. An error stops the loop with
				// err_b set.
				bool err_b = false;
				for(;;)
				{
					if(!fetch_b)
					{
						// On the very first pass fetch_b is true and no level is pushed here;
						// later passes push one level per nested program.
						z.sw_program = 0;
						z.program_list_o.add_last();
						// Refresh repaints at once, and sw_refresh 1 asks for another paint later.
						this.Refresh();
						z.sw_refresh = 1;
					}
					fetch_b = false;

					// Program Acquisition
					z.program_o.fetch();

					// Error End
					if(z.sw_err != 0)
					{
						err_b = true;
						break;
					}
					if(z.sw_program != -2)
					{
						break;
					}
				}
				// After a fetch error the next outer pass skips input. It runs fin(), sets
				// sw_program 0 and so pops all levels.
				if(err_b)
				{
					input_b = false;
					continue;
				}
				// Forced resize so the client area and scrollbars match the program just fetched.
				resize(1);

				// JOB End
				if(z.sw_program == -1)
				{
					break;
				}
			}

			// Program Chain
			if(z.program_c == 'M' && z.sw_program == 1)
			{
				// With 'M' and exactly one level to keep, the mode becomes 'S' and the target
				// becomes 0. The End branch then does not close the form, and the chain branch
				// starts the next job.
				z.program_c = 'S';
				z.sw_program = 0;
			}

			// Program level fallback
			int cnt_i = z.sw_program;
			// ix makes the target be re-read from z.sw_program after the first end() call only. So
			// ending the top level can change how many levels remain; for example, with 3 levels
			// and sw_program 1, levels 3 and 2 are popped.
			int ix = 0;
			while(z.program_list_o.a.Count > cnt_i)
			{
				z.program_o.end();
				z.program_list_o.del_last();
				if(ix == 0)
				{
					ix = 1;
					if(z.program_list_o.a.Count > z.sw_program)
					{
						cnt_i = z.sw_program;
					}
				}
				timer(0);
				z.title_bar();
			}
			// Stores the final target back, including any change made by end() during the first
			// pop.
			z.sw_program = cnt_i;

			// End
			if(z.program_list_o.a.Count == 0)
			{
				// No levels remain: the job is released. In 'F' or 'M' mode, or when sw_exe is 9,
				// SQL is rolled back and the form closes, returning without the final close at the
				// bottom.
				z.use_job(0);
				if(z.equal(z.program_c, 'F', 'M') || z.sw_exe == 9)
				{
					z.sql_o.sql_close(z.ROLLBACK, 0);
					z.form_o.Close();
					z.sw_program = cnt_i;
					return ;
				}
				z.title_bar();
			}
			resize(1);

			// Main processing
			if(0 < z.program_list_o.a.Count)
			{
				// Levels still remain, so sw_program 0 means keep accepting input; a pending
				// sw_return_sql 1 moves to 2.
				z.sw_program = 0;
				if(z.sw_return_sql == 1)
				{
					z.sw_return_sql = 2;
				}
			}

			// Last level
			else
			{
				z.sw_program = 1;

				// Job Chain
				if(z.equal(z.program_c, 'S', 'J'))
				{
					// Next job name
					if(z.program_c == 'S')
					{
						// Chain order is 'S' to 'J', then 'J' to 'M'.
						z.program_c = 'J';
					}
					else
					{
						z.program_c = 'M';
						// Keeps the first 8 characters and appends "00", for example "ABCD010203"
						// becomes "ABCD010200"; job_s must have at least 8 characters.
						z.job_s = z.job_s.Substring(0,8) + "00";
					}
					z.sw_program = 0;
					z.program_list_o.add_last();
					this.Refresh();
					z.sw_refresh = 1;

					// Document
					if(read_etc() != 0)
					{
						// A failed document or program read is treated as error 5. The next pass
						// skips input, so fin() shows it and the fallback pops the new level.
						z.sw_err = 5;
						input_b = false;
						continue;
					}

					// Program
					if(z.read_program() != 0)
					{
						z.sw_err = 5;
						input_b = false;
						continue;
					}

					// Title Bar
					z.title_bar();
					// The next pass starts by fetching the chained job's first program without any
					// input.
					fetch_b = true;
					continue;
				}
			}

			// END
			z.sw_program = -1;
			// Key, switch and paint are reset, and input_b is set, so the next pass gives the
			// program one more input call with no key; the loop breaks if sw_program is still -1
			// after that.
			z.sw_refresh = 1;
			keys_o = Keys.None;
			i_sw = 0;
			if(z.sw_return_sql == 1)
			{
				z.sw_return_sql = 0;
			}
			z.program_o.paint_list_o.on_paint(z);
			input_b = true;
		}
		// Reached only through the break above; the close uses ROLLBACK with second argument 1.
		z.sql_o.sql_close(z.ROLLBACK, 1);
	}

	// ---

	public void on_load(object i_o, EventArgs i_e)
	{
		// z is created before anything else because every later step and every event handler reads
		// it.
		z = new ic_z(this, i_form_o);

		// From here on OnResize may call resize().
		sw_load = 1;

		z.program_list_o = new ic_program_list(z);

		// the ticks run on the form's thread, between its key and mouse events
		timer_o.SynchronizingObject = this;
		timer_udp_o.SynchronizingObject = this;
		// Both timers send Enter through key_down_single when they fire; timer() and timer_udp()
		// start them.
		timer_o.Elapsed += new System.Timers.ElapsedEventHandler(on_timer);
		timer_udp_o.Elapsed += new System.Timers.ElapsedEventHandler(on_timer_udp);

		ybar_o = new ic_ybar();
		xbar_o = new ic_xbar();
		ybar_o.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right);
		xbar_o.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);

		read_o = new ic_read(z);
		// Built from the drive and directory separator held in z; the temporary path appends "TMP"
		// to it.
		path_s = z.os_drive_s + z.DIR_S + "I" + z.DIR_S;
		z.path_s = path_s + "TMP";
		z.listbox_o = new ic_listbox(z);

		// Parameter check
		int i;
		// Two modes. With at least two arguments and a two-letter first one, that letter pair is
		// the language and the later arguments are positional. Otherwise the run is in 'F' mode
		// and the first argument names an attribute file.
		if(1 < i_arg_sx.Length && i_arg_sx[0].Length == 2)
		{
			z.lang_s = i_arg_sx[0].ToUpper();
		}
		else
		{
			z.program_c = 'F';
			z.server_name_s = Environment.MachineName.ToUpper();

			// Environment variable acquisition
			if(0 < i_arg_sx.Length)
			{
				// The language comes from just before the extension. For "REPORT_EN.TXT" the last
				// '.' is at 9, index 6 is '_', so lang_s becomes "EN"; a name with no dot is read
				// up to its end.
				i = i_arg_sx[0].LastIndexOf('.');
				if(i == -1)
				{
					i = i_arg_sx[0].Length;
				}

				// Encoding acquisition
				if(2 < i && i_arg_sx[0][i - 3] == '_')
				{
					z.lang_s = i_arg_sx[0].Substring(i - 2, 2).ToUpper();
				}

				// TRACE acquisition
				if(i_arg_sx[0].ToUpper().StartsWith("TRACE_"))
				{
					// A file name starting with "TRACE_", in any case, turns tracing on.
					z.sw_trace_s = "1";
				}
			}
		}

		// Multi-language support
		if(z.lang(path_s) != 0)
		{
			// A language load failure makes end_i 9 below, so startup stops after fin() reports
			// it.
			z.sw_err = 9;
		}

		z.program_o.msg_data_o.font_o = new Font(z.font_org_s, z.font_org_i);
		z.program_o.msg_data_o.font_s = z.font_org_s;

		// Character size acquisition
		z.graphics_o = this.CreateGraphics();
		// Width is the average of ten 'X' characters, truncated; height adds 2 pixels of line
		// spacing to the font height.
		z.x_font = ((int)z.graphics_o.MeasureString("XXXXXXXXXX", z.font_o).Width) / 10;
		z.y_font = z.font_o.Height + 2;

		// Form size maximum value
		z.form_x_desktop = SystemInformation.PrimaryMonitorMaximizedWindowSize.Width / z.x_font - 10;
		// The desktop size in cells, minus a margin of 10 columns and 3 rows, is never less than
		// X_MAX by Y_MAX. For example, a 1920-pixel width with x_font 8 gives 240 - 10 = 230.
		if(z.X_MAX > z.form_x_desktop)
		{
			z.form_x_desktop = z.X_MAX;
		}
		// Height in rows uses the same rule as the width above, with a 3-row margin.
		z.form_y_desktop = SystemInformation.PrimaryMonitorMaximizedWindowSize.Height / z.y_font - 3;
		if(z.Y_MAX > z.form_y_desktop)
		{
			z.form_y_desktop = z.Y_MAX;
		}

		// Initial client size
		z.form_o.ClientSize = new Size(z.x_font * (z.X_MAX + 1), z.y_font * (z.Y_MAX - 1));

		// Input and scroll handlers are attached only after z, the fonts and the scrollbars exist.
		ybar_o.Scroll += new ScrollEventHandler(ybar);
		xbar_o.Scroll += new ScrollEventHandler(xbar);
		MouseDown += new MouseEventHandler(mouse_down);
		MouseMove += new MouseEventHandler(mouse_move);
		MouseUp += new MouseEventHandler(mouse_up);
		MouseWheel += new MouseEventHandler(mouse_wheel);

		// Set by a ZZZZ_ARG_ADMIN argument and used by the ZZZZ_ARG_PASS check, so that argument
		// must come earlier on the command line to count.
		int sw_admin_i = 0;

		PreviewKeyDown += new PreviewKeyDownEventHandler(key_down);
		KeyPress += new KeyPressEventHandler(key_press);

		// 0: continue, 1: stop and place the caret, 9: error
		int end_i = (z.sw_err != 0) ? 9 : 0;

		// Common data and, in 'F' mode, the first attribute file are loaded only if the language
		// setup succeeded.
		if(end_i == 0)
		{
			// Common information acquisition
			z.common_counter();
			z.common_a.Add(new ic_data("!", z));

			// Attribute file specification
			if(z.program_c == 'F')
			{
				// With no arguments at all, "I.TXT" is loaded as the attribute file.
				string file_s = (i_arg_sx.Length == 0) ? "I.TXT" : i_arg_sx[0];
				if(program(file_s) != 0)
				{
					end_i = 1;
				}
			}
		}

		// Parameter acquisition
		for(i = 1; end_i == 0 && i < i_arg_sx.Length; i++)
		{
			// External command
			if(z.program_c != 'F')
			{
				// Time out acquisition
				if(i == 1)
				{
					// Position 1 holds "connect/sql/TRACE" timeouts, for example "30/600/TRACE". A
					// number that fails to parse falls back to 30 or 600, and the third part
					// switches tracing on.
					z.exe_param_s = i_arg_sx[1].ToUpper();
					z.parameter_sx = i_arg_sx[1].ToUpper().Split('/');
					if(0 < z.parameter_sx.Length)
					{
						if(z.to_int(ref z.timeout_connect, z.parameter_sx[0], '+') != 0)
						{
							z.timeout_connect = 30;
						}
					}
					if(1 < z.parameter_sx.Length)
					{
						if(z.to_int(ref z.timeout_sql, z.parameter_sx[1], '+') != 0)
						{
							z.timeout_sql = 600;
						}
					}
					if(2 < z.parameter_sx.Length)
					{
						if("TRACE" == z.parameter_sx[2])
						{
							z.sw_trace_s = "1";
						}
					}
					continue;
				}

				// Options / Attribute file
				if(i == 2)
				{
					// Attribute file
					if(2 < i_arg_sx[i].Length && ".I" != i_arg_sx[i].Substring(i_arg_sx[i].Length - 2).ToUpper())
					{
						// Setup file
						if("I_SERVER" + z.DIR_S + "SET_I.TXT" == i_arg_sx[i].ToUpper() && z.sw_setup == 0)
						{
							// The setup file sets sw_setup to -1, but only when it is not already
							// set; program() turns that into 1 when the file's first line carries
							// the setup marker.
							z.sw_setup = -1;
						}
						// Switching to 'F' here makes positions 3 and 4 be read as name=value
						// pairs or further attribute files, not as job and test flags.
						z.program_c = 'F';
						z.server_name_s = Environment.MachineName.ToUpper();
						if(program(i_arg_sx[i]) != 0)
						{
							end_i = 1;
							break;
						}
						continue;
					}

					// Options
					if(z.option(path_s + "BIN" + z.DIR_S, i_arg_sx[i]) != 0)
					{
						// A position-2 argument that ends in ".I" is an options file, and a
						// failure to load it is fatal.
						end_i = 9;
						break;
					}
					continue;
				}

				// JOB specification
				if(i == 3)
				{
					// The first four characters name the menu; shorter names are padded with
					// leading 'Z', so "AB" becomes "ZZAB". An empty argument leaves menu0_s
					// unchanged.
					if(0 < i_arg_sx[i].Length)
					{
						if(3 < i_arg_sx[i].Length)
						{
							z.menu0_s = i_arg_sx[i].Substring(0, 4).ToUpper();
						}
						else if(i_arg_sx[i].Length == 3)
						{
							z.menu0_s = "Z" + i_arg_sx[i].ToUpper();
						}
						else if(i_arg_sx[i].Length == 2)
						{
							z.menu0_s = "ZZ" + i_arg_sx[i].ToUpper();
						}
						else if(i_arg_sx[i].Length == 1)
						{
							z.menu0_s = "ZZZ" + i_arg_sx[i].ToUpper();
						}
						// Only the first character is checked against A-Z; padded names start with
						// 'Z' and always pass.
						if('A' > z.menu0_s[0] || 'Z' < z.menu0_s[0])
						{
							z.err_s = "menu0(" + z.menu0_s + ")";
							end_i = 9;
							break;
						}
					}
					if(5 < i_arg_sx[i].Length)
					{
						// Each two-digit group must lie between 00 and 40: the first digit is 0-4,
						// the second 0-9, and a first digit of 4 needs a second digit of 0. "41"
						// and "5x" are rejected.
						z.menu1_s = i_arg_sx[i].Substring(4, 2);
						if('0' > z.menu1_s[0] || '4' < z.menu1_s[0]
							|| '0' > z.menu1_s[1] || '9' < z.menu1_s[1]
							|| ('4' == z.menu1_s[0] && '0' != z.menu1_s[1]))
						{
							z.err_s = "menu1(" + z.menu1_s + ")";
							end_i = 9;
							break;
						}
					}
					if(7 < i_arg_sx[i].Length)
					{
						z.menu2_s = i_arg_sx[i].Substring(6, 2);
						if('0' > z.menu2_s[0] || '4' < z.menu2_s[0]
							|| '0' > z.menu2_s[1] || '9' < z.menu2_s[1]
							|| ('4' == z.menu2_s[0] && '0' != z.menu2_s[1]))
						{
							z.err_s = "menu2(" + z.menu2_s + ")";
							end_i = 9;
							break;
						}
					}
					if(9 < i_arg_sx[i].Length)
					{
						z.menu3_s = i_arg_sx[i].Substring(8, 2);
						if('0' > z.menu3_s[0] || '4' < z.menu3_s[0]
							|| '0' > z.menu3_s[1] || '9' < z.menu3_s[1]
							|| ('4' == z.menu3_s[0] && '0' != z.menu3_s[1]))
						{
							z.err_s = "menu3(" + z.menu3_s + ")";
							end_i = 9;
							break;
						}
					}
					// Groups not given keep their earlier values; for example "ABCD0102" sets the
					// first three parts only.
					z.job_s = z.menu0_s + z.menu1_s + z.menu2_s + z.menu3_s;
					continue;
				}

				// Test system
				if(i == 4)
				{
					// "TEST..." selects the test system and "...TRACE" enables tracing, so
					// "TESTTRACE" does both.
					string test_ext_s = i_arg_sx[i].ToUpper();
					if(test_ext_s.StartsWith("TEST"))
					{
						z.test_s = z.real_test_s = "TEST";
					}
					if(test_ext_s.EndsWith("TRACE"))
					{
						z.sw_trace_s = "1";
					}
					continue;
				}
			}

			// Name=value specification
			if(i_arg_sx[i].IndexOf('=') != -1 || z.program_c != 'F')
			{
				// Outside 'F' mode every remaining argument is split as name=value even without
				// '='; in 'F' mode only arguments containing '=' are.
				string left_s = String.Empty;
				string right_s = String.Empty;
				z.name_value(ref left_s, ref right_s, i_arg_sx[i]);

				// User authentication
				if("ZZZZ_ARG_PASS" == left_s)
				{
					// The first 8 characters of the timestamp become pass_date_s and the next 6
					// are the time part that the loop below steps back through.
					string time_s = z.datetime(DateTime.Now, 0).Substring(0, 14);
					z.pass_date_s = time_s.Substring(0, 8);
					time_s = time_s.Substring(8);

					// Password verification (for 10 seconds)
					for(int j = 0; j < 10; j++)
					{
						// The expected value is recomputed for the current second and 9 earlier
						// ones, so a pass value made up to 9 seconds earlier still matches. It
						// reads i_arg_sx[3] and the person, permission and admin values from
						// arguments that came before it.
						if(right_s == ic_password.pwd15(z.permission_s + sw_admin_i, z.setup_s, ic_password.pwd15(z.computer_s, z.system_s, z.person_s + z.pass_date_s + time_s) + i_arg_sx[3]))
						{
							z.sw_security = sw_admin_i;
							z.program_o.display(z.person_name_s, 1, 1, 16, 'N');
							break;
						}
						time_s = z.before_one_sec(time_s);
					}
				}
				else
				{
					// Except for ZZZZ_ARG_PASS, every pair, including these recognised names, is
					// also handed to common_set; the person name is written into the security data
					// too.
					if("ZZZZ_ARG_PERSON" == left_s)
					{
						((ic_data)z.security_a[z.program_o.PERSON]).data_s = z.person_s = right_s;
					}
					else if("ZZZZ_ARG_PERSON_NAME" == left_s)
					{
						z.person_name_s = right_s;
					}
					else if("ZZZZ_ARG_PERMISSION" == left_s)
					{
						z.permission_s = right_s;
					}
					else if("ZZZZ_ARG_ADMIN" == left_s)
					{
						if("5" == right_s)
						{
							// Only "5" gives admin level; any other admin value gives ordinary
							// security.
							sw_admin_i = z.SECURITY_ADMIN;
						}
						else
						{
							sw_admin_i = z.SECURITY_ON;
						}
					}

					// Common set
					z.common_set(left_s, right_s);
				}
				continue;
			}

			// Attribute file acquisition
			if(program(i_arg_sx[i]) != 0)
			{
				// A failed attribute file stops startup with end_i 1, which only places the caret
				// and shows no error.
				end_i = 1;
				break;
			}
		}

		// Change directory
		if(end_i == 0 && z.change_dir(z.path_s) != 0)
		{
			// The working directory is changed to z.path_s, the "TMP" path set earlier unless
			// arguments changed it.
			end_i = 9;
		}

		if(end_i == 0)
		{
			// Context menu
			context_menu();

			// Document
			if("00" != z.job_s.Substring(8, 2))
			{
				// A job whose last two characters are not "00" starts in 'J' mode with sw_exe 9,
				// so the form closes when its levels run out; job_s needs 10 characters here.
				z.program_c = 'J';
				z.sw_exe = 9;
				if(read_etc() != 0)
				{
					end_i = 9;
				}
			}
		}

		// Batch processing
		if(end_i == 0 && z.program_c != 'F')
		{
			// Outside 'F' mode the window is opened, the initial values are read (skipped for
			// 'J'), and the program is read, stopping at the first failure.
			if(z.window_begin() != 0)
			{
				end_i = 1;
			}

			// Initial value file reading
			else if(z.program_c != 'J' && z.init_fix() != 0)
			{
				end_i = 9;
			}

			// Program
			else if(z.read_program() != 0)
			{
				end_i = 9;
			}
		}

		// Main processing
		if(end_i == 0)
		{
			// -1 makes main() begin by fetching the first program.
			main(Keys.None, false, -1);
			return ;
		}
		if(end_i == 1)
		{
			// Startup stops quietly and leaves the screen waiting with the caret placed.
			caret_set();
			return ;
		}

		// sw_program -9 makes fin() close the form after it shows the error.
		z.sw_err = 9;
		z.sw_program = -9;
		fin();
	}

	// What to check when general documents are updated
	public int read_etc()
	{
		return z.program_o.read_etc();
	}

	// ---

	public void scroll()
	{
		// i ends as the new offset, in lines for the vertical step and in columns for the
		// horizontal one.
		int i = 0;
		int sw_scroll = 0;

		// Do not scroll outside the window
		if(z.program_o == null || false == z.equal(z.program_o.now_kind_s, "DATA", "START"))
		{
			// Only DATA and START screens scroll to follow the caret.
			return ;
		}

		// Vertical scroll setting
		if(z.program_o.sw_y_scroll == 1)
		{
			int sw_move = 0;
			// The caret row is kept in view: scroll up when it is above the offset, or down so it
			// sits on the last visible row, the one above the message line.
			i = z.program_o.keyboard_o.caret_line() - z.program_o.scroll_y_line_top;
			if(i < 0)
			{
				i = 0;
			}
			if(z.program_o.scroll_y_offset > i)
			{
				sw_move = 1;
			}
			else
			{
				i = z.program_o.keyboard_o.caret_line() - z.program_o.form_y_max + 2;
				if(z.program_o.scroll_y_offset < i)
				{
					sw_move = 1;
				}
			}
			if(sw_move == 1)
			{
				sw_scroll = 1;
				z.program_o.scroll_y_offset = i;
				ybar_o.Value = i;
				// The record start count is kept equal to the new vertical offset.
				z.program_o.record_start_cnt = i;
			}
		}

		// Horizontal scroll setting
		if(z.program_o.sw_x_scroll == 1)
		{
			int sw_move = 0;
			// Scrolls left when the caret starts before the offset, or right when the item's end
			// passes the visible width. With offset 0, width 80 and end column 95, i becomes 94 -
			// 80 = 14.
			i = z.program_o.keyboard_o.caret_column() - 1;
			if(z.program_o.scroll_x_offset > i)
			{
				sw_move = 1;
			}
			else
			{
				i = z.program_o.keyboard_o.caret_column_end() - 1;
				if(z.program_o.scroll_x_offset + z.program_o.form_x_max < i)
				{
					i = z.program_o.keyboard_o.caret_column_end() - 1 - z.program_o.form_x_max;
					sw_move = 1;
				}
			}
			if(sw_move == 1)
			{
				if("START" == z.program_o.now_kind_s)
				{
					// A START screen always resets to column 0 when it has to move.
					i = 0;
				}
				sw_scroll = 1;
				xbar_o.Value = z.program_o.scroll_x_offset = i;
			}
		}

		// Paint back
		if(sw_scroll == 1)
		{
			// Repaints only when an offset changed.
			z.program_o.paint_list_o.on_paint(z);
		}
	}

	// ---

	private void key_press(object i_o, KeyPressEventArgs i_e)
	{
		// sw_keyboard 0 means input is still being processed; typed characters are dropped then.
		if(z.sw_keyboard == 0)
		{
			return ;
		}

		// Ctrl processing
		if(control_b)
		{
			// In .NET a char's hash code repeats its value in both 16-bit halves, so 0x160016 is
			// control character 0x16, produced by Ctrl+V. Other Ctrl characters return without
			// being marked handled.
			switch(i_e.KeyChar.GetHashCode())
			{
				// Ctrl+V
				case 0x160016:
					paste();
					break;

				// Ctrl+A
				case 0x010001:
					copy();
					break;

				// Ctrl+P
				case 0x100010:
					print();
					break;

				// Ctrl+C
				case 0x030003:
					z.program_o.keyboard_o.ctrl_c();
					break;

				default:
					return ;
			}
			caret_set();
			return ;
		}

		// Key input
		key_press(i_e.KeyChar);
		// Marked handled so the control does not process the character again after the program has
		// taken it.
		i_e.Handled = true;

		// Do not hide surrogate pair in middle
		try
		{
			// While a surrogate pair is half entered, scrolling and caret placement wait for the
			// second half; exceptions while reading the flag fall through to the scroll.
			if(1 == z.program_o.keyboard_o.sw_surrogate)
			{
				return ;
			}
		}
		catch(Exception)
		{}

		// Scroll settings
		scroll();
		// The caret is placed after scrolling so it lands at its new on-screen position.
		caret_set();
	}

	// ---

	private void key_press(char i_char)
	{
		// Return, Tab, Backspace and Escape are ignored here because key_down handles them as
		// keys.
		if(z.equal(i_char, '\r', '\t', '\b', '\x1B'))
		{
			return ;
		}

		// The keyboard object takes the character first; only a result of 0 continues into main
		// processing below.
		int i = z.program_o.keyboard_o.key_press(i_char);

		// Do not hide surrogate pair in middle
		if(1 == z.program_o.keyboard_o.sw_surrogate)
		{
			return ;
		}

		// Master dictionary display
		if(0 != z.listbox_o.sw && 0 != z.listbox_o.position() && 0 == z.sw_keyboard)
		{
			// With the dictionary list shown and input finished, the keyboard is flagged and the
			// caret redrawn instead of running main().
			z.sw_on_keyboard = 1;
			z.program_o.keyboard_o.caret();
			return ;
		}

		// Main processing
		if(i == 0)
		{
			key_press();
		}
	}

	// ---

	public void key_press()
	{
		// Move to the next item except at START or at the first SET item
		main((("START" != z.program_o.now_kind_s)
			&& ("SET" != z.program_o.now_kind_s || z.program_o.now_cnt != 0))
			? Keys.Tab : Keys.None, false, 1);
	}

	// ---

	private void key_down(object i_o, PreviewKeyDownEventArgs i_e)
	{
		// While processing input, do not process next and do nothing
		if(z.sw_keyboard == 0)
		{
			// A key that arrives while input is still being processed only beeps.
			z.beep();
			return ;
		}
		// 2 marks a key in progress, and the caret is hidden with caret(0) until caret_set redraws
		// it.
		z.sw_keyboard = 2;
		z.program_o.keyboard_o.caret(0);

		// Kept for the KeyPress event that follows the same keystroke.
		control_b = i_e.Control;

		// Key input
		key_down(i_e.KeyCode, i_e.Shift, control_b, i_e.Alt);
		// The caret is placed again after the key's processing, whatever branch it took.
		caret_set();
	}

	// ---

	private void key_down_single(Keys i_keys_o, bool i_shift_b, bool i_control_b, bool i_alt_b)
	{
		// Waits in one-second sleeps while another call is inside key_down, then runs this one
		// with the flag set.
		for(;;)
		{
			if(1 == sw_key_down_single)
			{
				System.Threading.Thread.Sleep(1000);
				continue;
			}
			break;
		}
		sw_key_down_single = 1;
		key_down(i_keys_o, i_shift_b, i_control_b, i_alt_b);
		sw_key_down_single = 0;
	}

	// ---

	private void key_down(Keys i_keys_o, bool i_shift_b, bool i_control_b, bool i_alt_b)
	{
		int sw_enter;

		// sw_enter marks keys that confirm an item; an open listbox gets the first chance to
		// handle them.
		sw_enter = 0;
		switch(i_keys_o)
		{
			// Transition to end
			case Keys.Escape:
				// Escape goes on only when the program allows it (sw_esc 1) or on the DATA screen
				// of an INPUT program; otherwise it beeps.
				if(1 != z.program_o.sw_esc)
				{
					// Only on the INPUT data screen
					if("DATA" != z.program_o.now_kind_s || "INPUT" != z.program_o.program_s)
					{
						z.beep();
						return ;
					}
				}
				break;

			// Move to the next item
			case Keys.Down:
				// Down is ignored on a DATA item whose mark2_c is '/'.
				if("DATA" == z.program_o.now_kind_s && '/' == z.program_o.now_o.mark2_c)
				{
					return ;
				}
				if("START" != z.program_o.now_kind_s)
				{
					sw_enter = 1;
				}
				break;

			// Move to the preceding item
			case Keys.Up:
				break;

			// Move left on the same line
			case Keys.Left:
				break;

			// Move right on the same line
			case Keys.Right:
				break;

			case Keys.Insert:
				if(i_shift_b)
				{
					paste();
					return ;
				}
				break;

			case Keys.Delete:
				if(i_shift_b)
				{
					// Shift+Delete is passed on as Backspace.
					i_keys_o = Keys.Back;
				}
				break;

			// Page down
			case Keys.Next:
				sw_enter = 1;
				break;

			// Page up
			case Keys.Prior:
				sw_enter = 1;
				break;

			// Move to beginning of the same line
			case Keys.Home:
				break;

			// Move to the end of the line
			case Keys.End:
				break;

			// Help
			case Keys.F1:
				// F1 to F4 open other jobs through process_i and never reach main().
				help();
				return ;

			// Menu
			case Keys.F2:
				menu();
				return ;

			// Program
			case Keys.F3:
				prog();
				return ;

			// Job
			case Keys.F4:
				// Alt+F4 does nothing here.
				if(i_alt_b)
				{
					return ;
				}
				job();
				return ;

			// Scroll up
			case Keys.F5:
				if(i_shift_b)
				{
					// F5 to F8 scroll the view directly, with Shift for single lines and without
					// it for whole pages.
					z.program_o.scroll_y_line_up(2);
				}
				else
				{
					z.program_o.scroll_y_page_up(2);
				}
				return ;

			// Scroll down
			case Keys.F6:
				if(i_shift_b)
				{
					z.program_o.scroll_y_line_down(2);
				}
				else
				{
					z.program_o.scroll_y_page_down(2);
				}
				return ;

			// Scroll right
			case Keys.F7:
				if(i_shift_b)
				{
					z.program_o.scroll_x_line_up();
				}
				else
				{
					z.program_o.scroll_x_page_up();
				}
				return ;

			// Scroll left
			case Keys.F8:
				if(i_shift_b)
				{
					z.program_o.scroll_x_line_down();
				}
				else
				{
					z.program_o.scroll_x_page_down();
				}
				return ;

			case Keys.Back:
				break;

			// Shift+Tab moves back
			case Keys.Tab:
				// Shift+Tab becomes Left outside START, moving back one item.
				if(i_shift_b && "START" != z.program_o.now_kind_s)
				{
					i_keys_o = Keys.Left;
				}
				if("START" != z.program_o.now_kind_s)
				{
					sw_enter = 1;
				}
				break;

			case Keys.Return:
				sw_enter = 1;
				break;

			// Key input processing pass through
			case Keys.None:
				break;

			// Disable key input processing
			default:
				// Any key not listed is ignored.
				return ;
		}

		// Enter processing
		if(1 == sw_enter
			&& 0 != z.listbox_o.sw && 0 != z.listbox_o.key_down(i_keys_o))
		{
			// The listbox consumed the confirming key, so the screen itself does not see it.
			return ;
		}

		// Key input
		if(0 != z.program_o.keyboard_o.key_down(i_keys_o, i_shift_b, i_control_b))
		{
			// A nonzero result means the keyboard handled the key inside the item, so main() is
			// skipped. The one exception is Up, which still goes on to main().
			if(0 != z.listbox_o.sw)
			{
				z.listbox_o.position();
			}
			if(Keys.Up != i_keys_o)
			{
				return ;
			}
		}
		// i_sw 1 runs the program's input step with this key.
		main(i_keys_o, i_shift_b, 1);

		// Screen scroll
		scroll();
	}

	// ---

	private void err()
	{
		// DB and SQL errors are traced on every call, even when the message box is already open.
		if(String.Empty != z.db_error_s)
		{
			z.trace(1, "(DB_ERROR):" + z.db_error_s);
			z.trace(1, "(SQL_ERROR):" + z.sql_s);
		}
		z.trace(1, "(ERROR):" + z.err_s + " " + z.err2_s + " " + z.err3_s);

		// Error message already shown
		if(1 == z.sw_err_msg)
		{
			return ;
		}
		// Guards against a nested error box, since fin() returns early while this flag is 1.
		z.sw_err_msg = 1;

		// truncation
		if(512 < z.err_s.Length)
		{
			// Texts are cut to display widths of 512 and 128 with set_form_length.
			z.err_s = z.set_form_length(z.err_s, 512);
		}
		if(128 < z.err2_s.Length)
		{
			z.err2_s = z.set_form_length(z.err2_s, 128);
		}
		if(128 < z.err3_s.Length)
		{
			z.err3_s = z.set_form_length(z.err3_s, 128);
		}
		// The key timer is stopped so it cannot send Enter while the modal box is open.
		timer(0);

		// Error recording
		if("REAL" == z.test_s && "ZZZZ000000" != z.job_s)
		{
			// Only the REAL system logs errors, and job ZZZZ000000 is excluded.
			z.error_log(z.err_s + " " + z.err2_s + " " + z.err3_s);
		}

		// The error message box is repeated until OK is pressed
		while(DialogResult.OK != MessageBox.Show(z.err_s + Environment.NewLine + z.err2_s + Environment.NewLine + z.err3_s,
			Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2))
		{}
		// The texts and flag are cleared only after OK, so the next error starts fresh.
		z.err_s = z.err2_s = z.err3_s = String.Empty;
		z.sw_err_msg = 0;

		// Reset mouse switch
		z.sw_mouse = 2;
		// sw_mouse 2 makes the next mouse-up be ignored, so releasing the button after the dialog
		// is not taken as a click.
		z.sw_err = 0;
	}

	// ---

	private void help()
	{
		// Help, menu, program source and job list exist only outside 'F' mode; each opens another
		// job through process_i in the REAL system.
		if(z.program_c != 'F')
		{
			z.process_i("ZZZZ010101", "ZZZZ_ARG_BEGIN_ENTER=BEGIN_ENTER ZZZZ_ARG_JOB=" + z.job_s + " ",
				"REAL");
		}
	}

	// ---

	private void menu()
	{
		if(z.program_c != 'F')
		{
			// The menu job is the current job name with its last two characters dropped.
			z.process_i(z.job_s.Substring(0, 8), String.Empty, "REAL");
		}
	}

	// ---

	private void prog()
	{
		if(z.program_c != 'F')
		{
			z.process_i("ZZZZ010201", "ZZZZ_ARG_BEGIN_ENTER=BEGIN_ENTER ZZZZ_ARG_JOB=" + z.job_s + " ",
				"REAL");
		}
	}

	// ---

	private void job()
	{
		if(z.program_c != 'F')
		{
			z.process_i("ZZZZ010111", String.Empty, "REAL");
		}
	}

	// ---

	private void copy()
	{
		int i;
		// The screen text is rebuilt from paint_a, taken as ordered by row and then column, and
		// starts with the window title line.
		string copy_s = z.text_s + Environment.NewLine;
		int y = 1, x = 1;
		for(i = 0; i < z.program_o.paint_list_o.paint_a.Count; i++)
		{
			ic_paint paint_o = (ic_paint)z.program_o.paint_list_o.paint_a[i];
			if(paint_o.y > y)
			{
				for(;paint_o.y > y; y++)
				{
					copy_s += Environment.NewLine;
				}
				x = 1;
			}
			if(paint_o.x > x)
			{
				// Gaps are filled with spaces measured in display width. "AB" at column 1 followed
				// by "C" at column 5 gives "AB  C", because form_length("AB") puts x at 3.
				copy_s += String.Empty.PadRight(paint_o.x - x);
			}
			x = paint_o.x;
			copy_s += paint_o.data_s;
			x += z.form_length(paint_o.data_s);
		}
		Clipboard.SetDataObject(copy_s + Environment.NewLine, true);
	}

	// ---

	private void paste()
	{
		IDataObject data_o = Clipboard.GetDataObject();
		// Only Unicode text is pasted; anything else is ignored.
		if(!data_o.GetDataPresent(DataFormats.UnicodeText))
		{
			return ;
		}
		// The text is typed through auto() while the keyboard accepts input. Whenever sw_keyboard
		// is 0 after that, key_press() runs main processing.
		if(0 != z.sw_keyboard)
		{
			z.program_o.keyboard_o.auto(0, (string)data_o.GetData(DataFormats.UnicodeText));
		}
		if(0 == z.sw_keyboard)
		{
			key_press();
		}
	}

	// ---

	private void print(object i_o, PrintPageEventArgs i_e)
	{
		float x_index;
		float y_index;
		float index;
		Font font_o;

		// One character cell is index wide and 2 * index tall, using the smaller scale so the
		// screen fits the margins. Margins of 700 by 1000 with an 80 by 25 screen give 8.75 and
		// 20, so 8.75 is used.
		x_index = ((float)i_e.MarginBounds.Width / z.program_o.form_x_max);
		y_index = i_e.MarginBounds.Height / (2f * z.program_o.form_y_max);
		index = (x_index < y_index) ? x_index : y_index;
		font_o = new Font(z.font_org_s, index);

		// Set the background color
		try
		{
			// The background fill is optional; any failure is ignored and printing goes on.
			i_e.Graphics.FillRectangle(z.brush_ox[z.BACKCOLOR],
				i_e.MarginBounds.Left, i_e.MarginBounds.Top,
				(index * z.program_o.form_x_max),
				(index * 2f * z.program_o.form_y_max));
		}
		catch(Exception)
		{}

		// Print the screen
		z.program_o.paint_list_o.on_paint(z, i_e.Graphics, 1, (int)index, 2 * (int)index, font_o,
			i_e.MarginBounds.Left, i_e.MarginBounds.Top + 2 * (int)index,
			i_e.MarginBounds.Left + index * z.program_o.form_x_max);

		// Print a heading
		z.draw_string(i_e.Graphics, (int)index, z.text_s, font_o, Brushes.Black, i_e.MarginBounds.Left, i_e.MarginBounds.Top);
		// The page font is created for each page and released here.
		font_o.Dispose();
	}

	// ---

	private void mouse_wheel(object i_o, MouseEventArgs i_e)
	{
		// A positive delta, wheel turned away from the user, scrolls up one line.
		if(0 < i_e.Delta)
		{
			z.program_o.scroll_y_line_up(2);
		}
		else
		{
			z.program_o.scroll_y_line_down(2);
		}
		caret_set();
	}

	// ---

	private int y_mouse(int i_y)
	{
		// Converts pixels to a 1-based row: with y_font 18, Y 40 gives 40 / 18 + 1 = 3.
		int y = (i_y / z.y_font) + 1;
		if(1 > y)
		{
			y = 1;
		}
		return(y);
	}

	// ---

	private int x_mouse(int i_x)
	{
		// Rounds to the nearest cell boundary: with x_font 8, X 13 gives (13 + 4) / 8 = 2, while X
		// 3 gives 0, which is raised to 1.
		int x = (i_x + z.x_font / 2) / z.x_font;
		if(1 > x)
		{
			x = 1;
		}
		return(x);
	}

	// ---

	private void mouse_down(object i_o, MouseEventArgs i_e)
	{
		// Position
		x_mouse_down = x_mouse(i_e.X);
		// The press position is kept for mouse_move, mouse_copy and mouse_up.
		y_mouse_down = y_mouse(i_e.Y);

		// Window focus movement
		if(z.FOCUS_ON_TO_ON > z.sw_focus)
		{
			// The first press that brings focus back only restores focus and shows the caret; it
			// is not treated as a click.
			z.sw_focus = z.FOCUS_ON_TO_ON;

			// Caret display
			if(0 != z.sw_keyboard)
			{
				z.program_o.keyboard_o.caret();
			}
			return ;
		}

		// Left button only
		if(MouseButtons.Left != i_e.Button)
		{
			return ;
		}
		// sw_mouse 1 means pressed and waiting for a click or drag; 2 is dragging, 3 is selecting
		// text, and 0 is idle.
		z.sw_mouse = 1;
	}

	// ---

	private void mouse_move(object i_o, MouseEventArgs i_e)
	{
		if(MouseButtons.Left != i_e.Button)
		{
			return ;
		}

		// Dragging if X position has moved
		if(z.equal(z.sw_mouse, 0, 1)
			&& x_mouse_down != x_mouse(i_e.X))
		{
			// Moving to another column while pressed turns the press into a drag.
			z.sw_mouse = 2;
		}

		// Move to the right
		if(2 == z.sw_mouse && x_mouse_down < x_mouse(i_e.X))
		{
			// Clear highlight
			if(z.mouse_paint_o != null)
			{
				// The earlier highlight is removed by repainting its item, before a new start is
				// searched for.
				z.mouse_paint_o.on_paint(z);
				z.mouse_paint_o = null;
			}

			// Offset acquisition
			y_offset = z.program_o.offset_y(y_mouse_down, x_mouse_down);
			x_offset = z.program_o.offset_x(y_mouse_down);

			{
				int position_i;

				// Acquire target character data
				for(int i = 0; i < z.program_o.paint_list_o.paint_a.Count; i++)
				{
					// mouse_paint_o is left pointing at the last item scanned even when none
					// matches.
					z.mouse_paint_o = (ic_paint)z.program_o.paint_list_o.paint_a[i];

					// Exit if Y position falls below
					if(y_mouse_down < (z.mouse_paint_o.y - y_offset))
					{
						// The scan stops at the first item below the pressed row.
						break;
					}

					// Determine acquisition target characters
					if(y_mouse_down == (z.mouse_paint_o.y - y_offset)
						&& (z.mouse_paint_o.x - x_offset) <= x_mouse_down
						&& (z.mouse_paint_o.x + z.mouse_paint_o.length - x_offset) > x_mouse_down)
					{
						// The press column is moved back by form_position_code for that offset.
						// Its character index in data_s then becomes both the start and the stop
						// of the selection.
						z.sw_mouse = 3;
						position_i = x_mouse_down - z.mouse_paint_o.x + x_offset;
						x_mouse_down -= z.form_position_code(z.mouse_paint_o.data_s, position_i);
						position_i = x_mouse_down - z.mouse_paint_o.x + x_offset;
						x_mouse_stop = x_mouse_start = z.form_position(z.mouse_paint_o.data_s, position_i);
						break;
					}
				}
			}
		}

		// Highlight while dragging
		if(3 == z.sw_mouse)
		{
			// Every move while selecting redraws the highlight and updates the clipboard.
			mouse_copy(x_mouse(i_e.X));
		}
	}

	// ---

	private void mouse_copy(int i_x)
	{
		// When MouseDown is missing
		if(null == z.mouse_paint_o)
		{
			// A drag whose press found no paint item has nothing to copy.
			return ;
		}

		// Right edge coordinates
		y_offset = z.program_o.offset_y(y_mouse_down, x_mouse_down);
		x_offset = z.program_o.offset_x(y_mouse_down);
		// The end column is limited to the right edge of the pressed item.
		int position_i = z.mouse_paint_o.x + z.mouse_paint_o.length - x_offset;
		if(position_i < i_x)
		{
			i_x = position_i;
		}
		position_i = i_x - z.mouse_paint_o.x + x_offset;
		i_x += z.form_position_code(z.mouse_paint_o.data_s, position_i);

		// Update last position
		if(x_mouse_stop < i_x)
		{
			// The stop only grows, so dragging back to the left does not shrink the selection.
			x_mouse_stop = i_x;
		}

		// Highlight paint
		// Corrected position to match the center of the coordinate
		int left_x_i = (x_mouse_down - 1) * z.x_font;
		int text_x_i = left_x_i;
		// With x_mouse_down 3, stop 7 and x_font 8: text starts at 16 pixels, the fill starts at
		// 19, and the width is 32.
		int x_i = (x_mouse_stop - x_mouse_down) * z.x_font;
		left_x_i += z.x_font / 2 - 1;
		int top_y_i = (y_mouse_down - 1) * z.y_font;
		int form_y_i = z.y_font - 1;

		string copy_s;
		int point_i = z.form_position(z.mouse_paint_o.data_s, x_mouse_stop - z.mouse_paint_o.x + x_offset);
		// An empty selection is neither painted nor copied.
		if(point_i <= x_mouse_start)
		{
			return ;
		}
		copy_s = z.mouse_paint_o.data_s.Substring(x_mouse_start, point_i - x_mouse_start);

		// Highlight
		try
		{
			// If the highlight cannot be drawn, nothing is copied either.
			z.graphics_o.FillRectangle(z.brush('D'), left_x_i - 1, top_y_i - 1, x_i, form_y_i);
			z.text_renderer(z.graphics_o, copy_s, z.mouse_paint_o.font_o, Color.Black, text_x_i, top_y_i, x_i + 2, form_y_i);
		}
		catch(Exception)
		{
			return ;
		}

		// Copy to clipboard
		try
		{
			// Clipboard failures are ignored; the next move or the mouse-up tries again.
			Clipboard.SetDataObject(copy_s, true);
		}
		catch(Exception)
		{}
	}

	// ---

	private void mouse_up(object i_o, MouseEventArgs i_e)
	{
		// Left button only
		if(MouseButtons.Left != i_e.Button)
		{
			// Other buttons only restore the caret.
			caret_set();
			return ;
		}

		// Copy final highlight part to clipboard
		if(3 == z.sw_mouse)
		{
			// The selection ends with one final copy at the release position.
			z.sw_mouse = 0;
			mouse_copy(x_mouse(i_e.X));
			return ;
		}

		// Mouse drag or key input prohibited
		if(z.sw_mouse == 2 || 0 == z.sw_keyboard)
		{
			// Drags, and clicks made while input is busy, are dropped.
			z.sw_mouse = 0;
			return ;
		}

		// Offset acquisition
		y_offset = z.program_o.offset_y(y_mouse_down, x_mouse_down);
		x_offset = z.program_o.offset_x(y_mouse_down);

		// Only a click that started with MouseDown
		if(z.sw_mouse != 1)
		{
			// Only a press recorded as state 1 counts as a click.
			return ;
		}
		z.sw_mouse = 0;

		// Move to the item under the cursor
		bool item_b = false;

		// Top line is ESC
		if(1 == y_mouse_down)
		{
			// A click on the top row acts as Escape.
			key_down_single(Keys.Escape, false, false, false);
		}

		// Click on the caret position pastes
		else if(y_mouse_down == (z.program_o.keyboard_o.caret_line() - y_offset)
			&& (x_mouse_down == (z.program_o.keyboard_o.caret_column_form() - x_offset)
			|| (x_mouse_down == (z.program_o.keyboard_o.caret_column_form() - x_offset + 1)
			&& 2 == z.program_o.keyboard_o.caret_length())))
		{
			// A click on the caret cell, or on the second cell of a two-cell caret, pastes.
			paste();
		}

		// START and SET lists
		else if(z.equal(z.program_o.now_kind_s, "START", "SET"))
		{
			// Top line: previous page
			if(z.program_o.click_data_top == y_mouse_down)
			{
				// Clicks on the rows marking the top and bottom of the list page up or down.
				z.program_o.scroll_y_page_up(1);
			}

			// Bottom line: next page
			else if(z.program_o.click_data_bottom == y_mouse_down)
			{
				// No page down once the position is past record_max and the list-end control for
				// this program type is set.
				if((("OUTPUT" == z.program_o.program_s && 0 != z.program_o.control_ix[z.program_o.C_0])
					|| ("INPUT" == z.program_o.program_s && 0 != z.program_o.control_ix[z.program_o.C_2]))
					&& (z.program_o.line_now + z.program_o.page_now * z.program_o.form_max + 1 > z.program_o.record_max))
				{}
				else
				{
					z.program_o.scroll_y_page_down(1);
				}
			}

			// Move to the record at the cursor position
			else
			{
				// Line number acquisition
				line_cnt = y_mouse_down - z.program_o.line_start + 1;
				// Converts the row into a record line: with y_mouse_down 9, line_start 4 and
				// line_offset 2, (6 + 1) / 2 = 3.
				if(1 < z.program_o.line_offset)
				{
					line_cnt = (line_cnt + z.program_o.line_offset - 1)
						/ ((0 < z.program_o.line_offset ? z.program_o.line_offset : 1));
				}

				// Column number acquisition
				column_cnt = x_mouse_down / (0 < z.program_o.column_offset ? z.program_o.column_offset : 1) + 1;
				// With x 25 and column_offset 20 the column is 2, capped at column_occurs.
				if(column_cnt > z.program_o.column_occurs)
				{
					column_cnt = z.program_o.column_occurs;
				}

				// Position on the current page
				cnt = line_cnt + (column_cnt - 1) * z.program_o.line_occurs;

				// Beyond the last record
				if((("OUTPUT" == z.program_o.program_s && 0 != z.program_o.control_ix[z.program_o.C_0])
					|| ("INPUT" == z.program_o.program_s && 0 != z.program_o.control_ix[z.program_o.C_2]))
					&& cnt + (z.program_o.page_now - 1) * z.program_o.form_max > z.program_o.record_max)
				{
					item_b = true;
				}

				// Line number outside range
				else if(1 > line_cnt || z.program_o.line_occurs < line_cnt)
				{
					item_b = true;
				}

				else
				{
					// The clicked cell is recorded so the program can move to it during the
					// following key steps.
					z.program_o.click_line_cnt = line_cnt;
					z.program_o.click_column_cnt = column_cnt;

					// Check for the input mark
					bool mark_b = false;

					// SET screen
					if("SET" == z.program_o.now_kind_s)
					{
						if(z.program_o.set_input_start == z.program_o.now_cnt
							&& ("OUTPUT" != z.program_o.program_s || 0 != z.program_o.control_ix[z.program_o.C_0]))
						{
							// At the SET input start, Left is sent first and then an empty key
							// with sw_click set.
							key_down_single(Keys.Left, false, false, false);
							z.program_o.sw_click = 1;
							key_down_single(Keys.None, false, false, false);
							mark_b = true;
						}
					}

					// Same cell
					else if(z.program_o.line_cnt == z.program_o.click_line_cnt
						&& z.program_o.column_cnt == z.program_o.click_column_cnt)
					{
						mark_b = true;
						if("INPUT" == z.program_o.program_s && 0 != z.program_o.control_ix[z.program_o.C_0])
						{
							// A second click on the current cell of an INPUT list with control C_0
							// types the '0' input mark.
							key_press('0');
							mark_b = false;
						}
					}

					// Move to the corresponding cell
					else
					{
						z.program_o.sw_click = 1;
						key_down_single(Keys.None, false, false, false);
						mark_b = true;
					}

					if(mark_b)
					{
						// Non-OUTPUT programs go on to the item hit test; OUTPUT programs type '0'
						// as the input mark.
						if("OUTPUT" != z.program_o.program_s)
						{
							item_b = true;
						}
						else
						{
							// Input mark
							key_press('0');
						}
					}
				}
			}
		}
		else
		{
			item_b = true;
		}

		if(item_b)
		{
			// START screen above the list
			if("START" == z.program_o.now_kind_s
				&& 1 < y_mouse_down && z.program_o.click_data_top > y_mouse_down)
			{
				// On START, a click between the top row and the list moves back with Left.
				key_down_single(Keys.Left, false, false, false);
			}

			// SET screen
			else if("SET" == z.program_o.now_kind_s
				&& z.program_o.click_set_top <= y_mouse_down && z.program_o.click_set_bottom >= y_mouse_down)
			{
				// SET rows are hit-tested without offsets.
				mouse_move(z.program_o.set_a, i_e.X, 0, 0);
			}

			// DATA screen
			else if("DATA" == z.program_o.now_kind_s)
			{
				// DATA items are hit-tested after shifting by the scroll offset, the current
				// record's line and the top line; NOT programs skip the extra line.
				mouse_move(z.program_o.data_a, i_e.X, x_offset, (y_offset
					+ (("NOT" == z.program_o.program_s) ? 0 : 1) - (z.program_o.line_cnt - 1) * z.program_o.line_offset - 1
					- z.program_o.scroll_y_line_top));
			}
		}

		// Cursor placement
		caret_set();
	}

	// ---

	private void mouse_move(ArrayList i_a, int i_x, int i_x_offset, int i_y_offset)
	{
		int i;

		// Items to the left of the current item
		for(i = z.program_o.now_cnt; i != -1; i = ((ic_data)i_a[i]).left_cnt)
		{
			// First follows the left_cnt chain from the current item until it reaches -1, skipping
			// index 0 and indexes outside the list. Then it scans forward from the current item,
			// and finally items 1 up to the current one; the first hit ends the search.
			if(0 < i && i_a.Count > i && 0 == mouse_move2(i, 1, (ic_data)i_a[i], i_x, i_x_offset, i_y_offset))
			{
				return ;
			}
		}

		// Items from the current item
		for(i = z.program_o.now_cnt; i_a.Count > i; i++)
		{
			if(0 == mouse_move2(i, 1, (ic_data)i_a[i], i_x, i_x_offset, i_y_offset))
			{
				return ;
			}
		}

		// Items before the current item
		for(i = 1; i < z.program_o.now_cnt; i++)
		{
			if(0 == mouse_move2(i, 0, (ic_data)i_a[i], i_x, i_x_offset, i_y_offset))
			{
				return ;
			}
		}
	}

	// ---

	private int mouse_move2(int i_i, int i_sw, ic_data i_data_o, int i_x, int i_x_offset, int i_y_offset)
	{
		// Skip item
		if('N' == i_data_o.mark2_c)
		{
			// Items marked 'N' are never hit.
			return(1);
		}

		// When inside
		if(mouse_point(i_x, i_data_o, i_x_offset, i_y_offset) == 0)
		{
			// Output item
			if('O' == i_data_o.mark2_c)
			{
				// NOT / SET screen
				if("NOT" == z.program_o.program_s || "SET" == z.program_o.now_kind_s)
				{
					// An output item on a NOT program or a SET screen runs its CLICK section, then
					// main processing if that asked for it or raised an error.
					z.program_o.section_o.section("CLICK", i_data_o);
					if(1 == z.sw_click || 0 != z.sw_err)
					{
						z.sw_click = 0;
						key_press();
					}
				}
				return(0);
			}

			// Current item of the SET screen
			if(i_i == z.program_o.now_cnt && "SET" == z.program_o.now_kind_s)
			{
				// Clicking the current SET item confirms it with Enter.
				key_down_single(Keys.Enter, false, false, false);
				return(0);
			}
			if(i_i == z.program_o.now_cnt || 0 == i_sw)
			{
				// Hits found in the third scan, and on the current item, end the search without
				// moving.
				return(0);
			}
			if(i_i < z.program_o.now_cnt)
			{
				// An earlier item becomes the current item at once; a later one is reached through
				// skip_cnt. Either way an empty key then lets main() move there.
				z.program_o.now_cnt = i_i;
			}
			else
			{
				z.program_o.skip_cnt = i_i;
			}
			key_down_single(Keys.None, false, false, false);
			return(0);
		}
		return(1);
	}

	// ---

	private int mouse_point(int i_x, ic_data i_data_o, int i_x_offset, int i_y_offset)
	{
		// Hit test in pixels: with column 5, length0 3, x_font 8 and offset 0, X must lie between
		// 31 and 62 on the pressed row.
		if(y_mouse_down == i_data_o.line - i_y_offset
			&& i_x >= ((i_data_o.column - i_x_offset - 1) * z.x_font) - 1
			&& i_x < ((i_data_o.column - i_x_offset + i_data_o.length0) * z.x_font) - 1)
		{
			return(0);
		}
		return(1);
	}

	// ---

	public void resize(int i_sw)
	{
		// Before program execution
		if(null == z.program_o)
		{
			// Nothing to size before the first program exists.
			return ;
		}

		// Client region setting
		int x = z.x_font * (z.program_o.form_x_max + 1);
		// Width is form_x_max + 1 columns, plus y_font pixels when the vertical bar is shown;
		// height is form_y_max - 1 rows, plus one row for the horizontal bar.
		x += ((0 == z.program_o.sw_y_scroll) ? 0 : z.y_font);
		int y = (z.y_font * (z.program_o.form_y_max - 1)) + z.program_o.sw_x_scroll * z.y_font;
		point = z.form_o.DesktopLocation;
		Size size_o = SystemInformation.PrimaryMonitorSize;

		// Execute resize only when needed (processing speed)
		if(1 == i_sw || z.program_o.sw_x_scroll != z.scroll_x_now || z.program_o.sw_y_scroll != z.scroll_y_now
			|| x != z.x_now || y != z.y_now)
		{
			// Client region setting
			if(y != z.y_now || x != z.x_now)
			{
				// ClientSize is only set when the computed size differs from the stored one.
				z.form_o.ClientSize = new Size(x, y);
			}

			// Build the X scrollbar
			if(1 == i_sw || z.program_o.sw_x_scroll != z.scroll_x_now || x != z.x_now)
			{
				// When the form would come within 5 row heights of the right screen edge, it moves
				// to x_font from the left.
				if(size_o.Width - point.X - (z.y_font * 5) < x)
				{
					point.X = z.x_font;
				}
				if(0 == z.program_o.sw_x_scroll)
				{
					Controls.Remove(xbar_o);
				}
				else
				{
					// Rebuilding resets the bar to 0 and clears the program's scroll count.
					xbar_o.Value = 0;
					z.program_o.scroll_cnt = 0;
					xbar_o.SmallChange = 1;
					xbar_o.LargeChange = z.program_o.form_x_max;
					xbar_o.Maximum = z.program_o.form_right_max;
					xbar_o.Size = new Size(z.x_font * z.program_o.form_x_max, z.y_font);
					xbar_o.Dock = DockStyle.Bottom;
					Controls.Add(xbar_o);
				}
				// Record current status
				z.scroll_x_now = z.program_o.sw_x_scroll;
			}

			// Build Y scrollbar
			if(1 == i_sw || z.program_o.sw_y_scroll != z.scroll_y_now || y != z.y_now)
			{
				// The same edge rule applies vertically, moving the form to y_font from the top.
				if(size_o.Height - point.Y - (z.y_font * 5) < y)
				{
					point.Y = z.y_font;
				}
				if(0 == z.program_o.sw_y_scroll)
				{
					Controls.Remove(ybar_o);
				}
				else
				{
					ybar_o.Value = 0;
					ybar_o.SmallChange = 1;
					// The vertical range comes from the program's y_maximum and y_largechange, not
					// from the row count.
					ybar_o.Maximum = z.program_o.y_maximum;
					ybar_o.LargeChange = z.program_o.y_largechange;

					// Reset scroll amount
					z.program_o.scroll_cnt = 0;

					ybar_o.Size = new Size(z.y_font, z.y_font * z.program_o.form_y_max);
					ybar_o.Dock = DockStyle.Right;
					Controls.Add(ybar_o);
				}

				// Record current status
				z.scroll_y_now = z.program_o.sw_y_scroll;
			}

			// Record current status
			z.y_now = y;
			// The stored size and bar states let the next call skip unchanged work.
			z.x_now = x;

			// Form position
			z.form_o.SetDesktopLocation(point.X, point.Y);

			// Redraw screen
			z.sw_refresh = 1;
		}
	}

	// ---

	private void ybar(object i_o, ScrollEventArgs i_e)
	{
		// The bar value is 0-based, so one is added for the line passed to scroll_y.
		z.program_o.scroll_y(ybar_o.Value + 1, 2);
	}

	// ---

	private void xbar(object i_o, ScrollEventArgs i_e)
	{
		z.program_o.scroll_x(xbar_o.Value);
	}

#region Event

	// ---

	protected override void OnResize(EventArgs i_e)
	{
		// Other than before Load
		if(0 != sw_load)
		{
			// Before Load, z does not exist and the resize is skipped.
			resize(1);
		}
	}

	// ---

	protected override void OnPaint(PaintEventArgs i_e)
	{
		// Show focus in
		if(z.FOCUS_OFF_TO_ON == z.sw_focus)
		{
			// Start with focus turned on
			z.sw_focus = z.FOCUS_ON_TO_ON;
		}

		// Paint processing
		z.sw_refresh = 0;
		// Painting clears sw_refresh, draws the screen, and then lets fin() show any pending error
		// and close if needed.
		z.program_o.paint_list_o.on_paint(z);
		fin();
		caret_set();
	}

	// ---

	public void fin()
	{
		// Error processing nest
		if(1 == z.sw_err_msg)
		{
			// An error box is already open, so nothing is done.
			return ;
		}

		// Error processing
		if(0 != z.sw_err)
		{
			err();
		}

		// Window close
		if((9 == z.sw_err && 'J' != z.program_c) || -9 == z.sw_program)
		{
			// Error 9 closes the window except in 'J' mode, and sw_program -9 always closes it.
			z.form_o.Close();
		}
	}

	// ---

	public int program(string i_s)
	{
		// Attribute file registration
		z.program_name_a.Add(i_s);

		// Index of attribute file
		string index_s = (z.program_name_a.Count - 1).ToString();

		// File open
		if(read_o.open(i_s, String.Empty) != 0)
		{
			// The file name is registered even when opening fails, so file indexes stay in step
			// with program_name_a.
			z.sw_err = 9;
			return(1);
		}

		// Line number
		int line_cnt = 0;

		// File read
		while(read_o.read() == 0)
		{
			// Setup file check
			if(line_cnt == 0 && read_o.data_s == "* SET_I.TXT TALVONOR" && -1 == z.sw_setup)
			{
				// The setup state is confirmed only when the first line is the setup marker and
				// sw_setup was set to -1 from the command line.
				z.sw_setup = 1;
				z.person_s = " (SETUP)";
			}

			// Program registration
			z.program_a.Add(index_s);
			// Each line adds three entries: file index, line number and text. The third line of
			// the second file adds "1", "2" and then the text.
			z.program_a.Add(line_cnt.ToString());
			z.program_a.Add(read_o.data_s);

			// Next line
			line_cnt++;
		}

		// File close
		read_o.close();
		return(0);
	}

	// ---

	protected override void OnLostFocus(EventArgs i_e)
	{
		try
		{
			// Processing in progress
			if(1 == z.sw_on_listbox)
			{
				// While the listbox is being processed, losing focus changes nothing; any
				// exception in this handler is ignored.
				return ;
			}

			// Show focus out
			z.sw_focus = z.FOCUS_OFF;

			// Caret display
			if(0 != z.sw_keyboard)
			{
				z.program_o.keyboard_o.caret();
			}
		}
		catch(Exception)
		{}
	}

	// ---

	protected override void OnGotFocus(EventArgs i_e)
	{
		// Display focus in
		if(z.equal(z.sw_focus, z.FOCUS_START, z.FOCUS_OFF))
		{
			// Returning focus from start or off moves to the transition state, which OnPaint
			// finishes.
			z.sw_focus = z.FOCUS_OFF_TO_ON;
		}

		// Caret placement
		caret_set();
	}

#endregion Event

#region Menu

	// ---

	private void context_menu()
	{
		ContextMenu menu_o = new ContextMenu();

		// The job items appear only outside 'F' mode; the scroll, print, copy, paste and IME items
		// are always added.
		if(z.program_c != 'F')
		{
			MenuItem item1_o = new MenuItem();
			MenuItem item2_o = new MenuItem();
			MenuItem item3_o = new MenuItem();
			MenuItem item4_o = new MenuItem();

			// Menu item settings
			item1_o.Text = "       (F1)=Help";
			item2_o.Text = "       (F2)=Menu";
			item3_o.Text = "       (F3)=Program Source";
			item4_o.Text = "       (F4)=Menu List";

			item1_o.Click += new EventHandler(help);
			item2_o.Click += new EventHandler(menu);
			item3_o.Click += new EventHandler(prog);
			item4_o.Click += new EventHandler(job);

			menu_o.MenuItems.Add(item1_o);
			menu_o.MenuItems.Add(item2_o);
			menu_o.MenuItems.Add(item3_o);
			menu_o.MenuItems.Add(item4_o);
		}

		MenuItem item1_1_o = new MenuItem();
		MenuItem item1_2_o = new MenuItem();
		MenuItem item1_3_o = new MenuItem();
		MenuItem item1_4_o = new MenuItem();
		MenuItem item1_5_o = new MenuItem();
		MenuItem item1_6_o = new MenuItem();
		MenuItem item1_7_o = new MenuItem();
		MenuItem item1_8_o = new MenuItem();
		MenuItem item1_9_o = new MenuItem();
		MenuItem item1_10_o = new MenuItem();
		MenuItem item1_11_o = new MenuItem();
		MenuItem item1_12_o = new MenuItem();
		MenuItem item1_13_o = new MenuItem();

		// Menu item settings
		item1_1_o.Text = "       (F5)=Scroll Up Page";
		item1_2_o.Text = "(Shift+F5)=Scroll Up";
		item1_3_o.Text = "       (F6)=Scroll Down Page";
		item1_4_o.Text = "(Shift+F6)=Scroll Down";
		item1_5_o.Text = "       (F7)=Scroll Rigth Page";
		item1_6_o.Text = "(Shift+F7)=Scroll Rigth";
		item1_7_o.Text = "       (F8)=Scroll Left Page";
		item1_8_o.Text = "(Shift+F8)=Scroll Left";
		item1_9_o.Text = "  (Ctrl+P)=Print";
		item1_10_o.Text = "  (Ctrl+A)=All Copy";
		item1_11_o.Text = "  (Ctrl+V)=Paste";
		item1_12_o.Text = "IME On";
		item1_13_o.Text = "IME Off";

		item1_1_o.Click += new EventHandler(scroll_y_page_up);
		item1_2_o.Click += new EventHandler(scroll_y_line_up);
		item1_3_o.Click += new EventHandler(scroll_y_page_down);
		item1_4_o.Click += new EventHandler(scroll_y_line_down);
		item1_5_o.Click += new EventHandler(scroll_x_page_up);
		item1_6_o.Click += new EventHandler(scroll_x_line_up);
		item1_7_o.Click += new EventHandler(scroll_x_page_down);
		item1_8_o.Click += new EventHandler(scroll_x_line_down);
		item1_9_o.Click += new EventHandler(print);
		item1_10_o.Click += new EventHandler(copy);
		item1_11_o.Click += new EventHandler(paste);
		item1_12_o.Click += new EventHandler(ime_on);
		item1_13_o.Click += new EventHandler(ime_off);

		menu_o.MenuItems.Add(item1_1_o);
		menu_o.MenuItems.Add(item1_2_o);
		menu_o.MenuItems.Add(item1_3_o);
		menu_o.MenuItems.Add(item1_4_o);
		menu_o.MenuItems.Add(item1_5_o);
		menu_o.MenuItems.Add(item1_6_o);
		menu_o.MenuItems.Add(item1_7_o);
		menu_o.MenuItems.Add(item1_8_o);
		menu_o.MenuItems.Add(item1_9_o);
		menu_o.MenuItems.Add(item1_10_o);
		menu_o.MenuItems.Add(item1_11_o);
		menu_o.MenuItems.Add(item1_11_o);
		menu_o.MenuItems.Add(item1_12_o);
		menu_o.MenuItems.Add(item1_13_o);

		// Assigning the menu to the control makes it appear on right-click.
		ContextMenu = menu_o;
	}

	// ---

	private void help(object o, EventArgs e_o)
	{
		help();
	}

	// ---

	private void menu(object o, EventArgs e_o)
	{
		menu();
	}

	// ---

	private void prog(object o, EventArgs e_o)
	{
		prog();
	}

	// ---

	private void job(object o, EventArgs e_o)
	{
		job();
	}

	// ---

	private void scroll_y_page_up(object o, EventArgs e_o)
	{
		z.program_o.scroll_y_page_up(2);
		// Vertical scrolls from the menu place the caret again; horizontal ones do not.
		caret_set();
	}

	// ---

	private void scroll_y_page_down(object o, EventArgs e_o)
	{
		z.program_o.scroll_y_page_down(2);
		caret_set();
	}

	// ---

	private void scroll_y_line_up(object o, EventArgs e_o)
	{
		z.program_o.scroll_y_line_up(2);
		caret_set();
	}

	// ---

	private void scroll_y_line_down(object o, EventArgs e_o)
	{
		z.program_o.scroll_y_line_down(2);
		caret_set();
	}

	// ---

	private void scroll_x_page_up(object o, EventArgs e_o)
	{
		z.program_o.scroll_x_page_up();
	}

	// ---

	private void scroll_x_page_down(object o, EventArgs e_o)
	{
		z.program_o.scroll_x_page_down();
	}

	// ---

	private void scroll_x_line_up(object o, EventArgs e_o)
	{
		z.program_o.scroll_x_line_up();
	}

	// ---

	private void scroll_x_line_down(object o, EventArgs e_o)
	{
		z.program_o.scroll_x_line_down();
	}

	// ---

	private void copy(object o, EventArgs e_o)
	{
		copy();
	}

	// ---

	private void paste(object o, EventArgs e_o)
	{
		paste();
		caret_set();
	}

	// ---

	private void print(object o, EventArgs e_o)
	{
		print();
	}

	// ---

	private void ime_on(object o, EventArgs e_o)
	{
		// The IME mode is set on the control held in z.sc_o.
		z.sc_o.ImeMode = ImeMode.On;
	}

	// ---

	private void ime_off(object o, EventArgs e_o)
	{
		z.sc_o.ImeMode = ImeMode.Off;
	}

	// ---

	private void print()
	{
		// Print the screen
		try
		{
			PrintDocument document_o = new PrintDocument();
			PrintDialog dialog_o = new PrintDialog();
			dialog_o.Document = document_o;
			// Print screen
			if(dialog_o.ShowDialog() == DialogResult.OK)
			{
				// The page handler is attached only after the dialog returns OK; any printing
				// exception is shown in a message box.
				document_o.PrintPage += new PrintPageEventHandler(print);
				document_o.Print();
			}
		}
		catch(Exception e_o)
		{
			MessageBox.Show(e_o.Message, "Print", MessageBoxButtons.OK);
		}
	}

#endregion Menu

#region Timer

	// ---

	public void timer(int i_i)
	{
		// A value of 0 stops the timer and clears a sw_beep of 1. Any other value is the interval
		// in milliseconds and repeats, for example 5000 fires every 5 seconds.
		z.timer = i_i;
		if(0 == z.timer)
		{
			if(1 == z.sw_beep)
			{
				z.sw_beep = 0;
			}
			timer_o.Stop();
		}
		else
		{
			timer_o.Interval = z.timer;
			timer_o.AutoReset = true;
			timer_o.Start();
		}
	}

	// ---

	public void timer_udp()
	{
		// A 1 ms repeating timer; it keeps firing until its handler finds the keyboard waiting.
		timer_udp_o.Interval = 1;
		timer_udp_o.AutoReset = true;
		timer_udp_o.Start();
	}

	// ---

	private void on_timer(object i_o, System.Timers.ElapsedEventArgs i_e)
	{
		// Timer ticks only act while waiting for keys; they then stop the timer, which a later
		// TIMER starts again, and send Enter.
		if(1 != z.sw_keyboard)
		{
			return ;
		}
		timer_o.Stop();
		if(0 != z.sw_beep)
		{
			z.beep();
		}
		key_down_single(Keys.Enter, false, false, false);
		// Repaints at once after the timed Enter.
		this.Refresh();
	}

	// ---

	private void on_timer_udp(object i_o, System.Timers.ElapsedEventArgs i_e)
	{
		if(1 != z.sw_keyboard)
		{
			return ;
		}
		timer_udp_o.Stop();
		// The pending receive is cancelled before Enter is sent, as with the key timer.
		z.socket_o.receive_cancel();
		if(0 != z.sw_beep_udp)
		{
			z.beep();
		}
		key_down_single(Keys.Enter, false, false, false);
		this.Refresh();
	}

	// ---

	private void caret_set()
	{
		try
		{
			// Any exception while placing the caret is swallowed, so every handler can call this
			// at its end.
			z.program_o.keyboard_o.caret_set();
		}
		catch(Exception)
		{}
	}

#endregion Timer
}
