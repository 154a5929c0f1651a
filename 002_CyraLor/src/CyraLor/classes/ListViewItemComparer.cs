using System.Collections;
using System.Windows.Forms;

namespace CyraLor
{
    /// <summary>
    /// Sorts list view items by the text of one column, ignoring case.
    /// </summary>
    public class ListViewItemComparer : IComparer
    {
        private readonly int m_column;

        public ListViewItemComparer(int column)
        {
            m_column = column;
        }

        public int Compare(object x, object y)
        {
            return string.Compare(((ListViewItem)x).SubItems[m_column].Text, ((ListViewItem)y).SubItems[m_column].Text, true);
        }
    }
}
