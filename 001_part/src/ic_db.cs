/// <summary>
/// Holds the SQL fragments and name parts for one database kind, which set fills and db reads. set
/// chooses among four branches: "M" (GETDATE, CONVERT, UPDLOCK, DATALENGTH), "O" (SYSDATE and FROM
/// DUAL), "I" (SYSIBM.SYSDUMMY1, DB2ADMIN) and any other letter (NOW(), postgres). Code building
/// SQL can then use these fields instead of writing dialect-specific text. db builds its prefix
/// from fields only set assigns, so set has to run first.
/// </summary>
public class ic_db
{
	public string      m_test1_s;
	public string      m_test2_s;
	public string      link_s;
	public string      m_real1_s="";
	public string      w_real1_s="";
	public string      w_test1_s="";
	public string      m_real2_s="";
	public string      w_real2_s="";
	public string      w_test2_s="";
	public string      cursor1_s="";
	public string      cursor2_s="";
	public string      set1_s="";
	public string      set2_s="";
	public string      c_s="";
	public string      e_s="";
	public string      d_s="";
	public string      from_dual_s="";
	public string      date_value_s="";
	public string      date_select_s="";
	public string      date8_select_s="";
	public string      substr_s="";
	public string      lock1_s="";
	public string      lock2_s="";
	public string      v_s="";
	public string      check1_type_s="";
	public string      ec_s="";
	public string      sql_yyyymm_s="";
	public string      sql_datetime_s="";
	public string      sql_null_s="";
	public string      end_s="";
	public string      sql_length_s="";
	public string      admin_s="";
	public string      ix_s="";
	public string      found_s="";
	public string      not_found_s="";
	public string      n_s="";
	public string      grant_add_s="";
	public string      sql_nchar_s="";
	public string     sql_nvarchar_s="";
	public string      sql_varchar_s="";
	public string      oracle_s="";

