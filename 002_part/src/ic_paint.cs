/*
 * Holds one painted text cell: a row and column in character cells, a width, text, a font and a
 * background brush. set stores these and paints at once. on_paint fills the cell and draws its
 * text. When ic_paint_list passes the previous cell's position by ref, on_paint first fills the
 * space since that cell with the background colour.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
public class ic_paint
{
	public int    x      = 0;
	public int    y      = 0;
	public int    length = 0;
	private Brush  brush_o;
	public Font   font_o;
	public string font_s;
	public string data_s = string.Empty;
	public ic_paint(
		  int     i_y
		, int     i_x
		, int     i_length
		, string  i_data_s
		, string  i_font_s
		, Font    i_font_o
		, Brush   i_brush_o
		, ic_z    i_z
		)
	{
		set(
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
	public void on_paint(
		  ic_z i_z
		)
	{
		// old_xx of -1 means no previous cell, so the gap fill below is skipped.
		float d_old_xx  = -1;
		float d_old_yy  = -1;
		float d_old_x   = -1;
		float d_end_x   = -1;
		on_paint(
			  i_z
			, ref d_old_xx
			, ref d_old_yy
			, ref d_old_x
			, d_end_x
			, i_z.graphics_o
			, 0
			, i_z.x_font
			, i_z.y_font
			, font_o
			, 0
			, 0
			, 0);
		return;
	}
	public void on_paint(
		  ic_z          i_z
		, ref float     old_xx
		, ref float     old_yy
		, ref float     old_x
		,       float   end_x
		,       Graphics i_g
		,       int      i_printer
		,       float    i_xx
		,       float    i_yy
		,       Font     i_font_o
		,       float    i_left
		,       float    i_top
		,       float    i_right
		)
	{
		int     x_start;
		int     y_start;
		float   x;
		float   length;
		if (i_font_o == null)
		{
			i_font_o = font_o;
		}
		x_start = this.x;
		y_start = this.y;
		// While i_z.equal holds for the scroll switches, scroll_set adjusts the start cell; a
		// nonzero return or a start at or past form_y_max or form_x_max skips this cell.
		if (i_z.equal(
			  1
			, i_z.program_o.sw_y_scroll
			, i_z.program_o.sw_x_scroll
			))
		{
			if (i_z.program_o.scroll_set(ref x_start, ref y_start) != 0)
			{
				return;
			}
			if (y_start >= i_z.program_o.form_y_max)
			{
				return;
			}
			if (x_start >= i_z.program_o.form_x_max)
			{
				return;
			}
		}
		if (old_xx == -1)
		{
		}
		else
		{
			// Rows are 1-based: row r starts at pixel i_yy*(r-1). Each row from old_yy up to the
			// row before this cell is filled from old_x to end_x, and later rows start from x 0.
			while (old_yy < y_start)
			{
				x = old_x + i_left;
				length = end_x - old_x;
				// On the printer, fills are clipped to the right margin i_right.
				if (i_printer == 1)
				{
					if (length + x > i_right)
					{
						length = i_right - x;
					}
				}
				try
				{
					i_g.FillRectangle(
						  i_z.brush_ox[i_z.BACKCOLOR]
						, x
						, i_yy * (old_yy - 1) - 2 + i_top
						, length
						, i_yy
						);
				}
				catch (Exception e_all)
				{
				}
				old_x = 0;
				old_yy++;
			}
			// Fills the gap on this cell's row only if it is at least 1 pixel wide. Example: i_xx
			// 8, x_start 5, old_x 10 gives 8*4-1-10 = 21.
			if ((length = i_xx * (x_start - 1) - 1 - old_x) >= 1)
			{
				x = old_x + i_left;
				if (i_printer == 1)
				{
					if (length + x > i_right)
					{
						length = i_right - x;
					}
				}
				try
				{
					i_g.FillRectangle(
						  i_z.brush_ox[i_z.BACKCOLOR]
						, x
						, i_yy * (old_yy - 1) - 2 + i_top
						, length
						, i_yy
						);
				}
				catch (Exception e_all)
				{
				}
			}
		}
		// Example: i_xx 8, x_start 3, this.length 4 gives x = 15 + i_left and width 8*5-1 = 39,
		// one column more than the text length.
		x = i_xx * (x_start - 1) - 1 + i_left;
		length = i_xx * (this.length + 1) - 1;
		if (i_printer == 1)
		{
			if (length + x > i_right)
			{
				length = i_right - x;
			}
		}
		try
		{
			i_g.FillRectangle(
				  brush_o
				, x
				, i_yy * (y_start - 1) - 1 + i_top
				, length
				, i_yy - 1
				);
			// Records the cell's unclipped right edge, without i_left, as the start of the next
			// gap; in the example it is 15 + 39 = 54.
			old_x = i_xx * (x_start - 1) - 1 + i_xx * (this.length + 1) - 1;
			// The screen draws through text_renderer without margins; the printer draws through
			// draw_string offset by i_left and i_top.
			if (i_printer == 0)
			{
				i_z.text_renderer(
					  i_g
					, data_s
					, i_font_o
					, Color.Black
					, i_xx * (x_start - 1)
					, i_yy * (y_start - 1)
					, length + 2
					, i_yy - 1
					);
			}
			else
			{
				i_z.draw_string(
					  i_g
					, i_xx
					, data_s
					, i_font_o
					, Brushes.Black
					, i_xx * (x_start - 1) + i_left
					, i_yy * (y_start - 1) + i_top
					);
			}
		}
		catch (Exception e_all)
		{
		}
		return;
	}
	/// <summary>
	/// Replaces the cell and repaints it straight away on i_z.graphics_o, so that must already be
	/// valid. i_brush_o and i_font_o must be non-null for Clone.
	/// </summary>
	public void set(
		  int      i_y
		, int      i_x
		, int      i_length
		, string   i_data_s
		, string   i_font_s
		, Font     i_font_o
		, Brush    i_brush_o
		, ic_z     i_z
		)
	{
		x       = i_x;
		y       = i_y;
		length  = i_length;
		data_s  = i_data_s;
		// Brush and font are cloned so the field keeps its own copies whatever the caller later
		// does with the originals; the copies of an earlier set are released.
		if (null != brush_o) brush_o.Dispose();
		if (null != font_o) font_o.Dispose();
		brush_o = (Brush)i_brush_o.Clone();
		font_s  = i_font_s;
		font_o  = (Font)i_font_o.Clone();
		on_paint(i_z);
		return;
	}
}
