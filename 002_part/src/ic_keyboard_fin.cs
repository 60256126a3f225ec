using System;
using System.Collections;
using System.Globalization;
/// <summary>
/// Field-finish check of ic_keyboard: what the per-key checks cannot see until the whole value
/// is typed.
/// </summary>
public partial class ic_keyboard
{
    /// <summary>
    /// 0 = the value in w_a may be stored; 1 = refused. Dates typed in the order of date_ymd_s
    /// (M: MMDDYYYY, D: DDMMYYYY) are put back year first in w_a.
    /// </summary>
    private int fin_check(ArrayList io_a)
    {
        s = z.to_string(io_a);
        if (z.equal(type_s, "+", "-"))
        {
            // "12." and "-" pass the per-key check while typing, but are no numbers
            if (s.EndsWith(".") || "-" == s)
            {
                return 1;
            }
            return (string.Empty == s || decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out d)) ? 0 : 1;
        }
        if ("F" == type_s)
        {
            return (string.Empty == s || double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out dd)) ? 0 : 1;
        }
        if (z.equal(type_s, "D", "T", "E"))
        {
            if (string.Empty == s)
            {
                return 0;
            }
            if (8 > s.Length)
            {
                return 1;
            }
            if ("Y" != z.date_ymd_s)
            {
                // back to YYYYMMDD: month and day come first, the year after them
                string md_s = "M" == z.date_ymd_s ? s.Substring(0, 4) : s.Substring(2, 2) + s.Substring(0, 2);
                s = s.Substring(4, 4) + md_s + s.Substring(8);
                s.CopyTo(0, date_c8, 0, 8);
                for (int i = 0; i < 8; i++)
                {
                    io_a[i] = date_c8[i];
                }
            }
            DateTime dt;
            string format_s = "yyyyMMddHHmmssfff".Substring(0, Math.Min(s.Length, 17));
            return DateTime.TryParseExact(s, format_s, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) ? 0 : 1;
        }
        // text: at least length2 characters, as a pick list requires
        return (0 < data_o.length2 && s.Length < data_o.length2 && !z.equal(type_s, "+", "-", "F")) ? 1 : 0;
    }
}
