/*
 * Tests the I5TIME job-group runner against the PostgreSQL test database. The constructor empties
 * the menu, program, use, time and time-log tables and seeds group ABCD5101, whose steps each
 * insert their own step code into a scratch table. run fills a fresh time::ic_z as option() would,
 * selects the group's steps from the menu table and runs each step's BEGIN section, logging START
 * and STOP. A failure jumps to the error path, which records the error. rows reads results back
 * and rolls back, so the tests compare joined strings.
 */
extern alias time;
using System;
using System.Collections;
using System.IO;
using Xunit;

// A job ABCD5101 of steps 01, 02 (and 03, only for TEST) run as I5TIME.Main runs it after option().
[Collection("db")]
public class I5TIME_batch_test
{
    /// <summary>
    /// Scratch table the step programs write into; its rows show which steps actually ran, and how
    /// often.
    /// </summary>
    const string T_S = "I_DT_REAL_WORK_ZZZZ.ZZZZ_TIME_T";
    public I5TIME_batch_test()
    {
        // Setup uses the test's own ic_z on the P driver, and every statement must return 0 or the
        // test fails with z.err_s.
        ic_z z = ic_sql_db.z_new("P");
        string m_s = z.sql_o.m_real_dbo_zzzz();
        // Recreates the scratch table, grants it to I_DT_REAL_INP_ZZZZ, and clears menu 51, jobs
        // ABCD51.. and all use, time and log rows, so each test starts from the same state.
        foreach (string s in new[] { "DROP TABLE IF EXISTS " + T_S, "CREATE TABLE " + T_S + "(ZZZZ_STEP CHAR(2))",
            "GRANT ALL ON " + T_S + " TO I_DT_REAL_INP_ZZZZ", "DELETE FROM " + m_s + "_I_MENU_TABLE WHERE ZZZZ_MENU1='51'", "DELETE FROM " + m_s + "_I_PROGRAM_TABLE WHERE ZZZZ_JOB LIKE 'ABCD51%'",
            "DELETE FROM " + m_s + "_I_USE_TABLE", "DELETE FROM " + m_s + "_I_TIME_TABLE", "DELETE FROM " + m_s + "_I_TIME_LOG_TABLE" })
            Assert.True(0 == z.sql_o.sql_dbo_zzzz(s), z.err_s);
        // Three steps 01..03 under ABCD/51/01; step 03 is flagged TEST, so it is selected only
        // when test_s is TEST or the option is TRACE.
        for (int i = 1; 3 >= i; i++)
        {
            z.sql_o.sql_dbo_zzzz("INSERT INTO " + m_s + "_I_MENU_TABLE(ZZZZ_LANG,ZZZZ_MENU0,ZZZZ_MENU1,ZZZZ_MENU2,ZZZZ_MENU3,ZZZZ_MENU,"
                + "ZZZZ_TEST,ZZZZ_PERMISSION,ZZZZ_PROGRAM_KIND) VALUES('JA','ABCD','51','01','0" + i + "','STEP " + i + "','"
                + (3 == i ? "TEST" : " ") + "','ZZZZ','INPUT')");
            // Job codes are the group code plus the step, e.g. ABCD510102; the doubled quotes
            // leave the program text as SQL{INSERT INTO ... VALUES('02')}.
            z.sql_o.sql_dbo_zzzz("INSERT INTO " + m_s + "_I_PROGRAM_TABLE(ZZZZ_JOB,ZZZZ_SEQ,ZZZZ_PROGRAM) VALUES('ABCD51010" + i
                + "',1,'SQL{INSERT INTO " + T_S + " VALUES(''0" + i + "'')};')");
        }
        // The commit makes the seed visible to the separate ic_z that run creates.
        z.sql_o.sql_close(z.COMMIT, 0);
    }