	public ic_db()
	{
	}
	/// <summary>
	/// Builds a database-name prefix, and i_mw_s needs at least three characters. Index 1 being 'M'
	/// picks the master names, otherwise the work names are used. Index 2 being anything but 'X'
	/// repeats the permission at the end. After set("M","ABC",...), real with permission "U" and
	/// index 2 'X' gives "I_ABC_REAL_MAST_U.DBO.". For "O", the master name gains DBO
	/// ("I_ABC_REAL_DBO_U.") and the work name gains i_inp_out_s ("I_ABC_REAL_IN_U.").
	/// </summary>
	public string db(string i_mw_s,string i_real_test_s,string i_inp_out_s,string i_permission_s,string i_db_s)
	{
		if(i_mw_s[1]=='M')
			return ("REAL"==i_real_test_s?m_real1_s:m_test1_s)+
				   ("O"==i_db_s?"DBO":"")+
			       "_"+i_permission_s+
				   ("REAL"==i_real_test_s?m_real2_s:m_test2_s)+
				   (i_mw_s[2]!='X'?i_permission_s:"");
		return ("REAL"==i_real_test_s?w_real1_s:w_test1_s)+
				   ("O"==i_db_s?i_inp_out_s:"")+
			       "_"+i_permission_s+
				   ("REAL"==i_real_test_s?w_real2_s:w_test2_s)+
				   (i_mw_s[2]!='X'?i_permission_s:"");
	}
	/// <summary>
	/// Sets shared defaults, then overrides them for the chosen kind, and always returns 0.
	/// </summary>
	public int set(string i_db_s,string i_system_s,string i_db_soft_s)
	{
		check1_type_s="CHAR,NCHAR,DECIMAL,INT,FLOAT,VARCHAR,NVARCHAR,DATETIME";
		from_dual_s="";
		v_s="V_";
		e_s=";";
		d_s="D";
		ix_s="";
		sql_length_s="LENGTH";
		grant_add_s="";
		oracle_s="";
		// "M" names carry MAST or WORK and a .DBO. separator. Strings join with '+', and a
		// statement needs no ';'. grant_add_s is set unless i_db_soft_s starts with M2000.
		if("M"==i_db_s)
		{
			d_s="@";
			m_real1_s="I_"+i_system_s+"_REAL_MAST";
			m_real2_s=".DBO.";
			m_test1_s="I_"+i_system_s+"_TEST_MAST";
			m_test2_s=".DBO.";
			w_real1_s="I_"+i_system_s+"_REAL_WORK";
			w_real2_s=".DBO.";
			w_test1_s="I_"+i_system_s+"_TEST_WORK";
			w_test2_s=".DBO.";
			link_s=".";
			c_s="+";
			end_s="";
			ec_s=",";
			cursor1_s="DECLARE";
			cursor2_s="CURSOR FOR";
			set1_s="SELECT";
			set2_s="=";
			date_value_s="GETDATE()";
			date_select_s="GETDATE()";
			date8_select_s="CONVERT(CHAR(8),GETDATE(),112)";
			substr_s="SUBSTRING";
			lock1_s="(UPDLOCK)";
			lock2_s="";
			sql_yyyymm_s="CONVERT(CHAR(6),GETDATE(),112)";
			sql_datetime_s="DATETIME";
			sql_null_s="NULL";
			sql_nchar_s="NCHAR";
			sql_nvarchar_s="NVARCHAR";
			sql_varchar_s="VARCHAR";
			admin_s="SA";
			// found_s and not_found_s are assigned only here, so a later set for another kind
			// leaves their old values.
			found_s="M2714";
			not_found_s="M208";
			if(!i_db_soft_s.StartsWith("M2000"))
				grant_add_s="VIEW DEFINITION,";
			sql_length_s="DATALENGTH";
			v_s="@";
			e_s="";
			n_s="N";
		}
		else if("O"==i_db_s)
		{
			m_real1_s="I_"+i_system_s+"_REAL_";
			m_real2_s=".";
			m_test1_s="I_"+i_system_s+"_TEST_";
			m_test2_s=".";
			w_real1_s="I_"+i_system_s+"_REAL_";
			w_real2_s=".";
			w_test1_s="I_"+i_system_s+"_TEST_";
			w_test2_s=".";
			link_s="..";
			c_s="||";
			end_s=";";
			ec_s=";";
			cursor1_s="CURSOR";
			cursor2_s="IS";
			set1_s="";
			set2_s=":=";
			from_dual_s="FROM DUAL";
			date_value_s="SYSDATE";
			date_select_s="to_char(sysdate,'YYYYMMDDHH24MISS')||'000'";
			date8_select_s="to_char(sysdate,'YYYYMMDD')";
			substr_s="SUBSTR";
			lock1_s="";
			lock2_s=" FOR UPDATE";
			sql_yyyymm_s="TO_CHAR(SYSDATE,'YYYYMM')";
			sql_datetime_s="TIMESTAMP";
			sql_null_s="NULL";
			sql_nchar_s="NCHAR";
			sql_nvarchar_s="NVARCHAR2";
			sql_varchar_s="VARCHAR2";
			admin_s="SYSTEM";
			n_s="N";
			oracle_s=("O10EX"==i_db_soft_s)?"xe":"orcl";
		}
		else if("I"==i_db_s)
		{
			ix_s="ix";
			m_real1_s="I_"+i_system_s+"_REAL_MAST";
			m_real2_s=".";
			m_test1_s="I_"+i_system_s+"_TEST_MAST";
			m_test2_s=".";
			w_real1_s="I_"+i_system_s+"_REAL_WORK";
			w_real2_s=".";
			w_test1_s="I_"+i_system_s+"_TEST_WORK";
			w_test2_s=".";
			link_s="";
			c_s="||";
			end_s=";";
			ec_s=";";
			cursor1_s="CURSOR";
			cursor2_s="IS";
			set1_s="";
			set2_s=":=";
			from_dual_s="FROM SYSIBM.SYSDUMMY1";
			date_value_s="CURRENT TIMESTAMP";
			date_select_s="CURRENT TIMESTAMP";
			date8_select_s="(SUBSTR(CHAR(CURRENT DATE),1,4)||SUBSTR(CHAR(CURRENT DATE),6,2)||SUBSTR(CHAR(CURRENT DATE),9,2))";
			substr_s="SUBSTR";
			lock1_s="";
			lock2_s=" FOR UPDATE WITH RS";
			sql_yyyymm_s="SUBSTR(CHAR(CURRENT DATE),1,4)||SUBSTR(CHAR(CURRENT DATE),6,2)";
			sql_datetime_s="TIMESTAMP";
			sql_null_s="";
			sql_nchar_s="CHAR";
			sql_nvarchar_s="VARCHAR";
			sql_varchar_s="VARCHAR";
			admin_s="DB2ADMIN";
			n_s="";
		}
		else
		{
			m_real1_s="I_"+i_system_s+"_REAL_MAST";
			m_real2_s=".";
			m_test1_s="I_"+i_system_s+"_TEST_MAST";
			m_test2_s=".";
			w_real1_s="I_"+i_system_s+"_REAL_WORK";
			w_real2_s=".";
			w_test1_s="I_"+i_system_s+"_TEST_WORK";
			w_test2_s=".";
			link_s="...";
			c_s="||";
			end_s=";";
			ec_s=";";
			cursor1_s="CURSOR";
			cursor2_s="IS";
			set1_s="";
			set2_s=":=";
			date_value_s="NOW()";
			date_select_s="NOW()";
			date8_select_s="(SUBSTR(CAST(NOW() AS CHAR(10)),1,4)||SUBSTR(CAST(NOW() AS CHAR(10)),6,2)||SUBSTR(CAST(NOW() AS CHAR(10)),9,2))";
			substr_s="SUBSTR";
			lock1_s="";
			lock2_s=" FOR UPDATE";
			sql_yyyymm_s="SUBSTR(CAST(NOW() AS CHAR(10)),1,4)||SUBSTR(CAST(NOW() AS CHAR(10)),6,2)";
			sql_datetime_s="TIMESTAMP";
			sql_null_s="";
			sql_nchar_s="CHAR";
			sql_nvarchar_s="VARCHAR";
			sql_varchar_s="VARCHAR";
			admin_s="postgres";
			n_s="";
		}
		return 0;
	}
}
