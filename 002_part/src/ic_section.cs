/*
 * Interprets the command script held in a data item's section or click text and carries out each
 * command against the shared z context. section() walks the text with the z.prog cursor, expands
 * the counter markers, collects ':' tags, and reads each command's brace options one at a time
 * through prog_edit1 and prog_edit2. It dispatches by command name in a run of switches ordered by
 * how many options a command takes. A local state sw links the commands written between
 * semicolons: a command that succeeds makes the rest of the chain skip, while a soft failure or an
 * exhausted read lets the next command run. The private helpers build SQL text or move values into
 * data items; they read option text through the shared edit cursor, so they must run while the
 * current command's option is loaded, and each value they write back passes through w_data_set.
 */
using System;
using System.Collections;
using System.Net.Mail;
using System.Windows.Forms;

public class ic_section {
  public ic_z z;
  private ic_data w_data_o   ;
  private ic_read read_o;
    /// <summary>
    /// Cursor over the current option text. edit is the read position in edit_s, and edit_c is the
    /// delimiter that ended the last word read by edit_word. Because edit_word appends '}', the
    /// last word of an option always ends with edit_c equal to '}'.
    /// </summary>
    private int edit ;
    private int prog_cmd ;
    /// <summary>
    /// Letter flags taken from the fourth option of PROGRAM ('E', 'P', 'N'). They are cleared for
    /// every PROGRAM command and are read only by program().
    /// </summary>
    private int sw_e_program ;
    private int sw_p_program ;
    private int sw_n_program ;
    private char edit_c ;
    private string edit_s="" ;
    private string w_kind_s="" ;
    private string cmd_s="" ;
    private string cmd2_s="" ;
    /// <summary>
    /// Loop counter substituted for "$$". It is re-read from the value of common_a[0] only when
    /// sw_counter is 1, which set_name sets whenever a command names _COUNTER, so the script is
    /// re-expanded only after the counter may have changed.
    /// </summary>
    private int counter = 1 ;
    private int sw_counter = 1 ;
    /// <summary>
    /// Set to 1 when PROGRAM was given data names in its third option; sql_insert and the UPDATE in
    /// program() then include those columns.
    /// </summary>
    private int sw_data ;
    /// <summary>
    /// Database user selector passed to the sql_usr calls: "DBO", "LOGIN" or "OUT" from a command
    /// prefix, otherwise z.inp_out_s.
    /// </summary>
    private string usr_s ="";
    /// <summary>
    /// Digit counts of counter, counter-1 and counter+1 for this pass. The _old copies hold the
    /// counts the current z.prog_s was expanded with, so section() can tell when positions in the
    /// expanded text shift.
    /// </summary>
    private int counter_len_0=1;
    private int counter_len_m=1;
    private int counter_len_p=1;
    private int counter_len_old_0=1;
    private int counter_len_old_m=1;
    private int counter_len_old_p=1;
    /// <summary>
    /// SET names handled by the reserved-name switches in SET instead of naming a data item.
    /// </summary>
    private readonly string[] reserv_sx =
{
"_JOB_PERMISSION",
"_WMI",
"_CLICK","_CODE","_CODE39","_DATE","_DIGIT11","_EDIT","_DATETIME","_EDIT_ERROR","_ENVIRONMENT","_SPACE",
"_ESC","_RETURN_SQL","_JAN","_NEXT","_REAL_TEST","_TRACE",
"_JOB","_HEAD","_TITLE","_PASSWORD","_SQL_LIMIT","_PAGE_SW","_LOGIN_PASSWORD","_LOGIN_ID","_UPPER","_LOWER"
};
    /// <summary>
    /// SET names with the same handling that are allowed only when z.program_c is 'F'; elsewhere
    /// SET reports set_ng.
    /// </summary>
    private readonly string[] reserv2_sx =
{
"_SETUP","_DB_SOFT","_INSTANCE","_SYSTEM","_SYSTEM_NAME",
"_PASSWORD_LINK","_PASSWORD_REAL","_PASSWORD_TEST","_PASSWORD64_CHECK","_REGISTRY","_REGISTRY_WRITE","_LANG_SYSTEM","_PERSON"
};

    /// <summary>
    /// Options 1 to 6 of the current command after z.edit. program(), replace() and several cases
    /// read them as fields, so each slot holds the value from the last command that reached that
    /// option.
    /// </summary>
    private string opt1_s   = "";
    private string opt2_s   = "";
    private string opt3_s   = "";
    private string opt4_s   = "";
    private string opt5_s   = "";
    private string opt6_s   = "";
    /// <summary>
    /// Column names and SQL-ready values for the PROGRAM command, filled in matching order by
    /// split_data. A single empty name in data_sx means there are no data columns.
    /// </summary>
    private string[] key_sx= new string[1];
    private string[] data_sx= new string[1];
    private ArrayList key_a = new ArrayList();
    private ArrayList data_a = new ArrayList();
    /// <summary>
    /// Characters refused in WRITE1_OPEN and WRITE2_OPEN file names during time jobs (program_c
    /// 'T').
    /// </summary>
    private readonly char[] file_cx =new char [] {
':','/','\\'
};

  /// <summary>
  /// Starts key_sx and data_sx as one empty name, the form that program() reads as an empty list.
  /// </summary>
  public ic_section(ic_z i_z)
  {
    key_sx[0]="";
    data_sx[0]="";
    z=i_z;
    read_o=new ic_read(z);
  }

  /// <summary>
  /// Builds the column and VALUES part of an INSERT for PROGRAM. z.z_insert_name and
  /// z.z_insert_value come first, then the keys, then the data columns when sw_data is 1. Names
  /// pass through z.dot_string, while values from key_a and data_a go in as stored, so key_sx must
  /// line up with key_a and data_sx with data_a. With keys A,B and no data the result is "(&lt;z
  /// names&gt;,A,B)VALUES(&lt;z values&gt;,a,b)".
  /// </summary>
  public string sql_insert()
  {
    string s;
    int i;

    s="("+z.z_insert_name();

    for (i=0;i<key_sx.Length;i++)
    {
      s=s+","+z.dot_string(key_sx[i]);
    }
    if (sw_data==1)
    {
      for (i=0;i<data_sx.Length;i++)
      {
        s=s+","+z.dot_string(data_sx[i]);
      }
    }
    s=s+")VALUES("+z.z_insert_value();

    for (i=0;i<key_a.Count;i++)
    {
      s=s+","+(string)key_a[i];
    }
    if (sw_data==1)
    {
      for (i=0;i<data_a.Count;i++)
      {
        s=s+","+(string)data_a[i];
      }
    }
    return s+")";
  }

  /// <summary>
  /// Runs the record operation of a PROGRAM command on table opt1_s, chosen by the first character
  /// of opt4_s. '0' reads, '1' issues the UPDATE built with z.z_update("CANCEL"), and '2' and '3'
  /// insert or update. A first SELECT finds the row by its key columns; its Z_CANCEL or data
  /// columns land in z.sql_o.sql_a and the row count in z.db_record_cnt, and these decide the
  /// outcome. Returns 0 when nothing is left to do, otherwise the final statement's result; returns
  /// 1 with z.err_s on a count conflict and 9 when a data item can't be set.
  /// </summary>
  public int program()
  {
    // Slot 3 of the program_o SQL counters, the same slot that SQL_SET uses.
    int c=3;
    string where_s;
    string sql_s;

    z.program_o.sql_cnt_ix[c]=0;

    // Except for a read with data names, only Z_CANCEL is selected. The later tests treat the row
    // as missing or cancelled when the count is 0 or that first column is non-empty.
    if (opt4_s[0]!='0' || (""==data_sx[0] && data_sx.Length==1))
    {
      // The live-row filter is left out for operations other than '0' unless the 'P' flag is set,
      // so those operations also see cancelled rows.
      where_s=opt4_s[0]!='0' && sw_p_program!=1?"":" AND Z_CANCEL IS NULL";

      sql_s="SELECT Z_CANCEL FROM "+opt1_s+z.db_o.lock1_s+sql_data(" WHERE "," AND ",key_sx,"=",key_a)+where_s+z.db_o.lock2_s;
    }
    else
    {
      // This branch is reached only for a read with data names, so the test always picks the
      // Z_CANCEL IS NULL filter.
      where_s=opt4_s[0]!='0' && sw_p_program!=1?"":" AND Z_CANCEL IS NULL";

      sql_s="SELECT "+sql_data("",",",data_sx)+" FROM "+opt1_s+z.db_o.lock1_s+sql_data(" WHERE "," AND ",key_sx,"=",key_a)+where_s+z.db_o.lock2_s;
    }

    if (z.sql_o.sql_usr(sql_s,usr_s)!=0)
    {
      return 1;
    }

    z.program_o.sql_record_cnt_ix[c]=z.db_record_cnt;

    // A read copies the first row's columns into the named items in order, or sets each item to
    // empty when no row was found. With no data names the read only records the count.
    if (opt4_s[0]=='0')
    {
      if (""==data_sx[0] && data_sx.Length==1)
      {
        return 0;
      }

      for (int i = 0 ; i < data_sx.Length; i++)
      {

        if (set_name(ref w_data_o,ref w_kind_s,data_sx[i])!=0)
        {
          return 9;
        }

        if (w_data_set(z.db_record_cnt==0?"":(string)z.sql_o.sql_a[i])!=0)
        {
          return 9;
        }
      }
      return 0;
    }

    // The 'N' flag turns an unusable target into a quiet success. Cancel or change on a missing or
    // cancelled row, or add on a live row, returns 0 without writing.
    if (sw_n_program==1)
    {
      if (z.db_record_cnt == 0 ||
        ""!=(string)z.sql_o.sql_a[0])
      {
        if (z.equal(opt4_s[0],'1','3'))
        {
          return 0;
        }
      }
      else
      {
        if (opt4_s[0]=='2')
        {
          return 0;
        }
      }
    }

    // Without 'P', more than one row is an error, and so is an add without 'E' on a live row. With
    // "2E" a live row passes on to the UPDATE below, so that mode updates an existing row and
    // inserts a missing one.
    if (sw_p_program==0)
    {
      if (1<z.db_record_cnt ||
       (0<z.db_record_cnt && opt4_s[0]=='2' && sw_e_program==0 &&
        ""==(string)z.sql_o.sql_a[0]))
      {
        z.err_s="DATA COUNT["+z.db_record_cnt+"]";
        return 1;
      }
    }

    // Cancel or change on a missing or cancelled row fails unless 'E' is set. With 'E', cancel
    // stops here, and so does a change with 'P'. A change without 'P' goes on to insert the
    // missing row or update the cancelled one.
    if (z.db_record_cnt == 0 ||
        ""!=(string)z.sql_o.sql_a[0])
    {
      if (z.equal(opt4_s[0],'1','3'))
      {
        if (sw_e_program==0)
        {
          z.err_s="DATA COUNT[0]";
          return 1;
        }

        if (opt4_s[0]=='1' || (opt4_s[0]=='3' && sw_p_program==1 && sw_e_program==1))
        {
          return 0;
        }
      }
    }

    // Cancel touches only live rows; the insert runs only when no row matched at all.
    if (opt4_s[0]=='1')
    {
      sql_s="UPDATE "+opt1_s+" SET "+z.z_update("CANCEL","")+
        sql_data(" WHERE "," AND ",key_sx,"=",key_a)+
        " AND Z_CANCEL IS NULL";
    }
    else if(z.db_record_cnt==0 &&
           (opt4_s[0]=='2'||(opt4_s[0]=='3'&&sw_e_program==1)) )
    {
      sql_s="INSERT INTO "+opt1_s+sql_insert();
    }
    else
    {
      // Any other case updates the data columns through z.z_update("ADD_CHANGE_PROGRAM"). The
      // update is limited to rows where some data column differs or the row is cancelled, so an
      // unchanged live row is left alone.
      sql_s="UPDATE "+opt1_s+" SET "+z.z_update("ADD_CHANGE_PROGRAM","")+
        (sw_data==1?sql_data(",",",",data_sx,"=",data_a):"")+
        sql_data(" WHERE "," AND ",key_sx,"=",key_a)+
        (opt4_s[0]=='3'&&sw_p_program==1?" AND Z_CANCEL IS NULL":"")+
        (sw_data==1?
          sql_data(" AND("," OR ",data_sx,"<>",data_a)+" OR Z_CANCEL IS NOT NULL)":"");
    }
    return z.sql_o.sql_usr(sql_s,usr_s);
  }

  /// <summary>
  /// Reads the first option. z.prog_word takes the raw text up to '}' into o_org_s (a slot of
  /// opt_org_sx), then z.edit writes the edited text to o_s and edit_s, with the edit cursor reset
  /// to 0. The raw text is lower-cased first when i_lower_b is set, which section() does for HEAD
  /// and BODY. Returns the first nonzero code of the two calls.
  /// </summary>
  private int prog_edit1(ref string o_s , ref string o_org_s,bool i_lower_b)
  {
    int i=0;

    edit=0;
    o_s="";
    if ((i=z.prog_word(ref o_org_s,"}"))==0)
    {
      i=z.edit(ref o_s,!i_lower_b?o_org_s:o_org_s.ToLower());
    }
    edit_s=o_s;
    return i;
  }

  /// <summary>
  /// Reads a further option, which must start with '{' after the previous '}'. When the brace or
  /// the text is missing and cmd2_s is not in z.command_sx, the message is replaced by COMMAND NOT
  /// FOUND. An unknown name therefore surfaces as soon as section() asks it for one more option
  /// than the script gives.
  /// </summary>
  private int prog_edit2(ref string o_s , ref string o_org_s)
  {
    int i=0;

    edit=0;
    o_s="";
    if ((i=z.prog_left("{"))!=0)
    {
      z.err_s="'{' NOT FOUND["+cmd_s+"]";
    }
    else if ((i=z.prog_word(ref o_org_s,"}"))==0)
    {
      i=z.edit(ref o_s,o_org_s);
    }
    edit_s=o_s;

    if (i!=0 && Array.IndexOf(z.command_sx, cmd2_s) == -1)
    {
      z.err_s="COMMAND["+cmd_s+"] NOT FOUND";
    }
    return i;
  }

  /// <summary>
  /// Splits a comma list (line breaks removed) into names for PROGRAM. Each trimmed name must
  /// resolve through find_name, and its value is added to o_data_a in the same order through
  /// z.sql_data. Returns 1 with z.err_s on the first unknown name, leaving o_data_a partly filled.
  /// </summary>
  private int split_data(ref string[] o_name_sx,ArrayList o_data_a,string i_s)
  {
    ic_data data_o=new ic_data();
    string meta_s="";
    int i=0;

    o_name_sx=(i_s.Replace(Environment.NewLine,"")).Split(',');
    o_data_a.Clear();
    for (i=0;i<o_name_sx.Length;i++)
    {
      if (z.program_o.find_name(ref data_o,ref meta_s,o_name_sx[i].Trim())!=0)
      {
        z.err_s="NAME ["+o_name_sx[i].Trim()+"] NOT FOUND";
        return 1;
      }
      o_data_a.Add(z.sql_data(data_o,""));
    }
    return 0;
  }

  /// <summary>
  /// Joins names and values into SQL fragments: the first pair is preceded by i_sep1_s and each
  /// later pair by i_sep2_s. For (" WHERE "," AND ",[A,B],"=",[1,2]) the result is " WHERE A=1 AND
  /// B=2", with each name passed through z.dot_string. An empty name array gives "", and i_data_a
  /// needs at least as many entries as i_name_sx.
  /// </summary>
  private string sql_data(string i_sep1_s,string i_sep2_s,string[] i_name_sx,string
    i_pat_s,ArrayList i_data_a)
  {
    int i;
    string s="";
    for (i =0 ; i < i_name_sx.Length ; i++)
    {
      s=s+(i==0?i_sep1_s:i_sep2_s)+z.dot_string(i_name_sx[i])+i_pat_s+i_data_a[i];
    }
    return s;
  }

