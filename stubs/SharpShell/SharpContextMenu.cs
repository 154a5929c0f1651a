// Stand-in for SharpShell's SharpContextMenu and for the part of Windows Explorer that drives it.
// Explorer hands the selection in (Initialize, as IShellExtInit does) and asks for the menu
// (QueryContextMenu, as IContextMenu does): the extension's CanShowMenu decides, CreateMenu builds it.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SharpShell.SharpContextMenu
{
    public abstract class SharpContextMenu
    {
        public IEnumerable<string> SelectedItemPaths { get; private set; } = Enumerable.Empty<string>();

        protected abstract bool CanShowMenu();

        protected abstract ContextMenuStrip CreateMenu();

        /// <summary>Explorer's side: the paths of the selected items.</summary>
        public void Initialize(IEnumerable<string> selectedItemPaths)
        {
            SelectedItemPaths = selectedItemPaths.ToList();
        }

        /// <summary>Explorer's side: the extension's menu, or null when it is not shown for the selection.</summary>
        public ContextMenuStrip QueryContextMenu()
        {
            return CanShowMenu() ? CreateMenu() : null;
        }
    }
}
