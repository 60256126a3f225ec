/*
 * Keeps painted cells sorted by row and then column, and repaints them in that order. The previous
 * cell's right edge and row are passed through each ic_paint, so gaps between cells get the
 * background colour. On screen, the area after the last cell does too. add inserts at a position
 * or replaces the cell there, and remove deletes a whole row.
 */
using System;
using System.Collections;
using System.Drawing;
public class ic_paint_list
{
	public ArrayList paint_a = new ArrayList();
	public ic_paint_list()
	{
	}
	public void on_paint(
		  ic_z i_z
		)
	{
		// Makes a new Graphics from sc_o and stores it in i_z.graphics_o, which ic_paint.set also
		// paints with.
		i_z.graphics_o = i_z.sc_o.CreateGraphics();
		on_paint(
			  i_z
			, i_z.graphics_o
			, 0
			, i_z.x_font
			, i_z.y_font
			, null
			, 0
			, 0
			, 0
			);
		return;
	}
	public void on_paint(
		  ic_z            i_z
		, Graphics         i_g
		, int              i_printer
		, float            i_xx
		, float            i_yy
		, Font             i_font_o
		, float            i_left
		, float            i_top
		, float            i_right
		)
	{
		float old_xx;
		float old_yy;
		float old_x;
		float end_x;
		// Starting old_xx at 0 instead of -1 turns on gap filling in every cell. old_yy 0 makes
		// the first cell fill every row before its own.
		old_xx = 0;
		old_yy = 0;
		old_x  = 0;
		// Right edge used for row fills: one pixel wider per column than i_xx alone.
		end_x = i_z.program_o.form_x_max * (i_xx + 1);
		for (int i = 0;i < paint_a.Count;i ++)
		{
			((ic_paint)paint_a[i]).on_paint(
				  i_z
				, ref old_xx
				, ref old_yy
				, ref old_x
				,       end_x
				,       i_g
				,       i_printer
				,       i_xx
				,       i_yy
				,       i_font_o
				,       i_left
				,       i_top
				,       i_right
				);
		}
		// Screen only: fills the rest of the last cell's row and every row through form_y_max.
		if (i_printer == 0)
		{
 			while (old_yy <= i_z.program_o.form_y_max)
			{
				try
				{
    				i_g.FillRectangle(
    					  i_z.brush_ox[i_z.BACKCOLOR]
    					, old_x + i_left
    					, i_yy * (old_yy - 1) - 2 + i_top
    					, end_x - old_x
    					, i_yy
    					);
				}
				catch (Exception e_all)
				{
				}
    			old_x  = 0;
    			old_yy = old_yy + 1;
			}
		}
		// Called last, after all filling.
		i_z.program_o.keyboard_o.caret();
		return;
	}
	public void remove(
		  int i_y
		)
	{
		// i is stepped back after a removal so the entry that moves into slot i is tested too.
		for (int i = 0;i < paint_a.Count;i ++)
		{
			if (i_y == ((ic_paint)paint_a[i]).y)
			{
				paint_a.RemoveAt(i);
				i --;
			}
		}
		return;
	}
	public void add(
		  string    i_data_s
		, int       i_y
		, int       i_x
		, int       i_length
		, string    i_font_s
		, Font      i_font_o
		, Brush     i_brush_o
		, ic_z      i_z
		)
	{
		ic_paint ic_paint_o;
		// Tabs, CRs and LFs become '?', so each cell's text stays on one line.
		i_data_s = i_data_s
		.Replace('\t','?')
		.Replace('\r','?')
		.Replace('\n','?');
		// Finds the first entry at or after (i_y, i_x). The same position is updated in place;
		// otherwise the new cell goes before that entry, or at the end if none is found.
		for (int i = 0;i < paint_a.Count;i ++)
		{
			ic_paint_o = (ic_paint)paint_a[i];
			if (i_y > ic_paint_o.y)
			{
				continue;
			}
			if (i_y == ic_paint_o.y)
			{
				if (i_x > ic_paint_o.x)
				{
					continue;
				}
			}
			if ((i_y == ic_paint_o.y) 
			&&  (i_x == ic_paint_o.x))
			{
				ic_paint_o.set(
					  i_y
					, i_x
					, i_length
					, i_data_s
					, i_font_s
					, i_font_o
					, i_brush_o
					, i_z
					);
				return;
			}
			paint_a.Insert(i,
				new ic_paint(
					  i_y
					, i_x
					, i_length
					, i_data_s
					, i_font_s
					, i_font_o
					, i_brush_o
					, i_z
					)
				);
			return;
		}
		paint_a.Add(
			new ic_paint(
				  i_y
				, i_x
				, i_length
				, i_data_s
				, i_font_s
				, i_font_o
				, i_brush_o
				, i_z
				)
			);
		return;
	}
	public void clear()
	{
		paint_a.Clear();
		return;
	}
}