    // 001_part/src/I5TIME.cs:124-238 on a z that option() would have set: batch with the job argument ABCD5101<menu3_s>,
    // or, given path_s, CGI after ic_cgi.begin of a GET of path_s?query_s.
    static time::ic_z run(string opt_s, string menu3_s, string path_s = null, string query_s = "")
    {
        time::ic_z z = new time::ic_z();
        z.system_s = "DT"; z.server_name_s = "127.0.0.1"; z.instance_s = ic_sql_db.DB; z.timeout_connect = 5;
        z.lang_s = z.lang_system_s = "JA"; z.test_s = "REAL";
        // The database passwords are derived with pwddb from the test passwords before set_db_soft
        // selects the P driver.
        z.password_real_s = time::ic_password.pwddb(ic_sql_db.REAL_PW, "_PASSWORD_REAL", z, "IN");
        z.password_test_s = time::ic_password.pwddb(ic_sql_db.TEST_PW, "_PASSWORD_TEST", z, "IN");
        z.set_db_soft("P");
        z.person_s = " (TIME)"; z.common_counter();
        z.jobg_begin_time_s = z.datetime(DateTime.Now, 0);
        // CGI mode: the request comes from environment variables, and ic_cgi.begin parses the path
        // into test flag, language and job; the test fails here if begin refuses it.
        if (null != path_s)
        {
            Environment.SetEnvironmentVariable("REQUEST_METHOD", "GET");
            Environment.SetEnvironmentVariable("QUERY_STRING", query_s);
            z.sw_cgi = 1;
            Assert.True(new time::ic_cgi(z).begin(path_s, new[] { "dt" }));
        }
        z.program_list_o = new time::ic_program_list(z);
        z.program_o.job_permission_s = "ZZZZ";
        z.program_c = 'T';
        string jobg_s;
        // Batch job is the group code plus menu3, or two blanks when none is given, e.g. "02"
        // gives ABCD510102 and "" gives "ABCD5101  ".
        if (0 == z.sw_cgi)
            jobg_s = z.jobg_job_s = z.job_s = "ABCD5101" + ("" == menu3_s ? "  " : menu3_s);
        else
        {
            // CGI takes the step from the parsed job, e.g. ABCD800001 gives 01, and runs one step,
            // or TRACE when the path said TEST.
            jobg_s = z.jobg_job_s = z.job_s;
            menu3_s = z.job_s.Substring(8, 2);
            opt_s = ("TEST" == z.test_s) ? "TRACE" : "ONE";
        }
        ArrayList menu_a = new ArrayList();
        // Every failing call jumps to L0, which records the error; err_s then holds its text.
        if (0 != z.program_o.read_etc()) goto L0;
        z.time_send("", z.jobg_job_s, "BEGIN", opt_s);
        // No menu3 selects every step above 00; ALL and AT take menu3 and later steps, the other
        // options exactly menu3. Unless the option is TRACE, TEST rows are dropped in REAL, e.g.
        // AT with 02 gives ZZZZ_MENU3>='02' AND ZZZZ_TEST IN(' ').
        if (0 != z.sql_o.sql_dbo_zzzz(menu_a, "SELECT ZZZZ_MENU3,ZZZZ_MENU FROM " + z.sql_o.m_real_dbo_zzzz() + "_I_MENU_TABLE "
            + "WHERE ZZZZ_LANG='JA' AND ZZZZ_MENU0='ABCD' AND ZZZZ_MENU1='" + jobg_s.Substring(4, 2) + "' AND ZZZZ_MENU2='" + jobg_s.Substring(6, 2) + "' AND ZZZZ_MENU3"
            + ("" == menu3_s ? ">'00'" : (z.equal(opt_s, "ALL", "AT") ? ">" : "") + "='" + menu3_s + "' ")
            + ("TRACE" != opt_s ? " AND ZZZZ_TEST IN(' '" + ("TEST" != z.test_s ? ")" : ",'TEST')") : "") + " AND Z_CANCEL IS NULL")) goto L0;
        z.program_list_o.add_last();
        // menu_a holds both selected columns flat, so each step uses two entries: its code, then
        // its name.
        for (int i = 0; menu_a.Count > i; i += 2)
        {
            z.begin_time_s = z.datetime(DateTime.Now, 0);
            // Deleting and re-adding the last program level gives each step a fresh level.
            z.program_list_o.del_last(); z.program_list_o.add_last();
            z.job_s = jobg_s.Substring(0, 8) + menu_a[i]; z.job_name_s = (string)menu_a[i + 1];
            z.update_time("RUN", "");
            z.insert_time_log("", z.job_s, "START", z.job_name_s);
            // A step runs by reading its program, fetching it and running BEGIN, which fetch
            // leaves to the caller in mode 'T'.
            if (0 != z.read_program() || 0 != z.program_o.fetch() || 0 != z.program_o.section("BEGIN", z.program_o.BEGIN)) goto L0;
            z.use_job(1);
            z.insert_time_log(z.begin_time_s, z.job_s, "STOP", z.job_name_s);
            // Only ALL and AT go on; any other option stops after the first selected step.
            if ("ALL" != opt_s && "AT" != opt_s) break;
        }
        // On success the group job is restored before END is sent, and err_s is cleared so tests
        // can check it.
        z.job_s = jobg_s;
        z.time_send(z.jobg_begin_time_s, z.job_s, "END", opt_s);
        z.update_time("", "");
        z.err_s = "";
        return z;
        L0:;
        z.end_time_s = z.datetime(DateTime.Now, 0);
        // The three error texts are joined and fitted to 200 characters for both the ERROR message
        // and the time row.
        z.time_send(z.jobg_begin_time_s, z.job_s, "ERROR", z.set_form_length(z.err_s + " " + z.err2_s + " " + z.err3_s, 200));
        z.update_time("ERROR", z.set_form_length(z.err_s + " " + z.err2_s + " " + z.err3_s, 200));
        return z;
    }
    static string rows(time::ic_z z, string sql_s)
    {
        // The _I_ table names get the database prefix; the rollback ends the read, and sql_a is
        // joined with '|', so two rows of two columns give a|b|c|d.
        Assert.True(0 == z.sql_o.sql_dbo_zzzz(sql_s.Replace("_I_", z.sql_o.m_real_dbo_zzzz() + "_I_")), z.err_s);
        z.sql_o.sql_close(z.ROLLBACK, 0);
        return string.Join("|", (string[])z.sql_o.sql_a.ToArray(typeof(string)));
    }

