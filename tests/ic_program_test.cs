/*
 * Runs ic_program on program texts without a form. level builds a time-job ic_z from lines,
 * fetches them as the current program, and lets each test run a section or resolve names through
 * set_data. One fact runs I5MENU as a process on an attribute file whose BEGIN writes its values
 * with WRITE1, then reads that file back. A separate database class checks read_etc against the
 * version rows of the ETC table and rolls back.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;

public class ic_program_test
{
    // A level of a program text, without a form, as I5TIME runs it.
    private static ic_z level(params string[] i_line_sx)
    {
        ic_z z = new ic_z();
        z.common_counter();
        z.common_a.Add(new ic_data("!", z));
        z.program_list_o = new ic_program_list(z);
        z.program_c = 'T';
        for (int i = 0; i < i_line_sx.Length; i++)
        {
            // Each line goes into program_a as three entries, "0", its index and its text, which
            // fetch then reads.
            z.program_a.Add("0");
            z.program_a.Add(i.ToString());
            z.program_a.Add(i_line_sx[i]);
        }
        Assert.Equal(0, z.program_o.fetch());
        return z;
    }

    private static string value(ic_z z, string i_name_s, ref char o_type_c)
    {
        string s = "";
        // set_data must succeed, and the value's type is returned in o_type_c.
        Assert.True(0 == z.program_o.set_data(ref s, ref o_type_c, i_name_s), z.err_s);
        return s;
    }

    [Fact]
    public void attribute_file_begin_computes_the_values_it_writes()
    {
        string dir_s = i5_run.temp_dir();
        string out_s = "t3_" + Path.GetFileName(dir_s) + ".txt";
        File.WriteAllLines(Path.Combine(dir_s, "t3_EN.txt"), new[] {
            "* values written with WRITE1 and read back",
            "SET{W_A='ab'+'c', W_N=0};",
            "SET{W_A+='d'};",
            "L1:",
            "SET{W_L+='$$'};",
            "COMPUTE{_COUNTER+=1};",
            "IF{_COUNTER<=3}BACK{L1};",
            "COMPUTE{W2_X=10/3, W2_X+=1};",
            "COMPUTE_CUT{W1_Y=10/3};",
            "IF{W_A='abcd'}SET{W_EQ='y'};",
            "IF{W_N>=1, W_N<0}SET{W_EQ='n'};",
            "JUMP{L2};",
            "SET{W_A='skipped'};",
            "L2:",
            "SPLIT_CHAR{W_P}{a b c}{ };",
            "SPLIT_FORM{W_F}{abcdef}{4};",
            "SET{%W_SW='on', W_ARG=#CUSTOMER};",
            "WRITE1_OPEN{" + out_s + "}{OT}{};",
            "WRITE1{W_A,W_L,W2_X,W1_Y,W_EQ,W_P2,W_F2,%W_SW,W_ARG};",
            "WRITE1_CLOSE{};" });
        // CUSTOMER=42 goes in as an argument, which the script reads back as #CUSTOMER.
        Assert.Equal(0, i5_run.run("I5MENU.exe", dir_s, 60, "t3_EN.txt", "CUSTOMER=42"));
        // WRITE1 output lands under /home/I/TMP; a leading BOM and the trailing break are stripped
        // before the tab-separated values are split.
        string[] w_sx = File.ReadAllText("/home/I/TMP/" + out_s).TrimStart('\uFEFF').TrimEnd().Split('\t');
        File.Delete("/home/I/TMP/" + out_s);
        // W_A stays abcd because JUMP skips the overwrite; 10/3+1 = 4.33, while the cut gives 3.3;
        // W_N = 0 fails both tests of the second IF, so W_EQ stays y; W_P2 is b, from a, b, c; and
        // W_F2 is ef, from abcd and ef.
        Assert.Equal(new[] { "abcd", "123", "4.33", "3.3", "y", "b", "ef", "on", "42" }, w_sx);
    }

    [Fact]
    public void set_data_reads_literals_reserved_names_and_every_prefix()
    {
        ic_z z = level("[PROGRAM P1 NOT]", "[DATA]", "2,2 CODE{4,0,9,}{}{}{}Code");
        char c = ' ';
        // A quoted literal doubles an inner quote, and a number literal reports type '-'.
        Assert.Equal("it's", value(z, "'it''s'", ref c));
        Assert.Equal("-1.5", value(z, "-1.5", ref c)); Assert.Equal('-', c);
        z.job_s = "ABCD510100";
        Assert.Equal("ABCD510100", value(z, "_JOB", ref c));
        ((ic_data)z.program_o.data_a[0]).data_s = "0042";
        // A plain name finds the DATA field in any case and reports the type from its definition.
        Assert.Equal("0042", value(z, "code", ref c)); Assert.Equal('9', c);
        z.common_set("CUSTOMER", "42");
        Assert.Equal("42", value(z, "#CUSTOMER", ref c));
        z.sw_a.Add(new ic_data("S1", "on", "", z));
        Assert.Equal("on", value(z, "%S1", ref c));
        z.fix_a.Add(new ic_data("F1", "fixed", "", z));
        Assert.Equal("fixed", value(z, "@F1", ref c));
        z.program_o.table_a.Add(new ic_data("&DATA&X", "X{1,0,,}", "", z));
        Assert.Equal("X{1,0,,}", value(z, "&DATA&X", ref c));
        z.program_o.set_keep("K1", "kept");
        z.program_c = 'F';
        // The ! value is read here with program_c set to 'F'.
        Assert.Equal("kept", value(z, "!K1", ref c));

        string s = "";
        // An unknown name returns 1 with an error naming it, and a literal is refused when the
        // extra argument is 1.
        Assert.Equal(1, z.program_o.set_data(ref s, ref c, "NOPE"));
        Assert.Equal("DATA NAME [NOPE] NOT FOUND", z.err_s);
        Assert.Equal(1, z.program_o.set_data(ref s, ref c, "'lit'", 1));
        // @ values are read only: SET finds no field to store into
        ic_data d = null; string kind_s = "";
        Assert.Equal(1, z.program_o.find_name(ref d, ref kind_s, "@F1"));
    }

    [Fact]
    public void exit_names_the_program_the_next_level_runs()
    {
        ic_z z = level("[PROGRAM FIRST NOT]", "[BEGIN]", "SET{W_A='1'};",
                       "[PROGRAM SECOND NOT]", "[BEGIN]", "SET{W_B='2'};");
        // With no such program, exit returns 1 and names the command in the error; a known name in
        // any case returns 0 and sets sw_program to -2.
        Assert.Equal(1, z.program_o.exit("THIRD", "EXIT2"));
        Assert.Equal("EXIT2 PROGRAM [THIRD] NOT FOUND", z.err_s);
        Assert.Equal(0, z.program_o.exit("second", "EXIT"));
        Assert.Equal(-2, z.sw_program);
        // add_last opens the next level, and fetch loads the program exit named.
        z.program_list_o.add_last();
        Assert.Equal(0, z.program_o.fetch());
        Assert.Equal("SECOND", z.program_o.name_s);
        Assert.Contains("W_B", z.program_o.BEGIN.section_s);
        // EXIT{+1} runs the program after the current one; there is none after the last
        z.program_list_o.add_last();
        Assert.Equal(1, z.program_o.fetch());
    }

    [Fact]
    public void a_skipped_link_set_keeps_the_value_and_a_cut_keeps_a_shorter_number()
    {
        ic_z z = level("SET{W_A='x'};", "IF{1=2}LINK_SET{W_A}{SELECT * FROM}{T1}{}{};",
                       "LINK_SET{W_B}{SELECT * FROM}{T2}{}{};", "COMPUTE_CUT{W2_X=3/2};");
        // IF{1=2} skips the first LINK_SET, so W_A keeps x; the second one stores its statement
        // with T2 appended; COMPUTE_CUT keeps 3/2 as 1.5.
        Assert.True(0 == z.program_o.section("BEGIN", z.program_o.BEGIN), z.err_s + z.err3_s);
        char c = ' ';
        Assert.Equal("x", value(z, "W_A", ref c));
        Assert.Equal("SELECT * FROM T2", value(z, "W_B", ref c).Trim());
        Assert.Equal("1.5", value(z, "W2_X", ref c));
    }

    [Fact]
    public void a_script_error_names_the_script_and_fails_the_section()
    {
        ic_z z = level("SET{W_A='a'};", "NO_SUCH_COMMAND{x};");
        // The unknown command fails the section: err2_s names the section, and err_s or err3_s
        // names the command.
        Assert.NotEqual(0, z.program_o.section("BEGIN", z.program_o.BEGIN));
        Assert.Equal("[BEGIN]", z.err2_s);
        Assert.Contains("NO_SUCH_COMMAND", z.err_s + z.err3_s);
    }
}

[Collection("db")]
public class ic_program_etc_test
{
    [Fact]
    public void read_etc_checks_the_versions_of_the_etc_rows()
    {
        // read_etc compares the ZZZZ_VERSION1 and ZZZZ_VERSION2 rows with ic_version. VERSION1
        // must match exactly, so 4 against 5 fails; a VERSION2 one above fails unless the job is
        // one the error lists as skipped, as ZZZZ010517 shows. Every change is rolled back at the
        // end.
        ic_z z = ic_sql_db.z_new("P");
        z.lang(Path.Combine(Path.GetDirectoryName(typeof(ic_sql_db).Assembly.Location), "../../../002_part/"));
        string set_s = "UPDATE " + z.sql_o.m_real_dbo_zzzz() + "_ETC_TABLE SET ZZZZ_ETC='{1}' WHERE ZZZZ_KEY2='ZZZZ_VERSION{0}'";
        Assert.Equal(0, z.program_o.read_etc());
        z.sql_o.sql_dbo_zzzz(string.Format(set_s, 1, 4));
        Assert.Equal(1, z.program_o.read_etc());
        Assert.Equal("@ZZZZ_VERSION1(4) != 5 UNMATCH", z.err_s);
        z.sql_o.sql_dbo_zzzz(string.Format(set_s, 1, ic_version.version1));
        z.sql_o.sql_dbo_zzzz(string.Format(set_s, 2, ic_version.version2 + 1));
        Assert.Equal(1, z.program_o.read_etc());
        Assert.Equal("@ZZZZ_VERSION2(" + (ic_version.version2 + 1) + ") > " + ic_version.version2 + " UNMATCH(ZZZZ010517,ZZZZ010537 SKIP)", z.err_s);
        z.job_s = "ZZZZ010517";
        Assert.Equal(0, z.program_o.read_etc());
        z.sql_o.sql_close(z.ROLLBACK, 0);
    }
}
