/*
 * Edits one on-screen input field key by key: keyboard and set_key load a field's definition and
 * text, key_press and key_down handle each key, and keyboard_ok writes the result back into data_s
 * and ends editing. Each edit is built in the working list w_a from a copy of the committed list
 * key_a. It is checked by check_key, check_length and check_change_type_all, and copied back into
 * key_a only when every check passes, so a refused key leaves the field as it was. The caret is
 * tracked twice: unicode indexes UTF-16 units in key_a, form counts display columns, and form_old,
 * set mostly when caret(int) draws, holds the width of the character under the caret, which Right,
 * Delete and key_press read. Surrogate pairs arrive as two key_press calls, and combining marks
 * (z.UNION) stay with their base character through moves, overwrites and deletes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
/** key arrangement class
 */
public partial class ic_keyboard
{
    ic_z z;
    // key arangement structure
    private ic_data data_o;
    // key current line
    private int line;
    // key current column
    private int column;
    // key current form coordinate
    private int form;
    // key current form length coordinate
    private int form_length;
    // key current unicode
    private int unicode;
    // key now form area length
    private int form_old;
    /// <summary>
    /// Index in key_a where a Shift selection starts; -1 means no selection, and every key that
    /// doesn't extend the selection repaints the field and sets this back to -1.
    /// </summary>
    private int key_copy_start = -1;
    /// <summary>
    /// 1 in insert mode, 0 in overwrite mode; the Insert key toggles it, and caret(int) shows it as
    /// a dark gray rather than black caret.
    /// </summary>
    private int sw_insert;
    /// <summary>
    /// Display column (form) at the selection anchor, used by key_copy to place the highlight.
    /// </summary>
    private int key_copy_form;
    // key now condition array
    private ArrayList key_a = new ArrayList();
    // key work condition array
    private ArrayList w_a = new ArrayList();
    private char[] date_c8 = new char[8];
    /// <summary>
    /// Per-position type letters for the field; type() maps an index to its letter and reuses the
    /// last letter for every later position.
    /// </summary>
    private string type_s;
    // surrogate high character waiting
    public int sw_surrogate;
    /// <summary>
    /// High unit of a surrogate pair, held by key_press until the low unit arrives in the next
    /// call.
    /// </summary>
    private char surrogate_c = ' ';

    /// <summary>
    /// Work value for the decimal parse in check_length.
    /// </summary>
    private decimal d;
    private double dd;
    private string s; // work
    // closure keyboard
    public ic_keyboard(ic_z i_z)
    {
        // Both lists start empty; keyboard() must run before any key is handled, since the other
        // methods read data_o, line and column.
        z = i_z;
        w_a = new ArrayList(key_a);
    }

    // key display
    private void display()
    {
        // Queues a repaint of the whole field from the committed key_a (not w_a), formatted by
        // set_display for type2_c; it also paints over any selection highlight drawn by key_copy,
        // which is why handlers call it before clearing key_copy_start.
        z.program_o.paint_list_o.add(
            z.set_display(data_o.type2_c, z.to_string(key_a)),
            line, column, data_o.length0, data_o.font_s, data_o.font_o, data_o.brush_o, z
        );
    }

    /** key automatic input (setting dialog)
     */
    public void auto(int i_sw, string i_s)
    {
        // With i_sw 1 the field is emptied and the caret reset so the text replaces the old
        // content; any other value types the text at the current caret.
        if (i_sw == 1)
        {
            w_a.Clear();
            key_a = new ArrayList(w_a);
            form_old = form_length = form = unicode = 0;
        }
        // Each character goes through key_press as if typed, with control characters replaced by
        // '?'; feeding stops at the first result other than 2 (field full, input finished or key
        // refused), and the rest of the string is dropped.
        foreach (char o_c in i_s)
        {
            if (2 != key_press((o_c < ' ' ? '?' : o_c)))
            {
                break;
            }
        }
        // Syncs w_a with key_a so a refused character, whose candidate was left in w_a, is not
        // saved by keyboard_ok.
        w_a = new ArrayList(key_a);
        if (i_sw == 1)
        {
            // Writes the text into data_s and ends editing, then puts the caret back at the start.
            keyboard_ok();
            form_old = form_length = form = unicode = 0;
        }
        display();
    }

    /// the key type check when all variety is changed
    private int check_change_type_all()
    {
        // Needed only when type_s has more than one letter, because deletes shift characters to
        // positions whose letter can differ; e.g. with "MN" a unit moved to index 0 is now checked
        // as 'M'. Each unit is written back because check_key may uppercase it, and the first
        // refusal returns 1 with w_a partly updated.
        if (1 < type_s.Length)
        {
            for (int i_i = 0; w_a.Count > i_i; i_i++)
            {
                char o_c = (char)w_a[i_i];
                if (0 != check_key(ref o_c, type(i_i), i_i, data_o))
                {
                    return 1;
                }
                w_a[i_i] = o_c;
            }
        }
        return 0;
    }


