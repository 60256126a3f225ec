/*
 * Runs ic_section script commands against the PostgreSQL test database. level makes a time-job
 * ic_z with job permission ZZZZ and its language texts; run puts lines into BEGIN and runs that
 * section; value reads a name back; rows reads the first column of a query through the REAL DBO
 * ZZZZ login. Each fact covers one group of commands: cursors and SQL_SET, INSERT and DBO_PROGRAM
 * modes, DDL, file export and import, objects, grants, failing statements and the commit of SET
 * _INSTANCE. Every fact ends with a rollback except the last, which commits only the deletion of
 * its own row.
 */
using System;
using System.IO;
using Xunit;

/// <summary>Script commands of ic_section run against the PostgreSQL test database (system DT).</summary>
[Collection("db")]
public class ic_section_sql_test
{
    /// <summary>
    /// ETC is the master table whose ZZZZ_@ rows the queries read; T is a work table the facts
    /// create.
    /// </summary>
    private const string ETC = "I_DT_REAL_MAST_ZZZZ.ZZZZ_ETC_TABLE";
    private const string T = "I_DT_REAL_WORK_ZZZZ.ZZZZ_S1";

    // A time-job level (program_c 'T') of job permission ZZZZ, as I5TIME has it before BEGIN.
    private static ic_z level()
    {
        ic_z z = ic_sql_db.z_new("P");
        z.common_counter();
        z.common_a.Add(new ic_data("!", z));
        z.program_c = 'T';
        z.program_o.job_permission_default_s = "ZZZZ";
        z.lang(Path.Combine(Path.GetDirectoryName(typeof(ic_sql_db).Assembly.Location), "../../../002_part/"));
        return z;
    }

    private static int run(ic_z z, params string[] i_line_sx)
    {
        z.program_o.BEGIN.name_s = "BEGIN";
        // The lines are joined with newlines and end with one before section() runs them.
        z.program_o.BEGIN.section_s = string.Join(Environment.NewLine, i_line_sx) + Environment.NewLine;
        return z.program_o.section("BEGIN", z.program_o.BEGIN);
    }

    private static string value(ic_z z, string i_name_s)
    {
        string s = "";
        char c = ' ';
        Assert.True(0 == z.program_o.set_data(ref s, ref c, i_name_s), z.err_s);
        return s;
    }

    // The first column of every row, as REAL DBO ZZZZ (the DBO_ commands' login) sees it.
    private static string rows(ic_z z, string i_sql_s)
    {
        Assert.True(0 == z.sql_o.sql_dbo_zzzz(i_sql_s), z.err_s);
        // The values are joined with single spaces, in query order.
        return string.Join(" ", z.sql_o.sql_a.ToArray());
    }

    [Fact]
    public void query_reads_rows_through_cursors_and_sql_set()
    {
        ic_z z = level();
        string sel_s = " FROM " + ETC + " WHERE ZZZZ_KEY1='ZZZZ_@' ORDER BY 1";
        // SQL1_FIRST rewinds the cursor, so W_K3 repeats the first key. The SQL2 loop appends each
        // ZZZZ_ETC to W_ALL until NEXT finds no row and jumps. SQL_SET takes the count and the
        // maximum in one row.
        Assert.Equal(0, run(z, "SQL1{SELECT ZZZZ_KEY2,ZZZZ_ETC" + sel_s + "};",
            "SQL1_NEXT{W_K1};", "SQL1_NEXT{W_K2,W_E2};", "SQL1_FIRST{};", "SQL1_NEXT{W_K3};",
            "SQL2{SELECT ZZZZ_ETC" + sel_s + "};",
            "L1:", "SQL2_NEXT{W_X}JUMP{L2};", "SET{W_ALL+=W_X};", "BACK{L1};", "L2:",
            "SQL_SET{W_N,W_V}{SELECT COUNT(*),MAX(ZZZZ_ETC)" + sel_s.Replace(" ORDER BY 1", "") + "};"));
        Assert.Equal(new[] { "ZZZZ_DATE_EN", "ZZZZ_DATE_JA", "Y/", "ZZZZ_DATE_EN", "15M/Y/", "4", "Y/" },
            new[] { value(z, "W_K1"), value(z, "W_K2"), value(z, "W_E2"), value(z, "W_K3"), value(z, "W_ALL"), value(z, "W_N"), value(z, "W_V") });
        // These query commands ran as the INP login.
        Assert.Equal("i_dt_real_inp_zzzz", z.sql_o.login_id_s.ToLower());
        z.sql_o.sql_close(z.ROLLBACK, 0);
    }

