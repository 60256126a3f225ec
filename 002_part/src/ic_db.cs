/*
 * Holds SQL fragments and schema-name pieces for one database dialect and builds qualified name
 * prefixes from them. set picks the dialect from a one-letter code ("M", "O", "I" or anything
 * else) and the system name. It must run before db, because db only joins the m_ and w_ fields
 * that set fills. Other code reads the public fields to build statements. Each set call overwrites
 * most fields, but the "O" branch leaves found_s and not_found_s with whatever an earlier call
 * stored.
 */
using System;
public class ic_db
{
	public string m_real1_s = string.Empty;
	/// <summary>
	/// Has no initializer, unlike its neighbours, so it stays null until set assigns it.
	/// </summary>
	public string m_test1_s;
	public string w_real1_s = string.Empty;
	public string w_test1_s = string.Empty;
	public string m_real2_s = string.Empty;
	public string m_test2_s;
	public string w_real2_s = string.Empty;
	public string w_test2_s = string.Empty;
	/// <summary>
	/// Null until set runs; each dialect stores a different separator here, and the last branch
	/// stores "...".
	/// </summary>
	public string link_s;
	public string cursor1_s = string.Empty;
	public string cursor2_s = string.Empty;
	public string set1_s = string.Empty;
	public string set2_s = string.Empty;
	public string c_s = string.Empty;
	public string e_s = string.Empty;
	public string d_s = string.Empty;
	public string from_dual_s = string.Empty;
	public string date_value_s = string.Empty;
	public string date_select_s = string.Empty;
	public string date8_select_s = string.Empty;
	public string substr_s = string.Empty;
	public string lock1_s = string.Empty;
	public string lock2_s = string.Empty;
	public string v_s = string.Empty;
	public string check1_type_s = string.Empty;
	public string ec_s = string.Empty;
	public string sql_yyyymm_s = string.Empty;
	public string sql_datetime_s = string.Empty;
	public string sql_null_s = string.Empty;
	public string end_s = string.Empty;
	public string sql_length_s = string.Empty;
	public string admin_s = string.Empty;
	public string ix_s = string.Empty;
	public string found_s = string.Empty;
	public string not_found_s = string.Empty;
	public string n_s = string.Empty;
	public string grant_add_s = string.Empty;
	public string sql_nchar_s = string.Empty;
	public string sql_nvarchar_s = string.Empty;
	public string sql_varchar_s = string.Empty;
	public string oracle_s = string.Empty;
	public ic_db()
	{
	}
	/// <summary>
	/// Builds a name prefix from dialect pieces. i_mw_s needs at least three characters: index 1 of
	/// 'M' selects the master fields, otherwise the work fields, and index 2 of 'X' drops the
	/// trailing permission. Any i_real_test_s other than "REAL" selects the test fields.
	/// </summary>
	public string db(
		  string i_mw_s
		, string i_real_test_s
		, string i_inp_out_s
		, string i_permission_s
		, string i_db_s
		)
	{
		if (i_mw_s[1] == 'M')
		{
			// Example after set("M","ABC",…): db("_M_","REAL","IN","RD","M") gives
			// "I_ABC_REAL_MAST" + "_RD" + ".DBO." + "RD" = "I_ABC_REAL_MAST_RD.DBO.RD". After
			// set("O","ABC",…) with i_db_s "O" it gives "I_ABC_REAL_DBO_RD.RD".
			return 
				(i_real_test_s == "REAL" ? m_real1_s : m_test1_s)
				+ (i_db_s == "O" ? "DBO" : string.Empty)
				+ "_"
				+ i_permission_s
				+ (i_real_test_s == "REAL" ? m_real2_s :  m_test2_s)
				+ (i_mw_s[2] != 'X' ? i_permission_s : string.Empty);	
		}
		// Work names insert i_inp_out_s where master names insert "DBO". For example, with "O"
		// fields, db("_W_","REAL","IN","RD","O") gives "I_ABC_REAL_IN_RD.RD".
		return 
			(i_real_test_s == "REAL" ? w_real1_s : w_test1_s)
			+ (i_db_s == "O" ? i_inp_out_s : string.Empty)
			+ "_"
			+ i_permission_s
			+ (i_real_test_s == "REAL" ? w_real2_s :  w_test2_s)
			+ (i_mw_s[2] != 'X' ? i_permission_s : string.Empty);	
	}
	/// <summary>
	/// Always returns 0. Shared defaults are stored first and each branch then overrides them.
	/// i_db_soft_s is read only in the "M" and "O" branches, and the "M" branch calls StartsWith on
	/// it, so it must be non-null there.
	/// </summary>
	public int set(
		  string i_db_s
		, string i_system_s
		, string i_db_soft_s
		)
	{
		check1_type_s = 
			"CHAR,NCHAR,DECIMAL,INT,FLOAT"
			+ ",VARCHAR,NVARCHAR,DATETIME";
		// Defaults shared by the other dialects; the "M" branch overrides d_s, v_s, e_s,
		// sql_length_s and possibly grant_add_s.
		from_dual_s = string.Empty;
		v_s         = "V_";
		e_s         = ";";
		d_s         = "D";
		ix_s        = string.Empty;
		sql_length_s = "LENGTH";
		grant_add_s = string.Empty;
		oracle_s    = string.Empty;
		// This dialect uses @-prefixed variables, + for concatenation and GETDATE(); names get
		// ".DBO." between the database and the object.
		if (i_db_s == "M")
		{
			d_s            = "@";
			m_real1_s      = "I_" + i_system_s + "_REAL_MAST";
			m_real2_s      = ".DBO.";
			m_test1_s      = "I_" + i_system_s + "_TEST_MAST";
			m_test2_s      = ".DBO.";
			w_real1_s      = "I_" + i_system_s + "_REAL_WORK";
			w_real2_s      = ".DBO.";
			w_test1_s      = "I_" + i_system_s + "_TEST_WORK";
			w_test2_s      = ".DBO.";
			link_s         = ".";
			c_s            = "+";
			end_s          = string.Empty;
			ec_s           = ",";
			cursor1_s      = "DECLARE";
			cursor2_s      = "CURSOR FOR";
			set1_s         = "SELECT";
			set2_s         = "=";
			date_value_s   = "GETDATE()";
			date_select_s  = "GETDATE()";
			date8_select_s = "CONVERT(CHAR(8),GETDATE(),112)";
			substr_s       = "SUBSTRING";
			lock1_s        = "(UPDLOCK)";
			lock2_s        = string.Empty;
			sql_yyyymm_s   = "CONVERT(CHAR(6),GETDATE(),112)";
			sql_datetime_s = "DATETIME";
			sql_null_s     = "NULL";
			sql_nchar_s    = "NCHAR";
			sql_nvarchar_s = "NVARCHAR";
			sql_varchar_s  = "VARCHAR";
			admin_s        = "SA";
			found_s        = "M2714";
			not_found_s    = "M208";
			// grant_add_s gains "VIEW DEFINITION," unless the soft code starts with "M2000".
			if (i_db_soft_s.StartsWith("M2000") == false)
			{
				grant_add_s = "VIEW DEFINITION,";
			}
			sql_length_s  = "DATALENGTH";
			v_s            = "@";
			e_s            = string.Empty;
			n_s            = "N";
		}
		else if (i_db_s == "O")
		{
			// These prefixes end in "_", so db appends "DBO" or i_inp_out_s straight after them.
			// found_s and not_found_s are not assigned in this branch.
			m_real1_s      = "I_" + i_system_s + "_REAL_";
			m_real2_s      = ".";
			m_test1_s      = "I_" + i_system_s + "_TEST_";
			m_test2_s      = ".";
			w_real1_s      = "I_" + i_system_s + "_REAL_";
			w_real2_s      = ".";
			w_test1_s      = "I_" + i_system_s + "_TEST_";
			w_test2_s      = ".";
			link_s         = "..";
			c_s            = "||";
			end_s          = ";";
			ec_s           = ";";
			cursor1_s      = "CURSOR";
			cursor2_s      = "IS";
			set1_s         = string.Empty;
			set2_s         = ":=";
			from_dual_s    = "FROM DUAL";
			date_value_s   = "SYSDATE";
			date_select_s  = "to_char(sysdate,'YYYYMMDDHH24MISS')||'000'";
			date8_select_s = "to_char(sysdate,'YYYYMMDD')";
			substr_s       = "SUBSTR";
			lock1_s        = string.Empty;
			lock2_s        = " FOR UPDATE";
			sql_yyyymm_s   = "TO_CHAR(SYSDATE,'YYYYMM')";
			sql_datetime_s = "TIMESTAMP";
			sql_null_s     = "NULL";
			sql_nchar_s    = "NCHAR";
			sql_nvarchar_s = "NVARCHAR2";
			sql_varchar_s  = "VARCHAR2";
			admin_s        = "SYSTEM";
			n_s            = "N";
			// Only the exact code "O10EX" selects "xe"; every other code gives "orcl".
			oracle_s       = (i_db_soft_s == "O10EX" ? "xe" : "orcl");
		}
		else if (i_db_s == "I")
		{
			// ix_s is non-empty only in this dialect. The national types map to plain
			// CHAR/VARCHAR, and sql_null_s and n_s are empty.
			ix_s           = "ix";
			m_real1_s      = "I_" + i_system_s + "_REAL_MAST";
			m_real2_s      = ".";
			m_test1_s      = "I_" + i_system_s + "_TEST_MAST";
			m_test2_s      = ".";
			w_real1_s      = "I_" + i_system_s + "_REAL_WORK";
			w_real2_s      = ".";
			w_test1_s      = "I_" + i_system_s + "_TEST_WORK";
			w_test2_s      = ".";
			link_s         = string.Empty;
			c_s            = "||";
			end_s          = ";";
			ec_s           = ";";
			cursor1_s      = "CURSOR";
			cursor2_s      = "IS";
			set1_s         = string.Empty;
			set2_s         = ":=";
			from_dual_s    = "FROM SYSIBM.SYSDUMMY1";
			date_value_s   = "CURRENT TIMESTAMP";
			date_select_s  = "CURRENT TIMESTAMP";
			date8_select_s = "(SUBSTR(CHAR(CURRENT DATE),1,4)||SUBSTR(CHAR(CURRENT DATE),6,2)||SUBSTR(CHAR(CURRENT DATE),9,2))";
			substr_s       = "SUBSTR";
			lock1_s        = string.Empty;
			lock2_s        = " FOR UPDATE WITH RS";
			sql_yyyymm_s   = "SUBSTR(CHAR(CURRENT DATE),1,4)||SUBSTR(CHAR(CURRENT DATE),6,2)";
			sql_datetime_s = "TIMESTAMP";
			sql_null_s     = string.Empty;
			sql_nchar_s    = "CHAR";
			sql_nvarchar_s = "VARCHAR";
			sql_varchar_s  = "VARCHAR";
			admin_s        = "DB2ADMIN";
			n_s            = string.Empty;
		}
		else
		{
			// Any code other than "M", "O" or "I", including an empty one, lands here.
			m_real1_s      = "I_" + i_system_s + "_REAL_MAST";
			m_real2_s      = ".";
			m_test1_s      = "I_" + i_system_s + "_TEST_MAST";
			m_test2_s      = ".";
			w_real1_s      = "I_" + i_system_s + "_REAL_WORK";
			w_real2_s      = ".";
			w_test1_s      = "I_" + i_system_s + "_TEST_WORK";
			w_test2_s      = ".";
			link_s         = "...";
			c_s            = "||";
			end_s          = ";";
			ec_s           = ";";
			cursor1_s      = "CURSOR";
			cursor2_s      = "IS";
			set1_s         = string.Empty;
			set2_s         = ":=";
			date_value_s   = "NOW()";
			date_select_s  = "NOW()";
			date8_select_s = "(SUBSTR(CAST(NOW() AS CHAR(10)),1,4)||SUBSTR(CAST(NOW() AS CHAR(10)),6,2)||SUBSTR(CAST(NOW() AS CHAR(10)),9,2))";
			substr_s       = "SUBSTR";
			lock1_s        = string.Empty;
			lock2_s        = " FOR UPDATE";
			sql_yyyymm_s   = "SUBSTR(CAST(NOW() AS CHAR(10)),1,4)||SUBSTR(CAST(NOW() AS CHAR(10)),6,2)";
			sql_datetime_s = "TIMESTAMP";
			sql_null_s     = string.Empty;
			sql_nchar_s    = "CHAR";
			sql_nvarchar_s = "VARCHAR";
			sql_varchar_s  = "VARCHAR";
			admin_s        = "postgres";
			n_s            = string.Empty;
		}
		return 0;
	}
}
