/*
 * Keeps a stack of ic_program objects in a and keeps z.program_o pointing at its top; pushing or
 * popping also clears z.mouse_paint_o and cancels the pending socket receive.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using System.Resources;
using Microsoft.Win32;
public class ic_program_list
{
//INSTANCE --------------------------------------------------------------------
    private ic_z z;
    public ArrayList a = new ArrayList();
//PUBLIC METHODS --------------------------------------------------------------
    public ic_program_list(ic_z i_z)
    {
        z = i_z;
        // The stack starts with one program, whose predecessor is null.
        add_last();
    }
    public void del_last()
    {
        if (0 < a.Count)
        {
            // The current program's four read and write objects are closed before it is removed.
            z.program_o.read1_o.close();
            z.program_o.read2_o.close();
            z.program_o.write1_o.close();
            z.program_o.write2_o.close();
            a.RemoveAt(a.Count - 1);
            z.mouse_paint_o = null;
            z.socket_o.receive_cancel();
        }
        // Once the stack is empty, the current program becomes null.
        z.program_o = (0 >= a.Count) ? null : (ic_program)a[a.Count - 1];
    }
    public void add_last()
    {
        // Each new program is given the previous top, or null if there is none.
        z.program_o = new ic_program(z, 
            (0 >= a.Count) ? null : (ic_program)a[a.Count - 1]);
        a.Add(z.program_o);
        z.mouse_paint_o = null;
        z.socket_o.receive_cancel();
    }
    
}
