using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The menu and job chain of external mode (program_c 'M' -> 'S' -> 'J' -> 'M'), behind the option
// check: a form starts on an attribute file, then z is set as option() would set it and the chain
// starts as ic_sc.on_load starts it after the option file.
[Collection("db")]
public class ic_menu_test : form_test
{
    void open_menu(string i_job_s)
    {
        open("[PROGRAM WAIT NOT]\n[DATA]\n3,2 A{1,0,9}\n");
        z.program_o.end();
        z.program_list_o.del_last();
        // as option() leaves z for system DT on PostgreSQL
        z.system_s = "DT";
        z.server_name_s = "127.0.0.1";
        z.instance_s = ic_sql_db.DB;
        z.password_real_s = ic_password.pwddb(ic_sql_db.REAL_PW, "_PASSWORD_REAL", z, "IN");
        z.password_test_s = ic_password.pwddb(ic_sql_db.TEST_PW, "_PASSWORD_TEST", z, "IN");
        z.set_db_soft("P");
        z.program_c = 'M';
        z.job_s = i_job_s;
        z.person_s = "U01";
        z.program_list_o.add_last();
        Assert.Equal(0, z.init_fix());
        Assert.True(0 == z.read_program(), z.err_s);
        sc_o.main(Keys.None, false, -1);
        Assert.True(null != z.program_o, z.err_s);
        z.sw_focus = z.FOCUS_ON_TO_ON;
        z.program_o.keyboard_o.caret_set();
    }

    [Fact]
    public void the_menu_lists_the_jobs_starts_the_picked_one_and_comes_back_counting_its_use()
    {
        open_menu("ABCD010100");
        Assert.True(0 == z.sw_err, z.err_s);
        Assert.Equal("MENU", z.program_o.name_s);
        Assert.Equal(1, z.program_o.record_max);                       // ABCD010101 only; the menu row is left out
        Assert.Equal("ABCD010101", (string)z.program_o.sql0_a[0]);
        Assert.Equal("Hello", (string)z.program_o.sql0_a[1]);
        Assert.Equal("[Demo]", cell(1, 28));                           // the name of the menu's own row

        key(Keys.Return);                                               // pick it: _JOB, EXIT{1}
        Assert.True(0 == z.sw_err, z.err_s);
        Assert.Equal('J', z.program_c);
        Assert.Equal("ABCD010101", z.job_s);
        Assert.Equal("HELLO", z.program_o.name_s);                      // its program came from _I_PROGRAM_TABLE

        type("Ann"); key(Keys.Tab);
        type("1");                                                      // EXIT{_END}: the chain goes back to the menu
        Assert.True(0 == z.sw_err, z.err_s);
        Assert.Equal('M', z.program_c);
        Assert.Equal("ABCD010100", z.job_s);
        Assert.Equal("MENU", z.program_o.name_s);
        Assert.Equal("[Demo]", cell(1, 28));

        ic_z w = ic_sql_db.z_new("P");
        Assert.Equal(0, w.sql_o.sql_dbo_zzzz("SELECT ZZZZ_USE FROM " + w.sql_o.m_real_dbo_zzzz()
            + "_I_USE_TABLE WHERE ZZZZ_JOB='ABCD010101' AND ZZZZ_PERSON='U01'"));
        Assert.Equal("1", (string)w.sql_o.sql_a[0]);
        w.sql_o.sql_close(w.ROLLBACK, 0);
    }

    // The pass a child I5MENU checks (ic_sc.on_load, ZZZZ_ARG_PASS) for the second of i_time_s and the nine before.
    static bool child_accepts(ic_z i_child_z, string i_pass_s, string i_date_s, string i_time_s, string i_job_s)
    {
        for (int j = 0; j < 10; j++, i_time_s = i_child_z.before_one_sec(i_time_s))
            if (i_pass_s == ic_password.pwd15(i_child_z.permission_s + i_child_z.SECURITY_ON, i_child_z.setup_s,
                    ic_password.pwd15(i_child_z.computer_s, i_child_z.system_s, i_child_z.person_s + i_date_s + i_time_s) + i_job_s))
                return true;
        return false;
    }

    [Fact]
    public void process_i_starts_a_child_with_a_pass_that_holds_for_ten_seconds()
    {
        string dir_s = i5_run.temp_dir();
        string rec_s = Path.Combine(dir_s, "child.sh");
        File.WriteAllText(rec_s, "#!/bin/sh\nfor a in \"$@\"; do echo \"$a\"; done > " + dir_s + "/args.txt\n");
        System.Diagnostics.Process.Start("/bin/chmod", "+x " + rec_s).WaitForExit();
        ic_z z = new ic_z();
        z.system_s = "DT"; z.setup_s = "SETUPKEY"; z.lang_s = "EN"; z.exe_option_s = "30/600 VM_DT.I";
        z.person_s = "U01"; z.permission_s = "ABCD"; z.person_name_s = "Ann"; z.sw_security = z.SECURITY_ON;
        string now_s = z.datetime(DateTime.Now, 0);
        z.pass_date_s = now_s.Substring(0, 8);
        z.exe_name_s = rec_s;
        Assert.Equal(0, z.process_i("ABCD010101", "CUSTOMER=42", "REAL"));
        string args_s = Path.Combine(dir_s, "args.txt");
        for (int i = 0; i < 100 && !File.Exists(args_s); i++)
            System.Threading.Thread.Sleep(100);
        System.Threading.Thread.Sleep(200);
        string[] arg_sx = File.ReadAllLines(args_s);
        Assert.Equal(new[] { "EN", "30/600", "VM_DT.I", "ABCD010101", "REAL", "ZZZZ_ARG_PERSON=U01", "ZZZZ_ARG_PERMISSION=ABCD",
            "ZZZZ_ARG_PERSON_NAME=Ann", "ZZZZ_ARG_ADMIN=1" }, new ArraySegment<string>(arg_sx, 0, 9));
        Assert.Equal("CUSTOMER=42", arg_sx[10]);
        string pass_s = arg_sx[9].Substring("ZZZZ_ARG_PASS=".Length);
        // the child, as started with these arguments: fresh within ten seconds, stale after them
        ic_z child_z = new ic_z();
        child_z.system_s = z.system_s; child_z.setup_s = z.setup_s; child_z.person_s = "U01"; child_z.permission_s = "ABCD";
        DateTime t = DateTime.ParseExact(now_s.Substring(0, 14), "yyyyMMddHHmmss", null);
        Assert.True(child_accepts(child_z, pass_s, z.pass_date_s, t.AddSeconds(9).ToString("HHmmss"), arg_sx[3]));
        Assert.False(child_accepts(child_z, pass_s, z.pass_date_s, t.AddSeconds(12).ToString("HHmmss"), arg_sx[3]));
        Assert.False(child_accepts(child_z, pass_s, z.pass_date_s, t.AddSeconds(9).ToString("HHmmss"), "ZZZZ010101"));
    }
}