    [Fact]
    public void insert_and_program_add_change_cancel_and_read_rows()
    {
        ic_z z = level();
        // The last PROGRAM argument picks the action: 2 adds, 3 changes, 1 cancels by setting
        // Z_CANCEL (shown as X), and 0 reads the row back into the names. A second mode 2 on the
        // live A002 fails, and the SET after it on the same line catches that failure. Between
        // them, 3N and 3E leave A003 present with the name TWO.
        Assert.Equal(0, run(z, "DBO_CREATE_TABLE1{" + T + "}{CODE,C,4}{NAME,V,20,AMT,D,9,2};",
            "SET{WX.CODE='A001', WX.NAME='one', W2.AMT=1.5};", "DBO_INSERT{" + T + "}{WX.CODE,WX.NAME,W2.AMT};",
            "SET{WX.CODE='A002', WX.NAME='two'};", "DBO_PROGRAM{" + T + "}{WX.CODE}{WX.NAME}{2};",
            "DBO_PROGRAM{" + T + "}{WX.CODE}{WX.NAME}{2}SET{W_DUP='y'};",
            "SET{WX.NAME='TWO'};", "DBO_PROGRAM{" + T + "}{WX.CODE}{WX.NAME}{3};",
            "SET{WX.CODE='A001'};", "DBO_PROGRAM{" + T + "}{WX.CODE}{}{1};",
            "SET{WX.CODE='A003'};", "DBO_PROGRAM{" + T + "}{WX.CODE}{WX.NAME}{3N};", "DBO_PROGRAM{" + T + "}{WX.CODE}{WX.NAME}{3E};",
            "SET{WX.CODE='A002', WX.NAME='', W2.AMT=9};", "DBO_PROGRAM{" + T + "}{WX.CODE}{WX.NAME,W2.AMT}{0};"));
        Assert.Equal("y", value(z, "W_DUP")); // mode 2 on a live row: DATA COUNT[1]
        Assert.Equal("A001/one/1.50/X A002/TWO/0.00/- A003/TWO/0.00/-",
            rows(z, "SELECT CODE||'/'||NAME||'/'||AMT||'/'||CASE WHEN Z_CANCEL IS NULL THEN '-' ELSE 'X' END FROM " + T + " ORDER BY 1"));
        // Mode 0 replaced the blanked NAME and the 9 in AMT with the stored TWO and 0.00.
        Assert.Equal(new[] { "TWO", "0.00" }, new[] { value(z, "WX.NAME"), value(z, "W2.AMT") });
        z.sql_o.sql_close(z.ROLLBACK, 0);
    }

    [Fact]
    public void ddl_creates_an_index_and_drops_index_and_table()
    {
        ic_z z = level();
        // DBO_SET_TABLE{} fills the &. names with T's key and unique index 1. After the index is
        // dropped, DBO_SET_TABLE{X} leaves &X.INDEX_1 empty. The second DROP_TABLE, on a table
        // already gone, does not fail the run, and IF_TABLE then leaves W_G at '-'.
        Assert.Equal(0, run(z, "DBO_CREATE_TABLE1{" + T + "}{CODE,C,4}{NAME,V,20};", "DBO_CREATE_INDEX{" + T + "}{1}{NAME}{U};",
            "SET{W_F='-', W_G='-'};", "DBO_IF_TABLE{" + T + "}SET{W_F='found'};", "DBO_SET_TABLE{}{" + T + "};",
            "DBO_DROP_INDEX{" + T + "}{1};", "DBO_SET_TABLE{X}{" + T + "};",
            "DBO_DROP_TABLE{" + T + "};", "DBO_DROP_TABLE{" + T + "};", "DBO_IF_TABLE{" + T + "}SET{W_G='found'};"));
        Assert.Equal(new[] { "found", "-", "CODE", "NAME", "UNIQUE", "CODE", "" },
            new[] { value(z, "W_F"), value(z, "W_G"), value(z, "&.KEY"), value(z, "&.INDEX_1"), value(z, "&.INDEX_UNIQUE_1"), value(z, "&X.KEY"), value(z, "&X.INDEX_1") });
        z.sql_o.sql_close(z.ROLLBACK, 0);
    }

