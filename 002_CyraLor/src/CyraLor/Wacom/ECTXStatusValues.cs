/*
 * Status bits for a Wintab context, distinct powers of two tested with AND.
 */
namespace CyraLor.Wacom
{

    internal enum ECTXStatusValues
    {
        CXS_DISABLED = 1,
        CXS_OBSCURED = 2,
        CXS_ONTOP = 4
    }
}