    /// key continuation check
    private int check_length()
    {
        // The total display width from z.form_length must fit length0, the field's column count,
        // before any type-specific test.
        s = z.to_string(w_a);
        if (data_o.length0 < z.form_length(s))
        {
            return 1;
        }
        // For '+' and '-' types the text must parse as a decimal whose fraction digits fit length2
        // and whose integer digits fit length1 minus length2; an empty field passes.
        if (z.equal(type_s, "-", "+"))
        {
            if (string.Empty == s)
            {
                return 0;
            }
            // A trailing '.' or '-' is a number still being typed, so a '0' is appended before
            // parsing: "12." becomes "12.0" and "-" becomes "-0".
            if (((s.EndsWith(".") || s.EndsWith("-")) || string.Empty == s))
            {
                s = (s + "0");
            }
            try
            {
                d = Convert.ToDecimal(s);
            }
            catch (System.Exception e)
            {
                // Text that Convert.ToDecimal rejects, such as one with a second '.', refuses the
                // key.
                return 1;
            }
            s = d.ToString();
            int a = s.IndexOf('.');
            // Fraction digits are counted after the '.'; e.g. "3.125" has 3 and is refused when
            // length2 is 2. A length2 of 0 skips this test.
            if ((0 != data_o.length2 && -1 != a && data_o.length2 < ((s.Length - a) - 1)))
            {
                return 1;
            }
            int i_i;
            if (-1 == a)
            {
                i_i = s.Length;
            }
            else
            {
                i_i = a;
            }
            // The sign is not counted as a digit. With length1 5 and length2 2, "-123.45" has 3
            // integer digits, within 5-2=3, and passes, while "1234.5" has 4 and is refused.
            if (s.StartsWith("-"))
            {
                i_i--;
            }
            if (i_i > (data_o.length1 - data_o.length2))
            {
                return 1;
            }
        }
        else
        {
            // Other types limit the number of UTF-16 units to length1.
            if (data_o.length1 < s.Length)
            {
                return 1;
            }
        }
        return 0;
    }

    // key kind judge

    /**
     * @param {int} i_i0
     * @return {char}
     */
    private char type(int i_i0)
    {
        // An index past the end of type_s reuses its last letter: with "MN", index 0 gives 'M' and
        // every later index gives 'N'.
        return (type_s.Length <= i_i0 ?
            type_s[type_s.Length - 1] : type_s[i_i0]);
    }

    // key strokes