    [Fact]
    public void sql_file_exports_rows_that_insert_file_imports()
    {
        ic_z z = level();
        string f_s = "ic_section_sql_test.txt", t2_s = "I_DT_REAL_WORK_ZZZZ.ZZZZ_S2";
        // LOGIN_ runs as _LOGIN_ID, here REAL DBO ZZZZ in lower case: the same transaction as DBO_
        Assert.Equal(0, run(z, "SET{_LOGIN_ID='i_dt_real_dbo_zzzz', _LOGIN_PASSWORD='" + ic_sql_db.REAL_PW + "'};",
            "LOGIN_SQL_FILE{" + f_s + "}{OT}{}{SELECT ZZZZ_KEY2,ZZZZ_ETC,CAST('2024-01-02 03:04:05.678' AS TIMESTAMP) FROM "
                + ETC + " WHERE ZZZZ_KEY1='ZZZZ_@' ORDER BY 1};", "SET{W_FC=_FILE_RECORD_COUNT};",
            "LOGIN_CREATE_TABLE1{" + t2_s + "}{K,C,30}{V,C,10,AT,E};",
            "LOGIN_INSERT_FILE{" + t2_s + "}{K,V,AT}{" + z.job_s + f_s + "}{};"));
        File.Delete(z.job_s + f_s);
        Assert.Equal("4", value(z, "W_FC"));
        Assert.Equal("ZZZZ_DATE_EN/M//2024-01-02 03:04:05.678 ZZZZ_DATE_JA/Y//2024-01-02 03:04:05.678 "
            + "ZZZZ_VERSION1/5/2024-01-02 03:04:05.678 ZZZZ_VERSION2/1/2024-01-02 03:04:05.678",
            rows(z, "SELECT K||'/'||V||'/'||AT FROM " + t2_s + " ORDER BY 1"));
        // an empty name skips a file column; numbers and texts of the file go in as values
        File.WriteAllText(z.job_s + f_s, "B1\tskip\t2.5\ta{0}'\nB2\tskip\t\t\n");
        // The empty name in K,,N,V skips the second file column; B2's empty N goes in as 0.00, and
        // a{0}' goes in unchanged.
        Assert.Equal(0, run(z, "LOGIN_CREATE_TABLE1{" + t2_s + "3}{K,C,4}{N,D,9,2,V,V,10};",
            "LOGIN_INSERT_FILE{" + t2_s + "3}{K,,N,V}{" + z.job_s + f_s + "}{};"));
        Assert.Equal("B1/2.50/a{0}' B2/0.00/ ", rows(z, "SELECT K||'/'||N||'/'||V FROM " + t2_s + "3 ORDER BY 1"));
        File.WriteAllText(z.job_s + f_s, "B3\tskip\tn/a\t\n");
        // "n/a" in the number column fails the import, and err_s names the value.
        Assert.NotEqual(0, run(z, "LOGIN_INSERT_FILE{" + t2_s + "3}{K,,N,V}{" + z.job_s + f_s + "}{};"));
        Assert.Equal("(n/a) Not Decimal", z.err_s);
        File.Delete(z.job_s + f_s);
        z.sql_o.sql_close(z.ROLLBACK, 0);
    }

    [Fact]
    public void objects_view_function_and_trigger_are_created_and_dropped()
    {
        ic_z z = level();
        string f_s = "I_DT_REAL_WORK_ZZZZ.ZZZZ_F1", v_s = "I_DT_REAL_WORK_ZZZZ.ZZZZ_V1";
        // The function sets NEW.NAME to t before each insert through trigger ZZZZ_TR1, so the view
        // returns t though x was inserted. The trigger is dropped twice, the second time when it
        // is already gone, and the run still returns 0.
        Assert.Equal(0, run(z, "DBO_CREATE_TABLE1{" + T + "}{CODE,C,4}{NAME,V,20};",
            "DBO_CREATE_OBJECT{" + f_s + "}{FUNC}{() RETURNS TRIGGER AS 'BEGIN NEW.NAME=''t''; RETURN NEW; END' LANGUAGE plpgsql};",
            "DBO_CREATE_OBJECT{ZZZZ_TR1}{TRIG}{BEFORE INSERT ON " + T + " FOR EACH ROW EXECUTE FUNCTION " + f_s + "()};",
            "DBO_CREATE_OBJECT{" + v_s + "}{VIEW}{AS SELECT NAME FROM " + T + "};",
            "SET{WX.CODE='A001', WX.NAME='x'};", "DBO_INSERT{" + T + "}{WX.CODE,WX.NAME};", "DBO_SQL_SET{W_T}{SELECT NAME FROM " + v_s + "};",
            "DBO_DROP_OBJECT{ZZZZ_TR1}{TRIG};", "DBO_DROP_OBJECT{ZZZZ_TR1}{TRIG};",
            "DBO_DROP_OBJECT{" + v_s + "}{VIEW};", "DBO_DROP_OBJECT{" + f_s + "}{FUNC};"));
        Assert.Equal("t", value(z, "W_T"));
        // PostgreSQL keeps unquoted names in lower case, hence zzzz_tr1 and zzzz_f1; the two zeros
        // show that trigger and function are gone.
        Assert.Equal("0 0", rows(z, "SELECT COUNT(*) FROM pg_trigger WHERE tgname='zzzz_tr1' UNION ALL SELECT COUNT(*) FROM pg_proc WHERE proname='zzzz_f1'"));
        z.sql_o.sql_close(z.ROLLBACK, 0);
    }