    [Fact]
    public void steps_run_and_are_recorded_and_an_error_in_the_second_stops_the_group()
    {
        Directory.CreateDirectory("/home/I/FILE/SHARE/MESSAGE");
        time::ic_z z = run("ALL", "");
        Assert.True("" == z.err_s, z.err_s);
        // the group's row is found by its code, shorter than the column, and updated
        Assert.Equal("ABCD5101||+|+", rows(z, "SELECT ZZZZ_JOB,ZZZZ_STATUS,CASE WHEN ZZZZ_BEGIN_TIME=' ' THEN '-' ELSE '+' END,"
            + "CASE WHEN Z_CHANGE IS NULL THEN '-' ELSE '+' END FROM _I_TIME_TABLE WHERE ZZZZ_JOB='ABCD5101'"));
        string log_s = "SELECT ZZZZ_JOB,ZZZZ_KIND,ZZZZ_NAME,CASE WHEN ZZZZ_BEGIN_TIME=' ' THEN '-' ELSE '+' END FROM _I_TIME_LOG_TABLE ORDER BY Z_ADD";
        Assert.Equal("ABCD510101|START|STEP 1|-|ABCD510101|STOP|STEP 1|+|ABCD510102|START|STEP 2|-|ABCD510102|STOP|STEP 2|+", rows(z, log_s));
        Assert.Equal("ABCD5101|| |ABCD510101|RUN| |ABCD510102|RUN| ", rows(z, "SELECT ZZZZ_JOB,ZZZZ_STATUS,ZZZZ_MESSAGE FROM _I_TIME_TABLE ORDER BY 1"));
        // An insert into a missing table is appended to step 02, so its second run fails after its
        // own insert.
        z.sql_o.sql_dbo_zzzz("UPDATE " + z.sql_o.m_real_dbo_zzzz() + "_I_PROGRAM_TABLE SET ZZZZ_PROGRAM=ZZZZ_PROGRAM||'SQL{INSERT INTO NO_SUCH_T VALUES(1)};' WHERE ZZZZ_JOB='ABCD510102'");
        z.sql_o.sql_close(z.COMMIT, 0);
        z = run("ALL", "");
        Assert.StartsWith("ABCD510102|ERROR|", rows(z, "SELECT ZZZZ_JOB,ZZZZ_STATUS,ZZZZ_MESSAGE FROM _I_TIME_TABLE WHERE ZZZZ_STATUS='ERROR'"));
        Assert.Contains("no_such_t", rows(z, "SELECT ZZZZ_MESSAGE FROM _I_TIME_TABLE WHERE ZZZZ_STATUS='ERROR'"));
        // The log ends at step 02's START, because the STOP entry is written only after the
        // section succeeds.
        Assert.EndsWith("ABCD510101|STOP|STEP 1|+|ABCD510102|START|STEP 2|-", rows(z, log_s));
        // Step 02's insert from the failing run does not remain: only 01 and 02 from the first run
        // plus 01 from the second.
        Assert.Equal("01|01|02", rows(z, "SELECT ZZZZ_STEP FROM " + T_S + " ORDER BY 1"));
        // use_job runs after a successful section, so step 01 counts 2 and step 02 only 1.
        Assert.Equal("ABCD510101|2|ABCD510102|1", rows(z, "SELECT ZZZZ_JOB,ZZZZ_USE FROM _I_USE_TABLE ORDER BY 1"));
    }

