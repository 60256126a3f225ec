/*
 * Runs SQL text through one driver object picked by z.db_s on the first call. Each call logs in as
 * a user name built from the system, a REAL or TEST part, a user and a permission. On top of that
 * call the class builds table, index, object and GRANT/REVOKE statements. define_table splits a
 * dotted table name into the shared table_* fields, and the DDL, index and grant methods read
 * those fields afterwards, so it has to run first for the table in hand. get_table,
 * get_dictionary, get_index and get_permission store query results as flat lists in table_a and
 * index_a, which create_table, set_table and set_dictionary2 walk in fixed-width rows addressed by
 * the ZZZZ_ offsets, and set_table and set_dictionary turn that metadata into named ic_data
 * entries in the caller's list, while the grant methods gather role names into user_s with
 * grant_user and send each list through grant.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Linq;

/// <summary>
/// Int results here are 0 for success. This class itself returns 1 when get_table or get_dictionary
/// finds no rows or select_etc's query fails, 5 for bad definitions, index failures and a missing
/// driver, and 9 for empty SQL text. Other codes are passed up from the driver.
/// </summary>
public class ic_sql
{
   //
   //変数宣言
   //
   private sql   sql_d ;
   /// <summary>
   /// sql_d (declared just above) and close_d are bound to the sql and close methods of the single
   /// driver object that sql() creates, and are null before that.
   /// </summary>
   private close close_d ;
   /// <summary>
   /// 0 means no driver exists yet: the next sql() tries to build one and sql_time() reads the
   /// local clock. sql() sets it to 1 once z.db_s is non-empty. sql_close() stores its caller's
   /// i_sw, so closing with 0 makes the next sql() build a fresh driver.
   /// </summary>
   private int sw_sql = 0 ;

   /// <summary>
   /// Only the field matching z.db_s (M, P, O or I) is assigned, by sql().
   /// </summary>
   private ic_sql_m sql_m_o ;
   private ic_sql_p sql_p_o ;
   private ic_sql_o sql_o_o ;
   private ic_sql_i sql_i_o ;

   /// <summary>
   /// Type names that take a length in parentheses in define() and a length field in create().
   /// define() tests the name after mapping it to z.db_o's spelling, so a spelling missing from
   /// this list produces a column with no length. Only DECIMAL adds a second, scale value.
   /// </summary>
   private string[] char_decimal_sx = new string[] {"CHAR","DECIMAL","VARCHAR","VARCHAR2","NCHAR","NVARCHAR","NVARCHAR2"} ;

   /// <summary>
   /// define_table resets these four and refills them from the dotted name. table_top_s is the
   /// upper-cased part up to and including the last dot. table_top_sys_s is either that same prefix
   /// or the prefix rewritten to its MAST_ZZZZ or DBO_ZZZZ schema, where get_table and get_index
   /// find the COLUMN_VIEW and INDEX_VIEW.
   /// </summary>
   public string table_top_s = String.Empty ;
   public string table_top_sys_s = String.Empty ;
   public string table_top_real_s = String.Empty ;
   /// <summary>
   /// Part of the name before its second-to-last dot, set only when that dot is past position 0;
   /// use_on and use_off issue USE statements only when it is non-empty and z.db_s is M.
   /// </summary>
   public string table_use_s = String.Empty ;
   /// <summary>
   /// Stays REAL until the first define_table, which sets it to z.real_test_s or to the REAL/TEST
   /// part read from the name's prefix; grant_user adds REAL-side roles when it is TEST.
   /// </summary>
   public string table_real_test_s = "REAL" ;
   /// <summary>
   /// MAST or WORK as define_table derives it; WORK skips the permission-table grants in grant_all
   /// and changes the privileges grant_usr_sel gives.
   /// </summary>
   public string table_mast_work_s = String.Empty ;
   /// <summary>
   /// Last part of the name, upper-cased only when the name contained a dot; create_index and
   /// drop_index build index names from it.
   /// </summary>
   public string table_name_s = String.Empty ;
   /// <summary>
   /// First four characters of table_name_s, or ZZZZ for names of three characters or fewer, unless
   /// define_table reads it from the prefix; it is part of the COLUMN_VIEW and INDEX_VIEW names.
   /// </summary>
   public string table_permission_s = String.Empty ;
   /// <summary>
   /// The last two dotted parts, upper-cased, when the name has at least two dots; grant puts this
   /// name in the statement when z.db_s is M.
   /// </summary>
   public string user_table_name_s = String.Empty ;
   // values of the next call's {0}, {1} .. markers (new SQL takes its values as parameters)
   public ArrayList parameter_a = new ArrayList() ;
   public string usr_s = String.Empty ;
   /// <summary>
   /// Comma-separated role list that grant_user2 appends to; callers clear it before building each
   /// list and pass it to grant as the grantee.
   /// </summary>
   public string user_s = String.Empty ;
   /// <summary>
   /// Permission group of the current table, compared by grant_user2 against each role's
   /// permission; ZZZZ turns off grant_user2's permission-role names.
   /// </summary>
   public string permission_s = String.Empty ;
   /// <summary>
   /// GRANT or REVOKE for the current grant run; grant_usr_sel reads it to pick privileges and to
   /// decide whether LNK roles are included.
   /// </summary>
   public string grant_revoke_s = String.Empty ;
   /// <summary>
   /// err_s and db_error_s hold the last failing grant's error texts. grant copies them from z, and
   /// a grant method copies them back to z when it returns nonzero.
   /// </summary>
   public string err_s = String.Empty ;
   public string db_error_s = String.Empty ;
   /// <summary>
   /// Object keyword (FUNCTION, PROCEDURE, TRIGER or empty) that grant puts before the object name
   /// when z.db_s is I.
   /// </summary>
   public string grant_object_s = String.Empty ;
   /// <summary>
   /// login_id_s and real_s hold the login of the last sql() call that named a user. A call with an
   /// empty user, as sql_same makes, reuses them. real_s also picks which stored password sql()
   /// decodes.
   /// </summary>
   public string login_id_s = String.Empty ;
   public string real_s = String.Empty ;

   /// <summary>
   /// Rows from the last get_table, get_dictionary or get_permission, stored one value after
   /// another. A row has 23 values after get_table with i_sw 2 and after get_dictionary, 7 with
   /// i_sw 1, and 2 with i_sw 0 or from get_permission. Each of these calls replaces the list only
   /// after its query succeeds.
   /// </summary>
   public ArrayList table_a  = new ArrayList() ;
   /// <summary>
   /// Index rows from get_index, three values each: ZZZZ_IX, ZZZZ_NO and ZZZZ_DATA_NAME. They are
   /// ordered by index then position, so each index's columns are adjacent.
   /// </summary>
   private ArrayList index_a = new ArrayList() ;
   /// <summary>
   /// Default result list of the wrapper overloads, and queries made through those wrappers put
   /// their results here. sql_time, create_index and drop_index read its Count or first value right
   /// after their own query.
   /// </summary>
   public ArrayList sql_a  = new ArrayList() ;
   /// <summary>
   /// Filled by define() with z.type of each column's expanded type; create_table(table,public,usr)
   /// clears it before building its statement.
   /// </summary>
   public ArrayList types_a = new ArrayList() ;

   private ic_z z ;

   /// <summary>
   /// Offsets of each value inside one table_a row, in the column order that get_table with i_sw 2
   /// and get_dictionary select; the 7-value rows from get_table with i_sw 1 use offsets 0 to 6
   /// only.
   /// </summary>
   public readonly int ZZZZ_DATA_NAME = 0 ;
   public readonly int ZZZZ_DEFAULT_TYPE = 1 ;
   public readonly int ZZZZ_DEFAULT_LENGTH1 = 2 ;
   public readonly int ZZZZ_DEFAULT_LENGTH2 = 3 ;
   public readonly int ZZZZ_DEFAULT = 4 ;
   public readonly int ZZZZ_NULL = 5 ;
   public readonly int ZZZZ_NO = 6 ;
   public readonly int ZZZZ_TYPE1 = 7 ;
   public readonly int ZZZZ_TYPE2 = 8 ;
   public readonly int ZZZZ_LENGTH1 = 9 ;
   public readonly int ZZZZ_LENGTH2 = 10 ;
   public readonly int ZZZZ_TITLE = 11 ;
   public readonly int ZZZZ_MESSAGE = 12 ;
   public readonly int ZZZZ_CHECK = 13 ;
   public readonly int ZZZZ_CHECK61 = 14 ;
   public readonly int ZZZZ_CHECK62 = 15 ;
   public readonly int ZZZZ_CHECK63 = 16 ;
   public readonly int ZZZZ_CHECK64 = 17 ;
   public readonly int ZZZZ_CHECK65 = 18 ;
   public readonly int ZZZZ_CHECK66 = 19 ;
   public readonly int ZZZZ_DICTIONARY_TYPE = 20 ;
   public readonly int ZZZZ_DICTIONARY_LENGTH1 = 21 ;
   public readonly int ZZZZ_DICTIONARY_LENGTH2 = 22 ;

	//
	//関数一覧
	//

	//
	//  public 
	//
   public ic_sql(ic_z i_z) {
      // Only stores i_z; no driver is built until the first sql() call.
      z = i_z ;
   }
   /// <summary>
   /// Logs in as I_&lt;system&gt;_REAL_DBO_ZZZZ, the permission being the literal ZZZZ. The
   /// dictionary, column-view and permission lookups go through this, with results in sql_a unless
   /// a list is passed.
   /// </summary>
   public int sql_dbo_zzzz(string i_sql_s) {
      return sql(sql_a,"SQL","REAL","DBO","ZZZZ",i_sql_s,String.Empty,String.Empty,String.Empty) ; 
   }
   public int sql_dbo_zzzz(ArrayList i_a,string i_sql_s) {
      return sql(i_a,"SQL","REAL","DBO","ZZZZ",i_sql_s,String.Empty,String.Empty,String.Empty) ; 
   }
   /// <summary>
   /// Same as sql_dbo_zzzz with the REAL/TEST part taken from z.test_s, so with TEST the login
   /// becomes I_&lt;system&gt;_TEST_DBO_ZZZZ.
   /// </summary>
   public int sql_dbo_zzzz_real_test(string i_sql_s) {
      return sql(sql_a,"SQL",z.test_s,"DBO","ZZZZ",i_sql_s,String.Empty,String.Empty,String.Empty) ; 
   }
   /// <summary>
   /// Runs as i_usr_s in z.real_test_s with the default permission. For LOGIN it runs as the
   /// program's login id (z.db_o.admin_s when that id is empty) with no REAL/TEST part.
   /// </summary>
   public int sql_usr(string i_sql_s,string i_usr_s) {
      return sql_usr(sql_a,i_sql_s,i_usr_s) ; 
   }
   public int sql_usr(ArrayList i_a,string i_sql_s,string i_usr_s) {
      if ("LOGIN" == i_usr_s) {
         return sql(i_a,"SQL",String.Empty,String.Empty==z.program_o.login_id_s?z.db_o.admin_s:z.program_o.login_id_s,String.Empty,i_sql_s,String.Empty,String.Empty,z.program_o.login_password_s) ; 
      }
      else {
         return sql(i_a,"SQL",z.real_test_s,i_usr_s,String.Empty,i_sql_s,String.Empty,String.Empty,String.Empty) ; 
      }
   }
   /// <summary>
   /// Passes an empty user, so sql() keeps login_id_s and real_s from the previous call and runs
   /// again under that same login.
   /// </summary>
   public int sql_same(string i_sql_s) {
      return sql(sql_a,"SQL",z.real_test_s,String.Empty,String.Empty,i_sql_s,String.Empty,String.Empty,String.Empty) ; 
   }
   /// <summary>
   /// Behaves as sql_usr(i_a,...), with the user given before the SQL text.
   /// </summary>
   public int sql(ArrayList i_a,string i_usr_s,string i_sql_s) {
      if ("LOGIN" == i_usr_s) {
         return sql(i_a,"SQL",String.Empty,String.Empty==z.program_o.login_id_s?z.db_o.admin_s:z.program_o.login_id_s,String.Empty,i_sql_s,String.Empty,String.Empty,z.program_o.login_password_s) ; 
      }
      else {
         return sql(i_a,"SQL",z.real_test_s,i_usr_s,String.Empty,i_sql_s,String.Empty,String.Empty,String.Empty) ; 
      }
   }
   /// <summary>
   /// As sql(i_a,i_usr_s,i_sql_s), except that a non-empty i_test_s replaces z.real_test_s as the
   /// REAL/TEST part.
   /// </summary>
   public int sql_sel(ArrayList i_a,string i_usr_s,string i_test_s,string i_sql_s) {
      if ("LOGIN" == i_usr_s) {
         return sql(i_a,"SQL",String.Empty,String.Empty==z.program_o.login_id_s?z.db_o.admin_s:z.program_o.login_id_s,String.Empty,i_sql_s,String.Empty,String.Empty,z.program_o.login_password_s) ; 
      }
      else {
         return sql(i_a,"SQL",String.Empty==i_test_s?z.real_test_s:i_test_s,i_usr_s,String.Empty,i_sql_s,String.Empty,String.Empty,String.Empty) ; 
      }
   }
   /// <summary>
   /// Argument order differs from the three-argument overload: SQL text second, then the REAL/TEST
   /// part, then the user.
   /// </summary>
   public int sql(ArrayList i_a,string i_sql_s,string i_real_test_s,string i_usr_s) {
      return sql(i_a,"SQL",i_real_test_s,i_usr_s,String.Empty,i_sql_s,String.Empty,String.Empty,String.Empty) ; 
   }
   /// <summary>
   /// Every overload ends here. The login is settled first, then empty SQL text is rejected, then
   /// the driver is created on first use, and the call goes to sql_d with the decoded password.
   /// Results go into a_o. The return is 9 for empty SQL, 5 when no driver can be built, otherwise
   /// the driver's code.
   /// </summary>
   public int sql(ArrayList a_o,string i_option_s,
                  string i_real_s,string i_usr_s,string i_permission_s,string i_sql_s,
                  string i_file_s,string i_add_s,string i_encoding_s) {
      // LOGIN (SQL_FILE and SQL_FILE2 pass it here) is the user's own login id, or the
      // administrator when none is set, with no real/test part.
      if ("LOGIN" == i_usr_s) {
         i_real_s = String.Empty ;
         i_usr_s  = String.Empty==z.program_o.login_id_s?z.db_o.admin_s:z.program_o.login_id_s ;
      }
      // With a user named, the login is rebuilt; without one, login_id_s and real_s keep the
      // previous call's values. Example: system ABC, real TEST, user INP, no permission given and
      // z.sql_permission() giving SALE produce I_ABC_TEST_INP_SALE.
      if (String.Empty != i_usr_s) {
         if (String.Empty == i_real_s) {
            login_id_s = i_usr_s ;
            real_s     = String.Empty ;
         }
         else {
            login_id_s = "I_"+z.system_s+"_"+i_real_s+"_"+i_usr_s+"_"+(String.Empty==i_permission_s?z.sql_permission():i_permission_s);
            real_s     = i_real_s ;
         }
      }

      z.trace(0,"sql("+login_id_s+"):"+i_sql_s) ;
      // Only options that begin with SQL, in any case, require SQL text; other options reach the
      // driver with an empty i_sql_s.
      if (String.Empty == i_sql_s && i_option_s.ToUpper().StartsWith("SQL")) {
         z.err_s = "SQL IS NULL" ;
         return(9) ;
      }
      z.set_password(ref i_sql_s) ;
      try {
         // Construction is tried only while sw_sql is 0, so one driver serves all later calls
         // until sql_close resets the flag.
         if (sw_sql == 0) {
            if (String.Empty != z.db_s) {
               // sw_sql is set before construction; a driver constructor that throws resets it, so a
               // later call tries again.
               sw_sql = 1 ;
            }
            if ("M" == z.db_s) {
               sql_m_o = new ic_sql_m(z) ;
               sql_d = new sql(sql_m_o.sql);
               close_d = new close(sql_m_o.close);
            }
            else if ("O" == z.db_s) {
               sql_o_o = new ic_sql_o(z) ;
               sql_d = new sql(sql_o_o.sql);
               close_d = new close(sql_o_o.close);
            }
            else if ("I" == z.db_s) {
               sql_i_o = new ic_sql_i(z) ;
               sql_d = new sql(sql_i_o.sql);
               close_d = new close(sql_i_o.close);
            }
            else if ("P" == z.db_s) {
               sql_p_o = new ic_sql_p(z) ;
               sql_d = new sql(sql_p_o.sql);
               close_d = new close(sql_p_o.close);
            }
         }
      }
      catch (Exception e) {
         sw_sql = 0 ;
         z.err_s = e.Message ;
         return(5) ;
      }
      // Reached when z.db_s is empty, since sw_sql is then never set.
      if (sw_sql == 0) {
         z.err_s = "SQL NG(RDBMS NOT READY)" ;
         return(5) ;
      }
      // With no real/test part (a LOGIN login) the password is the user's login_password_s.
      // Otherwise the stored REAL or TEST password is decoded under the key "_PASSWORD_REAL" or
      // "_PASSWORD_TEST".
      return sql_d(a_o,i_option_s,login_id_s,
                   String.Empty==real_s?z.program_o.login_password_s
                                :ic_password.pwddb(real_s=="REAL"?z.password_real_s:z.password_test_s,"_PASSWORD_"+real_s,z,"OUT"), 
                   i_sql_s,i_file_s,i_add_s,i_encoding_s);
   }
   /// <summary>
   /// Date part of sql_time: its first 8 characters, which also works on the 16-character fallback.
   /// </summary>
   public string sql_date() {
      return sql_time().Substring(0,8) ;
   }
   public string sql_time() {
      // Before any driver exists the local clock is used, through z.datetime with format 0.
      if (sw_sql == 0) {
         return z.datetime(DateTime.Now,0) ;
      }
      else {
         // Queries the database clock with sql_same, so it runs under the last login and
         // overwrites sql_a. The first value is used only when the call returns 0 and that value
         // has at least 8 characters.
         if (sql_same("SELECT "+z.db_o.date_select_s+" "+z.db_o.from_dual_s) == 0 && 0 < sql_a.Count && 8 <= ((string)sql_a[0]).Length) {
            return (string)sql_a[0] ;
         }
      }
      // Sixteen question marks when the database query fails or returns too short a value.
      return "????????????????" ;
   }
   /// <summary>
   /// Builds CREATE TABLE from comma-separated definitions, key columns first, and runs it as
   /// i_usr_s. The key columns then become index 0, which create_index turns into the primary key.
   /// Example: i_key_s CODE,C,10 and i_data_s AMT,D,9,2 give columns CODE CHAR(10) and AMT
   /// DECIMAL(9,2), followed by ALTER TABLE ... PRIMARY KEY(CODE).
   /// </summary>
   public int create_table(string i_table_s,string i_key_s,string i_data_s,string i_public_s,string i_usr_s,string cmd2_s) {
      int    icx = 0 ;
      string key_s = String.Empty ;
      // define_table sets table_name_s, which create_index uses for the index name and the private
      // create_table uses in its error texts.
      define_table(i_table_s,i_usr_s) ;
      string c1_s = "CREATE TABLE "+i_table_s+"(" ;
      string c2_s ;
      // CREATE_TABLE2 leaves out the z.z_create() text, so the first column needs no leading
      // comma. c2_s is shared by both passes below and becomes a comma after the first column.
      if ("CREATE_TABLE2" == cmd2_s) {
         c2_s = String.Empty ;
      }
      else {
         c1_s = c1_s+z.z_create();
         c2_s = ",";
      }
      if (i_key_s != String.Empty) {
         if ((icx = create_table(ref c1_s,ref key_s,i_key_s.Split(','),"K",i_usr_s,ref c2_s)) != 0) {
            return icx ;
         }
      }
      if (i_data_s != String.Empty) {
         if ((icx = create_table(ref c1_s,ref key_s,i_data_s.Split(','),String.Empty,i_usr_s,ref c2_s)) != 0) {
            return icx ;
         }
      }
      c1_s = c1_s+")" ;
      if ((icx = sql_usr(c1_s,i_usr_s)) != 0) {
         return icx ;
      }
      // Only the key pass fills key_s; a failing CREATE TABLE returns before any index is tried.
      if (key_s != String.Empty) {
         return create_index(i_table_s,"0",key_s,"UNIQUE",i_usr_s) ;
      }
      return icx ;
   }
   /// <summary>
   /// Consumes i_sx as groups of name, type and lengths, appending one column definition per group
   /// to o_sql_s with sep_s before it. For key groups (i_k_s non-empty) it also adds the name to
   /// o_keys_s. A group holds 4 tokens for DECIMAL, 3 for the character types and 2 otherwise.
   /// Returns 5 with z.err_s set on the first bad group.
   /// </summary>
   private int create_table(ref string o_sql_s,ref string o_keys_s,string[] i_sx,string i_k_s,string i_usr_s,ref string sep_s) {
      int    icx;
      int type_count = 0 ;
      int a = 0 ;
      int tmp_int = 0 ;
      string tmp_s = String.Empty ;
      for (icx=0 ; icx<i_sx.Length ; icx=icx+type_count) {
         ArrayList sub_a = new ArrayList();
         string length1_s = String.Empty ;
         string length2_s = String.Empty ;
         if (String.Empty != i_k_s) {
            o_keys_s = o_keys_s+(String.Empty==o_keys_s?String.Empty:",")+i_sx[icx].Trim();
         }
         // The type token goes through type(), so D counts as DECIMAL and C or an empty token as
         // CHAR, while V and N take z.db_o's spellings. A missing token past the end leaves tmp_s
         // empty.
         tmp_s = icx+1 >= i_sx.Length ? String.Empty : type(i_sx[icx+1].Trim());
         if ("DECIMAL" == tmp_s) {
            type_count = 4 ;
         }
         else if (z.equal(tmp_s,"CHAR","VARCHAR","VARCHAR2","NCHAR","NVARCHAR","NVARCHAR2")) {
            type_count = 3 ;
         }
         else {
            type_count = 2 ;
            // A * type takes type and lengths from the system-language dictionary entry for the
            // column name. Example: AMT,* looks up AMT's default type and lengths and consumes
            // just those two tokens.
            if ("*" == tmp_s) {
               string sql_s = "SELECT ZZZZ_DEFAULT_TYPE,ZZZZ_DEFAULT_LENGTH1,ZZZZ_DEFAULT_LENGTH2 FROM "+m_real_dbo_zzzz()+"_I_DICTIONARY_TABLE WHERE ZZZZ_DATA_NAME='"+i_sx[icx].Trim().Replace("'","''")+"' AND ZZZZ_LANG='"+z.lang_system_s+"' AND Z_CANCEL IS NULL" ;
               a = sql_dbo_zzzz(sub_a,sql_s);
               // Exactly one row of three values must come back; no row or several rows is an
               // error.
               if (a != 0 || sub_a.Count != 3) {
                  z.err_s = "DICTIONARY("+i_sx[icx]+") not found" ;
                  return 5 ;
               }
               tmp_s      = (string)sub_a[0] ;
               length1_s  = (string)sub_a[1] ;
               length2_s = (string)sub_a[2] ;
               o_sql_s = o_sql_s+sep_s+define(ref sub_a,i_sx[icx].Trim(),tmp_s,length1_s,length2_s,"*","*");
               sep_s = "," ;
               continue ;
            }
            else {
               // A type token that z.to_int accepts (returns 0 for) is read as a length: the
               // column becomes z.db_o.sql_nchar_s of that length. Example: NAME,20 gives a column
               // of length 20 in two tokens.
               if (z.to_int(ref tmp_int,tmp_s,'0') == 0) {
                  tmp_s    = z.db_o.sql_nchar_s ;
                  length1_s = icx+1 >= i_sx.Length ? "0" : i_sx[icx+1].Trim() ;
               }
            }
         }
         // A group cut short by the end of the list fails, for example a trailing AMT,D,9 without
         // its scale.
         if (icx+type_count > i_sx.Length) {
            z.err_s = "table("+table_name_s+") define count miss" ;
            return 5 ;
         }
         if (String.Empty == i_sx[icx].Trim()) {
            z.err_s = "define("+table_name_s+")["+icx+"]data name is null" ;
            return 5 ;
         }
         // The third token must pass z.to_int with the '0' option and the fourth with '+'; the
         // error texts call these not digit or zero and not digit.
         if (2 < type_count) {
            if (z.to_int(ref tmp_int,i_sx[icx+2].Trim(),'0') != 0) {
               z.err_s = "define("+table_name_s+")["+icx+"]not digit or zero("+i_sx[icx+2].Trim()+")" ;
               return 5 ;
            }
            length1_s = i_sx[icx+2].Trim() ;
         }
         if (3 < type_count) {
            if (z.to_int(ref tmp_int,i_sx[icx+3].Trim(),'+') != 0) {
               z.err_s = "define("+table_name_s+")["+icx+"]not digit("+i_sx[icx+3].Trim()+")" ;
               return 5 ;
            }
            length2_s = i_sx[icx+3].Trim() ;
         }
         // Passing * as both default and null flag makes define() add a type-based default and NOT
         // NULL, with no default for Z_CHANGE or Z_CANCEL.
         o_sql_s = o_sql_s+sep_s+define(ref sub_a,i_sx[icx].Trim(),tmp_s,length1_s,length2_s,"*","*");
         sep_s = "," ;
      }
      return 0 ;
   }
   /// <summary>
   /// Recreates a table from the metadata already in table_a and index_a, so get_table(name,1,usr)
   /// must run first for the same table to leave the 7-value rows and index rows this walks. Each
   /// row's stored default and null flag go to define(), then the indexes are created group by
   /// group.
   /// </summary>
   public int create_table(string i_table_s,string i_public_s,string i_usr_s) {
      string key_name_s = String.Empty ; 
      string key_s = String.Empty ;
      string unique_s = String.Empty ;
      define_table(i_table_s,i_usr_s) ;
      string c2_s = String.Empty ;
      string sql_s = "CREATE TABLE "+i_table_s+"(" ;
      types_a.Clear() ;
      int a = 0 ;
      int icx ;
      for ( ; a<table_a.Count ; a=a+7) {
         if (String.Empty != (string)table_a[a+ZZZZ_DEFAULT]) {
            key_s = key_s+(String.Empty==key_s?String.Empty:",")+(string)table_a[a];
         }
         sql_s = sql_s+c2_s+define(ref types_a,(string)table_a[a+ZZZZ_DATA_NAME],(string)table_a[a+ZZZZ_DEFAULT_TYPE],(string)table_a[a+ZZZZ_DEFAULT_LENGTH1],(string)table_a[a+ZZZZ_DEFAULT_LENGTH2],(string)table_a[a+ZZZZ_DEFAULT],(string)table_a[a+ZZZZ_NULL]);
         c2_s = "," ;
      }
      sql_s = sql_s+")" ;
      if ((icx = sql_usr(sql_s,i_usr_s)) != 0) {
         return icx;
      }
      key_s = String.Empty ;
      // Index rows arrive grouped by ZZZZ_IX, and a group goes to create_index when the next row
      // starts a new index or the rows end. Example: rows (0,0,CODE),(1,0,NAME),(1,1,DT) make
      // index 0 on CODE the primary key, then index 1 on NAME,DT, which is UNIQUE because its
      // first row has ZZZZ_NO 0.
      for (a=0 ; ; a=a+3) {
         if (a >= index_a.Count || (a<index_a.Count && key_name_s != (string)index_a[a])) {
            // Any index failure stops the method with 5; the table itself stays created.
            if (String.Empty != key_s && 0 != create_index(i_table_s,key_name_s,key_s,unique_s,i_usr_s)) {
               return 5 ;
            }
            if (a >= index_a.Count) {
               break ;
            }
            key_name_s = (string)index_a[a] ;
            // Uniqueness comes from the group's first row only; later rows just add their column.
            unique_s = "0"==(string)index_a[a+1] ? "UNIQUE":String.Empty ;
            key_s = (string)index_a[a+2] ;
         }
         else {
            key_s = key_s+","+(string)index_a[a+2] ;
         }
      }
      return icx ;
   }
   /// <summary>
   /// Reads the table's index columns from the INDEX_VIEW under table_top_sys_s into index_a. It
   /// goes through link_set, so a four-part prefix becomes an OPENQUERY. define_table must have run
   /// first.
   /// </summary>
   private int get_index(string i_usr_s) {
      string sql_s = link_set("SELECT ZZZZ_IX,ZZZZ_NO,ZZZZ_DATA_NAME FROM",
                              table_top_sys_s+"ZZZZ_SYS_"+table_mast_work_s+"_"+table_permission_s+"_INDEX_VIEW",
                              "XX",
                              "WHERE ZZZZ_NAME='"+table_name_s.Replace("'","''")+"'")+" ORDER BY ZZZZ_IX,ZZZZ_NO" ;
      return sql(index_a,"SQL",z.real_test_s,i_usr_s,String.Empty,sql_s,String.Empty,String.Empty,String.Empty);
   }
   /// <summary>
   /// Joins a SELECT from its four pieces; for z.db_s M with a four-part object name the query runs
   /// through OPENQUERY on the first part, with quotes doubled. Example: SELECT X FROM,
   /// SRV.DB.DBO.T, XX and WHERE A='1' give SELECT * FROM OPENQUERY(SRV,'SELECT X FROM DB.DBO.T XX
   /// WHERE A=''1''') AS XX. An empty second part drops its dot.
   /// </summary>
   public string link_set(string i_2_s,string i_3_s,string i_4_s,string i_5_s) {
      string[] part_sx = i_3_s.Split('.') ;
      if ("M" == z.db_s && part_sx.Length == 4) {
         return "SELECT * FROM OPENQUERY("+part_sx[0]+",'"+
                (i_2_s+" "+part_sx[1]+(String.Empty==part_sx[1]?String.Empty:".")+part_sx[2]+"."+part_sx[3]+" "+i_4_s+" "+i_5_s).Replace("'","''")+
                "') "+(String.Empty==i_4_s?String.Empty:"AS ")+i_4_s ;
      }
      else {
         return i_2_s+" "+i_3_s+" "+i_4_s+" "+i_5_s;
      }
   }
   /// <summary>
   /// Loads the column rows for i_s into table_a, where i_sw 0, 1 or 2 gives 2, 7 or 23 values per
   /// row. Any non-zero i_sw also fills index_a, which create_table(table,public,usr) needs.
   /// </summary>
   public int get_table(string i_s,int i_sw,string i_usr_s) {
      int icx = 0 ;
      define_table(i_s,i_usr_s) ;
      if ((icx = get_table(i_sw,i_usr_s)) != 0) {
         return icx ;
      }
      if (i_sw != 0) {
         icx = get_index(i_usr_s) ;
      }
      return icx ;
   }
   /// <summary>
   /// Fetches one dictionary entry as a single 23-value row shaped like get_table's i_sw 2 rows, so
   /// set_dictionary2 can read it at offset 0.
   /// </summary>
   private int get_dictionary(string i_s) {
      int icx;
      ArrayList sql_a = new ArrayList() ;
      // The default column is '(0)' for numeric types, the database's date value for date types,
      // and the text ' ' (quotes included) otherwise. The null flag is 1 only for Z_CANCEL and
      // Z_CHANGE, and ZZZZ_NO is a single space. Title and message come from the user's language
      // through T1 when it differs from the system language.
      string sql_s = "SELECT T.ZZZZ_DATA_NAME,T.ZZZZ_DEFAULT_TYPE,T.ZZZZ_DEFAULT_LENGTH1,T.ZZZZ_DEFAULT_LENGTH2"
                    +",CASE WHEN T.ZZZZ_DEFAULT_TYPE IN('INT','DECIMAL','FLOAT') THEN '(0)'"
                    +" WHEN T.ZZZZ_DEFAULT_TYPE IN('DATETIME','DATE','TIMESTAMP') THEN '"+z.db_o.date_value_s+"'"
                    +" ELSE ''' ''' END"
                    +",CASE WHEN T.ZZZZ_DATA_NAME IN('Z_CANCEL','Z_CHANGE') THEN '1' ELSE '0' END,' '"
                    +",T.ZZZZ_TYPE1,T.ZZZZ_TYPE2,T.ZZZZ_LENGTH1,T.ZZZZ_LENGTH2"
                    +",T"+(z.lang_s==z.lang_system_s?String.Empty:"1")+".ZZZZ_TITLE,T"+(z.lang_s==z.lang_system_s?String.Empty:"1")+".ZZZZ_MESSAGE"
                    +",T.ZZZZ_CHECK,T.ZZZZ_CHECK61,T.ZZZZ_CHECK62,T.ZZZZ_CHECK63,T.ZZZZ_CHECK64,T.ZZZZ_CHECK65,T.ZZZZ_CHECK66"
                    +",T.ZZZZ_DEFAULT_TYPE,T.ZZZZ_DEFAULT_LENGTH1,T.ZZZZ_DEFAULT_LENGTH2"
                    +" FROM  "+m_real_dbo_zzzz()+"_I_DICTIONARY_TABLE T"
                    +(z.lang_s==z.lang_system_s?String.Empty:" LEFT JOIN "+m_real_dbo_zzzz()+"_I_DICTIONARY_TABLE T1 ON T1.ZZZZ_LANG='"+z.lang_s+"' AND T1.ZZZZ_DATA_NAME=T.ZZZZ_DATA_NAME AND T1.Z_CANCEL IS NULL")
                    +" WHERE T.ZZZZ_LANG='"+z.lang_system_s+"' AND T.ZZZZ_DATA_NAME='"+i_s.Replace("'","''")+"' AND T.Z_CANCEL IS NULL" ;
      if ((icx = sql_dbo_zzzz(sql_a,sql_s)) != 0) {
         return icx ;
      }
      // Zero rows, judged by z.db_record_cnt, returns 1 with the not-found text in z.db_error_s
      // and leaves table_a unchanged.
      if (z.db_record_cnt == 0) {
         z.db_error_s = z.db_o.not_found_s ;
         z.err_s = "dictionary ("+i_s+") not found" ;
         return 1 ;
      }
      table_a = sql_a ;
      return 0 ;
   }
   /// <summary>
   /// Builds one query over the table's COLUMN_VIEW, ordered by ZZZZ_SEQ. i_sw 1 adds lengths,
   /// default, null flag and ZZZZ_NO from a LEFT JOIN limited to index 0, so only columns of that
   /// index get a position. i_sw 2 adds the dictionary columns as well.
   /// </summary>
   private int get_table(int i_sw,string i_usr_s) {
      int icx ;
      ArrayList sql_a = new ArrayList() ;
      int sw_openquery = 0 ;
      string[] part_sx = table_top_sys_s.Split('.') ;
      string sql_s ;
      string top_sys_s = table_top_sys_s ;
      // A four-part prefix (server.database.schema.) marks a remote table: the server part is
      // dropped from the names and the whole query is wrapped in OPENQUERY below.
      if ("M" == z.db_s && part_sx.Length == 4) {
         sw_openquery = 1 ;
         top_sys_s = part_sx[1]+(String.Empty==part_sx[1]?String.Empty:".")+part_sx[2]+"." ;
      }
      // For z.db_s P with non-zero i_sw, a column whose LENGTH1 is not above 0 takes both lengths
      // from the dictionary, or 0 without an entry. That is why the dictionary join is added for P
      // at every i_sw.
      sql_s = "SELECT C.ZZZZ_DATA_NAME,C.ZZZZ_DEFAULT_TYPE"
              +(i_sw != 0
                 ?("P" == z.db_s
                     ?",CASE WHEN C.ZZZZ_DEFAULT_LENGTH1>0 THEN C.ZZZZ_DEFAULT_LENGTH1 ELSE COALESCE(T.ZZZZ_DEFAULT_LENGTH1,0) END"
                     +",CASE WHEN C.ZZZZ_DEFAULT_LENGTH1>0 THEN C.ZZZZ_DEFAULT_LENGTH2 ELSE COALESCE(T.ZZZZ_DEFAULT_LENGTH2,0) END"
                     :",C.ZZZZ_DEFAULT_LENGTH1,C.ZZZZ_DEFAULT_LENGTH2")
                   +",C.ZZZZ_DEFAULT,C.ZZZZ_NULL,I.ZZZZ_NO"
                 :String.Empty)
              +(i_sw == 2
                 ?",T.ZZZZ_TYPE1,T.ZZZZ_TYPE2,T.ZZZZ_LENGTH1,T.ZZZZ_LENGTH2"
                   +",T"+(z.lang_s==z.lang_system_s?String.Empty:"1")+".ZZZZ_TITLE,T"+(z.lang_s==z.lang_system_s?String.Empty:"1")+".ZZZZ_MESSAGE"
                   +",T.ZZZZ_CHECK,T.ZZZZ_CHECK61,T.ZZZZ_CHECK62,T.ZZZZ_CHECK63,T.ZZZZ_CHECK64,T.ZZZZ_CHECK65,T.ZZZZ_CHECK66"
                   +",T.ZZZZ_DEFAULT_TYPE,T.ZZZZ_DEFAULT_LENGTH1,T.ZZZZ_DEFAULT_LENGTH2"
                 :String.Empty)
              +" FROM "+top_sys_s+"ZZZZ_SYS_"+table_mast_work_s+"_"+table_permission_s+"_COLUMN_VIEW  C"
              +(i_sw != 0 ? " LEFT JOIN "+top_sys_s+"ZZZZ_SYS_"+table_mast_work_s+"_"+table_permission_s+"_INDEX_VIEW I ON C.ZZZZ_NAME=I.ZZZZ_NAME AND I.ZZZZ_IX='0' AND C.ZZZZ_DATA_NAME=I.ZZZZ_DATA_NAME" : String.Empty)
              +(i_sw == 2 || "P" == z.db_s
                 ? " LEFT JOIN "+m_real_dbo_zzzz()+"_I_DICTIONARY_TABLE T ON T.ZZZZ_LANG='"+z.lang_system_s+"' AND T.ZZZZ_DATA_NAME=C.ZZZZ_DATA_NAME AND T.Z_CANCEL IS NULL"
                   +(z.lang_s==z.lang_system_s
                      ?String.Empty
                      :" LEFT JOIN "+m_real_dbo_zzzz()+"_I_DICTIONARY_TABLE T1 ON T1.ZZZZ_LANG='"+z.lang_s+"' AND T1.ZZZZ_DATA_NAME=C.ZZZZ_DATA_NAME AND T1.Z_CANCEL IS NULL")
                : String.Empty)
              +" WHERE C.ZZZZ_NAME='"+table_name_s.Replace("'","''")+"' ORDER BY C.ZZZZ_SEQ" ;
      if (sw_openquery == 1) {
         sql_s = "SELECT * FROM OPENQUERY("+part_sx[0]+",'"+sql_s.Replace("'","''")+"')" ;
      }
      
      if ((icx = sql_dbo_zzzz(sql_a,sql_s)) != 0) {
         return icx ;
      }
      if (z.db_record_cnt == 0) {
         z.db_error_s = z.db_o.not_found_s ;
         z.err_s = "table ("+table_name_s+") not found" ;
         return 1 ;
      }
      table_a = sql_a ;
      return 0 ;
   }
   /// <summary>
   /// Loads the table's permission rows as (ZZZZ_PERMISSION, ZZZZ_USER) pairs into table_a,
   /// replacing any column rows there; zero rows still count as success.
   /// </summary>
   private int get_permission() {
      int icx ;
      ArrayList sql_a = new ArrayList() ;
      string sql_s = "SELECT ZZZZ_PERMISSION,ZZZZ_USER FROM "+m_real_dbo_zzzz()+"_I_PERMISSION_TABLE WHERE "
                    +"ZZZZ_NAME='"+table_name_s.Replace("'","''")+"' AND Z_CANCEL IS NULL ORDER BY 1" ;
      if ((icx = sql_dbo_zzzz(sql_a,sql_s)) != 0) {
         return icx ;
      }
      table_a = sql_a;
      return 0 ;
   }
   /// <summary>
   /// Updates the first ic_data in i_a whose name_s equals i_name_s, or appends a new one, so
   /// running set_table again into the same list overwrites its entries instead of duplicating
   /// them. An update stores a single space for an empty i_type1_s; a new entry receives i_type1_s
   /// unchanged.
   /// </summary>
   private void set_table_add(ArrayList i_a,string i_name_s,string i_data_s,string i_type1_s) {
      int icx = 0 ;
      for ( ; i_a.Count>icx ; icx++) {
         if (i_name_s == ((ic_data)i_a[icx]).name_s) {
            ((ic_data)i_a[icx]).data_s = i_data_s ;
            ((ic_data)i_a[icx]).type1_s = String.Empty==i_type1_s?" ":i_type1_s ;
            return ;
         }
      }
      i_a.Add(new ic_data(i_name_s,i_data_s,i_type1_s,z)) ;
   }
   /// <summary>
   /// Turns the 23-value row at offset i of table_a into entries named i_name_s+tag+&amp;+column
   /// name: raw values, list or check queries, create strings and display formats. It edits the row
   /// in place (caps lengths, normalises TYPE1, blanks single spaces), and the entries written
   /// later read the edited values. Always returns 0.
   /// </summary>
   public int set_dictionary2(ArrayList i_a,int i,string i_name_s) {
      int    icx ;
      int length_int1 = 0 ;
      int length_int2 = 0 ;
      int default_length_int2 = 0 ;
      int default_length_int1 = 0 ;
      // One tag per row offset, in ZZZZ_ order; the tag for offset 0 is spelled NANE and its entry
      // holds the column name.
      string[] tag_sx = {"NANE","TABLE_TYPE","TABLE_LENGTH1","TABLE_LENGTH2",
                         "DEFAULT","NULL","NO","TYPE1","TYPE2","LENGTH1","LENGTH2",
                         "TITLE","MESSAGE",
                         "CHECK","CHECK61","CHECK62","CHECK63","CHECK64","CHECK65",
                         "CHECK66","DICTIONARY_TYPE","DICTIONARY_LENGTH1","DICTIONARY_LENGTH2"} ;
      string check1_s ;
      string select_s      = String.Empty ;
      string section_s   = String.Empty ;
      string va_s ;
      string key1_s ;
      // CHECK1 and CHECK2 rows join CHECK61 to CHECK66 into a free query text. Otherwise, a
      // non-empty CHECK61 naming a table other than z.program_o.table_s produces a SELECT DISTINCT
      // on CHECK62 from that table. The names are compared after dropping any text up to the last
      // '?'.
      if (z.equal((string)table_a[i+ZZZZ_CHECK],"CHECK1","CHECK2")) {         // DESCRIPTION
         //--------------------
         // ZZZZ_CHECK="CHEKK1 any" OR "CHECK2 any"
         //--------------------
         select_s = (string)table_a[i+ZZZZ_CHECK61]
                    + " "+(string)table_a[i+ZZZZ_CHECK62]
                    + " "+(string)table_a[i+ZZZZ_CHECK63]
                    + " "+(string)table_a[i+ZZZZ_CHECK64]
                    + " "+(string)table_a[i+ZZZZ_CHECK65]
                    + " "+(string)table_a[i+ZZZZ_CHECK66] ;
      }
      else if (z.program_o.table_s != (string)table_a[i+ZZZZ_CHECK61] &&
               String.Empty != (string)table_a[i+ZZZZ_CHECK61] &&
               z.program_o.table_s.Substring(z.program_o.table_s.LastIndexOf('?')+1) != 
                    ((string)table_a[i+ZZZZ_CHECK61]).Substring(((string)table_a[i+ZZZZ_CHECK61]).LastIndexOf('?')+1)) {
         //--------------------------------------------
         //LISTBOX1OR2
         //--------------------------------------------
        va_s = "SELECT DISTINCT "+(string)table_a[i+ZZZZ_CHECK62] ;
         // LISTBOX2 kinds and SECTION2 also select CHECK63 and take their condition from CHECK64
         // to CHECK66; LISTBOX1 and SECTION1 take it from CHECK63 to CHECK66.
         if (((string)table_a[i+ZZZZ_CHECK]).StartsWith("LISTBOX2") ||
             "SECTION2" == (string)table_a[i+ZZZZ_CHECK]) {
            //----------------------
            // LISTBOX2 OR SECTION2
            //----------------------
            key1_s    = (string)table_a[i+ZZZZ_CHECK64]
                        + " "+(string)table_a[i+ZZZZ_CHECK65]
                        + " "+(string)table_a[i+ZZZZ_CHECK66] ;
            va_s = va_s+","+(string)table_a[i+ZZZZ_CHECK63] ;
         }
         else if (z.equal((string)table_a[i+ZZZZ_CHECK],"LISTBOX1","SECTION1")) {
            //--------------
            // LISTBOX1 OR SECTION1
            //--------------
            key1_s = (string)table_a[i+ZZZZ_CHECK63]
                     + " "+(string)table_a[i+ZZZZ_CHECK64]
                     + " "+(string)table_a[i+ZZZZ_CHECK65]
                     + " "+(string)table_a[i+ZZZZ_CHECK66] ;
         }
         else {
            key1_s = String.Empty ;
         }
         // The condition is added only if it is not blank. Example: LISTBOX2 with CHECK61 T_CODE,
         // CHECK62 CD, CHECK63 NM and CHECK64 KIND='A' gives SELECT DISTINCT CD,NM FROM T_CODE
         // WHERE Z_CANCEL IS NULL  AND (KIND='A'  ) ORDER BY 1.
         va_s = va_s
                +" FROM "+(string)table_a[i+ZZZZ_CHECK61]
                +" WHERE Z_CANCEL IS NULL "
                +(String.Empty==key1_s.Trim()?String.Empty:" AND ("+key1_s+")") ;
         
         // List kinds become select_s, with ORDER BY 2 for LISTBOX22 and ORDER BY 1 otherwise. All
         // other kinds become section_s, filtered on CHECK62 equal to the ?_DATA? marker.
         if ("LISTBOX1" == (string)table_a[i+ZZZZ_CHECK] ||
             ((string)table_a[i+ZZZZ_CHECK]).StartsWith("LISTBOX2")) {
            //--------------
            // LISTBOX1 OR 2
            //--------------
            select_s = va_s+" ORDER BY "+("LISTBOX22"!=(string)table_a[i+ZZZZ_CHECK]?"1":"2") ;
         }
         else {
            //--------------
            // SECTION1 OR 2
            //--------------
            section_s = va_s+" AND "+(string)table_a[i+ZZZZ_CHECK62]+"='?_DATA?'" ;
         }
      }
      //
      // VALUE 0<DEFAULT,1<ORIGINAL
      // 
      z.to_int(ref length_int1,(string)table_a[i+ZZZZ_LENGTH1],'+') ;
      z.to_int(ref default_length_int1,(string)table_a[i+ZZZZ_DEFAULT_LENGTH1],'+') ;
      // A FLOAT length is replaced only when it is 0. Other types are also capped at the column's
      // default length. Example: LENGTH1 30 with DEFAULT_LENGTH1 20 becomes 20, while LENGTH1 12
      // stays 12.
      if (z.equal((string)table_a[i+ZZZZ_DEFAULT_TYPE],"FLOAT")) {
         // FLOAT
         if (length_int1 == 0) {
            length_int1 = default_length_int1 ;
         }
      }
      else {
         // DECIMAL,CHAR.DATETIME
         if (length_int1 > default_length_int1 || length_int1 == 0) {
            length_int1 = default_length_int1 ;
         }
      }
      //
      // STANDARD,DEFAULT DIGIT/DATE CHANGE TO STANDARD
      //
      switch ((string)table_a[i+ZZZZ_DEFAULT_TYPE]) {
      // TYPE1 is forced to match the column's real type. Date types get E; INT and DECIMAL keep +
      // and turn anything else into -; FLOAT gets F. On other types a numeric TYPE1 (+, - or F)
      // becomes 9 and E becomes T.
      case "DATETIME":
      case "DATE":
      case "TIMESTAMP":
         table_a[i+ZZZZ_TYPE1] = "E" ;
         break ;
      case "INT":
         if ("+" != (string)table_a[i+ZZZZ_TYPE1]) {
            table_a[i+ZZZZ_TYPE1] = "-" ;
         }
         // INT has no scale, so LENGTH2 becomes 0.
         table_a[i+ZZZZ_LENGTH2] = "0" ;
         break ;
      case "DECIMAL":
         if ("+" != (string)table_a[i+ZZZZ_TYPE1]) {
            table_a[i+ZZZZ_TYPE1] = "-" ;
         }
         z.to_int(ref default_length_int2,(string)table_a[i+ZZZZ_DEFAULT_LENGTH2],'+') ;
         z.to_int(ref length_int2,(string)table_a[i+ZZZZ_LENGTH2],'+') ;
         // The scale follows the same cap as the length and is written back only when capped:
         // LENGTH2 4 with DEFAULT_LENGTH2 2 becomes 2.
         if (length_int2 > default_length_int2 || length_int2 == 0) {
            length_int2 = default_length_int2 ;
            table_a[i+ZZZZ_LENGTH2] = String.Empty+length_int2 ;
         }
         break ;
      case "FLOAT":
         table_a[i+ZZZZ_TYPE1] = "F" ;
         table_a[i+ZZZZ_LENGTH2] = "0" ;
         break ;
      default:
         switch (((string)table_a[i+ZZZZ_TYPE1])) {
         case "+":
         case "-":
         case "F":
            table_a[i+ZZZZ_TYPE1] = "9" ;
            break ;
         case "E":
            table_a[i+ZZZZ_TYPE1] = "T" ;
            break ;
         default:
            break ;
         }
         break ;
      }
      // The capped length is written back here, after the switch, for every type.
      table_a[i+ZZZZ_LENGTH1] = String.Empty+length_int1 ;
      // Blanks single-space values before storing them, so later reads of MESSAGE, TITLE or NO in
      // this row see empty strings.
      for (icx=0 ; icx<23 ; icx++) {
         if (" " == (string)table_a[i+icx]) {
            table_a[i+icx] = String.Empty ;
         }
         // Names use the column name at offset 0, for example &TITLE&AMT from set_dictionary or
         // T.TITLE&AMT from set_table with name T.
         set_table_add(i_a,i_name_s+tag_sx[icx]+"&"+(string)table_a[i],(string)table_a[i+icx],String.Empty) ;
      }
      //
      // FILE CREATE KEY,CREATE
      //
      va_s = create((string)table_a[i+ZZZZ_DEFAULT_TYPE],(string)table_a[i+ZZZZ_DEFAULT_LENGTH1],(string)table_a[i+ZZZZ_DEFAULT_LENGTH2]) ;
      // C, C2 and C3 give the column with its create definition, the definition without the name,
      // and the type written out with its length, and for a D type also its scale.
      set_table_add(i_a,i_name_s+"C&"+(string)table_a[i+ZZZZ_DATA_NAME],(string)table_a[i+ZZZZ_DATA_NAME]+","+va_s.Substring(1),String.Empty);
      set_table_add(i_a,i_name_s+"C2&"+(string)table_a[i+ZZZZ_DATA_NAME],va_s.Substring(1),String.Empty);
      set_table_add(i_a,i_name_s+"C3&"+(string)table_a[i+ZZZZ_DATA_NAME],(string)table_a[i+ZZZZ_DEFAULT_TYPE]+(('C'!=((string)table_a[i+ZZZZ_DEFAULT_TYPE])[0]&&'N'!=((string)table_a[i+ZZZZ_DEFAULT_TYPE])[0]&&'V'!=((string)table_a[i+ZZZZ_DEFAULT_TYPE])[0]&&'D'!=((string)table_a[i+ZZZZ_DEFAULT_TYPE])[0])?String.Empty:"("+(string)table_a[i+ZZZZ_DEFAULT_LENGTH1]+('D'!=((string)table_a[i+ZZZZ_DEFAULT_TYPE])[0]?String.Empty:","+(string)table_a[i+ZZZZ_DEFAULT_LENGTH2])+")"),String.Empty);
      //
      // FILE CHECK1,CHECK2,SECTION
      //
      if ("CHECK1" == (string)table_a[i+ZZZZ_CHECK]) {
         check1_s = select_s.Trim();
      }
      else {
         check1_s = String.Empty ;
      }
      // A CHECK1 column keeps its query only in the CHECK1 entry. CHECK2 and the list kinds keep
      // theirs in the CHECK2 entry, so one of the two entries is always empty.
      if (z.equal((string)table_a[i+ZZZZ_CHECK],"CHECK2","LISTBOX1") ||  
          ((string)table_a[i+ZZZZ_CHECK]).StartsWith("LISTBOX2")) {
         select_s = select_s.Trim();
      }
      else {
         select_s = String.Empty ;
      }
      set_table_add(i_a,i_name_s+"CHECK1&"+(string)table_a[i+ZZZZ_DATA_NAME],check1_s,String.Empty) ;
      set_table_add(i_a,i_name_s+"CHECK2&"+(string)table_a[i+ZZZZ_DATA_NAME],select_s,String.Empty) ;
      set_table_add(i_a,i_name_s+"SECTION&"+(string)table_a[i+ZZZZ_DATA_NAME],section_s,String.Empty) ;
      //
      // FILE DATA
      //
      va_s = (string)table_a[i+ZZZZ_LENGTH1]+","+(string)table_a[i+ZZZZ_LENGTH2]
                                             +","+(string)table_a[i+ZZZZ_TYPE1]
                                             +","+(string)table_a[i+ZZZZ_TYPE2];
      // DATA packs the format, both queries, the message and the title. Example: AMT with LENGTH1
      // 9, LENGTH2 2, TYPE1 -, empty TYPE2, no queries, message M and title Amount gives
      // AMT{9,2,-,}{}{}{M}Amount. DATA2 is the same without the leading name.
      set_table_add(i_a,i_name_s+"DATA&"+(string)table_a[i+ZZZZ_DATA_NAME],
                    (string)table_a[i+ZZZZ_DATA_NAME]
                    +"{"+va_s
                    +"}{"+check1_s+"}{"+select_s+"}{"+(string)table_a[i+ZZZZ_MESSAGE]+"}"+(string)table_a[i+ZZZZ_TITLE],
                    String.Empty);
      set_table_add(i_a,i_name_s+"DATA2&"+(string)table_a[i+ZZZZ_DATA_NAME],
                    "{"+va_s
                    +"}{"+check1_s+"}{"+select_s+"}{"+(string)table_a[i+ZZZZ_MESSAGE]+"}"+(string)table_a[i+ZZZZ_TITLE],
                    String.Empty);
      // SET2 (named with two ampersands) is SET without the length. For AMT above it gives
      // AMT{,2,-}Amount, and a date-type column gives {,,}. A TYPE2 of L or K is appended as ,L or
      // ,K.
      set_table_add(i_a,i_name_s+"SET2&&"+(string)table_a[i+ZZZZ_DATA_NAME],
                    (string)table_a[i+ZZZZ_DATA_NAME]
                    +"{"+(z.equal((string)table_a[i+ZZZZ_TYPE1],"T","E","D")
                          // DATETYPE
                          ?",,"
                          // DIGIT
                          :(","+(z.equal((string)table_a[i+ZZZZ_TYPE1],"+","-")
                                 ?(string)table_a[i+ZZZZ_LENGTH2]
                                 :String.Empty)+","+(z.equal((string)table_a[i+ZZZZ_TYPE1],"+","-","F","!")
                                                     ?(string)table_a[i+ZZZZ_TYPE1]
                                                     :String.Empty)))
                    +(z.equal((string)table_a[i+ZZZZ_TYPE2],"L","K")
                      ?","+(string)table_a[i+ZZZZ_TYPE2]
                      :String.Empty)
                    +"}"+(string)table_a[i+ZZZZ_TITLE],
                    String.Empty);
      // SET gives length, scale and kind: 8 for date kinds, and a length of 1 widened to 2.
      // Example: AMT{9,2,-}Amount, or CODE{2,,}Title for a one-character column with TYPE1 9. The
      // scale appears only for + or -, and TYPE1 only for +, -, F or !.
      set_table_add(i_a,i_name_s+"SET&"+(string)table_a[i+ZZZZ_DATA_NAME],
                    (string)table_a[i+ZZZZ_DATA_NAME]
                    +"{"+(z.equal((string)table_a[i+ZZZZ_TYPE1],"T","E","D")
                          // DATETYPE
                          ?"8,,"
                          // DIGIT
                          :((("1"==(string)table_a[i+ZZZZ_LENGTH1])?"2"
                                                                    :((string)table_a[i+ZZZZ_LENGTH1]))+","
                            +(z.equal((string)table_a[i+ZZZZ_TYPE1],"+","-")
                              ?(string)table_a[i+ZZZZ_LENGTH2]
                              :String.Empty)+","+(z.equal((string)table_a[i+ZZZZ_TYPE1],"+","-","F","!")
                                                  ?(string)table_a[i+ZZZZ_TYPE1]
                                                  :String.Empty)))
                    +(z.equal((string)table_a[i+ZZZZ_TYPE2],"L","K")
                      ?","+(string)table_a[i+ZZZZ_TYPE2]
                      :String.Empty)
                    +"}"+(string)table_a[i+ZZZZ_TITLE],
                    String.Empty);
      // DEFINE is the bare LENGTH1,LENGTH2,TYPE1,TYPE2 string, e.g. 9,2,-, for AMT.
      set_table_add(i_a,i_name_s+"DEFINE&"+(string)table_a[i+ZZZZ_DATA_NAME],va_s,String.Empty);
      return 0 ;
   }
   /// <summary>
   /// Adds dictionary entries, prefixed &amp;, for each comma-separated name. It stops at the first
   /// name get_dictionary cannot load and returns that code, keeping the entries already added.
   /// </summary>
   public int set_dictionary(ArrayList i_a,string i_s) {
      int icx = 0 ;
      int icy ;
      string[] name_sx = i_s.Split(',');
      for (icy=0 ; icy<name_sx.Length ; icy++) {
         if ((icx = get_dictionary(name_sx[icy])) != 0) {
            return icx ;
         }
         // Offset 0 is used because get_dictionary has just replaced table_a with this name's row.
         set_dictionary2(i_a,0,"&") ;
      }
      return 0 ;
   }
   /// <summary>
   /// Loads a table's 23-value column rows and its index rows. It then writes into i_a, prefixed by
   /// i_name_s, per-column entries through set_dictionary2, table-wide lists, index slots 0 to 9
   /// and counts. Returns the first failing load's code, otherwise 0.
   /// </summary>
   public int set_table(ArrayList i_a,string i_name_s,string i_s,string i_usr_s) {
      int icx ;
      int icy ;
      int icz = 0 ;
      int key_c = 0 ;
      int data_c = 0 ;
      int index_c = 0 ;
      int index_x = 0 ;
      string unique_s        = String.Empty ;
      string all_s           = String.Empty ;
      string data_s          = String.Empty ;
      string key_s           = String.Empty ;
      string work_s          = String.Empty ;
      string work_data_s     = String.Empty ;
      string work_key_s      = String.Empty ;
      string key_create_s    = String.Empty ;
      string data_create_s   = String.Empty ;
      string data_create_s_s = String.Empty ;
      string index_s         = String.Empty ;
      string wk2_s           = String.Empty ;
      string all_type_s = String.Empty ;
      string kind_s ;
      string key_mark_s ;
      string type_s ;
      // An empty name gives the & prefix that set_dictionary also uses; otherwise entries read
      // like ORD.KEY.
      if (i_name_s == String.Empty) {
         i_name_s = "&" ;
      }
      else {
         i_name_s = i_name_s + "." ;
      }
      define_table(i_s,i_usr_s) ;
      // The 23-value rows and the index rows come from two separate queries, and both fill shared
      // fields this method reads below.
      if ((icx = get_table(2,i_usr_s)) != 0) {
         return icx ;
      }
      if ((icx = get_index(i_usr_s)) != 0) {
         return icx ;
      }
      // TABLE holds the name exactly as given.
      set_table_add(i_a,i_name_s+"TABLE",i_s,String.Empty);
      icy=0 ;
      for (icx=1 ; table_a.Count>icy ; icx++,icy=icy+23) {
         // Columns whose names start with Z_ get no entries and are not counted, so ALL_ and WORK_
         // numbering covers the other columns only.
         if (((string)table_a[icy]).StartsWith("Z_")) {
            continue ;
         }
         icz++ ;
         all_s = all_s+(all_s==String.Empty?String.Empty:",")+(string)table_a[icy] ;
         // ALL_TYPE is computed from the row before set_dictionary2 edits it.
         all_type_s = type((string)table_a[icy+ZZZZ_DEFAULT_TYPE],
                                       (string)table_a[icy+ZZZZ_DEFAULT_LENGTH1],
                                       (string)table_a[icy+ZZZZ_DEFAULT_LENGTH2]) ;
         type_s = type((string)table_a[icy+ZZZZ_DEFAULT_TYPE]) ;
         // Work names encode the kind in one letter: the scale for DECIMAL, 0 for INT, E for dates,
         // F for FLOAT, X otherwise. Example: AMT as DECIMAL(9,2) gives "W2.AMT".
         wk2_s = "W"+("DECIMAL"==type_s?(string)table_a[icy+ZZZZ_DEFAULT_LENGTH2] : "INT"==type_s?"0":z.equal(type_s,"DATETIME","DATE","TIMESTAMP")?"E":"FLOAT"==type_s?"F":"X")+"."+(string)table_a[icy] ;
         work_s = work_s+(work_s==String.Empty?String.Empty:",")+wk2_s ;
         data_create_s = create((string)table_a[icy+ZZZZ_DEFAULT_TYPE],(string)table_a[icy+ZZZZ_DEFAULT_LENGTH1],(string)table_a[icy+ZZZZ_DEFAULT_LENGTH2]) ;
         // A column with a ZZZZ_NO, which get_table gives only to columns of index 0, is a key.
         // Keys and data columns are numbered separately: with key CODE and data NAME, AMT the
         // entries are KEY_1 CODE, DATA_1 NAME and DATA_2 AMT, while ALL_1 to ALL_3 follow column
         // order.
         if (String.Empty != (string)table_a[icy+ZZZZ_NO]) {
            index_c = key_c = key_c+1 ;
            key_create_s = key_create_s+(key_create_s==String.Empty?String.Empty:",")
                           +(string)table_a[icy]+data_create_s ;
            kind_s           = "KEY_" ;
            key_mark_s             = "K" ;
            key_s = key_s+(key_s==String.Empty?String.Empty:",")+(string)table_a[icy] ;
            work_key_s = work_key_s+(work_key_s==String.Empty?String.Empty:",")+wk2_s ;
         }
         else {
            index_c = data_c = data_c+1 ;
            kind_s           = "DATA_" ;
            key_mark_s             = String.Empty ;
            data_s = data_s+(data_s==String.Empty?String.Empty:",")+(string)table_a[icy] ;
            data_create_s_s = data_create_s_s+(data_create_s_s==String.Empty?String.Empty:",")+(string)table_a[icy]+data_create_s;
            work_data_s = work_data_s+(work_data_s==String.Empty?String.Empty:",")+wk2_s ;
         }
         // set_dictionary2 caps LENGTH1 and LENGTH2 and blanks single spaces in this row in place;
         // the C3 entry below reads the default lengths afterwards.
         set_dictionary2(i_a,icy,i_name_s) ;
         set_table_add(i_a,i_name_s+"KEY&"+(string)table_a[icy],key_mark_s,String.Empty);
         set_table_add(i_a,i_name_s+"ALL_"+icz,(string)table_a[icy],String.Empty) ;
         set_table_add(i_a,i_name_s+"WORK_"+icz,wk2_s,String.Empty) ;
         set_table_add(i_a,i_name_s+kind_s+index_c,(string)table_a[icy],String.Empty);
         set_table_add(i_a,i_name_s+kind_s+"KEY_"+index_c,key_mark_s,String.Empty);
         set_table_add(i_a,i_name_s+kind_s+"CREATE_"+index_c,(string)table_a[icy]+data_create_s,String.Empty);
         set_table_add(i_a,i_name_s+"ALL_TYPE_"+icz,all_type_s,String.Empty) ;
         set_table_add(i_a,i_name_s+"C&"+(string)table_a[icy],(string)table_a[icy]+","+data_create_s.Substring(1),String.Empty);
         set_table_add(i_a,i_name_s+"C2&"+(string)table_a[icy],data_create_s.Substring(1),String.Empty);
         set_table_add(i_a,i_name_s+"C3&"+(string)table_a[icy],type_s
                        +(('C'!=type_s[0]&&'N'!=type_s[0]&&'V'!=type_s[0]&&'D'!=type_s[0])?String.Empty:"("+(string)table_a[icy+ZZZZ_DEFAULT_LENGTH1]
                           +('D'!=type_s[0]?String.Empty:","+(string)table_a[icy+ZZZZ_DEFAULT_LENGTH2])+")"),String.Empty);
      }
      // Comma lists over the non-Z_ columns. KEY_CREATE and DATA_CREATE hold each name followed by
      // its create() string, e.g. CODE,CHAR,10.
      set_table_add(i_a,i_name_s+"ALL",all_s,String.Empty);
      set_table_add(i_a,i_name_s+"WORK",work_s,String.Empty) ;
      set_table_add(i_a,i_name_s+"WORK_DATA",work_data_s,String.Empty) ;
      set_table_add(i_a,i_name_s+"WORK_KEY",work_key_s,String.Empty) ;
      set_table_add(i_a,i_name_s+"KEY",key_s,String.Empty) ;
      set_table_add(i_a,i_name_s+"DATA",data_s,String.Empty) ;
      set_table_add(i_a,i_name_s+"KEY_CREATE",key_create_s,String.Empty) ;
      set_table_add(i_a,i_name_s+"DATA_CREATE",data_create_s_s,String.Empty) ;
      //--------------------
      //set index file
      //--------------------
      icy=0 ;
      // Rebuilds INDEX_n and INDEX_UNIQUE_n for n from 0 to 9 out of index_a, whose rows are
      // grouped by ZZZZ_IX. index_x is the highest slot written, or -1 when there is none.
      index_x = -1 ;
      wk2_s = String.Empty ;
      unique_s = String.Empty ;
      for ( ; ; icy=icy+3) {
         if (index_a.Count <= icy || wk2_s != (string)index_a[icy]) {
            if (String.Empty != wk2_s) {
               try {
                  // A ZZZZ_IX that Convert.ToInt32 cannot read goes to slot 9.
                  icx = System.Convert.ToInt32(wk2_s) ;
               }
               catch (Exception) {
                  icx = 9 ;
               }
               // Slots skipped between the previous index and this one are written empty. Example:
               // indexes 0 and 2 write INDEX_0, an empty INDEX_1 and INDEX_2, leaving index_x at
               // 2.
               while (true) {
                  index_x++ ;
                  if (icx <= index_x) {
                     break ;
                  }
                  set_table_add(i_a,i_name_s+"INDEX_"+index_x,String.Empty,String.Empty) ;
                  set_table_add(i_a,i_name_s+"INDEX_UNIQUE_"+index_x,String.Empty,String.Empty) ;
               }
               set_table_add(i_a,i_name_s+"INDEX_"+index_x,index_s,String.Empty) ;
               set_table_add(i_a,i_name_s+"INDEX_UNIQUE_"+index_x,unique_s,String.Empty) ;
            }
            if (index_a.Count <= icy) {
               break ;
            }
            wk2_s = (string)index_a[icy] ;
            unique_s = index_s = String.Empty ;
         }
         // Any row of a group with ZZZZ_NO 0 marks the whole index UNIQUE.
         if ("0" == (string)index_a[icy+1]) {
            unique_s = "UNIQUE" ;
         }
         index_s = index_s+(index_s==String.Empty?String.Empty:",")+(string)index_a[icy+2] ;
      }
      // Slots above the last index are emptied up to 9, which clears entries left by an earlier
      // set_table into the same list with the same prefix.
      for (icy=index_x+1 ; 10>icy ; icy++) {
         set_table_add(i_a,i_name_s+"INDEX_"+icy,String.Empty,String.Empty) ;
         set_table_add(i_a,i_name_s+"INDEX_UNIQUE_"+icy,String.Empty,String.Empty) ;
      }
      //
      // COUNT
      //
      set_table_add(i_a,i_name_s+"ALL_COUNT",String.Empty+icz,"+") ;
      set_table_add(i_a,i_name_s+"KEY_COUNT",String.Empty+key_c,"+") ;
      set_table_add(i_a,i_name_s+"DATA_COUNT",String.Empty+data_c,"+") ;
      // Counts are stored with type1 + on new entries. INDEX_COUNT is the highest index number,
      // not the number of indexes, and -1 when the table has none.
      set_table_add(i_a,i_name_s+"INDEX_COUNT",String.Empty+index_x,"+") ;
      return 0 ;
   }
   /// <summary>
   /// Upper-cases and expands short codes. A code it does not know, such as * or a full type name,
   /// comes back upper-cased, which lets callers compare the result with * or DECIMAL.
   /// </summary>
   private string type(string i_type_s) {
      i_type_s = i_type_s.ToUpper() ;
      if (z.equal(i_type_s,String.Empty,"C")) {
         i_type_s = "CHAR" ;
      }
      else if ("D" == i_type_s) {
         i_type_s = "DECIMAL" ;
      }
      else if ("I" == i_type_s) {
         i_type_s = "INT" ;
      }
      else if ("V" == i_type_s) {
         i_type_s = z.db_o.sql_varchar_s ;
      }
      else if ("N" == i_type_s) {
         i_type_s = z.db_o.sql_nchar_s ;
      }
      else if ("NV" == i_type_s) {
         i_type_s = z.db_o.sql_nvarchar_s ;
      }
      else if ("F" == i_type_s) {
         i_type_s = "FLOAT" ;
      }
      else if ("T" == i_type_s) {
         i_type_s = z.db_o.sql_datetime_s ;
      }
      else if ("E" == i_type_s) {
         i_type_s = z.db_o.sql_datetime_s ;
      }
      return i_type_s ;
   }
   /// <summary>
   /// Builds one column definition: name, database type, a length for types in char_decimal_sx
   /// (length and scale for DECIMAL), an optional DEFAULT, then NOT NULL unless i_null_s is 1,
   /// which uses z.db_o.sql_null_s instead. Example: AMT, D, 9, 2 with default (0) and null 0 gives
   /// AMT DECIMAL(9,2) DEFAULT (0) NOT NULL.
   /// </summary>
   private string define(ref ArrayList o_type_a,string i_name_s,string i_type_s,string i_length_s,
                         string i_length2_s,string i_default_s,string i_null_s) {
      // Any of these date functions used as a default, compared upper-cased, becomes the
      // database's own date value.
      if (z.equal(i_default_s.ToUpper(),"GETDATE()","NOW()","CURRENT TIMESTAMP","SYSDATE")) {
         i_default_s = z.db_o.date_value_s ;
      }
      i_type_s = type(i_type_s);
      string type_s = z.type(i_type_s) ;
      // The caller's list receives z.type of the expanded type, one entry per column, before the
      // name is mapped to the database spelling.
      o_type_a.Add(type_s);
      if (z.equal(i_type_s,"DATETIME","DATE","TIMESTAMP")) {
         i_type_s = z.db_o.sql_datetime_s ;
      }
      if ("NCHAR" == i_type_s) {
         i_type_s = z.db_o.sql_nchar_s ;
      }
      if (z.equal(i_type_s,"NVARCHAR","NVARCHAR2")) {
         i_type_s = z.db_o.sql_nvarchar_s ;
      }
      if (z.equal(i_type_s,"VARCHAR","VARCHAR2")) {
         i_type_s = z.db_o.sql_varchar_s ;
      }
      // A default that is empty or one space adds nothing. A default of * uses a type default: the
      // date value when z.type gave E, ' ' when it gave a space, 0 otherwise. Z_CHANGE and
      // Z_CANCEL get no default at all when the default is *.
      return i_name_s+" "+i_type_s
             + (Array.IndexOf(char_decimal_sx,i_type_s)==-1 
                   ?String.Empty:"("+i_length_s
                                  +("DECIMAL"==i_type_s?","+i_length2_s:String.Empty)+")")
             + (!z.equal(i_default_s,String.Empty," ") && (!("*" == i_default_s) || !z.equal(i_name_s,"Z_CHANGE","Z_CANCEL"))
                  ? " DEFAULT "+("*" != i_default_s ? i_default_s : (" " != type_s ? ("E" == type_s ? z.db_o.date_value_s : "0") : "' '"))
                   : String.Empty)
             +" "+("1" != i_null_s?"NOT NULL":z.db_o.sql_null_s);
   }
   /// <summary>
   /// Builds the comma-led type, length and scale used by the C, C2, KEY_CREATE and DATA_CREATE
   /// entries, and callers drop the leading comma. Example: D,9,2 gives ,DECIMAL,9,2 and C,10 gives
   /// ,CHAR,10. For NCHAR the type is left out and only ,length remains.
   /// </summary>
   private string create(string i_type_s,string i_length_s,string i_length2_s) {
      i_type_s = type(i_type_s) ;
      return ("NCHAR"==i_type_s?String.Empty:","+i_type_s)+((Array.IndexOf(char_decimal_sx,i_type_s)==-1)?String.Empty:","+i_length_s)
             + ("DECIMAL"==i_type_s?","+i_length2_s:String.Empty) ;
   }
   /// <summary>
   /// Display format length,scale,kind for ALL_TYPE entries. DECIMAL(9,2) gives 9,2,- and FLOAT or
   /// DOUBLE gives 10,,F. Types that z.type marks - give 11,,- and those it marks E give 17,,E,
   /// while CHAR(10) gives 10,,.
   /// </summary>
   private string type(string i_type_s,string i_length_s,string i_length2_s) {
      string wk_type_s ;
      i_type_s = type(i_type_s) ;
      if ("DECIMAL" == i_type_s) {
         return i_length_s+","+i_length2_s+",-" ;
      }
      else if (z.equal(i_type_s,"FLOAT","DOUBLE")) {
         return "10,,F" ;
      }
      else if ("-" == (wk_type_s = z.type(i_type_s))) {
         return "11,,-" ;
      }
      else if ("E" == wk_type_s) {
         return "17,,E" ;
      }
      return i_length_s+",," ;
   }
   /// <summary>
   /// Creates index number i_index_s (0 to 9) on i_table_s over the comma-separated keys: index 0
   /// as the primary key constraint, any other as CREATE [UNIQUE] INDEX. Returns 5 for an empty
   /// number, one z.to_int rejects or one above 9, or for a uniqueness flag other than empty,
   /// UNIQUE or U in any case. Empty keys and a failed statement also return 5.
   /// </summary>
   public int create_index(string i_table_s,string i_index_s,string i_keys_s,string i_unique_s,string i_usr_s) {
      string ix_s = String.Empty ;
      string ig_s = String.Empty ;
      int    icx = 0 ;
      int    icz = 0 ;
      if (String.Empty == i_index_s) {
         z.err_s = "INDEX("+i_index_s+") NULL" ;
         return 5 ;
      }
      if (z.to_int(ref icz,i_index_s,'+') != 0) {
         return 5 ;
      }
      if (9 < icz) {
         z.err_s = "INDEX("+i_index_s+") 9 Over" ;
         return 5 ;
      }
      // The default name is the table name followed by the number, e.g. ORDERS1; drop_index builds
      // the same names.
      ix_s = table_name_s+icz ;
      if (String.Empty != i_unique_s && "UNIQUE" != i_unique_s.ToUpper() && "U" != i_unique_s.ToUpper()) {
         z.err_s = "Space or UNIQUE("+i_unique_s+")" ;
         return 5 ;
      }
      if (String.Empty != i_unique_s) {
         i_unique_s = "UNIQUE" ;
      }
      if ("I" == z.db_s) {
         for (icx=0 ; icx<9999 ; icx++) {
            ix_s = "X"+icz+z.set_form_length(table_name_s,11)+icx;
            if (0 != sql_same("SELECT TBNAME FROM SYSIBM.SYSINDEXES WHERE NAME='"+ix_s.Replace("'","''")+"'")) {
               return 5 ;
            }
            if (0 == sql_a.Count) {
               break ;
            }
         }
         if (9999 == icx) {
            z.err_s = "Index Name Over("+table_name_s+")" ;
            return 5 ;
         }
      }
      if (String.Empty == i_keys_s) {
         z.err_s = "INDEX KEYS NULL" ;
         return 5 ;
      }
      // The primary key is added as a named constraint, so drop_index removes number 0 with DROP
      // CONSTRAINT rather than DROP INDEX.
      if (icz == 0) {
         ig_s = "ALTER TABLE "+i_table_s+" ADD CONSTRAINT "+ix_s+" PRIMARY KEY";
      }
      else {
         ig_s = "CREATE "+i_unique_s+" INDEX "+ix_s+" ON "+i_table_s;
      }
      ig_s = ig_s +"("+i_keys_s+")" ;
      if (0 != sql_usr(ig_s,i_usr_s)) {
         // Error O1408 from the database is treated as success. Any other failure returns 5.
         if ("O1408" != z.db_error_s) {
            return 5 ;
         }
      }
      return 0 ;
   }
   /// <summary>
   /// Creates a function, procedure, trigger or other object kind from i_param_s as i_usr_s. FUNC,
   /// PROC and TRIG are expanded to full keywords. grant_object is set for later grant calls. For
   /// z.db_s M the session first switches database with use_on and switches back with use_off.
   /// </summary>
   public int create_object(string i_object_s,string i_kind_s,string i_param_s,string i_public_s,string i_usr_s) {
      string sql_s = String.Empty ;
      int    icx = 0 ;
      if ("FUNC" == i_kind_s) {
         i_kind_s = "FUNCTION" ;
      }
      else if ("PROC" == i_kind_s) {
         i_kind_s = "PROCEDURE" ;
      }
      else if ("TRIG" == i_kind_s) {
         i_kind_s = "TRIGGER" ;
      }
      grant_object(i_kind_s) ;
      //
      // DB/2  USE CHANGE
      //
      if ("M" == z.db_s) {
         // define_table splits the name. For M, DB1.DBO.F1 gives table_use_s DB1 and table_name_s
         // F1, so the statements become USE DB1, then CREATE FUNCTION F1 ..., then USE
         // I_<system>_<z.real_test_s>_MAST_<job permission>.
         define_table(i_object_s,i_usr_s);
         if ((icx = use_on(i_usr_s)) != 0) {
            return icx ;
         }
      }
      // For M the short name from define_table is used, since USE has already selected the
      // database; other databases take i_object_s whole.
      sql_s = "CREATE "+i_kind_s+" "+("M" == z.db_s?table_name_s:i_object_s)+" "+i_param_s ;
      if ((icx = sql_usr(sql_s,i_usr_s)) != 0) {
         // the session goes back to its database; the caller reads the error of the CREATE
         string db_error_s = z.db_error_s ;
         use_off(i_usr_s) ;
         z.db_error_s = db_error_s ;
         return icx ;
      }
      //
      // DB/2  USE CHANGE
      //
      if ((icx = use_off(i_usr_s)) != 0) {
         return icx ;
      }
      return icx ;
   }
   /// <summary>
   /// Drops the object as i_usr_s, with the same kind expansion as create_object and, for M, the
   /// same database switch and return.
   /// </summary>
   public int drop_object(string i_object_s,string i_kind_s,string i_usr_s) {
      string sql_s = String.Empty ;
      int    icx = 0 ;
      if ("FUNC" == i_kind_s) {
         i_kind_s = "FUNCTION" ;
      }
      else if ("PROC" == i_kind_s) {
         i_kind_s = "PROCEDURE" ;
      }
      else if ("TRIG" == i_kind_s) {
         i_kind_s = "TRIGGER" ;
      }
      //
      // DB/2  USE CHANGE
      //
      if ("M" == z.db_s) {
         define_table(i_object_s,i_usr_s) ;
         if ((icx = use_on(i_usr_s)) != 0) {
            return icx ;
         }
      }
      sql_s = "DROP "+i_kind_s+" "+("M" == z.db_s?table_name_s:i_object_s) ;
      // PostgreSQL drops a trigger only with its table, looked up here by the trigger's name; none
      // found is a missing object (42704).
      if ("P" == z.db_s && "TRIGGER" == i_kind_s) {
         sql_s = "DO $$DECLARE r RECORD; BEGIN FOR r IN SELECT tgname,tgrelid::regclass AS t FROM pg_trigger WHERE tgname=lower('"
                 +z.sql_string(i_object_s)+"') LOOP EXECUTE format('DROP TRIGGER %I ON %s',r.tgname,r.t); RETURN; END LOOP; RAISE SQLSTATE '42704'; END$$" ;
      }
      if ((icx = sql_usr(sql_s,i_usr_s)) != 0) {
         string db_error_s = z.db_error_s ;
         use_off(i_usr_s) ;
         z.db_error_s = db_error_s ;
         return icx ;
      }
      //
      // DB/2  USE CHANGE
      //
      if ((icx = use_off(i_usr_s)) != 0) {
         return icx ;
      }
      return icx ;
   }
   /// <summary>
   /// Drops index numbers 0 to 9 one by one. Each number is tried even after a failure, and any
   /// failure makes the result 5.
   /// </summary>
   public int drop_index(string i_table_s,int i_sw,string i_usr_s) {
      int icx ;
      int wk_int = 0 ;
      if (i_sw == 1) {
         define_table(i_table_s,i_usr_s) ;
      }
      for (icx=0 ; icx<10 ; icx++) {
         if (0 != drop_index(i_table_s,icx,0,i_usr_s)) {
            wk_int = 5 ;
         }
      }
      return wk_int ;
   }
   /// <summary>
   /// Drops index number i_index by the name create_index gave it: ALTER TABLE ... DROP CONSTRAINT
   /// for 0, DROP INDEX otherwise, wrapped in use_on and use_off. define_table runs when i_sw is 1
   /// or z.db_s is M; otherwise the last parsed name is used.
   /// </summary>
   public int drop_index(string i_table_s,int i_index,int i_sw,string i_usr_s) {
      string sql_s = String.Empty ;
      string sub1_s = String.Empty ;
      int icy ;
      int icx = 0 ;
      if (i_sw == 1 || "M" == z.db_s) {
         define_table(i_table_s,i_usr_s) ;
      }
      if ("I" == z.db_s) {
         //------------------------
         // GET INDEX NAME
         //------------------------
         icy = i_table_s.IndexOf('.') ;
         // The index creator is the schema before the first dot of i_table_s. Without a dot it is
         // built as I_<system>_<table real/test>_INP_<user> for MAST tables, or ..._DBO_<user>
         // otherwise.
         if (0 < icy) {
            sub1_s = i_table_s.Substring(0,icy) ;
         }
         else {
            sub1_s = "I_"+z.system_s+"_"+table_real_test_s+("MAST"==table_mast_work_s?"_INP_":"_DBO_")+i_usr_s;
         }
         
         if (0 != sql_same("SELECT NAME FROM SYSIBM.SYSINDEXES WHERE TBNAME='"+table_name_s.Replace("'","''")+"' AND NAME LIKE 'X"+i_index+"%' "
                           +"AND TBCREATOR='"+sub1_s.Replace("'","''")+"'")) {
            return 5;
         }
         // No matching index means nothing to drop, which counts as success.
         if (0 == sql_a.Count) {
            return 0;
         }
      }
      sql_s = i_index != 0 
               ? "DROP INDEX "+("M" == z.db_s?table_name_s+"."+table_name_s+i_index:"I" == z.db_s ? (string)sql_a[0] : i_table_s+i_index)
               : "ALTER TABLE "+("M" == z.db_s?table_name_s:i_table_s)+" DROP CONSTRAINT "+("I" == z.db_s ? (string)sql_a[0]:table_name_s+"0") ;
      if ((icx = use_on(i_usr_s)) != 0) {
         return icx ;
      }
      if ((icx = sql_usr(sql_s,i_usr_s)) != 0) {
         return icx ;
      }
      if ((icx = use_off(i_usr_s)) != 0) {
         return icx ;
      }
      return icx ;
   }
   /// <summary>
   /// Switches the session to table_use_s for z.db_s M. Elsewhere, or when the last name had no
   /// database part, it does nothing and returns 0.
   /// </summary>
   private int use_on(string i_usr_s) {
      if ("M" != z.db_s || String.Empty == table_use_s) {
         return 0 ;
      }
      return sql_usr("USE "+table_use_s,i_usr_s);
   }
   /// <summary>
   /// Returns the M session to I_&lt;system&gt;_&lt;z.real_test_s&gt;_MAST_&lt;job permission&gt;.
   /// It runs under the same conditions as use_on, so it is a no-op exactly when use_on was one.
   /// </summary>
   private int use_off(string i_usr_s) {
      if ("M" != z.db_s || String.Empty == table_use_s) {
         return 0 ;
      }
      return sql_usr(" USE I_"+z.system_s+"_"+z.real_test_s+"_MAST_"+z.program_o.job_permission_s,i_usr_s) ;
   }
   //
   // GRANT/REVOKE
   //
   public void grant_object(string i_op_s) {
      if (z.equal(i_op_s,"FUNC","FUNCTION")) {
         grant_object_s = "FUNCTION" ;
      }
      else if (z.equal(i_op_s,"PROC","PROCEDURE")) {
         grant_object_s = "PROCEDURE" ;
      }
      else if (z.equal(i_op_s,"TRIG","TRIGER")) {
         grant_object_s = "TRIGER" ;
      }
      else {
         grant_object_s = String.Empty ;
      }
   }
   /// <summary>
   /// Grants or revokes one permission group's roles on i_table_s: the INP, OUT and DBO roles, or
   /// only LNK when i_user_s is LNK. GRANT gives EXECUTE on objects other than tables and views,
   /// and z.db_o.grant_add_s+SELECT on those; REVOKE takes ALL. All roles go into one statement.
   /// </summary>
   public int grant_permission(string i_grant_revoke_s,
                               string i_table_s,string i_op_s,string i_permission_s,string i_user_s,string i_usr_s) {
      int    icx = 0 ;
      string grant_s = String.Empty ;
      grant_object(i_op_s) ;
      // Only the first character counts: anything starting with G grants, and everything else
      // revokes.
      if ('G' == i_grant_revoke_s[0]) {
         grant_revoke_s = "GRANT" ;
         grant_s = !z.equal(i_op_s,String.Empty,"TABLE","VIEW")
                   ? "EXECUTE" :z.db_o.grant_add_s+"SELECT";
      }
      else {
         grant_revoke_s = "REVOKE" ;
         grant_s = "ALL";
      }
      // Cleared so the list holds only this call's roles; grant_user2 appends to it with commas.
      user_s = String.Empty ;
      // The table's permission group, as grant_all takes it.
      permission_s = (3 < table_name_s.Length) ? table_name_s.Substring(0,4) : "ZZZZ" ;
      //-------------------
      // LINK TABLE
      // <LnK>
      //-------------------
      if ("LNK" != i_user_s) {
         //-------------------
         // INDEX TABLE
         // <user>,I_<system>_<test_real>_zzzz_ZZZZ_<ZZZZ>_<user>,I_<system>_<test_real>_<partner>
         //-------------------
         grant_user("INP",i_permission_s,String.Empty,i_usr_s) ;
         //-------------------
         // DATA TABLE
         // <user>,I_<system>_<test_real>_zzzz_ZZZZ_<ZZZZ>_<user>,I_<system>_<test_real>_<p artner>
         //-------------------
         grant_user("OUT",i_permission_s,String.Empty,i_usr_s) ;
         //-------------------
         // RESERVE TABLE
         // <user>,I_<system>_<test_real>_dbo_ZZZZ_<ZZZZ>_<user> (grant only)
         //-------------------
         grant_user("DBO",i_permission_s,String.Empty,i_usr_s) ;
      }
      else {
         //-------------------
         // RESERVE TABLE
         // I_<system>_<test_real>_zzzz_ZZZZ_<ZZZZ>_<user> (grant only)
         //-------------------
         grant_user("LNK",i_permission_s,String.Empty,i_usr_s) ;
      }     
      // No roles, for example when the table's permission group is ZZZZ, means no statement and a
      // 0 result.
      if (String.Empty != user_s) {
         grant(ref icx,i_table_s,grant_revoke_s,grant_s,user_s,i_usr_s) ;
      }
      // grant cleared z's error fields after the failure, so the saved texts are restored there
      // for the caller.
      if (0 != icx) {
         z.err_s = err_s ;
         z.db_error_s = db_error_s ;
      }
      return icx ;
   }
   /// <summary>
   /// Grants the standard privileges on i_table_s, first revoking from PUBLIC and the LNK roles
   /// when i_sw_revoke is 1. Grants go to REAL/DBO ZZZZ roles for MAST tables, then to the DBO, INP
   /// and OUT roles through grant_usr_sel, then to PUBLIC or the LNK roles as i_public_s asks, and
   /// last to groups in the permission table. A failure does not stop later grants, but the
   /// permission-table step runs only if none has failed.
   /// </summary>
   public int grant_all(string i_table_s,string i_op_s,string i_public_s,string i_usr_s,int i_sw_revoke) {
      int icx ;
      int icy = 0 ;
      string grant_s = String.Empty ;
      err_s = String.Empty ;
      db_error_s = String.Empty ;
      // permission_s comes from table_name_s, so define_table must have run for this table.
      if (3 < table_name_s.Length) {
         permission_s = table_name_s.Substring(0,4) ;
      }
      else {
         permission_s = "ZZZZ" ;
      }
      grant_object(i_op_s) ;
      // Revoke results also feed icy, so a failed revoke skips the permission-table grants below.
      if (1 == i_sw_revoke) {
         if ("PUBLIC" != i_public_s) {
            grant(ref icy,i_table_s,"REVOKE","ALL","PUBLIC",i_usr_s) ;
         }
         if ("LINK" != i_public_s) {
            user_s = String.Empty ;
            grant_user("LNK",permission_s,"ZZZZ",i_usr_s) ;
            grant(ref icy,i_table_s,"REVOKE","ALL",user_s,i_usr_s) ;
         }
      }
      //
      // DEFAULT
      // <MAST/WORK>.<ZZZZ>.<TABLE>=<EXE,SELECT,INSERT,UPDATE,DELETE>
      //                           TO
      //                           ZZZZ_ZZZZ_OUT_<user>,I_<system>_<realtest>_dbo_ZZZZ_ZZZZ,
      //                           I_<system_<realtest>_{<MAST>|<WORK>}_<user>_ZZZZ,
      //                           I_<system_<realtest>_{<MAST>|<WORK>}_<user>_{ZZZZ|<permission>}
      //
      //             <test_real> = <real|test> IN file password
      //
      grant_revoke_s = "GRANT" ;
      user_s = String.Empty ;
      // At this step tables and views get grant_add_s+ALL, and other objects get EXECUTE, or
      // grant_add_s+SELECT when i_op_s is SELECT.
      grant_s = !z.equal(i_op_s,String.Empty,"TABLE","VIEW")
                   ? ("SELECT"!=i_op_s?"EXECUTE":z.db_o.grant_add_s+"SELECT")
                   : z.db_o.grant_add_s+"ALL";
      //
      // REAL <user>=ZZZZ_ZZZZ_OUT_<user>,I_<system>_<test_real>_dbo_ZZZZ_ZZZZ
      //
      if ( "MAST"==table_mast_work_s && "M" != z.db_s) {
         // A TEST table on MAST also goes to the REAL INP ZZZZ role. It goes to the REAL DBO ZZZZ
         // role as well unless z.real_test_s is REAL, i_usr_s is DBO and z.sql_permission() gives
         // ZZZZ.
         if ("TEST" == table_real_test_s) {
            user_s = user_s
                      +"I_"+z.system_s+"_REAL_INP_ZZZZ"
                      +("REAL" == z.real_test_s && "DBO" == i_usr_s && "ZZZZ" == z.sql_permission() ?String.Empty:",I_"+z.system_s+"_REAL_DBO_ZZZZ");
         }
         // For z.db_s P the table's own DBO ZZZZ role is added too.
         if ("P" == z.db_s) {
            user_s = user_s+
                       (String.Empty==user_s?String.Empty:",")+"I_"+z.system_s+"_"+table_real_test_s+"_DBO_ZZZZ";
         }
      }
      if (String.Empty != user_s) {
         grant(ref icy,i_table_s,grant_revoke_s,grant_s,user_s,i_usr_s) ;
      }
      //--------------------
      //ZZZZ_ZZZZ_INP_<user>,I_<system>_<test_real>_dbo_ZZZZ_ZZZZ
      //ZZZZ_ZZZZ_INP_<user>,I_<system>_<test_real>_{MAST|<WORK>}_ZZZZ_<user>
      //--------------------
      grant_usr_sel(ref icy,i_table_s,i_op_s,permission_s,"ZZZZ",i_usr_s,i_public_s) ;
      // From here on, tables, views and SELECT get grant_add_s+SELECT, and other objects get
      // EXECUTE.
      grant_s = !z.equal(i_op_s,String.Empty,"TABLE","VIEW","SELECT")
                ? "EXECUTE" : z.db_o.grant_add_s+"SELECT";
      // user_s still holds the last list grant_usr_sel built, so PUBLIC is granted only when that
      // list was non-empty.
      if (("PUBLIC" == i_public_s) && String.Empty != user_s) {
         grant(ref icy,i_table_s,grant_revoke_s,grant_s,"PUBLIC",i_usr_s) ;
      }
      //
      // <WORK>
      //
      if ("LINK" == i_public_s) {
         // LINK adds the LNK roles of this permission group with the same privileges.
         user_s = String.Empty ;
         grant_user("LNK",permission_s,"ZZZZ",i_usr_s) ;
         if (String.Empty != user_s) {
            grant(ref icy,i_table_s,grant_revoke_s,grant_s,user_s,i_usr_s) ;
         }
      }
      //----------------------------
      // IF (PURBLIC,LINK,WORK THEN SKIP)
      //----------------------------
      if ("PUBLIC" != i_public_s && 
          "WORK"   != table_mast_work_s &&
          0 == icy) {
         // The permission table is read only for tables not marked WORK and not made PUBLIC, and
         // only when no grant has failed so far; its rows replace table_a.
         if ((icy = get_permission()) != 0) {
            return icy ;
         }
         grant_revoke_s = "GRANT" ;
         user_s = String.Empty ;
         // Rows are (permission, user) pairs. An empty user grants the DBO, INP and OUT roles of
         // that permission; otherwise the user value takes the role position, giving
         // I_<system>_<real/test>_<user>_<permission>. All names collect into one list for one
         // statement.
         for (icx=0 ; icx<table_a.Count ; icx=icx+2) {
            if (String.Empty == (string)table_a[icx+1]) {
               //-------------------
               // RESERVE TABLE
               // I_<system>_<test_real>_dbo_ZZZZ_<ZZZZ>_<user> (grant only)
               //-------------------
               grant_user("DBO",(string)table_a[icx],String.Empty,i_usr_s) ;
               //-------------------
               // INDEX TABLE
               // <user>,I_<system>_<test_real>_zzzz_ZZZZ_<ZZZZ>_<user>,I_<system>_<test_real>_<p artner>
               //-------------------
               grant_user("INP",(string)table_a[icx],String.Empty,i_usr_s) ;
               //-------------------
               // DATA TABLE & MENU GROUP
               // <user>,I_<system>_<test_real>_zzzz_ZZZZ_<ZZZZ>_<user>,I_<system>_<test_real>_<partner>
               //-------------------
               grant_user("OUT",(string)table_a[icx],String.Empty,i_usr_s) ;
            }
            else {
               //-------------------
               // PARTNER
               //-------------------
               grant_user((string)table_a[icx+1],(string)table_a[icx],String.Empty,i_usr_s) ;
            }
         }
         if (String.Empty != user_s) {
            grant(ref icy,i_table_s,grant_revoke_s,grant_s,user_s,i_usr_s) ;
         }
      }
      if (0 != icy) {
         z.err_s = err_s ;
         z.db_error_s = db_error_s ;
      }
      return icy ;
   }
   /// <summary>
   /// Grants to the DBO, INP, OUT and LNK role sets, including the ZZZZ roles, one statement per
   /// set. A MAST grant on a table gives DBO roles SELECT, INSERT, UPDATE and DELETE, INP roles
   /// SELECT, INSERT and UPDATE, and OUT roles SELECT, each after grant_add_s. Other objects get
   /// EXECUTE, or SELECT when i_op_s is SELECT. WORK tables and revokes use ALL, and on WORK the
   /// OUT roles share the INP statement.
   /// </summary>
   private void grant_usr_sel(ref int rc,string i_table_s,string i_op_s,string i_permission_s,string i_ZZZZ_s,
                              string i_usr_s,string i_link_s) {
      string sel_s = "ALL" ;  // DEFAULT IN DBMS OR USE
      //-------------------
      //   <USER>:=I_<system_<tstreal>_{<MAST>|<WORK>}_<user>_ZZZZ
      //ZZZZ_ZZZZ_INP_<user>,I_<system>_<test_real>_dbo_ZZZZ_ZZZZ
      //-------------------
      if ("WORK" != table_mast_work_s && "GRANT" == grant_revoke_s) {
         sel_s = !z.equal(i_op_s,String.Empty,"TABLE","VIEW") 
                   ? ("SELECT"==i_op_s ? z.db_o.grant_add_s+"SELECT" : "EXECUTE")
                   : z.db_o.grant_add_s+"SELECT,INSERT,UPDATE,DELETE";
         // TABLE/VIEW:SELECT,INSERT,UPDATE,DELETE
         // OTHER     :EXECUTE
      }
      user_s = String.Empty ;
      grant_user("DBO",i_permission_s,i_ZZZZ_s,i_usr_s) ;
      if (String.Empty != user_s) {
         grant(ref rc,i_table_s,grant_revoke_s,sel_s,user_s,i_usr_s) ;
      }
      if ("WORK" != table_mast_work_s && "GRANT" == grant_revoke_s) {
         sel_s = !z.equal(i_op_s,String.Empty,"TABLE","VIEW") 
                   ? ("SELECT"==i_op_s ? z.db_o.grant_add_s+"SELECT" : "EXECUTE")
                   : z.db_o.grant_add_s+"SELECT,INSERT,UPDATE";
         // TABLE/VIEW: SELECT,INSERT,UPDATE
         // OTHER     : EXECUTE
      }
      user_s = String.Empty ;
      grant_user("INP",i_permission_s,i_ZZZZ_s,i_usr_s) ;
      //-------------------
      //   <ZZZZ_ZZZZ_OUT_<user>,I_<system>_<test_real>_{<MAST>|<WORK>}_<user>_{ZZZZ|<permission>}
      //-------------------
      if ("WORK" == table_mast_work_s) {
         //-------------------
         // <MAST><WORK>:Reserve Table =  "TABLE {ALL|INSERT,UPDATE,DELETE,SELECT}"
         //              Index  Table  = "SELECT"
         //              Data   Table  = "SELECT"
         //              Link   Table  = "SELECT"
         // <WORK>     : Woke Table   = "SELECT,INSERT,UPDATE,DELETE" + Data Table    = "SELECT,INSERT,UPDATE,DELETE"
         //              Link   Table   = "SELECT,INSERT,UPDATE,DELETE"
         //-------------------
         grant_user("OUT",i_permission_s,i_ZZZZ_s,i_usr_s) ;
      }
      if (String.Empty != user_s) {
         grant(ref rc,i_table_s,grant_revoke_s,sel_s,user_s,i_usr_s) ;
      }
      //-------------------
      //  (<MAST>)
      //   <USER>:=ZZZZ_ZZZZ_INP_<user>,I_<system>_<test_real>_{<MAST>|<WORK>}_<user>_ZZZZ
      //            I_<system>_<test_real>_{<MAST>|<WORK>}_<user>_<other>
      //   <ZZZZ_ZZZZ_OUT_<user>,I_<system>_<test_real>_{<MAST>|<WORK>}_<user>_{ZZZZ|<permission>}
      //-------------------
      if ("WORK" != table_mast_work_s) {
         //-------------------
         // <MAST><WORK>:Reserve Table =  "TABLE {ALL|INSERT,UPDATE,DELETE,SELECT}"
         //              Index  Table  = "SELECT"
         //              Data   Table  = "SELECT"
         //              Link   Table  = "SELECT"
         // <WORK>     : Woke Table   = "SELECT,INSERT,UPDATE,DELETE" + Data Table    = "SELECT,INSERT,UPDATE,DELETE"
         //              Link   Table   = "SELECT,INSERT,UPDATE,DELETE"
         //-------------------
         sel_s = "REVOKE"!=grant_revoke_s
                   ? (!z.equal(i_op_s,String.Empty,"TABLE","VIEW","SELECT") ? "EXECUTE" : z.db_o.grant_add_s+"SELECT")
                   : "ALL";
         // TABLE/VIEW: SELECT
         // OTHER     : EXECUTE
         user_s = String.Empty ;
         grant_user("OUT",i_permission_s,i_ZZZZ_s,i_usr_s) ;
         if (String.Empty != user_s) {
            grant(ref rc,i_table_s,grant_revoke_s,sel_s,user_s,i_usr_s) ;
         }
      }
      //
      // LINK
      //
      if ("LINK" == i_link_s || "REVOKE" == grant_revoke_s) {
         // LNK roles get whatever sel_s the previous step left, and are always included when
         // revoking.
         user_s = String.Empty ;
         grant_user("LNK",i_permission_s,i_ZZZZ_s,i_usr_s) ;
         if (String.Empty != user_s) {
            grant(ref rc,i_table_s,grant_revoke_s,sel_s,user_s,i_usr_s) ;
         }
      }
   }
   /// <summary>
   /// For a TEST table the REAL-side roles are added first, with an empty user so that
   /// grant_user2's own-role check does not drop them; then the table's own REAL/TEST roles follow.
   /// </summary>
   private void grant_user(string i_s,string i_permission_s,string i_ZZZZ_s,string i_usr_s) {
      if ("TEST" == table_real_test_s) {
         grant_user2("REAL",i_s,i_permission_s,i_ZZZZ_s,String.Empty) ;
      }
      grant_user2(table_real_test_s,i_s,i_permission_s,i_ZZZZ_s,i_usr_s) ;
   }
   /// <summary>
   /// Appends up to two role names for one REAL/TEST part i_s and role i_2_s: the ZZZZ role when
   /// i_ZZZZ_s is non-empty, and the permission role when the table's group is not ZZZZ.
   /// I_&lt;system&gt;_REAL_DBO_ZZZZ is never added here. Example: TEST, INP, group SALE with
   /// permission_s SALE, i_ZZZZ_s set, user DBO and system ABC add
   /// I_ABC_TEST_INP_ZZZZ,I_ABC_TEST_INP_SALE.
   /// </summary>
   private void grant_user2(string i_s,string i_2_s,string i_permission_s,string i_ZZZZ_s,string i_usr_s) {
      //-------------------
      // AS BEING LOGIN USER
      //-------------------
      if (String.Empty != i_ZZZZ_s) {
         // Skipped when the table's group is ZZZZ and the role is the acting user's own.
         if ("ZZZZ" != permission_s || i_2_s != i_usr_s) {
            if ("REAL" != i_s || "DBO" != i_2_s) {
               user_s = user_s+(String.Empty==user_s?String.Empty:",")+"I_"+z.system_s+"_"+i_s+"_"+i_2_s+"_ZZZZ";
            }
         }
      }
      //-------------------
      // AS BEING  PERMISSION USER
      //-------------------
      if ("ZZZZ" != permission_s) {
         // Skipped when the role is the acting user's own in the table's own group.
         if (i_permission_s != permission_s || i_2_s != i_usr_s) {
            if ("REAL" != i_s || "DBO" != i_2_s || "ZZZZ" != i_permission_s) {
               user_s = user_s+(String.Empty==user_s?String.Empty:",")+"I_"+z.system_s+"_"+i_s+"_"+i_2_s+"_"+i_permission_s;
            }
         }
      }
   }
   /// <summary>
   /// Issues one GRANT ... TO or REVOKE ... FROM for i_user_s between use_on and use_off, and
   /// use_off runs only after success. A failure sets rc and moves z's error texts into err_s and
   /// db_error_s, clearing z's copies. rc therefore keeps the last failure while later grants
   /// continue.
   /// </summary>
   private void grant(ref int rc,string i_table_s,string i_grant_revoke_s,string i_grant_s,string i_user_s,string i_usr_s) {
      int icx = 0 ;
      if (0 == (icx = use_on(i_usr_s))) {
         if (0 == (icx = sql_usr(i_grant_revoke_s+" "+i_grant_s+" ON "
                         +("I" == z.db_s?grant_object_s+" ":String.Empty)
                         +("M" == z.db_s?user_table_name_s:i_table_s)
                         +" "+("GRANT" == i_grant_revoke_s ? "TO" : "FROM")+" "+i_user_s,i_usr_s))) 
         {
            use_off(i_usr_s);
         }
      }
      //-------------------
      // IGNORE ERROR (USER NOT FOUND)
      //-------------------
      if (0 != icx && "I-556" == z.db_error_s) {
         icx = 0 ;
         z.err_s = String.Empty ;
         z.db_error_s = String.Empty ;
      }
      if (0 != icx) {
         rc = icx ;
         err_s = z.err_s ;
         db_error_s = z.db_error_s ;
         z.err_s = String.Empty ;
         z.db_error_s = String.Empty ;
      }
   }
   /// <summary>
   /// Splits a name of the form [prefix.]name into the table_* fields, resetting them first. The
   /// tail of the prefix is read at fixed offsets from the end in three layouts. One ends in .DBO.;
   /// one joins the REAL/TEST, MAST/WORK and permission parts with underscores; one ends in
   /// &lt;real/test&gt;_DBO_&lt;group&gt;. or another three-letter part. These give the group,
   /// MAST/WORK, REAL/TEST, the REAL twin table_top_real_s and the system schema table_top_sys_s.
   /// </summary>
   public void define_table(string i_s,string i_usr_s) {
      int    icx = -1 ;
      int    icy = -1 ;
      table_top_s      = String.Empty ;
      table_top_sys_s  = String.Empty ;
      table_top_real_s = String.Empty ;
      table_use_s      = String.Empty ;
      // Without a dot the name keeps its given case in both fields; with one, upper-cased parts
      // replace it below.
      user_table_name_s = table_name_s = i_s ;
      table_real_test_s = z.real_test_s ;
      table_mast_work_s = "MAST" ;
      if (String.Empty != i_s) {
         if ((icx = i_s.LastIndexOf('.')) != -1) {
            table_top_s = i_s.Substring(0,icx+1).ToUpper() ;
            table_name_s = i_s.Substring(icx+1).ToUpper();
            table_top_sys_s = table_top_s ;
         }
      }
      // The default group is the first four letters of the name, or ZZZZ when it has three or
      // fewer; the prefix may override it.
      table_permission_s = (3 >= table_name_s.Length) ? "ZZZZ" : table_name_s.Substring(0,4) ;
      if (icx != -1) {
         // Searches for a dot before the last one; when found, user_table_name_s becomes the last
         // two parts, e.g. SCH.T for DB.SCH.T.
         if ((icy = i_s.LastIndexOf('.',icx-1)) != -1) {
            user_table_name_s = i_s.Substring(icy+1).ToUpper() ;
         }
      }
      // Example: prefix I_ABC_TEST_MAST_SALE.DBO. (25 characters) gives group SALE, MAST and TEST,
      // plus table_top_real_s I_ABC_REAL_MAST_SALE.DBO. and table_top_sys_s
      // I_ABC_TEST_MAST_ZZZZ.DBO. A .DBO. prefix of 20 characters or fewer keeps the defaults.
      if (table_top_s.EndsWith(".DBO.")) {
         if (20 < table_top_s.Length) {
            table_permission_s = table_top_s.Substring(table_top_s.Length-9,4) ;
            table_mast_work_s  = table_top_s.Substring(table_top_s.Length-14,4) ;
            table_real_test_s  = table_top_s.Substring(table_top_s.Length-19,4) ;
            table_top_real_s   = table_top_s.Substring(0,table_top_s.Length-19)
                                 + "REAL" + table_top_s.Substring(table_top_s.Length-15) ;
            table_top_sys_s = table_top_s.Substring(0,table_top_s.Length-14)
                              + "MAST_ZZZZ" + table_top_s.Substring(table_top_s.Length-5) ;
         }
      }
      else if (15 < table_top_s.Length) {
         // Example: I_ABC_TEST_WORK_SALE. gives group SALE, WORK and TEST, plus table_top_real_s
         // I_ABC_REAL_WORK_SALE. and table_top_sys_s I_ABC_TEST_MAST_ZZZZ. with its closing dot.
         if ('_' == table_top_s[table_top_s.Length-11]) {
            // nnnnn_test_work_ppop_xxx.xxxx.
            // nnnnn_test_work_ppop.xxx...
            table_permission_s = table_top_s.Substring(table_top_s.Length-5,4) ;
            table_mast_work_s  = table_top_s.Substring(table_top_s.Length-10,4) ;
            table_real_test_s  = table_top_s.Substring(table_top_s.Length-15,4) ;
            table_top_real_s   = table_top_s.Substring(0,table_top_s.Length-15)
                                 + "REAL" + table_top_s.Substring(table_top_s.Length-11) ;
            table_top_sys_s = table_top_s.Substring(0,table_top_s.Length-10)
                              + "MAST_ZZZZ" + table_top_s.Substring(table_top_s.Length-1) ;
         }
         else {
            // aaaaadbo_xxx.......
            if ("DBO" == table_top_s.Substring(table_top_s.Length-9,3)) {
               // Example: I_ABC_TEST_DBO_SALE. is MAST with the group taken from the table name.
               // Any other three characters in that place, such as INP, make the table WORK with
               // group SALE read from the prefix.
               if (3 < table_name_s.Length) {
                  table_permission_s = table_name_s.Substring(0,4) ;
               }
               else {
                  table_permission_s = "ZZZZ" ;
               }
               table_mast_work_s = "MAST" ;
            }
            else {
               table_permission_s = table_top_s.Substring(table_top_s.Length-5,4) ;
               table_mast_work_s = "WORK" ;
            }
            // REAL/TEST sits at the same offset in both sub-layouts, so I_ABC_TEST_DBO_SALE. gives
            // table_top_real_s I_ABC_REAL_DBO_SALE. and table_top_sys_s I_ABC_TEST_DBO_ZZZZ.
            table_real_test_s  = table_top_s.Substring(table_top_s.Length-14,4) ;
            table_top_real_s   = table_top_s.Substring(0,table_top_s.Length-14)
                                 + "REAL" + table_top_s.Substring(table_top_s.Length-10) ;
            table_top_sys_s    = table_top_s.Substring(0,table_top_s.Length-9)
                                 + "DBO_ZZZZ" + table_top_s.Substring(table_top_s.Length-1) ;
         }
      }
      if (String.Empty == table_real_test_s) {
         table_real_test_s = z.real_test_s ;
      }
      // table_use_s is the name before the second-to-last dot, e.g. DB for DB.SCH.T; use_on
      // switches to it on M.
      if (0 < icy) {
         table_use_s = i_s.Substring(0,icy) ;
      }
   }
   /// <summary>
   /// Loads the ETC rows whose ZZZZ_KEY1 is ZZZZ_&lt;i_s&gt; into i_a as (ZZZZ_KEY2, ZZZZ_ETC)
   /// pairs, from the TEST or REAL database as z.test_s says. A query failure returns 1 and leaves
   /// i_a empty.
   /// </summary>
   public int select_etc(ArrayList i_a,string i_s) {
      i_a.Clear() ;
      if (0 != sql_dbo_zzzz_real_test("SELECT ZZZZ_KEY2,ZZZZ_ETC FROM "
                                      + ("REAL"!=z.test_s?m_test_dbo_zzzz():m_real_dbo_zzzz())
                                      +"_ETC_TABLE WHERE ZZZZ_KEY1='ZZZZ_"+i_s.Replace("'","''")+"' AND "
                                      +"Z_CANCEL IS NULL ORDER BY 1")) 
      {
         return 1 ;
      }
      for (int icx=0 ; sql_a.Count>icx ; icx=icx+2) {
         i_a.Add(new ic_data((string)sql_a[icx],(string)sql_a[icx+1],String.Empty,z));
         // For i_s @, the ZZZZ_DATE_<language> value sets the date order from its first letter (M
         // or D, anything else Y) and the separator from its second character, or - when there is
         // none. Example: d/ gives D and /, and an empty value gives Y and -.
         if ("@" == i_s && "ZZZZ_DATE_"+z.lang_s == (string)sql_a[icx]) {
            string date_s = ((string)sql_a[icx+1]).ToUpper() ;
            z.date_ymd_s  = date_s.Length<=0?"Y":date_s.Substring(0,1);
            if ("M" != z.date_ymd_s && "D" != z.date_ymd_s) {
               z.date_ymd_s = "Y" ;
            }
            z.date_sep_s  = date_s.Length<=1?"-":date_s.Substring(1,1);
         }
      }
      return 0 ;
   }
   /// <summary>
   /// Closes through the driver with i_commit only when one was built; i_sw then becomes sw_sql,
   /// and 0 makes the next sql() build a new driver.
   /// </summary>
   public void sql_close(int i_commit,int i_sw) {
      if (0 != sw_sql) {
         close_d(i_commit) ;
         sw_sql = i_sw ;
      }
   }
   /// <summary>
   /// Database prefix for the REAL DBO ZZZZ system tables, to which names such as
   /// _I_DICTIONARY_TABLE and _I_PERMISSION_TABLE are appended; z.db_o.db builds it for z.db_s.
   /// </summary>
   public string m_real_dbo_zzzz() {
      return z.db_o.db("_M_","REAL","DBO","ZZZZ",z.db_s) ;
   }
   /// <summary>
   /// TEST counterpart, used by select_etc when z.test_s is not REAL.
   /// </summary>
   public string m_test_dbo_zzzz() {
      return z.db_o.db("_M_","TEST","DBO","ZZZZ",z.db_s) ;
   }
}