    [Fact]
    public void grant_permission_grants_the_table_group_to_the_roles_of_a_permission()
    {
        ic_z z = level();
        string g_s = "I_DT_REAL_WORK_ZZZZ.ABCD_G";
        // has builds a DBO_SQL_SET that stores, in n_s, whether the OUT role may SELECT from t_s.
        Func<string, string, string> has = (n_s, t_s) => "DBO_SQL_SET{" + n_s + "}{SELECT HAS_TABLE_PRIVILEGE('i_dt_real_out_zzzz','" + t_s + "','SELECT')};";
        // GRANT of a ZZZZ table before: GRANT_PERMISSION takes the group of its own table
        Assert.Equal(0, run(z, "DBO_CREATE_TABLE1{" + T + "}{CODE,C,4}{};", "DBO_CREATE_TABLE1{" + g_s + "}{CODE,C,4}{};",
            "DBO_GRANT{" + T + "}{}{};", has("W_P0", T),
            "DBO_GRANT_PERMISSION{" + g_s + "}{}{ZZZZ}{};", has("W_P1", g_s),
            "DBO_REVOKE_PERMISSION{" + g_s + "}{}{ZZZZ}{};", has("W_P2", g_s)));
        // T's own grant and the ZZZZ permission grant give True; after the revoke, the group table
        // gives False.
        Assert.Equal(new[] { "True", "True", "False" }, new[] { value(z, "W_P0"), value(z, "W_P1"), value(z, "W_P2") });
        z.sql_o.sql_close(z.ROLLBACK, 0);
    }

    [Fact]
    public void a_failing_statement_is_caught_by_the_next_command_or_ends_the_script()
    {
        ic_z z = level();
        // A command after a failing SQL on the same line catches the failure: W_E is set, and
        // db_error_s keeps PostgreSQL's syntax error code 42601 with a P in front.
        Assert.Equal(0, run(z, "SQL{SELEC 1}SET{W_E='caught'};"));
        Assert.Equal("caught", value(z, "W_E"));
        Assert.Equal("P42601", z.db_error_s);
        // With nothing to catch the failure, the run returns 1 and sw_err 9, err2_s and err3_s
        // hold the section and the statement, and the next line never runs, so W_E is still
        // caught.
        Assert.Equal(1, run(z, "SQL{SELEC 2};", "SET{W_E='after'};"));
        Assert.Equal(new object[] { 9, "[BEGIN]", "SELEC 2", "caught" }, new object[] { z.sw_err, z.err2_s, z.err3_s, value(z, "W_E") });
        // With C_ERROR set to 1, the same kind of failure gives sw_err 5.
        z.program_o.control_ix[z.program_o.C_ERROR] = 1;
        Assert.Equal(1, run(z, "SQL{SELEC 3};"));
        Assert.Equal(5, z.sw_err);
        z.sql_o.sql_close(z.ROLLBACK, 0);
    }

    [Fact]
    public void set_instance_commits_and_the_end_of_a_run_rolls_back()
    {
        ic_z z = level();
        z.program_c = 'F';
        Func<string, string> ins = k_s => "DBO_SQL{INSERT INTO " + ETC + "(ZZZZ_KEY1,ZZZZ_KEY2) VALUES('ZZZZ_#','" + k_s + "')};";
        // SET{_INSTANCE} commits the C1 insert, and the rollback below undoes R1. A new connection
        // then finds C1 alone, deletes it and commits.
        Assert.Equal(0, run(z, ins("C1"), "SET{_INSTANCE='" + ic_sql_db.DB + "'};", ins("R1")));
        z.sql_o.sql_close(z.ROLLBACK, 1); // as ic_sc.main ends
        ic_z z2 = ic_sql_db.z_new("P");
        Assert.Equal("C1", rows(z2, "SELECT ZZZZ_KEY2 FROM " + ETC + " WHERE ZZZZ_KEY1='ZZZZ_#'"));
        rows(z2, "DELETE FROM " + ETC + " WHERE ZZZZ_KEY1='ZZZZ_#'");
        z2.sql_o.sql_close(z2.COMMIT, 0);
    }
}
