/*
 * Runs the setup script I_SERVER/SET_I.TXT end to end through a real ic_form and checks what it
 * leaves behind. The test first recreates an empty database and an empty .CFG file. It then types
 * each answer into the form's private key handlers, one character at a time. Last, it reads the
 * resulting ic_z through reflection: its fields, its encoded passwords, and variables that the
 * script's login step filled. Dispose undoes the working-directory change and removes the system's
 * FILE folder, so the next run starts clean.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Setup mode: I_SERVER/SET_I.TXT run through I5MENU's start (external-mode arguments, a real form under
// Xvfb, in the "db" collection with the other forms) against a fresh database of its own system;
// postgres's TCP password is I5_ADMIN_PW (.ci/install).
[Collection("db")]
public class ic_setup_test : IDisposable
{
    const BindingFlags PRIVATE = BindingFlags.NonPublic | BindingFlags.Instance;
    /// <summary>
    /// Derived from the assembly's path, so a checkout in another place gets its own system code
    /// and database name, and both can run at once.
    /// </summary>
    static readonly string N = ((uint)typeof(ic_setup_test).Assembly.Location.GetHashCode() % 100000).ToString();
    static readonly string SYS = "ST" + N, DB = "i5_setup_" + N;
    static readonly string REPO = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ic_setup_test).Assembly.Location), "../../.."));
    readonly string dir_s = Environment.CurrentDirectory, file_s = "/home/I/FILE/" + SYS + ".I";
    ic_form form_o;

    public void Dispose()
    {
        if (null != form_o && !form_o.IsDisposed)
            form_o.Dispose();
        // The test switches the working directory to 002_part so the form can find its script, and
        // later tests in the collection expect the original directory back.
        Environment.CurrentDirectory = dir_s;
        if (Directory.Exists(file_s))
            Directory.Delete(file_s, true);
    }

    [Fact]
    public void setup_script_prepares_the_system_stores_encoded_passwords_and_write_system_is_refused()
    {
        // Runs as postgres through su. createdb runs only if dropdb succeeded, so a nonzero exit
        // fails the test before the form starts.
        Process p = Process.Start(new ProcessStartInfo("su", "postgres -c 'dropdb --if-exists " + DB + " && createdb " + DB + "'") { UseShellExecute = false });
        p.WaitForExit();
        Assert.Equal(0, p.ExitCode);
        // with the .CFG present WRITE_SYSTEM goes on to the installation key
        string bin_s = file_s + "/BIN/" + Environment.MachineName.ToUpper() + "_" + SYS;
        Directory.CreateDirectory(file_s + "/BIN");
        // The file is empty on purpose; only its presence matters here.
        File.WriteAllText(bin_s + ".CFG", "");

        Environment.CurrentDirectory = Path.Combine(REPO, "002_part");
        form_o = new ic_form(new string[] { "JA", "30/600", "I_SERVER/SET_I.TXT", "SQL_FILE=" + REPO + "/002_part/sql/I5_SYSTEM.sql" });
        // The form's first control is the screen that handles keys and holds z.
        ic_sc sc_o = (ic_sc)form_o.Controls[0];
        form_o.Show();
        // Lets the shown form process its pending messages, so setup mode is in effect before z is
        // read.
        Application.DoEvents();
        // The private field z of ic_sc is read through reflection because the test needs the state
        // the script builds.
        ic_z z = (ic_z)typeof(ic_sc).GetField("z", PRIVATE).GetValue(sc_o);
        Assert.Equal(1, z.sw_setup);
        z.sw_err_msg = 1;                                     // errors are traced, no message box
        // Focus and caret have to be set, or the key events sent below would have nowhere to land.
        z.sw_focus = z.FOCUS_ON_TO_ON;
        z.program_o.keyboard_o.caret_set();
        string admin_s = Environment.GetEnvironmentVariable("I5_ADMIN_PW") ?? "postgres";
        // The answers in the order the script asks for them. Each one is typed key by key and
        // followed by Tab, except the final "1", which is only typed.
        foreach (string s in new string[] { SYS, "Setup test", DB, "SKEY", "r$pw", "tpw", "lpw", admin_s, "NO-KEY", "1" })
        {
            foreach (char c in s)
                typeof(ic_sc).GetMethod("key_press", PRIVATE, null, new Type[] { typeof(object), typeof(KeyPressEventArgs) }, null)
                    .Invoke(sc_o, new object[] { sc_o, new KeyPressEventArgs(c) });
            if ("1" != s)
                typeof(ic_sc).GetMethod("key_down", PRIVATE, null, new Type[] { typeof(object), typeof(PreviewKeyDownEventArgs) }, null)
                    .Invoke(sc_o, new object[] { sc_o, new PreviewKeyDownEventArgs(Keys.Tab) });
        }

        Assert.Equal(String.Empty, z.err_s);
        Assert.Equal(new string[] { SYS, "Setup test", DB, "SKEY", "P", "JA" }, new string[] { z.system_s, z.system_name_s, z.instance_s, z.setup_s, z.db_s, z.lang_system_s });
        // The stored real password must differ from the typed one; the next assertion shows that
        // pwddb with "OUT" turns each stored password back into its typed value.
        Assert.NotEqual("r$pw", z.password_real_s);
        Assert.Equal(new string[] { "r$pw", "tpw", "lpw" }, new string[] {
            ic_password.pwddb(z.password_real_s, "_PASSWORD_REAL", z, "OUT"), ic_password.pwddb(z.password_test_s, "_PASSWORD_TEST", z, "OUT"),
            ic_password.pwddb(z.password_link_s, "_PASSWORD_LINK", z, "OUT") });
        // LOGIN_ ran as postgres and counted what psql made; the REAL and TEST DBO roles read their ETC rows
        string[] w_sx = new string[] { "W_USER", "W_SCHEMAS", "W_TABLES", "W_ETC", "W_ETC_TEST" };
        for (int i = 0; i < w_sx.Length; i++)
        {
            char c = ' ';
            // set_data fills w_sx[i] in place with the value of the variable named by that same
            // element, and returns 0 on success.
            Assert.Equal(0, z.program_o.set_data(ref w_sx[i], ref c, w_sx[i]));
        }
        Assert.Equal(new string[] { "postgres", "4", "13", "4", "4" }, w_sx);
        // A missing .I file and an empty one both pass this check.
        Assert.Equal("", File.Exists(bin_s + ".I") ? File.ReadAllText(bin_s + ".I") : "");     // no option line, no seal
    }
}