  /// <summary>
  /// Same joining without values; used to build a SELECT column list.
  /// </summary>
  private string sql_data(string i_sep1_s,string i_sep2_s,string[] i_name_sx)
  {
    int i;
    string s="";
    for (i =0 ; i < i_name_sx.Length ; i++)
    {
      s=s+(i==0?i_sep1_s:i_sep2_s)+z.dot_string(i_name_sx[i]);
    }
    return s;
  }

  /// <summary>
  /// Returns 0 when the text at the edit cursor starts with i_s; because the cursor goes by ref,
  /// z.equal_left may move it past the match.
  /// </summary>
  public int edit_left(string i_s)
  {
    return(z.equal_left(ref edit,i_s,edit_s));
  }

  /// <summary>
  /// Reads the next word of the current option up to any character in i_s and leaves the delimiter
  /// found in edit_c.
  /// </summary>
  private int edit_word(ref string o_s,string i_s)
  {
     return(z.word(ref o_s,ref edit,ref edit_c,edit_s+"}",i_s,1));
  }

  /// <summary>
  /// Resolves a value expression through program_o.set_data. o_c receives a character that IF later
  /// hands to z.compare.
  /// </summary>
  private int set_data(ref string o_s,ref char o_c,string i_s)
  {
    return(z.program_o.set_data(ref o_s,ref o_c,i_s));
  }

/// <summary>
/// Finds or creates the data item a script name refers to, returning the item in o_data_o and its
/// kind in o_kind_s. Lookup order is _COUNTER, then names known to program_o.find_name, then a new
/// work item for names starting with W or w, then the prefixes '#', '%' and '!'. Anything else,
/// including an empty name or another single character, ends with NOT FOUND and returns 1.
/// </summary>
private int set_name(ref ic_data o_data_o,ref string o_kind_s,string i_s)
{
  if (""!=i_s)
  {
    // Naming _COUNTER marks the counter to be re-read at the next command.
    if ("_COUNTER"==i_s)
    {
      sw_counter=1;
      o_data_o=(ic_data)z.common_a[0];
      o_kind_s="WORK";
      return 0;
    }

    if (z.program_o.find_name(ref o_data_o,ref o_kind_s,i_s)==0)
    {
      return 0;
    }
    // A new work item is added for each such name not found above. A digit as second character
    // sets length2 to that digit with type '-', so in COMPUTE "W2" rounds to two places; 'E' or
    // 'F' sets that type.
    if (Char.ToUpper(i_s[0])=='W')
    {
      z.program_o.work_a.Add(new ic_data(i_s,z));
      o_data_o=(ic_data)z.program_o.work_a[z.program_o.work_a.Count-1];
      if (1<i_s.Length)
      {
        if ('0'<=i_s[1] && '9'>=i_s[1])
        {
          o_data_o.length2=Convert.ToInt32(i_s.Substring(1,1));
          o_data_o.type1_s="-";
        }
        else if (z.equal(i_s[1],'E','F'))
        {
          o_data_o.type1_s=""+i_s[1];
        }
      }
      o_kind_s="WORK";
      return 0;
    }

    if (1<i_s.Length)
    {
      // '#' names go to z.common_set and are refused in time jobs outside CGI.
      if (i_s.StartsWith("#"))
      {
        if (z.program_c=='T' && z.sw_cgi==0)
        {
          z.err_s="TIME JOB DATA NAME ["+i_s+"] NG";
          return 1;
        }
        o_data_o=z.common_set(i_s.Substring(1),"");
        o_kind_s="COMMON";
        return 0;
      }
      else if (i_s.StartsWith("%"))
      {
        // '%' names are looked up in z.sw_a, or added there.
        z.get_name_add(ref o_data_o,z.sw_a,i_s.Substring(1));
        o_kind_s="SW";
        return 0;
      }
      else if (i_s.StartsWith("!"))
      {
        // '!' names reuse the single item common_a[1], renamed to this name; w_data_set later
        // stores its value through program_o.set_keep. These names are refused in time jobs and
        // while now_kind_s starts with STOP.
        if (z.program_c=='T')
        {
          z.err_s="TIME JOB DATA NAME ["+i_s+"] NG";
          return 1;
        }

        if (z.program_o.now_kind_s.StartsWith("STOP"))
        {
          z.err_s="STOP_... DATA NAME ["+i_s+"] NG";
          return 1;
        }
        o_data_o=(ic_data)z.common_a[1];
        o_data_o.name_s=i_s;
        o_kind_s="KEEP";
        return 0;
      }
      else if (i_s.StartsWith("@"))
      {
        z.err_s="DATA NAME SET ["+i_s+"] NG";
        return 1;
      }
    }
  }

  z.err_s="DATA NAME ["+i_s+"] NOT FOUND";
  return 1;
}

  public int section()
  {
    // Runs the script of the current item now_a[now_cnt] with kind "?", which also clears
    // z.receive_sw_s at the end.
    return section("?",(ic_data)z.program_o.now_a[z.program_o.now_cnt]);
  }

