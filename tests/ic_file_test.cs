/*
 * Tests script commands for files, folders, processes and the batch server. Each test builds a
 * one-section program in z.program_a and runs it through fetch and section. Each test works in its
 * own temporary folder, and Dispose restores the working directory and deletes that folder. value
 * reads a variable back through set_data, the way the scripts see it.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;

/// <summary>Script commands on files and processes, run through ic_section as a program level runs them.</summary>
public class ic_file_test : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets a new folder and saves its own
    /// working directory.
    /// </summary>
    string dir_s = i5_run.temp_dir();
    string cwd_s = Directory.GetCurrentDirectory();

    public void Dispose()
    {
        Directory.SetCurrentDirectory(cwd_s);
        Directory.Delete(dir_s, true);
    }

    // Runs the lines as the BEGIN section of a program level of mode i_c ('F' attribute file, 'J' job,
    // 'T' I5TIME step): fetch runs BEGIN except in T, where I5TIME runs it. Returns the section's code.
    internal static int run(ic_z z, char i_c, params string[] i_line_sx)
    {
        z.common_counter();
        z.common_a.Add(new ic_data("!", z));
        z.program_list_o = new ic_program_list(z);
        z.program_c = i_c;
        // The program is triples of level, line number and text: a header, the BEGIN label at 1,
        // then the given lines numbered from 2, e.g. two lines become 2 and 3.
        z.program_a.AddRange(new[] { "0", "0", "[PROGRAM P1 NOT]", "0", "1", "[BEGIN]" });
        for (int i = 0; i < i_line_sx.Length; i++)
            z.program_a.AddRange(new[] { "0", (i + 2).ToString(), i_line_sx[i] });
        int rc = z.program_o.fetch();
        // fetch's code is returned when it fails or when the mode isn't T; only T needs section
        // called here.
        return 0 != rc || 'T' != i_c ? rc : z.program_o.section("BEGIN", z.program_o.BEGIN);
    }

    // A window as I5MENU has one (COMMAND refreshes it, SET{_SYSTEM} titles it); needs a display.
    // Its screen control is never loaded, so its finalizer, which ends loaded programs, is suppressed.
    internal static void window(ic_z z)
    {
        z.form_o = new ic_form(new string[0]);
        z.sc_o = (ic_sc)z.form_o.Controls[0];
        GC.SuppressFinalize(z.sc_o);
    }

    internal static string value(ic_z z, string i_name_s)
    {
        string s = ""; char c = ' ';
        // set_data fills s with the named value, and a nonzero code fails the test with err_s.
        Assert.True(0 == z.program_o.set_data(ref s, ref c, i_name_s), z.err_s);
        return s;
    }

    [Fact]
    public void a_file_is_written_read_back_copied_listed_and_erased()
    {
        ic_z z = new ic_z();
        z.path_s = dir_s;
        // W_A holds a comma and quotes and W_B a non-ASCII character, written in shift_jis, so the
        // file shows CSV quoting and the encoding, and reading the copy back must give both values
        // unchanged.
        Assert.True(0 == run(z, 'F',
            "MAKE_DIR{" + dir_s + "/D1};",
            "CHANGE_DIR{" + dir_s + "};",
            "WRITE1_OPEN{D1/A.CSV}{}{shift_jis};",
            "SET{W_A='x,\"y\"', W_B='\u3042'};",
            "WRITE1{W_A,W_B};",
            "WRITE1_CLOSE{};",
            "COPY_FILE{D1/B.CSV}{D1/A.CSV};",
            "READ1_OPEN{D1/B.CSV}{shift_jis};",
            "READ1_NEXT{W_C,W_D};",
            "READ1_CLOSE{};",
            "IF_FILE{D1/B.CSV}SET{W_F='y'};",
            "DIR{D1};",
            "DIR_NEXT{W_N1};",
            "DIR_NEXT{W_N2};",
            "DIR_DIR{};",
            "DIR_DIR_NEXT{W_DD};",
            "ERASE_FILE{D1/A.CSV};"), z.err_s + z.err3_s);
        Assert.Equal(new byte[] { 0x22, 0x78, 0x2C, 0x22, 0x22, 0x79, 0x22, 0x22, 0x22, 0x2C, 0x82, 0xA0, 0x0A },
            File.ReadAllBytes(Path.Combine(dir_s, "D1", "B.CSV")));
        Assert.Equal("x,\"y\"|\u3042|y", value(z, "W_C") + "|" + value(z, "W_D") + "|" + value(z, "W_F"));
        // DIR_NEXT order isn't relied on; the two names are sorted before comparing.
        string[] n_sx = { value(z, "W_N1"), value(z, "W_N2") };
        Array.Sort(n_sx);
        Assert.Equal(new[] { "A.CSV", "B.CSV" }, n_sx);
        Assert.Equal("D1", value(z, "W_DD"));
        // After ERASE_FILE only the copy remains.
        Assert.Equal(new[] { Path.Combine(dir_s, "D1", "B.CSV") }, Directory.GetFiles(Path.Combine(dir_s, "D1")));
    }

    [Fact]
    public void processes_run_and_their_results_are_seen()
    {
        string sh_s = Path.Combine(dir_s, "CHILD.SH");
        // The child script records its arguments; EXE_I starts z.exe_name_s, so the file shows
        // what EXE_I passes.
        File.WriteAllText(sh_s, "#!/bin/sh\necho \"$@\" > " + dir_s + "/ARGS.TXT\n");
        System.Diagnostics.Process.Start("chmod", "+x " + sh_s).WaitForExit();
        ic_z z = new ic_z();
        window(z);
        z.exe_name_s = sh_s;
        z.lang_s = "EN";
        Assert.True(0 == run(z, 'F',
            "CHANGE_DIR{" + dir_s + "};",
            "EXE_WAIT{sh}{-c \"echo w > P1.TXT\"};",
            "EXE{sh}{-c \"echo e > P2.TXT\"};",
            "COMMAND{echo c > P3.TXT};",
            "SET{_SYSTEM='SYS'};",
            "EXE_I{ZZZZ010101}{X=1};"), z.err_s + z.err3_s);
        Assert.Equal("w", File.ReadAllText(Path.Combine(dir_s, "P1.TXT")).Trim());
        Assert.Equal("c", File.ReadAllText(Path.Combine(dir_s, "P3.TXT")).Trim());
        // EXE and EXE_I don't wait, so their files are polled for up to about five seconds, and a
        // short pause then lets the writes finish.
        for (int i = 0; i < 50 && !(File.Exists(Path.Combine(dir_s, "P2.TXT")) && File.Exists(Path.Combine(dir_s, "ARGS.TXT"))); i++)
            System.Threading.Thread.Sleep(100);
        System.Threading.Thread.Sleep(200);
        Assert.Equal("e", File.ReadAllText(Path.Combine(dir_s, "P2.TXT")).Trim());
        // EXE_I passes language, exe_param_s, the server name joined to the system folder, the
        // job, REAL and the given text.
        Assert.Equal("EN " + z.exe_param_s + " " + z.server_name_s + "_SYS.I ZZZZ010101 REAL X=1", File.ReadAllText(Path.Combine(dir_s, "ARGS.TXT")).Trim());
    }

    [Fact]
    public void write_modes_new_add_ot_and_a_time_job_refuses_a_path()
    {
        Directory.SetCurrentDirectory(dir_s);
        ic_z z = new ic_z();
        // In mode T a plain open creates W.TXT and ADD appends; a second plain open fails because
        // the file exists, and OT overwrites it.
        Assert.True(0 == run(z, 'T', "WRITE1_OPEN{W.TXT}{}{};", "WRITE1{'1'};", "WRITE1_CLOSE{};",
            "WRITE2_OPEN{W.TXT}{ADD}{};", "WRITE2{'2'};", "WRITE2_CLOSE{};"), z.err_s + z.err3_s);
        Assert.Equal("1\n2\n", File.ReadAllText("W.TXT"));
        Assert.Equal(1, run(z = new ic_z(), 'T', "WRITE1_OPEN{W.TXT}{}{};"));
        Assert.Contains("already exists", z.err_s);
        Assert.Equal(0, run(z = new ic_z(), 'T', "WRITE1_OPEN{W.TXT}{OT}{utf-16};", "WRITE1{'3'};", "WRITE1_CLOSE{};"));
        Assert.Equal(new byte[] { 0xFF, 0xFE, (byte)'3', 0, (byte)'\n', 0 }, File.ReadAllBytes("W.TXT"));
        // A name with a folder is refused in a time job.
        Assert.Equal(1, run(z = new ic_z(), 'T', "WRITE1_OPEN{D/W.TXT}{OT}{};"));
        Assert.StartsWith("FILENAME (", z.err_s);
        Directory.SetCurrentDirectory("/dev");                // a full disk: the buffered line is lost at close
        Assert.Equal(1, run(z = new ic_z(), 'T', "WRITE1_OPEN{full}{OT}{};", "WRITE1{'4'};", "WRITE1_CLOSE{};"));
        Assert.StartsWith("write(full)", z.err_s);
    }

    [Fact]
    public void bat_server_runs_the_system_script_with_the_job_arguments()
    {
        ic_z z = new ic_z();
        // A system name built from the temporary folder keeps this server folder apart from
        // others; it is deleted in finally.
        z.system_s = "T" + Path.GetFileName(dir_s).Replace(".", "");
        z.lang_system_s = "EN" + z.system_s;
        z.job_s = "ZZZZ010101";
        string bat_s = Path.Combine(z.server_file_path(), "BAT");
        Directory.CreateDirectory(bat_s);
        try
        {
            File.WriteAllText(Path.Combine(bat_s, "B.SH"), "#!/bin/sh\necho \"$@\" > " + dir_s + "/BAT.TXT\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bat_s, "B.SH")).WaitForExit();
            Assert.True(0 == run(z, 'T', "BAT_SERVER{B.SH}{a b};"), z.err_s + z.err3_s);
            // The script gets lang_system, REAL, system, job and the given arguments, in the same
            // order as the file service's SERVER_BAT.
            Assert.Equal(z.lang_system_s + " REAL " + z.system_s + " ZZZZ010101 a b", File.ReadAllText(Path.Combine(dir_s, "BAT.TXT")).Trim());
        }
        finally
        {
            Directory.Delete(z.server_file_path(), true);
        }
    }

    [Fact]
    public void csv_quotes_and_trims_by_the_file_name_and_tsv_splits_at_tabs()
    {
        ic_z z = new ic_z();
        string sep_s = "";
        // A .csv name quotes with doubled quotes and sets sep_s to a comma; other names give a tab
        // and replace CR and LF by '?'.
        Assert.Equal("\"a\"\"b\"", z.csv_out(ref sep_s, "a\"b", "f.csv"));
        Assert.Equal(",", sep_s);
        Assert.Equal("x,y??", z.csv_out(ref sep_s, "x,y\r\n", "F.TXT"));
        Assert.Equal("\t", sep_s);
        ArrayList a = new ArrayList();
        // For a .CSV name csv_in trims blanks outside quotes, undoes doubled quotes and keeps an
        // empty last field; other names split only at tabs and keep blanks.
        z.csv_in(a, " \"a,b\" ,\"c\"\"d\", e ,", "F.CSV");
        Assert.Equal(new object[] { "a,b", "c\"d", "e", "" }, a.ToArray());
        z.csv_in(a, "a,b\t c ", "F.TXT");
        Assert.Equal(new object[] { "a,b", " c " }, a.ToArray());
    }
}