    /** notification when the key is pressed
     * @param {char} i_c
     * param
     * key cord
     * @return
     * 2: continue input
     * 1: automatic next
     * 0: input finished
     * -1: key incorrect
     */
    public int key_press(char i_c)
    {
        // Works on local copies of the caret (o_unicode, i_form) and on the candidate w_a; key_a,
        // unicode and form change only at the save step after every check passes.
        int kcd = z.kind_code(i_c);
        int return_sw = 2;
        int o_unicode = unicode;
        int i_form = form;
        // A first surrogate unit is only stored and 2 returned. The next call must bring a
        // surrogate as well, otherwise the key is refused and the held unit dropped.
        if (((0 == sw_surrogate) && (z.SURROGATE == kcd)))
        {
            surrogate_c = i_c;
            sw_surrogate = 1;
            return (return_sw);
        }
        if (((1 == sw_surrogate) && (z.SURROGATE != kcd)))
        {
            goto Lincorrect;
        }
        // Any typed key ends a Shift selection, and display() paints over the highlight.
        if ((-1 != key_copy_start))
        {
            display();
            key_copy_start = -1;
        }
        // key check
        if ((0 != check_key(ref i_c, type(o_unicode), o_unicode, data_o)))
        {
            goto Lincorrect;
        }
        // check_key has already accepted i_c for the type letter at the caret and may have
        // uppercased it; the candidate starts as a copy of the committed text.
        w_a = new ArrayList(key_a);
        // Insert mode applies only while a character is under the caret (form_old nonzero); at the
        // end of the text the overwrite path appends instead. Inserting the low unit and then the
        // held high unit at the same index leaves the pair in high-low order.
        if (((1 == sw_insert) && (0 != form_old)))
        {
            w_a.Insert(o_unicode, i_c);
            if ((1 == sw_surrogate))
            {
                w_a.Insert(o_unicode, surrogate_c);
            }
            if ((0 != check_length()))
            {
                goto Lincorrect;
            }
            // The caret steps past the inserted unit or pair, and this path goes straight to the
            // save step without the full-field finish at Lchange.
            i_form = (i_form + z.form_length(i_c));
            o_unicode++;
            if ((1 == sw_surrogate))
            {
                o_unicode++;
            }
        }
        else
        {
            // insert No
            if ((z.UNION == kcd))
            {
                // A combining mark needs a base character before it, so it is refused at index 0.
                if ((0 == o_unicode))
                {
                    goto Lincorrect;
                }
                if ((o_unicode >= w_a.Count))
                {
                    w_a.Add(i_c);
                }
                else
                {
                    // Mid-text the mark is inserted at the caret; if the unit count then exceeds
                    // length0, the unit after it (both units for a pair) and the marks following
                    // it are removed.
                    w_a.Insert(o_unicode, i_c);
                    if ((w_a.Count > data_o.length0))
                    {
                        int o_i = (o_unicode + 1);
                        if ((z.SURROGATE == z.kind_code((char)w_a[o_i])))
                        {
                            w_a.RemoveAt(o_i);
                        }
                        if ((w_a.Count > o_i))
                        {
                            w_a.RemoveAt(o_i);
                        }
                        for (; (w_a.Count > o_i); )
                        {
                            if ((z.UNION == z.kind_code((char)w_a[o_i])))
                            {
                                w_a.RemoveAt(o_i);
                                continue;
                            }
                            break;
                        }
                    }
                }
                // Collects the base character and all its marks by walking back from the new mark
                // to the first non-mark unit; for base "e" with one mark, i_s is "e" plus that
                // mark.
                string i_s = string.Empty;
                int a = o_unicode;
                for (; (-1 < a); a--)
                {
                    i_s = ((char)w_a[a] + i_s);
                    if ((z.UNION != z.kind_code((char)w_a[a])))
                    {
                        break;
                    }
                }

                // Marks on a surrogate-pair base are refused.
                if ((z.SURROGATE == z.kind_code((char)w_a[a])))
                {
                    goto Lincorrect;
                }
                // The combined sequence must render exactly as wide as its base character alone;
                // if the font shows the mark as a separate glyph, the key is refused so the screen
                // columns stay correct.
                Size s1 = TextRenderer.MeasureText(i_s, data_o.font_o, new Size(1, 1), TextFormatFlags.NoPrefix);
                if (s1.Width !=
                    TextRenderer.MeasureText(i_s.Substring(0, 1), data_o.font_o, new Size(1, 1), TextFormatFlags.NoPrefix).Width)
                {
                    goto Lincorrect;
                }
            }
            else
            {
                // shift key insert
                if (o_unicode >= w_a.Count)
                {
                    if (1 == sw_surrogate)
                    {
                        w_a.Add(surrogate_c);
                    }
                    w_a.Add(i_c);
                }
                else
                {
                    // Mid-text overwrite: o is the kind of the replaced character and b the kind
                    // of the one after it (-1 if none), with marks and half-width kana counted as
                    // HALF. The marks on the replaced character are removed first, as they don't
                    // belong to the new one.
                    int o_i = unicode;
                    int o = z.kind_code((char)w_a[o_i]);
                    if (z.equal(o, z.UNION, z.KANA))
                    {
                        o = z.HALF;
                    }
                    int b = -1;
                    for (; ; )
                    {
                        if (w_a.Count > (o_i + 1))
                        {
                            b = z.kind_code((char)w_a[o_i + 1]);
                            if (z.UNION == b)
                            {
                                w_a.RemoveAt(o_i + 1);
                                continue;
                            }
                        }
                        else
                        {
                            b = -1;
                        }
                        break;
                    }
                    if (z.KANA == b)
                    {
                        b = z.HALF;
                    }
                    // The caret slot gets the new character, or the high unit of a pair; the cases
                    // below adjust the following slots so later characters keep their columns.
                    w_a[o_i++] = (z.SURROGATE != kcd ? i_c : surrogate_c);

                    // New one-column character: over HALF it just replaces; over FULL a space is
                    // inserted after it for the freed column unless nothing follows; over a pair
                    // the pair's low unit becomes a space.
                    if (z.equal(kcd, z.HALF, z.KANA))
                    {
                        // one byte type
                        if (z.HALF == o)
                        {
                            goto Lcontinue;
                        }
                        else if (z.FULL == o)
                        {
                            if (-1 == b)
                            {
                                goto Lcontinue;
                            }
                            w_a.Insert(o_i++, ' ');
                            goto Lcontinue;
                        }
                        else
                        {
                            w_a[o_i] = ' ';
                            goto Lchange;
                        }
                    }
                    else if (z.FULL == kcd)
                    {
                        // two byte type
                        if (z.HALF == o)
                        {
                            // FULL over HALF also covers the next column: a following HALF is
                            // removed, a following FULL is replaced by a space, and a following
                            // pair's high unit becomes a space and its low unit is removed;
                            // nothing following needs no change.
                            if (-1 == b)
                            {
                                goto Lcontinue;
                            }
                            else if (z.HALF == b)
                            {
                                w_a.RemoveAt(o_i);
                                goto Lcontinue;
                            }
                            else
                            {
                                w_a[o_i++] = ' ';
                                if (z.FULL == b)
                                {
                                    goto Lcontinue;
                                }
                                else
                                {
                                    w_a.RemoveAt(o_i);
                                    goto Lchange;
                                }
                            }
                        }
                        else if (z.FULL == o)
                        {
                            // FULL over FULL keeps the widths equal; FULL over a pair removes the
                            // pair's low unit.
                            goto Lcontinue;
                        }
                        else
                        {
                            w_a.RemoveAt(o_i);
                            goto Lchange;
                        }
                    }
                    else
                    {
                        ///surrogate pair type
                        if (z.HALF == o)
                        {
                            // The pair takes two UTF-16 units, so its low half goes in the next slot.
                            if (-1 == b)
                            {
                                // Here i_c is the low unit. Over a HALF it takes the next slot, so
                                // the following character is overwritten. A following FULL leaves
                                // one column, filled by an inserted space unless at the end, and a
                                // following pair's remaining low unit becomes a space.
                                w_a.Add(i_c);
                                goto Lcontinue;
                            }
                            else
                            {
                                w_a[o_i++] = i_c;
                                if (z.HALF == b)
                                {
                                    goto Lcontinue;
                                }
                                else if (z.FULL == b)
                                {
                                    if (o_i == w_a.Count)
                                    {
                                        goto Lcontinue;
                                    }
                                    w_a.Insert(o_i++, ' ');
                                    goto Lcontinue;
                                }
                                else
                                {
                                    w_a[o_i] = ' ';
                                    goto Lchange;
                                }
                            }
                        }
                        else if (z.FULL == o)
                        {
                            // Over a FULL the low unit is added right after the high unit.
                            if (-1 == b)
                            {
                                w_a.Add(i_c);
                            }
                            else
                            {
                                w_a.Insert(o_i++, i_c);
                            }
                        }
                        else
                        {
                            // Over another pair only that pair's low unit is replaced.
                            w_a[o_i] = i_c;
                            goto Lchange;
                        }
                    }
                // Drops marks left at the slot after the edit, since they belonged to the
                // overwritten character.
                Lcontinue:
                    for (; ; )
                    {
                        if (w_a.Count > o_i)
                        {
                            if (z.UNION == z.kind_code((char)w_a[o_i]))
                            {
                                w_a.RemoveAt(o_i);
                                continue;
                            }
                        }
                        break;
                    }
                }
            }
        // Overwrites recheck the length. If the field still has room past the new character, the
        // caret moves past it (two units for a pair) and input continues. E.g. with length0 10 and
        // width 1, i_form 8 moves to 9, but at i_form 9 the field is full and is finished.
        Lchange:
            if ((0 != check_length()))
            {
                goto Lincorrect;
            }
            if ((data_o.length0 > (i_form + z.form_length(i_c))))
            {
                o_unicode = (o_unicode + sw_surrogate + 1);
                i_form = (i_form + z.form_length(i_c));
                return_sw = 2;
            }
            else
            {
                // fin check
                if (0 != fin_check(w_a))
                {
                    goto Lincorrect;
                }
                // A full field that passes fin_check returns 1 for a DATA item whose mark2_c is
                // '/' or for any JUDGE item, without saving here; otherwise keyboard_ok writes
                // data_s and 0 is returned.
                if ((('/' == ((ic_data)z.program_o.now_a[z.program_o.now_cnt]).mark2_c
                    && "DATA" == z.program_o.now_kind_s) || "JUDGE" == z.program_o.now_kind_s))
                {
                    return_sw = 1;
                }
                else
                {
                    keyboard_ok();
                    return_sw = 0;
                }
            }
        }
        // key work value save
        form_length = (form_length + (z.form_length(i_c) - form_old));
        // form_length grows by the new width minus form_old, the width of the character that stood
        // under the caret; then the candidate becomes the committed text and the caret moves.
        key_a = new ArrayList(w_a);
        form = i_form;
        unicode = o_unicode;
        display();
        sw_surrogate = 0;
        return return_sw;
    // Refusal beeps and drops any held high unit; key_a, unicode and form are untouched.
    Lincorrect:
        z.beep();
        sw_surrogate = 0;
        return -1;
    }