  public int section(string i_kind_s,ic_data i_data_o)
  {
    // Interprets the script of i_data_o: click_s when i_kind_s is "CLICK", otherwise section_s.
    // Returns 0 when the script ends or exits normally and 1 on error, with z.sw_err set to 9 or 5
    // and z.err_s, err2_s and err3_s describing the error. LINK_SET can also return 9 directly.
    ArrayList arg_a=new ArrayList();
    ArrayList csv_a=new ArrayList();
    ArrayList type_a=new ArrayList();
    ArrayList tag_a=new ArrayList();
    ArrayList jump_a=new ArrayList();
    int i=0 ,j=0;
    ic_sql sql_o=z.sql_o;
    string sql_s="";
    string name_s="";
    string name1_s="";
    string data1_s="";
    string data2_s="";
    char c1_c=' ';
    int err=0;
    int set_err=0;
    int b=0;
    int sw=0;
    int k=0;
    int m=0;
    int n=0;
    int o=0;
    int d=0;
    int p=0;
    int x=0;
    int i1=0;
    int tag_sw=0;
    int archive=0;
    int sw_f=0;
    int no2=0;
    int gt=0;
    int eq=0;
    int lt=0;
    decimal number_d=0;
    double number_e=0;

    string data_s="";
    string data_old_s="";
    string se_s="";
    string where_s="";
    string value_s="";
    string work_s="";
    string errbuf_s="";
    string[] split_sx=new string[1];
    char[] c_cx=new char[2];

    // Raw and edited option slots 1 to 6 start empty for each run.
    for (b=1;b<7;b++)
    {
      z.program_o.text_sx[b]="";
      z.program_o.opt_org_sx[b]="";
    }
    
    z.prog=0;
    prog_cmd=0;

    if ("CLICK"==i_kind_s)
    {
      data_old_s=i_data_o.click_s;
    }
    else
    {
      data_old_s=i_data_o.section_s;
    }

    // An empty script is a normal end.
    if (""==data_old_s)             /*SCRIPT NULL*/
    {
      goto end;
    }

    // Each run starts the counter at 1 and writes "1" into the _COUNTER item so that later reads
    // agree.
    sw_counter=counter=1;
 
    ((ic_data)z.common_a[0]).data_s="1";
    c_cx[0]=c_cx[1]=' ';

    goto counter_set;

// Reached after a command succeeds: sw 1 makes the remaining commands before the next ';' skip.
// The sw values are 0 run, 1 skip to ';', -1 an IF was true so the next command runs, and 2 an IF
// was false so the next command is skipped.
loop_ok:
    sw=1;

loop:
    if (sw_counter==0)
    {
      goto tag_set;
    }
    sw_counter=0;
    // A counter value that is not a valid number restarts the count at 1.
    if (z.to_int(ref counter,((ic_data)z.common_a[0]).data_s,'+')!=0)
    {
        counter=1;
    }

counter_set:
    counter_len_0=(""+counter).Length;
    counter_len_m=(""+(counter-1)).Length;
    counter_len_p=(""+(counter+1)).Length;

    // When the counter's digit count changes, z.prog (an offset in the old expanded text) is
    // mapped onto the new expansion by walking the unexpanded text. Each marker advances i by its
    // old width and d by its new one. For example, when counter 9 becomes 10, a position just
    // after one "$$" moves from 1 to 2. Tags are then rescanned, since their positions moved too.
    if ( z.prog!=0)
    {
      if (counter_len_0!=counter_len_old_0 ||
          counter_len_m !=counter_len_old_m  ||
          counter_len_p !=counter_len_old_p )
      {
        i=j=d=0;
        while (i<z.prog)
        {
          if (data_old_s[j]=='$' && j+1<data_old_s.Length)
          {
            if (data_old_s[j+1]=='$')
            {
              j++;
              i=i+(counter_len_old_0-1);
              d=d+(counter_len_0-1);
            }
            else if (data_old_s[j+1]=='-')
            {
              j++;
              i=i+(counter_len_old_m-1);
              d=d+(counter_len_m-1);
            }
            else if (data_old_s[j+1]=='+')
            {
              j++;
              i=i+(counter_len_old_p-1);
              d=d+(counter_len_p-1);
            }
          }
          j++;
          i++;
          d++;
        }
        z.prog=d;
        tag_sw=0;
      }
    }

    // The script is re-expanded each time: "$$" becomes the counter, "$-" one less and "$+" one
    // more.
    z.prog_s=data_old_s.Replace("$$",""+counter).
        Replace("$-",""+(counter-1)).
        Replace("$+",""+(counter+1));

    counter_len_old_0=counter_len_0;
    counter_len_old_m=counter_len_m;
    counter_len_old_p=counter_len_p;

tag_set:
    if (tag_sw==0)
    {
      j=z.prog;
      tag_a.Clear();
      jump_a.Clear();
      z.prog=0;
  
      while (z.prog_word(ref cmd_s,"{}:;*")==0)
      {
        if (z.prog_c==':')
        {
          if (""!=cmd_s)
          {
            tag_a.Add(cmd_s.ToUpper());
            jump_a.Add(z.prog);
          }
          else
          {
            z.err_s="TAG is null";
            goto error;
          }
        }
      }
      tag_sw=1;
      z.prog=j;
    }

    // Start of this command, kept for the error text err3_s.
    prog_cmd=z.prog;

    // A nonzero result means the text ran out. A trailing blank or a line break is a normal end;
    // any other leftover word is reported as COMMAND[...].
    if (0!=z.prog_word(ref cmd_s,"{:;*"))
    {
      if (z.equal(cmd_s,"", System.Environment.NewLine)) goto end;
    }
    else
    {
      cmd_s=cmd_s.ToUpper();

      // Tags and '*' are passed over as commands.
      if (z.equal(z.prog_c,':','*'))
      {
        goto loop;
      }
      // ';' ends a chain and resets sw. It must not come right after an IF, because sw is then
      // still -1 or 2 and the IF's command would be missing.
      if (z.prog_c==';')
      {
        if (z.equal(sw,-1,2))
        {
          z.err_s="IF...{...}; SEMICOLON FOUND";
          goto error;
        }
        sw=0;
      }
      // Text not followed by '{' is allowed only when it is empty or a line break.
      if (z.prog_c!='{')
      {
        if (z.equal(cmd_s,"","\n") )
        {
          goto loop;
        }
        else
        {
          z.err_s=cmd_s;
          goto error;
        }
      }

      if (""==cmd_s)
      {
        z.err_s="COMMAND IS SPACE {"+z.prog_s.Substring(z.prog);
        goto error;
      }

      // The pending IF outcome becomes the run or skip state for this command.
      if (sw==-1)
      {
        sw=0;
      }else if(sw==2)
      {
        sw=1;
      }
      // When the previous command left sw_text at 1, the raw options last read are published to
      // text_sx before this command overwrites opt_org_sx.
      if (z.program_o.sw_text==1)
      {
        for (b=1;b<7;b++)
        {
          z.program_o.text_sx[b]=z.program_o.opt_org_sx[b];
        }
      }

      if (prog_edit1(ref opt1_s,ref z.program_o.opt_org_sx[1],z.equal(cmd_s,"HEAD","BODY"))!=0)
      {
        goto error;
      }
      // Only commands that will run are traced.
      if (0==sw) { z.trace(0,cmd_s+"{"+opt1_s+"}");}

      // A DBO_, LOGIN_ or OUT_ prefix chooses the database user for this command and requires
      // z.menu_check to allow the full command. Unprefixed commands use z.inp_out_s and skip that
      // check.
      if (4<cmd_s.Length && cmd_s.StartsWith("DBO_"))
      {
        usr_s="DBO";
        cmd2_s=cmd_s.Substring(4);
      }
      else if(6<cmd_s.Length && cmd_s.StartsWith("LOGIN_"))
      {
        usr_s="LOGIN";
        cmd2_s=cmd_s.Substring(6);
      }
      else if(4<cmd_s.Length && cmd_s.StartsWith("OUT_"))
      {
        usr_s="OUT";
        cmd2_s=cmd_s.Substring(4);
      }
      else
      {
        cmd2_s=cmd_s;
        usr_s=z.inp_out_s;
        goto l1;
      }

      if (!z.menu_check(cmd_s+"{",0))
      {
        goto error;
      }
      l1:;
      // REPLACE commands set the column prefix used in replace() and for "*O*." in option 5: the
      // table name plus '.' when z.db_s is "P", otherwise the alias "O.".
      if (cmd2_s.StartsWith("REPLACE"))
      {
        z.program_o.o_o_s=("P"==z.db_s?opt1_s:"O")+".";
      }

      if (""==cmd2_s)
      {
        z.err_s="COMMAND IS SPACE "+z.prog_s.Substring(z.prog);
        goto error;
      }

      // sw_text is set to 1 here; commands that clear it below keep their options out of text_sx.
      z.program_o.sw_text=1;

///////////
switch(cmd2_s)
{
case "SET"                 :

  // SET syntax is name=value, or name+=value to append, with value parts joined by '+' and
  // assignments separated by ','. The first failure to store a value is remembered in set_err and
  // errbuf_s while the remaining assignments still run; it is reported when '}' is reached.
  z.program_o.sw_text=0;
  if (sw != 0) { goto loop;}
  
  set_err=0;
  errbuf_s="";
  if (edit_word(ref name_s,"+=")!=0)
  {
    goto error;
  }

  while (true)
  {
    se_s="";

    // Reserved names skip set_name and are handled by the two name switches below; b stays -1 only
    // for ordinary names.
    if ((b=Array.IndexOf(reserv_sx,name_s.ToUpper()))!=-1)
    {
    }
    else if ((b=Array.IndexOf(reserv2_sx,name_s.ToUpper()))!=-1)
    {
      if (z.program_c!='F')
      {
        goto set_ng;
      }
    }
    else
    {
      // A suffix starting at the first '@' after position 0 selects an item attribute, such as
      // @MARK2 or @COLOR, instead of its value.
      if ((i=name_s.IndexOf('@',1))!=-1)
      {
        se_s=name_s.Substring(i);
        name1_s=name_s.Substring(0,i);
      }
      else
      {
        name1_s=name_s;
      }

      if (set_name(ref w_data_o,ref w_kind_s,name1_s)!=0)
      {
        goto error;
      }
      else if ("NOT"!=z.program_o.program_s && "DATA"==w_kind_s &&
        "DATA"!=z.program_o.now_kind_s && "START"!=z.program_o.now_kind_s && "SQL"!=z.program_o.now_kind_s &&
        !z.program_o.now_kind_s.StartsWith("STOP") && "COLOR"!=i_kind_s && ""==se_s)
      {
        z.err_s="SET NG["+w_data_o.name_s+"]";
        goto error;
      }
      else
      {
        name_s=w_data_o.name_s;
      }
    }

set_01:;
    data_s="";
    // For "+=" the new text starts from the item's current value.
    if ('+'==edit_c)
    {
      if (edit_left("=")!=0)
      {
        goto error;
      }
      data_s=w_data_o.data_s;
    }

    // Each part followed by '+' is resolved by set_data and appended. The last part stays in
    // data1_s, which the first reserved-name switch uses on its own.
    while (true)
    {
      if(edit_word(ref data1_s,"+,}")!=0)
      {
        goto error;
      }
      if (set_data(ref data1_s,ref c_cx[0],data1_s)!=0)
      {
        goto error;
      }
      if ('+'!=edit_c)
      {
        break;
      }
      data_s=data_s+data1_s;
    }

    switch(name_s.ToUpper())
    {
      case "_JOB_PERMISSION":
        if (!z.menu_check("_JOB_PERMISSIN",1))
        {
          goto error;
        }
        value_s=z.program_o.job_permission_s=data1_s;
        goto set_trace;
      case "_UPPER":
        value_s=z.program_o.upper_s=data1_s.ToUpper();
        goto set_trace;
      case "_LOWER":
        value_s=z.program_o.lower_s=data1_s.ToLower();
        goto set_trace;
      case "_PERSON":
        value_s=z.person_s=data1_s;
        goto set_trace;
      // _PASSWORD is set only after _PASSWORD64_CHECK returned OK earlier in this run (archive) or
      // in two specific jobs. The joined earlier parts and the last part go separately to
      // ic_password.pwd.
      case "_PASSWORD":
        if (archive==1 || z.equal(z.job_s,"ZZZZ010121","ZZZZ010124"))
        {
          value_s=z.password_s=ic_password.pwd(data_s,z.setup_s,data1_s);
        }
        else
        {
          value_s=z.password_s="";
        }
        goto set_trace;
      case "_LANG_SYSTEM":
        value_s=z.lang_system_s=data1_s;
        goto set_trace;
    } //=switch

    data_s=data_s+data1_s;

    // For ordinary names without an attribute, the joined value goes through w_data_set, and a
    // failure there is recorded rather than raised.
    if (b==-1)
    {
      if (""==se_s)
      {
        if (w_data_set(data_s)!=0 && set_err==0)
        {
          set_err=5;
          errbuf_s=z.err_s;
        }
        goto set_next;
      }

      value_s=data_s;

      switch (se_s.ToUpper())
      {
        // @MARK2 accepts only "", " ", "/", "!" or "O", and never when the item's mark is 'N'; an
        // empty value is stored as a space.
        case "@MARK2":
          if (w_data_o.mark2_c=='N' || !z.equal(data_s,""," ","/","!","O"))
          {
            z.err_s="SET{..@MARK2 NG";
            goto error;
          }
          value_s=data_s!=""?data_s:" ";
          w_data_o.mark2_c=value_s[0];
          goto set_trace;
        // @MARK3 accepts only the comparison signs; a single space is stored as empty.
        case "@MARK3":
          if (!z.equal(data_s,""," ","=","<",">","<=",">=","<>"))
          {
            z.err_s="SET{..@MARK3 NG";
            goto error;
          }
          value_s=data_s!=" "?data_s:"";
          w_data_o.mark3_s=value_s;
          goto set_trace;
        case "@TYPE1":
          value_s=data_s!=""?data_s:" ";
          w_data_o.type1_s=value_s;
          goto set_trace;
        // @TYPE2 checks the first character with z.find_char: against "LK*" when type1 starts with
        // '+' or '-', otherwise against "ZC". A nonzero result or an empty value stores a space.
        case "@TYPE2":
          value_s=data_s!=""?(z.find_char(data_s[0],
            (z.find_char(w_data_o.type1_s[0],"+-")!=0?"LK*":"ZC"))!=0?" ":data_s):" ";
          w_data_o.type2_c=value_s[0];
          goto set_trace;
        // @LENGTH0 and @LENGTH1 can be set only on items whose names start with W.
        case "@LENGTH0":
          if (!w_data_o.name_s.StartsWith("W"))
          {
            z.err_s="SET{..@LENGTH0 NG";
            goto error;
          }
          if (z.to_int(ref w_data_o.length0,data_s,'+')!=0)
          {
            goto error;
          }
          goto set_trace;
        case "@LENGTH1":
          if (!w_data_o.name_s.StartsWith("W"))
          {
            z.err_s="SET{..@LENGTH1 NG";
            goto error;
          }
          if (z.to_int(ref w_data_o.length1,data_s,'+')!=0)
          {
            goto error;
          }
          goto set_trace;
        // @LENGTH2 is refused when type1 is exactly "+" or "-".
        case "@LENGTH2":
          if (z.equal(w_data_o.type1_s,"+","-"))
          {
            z.err_s="SET{..@LENGTH2 NG";
            goto error;
          }
          if (z.to_int(ref w_data_o.length2,data_s,'+')!=0)
          {
            goto error;
          }
          goto set_trace;
        // @COLOR acts only on SET and DATA kinds and redisplays the item; for other kinds it only
        // traces the value.
        case "@COLOR":
          if (z.equal(w_kind_s,"SET","DATA"))
          {
            w_data_o.color(data_s,z);
            z.program_o.display(2,w_data_o,w_kind_s);
          }
          goto set_trace;
      }//=switch

      // Any other attribute is an error.
      z.err_s=se_s+" NG";
      goto error;
    }

    switch(name_s.ToUpper())
    {
      // _CLICK feeds the value to the keyboard object and sets z.sw_click when a click script is
      // running.
      case "_CLICK":
        value_s=data_s;
        z.program_o.keyboard_o.auto(1,data_s);
        if ("CLICK"==i_kind_s)
        {
          z.sw_click=1;
        }
        goto set_trace;
      case "_CODE":
        // _CODE stores the kind code of the first character, or "1" for an empty value.
        value_s=z.program_o.code_s=(""==data_s?"1":""+z.kind_code(data_s[0]));
        goto set_trace;
      case "_CODE39":
        value_s=z.program_o.code39_s=z.code39(data_s);
        goto set_trace;
      case "_DIGIT11":
        value_s=z.program_o.digit11_s=z.digit11(data_s);
        goto set_trace;
      case "_DATE":
        value_s=z.program_o.date_s=z.date(data_s);
        goto set_trace;
      case "_EDIT":
        if (z.edit(ref value_s,data_s)!=0)
        {
          goto error;
        }
        z.program_o.edit_s=value_s;
        goto set_trace;
      case "_EDIT_ERROR":
        // _EDIT_ERROR keeps z.edit's output even when z.edit fails, unlike _EDIT.
        z.edit(ref value_s,data_s);
        z.program_o.edit_error_s=value_s;
        goto set_trace;
      case "_ENVIRONMENT":
        z.program_o.environment_s=value_s=Environment.GetEnvironmentVariable(data_s);
        goto set_trace;
      case "_ESC":
        z.program_o.sw_esc=("1"==data_s?1:0);
        value_s=data_s;
        goto set_trace;
      case "_RETURN_SQL":
        z.sw_return_sql=("1"==data_s?1:0);
        value_s=data_s;
        goto set_trace;
      case "_SPACE":
        // _SPACE turns every character below ' ' (control characters and line breaks) into a
        // space.
        value_s="";
        for (d=0;d<data_s.Length;d++)
        {
          value_s=value_s+(' '<=data_s[d]?data_s[d]:' ');
        }
        z.program_o.space_s=value_s;
        goto set_trace;
      case "_JAN":
        value_s=z.program_o.jan_s=z.jan(data_s);
        goto set_trace;
      case "_NEXT":
        value_s=z.program_o.next_s=z.next(data_s);
        goto set_trace;
      case "_REAL_TEST":
        // _REAL_TEST "ALTER" swaps test_s between REAL and TEST, only in one specific job, and
        // calls z.init_fix. For the permitted jobs, setup or permission "ZZZZ", "REAL" takes
        // effect only when test_s is already REAL, and any other value selects TEST. The change
        // lasts until finish resets real_test_s to test_s.
        if ("ALTER"==data_s)
        {
          if ("ZZZZ010220"==z.job_s)
          {
            if ("REAL"==z.test_s)
            {
              value_s=z.real_test_s=z.test_s="TEST";
            }
            else
            {
              value_s=z.real_test_s=z.test_s="REAL";
            }
            z.init_fix();
          }
        }
        else if (z.job_s.StartsWith("ZZZZ01") ||
                 z.job_s.StartsWith("ZZZZ99") ||
                 z.sw_setup==1 ||
                 "ZZZZ"==z.menu_permission_s)
        {
          if ("REAL"==data_s)
          {
            if ("REAL"==z.test_s)
            {
              value_s=z.real_test_s="REAL";
            }
          }
          else
          {
            value_s=z.real_test_s="TEST";
          }
        }
        goto set_trace;
      case "_SQL_LIMIT":
        // _SQL_LIMIT is a one-shot limit: sql_open, SQL_FILE and SQL_FILE2 move it into
        // z.sql_limit and clear it.
        z.to_int(ref z.program_o.sql_limit_org,data_s,'+');
        value_s=data_s;
        goto set_trace;
      case "_TRACE":
        // _TRACE switches only 0 to 1 or 1 to 0; any other request traces an empty value.
        if ("0"==z.sw_trace_s && "1"==data_s)
        {
          value_s=z.sw_trace_s="1";
        }
        else if ("1"==z.sw_trace_s && "0"==data_s)
        {
          value_s=z.sw_trace_s="0";
        }
        else
        {
          value_s="";
        }
        goto set_trace;
      case "_JOB":
        // _JOB is allowed only when program_c is 'M' or 'F'. _HEAD and _TITLE have no effect in
        // other job types but are not errors.
        if (z.equal(z.program_c,'M','F'))
        {
          value_s=z.job_s=data_s;
          z.title_bar();
        }
        else
        {
          z.err_s="_JOB NG";
          goto error;
        }
        goto set_trace;
      case "_HEAD":
        if (z.equal(z.program_c,'M','F'))
        {
          value_s=z.job_name_s=data_s;
          z.title_bar();
        }
        goto set_trace;
      case "_PAGE_SW":
        value_s=z.page_sw_s=data_s;
        goto set_trace;
      case "_TITLE":
        if (z.equal(z.program_c,'M','F'))
        {
          value_s=z.title_s=data_s;
          z.title_bar();
          z.program_o.display("["+z.title_s+"]",1,28,34,z.head_c);
        }
        goto set_trace;
      case "_SETUP":
        if (z.sw_setup==1)
        {
          value_s=z.setup_s=data_s;
        }
        goto set_trace;
      case "_DB_SOFT":
        value_s=data_s;
        z.set_db_soft(value_s);
        goto set_trace;
      case "_INSTANCE":
        value_s=z.instance_s=data_s;
        // _INSTANCE also calls sql_close with z.COMMIT.
        z.sql_o.sql_close(z.COMMIT,0);
        goto set_trace;
      case "_LOGIN_PASSWORD":
        value_s=z.program_o.login_password_s=data_s;
        goto set_trace;
      case "_LOGIN_ID":
        value_s=z.program_o.login_id_s=data_s;
        goto set_trace;
      case "_SYSTEM":
        value_s=z.system_s=data_s;
        // _SYSTEM reconfigures the database and title bar and rebuilds exe_option_s, which ends
        // with the server name, '_', the system and ".I".
        z.set_db();
        z.title_bar();
        z.exe_option_s=z.exe_param_s+" "+z.server_name_s+"_"+z.system_s+".I";
        goto set_trace;
      case "_SYSTEM_NAME":
        value_s=z.system_name_s=data_s;
        goto set_trace;
      case "_PASSWORD_LINK":
        // The three database passwords are stored only in setup mode (z.sw_setup 1); otherwise
        // they trace as empty and the stored value is kept.
        if (z.sw_setup==1)
        {
          value_s=z.password_link_s=ic_password.pwddb(data_s,name_s,z,"IN");
        }
        else
        {
          value_s="";
        }
        goto set_trace;
      case "_PASSWORD_REAL":
        if (z.sw_setup==1)
        {
          value_s=z.password_real_s=ic_password.pwddb(data_s,name_s,z,"IN");
        }
        else
        {
          value_s="";
        }
        goto set_trace;
      case "_PASSWORD_TEST":
        if (z.sw_setup==1)
        {
          value_s=z.password_test_s=ic_password.pwddb(data_s,name_s,z,"IN");
        }
        else
        {
          value_s="";
        }
        goto set_trace;
      case "_PASSWORD64_CHECK":
        // _PASSWORD64_CHECK stores "NG" outside setup or for an empty value. An "OK" result sets
        // archive, which enables _PASSWORD for the rest of this run.
        value_s=z.password64_check_s=(z.sw_setup==1 && ""!=data_s?ic_password.pwd64(data_s,z):"NG");
        if ("OK"==z.password64_check_s)
        {
          archive=1;
        }
        goto set_trace;
      case "_DATETIME":
        value_s=z.program_o.datetime_s=z.datetime_edit(data_s,2);
        goto set_trace;
    }//=switch

    // A reserved name that neither switch handles.
    z.err_s="PROGRAM MISS ["+name_s.ToUpper()+"]";
    goto error;

set_trace:;
    // Values of any name containing PASSWORD are masked in the trace.
    z.trace(0,name_s+"=\""+(name_s.ToUpper().IndexOf("PASSWORD")!=-1?"********":value_s)+"\"");

set_next:;
    // At '}' the remembered first store failure, or 0, becomes the result; result sends code 5 on
    // to error_out.
    if (edit_c=='}')
    {
      err=set_err;
      z.err_s=errbuf_s;
      goto result;
    }
    if(edit_word(ref name_s,"+=")!=0)
    {
      goto error;
    }
    // An empty name before '=' assigns again to the previous target.
    if (""==name_s)
    {
      goto set_01;
    }
  }
/////////////////////

case "IF":

  z.program_o.sw_text=0;

  // IF syntax is left op right, with further conditions after ','. The first true condition makes
  // the next command run (sw -1); if none is true, the next command is skipped (sw 2). A skipped
  // IF still sets sw 2, so its command is skipped too.
  if (0!=sw) {sw=2;goto loop;}

  m=0;
  // A leading '!' not followed by '=' belongs to a KEEP name. It is stepped over because '!' is
  // also a delimiter of edit_word, then put back.
  if (edit_s.Length>edit+2 && edit_s[edit]=='!' && edit_s[edit+1]!='=')
  {
    edit++;
    m=1;
  }

  if(edit_word(ref data1_s,"=><!")!=0)
  {
    goto error;
  }

  if (m==1)
  {
    data1_s="!"+data1_s;
  }

if_03:;

  if (set_data(ref name_s,ref c_cx[0],data1_s)!=0)
  {
    goto error;
  }

  // When the left name, after an optional '$', starts with '#', '!' or '@', the character from the
  // right operand's set_data goes to z.compare instead of the left one.
  o=0;
  if (1<data1_s.Length)
  {
    if (data1_s[0]=='$')
    {
      j=1;
    }
    else
    {
      j=0;
    }
    if (z.equal(data1_s[j],'#','!','@'))
    {
      o=1;
    }
  }

if_04:;

  // The operator is rebuilt from edit_c and the following characters as flags: '=' or '==' sets
  // eq; '<' lt, '<>' lt+gt, '<=' lt+eq; '>' gt, '><' gt+lt, '>=' gt+eq; '!<' gt+eq, '!>' eq+lt,
  // '!=' gt+lt. A '!' followed by anything else is an error.
  gt=eq=lt=0;

  if (edit_c=='!')
  {
    if (0==edit_left("<"))
    {
      gt=eq=1;
    }
    else if (0==edit_left(">"))
    {
      eq=lt=1;
    }
    else if (0==edit_left("="))
    {
      gt=lt=1;
    }
    else
    {
      goto error;
    }
  }
  else if (edit_c=='=')
  {
    eq=1;
    edit_left("=");
  }
  else if (edit_c=='<')
  {
    lt=1;
    if (0==edit_left(">"))
    {
      gt=1;
    }
    else if (0==edit_left("="))
    {
      eq=1;
    }
  }
  else
  {
    gt=1;
    if (0==edit_left("<"))
    {
      lt=1;
    }
    else if (0==edit_left("="))
    {
      eq=1;
    }
  }

  if(edit_word(ref data1_s,",}")!=0)
  {
    goto error;
  }

  if (set_data(ref data_s,ref c_cx[1],data1_s)!=0)
  {
    goto error;
  }

  // z.compare returns 0 for true and 9 for an error; any other value means false.
  err=z.compare(ref value_s,name_s,c_cx[o],gt,eq,lt,data_s);
  z.trace(0,""+c_cx[o]+"\""+name_s.Replace("\"","\"\"")+"\""+value_s+"\""+data_s.Replace("\"","\"\"")+"\"");

  if (err==0)
  {
    sw=-1;
    goto loop;
  }
  else if(err==9)
  {
    goto error;
  }

  // When the last condition fails, the next command is skipped.
  if(edit_c=='}')
  {
    sw=2;
    goto loop;
  }

  m=0;
  if (edit_s.Length>edit+2 && edit_s[edit]=='!' && edit_s[edit+1]!='=')
  {
    edit++;
    m=1;
  }

  if(edit_word(ref data1_s,"=><!")!=0)
  {
    goto error;
  }

  if (m==1)
  {
    data1_s="!"+data1_s;
  }

  // An empty left word means the operator follows directly, so the previous left value is compared
  // again.
  if (""!=data1_s)
  {
    goto if_03;
  }
  goto if_04;
/////////////////////

case "JUMP"                :

  z.program_o.sw_text=0;

  // JUMP looks forward for the first tag of this name positioned after the cursor; BACK searches
  // from the last tag for one positioned before it. An empty tag name is an error even when the
  // command is skipped.
  if (""==opt1_s)
  {
    z.err_s="JUMP TAG SPACE";
    goto error;
  }

  if (0!=sw){goto loop;}

  opt1_s=opt1_s.ToUpper();
  k=0;
  while (tag_a.Count>k)
  {
    if (opt1_s==(string)tag_a[k])
    {
      if ((int)jump_a[k] > z.prog)
      {
        z.prog=(int)jump_a[k];
        goto loop;
      }
    }
    k++;
  }

  z.err_s="TAG ["+opt1_s+"] NOT FOUND";
  goto error;
/////////////////////

case "BACK"                :

  z.program_o.sw_text=0;

  if (""==opt1_s)
  {
    z.err_s="BACK TAG SPACE";
    goto error;
  }

  if (0!=sw){goto loop;}

  opt1_s=opt1_s.ToUpper();
  k=tag_a.Count-1;
  while (0<=k)
  {
    if (opt1_s==(string)tag_a[k])
    {
      if ((int)jump_a[k] < z.prog)
      {
        z.prog=(int)jump_a[k];
        goto loop;
      }
    }
    k=k-1;
  }

  z.err_s="TAG ["+opt1_s+"] NOT FOUND";
  goto error;
/////////////////////

case "COMPUTE"             :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  err=compute(0);

  goto result;
/////////////////////

case "COMPUTE_CUT"         :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  // COMPUTE passes 0 to compute and rounds; COMPUTE_CUT passes 1 and cuts digits instead.
  err=compute(1);

  goto result;
/////////////////////

case "EXIT"                :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  // EXIT{} ends this script, and "_END" sets z.sw_program to the last program-list index. "+1"
  // sets -2, and other '+' values fail. "-k" counts back from the end of the list with a floor of
  // 0, so 5 entries and "-2" give 3. A plain number up to the list count is used as is. A
  // non-numeric option goes to program_o.exit and sets z.sw_exit to 1.
  if (""==opt1_s)
  {
    goto end;
  }
  else if ("_END"==opt1_s)
  {
    z.sw_program=z.program_list_o.a.Count - 1;
    goto end;
  }

  if (z.equal(opt1_s[0],'-','+'))
  {
    k=1;
  }
  else
  {
    k=0;
  }

  try
  {
    k=Convert.ToInt32(opt1_s.Substring(k));
    if (opt1_s[0]=='+')
    {
      if (k!=1)
      {
        goto exit_ng;
      }
      z.sw_program = -2;
      goto end;
    }
    else if (opt1_s[0]=='-')
    {
      z.sw_program = z.program_list_o.a.Count - k;
      if (0>z.sw_program)
      {
        z.sw_program=0;
      }
    }
    else
    {
      if(k > z.program_list_o.a.Count)
      {
        goto exit_ng;
      }
      z.sw_program=k;
    }
    goto end;
    exit_ng:
    z.err_s="EXIT NUMBER ["+k+"]";
  }
  catch (Exception)
  {
    if (z.program_o.exit(opt1_s,cmd2_s)!=0)
    {
      goto error;
    }
    z.sw_exit=1;
    goto end;
  }
  goto error;
/////////////////////

case "EXIT2"                :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  if (z.program_o.exit(opt1_s,cmd2_s)!=0)
  {
    goto error;
  }
  z.sw_exit=2;

  goto end;
/////////////////////

case "EXIT3"                :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  if (z.program_o.exit(opt1_s,cmd2_s)!=0)
  {
    goto error;
  }
  z.sw_exit=3;

  goto end;
/////////////////////

case "SQL":

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  // The affected-row count is kept in z.sql_count; the result is judged through in_out.
  err=sql_o.sql_usr(opt1_s,usr_s);
  z.sql_count=z.db_affected_cnt;
  goto in_out;
/////////////////////

case "SQL1"                :

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  // SQL1 and SQL2 keep their rows in program_o.sql1_a and sql2_a; sql_open below marks the slot
  // open for the _FIRST and _NEXT commands.
  k=1;
  arg_a=z.program_o.sql1_a;
  goto sql_open;
/////////////////////

case "SQL1_MENU"           :

  if (0!=sw){goto loop;}

  // The level is read from job_s: characters 4-5 and 6-7 decide whether ZZZZ_MENU1, 2 or 3 is
  // compared with opt1_s, and which menu column the query returns first.
  if ("00"==z.job_s.Substring(4,2))
  {
    name1_s="1";
    where_s="<='"+opt1_s+"' AND ZZZZ_MENU2='00' AND ZZZZ_MENU3='00'";
  }
  else if ("00"==z.job_s.Substring(6,2))
  {
    name1_s="2";
    where_s="='"+z.job_s.Substring(4,2)+"' AND ZZZZ_MENU2<='"+opt1_s+"' AND ZZZZ_MENU3='00'";
  }
  else
  {
    name1_s="3";
    where_s="='"+z.job_s.Substring(4,2)+"' AND ZZZZ_MENU2 in('00','"+z.job_s.Substring(6,2)+"') AND ZZZZ_MENU3<='"+opt1_s+"'";
  }

  // With security on, the extra column is '-' or '+' depending on the permission, person and group
  // tables; with z.SECURITY_OFF it is the constant '='. Rows marked TEST are included unless
  // z.test_s is REAL.
  sql_s="SELECT ZZZZ_MENU"+name1_s+",ZZZZ_MENU1,ZZZZ_MENU2,ZZZZ_MENU3,ZZZZ_MENU,ZZZZ_SECURITY,"+
    (z.SECURITY_OFF !=z.sw_security?
      "CASE WHEN ZZZZ_SECURITY IN('X',' ') THEN '-' "+
      "WHEN 'ZZZZ'='"+z.permission_s+"' AND '"+z.SECURITY_ADMIN+"'='"+z.sw_security+"' THEN '-' "+
      "WHEN ZZZZ_SECURITY='A' THEN (CASE WHEN '"+z.SECURITY_ADMIN+"'='"+z.sw_security+"' AND "+
      " ZZZZ_PERMISSION IN('ZZZZ','"+z.permission_s+"') THEN '-' ELSE '+' END) "+
      "WHEN ZZZZ_SECURITY='P' AND '"+z.SECURITY_OFF+"'<>'"+z.sw_security+"' OR '"+
      z.SECURITY_ADMIN+"'='"+z.sw_security+"' AND ZZZZ_PERMISSION IN('ZZZZ','"+z.permission_s+"') "+
      "OR EXISTS (SELECT 'A' FROM "+z.sql_o.m_real_dbo_zzzz()+
      "_I_SECURITY_JOB_TABLE X2 WHERE ZZZZ_MENU0"+z.db_o.c_s+"ZZZZ_MENU1"+z.db_o.c_s+"ZZZZ_MENU2"+z.db_o.c_s+"ZZZZ_MENU3=ZZZZ_JOB AND "+
      "ZZZZ_PERSON='"+z.person_s+"' AND X2.Z_CANCEL IS NULL AND (ZZZZ_END_DATE=' ' OR "+
      "ZZZZ_END_DATE>="+z.db_o.date8_select_s+") AND (ZZZZ_BEGIN_DATE=' ' OR ZZZZ_BEGIN_DATE<="+z.db_o.date8_select_s+")) "+
      "OR EXISTS (SELECT 'A' FROM "+z.sql_o.m_real_dbo_zzzz()+
      "_I_SECURITY_G_JOB_TABLE X2 WHERE ZZZZ_MENU0"+z.db_o.c_s+"ZZZZ_MENU1"+z.db_o.c_s+"ZZZZ_MENU2"+z.db_o.c_s+"ZZZZ_MENU3=ZZZZ_JOB  AND "+
      "X2.Z_CANCEL IS NULL AND EXISTS (SELECT 'A' FROM "+z.sql_o.m_real_dbo_zzzz()+
      "_I_SECURITY_G_TABLE X3 WHERE X3.ZZZZ_GROUP=X2.ZZZZ_GROUP AND "+
      "X3.ZZZZ_PERSON='"+z.person_s+"' AND X3.Z_CANCEL IS NULL AND (ZZZZ_END_DATE=' ' OR ZZZZ_END_DATE>="+z.db_o.date8_select_s+") AND "+
      "(ZZZZ_BEGIN_DATE=' ' OR ZZZZ_BEGIN_DATE<="+z.db_o.date8_select_s+"))) THEN '-' ELSE '+' END ":"'='")+
      "FROM "+z.sql_o.m_real_dbo_zzzz()+"_I_MENU_TABLE X1 "+
      "WHERE ZZZZ_LANG='"+z.lang_s+"' AND (ZZZZ_MENU0='"+z.job_s.Substring(0,4)+"' AND (ZZZZ_MENU1"+where_s+" OR "+
      "ZZZZ_MENU1='00' AND ZZZZ_MENU2='00')OR ZZZZ_MENU0='"+z.job_s.Substring(0,4)+
      "' AND ZZZZ_MENU1='00' AND ZZZZ_MENU2='00' AND ZZZZ_MENU3 IN('98','99')) "+
      "AND ZZZZ_TEST in(' '"+("REAL"==z.test_s?"":",'TEST'")+") AND Z_CANCEL IS NULL "+
      "ORDER BY 2,3,4";

  opt1_s=sql_s;

  k=1;
  arg_a=z.program_o.sql1_a;
  // The result fills slot 1 directly so SQL1_FIRST and SQL1_NEXT can walk it; the _SQL_LIMIT value
  // is not moved here.
  z.program_o.sw_sql_ix[k]=1;
  z.program_o.sql_cnt_ix[k]=0;
  err=z.sql_o.sql_dbo_zzzz(arg_a,opt1_s);
  z.program_o.sql_record_cnt_ix[k]=z.db_record_cnt;
  z.program_o.sql_column_cnt_ix[k]=z.db_column_cnt;
  goto result;
/////////////////////

case "SQL1_FIRST"          :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  // _FIRST and _NEXT need an earlier open of the same slot.
  if (1!=z.program_o.sw_sql_ix[1]){goto error_sql;}

  k=1;

  // FIRST only rewinds the row cursor; nothing is read.
  z.program_o.sql_cnt_ix[k]=0;
  goto loop;
/////////////////////

case "SQL1_NEXT"           :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  if (1!=z.program_o.sw_sql_ix[1]){goto error_sql;}

  k=1;
  arg_a=z.program_o.sql1_a;
  // NEXT reads the row at the slot's cursor into the names given in option 1.
  goto in1_next;
/////////////////////

case "SQL2"                :

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  k=2;
  arg_a=z.program_o.sql2_a;
  goto sql_open;
/////////////////////

case "SQL2_FIRST"          :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  if (1!=z.program_o.sw_sql_ix[2]){goto error_sql;}

  k=2;

  z.program_o.sql_cnt_ix[k]=0;
  goto loop;
/////////////////////

case "SQL2_NEXT"           :

  if (0!=sw){goto loop;}

  if (1!=z.program_o.sw_sql_ix[2]){goto error_sql;}

  k=2;
  arg_a=z.program_o.sql2_a;
  goto in1_next;
/////////////////////

case "DROP_TABLE"          :

  if (z.program_c=='M')
  {
    goto menu;
  }

  // The name is checked before the skip test, so a bad name fails even when the command is
  // skipped. The listed database error codes are cleared and counted as success.
  opt1_s=opt1_s.Trim();
  if (opt1_s.IndexOf(' ')!=-1 || ""==opt1_s)
  {
    goto table_name_space;
  }

  if (0!=sw){goto loop;}

  err=z.sql_o.sql_usr("DROP TABLE "+opt1_s,usr_s);
  if (z.equal(z.db_error_s,"M3701","P_NOT_EXIST","I-204","O942"))
  {
    z.db_error_s="";
    err=0;
  }

  goto in_out;
/////////////////////

case "SLEEP"               :

  z.program_o.sw_text=0;

  // Seconds, parsed before the skip test.
  if (z.to_int(ref m,opt1_s,'+')!=0)
  {
    z.err_s="["+opt1_s+"] NOT NUMERIC";
    goto error;
  }

  if (0!=sw){goto loop;}

  System.Threading.Thread.Sleep(m*1000);

  goto loop;
/////////////////////

case "CHANGE_DIR"          :

  // File jobs only; an empty option uses z.path_s.
  if (z.program_c!='F')
  {
    goto incorrect;
  }

  if (0!=sw){goto loop;}

  err=z.change_dir(""!=opt1_s?opt1_s:z.path_s);
  goto result;
/////////////////////

case "COMMAND"             :

  if (z.program_c=='T')
  {
    goto incorrect;
  }

  if (0!=sw){goto loop;}

  // z.set_password gets opt1_s by ref before the command runs, and line breaks become spaces.
  z.set_password(ref opt1_s);
  
  err=z.command(opt1_s.Replace('\n',' ').Replace('\r',' '));

  z.sc_o.Refresh();

  goto result;
/////////////////////

case "DIR"                 :

  if (0!=sw){goto loop;}

  err=z.program_o.dir_o.open(""!=opt1_s?opt1_s:z.path_s);

  goto result;
/////////////////////

case "DIR_DIR"             :

  if (0!=sw){goto loop;}

  err=z.program_o.dir_dir_o.open(""!=opt1_s?opt1_s:z.path_s);

  goto result;
/////////////////////

case "DIR_DIR_NEXT"        :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  // A nonzero next() ends the listing and goes to loop without marking success, so a following
  // command in the chain runs. Only one target name is allowed.
  if (z.program_o.dir_dir_o.next()!=0)
  {
    goto loop;
  }
  if (edit_word(ref name_s,",}")!=0)
  {
    goto error;
  }

  if (','==edit_c)
  {
    z.err_s=", found";
    goto error;
  }

  if (""!=name_s)
  {
    if (set_name(ref w_data_o,ref w_kind_s,name_s)!=0)
    {
      goto error;
    }
    w_data_set(z.program_o.dir_dir_o.dir_s);
  }

  goto loop_ok;
/////////////////////

case "DIR_NEXT"            :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  // Same pattern with up to two names, receiving the file name and the last write time.
  if (z.program_o.dir_o.next()!=0)
  {
    goto loop;
  }

  if (edit_word(ref name_s,",}")!=0)
  {
    goto error;
  }

  if (""!=name_s)
  {
    if (set_name(ref w_data_o,ref w_kind_s,name_s)!=0)
    {
      goto error;
    }
    w_data_set(z.program_o.dir_o.file_s);
  }

  if(edit_c=='}')
  {
    goto loop_ok;
  }

  if (edit_word(ref name_s,",}")!=0)
  {
    goto error;
  }

  if (','==edit_c)
  {
    z.err_s=", found";
    goto error;
  }

  if (""!=name_s)
  {
    if (set_name(ref w_data_o,ref w_kind_s,name_s)!=0)
    {
      goto error;
    }
    w_data_set(z.program_o.dir_o.last_write_time_s);
  }

  goto loop_ok;
/////////////////////

case "ERASE_FILE"          :

  if (0!=sw){goto loop;}

  try
  {
    // The file name is taken relative to z.path_s.
    System.IO.File.Delete(z.path_s+z.DIR_S+opt1_s);
  }
  catch(Exception e)
  {
    z.err_s=e.Message;
    goto error_out;
  }

  goto loop_ok;
/////////////////////

case "ERROR"               :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  // Raises a script error with sw_err 5, using option 1 as the message when it is given.
  if (""!=opt1_s)
  {
    z.err_s=opt1_s;
  }
  z.sw_err=5;

  goto err_end;
/////////////////////

case "IF_FILE"             :

  z.program_o.sw_text=0;

  if (0!=sw)
  {
    sw=2;
    goto loop;
  }

  // True when read_o can open the file; the file is closed again at once.
  if (0==read_o.open(opt1_s,""))
  {
    read_o.close();
    sw=-1;
    goto loop;
  }

  sw=2;
  goto loop;
/////////////////////

case "IF_NAME"             :

  z.program_o.sw_text=0;

  if (0!=sw)
  {
    sw=2;
    goto loop;
  }

  // True when set_data, called with flag 1, resolves the option.
  if (0==z.program_o.set_data(ref name_s,ref c_cx[0],opt1_s,1))
  {
    sw=-1;
    goto loop;
  }

  sw=2;
  goto loop;
/////////////////////

case "IF_TABLE"            :

  z.program_o.sw_text=0;

  opt1_s=opt1_s.Trim();
  if (opt1_s.IndexOf(' ')!=-1 || ""==opt1_s)
  {
    goto table_name_space;
  }

  if (0!=sw)
  {
    sw=2;
    goto loop;
  }

  // get_table returns 0 when the table exists, in which case err_s and db_error_s carry
  // table_found's text. It returns 1 when the table does not exist; other codes are errors.
  err=z.sql_o.get_table(opt1_s,0,usr_s);
  if(0==err)
  {
    z.sql_o.table_a.Clear();
    table_found(opt1_s);
    sw=-1;
    goto loop;
  }
  else if( 1==err)
  {
    sw=2;
    goto loop;
  }
  goto error;

/////////////////////

case "MAKE_DIR"            :

  if (z.program_c!='F')
  {
    goto incorrect;
  }

  if (0!=sw){goto loop;}

  try
  {
    System.IO.Directory.CreateDirectory(opt1_s);
  }
  catch(Exception e)
  {
    z.err_s=e.Message;
    goto error_out;
  }

  goto loop_ok;
/////////////////////

case "MESSAGE"           :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  // Shows option 1, or the current z.err_s when option 1 is empty.
  z.program_o.display_msg(""!=opt1_s?opt1_s.Replace('\n',' ').Replace('\r',' '):z.err_s);

  z.sw_refresh=1;

  goto loop;
/////////////////////

case "NOP"                 :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  goto loop;
/////////////////////

case "OUTPUT_CLEAR"        :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  output_clear();

  goto loop;
/////////////////////

case "OUTPUT"         :

  if (0!=sw){goto loop;}

  err=output();

  goto in_out;
/////////////////////

case "READ1_CLOSE"         :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  z.program_o.read1_o.close();

  goto loop;
/////////////////////

case "READ1_NEXT"          :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  // read returns 0 for a row and 1 at end of file, where the next command in the chain then runs.
  // It returns 5 for a read or store failure and 9 for a parse error.
  if ((err=read(z.program_o.read1_o))==0)
  {
    goto loop_ok;
  }
  else if(err==1)
  {
    goto loop;
  }
  else if(err==5)
  {
    goto error2;
  }
  goto error;
/////////////////////

case "READ2_CLOSE"         :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  z.program_o.read2_o.close();

  goto loop;
/////////////////////

case "READ2_NEXT"          :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  if ((err=read(z.program_o.read2_o))==0)
  {
    goto loop_ok;
  }
  else if(err==1)
  {
    goto loop;
  }
  else if(err==5)
  {
    goto error2;
  }
  goto error;
/////////////////////

case "SET_DICTIONARY"      :

  if (0!=sw){goto loop;}

  err=z.sql_o.set_dictionary(z.program_o.table_a,opt1_s);

  goto result;
/////////////////////

case "SQL_REAL_TEST"       :

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  // When both test_s and real_test_s are REAL, the statement runs a second time with real_test_s
  // set to TEST, edited again from text_sx[1].
  if ((err=z.sql_o.sql_usr(opt1_s,usr_s))!=0)
  {
    goto in_out;
  }
  z.sql_count=z.db_affected_cnt;

  if ("REAL"==z.test_s && "REAL"==z.real_test_s)
  {
    z.real_test_s="TEST";
    if (z.edit(ref opt1_s,z.program_o.text_sx[1])!=0)
    {
      goto error;
    }
    err=z.sql_o.sql_usr(opt1_s,usr_s);
    z.real_test_s="REAL";
    goto in_out;
  }

  goto in_out;
/////////////////////

case "TIMER"      :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  try
  {
    k=Convert.ToInt32(opt1_s);
  }
  catch(Exception e)
  {
    z.err_s=cmd_s+"{"+opt1_s+"}"+e.Message;
    goto error_out;
  }
  // Seconds converted to milliseconds.
  z.sc_o.timer(k*1000);

  goto loop;
/////////////////////

case "TIMER_BEEP"      :

  if (0!=sw){goto loop;}

  // TIMER_BEEP and RECEIVE_BEEP set z.sw_beep, then run the plain command.
  z.sw_beep=1;

  goto case "TIMER";
/////////////////////

case "WRITE_SYSTEM"        :

  if (0!=sw){goto loop;}

  // Runs only in setup mode, and only when the .CFG file can be read and the .I file opened;
  // otherwise the command still counts as success. When ic_password.pwd64 returns OK, one
  // tab-separated line of system settings is written, ending with ic_password.pwd32set's value.
  if (z.sw_setup!=1)
  {
    goto loop_ok;
  }
  if (0!=z.program_o.read1_o.open(z.server_file_path()+z.DIR_S+"BIN"+z.DIR_S+
         z.server_name_s+"_"+z.system_s+".CFG",""))
  {
    goto loop_ok;
  }
  z.program_o.read1_o.close();
  if (0!=z.program_o.write1_o.open(z.server_file_path()+z.DIR_S+"BIN"+z.DIR_S+
      z.server_name_s+"_"+z.system_s+".I","","")){
    goto loop_ok;
  }

  if ("OK"==ic_password.pwd64(opt1_s,z))
  {
    z.program_o.write1_o.write(z.lang_s+"\t"+
    z.server_name_s+"\t"+z.system_s+"\t"+
    z.db_soft_s+"\t"+z.setup_s+"\t"+
    z.instance_s+"\t"+z.system_name_s+"\t"+
    z.password_real_s+"\t"+z.password_test_s+"\t"+
    z.password_link_s+"\t"+ic_password.pwd32set(opt1_s,z));
  }

  z.program_o.write1_o.close();

  goto loop_ok;
/////////////////////

case "WRITE1"              :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  // write returns 5 when the file write fails, and that goes to error_out.
  if ((err=write(z.program_o.write1_o))==0)
  {
    goto loop_ok;
  }
  if (err==5)
  {
    goto error_out;
  }
  goto error;
/////////////////////

case "WRITE1_CLOSE"        :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  if (0!=z.program_o.write1_o.close())
  {
    goto error_out;
  }

  goto loop;
/////////////////////

case "WRITE2"              :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  if ((err=write(z.program_o.write2_o))==0)
  {
    goto loop_ok;
  }
  else if(err==5)
  {
    goto error_out;
  }
  goto error;
/////////////////////

case "WRITE2_CLOSE"        :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  if (0!=z.program_o.write2_o.close())
  {
    goto error_out;
  }

  goto loop;
/////////////////////

case "SERVER_PUT"          :

  if (z.program_c=='T')
  {
    goto incorrect;
  }

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  // Sends option 1 through receive_put, where the empty name becomes TMP.
  name1_s="";
  data2_s=opt1_s;
  goto receive_put;


/////////////////////

case "RECEIVE"             :

  if (z.program_c=='T')
  {
    goto incorrect;
  }

  if (0!=sw){goto loop;}

  z.socket_o.receive_cancel();

  try
  {
    // The number must be 1 to 99 and is sent as two digits, so 7 becomes "07".
    no2=Convert.ToInt32(opt1_s);
  }
  catch(Exception e)
  {
    z.err_s=cmd_s+"{"+opt1_s+"}"+e.Message;
    goto error_out;
  }

  if (1>no2 || 99<no2)
  {
    z.err_s=cmd_s+"{"+opt1_s+"} Number";
    goto error_out;
  }

  if (z.socket_o.receive(no2.ToString("D2"),z)!=0)
  {
    goto error_out;
  }

  goto loop_ok;
/////////////////////

case "RECEIVE_BEEP"             :

  if (0!=sw){goto loop;}

  z.sw_beep=2;

  goto case "RECEIVE";
/////////////////////

case "BEEP"                :

  z.program_o.sw_text=0;

  if (0!=sw){goto loop;}

  z.beep();

  goto loop;
//////////////////////
}//switch
////////////////////
if (prog_edit2(ref opt2_s , ref z.program_o.opt_org_sx[2])!=0)
{
  goto error;
}
///////////////
switch(cmd2_s)
{
case "SQL_SET"             :

  // Runs option 2 into sql3_a, then reads its first row into the names of option 1. edit_s is
  // pointed back at opt1_s because the cursor was on option 2. A failure without a database
  // message goes through in_out instead of straight to error.
  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  err=sql_o.sql_usr(z.program_o.sql3_a,opt2_s,usr_s);
  z.program_o.sql_column_cnt_ix[3]=z.db_column_cnt;
  if (err!=0)
  {
    if (""==z.db_error_s)
    {
      goto in_out;
    }
    goto error;
  }
  arg_a=z.program_o.sql3_a;
  k=3;
  edit_s=opt1_s;
  goto in1;
/////////////////////

case "BAT_SERVER"          :

  if (z.program_c!='T')
  {
    goto incorrect;
  }

  if (0!=sw){goto loop;}

  // Time jobs only. The batch file under the server BAT folder receives the language, real/test
  // state, system, job and option 2 as arguments.
  err=z.command(z.server_file_path()+z.DIR_S+"BAT"+z.DIR_S+
    opt1_s.Replace('\n',' ').Replace('\r',' ')+
    " "+z.lang_system_s+" "+z.real_test_s+" "+z.system_s+
    " "+z.job_s+" "+
    opt2_s.Replace('\n',' ').Replace('\r',' '));

  goto result;
/////////////////////

case "COPY_FILE"           :

  if (z.program_c=='T')
  {
    goto incorrect;
  }

  if (0!=sw){goto loop;}

  try
  {
    // Option 2 is the source and option 1 the target; an existing target is overwritten.
    System.IO.File.Copy(opt2_s,opt1_s,true);
  }
  catch(Exception e)
  {
    z.err_s=e.Message;
    goto error_out;
  }

  goto loop_ok;
/////////////////////

case "DROP_OBJECT"         :

  if (z.program_c=='M')
  {
    goto menu;
  }

  opt1_s=opt1_s.Trim();
  if (""==opt1_s)
  {
    goto object_name_space;
  }

  // Spaces are allowed only inside parentheses, as in "F(a int)"; j is 1 while the scan is inside
  // them.
  j=0;
  i=0;
  while (i < opt1_s.Length)
  {
    if (j==0 && opt1_s[i]==' '){goto object_name_space;}

    if (opt1_s[i]=='(')
    {
      j=1;
    }
    else if (opt1_s[i]==')')
    {
      j=0;
    }
    i++;

  }

  if (0!=sw){goto loop;}

  if ("VIEW"!=opt2_s && "FUNCTION"!=opt2_s && "PROCEDURE"!=opt2_s &&
      "TRIGGER"!=opt2_s && "FUNC"!=opt2_s && "PROC"!=opt2_s &&
      "TRIG"!=opt2_s)
  {
    z.err_s="OBJECT ["+opt2_s+"]";
    goto error_out;
  }

  err=z.sql_o.drop_object(opt1_s,opt2_s,usr_s);

  if (z.equal(z.db_error_s,"M3701","P_NOT_EXIST","I-204","O942"))
  {
    err=0;
  }

  goto in_out;
/////////////////////

case "DROP_INDEX"          :

  if (z.program_c=='M')
  {
    goto menu;
  }

  opt1_s=opt1_s.Trim();
  if (opt1_s.IndexOf(' ')!=-1 || ""==opt1_s)
  {
    goto table_name_space;
  }

  if (0!=sw){goto loop;}

  // Without option 2, drop_index gets 1; otherwise option 2 must be an index number no greater
  // than 9.
  if (""==opt2_s)
  {
    err=z.sql_o.drop_index(opt1_s,1,usr_s);
    if (z.equal(z.db_error_s,"M3701","P_NOT_EXIST","O1418"))
    {
      err=0;
    }
    goto in_out;
  }

  if (z.to_int(ref m,opt2_s,'+')!=0)
  {
    goto error_out;
  }

  if (9<m)
  {
    z.err_s="INDEX ["+opt2_s+"]"; goto error_out;
  }
  err=z.sql_o.drop_index(opt1_s,m,1,usr_s);

  goto in_out;
/////////////////////

case "EXE"                 :

  if (z.program_c=='T')
  {
    goto incorrect;
  }

  if (0!=sw){goto loop;}

  // EXE starts a process without waiting and EXE_WAIT waits; EXE_I passes z.test_s to process_i.
  err=z.process(opt1_s,opt2_s,false);

  goto result;
/////////////////////

case "EXE_I"                 :

  if (z.program_c=='T')
  {
    goto incorrect;
  }

  if (0!=sw){goto loop;}

  err=z.process_i(opt1_s,opt2_s,z.test_s);

  goto result;
/////////////////////

case "EXE_WAIT"                 :

  if (z.program_c=='T')
  {
    goto incorrect;
  }

  if (0!=sw){goto loop;}

  err=z.process(opt1_s,opt2_s,true);

  goto result;
/////////////////////

case "INSERT"              :

  if (z.program_c=='M')
  {
    goto menu;
  }

  opt1_s=opt1_s.Trim();
  if (opt1_s.IndexOf(' ')!=-1 || ""==opt1_s)
  {
    goto table_name_space;
  }

  if (0!=sw){goto loop;}

  err=insert(opt1_s,opt2_s);

  goto in_out;
/////////////////////

case "READ1_OPEN"          :

  if (0!=sw){goto loop;}

  err=z.program_o.read1_o.open(opt1_s,opt2_s);

  goto result;
/////////////////////

case "READ2_OPEN"          :

  if (0!=sw){goto loop;}

  err=z.program_o.read2_o.open(opt1_s,opt2_s);

  goto result;
/////////////////////

case "SERVER_BAT"          :

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (z.program_c=='F')
  {
    goto incorrect;
  }

  if (0!=sw){goto loop;}

  name1_s=opt1_s;
  data2_s=opt2_s.Replace('\n',' ').Replace('\r',' ');
  goto receive_put;
/////////////////////

case "SERVER_GET"          :

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (z.program_c=='F')
  {
    goto incorrect;
  }

  if (0!=sw){goto loop;}

  name1_s=opt1_s;
  data2_s=opt2_s;
  goto receive_put;
/////////////////////

case "SET_TABLE"           :

  if (0!=sw){goto loop;}
  // The table name gets a leading '&' when it lacks one.
  if (!opt1_s.StartsWith("&"))
  {
    opt1_s="&"+opt1_s;
  }

  err=z.sql_o.set_table(z.program_o.table_a,opt1_s,opt2_s,usr_s);

  goto result;
/////////////////////

}//=switch
////////////////////

if (prog_edit2(ref opt3_s , ref z.program_o.opt_org_sx[3])!=0)
{
  goto error;
}

///////////////
switch(cmd2_s)
{
case "CREATE_TABLE1"       :

  // CREATE_TABLE2 shares this code; cmd2_s tells create_table which form was used.
  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  opt1_s=opt1_s.Trim();
  if (opt1_s.IndexOf(' ')!=-1 || ""==opt1_s)
  {
    goto table_name_space;
  }

  err=z.sql_o.create_table(opt1_s,opt2_s,opt3_s,"",usr_s,cmd2_s);

  goto in_out;
/////////////////////

case "CREATE_TABLE2"       :

  goto case "CREATE_TABLE1";
/////////////////////

case "COPY_TABLE"          :

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  opt1_s=opt1_s.Trim();
  if (opt1_s.IndexOf(' ')!=-1 || ""==opt1_s)
  {
    goto table_name_space;
  }

  // Reads the structure of option 2, creates option 1 from it, and copies the rows unless option 3
  // is "NOT". A non-blank option 3 is passed to link_set together with "I".
  if ((err=z.sql_o.get_table(opt2_s,1,usr_s))!=0)
  {
    goto in_out;
  }

  if ((err=z.sql_o.create_table(opt1_s,"",usr_s))!=0)
  {
    goto in_out;
  }

  if ("NOT"!=opt3_s)
  {
    err=z.sql_o.sql_usr("INSERT INTO "+opt1_s+" "+
    z.sql_o.link_set("SELECT * FROM",opt2_s,
      (!z.equal(opt3_s,""," ")?"I":""),
      opt3_s),usr_s);
  }

  goto in_out;
/////////////////////

case "GRANT"               :

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  // Option 3 must be empty, PUBLIC or LINK.
  if ("PUBLIC"!=opt3_s && ""!=opt3_s && "LINK"!=opt3_s)
  {
    z.err_s="GRANT{}{}{"+opt3_s+"}";
    goto error_out;
  }

  opt1_s=opt1_s.Trim();
  if (opt1_s.IndexOf(' ')!=-1 || ""==opt1_s)
  {
    goto table_name_space;
  }

  z.sql_o.define_table(opt1_s,usr_s);

  err=z.sql_o.grant_all(opt1_s,opt2_s,opt3_s,usr_s,1);

  goto in_out;
/////////////////////

case "CREATE_OBJECT"       :

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  opt1_s=opt1_s.Trim();
  if (opt1_s.IndexOf(' ')!=-1 || ""==opt1_s)
  {
    goto object_name_space;
  }

  if ("VIEW"!=opt2_s && "FUNCTION"!=opt2_s && "PROCEDURE"!=opt2_s &&
      "TRIGGER"!=opt2_s && "FUNC"!=opt2_s && "PROC"!=opt2_s &&
      "TRIG"!=opt2_s)
  {
    z.err_s="OBJECT ["+opt2_s+"]";
    goto error_out;
  }

  err=z.sql_o.create_object(opt1_s,opt2_s,opt3_s,"",usr_s);

  goto in_out;
/////////////////////

case "SEND"                :

  if (z.program_c=='F')
  {
    goto incorrect;
  }

  if (0!=sw){goto loop;}

  try
  {
    no2=Convert.ToInt32(opt1_s);
  }
  catch(Exception e)
  {
    z.err_s=cmd_s+"{"+opt1_s+"}"+e.Message;
    goto error_out;
  }

  if (1>no2 || 99<no2)
  {
    z.err_s=cmd_s+"{"+opt1_s+"} Number";
    goto error_out;
  }

  if (z.socket_o.send(no2.ToString("D2"),opt2_s,opt3_s,z)!=0)
  {
    goto error_out;
  }

  goto loop_ok;
/////////////////////

case "SPLIT_CHAR"          :

  if (0!=sw){goto loop;}

  // Splits option 2 at any character of option 3 (a space when empty) into items named option 1
  // plus 1, 2, and so on, counted in z.split_count. Text between single quotes is not split and
  // keeps its quotes; spaces before a piece are skipped and each piece is trimmed. With a space
  // separator, empty pieces are dropped. Splitting "a, 'b,c'" at ',' stores "a" and "'b,c'".
  z.split_count=0;
  if (""==opt3_s)
  {
    opt3_s=" ";
  }

  if (""==opt1_s)
  {
    z.err_s="DATA NAME IS SPACE";goto error_out;
  }

  i=j=n=m=0;
  while (true)
  {
    if (i>=opt2_s.Length)
    {
      data1_s="";
    }
    else
    {
      while (true)
      {
        // m is 1 inside quotes. n becomes 1 once the piece has non-space text, so leading spaces
        // move its start j.
        if (i<opt2_s.Length && '\''==opt2_s[i])
        {
          if (m==0)
          {
            n=m=1;
          }
          else
          {
            m=0;
          }
        }
        if (i>=opt2_s.Length || (m==0 && opt3_s.IndexOf(opt2_s[i])!=-1))
        {
          if(i>=j)
          {
            data1_s=opt2_s.Substring(j,i-j).Trim();
          }
          j=i=i+1;
          n=0;
          break;
        }
        if (m==0 && n==0 && opt2_s[i]==' ')
        {
          j=i+1;
        }
        else
        {
          n=1;
        }
        i++;
      }
    }

    if (" "!=opt3_s || ""!=data1_s){
      z.split_count=z.split_count+1;
      if (0!=set_name(ref w_data_o,ref w_kind_s,opt1_s+z.split_count))
      {
        goto error_out;
      }
      if (w_data_set(data1_s)!= 0)
      {
        goto error_out;
      }
    }
    if (i>=opt2_s.Length)
    {
      goto loop_ok;
    }
  }
/////////////////////

case "SPLIT_FORM"        :

  if (0!=sw){goto loop;}
  z.split_count=0;
  // Cuts option 2 into pieces no wider than option 3 (80 when empty), with width measured by
  // z.form_length and also capped at that many characters. Surrogate pairs and any following UNION
  // characters stay with their base character. The pieces go to option 1 plus 1, 2, and so on.
  i=0;

  if (""==opt3_s)
  {
    opt3_s="80";
  }

  if (set_data(ref data2_s,ref c1_c,opt3_s)!=0)
  {
    goto error_out;
  }

  if (z.to_int(ref p,data2_s,'+')!=0)
  {
    goto error_out;
  }

  if (""==opt1_s)
  {
    z.err_s="DATA NAME IS SPACE";goto error_out;
  }

  while (true)
  {
    d=0;
    x=j=i;
    for (;i<opt2_s.Length;i=x)
    {
      d=d+z.form_length(opt2_s[x]);

      if (x<opt2_s.Length && z.SURROGATE==z.kind_code(opt2_s[x]))
      {
        x++;
        x++;
      }
      else
      {
        x++;
        while (true)
        {
          if (x<opt2_s.Length && z.UNION==z.kind_code(opt2_s[x]))
          {
            x++;
          }
          else
          {
            break;
          }
        }
      }

      // The character that crosses the limit is left for the next piece, since i advances only
      // past characters that fit.
      if (x-j>p || d>p)
      {
        break;
      }
    }

    // A piece with no characters means one character alone exceeds the limit. The exception is
    // empty text, which yields one empty piece.
    if (i==j)
    {
      if (0!=opt2_s.Length)
      {
        z.err_s="length==0 found";
        goto error_out;
      }
      data2_s="";
    }
    else
    {
      data2_s=opt2_s.Substring(j,i-j);
    }

    z.split_count=z.split_count+1;

    if (0!=set_name(ref w_data_o,ref w_kind_s,opt1_s+z.split_count))
    {
      goto error_out;
    }

    if (w_data_set(data2_s)!=0)
    {
      goto error_out;
    }
    if (i>=opt2_s.Length)
    {
      goto loop_ok;
    }
  }
/////////////////////

case "WRITE1_OPEN"        :

  if (0!=sw){goto loop;}

  // Time jobs may not use paths, so ':', '/' or '\' in the name is refused. Option 2 must be
  // empty, ADD or OT.
  if (z.program_c=='T' && opt1_s.IndexOfAny(file_cx)!=-1)
  {
    z.err_s="FILENAME ("+(new string(file_cx))+") FOUND";
    goto error_out;
  }

  if (!z.equal(opt2_s,"","ADD","OT"))
  {
    z.err_s="(Space) or ADD or OT";
    goto error_out;
  }

  err=z.program_o.write1_o.open(opt1_s,opt2_s,opt3_s);

  goto result;
/////////////////////

case "WRITE2_OPEN"        :

  if (0!=sw){goto loop;}
  if (!z.equal(opt2_s,"","ADD","OT"))
  {
    z.err_s="(Space) or ADD or OT";
    goto error_out;
  }

  if (z.program_c=='T' && opt1_s.IndexOfAny(file_cx)!=-1)
  {
    z.err_s="FILENAME ("+(new string(file_cx))+") FOUND";
    goto error_out;
  }

  err=z.program_o.write2_o.open(opt1_s,opt2_s,opt3_s);

  goto result;
/////////////////////
}//=switch
////////////////////
if (prog_edit2(ref opt4_s, ref z.program_o.opt_org_sx[4])!=0)
{
  goto error;
}
///////////////
switch(cmd2_s)
{
case "CREATE_INDEX"        :

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  opt1_s=opt1_s.Trim();
  if (opt1_s.IndexOf(' ')!=-1 || ""==opt1_s)
  {
    goto table_name_space;
  }

  z.sql_o.define_table(opt1_s,usr_s);

  err=z.sql_o.create_index(opt1_s,opt2_s,opt3_s,opt4_s,usr_s);

  goto in_out;
/////////////////////

case "SQL_FILE"            :

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  if (!z.equal(opt2_s,"","ADD","OT"))
  {
    z.err_s="(Space) or ADD or OT";
    goto error_out;
  }

  // Uses the one-shot limit and writes to a file named from job_s, the time fields and option 1;
  // option 4 is passed to z.sql_o.sql.
  z.sql_limit=z.program_o.sql_limit_org;
  z.program_o.sql_limit_org=0;
  err=z.sql_o.sql(z.sql_o.sql_a,"FILE",z.real_test_s,usr_s,"",opt4_s,
     z.job_s+z.hh_s+z.mm_s+opt1_s,opt2_s,opt3_s);
  z.program_o.file_record_cnt=z.db_record_cnt;
  z.program_o.file_column_cnt=z.db_column_cnt;

  goto in_out;
/////////////////////

case "SQL_FILE2"          :

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (z.program_c=='T')
  {
    goto incorrect;
  }

  if (0!=sw){goto loop;}

  if (!z.equal(opt2_s,"","ADD","OT"))
  {
    z.err_s="(Space) or ADD or OT";
    goto error_out;
  }

  // Same as SQL_FILE, but option 1 is the full file name; not allowed in time jobs.
  z.sql_limit=z.program_o.sql_limit_org;
  z.program_o.sql_limit_org=0;
  err=z.sql_o.sql(z.sql_o.sql_a,"FILE2",z.real_test_s,usr_s,"",opt4_s,
     opt1_s,opt2_s,opt3_s);
  z.program_o.file_record_cnt=z.db_record_cnt;
  z.program_o.file_column_cnt=z.db_column_cnt;

  goto in_out;
/////////////////////

case "REVOKE_PERMISSION"   :

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  // Option 4 must be empty or LNK and option 3 must be given. GRANT_PERMISSION shares this code
  // and is told apart by cmd2_s.
  if(""!=opt4_s && "LNK"!=opt4_s)
  {
    z.err_s=cmd_s+"{}{}{}{"+opt4_s+"}";
    goto error_out;
  }

  if (""==opt3_s)
  {
    z.err_s=cmd_s+"{}{}{"+opt3_s+"}";
    goto error_out;
  }

  opt1_s=opt1_s.Trim();
  if (opt1_s.IndexOf(' ')!=-1 || ""==opt1_s)
  {
    goto table_name_space;
  }

  z.sql_o.define_table(opt1_s,usr_s);

  err=z.sql_o.grant_permission(cmd2_s,opt1_s,opt2_s,opt3_s,opt4_s,usr_s);

  goto in_out;
/////////////////////

case "GRANT_PERMISSION"    :

  goto case "REVOKE_PERMISSION";
/////////////////////

case "INSERT_FILE"              :

  if (z.program_c=='M')
  {
    goto menu;
  }

  opt1_s=opt1_s.Trim();
  if (opt1_s.IndexOf(' ')!=-1 || ""==opt1_s)
  {
    goto table_name_space;
  }

  if (0!=sw){goto loop;}

  if (""==opt1_s)
  {
    z.err_s=cmd_s+"{} TABLE NAME IS NULL";
    goto error_out;
  }

  if (""==opt2_s)
  {
    z.err_s=cmd_s+"{.}{} DATA NAME IS NULL";
    goto error_out;
  }

  if (""==opt3_s)
  {
    z.err_s=cmd_s+"{.}{.}{} FILE NAME IS NULL";
    goto error_out;
  }

  // Option 2 lists table columns in file column order, and an empty entry skips that file column.
  // get_table leaves names and types in pairs in table_a, which is used to find each column's
  // type.
  split_sx=opt2_s.Split(',');

  data2_s="";
  data1_s="";
  type_a.Clear();

  if (0!=(err=z.sql_o.get_table(opt1_s,0,usr_s))){goto in_out;}

  sw_f=0;
  foreach(var part in split_sx)
  {
    data_s=part.Trim();
    if (""==data_s)
    {
      type_a.Add("");
      continue;
    }

    for (k=0;true;k+=2)
    {
      if (z.sql_o.table_a.Count<=k)
      {
        z.err_s=cmd_s+"{} TABLE DATA NAME ["+data_s+"] NOT FOUND";
        goto error_out;
      }
      if (data_s==(string)z.sql_o.table_a[k])
      {
        type_a.Add(z.type((string)z.sql_o.table_a[k+1]));
        data2_s=data2_s+
        (""==data2_s?"":",")+data_s;
        sw_f=1;
        break;
      }
    }
  }

  if (0==sw_f)
  {
    z.err_s=cmd_s+"{.}{} DATA NAME IS NULL";
    goto error_out;
  }

  // Audit columns present in the table get values from the job context. data1_s collects them with
  // a leading comma so they follow the file values.
  for (k =0 ; k < z.sql_o.table_a.Count ; k+=2)
  {

    if ("Z_ADD"==(string)z.sql_o.table_a[k])
    {
      data2_s=data2_s+
        (""==data2_s?"":",")+(string)z.sql_o.table_a[k];

      data1_s=data1_s+","+z.db_o.date_value_s;
    }
    else if("Z_ADD_PERSON"==(string)z.sql_o.table_a[k])
    {
      data2_s=data2_s+
        (""==data2_s?"":",")+(string)z.sql_o.table_a[k];

      data1_s=data1_s+",'"+(""!=z.person_s?z.person_s:" ")+"'";
    }
    else if("Z_LAST_COMPUTER"==(string)z.sql_o.table_a[k])
    {
      data2_s=data2_s+
        (""==data2_s?"":",")+(string)z.sql_o.table_a[k];

      data1_s=data1_s+",'"+(""!=z.computer_s?z.computer_s:" ")+"'";
    }
    else if("Z_LAST_JOB"==(string)z.sql_o.table_a[k])
    {
      data2_s=data2_s+
        (""==data2_s?"":",")+(string)z.sql_o.table_a[k];

      data1_s=data1_s+",'"+(""!=z.job_s?z.job_s:" ")+"'";
    }
  }

  z.sql_o.table_a.Clear();

  if (read_o.open(opt3_s,opt4_s)!=0)
  {
    goto error_out;
  }

  while ((err=read_o.read())==0)
  {
    z.csv_in(csv_a,read_o.data_s,opt3_s);

    data_s="";
    work_s="";

    for (k =0 ; k < type_a.Count; k++)
    {
      if (""==(string)type_a[k]) continue;
      // values of the file go in as parameters; a date stays a literal, which the database reads
      if (z.equal((string)type_a[k]," ","E"))
      {
        // An empty text field becomes NULL for type E and a single space otherwise. The
        // placeholder {n} uses the index that ArrayList.Add returns.
        data_s=data_s+work_s+
          (csv_a.Count>k && ""!=(string)csv_a[k]?("E"==(string)type_a[k]?z.sql_char((string)csv_a[k])
          :"{"+z.sql_o.parameter_a.Add(csv_a[k])+"}")
        :("E"==(string)type_a[k]?"NULL":"' '"));
      }
      else if (csv_a.Count>k && ""!=(string)csv_a[k])
      {
        // Other types are numbers, converted by to_double for F and by to_decimal otherwise. A bad
        // number stops the load, and an empty field becomes 0.
        if (0!=("F"==(string)type_a[k]?z.to_double(ref number_e,(string)csv_a[k],1)
          :z.to_decimal(ref number_d,(string)csv_a[k],'-',1)))
        {
          z.sql_o.parameter_a.Clear();
          read_o.close();
          goto error_out;
        }
        data_s=data_s+work_s+"{"+z.sql_o.parameter_a.Add("F"==(string)type_a[k]?(object)number_e:number_d)+"}";
      }
      else
      {
        data_s=data_s+work_s+"0";
      }
      work_s=",";
    }

    if ((err=z.sql_o.sql_usr("INSERT INTO "+opt1_s+"("+
        data2_s+")"+"VALUES("+data_s+data1_s+")" ,usr_s))!=0)
    {
      read_o.close();
      goto error_out;
    }
  }
  type_a.Clear();

  z.sql_o.sql_a.Clear();
  read_o.close();

  // read_o.read returns 1 at end of file; any other stop is an error.
  if (1!=err)
  {
    goto error_out;
  }

  goto loop_ok;
/////////////////////

case "PROGRAM"             :

  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  // Option 1 is the table, option 2 the key names, option 3 the data names, and option 4 the
  // operation: 0 to 3 followed by up to two of E (not with 0), P (only with 1 or 3) and N.
  sw_e_program=sw_p_program=sw_n_program=0;

  opt1_s=opt1_s.Trim();
  if (opt1_s.IndexOf(' ')!=-1 || ""==opt1_s)
  {
    goto table_name_space;
  }

  if (""==opt2_s)
  {
    z.err_s="KEY IS SPACE";
    goto error_out;
  }

  key_sx=new string[1];
  data_sx=new string[1];

  key_sx[0]="";
  data_sx[0]="";
  // Without data names, the change operation 3 is refused.
  if (""==opt3_s)
  {
    sw_data=0;
    if( opt4_s.StartsWith("3")){
      z.err_s="DATA IS SPACE [CHANGE]";
      goto error_out;
    }
  }
  else
  {
    sw_data=1;
  }

  if (""==opt4_s || opt4_s[0]!='0' && opt4_s[0]!='1' && opt4_s[0]!='2' && opt4_s[0]!='3' || 3<opt4_s.Length)
  {
    z.err_s="OPERATION{"+opt4_s+"} NG";
    goto error_out;
  }

  for (k=1;k<opt4_s.Length;k++)
  {
    if (opt4_s[k]=='E' && opt4_s[0]!='0')
    {
      sw_e_program=1;
    }
    else if (opt4_s[k]=='P' && z.equal(opt4_s[0],'1','3'))
    {
      sw_p_program=1;
    }
    else if (opt4_s[k]=='N')
    {
      sw_n_program=1;
    }
    else
    {
      z.err_s="OPERATION{"+opt4_s[k]+"} NG";goto error_out;
    }
  }

  if ((err=split_data(ref key_sx,key_a,opt2_s)) !=0)
  {
    goto error_out;
  }

  if (sw_data==1 && (err=split_data(ref data_sx,data_a,opt3_s)) !=0)
  {
    goto error_out;
  }

  err=program();

  goto in_out;

}//=switch
////////////////////
if (prog_edit2(ref opt5_s , ref z.program_o.opt_org_sx[5])!=0)
{
  goto error;
}
////////////////////
if ("LINK_SET"==cmd2_s)
{
  // The target name is checked even when the command is skipped, and a failure returns 9 at once
  // without passing through the error labels.
  if (set_name(ref w_data_o,ref w_kind_s,opt1_s)!=0)
  {
    err=9;
    goto finish;
  }
  if (0!=sw){goto loop;}
  w_data_o.data_s=sql_o.link_set(opt2_s,opt3_s,opt4_s,opt5_s);
  goto loop;
}

if (cmd2_s.StartsWith("REPLACE"))
{
  // "*O*." in option 5 becomes the prefix chosen at the start of the command.
  opt5_s=opt5_s.Replace("*O*.",z.program_o.o_o_s);
}

if (prog_edit2(ref opt6_s , ref z.program_o.opt_org_sx[6])!=0)
{
  goto error;
}

///////////////
switch(cmd2_s)
{
case "REPLACE_ALL"            :
case "REPLACE_ALL2"           :
case "REPLACE_PART"           :
case "REPLACE_PART2"          :
case "REPLACE_PART_ADD"       :
case "REPLACE_PART_ADD2"      :
case "REPLACE_PART_CHANGE"    :
case "REPLACE_PART_CHANGE2"   :
case "REPLACE_PART_CANCEL"    :
  if (z.program_c=='M')
  {
    goto menu;
  }

  if (0!=sw){goto loop;}

  err=replace();

  goto in_out;
/////////////////////

case "SMTP"                :

  if (0!=sw){goto loop;}

  // Options are server, port, recipients, sender, subject and body. Recipients and sender are
  // required; server and port default to the fixed items ZZZZ_SMTP_SERVER and ZZZZ_SMTP_PORT.
  if (z.equal("",opt3_s,opt4_s))
  {
    z.err_s="NULL"; goto error_out;
  }
  if (""==opt1_s)
  {
    i=0;
    if (0!=z.program_o.find_name(ref i,ref w_data_o,"ZZZZ_SMTP_SERVER",z.fix_a))
    {
      z.err_s="@ZZZZ_SMTP_SERVER NOT FOUND";
      goto error_out;
    }
    opt1_s=w_data_o.data_s.ToLower();
  }
  opt1_s=opt1_s.ToLower();

  k=0;
  if (""==opt2_s)
  {
    i=0;
    if (0!=z.program_o.find_name(ref i,ref w_data_o,"ZZZZ_SMTP_PORT",z.fix_a))
    {
      z.err_s="@ZZZZ_SMTP_PORT NOT FOUND";
      goto error_out;
    }
    opt2_s=w_data_o.data_s.ToLower();
  }

  try
  {
    k=Convert.ToInt32(opt2_s);
  }
  catch(Exception )
  {
    z.err_s="PORT NOT NUMERIC";
    goto error_out;
  }
  opt3_s=opt3_s.ToLower();
  opt4_s=opt4_s.ToLower();

  // Outside REAL, the subject and body are marked *(TEST)*.
  if ("REAL"!=z.real_test_s)
  {
    opt5_s="*(TEST)*"+opt5_s;
    opt6_s="*(TEST)*"+opt6_s;
  }

  // The user must confirm the mail; Cancel counts as success.
  if(System.Windows.Forms.MessageBox.Show(
    "To="+opt3_s+ "\nFrom="+opt4_s+
    "\nSubject="+opt5_s+"\nBody="+opt6_s
    ,"SMTP",MessageBoxButtons.OKCancel)!=
    System.Windows.Forms.DialogResult.OK )
  {
    goto loop_ok;
  }

  // Recipients are separated by ';' and each one gets its own message; empty entries are skipped.
  for (i=0 ; ; )
  {
    j=opt3_s.IndexOf(';',i);
    data1_s=(j!=-1?opt3_s.Substring(i,j-i):opt3_s.Substring(i)).Trim();
    
    try
    {
      if (""!=data1_s)
      {
        using (MailMessage MyMessage = new
          MailMessage(opt4_s, data1_s, opt5_s, opt6_s))
        using (SmtpClient SmtpAgent = new SmtpClient(opt1_s, k))
          SmtpAgent.Send(MyMessage);
      }
    }
    catch (Exception e)
    {
      z.err_s=e.Message;
      goto error_out;
    }
    i=j+1;
    if (j==-1 || opt3_s.Length <= i)
    {
      break;
    }
  }


  goto loop_ok;
/////////////////////
}//=switch
////////////////////
z.err_s="NG COMMAND["+cmd_s+"]";

goto error;

receive_put:

if (name1_s.IndexOf(' ')!=-1)
{
  // Shared by SERVER_PUT, SERVER_BAT and SERVER_GET: the name may not contain spaces, both texts
  // must pass z.dot_dot_check, and an empty name becomes TMP.
  z.err_s="SPACE FOUND ["+name1_s+"]";
  goto error_out;
}

if (z.dot_dot_check(name1_s)!=0)
{
  goto error_out;
}

if (z.dot_dot_check(data2_s)!=0)
{
  goto error_out;
}

if (""==name1_s)
{
  name1_s="TMP";
}

if (z.socket_o.client(cmd2_s,z.lang_system_s,z.real_test_s,z.system_s,
    z.job_s,name1_s,data2_s,z.server_name_s,z.path_s,z)!=0)
{
  goto error_out;
}

goto loop_ok;
/////////////////////

sql_open:

z.program_o.sw_sql_ix[k]=1;
// sql_open marks the slot open, moves the one-shot limit from _SQL_LIMIT into z.sql_limit and
// clears it, resets the row cursor, then records the row and column counts.
z.sql_limit=z.program_o.sql_limit_org;
z.program_o.sql_limit_org=0;

z.program_o.sql_cnt_ix[k]=0;

err=sql_o.sql_usr(arg_a,opt1_s,usr_s);
z.program_o.sql_record_cnt_ix[k]=z.db_record_cnt;
z.program_o.sql_column_cnt_ix[k]=z.db_column_cnt;
goto result;

in1:

z.program_o.sql_cnt_ix[k]=0;

in1_next:

i1=0;

in1_02:

if (arg_a.Count <= z.program_o.sql_cnt_ix[k])
{
  z.err_s=(string)z.lang_a[z.txt_not_found];
  goto loop;
}

if (0!=edit_word(ref data1_s,",}")){goto error;}

if (""!=data1_s && set_name(ref w_data_o,ref w_kind_s,data1_s)!=0)
{
  goto error;
}

// Each name, even an empty one, takes one column; names beyond the column count get "".
i1++;

if (arg_a.Count <= z.program_o.sql_cnt_ix[k] ||
    i1 > z.program_o.sql_column_cnt_ix[k])
{
  data_s="";
}
else
{
  data_s=(string)arg_a[z.program_o.sql_cnt_ix[k]++];
}

if (""!=data1_s && w_data_set(data_s)!=0)
{
  goto error;
}

if (edit_c==','){
  goto in1_02;
}
// With fewer names than columns, the cursor skips the rest of the row: reading 3 columns with
// names A,B moves it on by one.
if (i1 < z.program_o.sql_column_cnt_ix[k])
{
  z.program_o.sql_cnt_ix[k]=
    z.program_o.sql_cnt_ix[k]+(z.program_o.sql_column_cnt_ix[k]-i1);
}
goto loop_ok;

// Reached by _FIRST or _NEXT on a slot that was never opened.
error_sql:

z.err_s="NG "+cmd_s+"{";

goto error;

set_ng:

z.err_s="SET{"+name_s+"=...} NG";

goto error;

// A command not allowed for this job type (program_c M, T or F).
incorrect:

if (z.program_c=='M')
{
  z.err_s="MENU JOB NG COMMAND["+cmd_s+"]";
}
else if (z.program_c=='T')
{
  z.err_s="TIME JOB NG COMMAND["+cmd_s+"]";
}
else
{
  z.err_s="FILE JOB NG COMMAND["+cmd_s+"]";
}

goto error;
    }

z.err_s="COMMAND["+cmd_s+"]";

goto error;

//////////////////////////////
in_out:

if (err!=0)
{
  // Failed database work traces db_error_s before the result is judged.
  z.trace(0,"db_error="+z.db_error_s);
}

// 0 continues as success and 9 is a hard error; any other value falls through to error_out as a
// soft failure.
result:

switch(err)
{
  case 0:
    goto loop_ok;

  case 9:
    goto error;
}

//////////////////////////////
error_out:

err=0;

// A soft failure continues with the next command when another '{' comes before the next ';', so
// that command acts as a fallback. At the end of a chain it becomes an error, with sw_err 5 when
// program_o.control_ix[C_ERROR] is 1 and 9 otherwise.
for (i=z.prog;i<z.prog_s.Length;i++)
{
  if (z.prog_s[i]==';') break;
  if (z.prog_s[i]=='{') goto loop;
}

if(z.program_o.control_ix[z.program_o.C_ERROR]==1)
{
  goto  error2;
}
else
{
  goto error;
}

table_name_space:

z.err_s="TABLE NAME SPACE FOUND ["+cmd_s+"{"+opt1_s+"}]";

goto error;

object_name_space:

z.err_s="OBJECT NAME SPACE FOUND ["+cmd_s+"{"+opt1_s+"}]";

goto error;

// Menu jobs may not run this command.
menu:

z.err_s="MENU NOT USE ("+cmd_s+"{})";

//////////////////////////////
error:

z.sw_err=9;
goto error3;

error2:

z.sw_err=5;

// Records the item name and, when there is no database error and not in CGI, the script text from
// the failing command onward.
error3:

z.err2_s="["+i_data_o.name_s+"]";
if (""==z.db_error_s && z.sw_cgi==0)
{
  z.err3_s=z.prog_s.Substring(prog_cmd);
}

// ERROR enters here with sw_err already 5, skipping the context texts.
err_end:

err=1;
goto finish;

// A normal end clears z.err_s.
end:

err=0;
z.err_s="";

// Every exit path resets the job permission to its default and real_test_s to test_s, so
// _JOB_PERMISSION and _REAL_TEST changes last only for this run.
finish:

z.program_o.job_permission_s=z.program_o.job_permission_default_s;
z.real_test_s=z.test_s;

if (i_kind_s=="?")
{
  z.receive_sw_s="";
}

  return err;

}//==section

//////////////////////////////////////////
////private...
//////////////////////////////////////////
  private int compute(int i_compute_cut)
  {
    // Runs COMPUTE and COMPUTE_CUT: target=a op b, or target op= b using the target's own value,
    // with op one of + - * /, and several assignments separated by ','. Types '+' and '-' use
    // decimal math with length2 places, either rounded by Decimal.Round (2.345 to 2 places gives
    // 2.34) or cut (3.3333 gives 3.33). Type F uses double, and any other type uses unrounded
    // decimal. Returns 0 on success, 9 for syntax or name errors, and 5 for bad numbers or a
    // failed store.
    string data1_s="";
    string data_s="";
    char ope_c;
    decimal i1=0;
    decimal i2=0;
    double x=0;
    double y=0;
    char ct='+';
    char c1_c=' ';
    int m=0;
    int compute_cut=i_compute_cut;

    if (edit_word(ref data1_s,"+-*=/")!=0)
    {
      return 9;
    }

    while (true)
    {
      if (set_name(ref w_data_o,ref w_kind_s,data1_s)!=0)
      {
        return 9;
      }
      i_compute_cut=compute_cut;

      while (true)
      {
        if (z.equal(w_data_o.type1_s,"+","-"))
        {
          ct=w_data_o.type1_s[0];
          m=w_data_o.length2;
        }
        else
        {
          m=0;
          i_compute_cut=-1;
          if ("F"==w_data_o.type1_s)
          {
            ct=w_data_o.type1_s[0];
          }
          else
          {
            ct='+';
          }
        }

        // '=' after the name means the first operand follows. An operator instead means the
        // target's own value is the first operand and '=' must follow, as in A+=5.
        if (edit_c=='=')
        {
          if (edit_word(ref data1_s,"+*-/")!=0)
          {
            return 9;
          }
          if (set_data(ref data1_s,ref c1_c,data1_s)!=0)
          {
            return 9;
          }
        }
        else
        {
          data1_s=w_data_o.data_s;
          if (edit_left("=")!=0)
          {
            return 9;
          }
        }
        ope_c=edit_c;

        if (ct=='F')
        {
          if (0!=z.to_double(ref x,data1_s,1))
          {
            return 5;
          }
        }
        else if (0!=z.to_decimal(ref i1,data1_s,ct,1))
        {
          return 5;
        }

        if (edit_word(ref data1_s,",}")!=0)
        {
          return 9;
        }
        if (set_data(ref data1_s,ref c1_c,data1_s)!=0)
        {
          return 9;
        }

        if (ct=='F')
        {
          if (0!=z.to_double(ref y,data1_s,1))
          {
            return 5;
          }

          if (ope_c == '+')
          {
            x=x+y;
          }
          else if(ope_c == '-')
          {
            x=x-y;
          }
          else if(ope_c == '*')
          {
            x=x*y;
          }
          else if(ope_c == '/')
          {
            x=x/y;
          }

          data_s=x.ToString();
        }
        else
        {
          if (0!=z.to_decimal(ref i2,data1_s,'-',1))
          {
            return 5;
          }

          if (ope_c == '+')
          {
            i1=i1+i2;
          }
          else if(ope_c == '-')
          {
            i1=i1-i2;
          }
          else if(ope_c == '*')
          {
            i1=i1*i2;
          }
          else if(ope_c == '/')
          {
            i1=i1/i2;
          }

          if (i_compute_cut==0)
          {
            i1=Decimal.Round(i1,m);
          }

          data_s=i1.ToString();

          // Cutting drops the digits past m decimals from the text form; with m 0 the point goes
          // too, so 10/3 gives "3".
          if (i_compute_cut==1)
          {
            int i;
            i=data_s.IndexOf('.');
            if (i!=-1 && i+m+1<data_s.Length)
            {
              if (0<m)
              {
                i=i+(m+1);
              }
              data_s=data_s.Substring(0,i);
            }
          }
        }

        if (0!=w_data_set(data_s))
        {
          return 5;
        }

        if (edit_c=='}')
        {
          return 0;
        }
        // Another assignment follows after ','; an empty name keeps the same target.
        if (0!=edit_word(ref data1_s,"+*-/="))
        {
          return 9;
        }
        if (""!=data1_s)
        {
          break;
        }
      }//===while
    }//===while
  }//=compute

