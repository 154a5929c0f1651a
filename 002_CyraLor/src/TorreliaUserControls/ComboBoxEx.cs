/*
 * Sizes and paints owner-drawn items whose text may run over several lines: measuring gives each
 * item its whole text's height, and drawing fills the background, writes the text (first line only
 * in the closed box), then the focus rectangle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TorreliaUserControls
{
    /// <summary>
    /// ComboBox whose owner-drawn items may span several lines (a certificate shows one subject
    /// component per line).
    /// </summary>
    public class ComboBoxEx : ComboBox
    {
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                SizeF size = e.Graphics.MeasureString(GetItemText(Items[e.Index]), Font);
                // Rounds the measured height up and keeps at least one font line; e.g. Font.Height
                // 15 and text measuring 45.3 tall give 46.
                e.ItemHeight = Math.Max(Font.Height, (int)Math.Ceiling(size.Height));
                e.ItemWidth = (int)Math.Ceiling(size.Width);
            }
            base.OnMeasureItem(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                string text = GetItemText(Items[e.Index]);
                // The closed box shows the first line only.
                if ((e.State & DrawItemState.ComboBoxEdit) != 0)
                    text = text.Split('\r', '\n')[0];
                using (Brush brush = new SolidBrush(e.ForeColor))
                {
                    // Uses the control's Font when the event carries none; the text is laid out
                    // within the item's bounds.
                    e.Graphics.DrawString(text, e.Font ?? Font, brush, e.Bounds);
                }
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
