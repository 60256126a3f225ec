/*
 * Tests ic_sql against the DT database that the shared "db" collection fixture builds once. Each
 * test makes its z with ic_sql_db.z_new and picks the database driver letter it passes in. Most
 * tests work inside one open transaction and end with sql_close(ROLLBACK, 0), so their rows never
 * reach other tests. The checks cover the counts set after each statement, how values come back as
 * strings, error codes, commit and rollback, and ODBC with numbered parameters.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;

[Collection("db")]
public class ic_sql_test
{
	/// <summary>
	/// Returns the data of the first entry with that name, or null if there is none.
	/// </summary>
	private static string data(ArrayList i_a, string i_name_s)
	{
		foreach(ic_data d in i_a)
			if(i_name_s == d.name_s)
				return d.data_s;
		return null;
	}

	[Fact]
	public void query_reads_the_etc_rows()
	{
		ic_z z = ic_sql_db.z_new("P");
		ArrayList a = new ArrayList();
		Assert.Equal(0, z.sql_o.select_etc(a, "@"));
		// The "@" rows have 4 records of 2 columns. The same call also sets date_sep_s.
		Assert.Equal(4, z.db_record_cnt);
		Assert.Equal(2, z.db_column_cnt);
		Assert.Equal("" + ic_version.version1, data(a, "ZZZZ_VERSION1"));
		Assert.Equal("/", z.date_sep_s);
	}

	[Fact]
	public void an_error_row_keeps_a_message_that_ends_in_a_surrogate_pair()
	{
		ic_z z = ic_sql_db.z_new("P");
		z.test_s = "REAL";
		z.job_s = "ZZZZ000001";
		// The message ends in an emoji, which is a surrogate pair in UTF-16. Reading it back whole
		// shows that no step cut the pair in half.
		Assert.Equal(0, z.error_log("bad \U0001F600"));
		Assert.Equal(0, z.sql_o.sql_dbo_zzzz("SELECT ZZZZ_ERROR FROM " + z.sql_o.m_real_dbo_zzzz() + "_I_ERROR_TABLE WHERE ZZZZ_JOB='ZZZZ000001'"));
		Assert.Equal("bad \U0001F600", z.sql_o.sql_a[0]);
		z.sql_o.sql_close(z.ROLLBACK, 0);
	}

	[Fact]
	public void update_counts_the_changed_rows()
	{
		ic_z z = ic_sql_db.z_new("P");
		Assert.Equal(0, z.sql_o.sql_dbo_zzzz("UPDATE " + z.sql_o.m_real_dbo_zzzz() + "_ETC_TABLE SET ZZZZ_ETC=ZZZZ_ETC WHERE ZZZZ_KEY1='ZZZZ_@'"));
		// The update changes nothing, yet all 4 matched rows count as affected. db_column_cnt is 0
		// because no result set comes back.
		Assert.Equal(4, z.db_affected_cnt);
		Assert.Equal(0, z.db_column_cnt);
		z.sql_o.sql_close(z.ROLLBACK, 0);
	}

	[Fact]
	public void ddl_creates_a_table_that_set_table_describes()
	{
		ic_z z = ic_sql_db.z_new("P");
		string t_s = "I_DT_REAL_WORK_ZZZZ.ZZZZ_TA";
		// Column specs are comma lists. The dictionary check below shows how AMT's DECIMAL(9,2) is
		// described.
		Assert.Equal(0, z.sql_o.create_table(t_s, "CODE,C,4", "AMT,D,9,2,AT,E", "", "DBO", "CREATE_TABLE1"));
		ArrayList a = new ArrayList();
		Assert.Equal(0, z.sql_o.set_table(a, "", t_s, "DBO"));
		Assert.Equal("CODE", data(a, "&KEY"));
		Assert.Equal("WX.CODE,W2.AMT,WE.AT", data(a, "&WORK"));
		Assert.Equal("DECIMAL(9,2)", data(a, "&C3&AMT"));
		z.sql_o.sql_close(z.ROLLBACK, 0);
	}

	[Fact]
	public void set_dictionary_writes_the_decimal_scale()
	{
		ic_z z = ic_sql_db.z_new("P");
		Assert.Equal(0, z.sql_o.sql_dbo_zzzz("INSERT INTO " + z.sql_o.m_real_dbo_zzzz() + "_I_DICTIONARY_TABLE(ZZZZ_LANG,ZZZZ_DATA_NAME,"
			+ "ZZZZ_DEFAULT_TYPE,ZZZZ_DEFAULT_LENGTH1,ZZZZ_DEFAULT_LENGTH2) VALUES('JA','AMT','DECIMAL',9,2)"));
		ArrayList a = new ArrayList();
		Assert.Equal(0, z.sql_o.set_dictionary(a, "AMT"));
		Assert.Equal("DECIMAL(9,2)", data(a, "&C3&AMT"));
		z.sql_o.sql_close(z.ROLLBACK, 0);
	}

	[Fact]
	public void file2_writes_csv_lines()
	{
		ic_z z = ic_sql_db.z_new("P");
		string f_s = Path.GetTempFileName();
		// With FILE2 the rows go to f_s and not to sql_a, but the record and column counts are
		// still set.
		Assert.Equal(0, z.sql_o.sql(z.sql_o.sql_a, "FILE2", "REAL", "DBO", "ZZZZ",
			"SELECT 'a,b',CAST('2024-01-02 03:04:05.678' AS TIMESTAMP),NULL UNION ALL SELECT 'c',NULL,1", f_s, "OT", ""));
		Assert.Equal(2, z.db_record_cnt);
		Assert.Equal(3, z.db_column_cnt);
		Assert.Empty(z.sql_o.sql_a);
		// A field with a comma is quoted, NULL becomes an empty field, and the timestamp keeps its
		// milliseconds.
		Assert.Equal(new[] { "\"a,b\",2024-01-02 03:04:05.678,", "c,,1" }, File.ReadAllLines(f_s));
		File.Delete(f_s);
	}

	[Fact]
	public void values_come_back_as_strings_the_callers_read()
	{
		ic_z z = ic_sql_db.z_new("P");
		Assert.Equal(0, z.sql_o.sql_dbo_zzzz("SELECT NULL,CAST('2024-01-02 03:04:05.678' AS TIMESTAMP),CAST('ab' AS CHAR(5)),"
			+ "CAST(1.5 AS DECIMAL(5,2)),CAST('x ' AS VARCHAR(5)),'" + z.sql_string("a\\b") + "'," + z.db_o.date8_select_s));
		// NULL comes back as "", and the timestamp as yyyyMMddHHmmssfff. CHAR(5) loses its
		// padding, but VARCHAR keeps "x ". DECIMAL keeps its scale as "1.50". The backslash
		// survives sql_string, and date8_select_s yields today as yyyyMMdd.
		Assert.Equal(new object[] { "", "20240102030405678", "ab", "1.50", "x ", "a\\b", DateTime.Now.ToString("yyyyMMdd") },
			z.sql_o.sql_a.ToArray());
	}

	[Fact]
	public void errors_give_p_not_exist_or_p_and_the_sqlstate()
	{
		ic_z z = ic_sql_db.z_new("P");
		// Failures return 5, and sql_s keeps the statement that failed.
		Assert.Equal(5, z.sql_o.sql_dbo_zzzz("DROP TABLE I_DT_REAL_WORK_ZZZZ.ZZZZ_NONE"));
		Assert.Equal("P_NOT_EXIST", z.db_error_s);
		Assert.Equal("DROP TABLE I_DT_REAL_WORK_ZZZZ.ZZZZ_NONE", z.sql_s);
		Assert.Equal(5, z.sql_o.sql_dbo_zzzz("SELEC 1"));
		// A syntax error gives "P" followed by its SQLSTATE.
		Assert.Equal("P42601", z.db_error_s);
		Assert.NotEqual("", z.err_s);
	}

	[Fact]
	public void a_statement_after_a_failed_one_still_runs_in_the_transaction()
	{
		ic_z z = ic_sql_db.z_new("P");
		string t_s = z.sql_o.m_real_dbo_zzzz() + "_ETC_TABLE";
		Assert.Equal(0, z.sql_o.sql_dbo_zzzz("INSERT INTO " + t_s + "(ZZZZ_KEY1,ZZZZ_KEY2) VALUES('ZZZZ_%','SP')"));
		// The same key is inserted twice. The second insert fails, but the SELECT after it must
		// still work in the same transaction, and db_error_s is cleared again.
		Assert.Equal(5, z.sql_o.sql_dbo_zzzz("INSERT INTO " + t_s + "(ZZZZ_KEY1,ZZZZ_KEY2) VALUES('ZZZZ_%','SP')"));
		Assert.Equal(0, z.sql_o.sql_dbo_zzzz("SELECT ZZZZ_KEY2 FROM " + t_s + " WHERE ZZZZ_KEY1='ZZZZ_%'"));
		Assert.Equal(new object[] { "SP" }, z.sql_o.sql_a.ToArray());
		Assert.Equal("", z.db_error_s);
		z.sql_o.sql_close(z.ROLLBACK, 0);
	}

	[Fact]
	public void close_commits_or_rolls_back()
	{
		ic_z z = ic_sql_db.z_new("P");
		string t_s = z.sql_o.m_real_dbo_zzzz() + "_ETC_TABLE";
		string sel_s = "SELECT ZZZZ_KEY2 FROM " + t_s + " WHERE ZZZZ_KEY1='ZZZZ_%'";
		z.sql_o.sql_dbo_zzzz("INSERT INTO " + t_s + "(ZZZZ_KEY1,ZZZZ_KEY2) VALUES('ZZZZ_%','RB')");
		// The rolled-back RB row must not stay, while the committed CM row must; the assertion
		// below expects only CM.
		z.sql_o.sql_close(z.ROLLBACK, 1);
		z.sql_o.sql_dbo_zzzz("INSERT INTO " + t_s + "(ZZZZ_KEY1,ZZZZ_KEY2) VALUES('ZZZZ_%','CM')");
		z.sql_o.sql_close(z.COMMIT, 1);
		Assert.Equal(0, z.sql_o.sql_dbo_zzzz(sel_s));
		Assert.Equal(new object[] { "CM" }, z.sql_o.sql_a.ToArray());
		// The row was committed, so it is deleted and committed again to leave the table as it
		// was.
		z.sql_o.sql_dbo_zzzz("DELETE FROM " + t_s + " WHERE ZZZZ_KEY1='ZZZZ_%'");
		z.sql_o.sql_close(z.COMMIT, 0);
	}

	[Fact]
	public void odbc_driver_queries_postgresql_and_reports_the_native_error()
	{
		string ini_s = Path.GetTempFileName();
		// A temporary odbc.ini, named through ODBCINI, gives data source I5TEST, which points the
		// PostgreSQL Unicode driver at the test database. instance_s then names that data source.
		File.WriteAllText(ini_s, "[I5TEST]\nDriver=PostgreSQL Unicode\nServername=127.0.0.1\nPort=5432\nDatabase=" + ic_sql_db.DB + "\n");
		Environment.SetEnvironmentVariable("ODBCINI", ini_s);
		ic_z z = ic_sql_db.z_new("I");
		z.instance_s = "I5TEST";
		z.program_o.login_id_s = "i_dt_real_dbo_zzzz";
		z.program_o.login_password_s = ic_sql_db.REAL_PW;
		Assert.Equal(0, z.sql_o.sql_usr("SELECT ZZZZ_ETC FROM I_DT_REAL_MAST_ZZZZ.ZZZZ_ETC_TABLE WHERE ZZZZ_KEY2='ZZZZ_VERSION1'", "LOGIN"));
		Assert.Equal(new object[] { "" + ic_version.version1 }, z.sql_o.sql_a.ToArray());
		// markers of new SQL out of order and repeated, bound by number
		z.sql_o.parameter_a.AddRange(new object[] { "a", "b" });
		Assert.Equal(0, z.sql_o.sql_usr("SELECT {1}||{0}||{1}", "LOGIN"));
		Assert.Equal(new object[] { "bab" }, z.sql_o.sql_a.ToArray());
		Assert.Equal(5, z.sql_o.sql_usr("SELECT 1 FROM I_DT_REAL_MAST_ZZZZ.ZZZZ_NONE", "LOGIN"));
		// Errors through ODBC put "I" first in db_error_s.
		Assert.StartsWith("I", z.db_error_s);
		z.sql_o.sql_close(z.ROLLBACK, 0);
		File.Delete(ini_s);
	}

	/// <summary>
	/// Port 1 is written after a comma for M and after a colon for O. With a 2 s timeout, each
	/// driver must fail with 5 and a message.
	/// </summary>
	[Theory]
	[InlineData("M", "127.0.0.1,1")]
	[InlineData("O", "127.0.0.1:1")]
	public void m_and_o_report_an_unreachable_server(string i_db_soft_s, string i_server_s)
	{
		ic_z z = ic_sql_db.z_new(i_db_soft_s);
		z.server_name_s = i_server_s;
		z.timeout_connect = 2;
		Assert.Equal(5, z.sql_o.sql_dbo_zzzz("SELECT 1"));
		Assert.NotEqual("", z.err_s);
	}
}