  /// <summary>
  /// Reads one line from i_read_o, splits it with z.csv_in for that file, and stores successive
  /// columns in the names of the current option. Empty names skip a column, and missing columns
  /// give "". Returns 1 at end of file, 5 on a read or store failure, and 9 on a parse or name
  /// error.
  /// </summary>
  private int read(ic_read i_read_o)
  {
    string data1_s="";
    string data_s="";
    int i=0;
    ArrayList csv_a=new ArrayList();
    int m=0;

    i=i_read_o.read();
    if (i!=0)
    {
      if (1==i)
      {
        return 1;
      }
      return 5;
    }

    z.csv_in(csv_a,i_read_o.data_s,i_read_o.file_s);

    while (true)
    {
      if (edit_word(ref data1_s,",}")!=0)
      {
        return 9;
      }

      if (""!=data1_s)
      {
        if (set_name(ref w_data_o,ref w_kind_s,data1_s)!=0)
        {
          return 9;
        }

        if (m < csv_a.Count)
        {
          data_s=(string)csv_a[m];
        }
        else
        {
          data_s="";
        }

        if (0!=w_data_set(data_s))
        {
          return 5;
        }
      }
      if (edit_c!=',')
      {
        break;
      }
      m++;
    }
    return 0;
  }

  /// <summary>
  /// Merges input table opt2_s into output table opt1_s on the key columns in opt3_s, copying the
  /// columns in opt4_s. opt5_s is an extra condition on the output and opt6_s one on the input. Up
  /// to three statements run in order (cancel, update, insert), and the first error returns. The
  /// command name decides which statements run, and the variants ending in 2 also use cancelled
  /// input rows.
  /// </summary>
  private int replace()
  {
    string[] key_sx;
    string[] data_sx;
    string s;
    string s1;
    string s2="";
    string s3="";
    int err=0;

    if (""==opt1_s)
    {
      z.err_s="OUTPUT TABLE NAME IS NULL";
      return 1;
    }

    if (""==opt2_s)
    {
      z.err_s="INPUT TABLE NAME IS NULL";
      return 1;
    }

    if (""==opt3_s)
    {
      z.err_s="KEYS NAME IS NULL";
      return 1;
    }

    key_sx=opt3_s.Split(',');
    data_sx=opt4_s.Split(',');

    if (""!=opt5_s)
    {
      s2=" AND ("+opt5_s+")";
    }

    if (""!=opt6_s)
    {
      s3=" AND ("+opt6_s+")";
    }

    // The first statement runs for REPLACE_ALL, REPLACE_ALL2, REPLACE_PART and
    // REPLACE_PART_CANCEL. Live output rows are cancelled through z.z_update("CANCEL") when no
    // input row matches (for ALL, no live one) or when the matching input row is cancelled (PART,
    // PART_CANCEL). PART_CANCEL stops after it.
    if (!z.equal(cmd2_s,"REPLACE_PART2","REPLACE_PART_ADD",
      "REPLACE_PART_ADD2","REPLACE_PART_CHANGE","REPLACE_PART_CHANGE2"))
    {
      // The statement's shape depends on z.db_s: "M" updates alias O with a FROM clause, "P" names
      // the table without an alias, and any other value uses the table with alias O.
      s1="UPDATE "+(!("M"==z.db_s)?opt1_s+" ":"")+
         (!("P"==z.db_s)?"O ":"")+" SET "+
          z.z_update("CANCEL","")+
          (!("M"==z.db_s)?"":" FROM "+opt1_s+" O")+" WHERE"+
          (!z.equal(cmd2_s,"REPLACE_ALL","REPLACE_ALL2")?"":" NOT")+
          " EXISTS(SELECT "+key_sx[0]+" FROM "+opt2_s+" I";

      s=" WHERE ";
      foreach(var key_s in key_sx)
      {
        s1=s1+s+z.program_o.o_o_s+key_s+ "=I."+key_s;
        s=" AND ";
      }

      if (z.equal(cmd2_s,"REPLACE_PART","REPLACE_PART_CANCEL"))
      {
        s1=s1+" AND I.Z_CANCEL IS NOT NULL";
      }
      else if("REPLACE_ALL"==cmd2_s)
      {
        s1=s1+" AND I.Z_CANCEL IS NULL";
      }

      s1=s1+s3+")AND "+z.program_o.o_o_s+"Z_CANCEL IS NULL"+s2;

      if (0!=(err=z.sql_o.sql_usr(s1,usr_s))){return err;}

      if ("REPLACE_PART_CANCEL"==cmd2_s){return err;}
    }

    // Second statement: output rows matching an input row get the data columns and the z.z_update
    // change columns, but only where a column differs (nulls compared explicitly) or the output
    // row is cancelled. Without data columns, only cancelled rows are touched.
    s1="UPDATE "+(!("M"==z.db_s)?opt1_s+" ":"")+
       (!("P"==z.db_s)?"O ":"")+"SET ";

    if (z.equal(z.db_s,"M","P"))
    {
      s1=s1+z.z_update("ADD_CHANGE",z.program_o.o_o_s);
      if (""!=opt4_s.Trim())
      {
        foreach(var data_s in data_sx)
        {
          s1=s1+","+data_s+"=I."+data_s;
        }
      }
      s=" FROM "+(!("P"==z.db_s)?opt1_s+" O,":"")+opt2_s+" I WHERE ";
    }
    else
    {
      // Other databases use a row-value SET (columns)=(SELECT ... FROM input WHERE keys), with an
      // EXISTS clause limiting the rows.
      s1=s1+"("+z.z_update("ADD_CHANGE1",z.program_o.o_o_s);
      if (""!=opt4_s.Trim())
      {
        foreach(var data_s in data_sx)
        {
          s1=s1+","+data_s;
        }
      }

      s1=s1+")=(SELECT "+z.z_update("ADD_CHANGE2",z.program_o.o_o_s);
      if (""!=opt4_s.Trim())
      {
        foreach(var data_s in data_sx)
        {
          s1=s1+",I."+data_s;
        }
      }
      s=" FROM "+opt2_s+" I WHERE ";
      foreach(var key_s in key_sx)
      {
        s1=s1+s+z.program_o.o_o_s+key_s+"=I."+key_s;
        s=" AND ";
      }
      s=s3+") WHERE EXISTS(SELECT 'X' FROM "+opt2_s+" I WHERE ";
    }

    foreach(var key_s in key_sx)
    {
      s1=s1+s+z.program_o.o_o_s+key_s+ "=I."+key_s;
      s=" AND ";
    }

    if (""!=opt4_s.Trim())
    {
      s=" AND(";
      foreach(var data_s in data_sx)
      {
        s1=s1+s+z.program_o.o_o_s+data_s+"<>I."+data_s+
          " OR "+z.program_o.o_o_s+data_s+" IS NULL AND I."+data_s+" IS NOT NULL OR "+
          z.program_o.o_o_s+data_s+" IS NOT NULL AND I."+data_s+" IS NULL";
        s=" OR ";
      }
      s1=s1+" OR "+z.program_o.o_o_s+"Z_CANCEL IS NOT NULL)";
    }
    else
    {
      s1=s1+" AND "+z.program_o.o_o_s+"Z_CANCEL IS NOT NULL";
    }

    // Variants not ending in 2 take only live input rows.
    if (!cmd2_s.EndsWith("2"))
    {
      s1=s1+" AND I.Z_CANCEL IS NULL";
    }

    s1=s1+s3+(!z.equal(z.db_s,"M","P")?")":"")+s2;

    // PART_CHANGE updates only live output rows and PART_ADD only cancelled ones. Both CHANGE
    // variants, and PART_CANCEL, stop after this statement.
    if (z.equal(cmd2_s,"REPLACE_PART_CHANGE","REPLACE_PART_CHANGE2"))
    {
      s1=s1+" AND "+z.program_o.o_o_s+"Z_CANCEL IS NULL";
    }
    else if (z.equal(cmd2_s,"REPLACE_PART_ADD","REPLACE_PART_ADD2"))
    {
      s1=s1+" AND "+z.program_o.o_o_s+"Z_CANCEL IS NOT NULL";
    }

    if (0!=(err=z.sql_o.sql_usr(s1,usr_s))){return err;}

    if (z.equal(cmd2_s,"REPLACE_PART_CHANGE",
      "REPLACE_PART_CHANGE2","REPLACE_PART_CANCEL"))
    {
      return err;
    }

    // Third statement: input rows with no output row of the same keys are inserted, with the z
    // insert columns first.
    s1="INSERT INTO "+opt1_s+"("+z.z_insert_name()+","+opt3_s+
      (""==opt4_s?"":","+opt4_s)+")SELECT "+z.z_insert_value()+","+opt3_s+
      (""==opt4_s?"":","+opt4_s)+" FROM "+opt2_s+" I WHERE NOT EXISTS(SELECT "+key_sx[0]+" FROM "+opt1_s;
    s=(!("P"==z.db_s)?" O":"")+" WHERE ";
    foreach(var key_s in key_sx)
    {
      s1=s1+s+z.program_o.o_o_s+key_s+"=I."+key_s;
      s=" AND ";
    }

    s1=s1+")";
    if (!cmd2_s.EndsWith("2"))
    {
      s1=s1+"AND I.Z_CANCEL IS NULL";
    }
    s1=s1+s3;

    return z.sql_o.sql_usr(s1,usr_s);
  }//==replace

