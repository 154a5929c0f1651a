using System.ComponentModel;

namespace GrayIris.Utilities.UI.Controls
{
    /// <summary>
    /// Arguments of TabChangingEventHandler: a handler may cancel the change of tab.
    /// </summary>
    public class TabChangingEventArgs : CancelEventArgs
    {
    }
}
