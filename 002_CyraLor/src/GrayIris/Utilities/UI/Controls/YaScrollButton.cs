/*
 * Scroll button display modes (Always 0, Auto 1, Never 2) and the tab-changing event delegate.
 */
using System.Windows.Forms;

namespace GrayIris.Utilities.UI.Controls
{
    public enum YaScrollButtonStyle
    {
        Always = 0,
        Auto = 1,
        Never = 2
    }

    public delegate void TabChangingEventHandler(object sender, TabChangingEventArgs tcea);
}