    /** key type check
     * @param {char} o_c
     * one key form
     * @param {char} i_type_c
     * key type symbol
     * @param {int} i_i
     * column
     * unicode
     * @param {ic_data} i_data_o
     * key definition
     * @return
     * 0: correct
     * 1: incorrect
     */
    public int check_key(ref char o_c, char i_type_c, int i_i, ic_data i_data_o)	// key validation
    {
        if (i_data_o.type2_c == 'X' && z.equal(o_c, '{', '}'))
        {
            goto Lincorrect;
        }
        if (i_data_o.type2_c == 'I')
        {
            if (z.equal(o_c, 'I', 'O', 'i', 'o'))
            {
                goto Lincorrect;
            }
        }
        if ('!' == i_type_c)
        {
            // all key available
            goto Lcorrect;
        }
        // Half-width characters go on to the detailed tests below unless the type is 'J'.
        // Half-width kana pass only with type2_c 'K'. Any other kind passes for 'J', for '*' or
        // '/' when lang_s isn't "EN", and for FULL characters under 'N' or ':' with the same
        // condition; otherwise it is refused.
        if ((z.HALF == z.kind_code(o_c)))
        {
            if (('J' == i_type_c))
            {
                goto Lincorrect;
            }
        }
        else if ((z.KANA == z.kind_code(o_c)))   // half-width katakana
        {
            if (('K' == i_data_o.type2_c))
            {
                // not check Shif-JIS
                goto Lcorrect;
            }
            goto Lincorrect;
        }
        else
        {
            if (('J' == i_type_c))
            {
                // not check Unicode
                goto Lcorrect;
            }
            // tag language check
            if ("EN" != z.lang_s)
            {
                if (0 == z.find_char(i_type_c, "*/"))
                {
                    goto Lcorrect;
                }
                if (z.FULL == z.kind_code(o_c) && 0 == z.find_char(i_type_c, "N:"))
                {
                    goto Lcorrect;
                }
            }
            goto Lincorrect;
        }
        // ':' types refuse the listed characters and accept every other half-width character,
        // digits and letters included.
        if ((':' == i_type_c))
        {
            if ((0 == z.find_char(o_c, " \\/:*?\"<>|'")))
            {
                goto Lincorrect;
            }
        }
        else if (Char.IsDigit(o_c))
        {
            // Digits: refused at index 0 for 'M' and 'N', refused anywhere for 'Z', accepted
            // otherwise.
            if ((0 == i_i && 0 == z.find_char(i_type_c, "MN")))
            {
                goto Lincorrect;
            }
            if (('Z' == i_type_c))
            {
                goto Lincorrect;
            }
        }
        else
        {
            // Non-digits: '9', 'D' and 'T' types take digits only.
            if (0 == z.find_char(i_type_c, "9DT"))
            {
                goto Lincorrect;
            }
            // For '+' and '-', a '.' needs a nonzero length2; for 'F' it passes; for other types
            // it goes on to the general tests.
            if ('.' == o_c)
            {
                if (0 == z.find_char(i_type_c, "+-"))
                {
                    if ((0 != i_data_o.length2))
                    {
                        goto Lcorrect;
                    }
                    else
                    {
                        goto Lincorrect;
                    }
                }
                else if (('F' == i_type_c))
                {
                    goto Lcorrect;
                }
            }
            // '-' passes only at index 0 for type '-', never for '+', and anywhere for 'F'.
            if ('-' == o_c)
            {
                if (('-' == i_type_c))
                {
                    if ((0 == i_i))
                    {
                        goto Lcorrect;
                    }
                    else
                    {
                        goto Lincorrect;
                    }
                }
                else if (('+' == i_type_c))
                {
                    goto Lincorrect;
                }
                else if (('F' == i_type_c))
                {
                    goto Lcorrect;
                }
            }
            // 'F' also takes 'E', 'e' and '+'; any other non-digit is refused for '+', '-' and
            // 'F'.
            if (
                (
                    'E' == Char.ToUpper(o_c)
                        ||
                    '+' == o_c
                )
                &&
                ('F' == i_type_c)
            )
            {
                goto Lcorrect;
            }
            if ((0 == z.find_char(i_type_c, "+-F")))
            {
                goto Lincorrect;
            }
            // Letters: lowercase stays lowercase with type2_c 'L'. Otherwise a listed type letter
            // accepts the letter uppercased through the ref parameter, e.g. 'a' under 'A' is
            // stored as 'A'; other types refuse letters.
            if (Char.IsLetter(o_c))
            {
                // alphabet
                if (Char.IsLower(o_c) && (0 == z.find_char(i_type_c, "!") || i_data_o.type2_c == 'L'))
                {
                    goto Lcorrect;
                }
                else if (0 == z.find_char(i_type_c, " ABCHIMNSUVZ/*#"))
                {
                    o_c = Char.ToUpper(o_c);
                    goto Lcorrect;
                }
                else { goto Lincorrect; }
            }
            // Remaining symbols: 'A' and 'Z' refuse all; ' ', 'S' and 'U' refuse ] ` ~ { }; 'M'
            // and 'N' take only '_' after index 0; 'C' takes only '-'; 'B' takes only - . space $
            // / + %; 'I' refuses the listed characters; space is refused unless the type is 'U' or
            // 'V'.
            if (0 == z.find_char(i_type_c, "AZ"))
            {
                goto Lincorrect;
            }
            if (0 == z.find_char(i_type_c, " SU")
                &&
                0 == z.find_char(o_c, "]`~{}"))
            {
                goto Lincorrect;
            }
            if ((0 == z.find_char(i_type_c, "MN")))
            {
                if ('_' == o_c && 0 != i_i)
                {
                    goto Lcorrect;
                }
                else goto Lincorrect;
            }
            if (('C' == i_type_c))
            {
                if ('-' == o_c)
                {
                    goto Lcorrect;
                }
                else goto Lincorrect;
            }
            if (('B' == i_type_c))
            {
                if ((0 == z.find_char(o_c, "-. $/+%")))
                {
                    goto Lcorrect;
                }
                else goto Lincorrect;
            }
            if (('I' == i_type_c))
            {
                if ((0 == z.find_char(o_c, " \\/:*?\"<>|'")))
                {
                    goto Lincorrect;
                }
            }
            if (' ' == o_c)
            {
                if ((0 == z.find_char(i_type_c, "UV")))
                {
                    goto Lincorrect;
                }
            }
        }
        // all the check clear
    Lcorrect:
        return 0;
    Lincorrect:
    return 1;
    }

