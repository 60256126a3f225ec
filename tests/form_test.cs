/*
 * Base for screen tests. open writes the given attribute text to a temporary English screen file,
 * opens an ic_form on it, and reaches the screen control's private z. key and type call ic_sc's
 * private key handlers by reflection, cell reads what was painted, and Dispose closes the form.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

/// <summary>A form of I5MENU on an attribute file (under Xvfb), driven through ic_sc's key handlers.</summary>
public abstract class form_test : IDisposable
{
    protected const BindingFlags PRIVATE = BindingFlags.NonPublic | BindingFlags.Instance;
    protected ic_form form_o;
    protected ic_sc sc_o;
    protected ic_z z;

    protected void open(string i_text_s)
    {
        // Every open uses the same temporary path, so it overwrites the previous text.
        string path_s = Path.Combine(Path.GetTempPath(), "screen_test_EN.txt");
        File.WriteAllText(path_s, i_text_s);
        form_o = new ic_form(new string[] { path_s });
        form_o.Show();
        Application.DoEvents();
        // The screen control is taken as the form's first control.
        sc_o = (ic_sc)form_o.Controls[0];
        z = (ic_z)typeof(ic_sc).GetField("z", PRIVATE).GetValue(sc_o);
        z.sw_focus = z.FOCUS_ON_TO_ON;
        z.program_o.keyboard_o.caret_set();
    }

    public void Dispose()
    {
        if (null != form_o && !form_o.IsDisposed)
            form_o.Dispose();
    }

    protected void key(Keys i_keys_o)
    {
        typeof(ic_sc).GetMethod("key_down", PRIVATE, null, new Type[] { typeof(object), typeof(PreviewKeyDownEventArgs) }, null)
            .Invoke(sc_o, new object[] { sc_o, new PreviewKeyDownEventArgs(i_keys_o) });
    }

    // text painted at virtual cell (y, x); the message line is at msg_line, 1
    protected string cell(int i_y, int i_x)
    {
        // Returns the trimmed text of the first paint at (y, x), or null when nothing was painted
        // there.
        foreach (ic_paint p in z.program_o.paint_list_o.paint_a)
            if (i_y == p.y && i_x == p.x)
                return p.data_s.Trim();
        return null;
    }

    protected void type(string i_s)
    {
        foreach (char c in i_s)
            typeof(ic_sc).GetMethod("key_press", PRIVATE, null, new Type[] { typeof(object), typeof(KeyPressEventArgs) }, null)
                .Invoke(sc_o, new object[] { sc_o, new KeyPressEventArgs(c) });
    }
}