  /// <summary>
  /// Stores i_s into w_data_o, the item chosen by the last set_name, traces the result, and returns
  /// the code from ic_data.set; a 9 returns before any display. Kinds other than WORK and KEEP are
  /// redisplayed, SET items outside a SET context also keep a saved copy, and KEEP items go to
  /// program_o.set_keep under their name without the '!'.
  /// </summary>
  private int w_data_set(string i_s)
  {
    int err=0;

    err=w_data_o.set(i_s,z);

    z.trace(0,w_data_o.name_s+"=\""+
      (w_data_o.data_s).Replace("\"","\"\"")+"\"");

    if (err == 9)
    {
      return err;
    }

    if ("WORK"!=w_kind_s && "KEEP"!=w_kind_s)
    {
      z.program_o.display(2,w_data_o,w_kind_s);
    }

    if ("SET"==w_kind_s && "SET"!=z.program_o.now_kind_s)
    {
      w_data_o.data_save_s=w_data_o.data_s;
    }

    if ("KEEP"==w_kind_s)
    {
      z.program_o.set_keep(w_data_o.name_s.Substring(1),i_s);
    }

    return err;
  }

  /// <summary>
  /// Empties the OUTPUT buffer sql0_a and resets its counts.
  /// </summary>
  private int output_clear()
  {

    z.program_o.output_record_cnt=0;
    z.program_o.output_column_cnt=0;
    z.program_o.sql0_a.Clear();
    return 0;
  }