    /// <summary>
    /// ALL runs 01 and 02 without the TEST step 03; AT 02 runs 02 onward, which in REAL is just 02;
    /// ONE 01 runs 01; TRACE 02 selects only 02.
    /// </summary>
    [Theory]
    [InlineData("ALL", "", "01|02")]
    [InlineData("AT", "02", "02")]
    [InlineData("ONE", "01", "01")]
    [InlineData("TRACE", "02", "02")]
    public void options_select_the_steps(string opt_s, string menu3_s, string steps_s)
    {
        time::ic_z z = run(opt_s, menu3_s);
        Assert.True("" == z.err_s, z.err_s);
        Assert.Equal(steps_s, rows(z, "SELECT ZZZZ_STEP FROM " + T_S + " ORDER BY 1"));
    }

    [Fact]
    public void cgi_answers_with_the_records_the_job_puts_out_and_records_its_job()
    {
        // Seeds menu 80 with a page whose program wraps request field A in bold and outputs it, so
        // a=1 gives <b>1</b>.
        ic_z d = ic_sql_db.z_new("P");
        string m_s = d.sql_o.m_real_dbo_zzzz();
        foreach (string s in new[] { "DELETE FROM " + m_s + "_I_MENU_TABLE WHERE ZZZZ_MENU1='80'", "DELETE FROM " + m_s + "_I_PROGRAM_TABLE WHERE ZZZZ_JOB='ABCD800001'",
            "INSERT INTO " + m_s + "_I_MENU_TABLE(ZZZZ_LANG,ZZZZ_MENU0,ZZZZ_MENU1,ZZZZ_MENU2,ZZZZ_MENU3,ZZZZ_MENU,ZZZZ_PERMISSION,ZZZZ_PROGRAM_KIND) "
            + "VALUES('JA','ABCD','80','00','01','PAGE','ZZZZ','INPUT')",
            "INSERT INTO " + m_s + "_I_PROGRAM_TABLE(ZZZZ_JOB,ZZZZ_SEQ,ZZZZ_PROGRAM) VALUES('ABCD800001',1,'SET{W_A=''<b>''+#A+''</b>''};OUTPUT{W_A};')" })
            Assert.True(0 == d.sql_o.sql_dbo_zzzz(s), d.err_s);
        d.sql_o.sql_close(d.COMMIT, 0);
        // Console belongs to the process, so its output is captured and always restored.
        TextWriter out_o = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        time::ic_z z;
        // The path gives REAL, JA and job ABCD800001; cgi_end closes the page.
        try { z = run("", "", "/cgi-bin/i5time.cgi/real_ja_abcd800001.cgi", "a=1"); z.cgi_end(); }
        finally { Console.SetOut(out_o); }
        Assert.Equal("</head><body>\n<b>1</b>\n</body></html>\n", w.ToString().Replace(Environment.NewLine, "\n"));
        // The job's time row is recorded with an empty status.
        Assert.Equal("ABCD800001|", rows(z, "SELECT ZZZZ_JOB,ZZZZ_STATUS FROM _I_TIME_TABLE"));
    }
}
