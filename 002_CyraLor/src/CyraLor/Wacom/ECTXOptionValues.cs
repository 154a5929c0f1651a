/*
 * Wintab context option bits; each is a distinct power of two, so they combine with OR.
 */
namespace CyraLor.Wacom
{

    internal enum ECTXOptionValues
    {
        CXO_SYSTEM = 1,
        CXO_PEN = 2,
        CXO_MESSAGES = 4,
        CXO_CSRMESSAGES = 8,
        CXO_MGNINSIDE = 16384,
        CXO_MARGIN = 32768
    }
}