  /// <summary>
  /// Appends one row: each comma-separated expression of the current option is resolved and added
  /// to sql0_a. output_column_cnt counts this row's fields, and output_record_cnt counts rows since
  /// the last OUTPUT_CLEAR.
  /// </summary>
  private int output()
  {
    string name1_s="";
    string data1_s="";
    char c1_c=' ';

    z.program_o.output_column_cnt=0;
    while (true)
    {
      if (0!=edit_word(ref name1_s,",}")){return 9;}

      if (set_data(ref data1_s,ref c1_c,name1_s)!=0){return 9;}

      z.program_o.sql0_a.Add(data1_s);
      z.program_o.output_column_cnt++;
      if (edit_c!=',') break;
    }
    z.program_o.output_record_cnt++;
    return 0;

  }

  /// <summary>
  /// Writes one CSV line of the resolved option values. z.csv_out formats each field for the file
  /// and leaves in work2_s the text placed before the next field. Returns 9 on a parse error and 5
  /// when the write fails.
  /// </summary>
  private int write(ic_write i_write_o)
  {
    string name1_s="";
    string data1_s="";
    string work_s="";
    string data2_s="";
    string work2_s="";
    char c1_c=' ';

    while (true)
    {
      if (0!=edit_word(ref name1_s,",}")){return 9;}

      if (set_data(ref data1_s,ref c1_c,name1_s)!=0){return 9;}

      data2_s=data2_s+work_s+z.csv_out(ref work2_s,data1_s,i_write_o.file_s);

      work_s=work2_s;

      if (edit_c!=',') break;
    }
    if (i_write_o.write(data2_s)!=0){return 5;}
    return 0;
  }