    /// key down
    /**
     * @param 
     * key
     * i_o
     * @return
     * 1: key processed, input continues
     * 0: input finished
     */
    public int key_down(
        Keys i_o, bool i_shift_b, bool i_control_b
    )
    {
        // Only Shift with Right, Left or End keeps a selection; any other key paints over the
        // highlight and clears the anchor.
        if ((Keys.Right != i_o
            && Keys.Left != i_o
            && Keys.End != i_o
            || !i_shift_b))
        {
            if ((-1 != key_copy_start))
            {
                display();
                key_copy_start = -1;
            }
        }
        // Keys handled in the field return 1 (Lmove) and keep editing; keys that leave the field
        // go to Lmoveno, which may finish input and return 0.
        switch (i_o)
        {
            // Page Up and Page Down are swallowed with no effect.
            case Keys.Prior:// Page Up
            case Keys.Next:// Page Down
                break;
            case Keys.End:
                // On a START item, End and Home leave the field instead of moving the caret.
                if ("START" == z.program_o.now_kind_s)
                {
                    goto Lkeydown;
                }
                if (0 == key_a.Count)
                {
                    goto Lmove;
                }
                if (i_shift_b && -1 == key_copy_start)
                {
                    key_copy_start = unicode;
                    key_copy_form = form;
                }
                // The caret goes to the last unit and moves past it only if a column is still
                // free. E.g. with length0 10 and text width 6 it ends at column 6, but a full
                // field leaves it on the last character.
                unicode = key_a.Count - 1;
                form = z.form_length(z.to_string(key_a), unicode);
                if (data_o.length0 > (form + z.form_length((char)key_a[unicode])))
                {
                    form = (form + z.form_length((char)key_a[unicode]));
                    unicode++;
                }
                if (i_shift_b)
                {
                    // key_copy(1) also includes the unit under the caret, so a caret left on the
                    // last character still selects it.
                    key_copy(1);
                }
                break;
            case Keys.Home:
                if ("START" == z.program_o.now_kind_s)
                {
                    goto Lkeydown;
                }
                if (0 == key_a.Count || 0 == unicode)
                {
                    goto Lmove;
                }
                unicode = form = 0;
                break;
            case Keys.Up:
                goto Lkeydown;
            case Keys.Left:
                // At index 0, Left leaves the field and finishes without fin_check. Otherwise the
                // caret steps back over a whole character, both units of a pair and then any
                // marks, to rest on the base, and form drops by that character's width.
                if ((0 == unicode))
                {
                    goto Lkeydown;
                }
                unicode--;
                if ((Char.IsSurrogate((char)key_a[unicode]) && 0 < unicode))
                {
                    unicode--;
                }
                while (0 < unicode)
                {
                    if (z.UNION == z.kind_code((char)key_a[unicode]))
                    {
                        unicode--;
                        continue;
                    }
                    break;
                }
                form = (form - z.form_length((char)key_a[unicode]));
                // Left never sets an anchor, so Shift+Left only redraws a selection anchored by an
                // earlier Shift+Right or Shift+End, and only while the caret is still past the
                // anchor.
                if (i_shift_b)
                {
                    key_copy(0);
                }
                break;
            case Keys.Right:
                // A form_old of 0 means no character is under the caret (caret(int) sets it so
                // past the end), so Right does nothing; on the field's last column, Right leaves
                // the field.
                if ((0 == form_old))
                {
                    goto Lmove;
                }
                if ((data_o.length0 <= (form + form_old)))
                {
                    goto Lkeydown;
                }
                if (i_shift_b && -1 == key_copy_start)
                {
                    key_copy_start = unicode;
                    key_copy_form = form;
                }
                // The caret skips the whole character under it, both units of a pair plus any
                // following marks, and form grows by form_old, its width.
                if ((Char.IsSurrogate((char)key_a[unicode])))
                {
                    unicode++;
                }
                form = (form + form_old);
                unicode++;
                while (key_a.Count > unicode)
                {
                    if (z.UNION == z.kind_code((char)key_a[unicode]))
                    {
                        unicode++;
                        continue;
                    }
                    break;
                }
                if (i_shift_b)
                {
                    key_copy(0);
                }
                break;
            case Keys.Insert:
                if (0 == sw_insert)
                {
                    sw_insert = 1;
                }
                else
                {
                    sw_insert = 0;
                }
                break;
            case Keys.Delete:
                // Nothing is under the caret, so there is nothing to delete.
                if ((0 == form_old))
                {
                    goto Lmove;
                }
                // For 'M' or 'N', deleting index 0 is refused when the next unit is '_' or a
                // digit, since check_key refuses those at index 0.
                if (((z.find_char(type(unicode), "MN") == 0)
                    && unicode == 0
                    && w_a.Count > 1)
                    &&
                    ((char)w_a[1] == '_'
                        || Char.IsDigit((char)w_a[1])))
                {
                    goto Lmove;
                }
                // Plain Delete removes the character under the caret with its marks; Ctrl+Delete
                // removes everything from the caret to the end and recomputes the width.
                if ((!i_control_b))
                {
                    w_a = new ArrayList(key_a);
                    // Removing at the same index twice removes both halves of a surrogate pair,
                    // and the loop then removes combining marks (z.UNION).
                    if ((Char.IsSurrogate((char)w_a[unicode])))
                    {
                        w_a.RemoveAt(unicode);
                    }
                    w_a.RemoveAt(unicode);
                    while (w_a.Count > unicode)
                    {
                        if (z.UNION == z.kind_code((char)w_a[unicode]))
                        {
                            w_a.RemoveAt(unicode);
                            continue;
                        }
                        break;
                    }
                    form_length = (form_length - form_old);
                }
                else
                {
                    w_a = new ArrayList(key_a);
                    w_a.RemoveRange(unicode, w_a.Count - unicode);
                    form_length = z.form_length(z.to_string(w_a));
                }
                // A result that fails the length or per-position checks is dropped: key_a stays as
                // it was and 1 is returned.
                if ((0 != check_length()))
                {
                    goto Lmove;
                }
                if ((0 != check_change_type_all()))
                {
                    goto Lmove;
                }
                key_a = new ArrayList(w_a);
                display();
                break;
            case Keys.Down:
                // not processing
                goto Lkeydown;
            case Keys.Back:
                // Backspace at the start of the text does nothing.
                if ((0 == unicode))
                {
                    goto Lmove;
                }
                // Plain Backspace steps back one unit, or two for a pair, sets form_old to that
                // character's width, and runs the Delete case on it.
                if ((!i_control_b))
                {
                    // normal backspace
                    unicode--;
                    form = (form - (form_old = z.form_length((char)key_a[unicode])));
                    if ((Char.IsSurrogate((char)key_a[unicode]) && 0 < unicode))
                    {
                        unicode--;
                    }
                    goto case Keys.Delete;
                }
                // Ctrl+Backspace removes everything before the caret. For 'M' or 'N' it is refused
                // when the unit that would land at index 0 is '_' or a digit; on success the caret
                // returns to the start.
                if (((0 == z.find_char(type(unicode), "MN"))
                    && w_a.Count > unicode &&
                    (('_' == (char)w_a[unicode])
                        ||
                    Char.IsDigit((char)w_a[unicode]))))
                {
                    goto Lmove;
                }
                // ctrl back space
                w_a = new ArrayList(key_a);
                w_a.RemoveRange(0, unicode);
                if ((0 != check_length()))
                {
                    goto Lmove;
                }
                if ((0 != check_change_type_all()))
                {
                    goto Lmove;
                }
                key_a = new ArrayList(w_a);
                form_length = z.form_length(z.to_string(w_a));
                form = unicode = 0;
                display();
                break;
            // Unhandled keys, Up, Down, and the leaving cases of Home, End and Left all end at
            // Lmoveno.
            default:
            Lkeydown:
                goto Lmoveno;
        }
    Lmove:
        return 1;
    Lmoveno:
        w_a = new ArrayList(key_a);
        // Left, Escape and Up finish at once without fin_check. Other keys finish only if
        // fin_check passes. For a DATA item with mark2_c '/' or a JUDGE item, only Return may
        // finish, and any other key beeps and returns 1.
        if ((Keys.Left == i_o || Keys.Escape == i_o || Keys.Up == i_o))
        {
        }
        else
        {
            if ((('/' == ((ic_data)z.program_o.now_a[z.program_o.now_cnt]).mark2_c
                && "DATA" == z.program_o.now_kind_s) || "JUDGE" == z.program_o.now_kind_s)
                &&
                (Keys.Return) != i_o)
            {
            }
            else if ((0 == fin_check(w_a)))
            {
                goto Lfinish;
            }
            z.beep();
            return 1;
        }
    Lfinish:
        keyboard_ok();
        return 0;
    }

