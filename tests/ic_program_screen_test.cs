/*
 * Drives I5MENU program texts on a real form through the inherited open, key, type and cell
 * helpers, with mouse clicks sent by reflection into ic_sc's private handlers. Each fact opens one
 * program text and walks one behaviour: NOT programs with scripts and field checks, INPUT programs
 * moving through START, SET, DATA, JUDGE and SQL, OUTPUT lists with pages and row clicks,
 * scrolling on a screen larger than the form, and an INPUT program on a database table. After each
 * keystroke the tests read the state left in z (the current program, its fields, the program list)
 * and in sc_o.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Screens of I5MENU on a real form (run under Xvfb), driven through ic_sc's key and mouse handlers.
[Collection("db")]
public class ic_program_screen_test : form_test
{
    // a left click in the middle of screen cell (row, column)
    void click(int i_y, int i_x)
    {
        // The point is half a cell in from the cell's top-left pixel, one more on x; with x_font 8
        // and y_font 16, cell (4, 15) gives x = 8*14+4+1 = 117 and y = 16*3+8 = 56.
        MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, z.x_font * (i_x - 1) + z.x_font / 2 + 1, z.y_font * (i_y - 1) + z.y_font / 2, 0);
        // Both handlers are private, so they are found by name with the PRIVATE flags; a down
        // followed by an up makes one click.
        typeof(ic_sc).GetMethod("mouse_down", PRIVATE).Invoke(sc_o, new object[] { sc_o, e });
        typeof(ic_sc).GetMethod("mouse_up", PRIVATE).Invoke(sc_o, new object[] { sc_o, e });
    }

    string value(string i_name_s)
    {
        string s = String.Empty;
        char c = ' ';
        // set_data resolves the name as scripts do and must return 0; the type it returns in c is
        // not used here.
        Assert.Equal(0, z.program_o.set_data(ref s, ref c, i_name_s));
        return s;
    }

    /// <summary>
    /// The current field is the ic_data at now_cnt in now_a.
    /// </summary>
    string field() { return ((ic_data)z.program_o.now_a[z.program_o.now_cnt]).name_s; }

    /// <summary>
    /// Column 1 of the program's message line, where ERROR and MESSAGE texts and the refusal
    /// messages appear.
    /// </summary>
    string msg() { return cell(z.program_o.msg_line, 1); }

    /// <summary>
    /// NAME's script refuses an empty name, PRICE's script computes TOTAL and shows a message, the
    /// output field TOTAL carries a CLICK script that sets QTY, COLOR has the choices R, G and B,
    /// and ENDQ = 1 exits.
    /// </summary>
    const string NOT_S = @"[PROGRAM ORDER NOT]
[DATA]
3,2 'Name'
3,14 NAME{20,0,/}
 IF{NAME=''} ERROR{Name is required};
4,14 QTY{5,0,+}
4,30 PRICE{8,2,+}
 COMPUTE{TOTAL=QTY*PRICE};
 MESSAGE{Total computed};
6,14 TOTAL{10,2,+}
[CLICK]
 SET{QTY=1};
7,14 PIN{4,0,9,*}
9,14 COLOR{1,0,U}{R,G,B}{}{}Color
11,14 ENDQ{1,0,9}
 IF{ENDQ=1} EXIT{_END};
";

    [Fact]
    public void not_program_takes_typed_and_clicked_input_runs_scripts_and_ends_by_exit()
    {
        open(NOT_S);
        Assert.Equal("DATA", z.program_o.now_kind_s);
        Assert.Equal("NAME", field());
        key(Keys.Tab);                                        // the script refuses an empty name
        Assert.Equal("NAME", field());
        Assert.Equal("Name is required", msg());
        type("Ann"); key(Keys.Tab);
        // QTY takes 3 before the click below moves back to it, so the total uses 3.
        type("3"); key(Keys.Tab);
        click(4, 15);                                         // back to QTY, on the same row
        Assert.Equal("QTY", field());
        key(Keys.Tab);
        // Return leaves PRICE and runs its script: TOTAL = 3 * 2.5 = 7.5, with the 3 typed earlier
        // kept through the click.
        type("2.5"); key(Keys.Return);
        Assert.Equal("Total computed", msg());
        Assert.Equal("7.5", value("TOTAL"));                  // PRICE's script ran; TOTAL is 'O', so PIN is next
        Assert.Equal("PIN", field());
        click(6, 15);                                         // CLICK script of the output field TOTAL
        // The CLICK script of TOTAL set QTY back to 1.
        Assert.Equal("1", value("QTY"));
        click(9, 15);                                         // forward to COLOR
        Assert.Equal("COLOR", field());
        // COLOR is one character wide, so a single accepted letter moves the caret on without Tab.
        type("G");
        Assert.Equal("ENDQ", field());
        type("1");
        // EXIT{_END} from ENDQ's script ends the program and leaves the program list empty.
        Assert.Equal(0, z.program_list_o.a.Count);
    }

    [Fact]
    public void fin_check_and_check1_refuse_values_and_the_field_stays()
    {
        open(NOT_S);
        // Two Tabs leave QTY empty and reach PRICE.
        type("Ann"); key(Keys.Tab); key(Keys.Tab);
        type("12."); key(Keys.Tab);                           // fin_check: no number
        Assert.Equal("PRICE", field());
        Assert.Equal(String.Empty, value("PRICE"));
        // The refused 12. stays as typed, so the 5 completes it to 12.5.
        type("5"); key(Keys.Tab);
        Assert.Equal("12.5", value("PRICE"));
        // 1234 fills PIN, and the Tab reaches COLOR.
        type("1234"); key(Keys.Tab);
        Assert.Equal("COLOR", field());
        type("X"); key(Keys.Tab);                             // check1 R,G,B
        Assert.Equal("COLOR", field());
        // B is one of the listed choices and moves on at once, as the field is one character wide.
        type("B");
        Assert.Equal("ENDQ", field());
        Assert.Equal("B", value("COLOR"));
    }

    [Fact]
    public void ctrl_backspace_at_the_end_of_a_name_field_clears_it()
    {
        // A is six wide with check M, and B follows on the next row.
        open("[PROGRAM P NOT]\n[DATA]\n3,2 A{6,0,M}\n4,2 B{4,0,/}\n");
        type("ab");
        // Ctrl+Back with the caret after "ab" empties A, so the Tab leaves it with no value.
        key(Keys.Control | Keys.Back);
        key(Keys.Tab);
        Assert.Equal("B", field());
        Assert.Equal(String.Empty, value("A"));
    }

    [Fact]
    public void escape_is_refused_unless_allowed_and_then_ends_the_program_from_the_first_field()
    {
        open(NOT_S);
        type("Ann"); key(Keys.Tab);
        // sw_esc is still 0, so Escape does nothing and the caret stays on QTY.
        key(Keys.Escape);
        Assert.Equal("QTY", field());
        // With sw_esc set, the first Escape goes back one field to NAME, and the next one, from
        // the first field, ends the program.
        z.program_o.sw_esc = 1;
        key(Keys.Escape);
        Assert.Equal("NAME", field());
        key(Keys.Escape);
        Assert.Equal(0, z.program_list_o.a.Count);
    }

    [Fact]
    public void exit_from_begin_comes_back_to_the_screen_of_the_level()
    {
        // EXIT{+1} in P1's BEGIN runs P2 on the next level before P1 shows its screen.
        open("[PROGRAM P1 NOT]\n[BEGIN]\nEXIT{+1};\n[DATA]\n3,2 A{5,0,/}\n[PROGRAM P2 NOT]\n[BEGIN]\nSET{W_A='x'};\n");
        Assert.Equal("P1", z.program_o.name_s);                 // P2 had nothing to show and ended
        Assert.Equal("A", field());
        type("ab"); key(Keys.Tab);
        // ToUpper makes the check hold whatever case A stores the typed "ab" in.
        Assert.Equal("AB", value("A").ToUpper());
    }

    [Fact]
    public void escape_on_a_list_without_condition_fields_ends_the_program()
    {
        // _ESC=1 in BEGIN allows Escape, and the SQL section outputs the single row C1; with no
        // SET fields to go back to, Escape ends the program.
        open("[PROGRAM L OUTPUT]\n[BEGIN]\nSET{_ESC=1};\n[DATA]\n0,3 C{4,0,/}\n[SQL]\n SET{W_C='C1'};\n OUTPUT{W_C};\n");
        Assert.Equal(1, z.program_o.record_max);
        key(Keys.Escape);
        Assert.Equal(0, z.program_list_o.a.Count);
    }

    /// <summary>
    /// [SQL] joins _START, CODE and NAME into W_DONE, so the test can see which mode and key
    /// reached it and in what form.
    /// </summary>
    const string INPUT_S = @"[PROGRAM ITEM INPUT]
[CONTROL 0,0,1]
[SET]
3,2 'Code'
3,8 CODE{4,0,U}
[DATA]
0,8 NAME{10,0,/}
[JUDGE]
 IF{NAME=''} ERROR{No name};
[SQL]
 SET{W_DONE=_START+CODE+NAME};
";

    [Fact]
    public void input_program_goes_start_set_data_judge_sql_and_back_to_set()
    {
        open(INPUT_S);
        // An INPUT program opens on the START choice; typing a mode moves on to the SET key.
        Assert.Equal("START", z.program_o.now_kind_s);
        type("1");
        Assert.Equal("SET", z.program_o.now_kind_s);
        type("A1"); key(Keys.Tab);
        Assert.Equal("DATA", z.program_o.now_kind_s);
        Assert.Equal(4, z.program_o.keyboard_o.caret_line());  // record row 0 is the row after the SET fields
        key(Keys.Tab);                                        // [JUDGE] refuses: back to DATA
        Assert.Equal("DATA", z.program_o.now_kind_s);
        type("Pen"); key(Keys.Tab);
        Assert.Equal("JUDGE", z.program_o.now_kind_s);
        // In JUDGE, 1 and Return accept and run [SQL]: W_DONE = '1' + 'A1' + 'PEN' = 1A1PEN, with
        // the typed "Pen" read back upper case, and the program returns to SET for the next key.
        type("1"); key(Keys.Return);
        Assert.Equal("1A1PEN", value("W_DONE"));
        Assert.Equal("SET", z.program_o.now_kind_s);
        key(Keys.Left);                                       // to START; change a row that is not there
        Assert.Equal("START", z.program_o.now_kind_s);
        // A mode 2 change is refused with the txt_ng_none text, and the program stays on SET.
        type("2"); key(Keys.Tab);
        Assert.Equal("SET", z.program_o.now_kind_s);
        Assert.Equal(z.lang_a[z.txt_ng_none], msg());
        key(Keys.Escape);                                     // Escape is refused on SET
        Assert.Equal("SET", z.program_o.now_kind_s);
    }

    /// <summary>
    /// [SQL] counts W0I from 1 up to ROWS and outputs C1..Cn with their names, so ROWS 7 gives
    /// seven records. The test finds three records a page, the first list row on screen row 5 and
    /// the page mark on row 8. CODE's CLICK script copies the row's code into W_PICK.
    /// </summary>
    const string OUTPUT_S = @"[PROGRAM LIST OUTPUT]
[CONTROL 1,0,1]
[LIST 5,1,3,40,1]
[SET]
3,2 'Rows'
3,8 ROWS{2,0,+}
[DATA]
0,3 CODE{4,0,/}
[CLICK]
 SET{W_PICK=CODE};
0,10 NAME{10,0,/}
[SQL]
 SET{W0I=0};
 L: COMPUTE{W0I=W0I+1};
 IF{W0I>ROWS} JUMP{E};
 SET{W_C='C'+W0I, W_N='Name '+W0I};
 OUTPUT{W_C,W_N};
 BACK{L};
 E: NOP{};
";

    [Fact]
    public void output_program_lists_pages_and_a_click_runs_the_row_click_script()
    {
        open(OUTPUT_S);
        Assert.Equal("ROWS", field());
        type("7"); key(Keys.Tab);
        Assert.Equal(7, z.program_o.record_max);
        Assert.Equal(0, z.program_o.now_cnt);                // the mark of record 1
        // Down moves the mark to record 2, and typing 0 on it runs the row's CLICK script.
        key(Keys.Down); type("0");
        Assert.Equal("C2", value("W_PICK"));
        // With three records a page, two F6 presses go from page 1 to page 3, which holds record 7
        // alone.
        key(Keys.F6); key(Keys.F6);
        Assert.Equal(3, z.program_o.page_now);
        click(5, 5);                                          // record 7, the only one on page 3
        Assert.Equal("C7", value("W_PICK"));
        Assert.Equal("(3/3)", cell(8, 1));
        form_o.Dispose();
        // With 2 as the second LIST number each record takes two screen rows: rows 5-6 are record
        // 1 and rows 7-8 are record 2.
        open(OUTPUT_S.Replace("[LIST 5,1,3,40,1]", "[LIST 5,2,3,40,1]"));
        type("7"); key(Keys.Tab);
        click(8, 5);                                          // the second row of record 2
        Assert.Equal("C2", value("W_PICK"));
    }

    /// <summary>
    /// Fields reach row 41 and column 100, and the test expects both scroll bars to be switched on.
    /// </summary>
    const string WIDE_S = @"[PROGRAM WIDE NOT]
[DATA]
3,14 A{10,0,/}
10,70 B{20,0,/}
30,5 C{10,0,/}
40,100 D{10,0,/}
41,2 'Bottom'
";

    // the caret cell on the screen, and back through offset_y/offset_x
    void in_view()
    {
        ic_program p = z.program_o;
        int x = p.keyboard_o.caret_column(), y = p.keyboard_o.caret_line();
        // scroll_set turns the caret's absolute cell into a screen cell and returns 0 when that
        // cell can be shown.
        Assert.Equal(0, p.scroll_set(ref x, ref y));
        // Shown rows lie between fix_top and two rows above form_y_max, which leaves the message
        // line out.
        Assert.InRange(y, p.fix_top, p.form_y_max - 2);
        Assert.InRange(x, 1, p.form_x_max);
        // Adding offset_y and offset_x to the screen cell must give back the absolute cell of the
        // caret.
        Assert.Equal(p.keyboard_o.caret_line(), y + p.offset_y(y, x));
        Assert.Equal(p.keyboard_o.caret_column(), x + p.offset_x(y));
        // The bars must show the same offsets the program keeps.
        Assert.Equal(p.scroll_y_offset, sc_o.ybar_o.Value);
        Assert.Equal(p.scroll_x_offset, sc_o.xbar_o.Value);
    }

    [Fact]
    public void a_larger_screen_scrolls_keeps_the_caret_in_view_and_the_bars_in_range()
    {
        open(WIDE_S);
        ic_program p = z.program_o;
        Assert.Equal(1, p.sw_x_scroll);
        Assert.Equal(1, p.sw_y_scroll);
        // The three Tabs reach D at row 40, column 100, then Up and Tab leave and return; after
        // each key the caret must be in view.
        foreach (Keys k in new Keys[] { Keys.Tab, Keys.Tab, Keys.Tab, Keys.Up, Keys.Tab })
        {
            key(k);
            in_view();
        }
        Assert.Equal("D", field());
        int x = 2, y = 1;                                     // the header row stays
        Assert.Equal(0, p.scroll_set(ref x, ref y));
        Assert.Equal(1, y);
        key(Keys.F6); key(Keys.F6);
        Assert.Equal(p.y_maximum - p.y_largechange + 1, p.scroll_y_offset);    // F6 stops at the last page
        // After each of these paging keys, both bars stay within 0..Maximum and match the
        // program's offsets.
        foreach (Keys k in new Keys[] { Keys.F8, Keys.F8, Keys.Shift | Keys.F6, Keys.F5, Keys.Shift | Keys.F7 })
        {
            key(k);
            Assert.InRange(sc_o.ybar_o.Value, 0, sc_o.ybar_o.Maximum);
            Assert.InRange(sc_o.xbar_o.Value, 0, sc_o.xbar_o.Maximum);
            Assert.Equal(p.scroll_y_offset, sc_o.ybar_o.Value);
            Assert.Equal(p.scroll_x_offset, sc_o.xbar_o.Value);
        }
        type("Z");                                            // typing brings the caret back (ic_sc.scroll), above the message line
        in_view();
        x = 1; y = p.scroll_y_offset + p.form_y_max - 1;      // a scrolled row under the message line is hidden
        // scroll_set returns 1 for a cell it cannot show.
        Assert.Equal(1, p.scroll_set(ref x, ref y));
    }

    [Fact]
    public void a_bounded_list_stops_at_its_last_page_and_an_unbounded_one_wraps()
    {
        open(OUTPUT_S);
        type("7"); key(Keys.Tab);
        click(8, 20); click(8, 20); click(8, 20);            // the row below the list: next page
        Assert.Equal(3, z.program_o.page_now);
        click(4, 20);                                         // the row above it: previous page
        Assert.Equal(2, z.program_o.page_now);
        form_o.Dispose();
        // With CONTROL 0,0,1 in place of 1,0,1 the list wraps: F5 from page 1 goes to page 3, and
        // F6 from page 3 back to page 1.
        open(OUTPUT_S.Replace("[CONTROL 1,0,1]", "[CONTROL 0,0,1]"));
        type("7"); key(Keys.Tab);
        key(Keys.F5);
        Assert.Equal(3, z.program_o.page_now);
        key(Keys.F6);
        Assert.Equal(1, z.program_o.page_now);
    }

    /// <summary>
    /// The work table ITEM keeps its rows in. In DB_S, MENU's GO exits to ITEM, an INPUT program on
    /// T whose [START] lists the live rows and whose [SQL] turns START modes 1, 2 and 3 into
    /// PROGRAM modes 2, 3 and 1.
    /// </summary>
    const string T = "I_DT_REAL_WORK_ZZZZ.ZZZZ_ITEM";
    const string DB_S = @"[PROGRAM MENU NOT]
[DATA]
3,2 GO{1,0,9}
 EXIT{ITEM};
[PROGRAM ITEM INPUT " + T + @"]
[CONTROL 0,1,1]
[LIST 6,1,3,80,1]
[SET]
3,2 'Code'
3,8 CODE{4,0,U}
[DATA]
0,2 L_CODE{4,0,U}
[CLICK]
 SET{CODE=L_CODE};
0,8 NAME{20,0,/}
0,30 PRICE{9,2,+}
[START]
 SQL1{SELECT CODE,NAME,PRICE FROM " + T + @" WHERE Z_CANCEL IS NULL ORDER BY 1};
 L: SQL1_NEXT{W_C,W_N,W_P} JUMP{E};
 OUTPUT{W_C,W_N,W_P};
 BACK{L};
 E: NOP{};
[SQL]
 IF{_START=1} PROGRAM{" + T + @"}{CODE}{NAME,PRICE}{2};
 IF{_START=2} PROGRAM{" + T + @"}{CODE}{NAME,PRICE}{3};
 IF{_START=3} PROGRAM{" + T + @"}{CODE}{}{1};
";

    // the test database, as option() would set it
    void db()
    {
        z.system_s = "DT";
        z.server_name_s = "127.0.0.1";
        z.instance_s = ic_sql_db.DB;
        z.timeout_connect = 5;
        // The passwords are held in their pwddb IN form, as the option values would be.
        z.password_real_s = ic_password.pwddb(ic_sql_db.REAL_PW, "_PASSWORD_REAL", z, "IN");
        z.password_test_s = ic_password.pwddb(ic_sql_db.TEST_PW, "_PASSWORD_TEST", z, "IN");
        z.set_db_soft("P");
        // db() writes into z.program_o, so it is called after open.
        z.program_o.job_permission_default_s = z.program_o.job_permission_s = "ZZZZ";
    }

    [Fact]
    public void a_pick_list_of_a_query_without_rows_takes_shift_tab_and_up()
    {
        // A's pick list comes from a query with WHERE 1=0, so it never has rows.
        open("[PROGRAM P NOT]\n[DATA]\n3,2 B{4,0,/}\n4,2 A{4,0,U}{}{SELECT ZZZZ_KEY2 FROM I_DT_REAL_MAST_ZZZZ.ZZZZ_ETC_TABLE WHERE 1=0}\n");
        db();
        type("b"); key(Keys.Tab);
        Assert.Equal("A", field());
        Assert.Equal(2, z.listbox_o.sw);                      // the list is shown, with its placeholder row only
        key(Keys.Shift | Keys.Tab);                           // no listed value to leave with
        Assert.Equal("A", field());
        // Up, unlike Shift+Tab, does leave the field, back to B.
        key(Keys.Up);
        Assert.Equal("B", field());
    }

    [Fact]
    public void input_program_adds_refuses_and_changes_rows_of_a_table()
    {
        open(DB_S);
        db();
        // The table is created, granted to the INP role and committed before ITEM starts using it.
        Assert.Equal(0, z.sql_o.create_table(T, "CODE,C,4", "NAME,V,20,PRICE,D,9,2", "", "DBO", "CREATE_TABLE1"));
        Assert.Equal(0, z.sql_o.sql_dbo_zzzz("GRANT SELECT,INSERT,UPDATE ON " + T + " TO I_DT_REAL_INP_ZZZZ"));
        z.sql_o.sql_close(z.COMMIT, 0);
        type("1");                                            // EXIT{ITEM}: the INPUT program on a new level
        Assert.Equal("ITEM", z.program_o.name_s);
        // Mode 1 adds, and the four-character key A001 fills CODE and moves on to DATA without
        // Tab.
        type("1"); type("A001");                              // add A001
        Assert.Equal("DATA", z.program_o.now_kind_s);
        type("One"); key(Keys.Tab); type("1.5"); key(Keys.Tab);
        // 1 and Return in JUDGE store the row, and txt_ok_1 is the message shown for it.
        type("1"); key(Keys.Return);
        Assert.Equal(z.lang_a[z.txt_ok_1], msg());
        Assert.Equal(1, z.program_o.record_max);              // [START] listed it again
        key(Keys.Tab);                                        // A001 once more
        Assert.Equal(z.lang_a[z.txt_ng_same], msg());
        key(Keys.Left); type("2"); type("B001");              // change B001: not there
        Assert.Equal(z.lang_a[z.txt_ng_none], msg());
        click(6, 10);                                         // the listed row: change A001
        Assert.Equal("DATA", z.program_o.now_kind_s);
        // Stored values read back in stored form: NAME upper case and PRICE with two decimals.
        Assert.Equal(new[] { "A001", "ONE", "1.50" }, new[] { value("CODE"), value("NAME"), value("PRICE") });
        // "Uno" replaces the name, and the two Tabs pass PRICE and reach JUDGE.
        type("Uno"); key(Keys.Tab); key(Keys.Tab);
        type("1"); key(Keys.Return);
        Assert.Equal(z.lang_a[z.txt_ok_2], msg());
        Assert.Equal(0, z.sql_o.sql_dbo_zzzz("SELECT NAME FROM " + T));
        // The table has one row, so the first value is the changed name.
        Assert.Equal("UNO", z.sql_o.sql_a[0]);
        key(Keys.Left); type("1"); type("B002");              // add B002, listed after A001
        type("Two"); key(Keys.Tab); type("2"); key(Keys.Tab); type("1"); key(Keys.Return);
        key(Keys.Left); type("3"); type("B002");              // delete B002 by its typed key: its row asks OK?
        Assert.Equal("JUDGE", z.program_o.now_kind_s);
        // On the JUDGE screen, row 6 shows B002's stored NAME and PRICE with the key cell empty.
        Assert.Equal(new[] { "", "TWO", "2.00" }, new[] { cell(6, 2), cell(6, 8), cell(6, 30) });
        key(Keys.Left);                                       // back to the keys
        key(Keys.Left); type("0");                            // START 0 ends ITEM, MENU waits again
        Assert.Equal("MENU", z.program_o.name_s);
        Assert.Equal("GO", field());
    }
}
