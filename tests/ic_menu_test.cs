using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The menu and job chain of external mode (program_c 'M' -> 'S' -> 'J' -> 'M'), behind the option
// check: a form starts on an attribute file, then z is set as option() would set it and the chain
// starts as ic_sc.on_load starts it after the option file.
[Collection("db")]
public class ic_menu_test : IDisposable
{
    const BindingFlags PRIVATE = BindingFlags.NonPublic | BindingFlags.Instance;
    ic_form form_o;
    ic_sc sc_o;
    ic_z z;

    public void Dispose()
    {
        if (null != form_o && !form_o.IsDisposed)
            form_o.Dispose();
    }

    void open_menu(string i_job_s)
    {
        string path_s = Path.Combine(Path.GetTempPath(), "menu_test_EN.txt");
        File.WriteAllText(path_s, "[PROGRAM WAIT NOT]\n[DATA]\n3,2 A{1,0,9}\n");
        form_o = new ic_form(new string[] { path_s });
        form_o.Show();
        Application.DoEvents();
        sc_o = (ic_sc)form_o.Controls[0];
        z = (ic_z)typeof(ic_sc).GetField("z", PRIVATE).GetValue(sc_o);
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
        Assert.True(null != z.program_o, z.err_s + "/" + z.err2_s + "/" + z.err3_s + " c=" + z.program_list_o.a.Count);
        z.sw_focus = z.FOCUS_ON_TO_ON;
        z.program_o.keyboard_o.caret_set();
    }

    void key(Keys i_keys_o)
    {
        typeof(ic_sc).GetMethod("key_down", PRIVATE, null, new Type[] { typeof(object), typeof(PreviewKeyDownEventArgs) }, null)
            .Invoke(sc_o, new object[] { sc_o, new PreviewKeyDownEventArgs(i_keys_o) });
    }

    void type(string i_s)
    {
        foreach (char c in i_s)
            typeof(ic_sc).GetMethod("key_press", PRIVATE, null, new Type[] { typeof(object), typeof(KeyPressEventArgs) }, null)
                .Invoke(sc_o, new object[] { sc_o, new KeyPressEventArgs(c) });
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

        ic_z w = ic_sql_db.z_new("P");
        Assert.Equal(0, w.sql_o.sql_dbo_zzzz("SELECT ZZZZ_USE FROM " + w.sql_o.m_real_dbo_zzzz()
            + "_I_USE_TABLE WHERE ZZZZ_JOB='ABCD010101' AND ZZZZ_PERSON='U01'"));
        Assert.Equal("1", (string)w.sql_o.sql_a[0]);
        w.sql_o.sql_close(w.ROLLBACK, 0);
    }
}