    /// <summary>
    /// Saves w_a, not key_a, so callers first make w_a match the accepted text. The caret is drawn
    /// off before sw_keyboard is cleared, because caret(int) draws nothing once both switches are
    /// 0.
    /// </summary>
    private void keyboard_ok()
    {
        data_o.data_s = z.to_string(w_a);
        caret(0);
        z.sw_keyboard = 0;
    }

    ///set caret
    /**
     caret at start key

     if caret off on keyboard, switch on
     */
    public void caret_set()
    {
        // Draws the caret while a switch is still set, then moves the state from sw_on_keyboard to
        // sw_keyboard.
        if (((0 != z.sw_keyboard) || (0 != z.sw_on_keyboard)))
        {
            caret();
            z.sw_on_keyboard = 0;
            z.sw_keyboard = 1;
        }
    }

    /// display caret
    /**
     caret flash if at keyboard

     surrogate & composite character compatible
     */
    public void caret()
    {
        // The caret is drawn on unless focus is off or neither keyboard switch is set.
        caret((z.FOCUS_OFF == z.sw_focus
          || (0 == z.sw_on_keyboard && 0 == z.sw_keyboard)) ? 0 : 1);
    }


    /// caret
    /**
     @param i_on 
     on 1
     off 0
     */
    public void caret(int i_on)
    {
        // At normal time not be processing
        if (0 == z.sw_keyboard && 0 == z.sw_on_keyboard)
            return;

        string s1;
        // The caret cell is at the field column plus form on the field's line; scroll_set may
        // shift both, and a nonzero result means nothing is drawn.
        int i = column + form;	// caret position column direction
        int line1 = line;		// caret position line direction
        if ((0 != z.program_o.scroll_set(ref i, ref line1)))
        {
            return;
        }
        // insert mode
        // always display # at key none
        if (key_a.Count > unicode)
        {
            // The caret covers the whole character under it, a pair's two units or the base with
            // its marks. form_old is set to that character's width here for later use by Right,
            // Delete and key_press.
            s1 = string.Empty + (Char)key_a[unicode];
            if ((Char.IsSurrogate((char)key_a[unicode])
                && key_a.Count > unicode + 1))
            {
                s1 = s1 + (Char)key_a[unicode + 1];
            }
            else
            {
                for (int i_i = unicode + 1; key_a.Count > i_i; i_i++)
                {
                    if (z.UNION == z.kind_code((char)key_a[i_i]))
                    {
                        s1 = s1 + (Char)key_a[i_i];
                    }
                    else
                    {
                        break;
                    }
                }
            }
            form_old = z.form_length(s1[0]);
        }
        else
        {
            // Past the end a blank cell is shown and form_old is 0, which Right and Delete read as
            // no character under the caret.
            s1 = " ";
            form_old = 0;
        }
        try
        {	// C# specification

            // On: a black block, dark gray in insert mode, with white text. Off: the field's own
            // brush with black text, which restores the cell. Drawing exceptions are ignored.
            z.graphics_o.FillRectangle(
                (1 != i_on ? data_o.brush_o
                    : z.brush_ox[1 != sw_insert ? z.BLACK : z.DARKGRAY])

                , z.x_font * i - z.x_font / 2 - 2, z.y_font * (line1 - 1) - 1
                , z.x_font * z.form_length(s1[0]), z.y_font - 1
            );
            z.text_renderer(
                z.graphics_o,
                z.set_display(data_o.type2_c, s1),
                data_o.font_o,
                (1 != i_on ? Color.Black : Color.White),
                z.x_font * (i - 1)
                , z.y_font * (line1 - 1)
                , z.x_font * z.form_length(s1[0]) + 2
                , z.y_font - 1

            );
        }
        catch (System.Exception e) { };
    }

