// ic_data.cs
using System;
using System.Drawing;
/// <summary>
/// Holds one field's display state (font, current, original and saved brushes), its value text and
/// saved copy, screen position and lengths, and the check, click and SQL strings that drive input
/// handling; set() converts and length-checks new input according to type1_s.
/// </summary>
public class ic_data {
  /***
   * Defines
   *
   */
  public Font font_o;
  public string font_s;
  public Brush  brush_o;              // Brush
  public Brush  org_brush_o;          // Brush
  public Brush  brush_save_o;         // Brush(Search Only)
  public string data_s = "";			// Data
  public string data_save_s = "";		// Data(Save)
  public string name_s = "";			// Name
	public int line;                    // Output Line
	public int column;                  // Output Column
	public int length0;                 // Input Length(MAX,1 is check=0)
	public int length1;                 // Output Length
	public int length2;                 // Under Size(numeric)
	public int filler = 1;              // No Use
	public int left_cnt = -1;           // Over Save Link-List
  public char mark1_c = ' ';          // Write Mark1
  public char mark2_c = ' ';          // Write Mark2
  public string mark3_s = "";         // Send Mark3
  public int sw_person;               // Person Send Status
  public string title_s = "";			// Title
	public string section_s = "";       // Section(Check=XX & Output=YY)
	public string check1_s = "";        // Input Check(Start;Select&&Command)
	public string check2_s = "";        // Input Check(Output)
	public string click_s = "";			// Click on ( K=**** ) &IF||C=92 ...
	public string message_s = "";
	public char type2_c = ' ';			// Data Type
	public string type1_s = " ";		// Revision Type & TRIM
	public string where_s = "";			// SELECT SQL Where
	public string where_and_s = "";		// SELECT SQL Where &&
  /***
   * End Defines
   *
   * *******************
   *
   * Functions
   */                                 // Constructor
  public ic_data() {}
  public ic_data(ic_z i_z) {
    init(i_z);
  }
  public ic_data(string i_s, ic_z i_z) {     // (Name,Z)
    init(i_z);
    // The name is stored upper-cased, so a null name throws here rather than later.
    name_s = i_s.ToUpper();
  }
  public ic_data(string i_1_s, string i_2_s, string i_s,
                 ic_z i_z) {                 // (Name,Data,Type,Z)
    init(i_z);
    name_s = i_1_s.ToUpper();
    data_s = i_2_s;
    // An empty type becomes a single space so later reads of type1_s[0] in compare_save() and
    // set() always find a character.
    type1_s = (i_s == "") ? " " : i_s;
  }
  public ic_data(string i_1_s, string i_2_s, string i_s, int i_line,
                 int i_column, int i_length0, int i_length1,
                 int i_length2, ic_z i_z) {   // (Name,Data,Type,Line,Column,
    init(i_z);                                //  Length0,Length1,Z)

    name_s = i_1_s.ToUpper();
    data_s = i_2_s;
    type1_s = (i_s == "") ? " " : i_s;
    line = i_line;
    column = i_column;
    length0 = i_length0;
    length1 = i_length1;
    length2 = i_length2;
  }
	/// <summary>
	/// Each field gets its own cloned brushes and a new regular-style font, so color() and
	/// org_color() replace only this field's brush objects.
	/// </summary>
	private void init(ic_z i_z) {
		font_s = i_z.font_s;
    font_o = new Font(i_z.font_o,FontStyle.Regular);
		brush_o = (Brush)i_z.brush('W').Clone();
		org_brush_o = (Brush)i_z.brush('W').Clone();
	}
	public void color(string i_s,ic_z i_z) {
		// Only the first character of the colour string is passed to i_z.brush; an empty string
		// maps to ' '.
		brush_o = (Brush)i_z.brush((i_s == "") ? ' ' : i_s[0]).Clone();
	}
  /// <summary>
  /// Returns 0 when z.compare reports 0 for the input against data_save_s under this field's type
  /// character, otherwise 1.
  /// </summary>
  public int compare_save(string i_s,ic_z z) {
    string s="";
    if (z.compare(ref s,
                  i_s,type1_s[0],0,1,0,data_save_s) == 0) {
                  // Data Compare
      return 0;
    }
    return 1;
  }
	/// <summary>
	/// Sets the original brush and the current brush to the same colour character.
	/// </summary>
	public void org_color(string i_s,ic_z i_z) {
		org_brush_o = (Brush)i_z.brush((i_s == "") ? ' ' : i_s[0]).Clone();
		color(i_s,i_z);
	}
  /// <summary>
  /// Return codes: 0 accepted, 5 accepted but cut (fraction dropped or text changed by
  /// set_unicode), 9 conversion failure or integer overflow; err_s carries the message.
  /// </summary>
  public int set(string i_s,ic_z i_z) {// Type Revison
    int  i=0;                          // &&Length Check
    int  j=0;
    decimal col_d = 0;
    double fln = 0;

    if (i_z.equal(type1_s,"+","-")) {           // Number
      if (i_z.to_decimal(ref col_d,i_s,type1_s[0],1) != 0) {
        return 9;
      }
      data_s = col_d.ToString();

      // i becomes the count of characters before the point (sign included), which the width check
      // below uses.
      if ((i = data_s.IndexOf('.')) == -1) {    // Under Size
        i = data_s.Length;                  // Round Integer
      }
      else if (length2 == 0) {
        // With no decimals allowed the fraction is cut off, not rounded.
        data_s = data_s.Substring(0,i);
        j = 5;
      }
      else if (length2 < (data_s.Length - (i + 1))) {
        data_s = data_s.Substring(0,i + length2 + 1);
        j = 5;
      }
    }
    else if (type1_s == "F") {                  // Float
      if (i_z.to_double(ref fln,i_s,1) != 0) {
        return 9;
      }
      data_s = fln.ToString();
    }
    else  {                                     // Char
      data_s = i_s;

      // A zero output length means character input is taken as is.
      if (length1 == 0) {                       // Not Check
        return 0;
      }
      data_s = i_z.set_unicode(i_s,1,length1, 0);

	    // Any difference between input and the set_unicode result counts as too long; data_s keeps
	    // the returned text.
	    if (i_s != data_s) {
        i_z.err_s = "Length Over[" + name_s + "=" + i_s + "]";
	      return 5;
      }
      return 0;
    }

    if (j != 0) {                               // Under Size Set
      i_z.err_s = "Under Flow[" + name_s + "=" + i_s + "]" + length2;
    }
    // The width adds the decimals plus one for the point. In the "12.3" example, i = 2 + 1 + 1 =
    // 4, which passes when length1 is 5 and fails when it is 3.
    if (length2 != 0) {
      i += (length2 + 1);
    }

    // On overflow data_s has already been replaced, but 9 tells the caller to reject it.
    if (length1 != 0 && i > length1) {          // Integer Length Check
      i_z.err_s = "Over Flow[" + name_s + "=" + i_s + "]" + length1;
      return 9;
    }
    return j;                                   // Return
  }
}
