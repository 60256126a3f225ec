using System;
using System.Windows.Forms;
/// <summary>
/// Main window of I5MENU: holds the ic_sc control, which fills its client area.
/// </summary>
public class ic_form : Form
{
	public ic_form(string[] i_arg_sx)
	{
		ic_sc sc_o = new ic_sc(i_arg_sx, this);
		sc_o.Dock = DockStyle.Fill;
		Controls.Add(sc_o);
	}
}
/// <summary>Horizontal scroll bar of ic_sc.</summary>
public class ic_xbar : HScrollBar
{
}
/// <summary>Vertical scroll bar of ic_sc.</summary>
public class ic_ybar : VScrollBar
{
}