    /// return at now key unicode
    public int get_unicode()
    {
        return unicode;
    }

    /// key line coordinate
    public int caret_line()
    {
        return line;
    }

    /// key columm coordinate
    public int caret_column()
    {
        return column;
    }

    /// column + key form length
    public int caret_column_end()
    {
        // Column just past the field: its start column plus length0.
        return column + data_o.length0;
    }

    /// key form area column+key form ccordinate+key form area length
    public int caret_column_form()
    {
        return column + form;
    }

    /// key form area length
    public int caret_length()		// key form area length
    {
        // Width of the character under the caret, or 1 past the end.
        return (key_a.Count <= unicode ? 1 : z.form_length(key_a[unicode].ToString()));
    }

    //  key initial setting
    public void keyboard
    (
    ic_data i_data_o,	// veriables structure
    int i_line,			// current line
    int i_column,		// current column
    int i_unicode,		// unicode
    int i_sw_caret_keep,// 1 : not caret set
                        // 0 :    caret set
    string i_kind_s     // LOOP etc
    )
    {
        z.sql_o.sql_close(z.COMMIT, 1);

        // Clears the selection and insert mode; line and column become absolute by adding the
        // item's own offsets to the given position.
        key_copy_start = -1;
        line = i_line + i_data_o.line;
        column = i_column + i_data_o.column;
        data_o = i_data_o;
        sw_insert = 0;
        // A blank or empty type1_s falls back to "S", or to "/" for a SET kind.
        type_s = (!z.equal(data_o.type1_s, " ", string.Empty)
          ? data_o.type1_s : ("SET" != i_kind_s ? "S" : "/"));

        // Loads the text and caret before anything is drawn; '+', '-', 'D', 'T' and 'E' fields are
        // repainted at once, and the others are left as already on screen.
        set_key(data_o.data_s, i_unicode, i_sw_caret_keep);
        if ((z.equal(type_s, "+", "-", "D", "T", "E")))
        {
            display();
        }
        // sw_on_keyboard must be 1 before caret() is called, since nothing is drawn while both
        // switches are 0.
        z.sw_on_keyboard = 1;
        caret();
        // The IME is switched on only when the first type letter is '*' or 'J' and lang_s isn't
        // "EN".
        if ("EN" != z.lang_s && 0 == z.find_char(type_s[0], "*J"))
        {
            z.sc_o.ImeMode = ImeMode.On;
        }
        else
        {
            z.sc_o.ImeMode = ImeMode.Off;
        }
    }