  /// <summary>
  /// Message that IF_TABLE leaves when the table exists; db_error_s is set to db_o.found_s.
  /// </summary>
  private void table_found(string i_s)
  {
    z.err_s="TABLE FOUND ["+i_s+"]";
    z.db_error_s=z.db_o.found_s;
  }

  /// <summary>
  /// Inserts one row into i_table_s with the z insert columns plus the named items' values
  /// converted through z.sql_data. A name that find_name can't resolve returns 9 before any SQL
  /// runs.
  /// </summary>
  public int insert (string i_table_s , string i_datas_s)
  {

    string[] datas_sx;
    string sql_s="";
    int i;
    ic_data data_o=new ic_data();
    string meta_s="";
    sql_s="INSERT INTO "+i_table_s+"("+z.z_insert_name();

    datas_sx=i_datas_s.Split(',');
    for(i =0 ; i <datas_sx.Length ; i++)
    {
      sql_s=sql_s+","+z.dot_string(datas_sx[i]);
    }

    sql_s=sql_s+")VALUES("+z.z_insert_value();
    for(i =0 ; i <datas_sx.Length ; i++)
    {
      if (z.program_o.find_name(ref data_o,ref meta_s,datas_sx[i])!=0)
      {
        return 9;
      }
      sql_s=sql_s+","+z.sql_data(data_o,"");
    }
    sql_s=sql_s+")";
    return z.sql_o.sql_usr(sql_s,usr_s);
  }

}//==class
