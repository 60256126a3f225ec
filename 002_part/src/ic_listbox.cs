/*
 * Pops up a borderless form, owned by the main form, listing the allowed values for the current
 * field z.program_o.now_o. listbox() fills data_a from the field's check2_s or check1_s, either as
 * a comma list or as rows from a SELECT via z.sql_o.sql_usr, then sizes the form and places it
 * next to the main form. offset is the stride through data_a: 1 for bare values, 2 for
 * value-and-comment pairs, 0 for check1_s rules written with parentheses, which check() tests
 * against typed text instead of showing a list. Key, mouse and paging input all go through set(),
 * which writes the chosen value into the keyboard buffer and may forward the key to z.sc_o.main.
 * sw records whether nothing, a rule check (1) or a visible list (2) is active; clear() resets it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

public class ic_listbox : Form {
  /// <summary>
  /// -1 means nothing is loaded, and key_down() then returns 1.
  /// </summary>
  public int offset = -1;
  /// <summary>
  /// Row index, that is the entry index divided by offset; -1 means no row matches.
  /// </summary>
  public int now_cnt = -1;
  public string check1_s = "";
  public string comment_s = "";
  /// <summary>
  /// A flat list; with offset 2 each value is followed by its comment. "\0" entries stand for an
  /// empty SELECT result.
  /// </summary>
  public ArrayList data_a = new ArrayList();
  public ListBox listbox_o = new ListBox();

  private ic_z z;
  /// <summary>
  /// Widest display width seen in column 0 and column 1.
  /// </summary>
  private int[] length_max_ix = new int[2];
  private int x, xl, y, yl, row_cnt, length_max, check_cnt;
  private char check_c;
  private Point point;

  public int sw; // 1=check ,2=show

  /*
   * Functions
   */

  // Constructor
  public ic_listbox(ic_z i_z) {
    z = i_z;
    // Click Protect
    SetStyle(ControlStyles.Selectable, false);
    // Not Show Task Bar
    ShowInTaskbar = false;

    listbox_o.BorderStyle = BorderStyle.None;
    listbox_o.Location = new Point(0, 1);
    listbox_o.ItemHeight = 14;
    listbox_o.Name = "LISTBOX";
    listbox_o.TabIndex = 0;
    listbox_o.MouseDown += new MouseEventHandler(listbox_mouse_down);
    listbox_o.KeyUp += new KeyEventHandler(listbox_key_up);

    ControlBox = false;
    Controls.Add(listbox_o);
    ResumeLayout(false);

    z.form_o.AddOwnedForm(this);
  }

  /// <summary>
  /// A click is passed to set() as Enter or Tab, chosen by z.equal on now_kind_s with "START" and
  /// "JUDGE", and then the caret is placed again.
  /// </summary>
  private void listbox_mouse_down(object i_o, MouseEventArgs i_e) {
    set(z.equal(z.program_o.now_kind_s, "START", "JUDGE")
        ? Keys.Enter : Keys.Tab);
    z.program_o.keyboard_o.caret_set();
  }

  /// <summary>
  /// Escape returns focus to z.sc_o. Other keys only copy the selection (Keys.None), except Return,
  /// which also forwards the key.
  /// </summary>
  private void listbox_key_up(object i_o, KeyEventArgs i_e_o) {
    if (i_e_o.KeyCode == Keys.Escape) {
      z.sc_o.Focus();
    } else {
      set(i_e_o.KeyCode == Keys.Return ? Keys.Enter : Keys.None);
    }
  }

  public int key_down(Keys i_keys_o) {
    if (i_keys_o == Keys.Escape) {
      z.sc_o.main(i_keys_o, false, 1);
      return 0;
    }
    if (offset < 0) {
      return 1;
    }
    if (offset == 0) {
      return check();
    }

    int i;
    // Paging wraps around. With offset 2 and 6 entries, PageDown from row 2 gives i = 6, which
    // resets to row 0; PageUp from row 0 gives i = -2, so i = 4 and now_cnt = 2.
    if (i_keys_o == Keys.Next) {
      i = ++now_cnt * offset;
      if (i >= data_a.Count) {
        now_cnt = 0;
        i = 0;
      }
    } else if (i_keys_o == Keys.Prior) {
      i = --now_cnt * offset;
      if (i < 0) {
        i = data_a.Count - offset;
        now_cnt = i / offset;
      }
    } else if (i_keys_o == Keys.Enter ||
               i_keys_o == Keys.Tab || i_keys_o == Keys.Down) {
      return set(i_keys_o);
    } else {
      // Unhandled keys clear any selection on row 0, so set() falls back to matching the typed
      // text.
      if (0 < listbox_o.Items.Count) {
        listbox_o.SetSelected(0, false);
      }
      return set(Keys.None);
    }

    // A "\0" placeholder selects nothing and returns 0; otherwise the row is selected and copied
    // into the input.
    if ("\0" != (string)data_a[now_cnt]) {
      listbox_o.SetSelected(now_cnt, true);
    } else {
      return 0;
    }
    return set(Keys.None);
  }

  /// <summary>
  /// In rule mode (sw 1) the typed text is validated by check(). Otherwise the values are scanned
  /// with stride offset; a match selects its row, loads its comment and returns 0. With no match
  /// the selection is cleared and 1 is returned; an exception from an empty list is ignored.
  /// </summary>
  public int position() {
    int i;

    string s = z.program_o.keyboard_o.key();
    comment_s = "";

    if (sw == 1) {
      return check();
    }

    for (i = 0; i < data_a.Count; i += offset) {
      if ((string)data_a[i] == s) {
        listbox_o.SelectedIndex = now_cnt = i / offset;
        if (offset == 2 && data_a.Count > i + 1) {
          comment_s = (string)data_a[i + 1];
        }
        return 0;
      }
    }
    try {
      listbox_o.SetSelected(0, false);
    } catch (Exception) {}
    return 1;
  }

  /// <summary>
  /// The selected row times offset gives the value's entry index. With nothing selected, the index
  /// comes from matching the typed key; no match leaves i at data_a.Count, which returns 1.
  /// </summary>
  public int set(Keys i_keys_o) {
    int i = listbox_o.SelectedIndex * offset;

    if (i < 0) {
      string s = z.program_o.keyboard_o.key();
      for (i = 0; i < data_a.Count; i += offset) {
        if (s == (string)data_a[i]) {
          break;
        }
      }
    }
    if (i < 0 || i >= data_a.Count) {
      return 1;
    }

    if (offset == 2 && data_a.Count > i + 1) {
      comment_s = (string)data_a[i + 1];
    } else {
      comment_s = "";
    }
    // The value is refused if it is longer than length0, or if it is shorter than length2 for a
    // non-numeric type.
    if (z.program_o.now_o.length0 < ((string)data_a[i]).Length) {
      return 1;
    }
    if (z.program_o.now_o.length2 > 0 &&
        ((string)data_a[i]).Length < z.program_o.now_o.length2 &&
        z.program_o.now_o.type1_s != "+" &&
        z.program_o.now_o.type1_s != "-" &&
        z.program_o.now_o.type1_s != "F") {
      return 1;
    }

    z.program_o.keyboard_o.auto(1, (string)data_a[i]);

    // sw_on_keyboard is raised for every key except Enter.
    if (i_keys_o != Keys.Enter) {
      z.sw_on_keyboard = 1;
    }
    // If the keyboard buffer does not hold the value after auto(), 1 is returned and nothing is
    // forwarded.
    if ((string)data_a[i] != z.program_o.keyboard_o.key()) {
      return 1;
    }

    // None and Down only place the value and return 0; Enter and Tab are forwarded to z.sc_o.main,
    // and 1 is returned.
    switch (i_keys_o) {
    case Keys.None:
    case Keys.Down:
      return 0;
    }
    z.sc_o.main(i_keys_o, false, 1);
    return 1;
  }

  /// <summary>
  /// The form is hidden only when it was shown (sw 2); sw always ends at 0.
  /// </summary>
  public void clear() {
    if (sw == 2) {
      Hide();
      z.sw_mouse = 2;
    }
    sw = 0;
  }

  /// <summary>
  /// Returns 0 when the list is built (and shown unless the key is Down), 1 when there is nothing
  /// to list or rule mode was set up, and 9 on edit, SQL or column-count errors.
  /// </summary>
  public int listbox(int line, int column, Keys i_keys_o) {
    int i, k;
    string s = "";

    clear();

    data_a.Clear();
    comment_s = "";
    check1_s = "";
    now_cnt = offset = -1;
    length_max_ix[0] = length_max_ix[1] = 0;

    if (z.edit(ref s, z.program_o.now_o.check2_s) != 0) {
      return 9;
    }

    // A comma list is read here as pairs; for example "A,Apple,B,Bee" gives the rows A=Apple and
    // B=Bee.
    if (s != "" || z.program_o.now_kind_s == "START") {
      offset = 2;
      if (z.equal_left("SELECT ", s) == 0) {
        if (z.sql_o.sql_usr(data_a, s, z.inp_out_s) != 0) {
          return 9;
        }
        // An empty result still yields one placeholder row of the right width before the column
        // count is validated.
        if (z.db_record_cnt == 0) {
          data_a.Add("\0");
          if (z.db_column_cnt == 2) {
            data_a.Add("\0");
          }
        }
        if (z.db_column_cnt < 1 || z.db_column_cnt > 2) {
          z.err_s = "CHECK=SELECT ...Row count(1 or 2)";
          return 9;
        }
        offset = z.db_column_cnt;
      } else {
        string[] col_s = s.Split(',');
        for (i = 0; i < col_s.Length; i++) {
          data_a.Add(col_s[i]);
        }
      }
    } else {
      if (z.edit(ref s, z.program_o.now_o.check1_s) != 0) {
        return 9;
      }
      if (s == "") {
        return 1;
      }
      // A parenthesised rule is stored with a closing "}" that check() uses as its end marker;
      // nothing is shown.
      if (s.IndexOf('(') != -1) {
        check1_s = s + "}";
        sw = 1;
        offset = 0;
        return 1;
      }
      offset = 1;
      string[] col_s = s.Split(',');
      for (i = 0; i < col_s.Length; i++) {
        data_a.Add(col_s[i]);
      }
    }

    // k cycles through the columns so each column's width is tracked separately; the row whose
    // value equals the field's data becomes now_cnt.
    for (i = k = 0; i < data_a.Count; i++) {
      length_max = z.form_length((string)data_a[i]);
      if (k == 0 && (string)data_a[i] == z.program_o.now_o.data_s) {
        now_cnt = i / offset;
      }
      if (length_max > length_max_ix[k]) {
        length_max_ix[k] = length_max;
      }
      if (++k >= offset) {
        k = 0;
      }
    }
    // The width is both columns plus one character for "=", limited to between 12 and X_MAX
    // characters.
    length_max = length_max_ix[0] + length_max_ix[1] + 1;
    if (length_max < 12) {
      length_max = 12;
    }
    if (length_max > z.X_MAX) {
      length_max = z.X_MAX;
    }
    xl = z.x_font * (length_max + 1);

    // A placeholder list counts as 0 rows. Above 21 rows, 22 rows are shown and the form is two
    // characters wider.
    i = data_a.Count / offset;
    if (i > 0 && "\0" == (string)data_a[0]) {
      i = 0;
    }
    if (i > 21) {
      row_cnt = 22;
      xl += z.x_font * 2;
    } else {
      row_cnt = i;
    }

    y = z.y_font;
    yl = z.y_font * row_cnt;

    // The list is right-aligned to X_MAX when it fits beside the column (after horizontal scroll)
    // or the line is below the list's height; otherwise it starts at the left edge.
    if (z.X_MAX - length_max > column - z.program_o.scroll_x_offset ||
        row_cnt + 3 < line) {
      x = z.x_font * z.X_MAX - xl;
    } else {
      x = 0;
    }

    listbox_o.Items.Clear();
    for (i = 0; i < data_a.Count; i += offset) {
      if ("\0" != (string)data_a[i]) {
        listbox_o.Items.Add(data_a[i] +
				  string.Empty.PadRight(length_max_ix[0] -
                                    z.form_length((string)data_a[i])) +
				  (offset != 1 && data_a.Count > i + 1
                                   ? "=" + data_a[i + 1] : ""));
      }
    }

    listbox_o.Font = z.font_o;
    Text = z.program_o.now_o.title_s;
    ClientSize = new Size(xl, yl);
    listbox_o.ClientSize = new Size(xl, yl);
    point = z.form_o.DesktopLocation;
    z.sw_on_listbox = 1;
    SetDesktopLocation(point.X + x, point.Y + y);
    sw = 2;

	// With Down the list is prepared but not shown. After Show the size and location are applied
	// again.
	if (i_keys_o != Keys.Down) {
      Show();
	  z.sc_o.Focus();
	  if (now_cnt >= 0) {
	    listbox_o.SetSelected(now_cnt, true);
	  }
      ClientSize = new Size(xl, yl);
      listbox_o.ClientSize = new Size(xl, yl);
      point = z.form_o.DesktopLocation;
      SetDesktopLocation(point.X + x, point.Y + y);
      z.sw_mouse = 2;
    }
	z.sw_on_listbox = 0;
    return 0;
  }

  /// <summary>
  /// Keeps the list at the same offset from the main form when the main form moves.
  /// </summary>
  public void move() {
    if (sw == 0) {
      return;
    }
    point = z.form_o.DesktopLocation;
    SetDesktopLocation(point.X + x, point.Y + y);
  }

  /// <summary>
  /// Scans check1_s from check_cnt for any of the given delimiters. s receives the text before the
  /// delimiter found, check_c the delimiter itself, and check_cnt moves past it. Returns 1 if no
  /// delimiter is found.
  /// </summary>
  private int check_word(ref string s, string i_s) {
    int i = check_cnt;
    if ((check_cnt = check1_s.IndexOfAny(i_s.ToCharArray(), i)) == -1) {
      return 1;
    }
    check_c = check1_s[check_cnt];
    s = check1_s.Substring(i, check_cnt - i);
    check_cnt++;
    return 0;
  }

  /// <summary>
  /// Reads the rule left to right. A plain term is tested with z.compare flags (0,1,0); a "(a,b)"
  /// term tests a with (0,0,1) and b with (1,0,0). A compare result of 9 always fails with 1.
  /// </summary>
  private int check() {
    string s = "";
    string r = "";
    int i;

    check_c = ' ';
    check_cnt = 0;

    if (check1_s == "") {
      return 0;
    }
    for(;;) {
      if (check_word(ref s, "(,}") != 0) {
        return 1;
      }
      // Nothing may come before "(", and after ")" only "," or "}" may follow with no text in
      // between.
      if (check_c == '(') {
        if (s != "") {
          z.err_s = "not Space " + s + "(";
          return 1;
        }
        if (check_word(ref s, ",)") != 0) {
          return 1;
        }
        if (s != "") {
          if ((i = z.compare(ref r, z.program_o.keyboard_o.key(),
                             z.program_o.now_o.type1_s[0], 0, 0, 1, s)) == 0) {
            if (check_word(ref s, ")") != 0) {
              return 1;
            }
            goto COMMON;
          }
          if (i == 9) {
            return 1;
          }
        }
        if (check_c == ',') {
          if (check_word(ref s, ")") != 0) {
            return 1;
          }
          if (s != "") {
            if ((i = z.compare(ref r, z.program_o.keyboard_o.key(),
                               z.program_o.now_o.type1_s[0], 1, 0, 0, s)) ==0){
              goto COMMON;
            }
            if (i == 9) {
              return 1;
            }
          }
          return 0;
        }
      } else {
        // A plain term that compares to 0 accepts the input; on a mismatch the next term is tried
        // after ",", and the input is rejected after "}".
        if ((i = z.compare(ref r, z.program_o.keyboard_o.key(),
                           z.program_o.now_o.type1_s[0], 0, 1, 0, s)) == 0) {
          return 0;
        }
        if (i == 9) {
          return 1;
        }
        if (check_c == ',') {
          continue;
        }
        break;
      }
    COMMON:
      if (check_word(ref s, ",}") != 0) {
        return 1;
      }
      if (s != "") {
        z.err_s = "not Space(" + s + ")";
        return 1;
      }
    }
    return 1;
  }
}