    /// key get
    public string key()
    {
        return z.to_string(key_a);
    }

    /// key clear
    /**
     key area all clear

     * @param {string} i_s
     * new key
     * @param {int} i_unicode// unicode
     * @param {int} i_sw_caret_keep
     * // 1 : caret unic not change
     * // 0 : caret unic change
     */
    public void set_key(string i_s, int i_unicode, int i_sw_caret_keep)
    {
        // Rebuilds key_a from i_s, then syncs w_a, so both lists match afterwards.
        key_a.Clear();

        int i;// wrok count
        // A plain copy, cut at length0 units, for non-date types, for date order "Y", or for text
        // under 8 units.
        if ((!z.equal(type_s, "D", "T", "E"))
        || "Y" == z.date_ymd_s
        || 8 > i_s.Length)
        {
            i = 0;
            for (; (i_s.Length > i
            && data_o.length0 > i); i++)
            {
                key_a.Add(i_s[i]);
            }
        }
        else
        {
            // date
            int o, x;
            // Date types reorder the first 8 units, moving units 0-3 to the end: with "M" a stored
            // "aaaabbcc" becomes "bbccaaaa", and otherwise it becomes "ccbbaaaa".
            if ("M" == z.date_ymd_s)
            {
                o = 4;
                x = 6;
            }
            else
            {
                o = 6;
                x = 4;
            }
            //	month or day
            i = 0; for (; 2 > i; i++)
            {
                key_a.Add(i_s[o++]);
            }
            //	day or month
            i = 0; for (; 2 > i; i++)
            {
                key_a.Add(i_s[x++]);
            }
            //	year
            i = 0; for (; 4 > i; i++)
            {
                key_a.Add(i_s[i]);
            }
            // For 'T' and 'E' the units from index 8 on are appended unchanged, still bounded by
            // length0.
            if ((z.equal(type_s, "T", "E"))
                && 8 < i_s.Length)
            {
                //	hours - seconds
                i = 8; for (;
                    i_s.Length > i
                    && data_o.length0 > i
                    ;
                    i++)
                {
                    key_a.Add(i_s[i]);
                }
            }
        }
        w_a = new ArrayList(key_a);
        // With i_sw_caret_keep 0 the caret moves to i_unicode and form is recomputed from the
        // text; with 1, unicode, form and form_length keep their old values.
        if ((0 == i_sw_caret_keep))
        {
            // caret
            form_length = z.form_length(i_s);
            unicode = i_unicode;
            if ((0 == unicode))
            {
                form = 0;
            }
            else
            {
                form = z.form_length(i_s, unicode);
            }
        }
    }

    /// shift + char or shift + Left
    public void key_copy(int i_i)
    {
        // 超過していないならば何もしない
        if ((-1 == key_copy_start
            || key_copy_start >= unicode + i_i))
        {
            return;
        }
        int i_text_x; // text position at X
        int i_x; // position at X
        int i_y; // position at Y
        int i_width; // width

        // Collects the units from the anchor up to, but not including, unicode + i_i, with their
        // total width x; e.g. anchor 2, caret 5 and i_i 0 select units 2, 3 and 4.
        string s = string.Empty; // copy string set
        int o;
        int x = 0;
        for (o = key_copy_start; (unicode + i_i) > o && key_a.Count > o; o++)
        {
            s = s + key_a[o];
            x = x + z.form_length((char)key_a[o]);
        }
        // do nothing if blank
        if (string.Empty == s)
        {
            return;
        }

        // The highlight starts at the anchor's column key_copy_form and spans x columns, drawn
        // with brush 'D' and black text.
        i_text_x = i_x = (column + key_copy_form - 1) * z.x_font;
        i_width = x * z.x_font;
        i_x = i_x + z.x_font / 2 - 1;
        i_y = (line - 1) * z.y_font;
        int i_height = z.y_font - 1;
        try
        {
            z.graphics_o.FillRectangle(
                z.brush('D'), i_x - 1, i_y - 1,
                i_width, i_height
            );
            z.text_renderer(
                z.graphics_o,
                               s,
                               data_o.font_o,
                               Color.Black,
                               i_text_x, i_y,
                               i_width + 2,
                               i_height
            );
        }
        catch (System.Exception e) { return; };
        // The selection is copied on every extension, but only after drawing succeeds; the true
        // argument keeps it on the clipboard after the program exits.
        Clipboard.SetDataObject(s, true);
    }


    /// ctrl + c

    public void ctrl_c()
    {
        int o;
        string s1;
        s1 = string.Empty;		// copy character string
        // Copies from the caret to the end of the text, regardless of any Shift selection; at the
        // end of the text an empty string is placed on the clipboard.
        for (o = unicode; o < key_a.Count; o++)
        {
            s1 = s1 + key_a[o];
        }
        Clipboard.SetDataObject(s1, true);
    }
}
